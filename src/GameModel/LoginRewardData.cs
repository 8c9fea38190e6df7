/*
 * Keeps the login-welfare state for three reward kinds: daily login rewards, online-time rewards
 * and level gifts. Initialize parses the three config tables into dictionaries keyed by table id,
 * and each parser then clears its table reference in tablemgr. Server packets feed the Update
 * methods, which set the claim counters, the online-time baseline and the per-gift claim flags.
 * The query methods combine that server state with the parsed tables, the player level and the
 * system-open model to decide reward states and the home-page red dots.
 */
using System.Collections.Generic;
using UnityEngine;
using protocol;
using GameData;

namespace GameModel
{
    public class LoginRewardData : ModelData
    {
        /// <summary>
        /// Seconds already accumulated online as of onlineTimestamp; GetCurOnlineSecond adds the
        /// time elapsed since that stamp.
        /// </summary>
        public int onlineTime;//玩家过去在线时间
        public long onlineTimestamp;//玩家上次登陆时间戳(s)
        public long nextRefreshTime;//明日时间戳

        public static bool IsNotOpen;//没开放 隐藏标签页
        public static bool IsNotOpen_Days;//没开放 隐藏标签页

        #region 登录每天领奖相关
        public bool idShowDayPanel = true;
        /// <summary>
        /// Number of daily rewards claimed so far, from the server; compared against limitDay for
        /// the red dot.
        /// </summary>
        public int rewardTimes = 0;
        /// <summary>
        /// Server flag; while true, HasLoginWelfareNotice shows no red dot for the daily reward.
        /// </summary>
        public bool todayReward = false;
        /// <summary>
        /// Day component of the server timestamp, set in UpdateDayReward.
        /// </summary>
        public long serverDay = 0;
        #endregion

        /// <summary>
        /// Ids of online-time rewards already claimed, replaced as a whole by UpdateOnlineTimeInfo;
        /// any id found here is reported as claimed regardless of online time.
        /// </summary>
        public List<int> hasGetOnlineRewardIds = new List<int>();

        /// <summary>
        /// Daily reward cap for the red dot: once rewardTimes reaches 7 the dot stays off.
        /// </summary>
        private int limitDay = 7;

        /// <summary>
        /// The containers are created up front, so queries before Initialize see empty collections
        /// rather than null, and ParseLevelGiftData can call Clear on the level dictionary.
        /// </summary>
        public LoginRewardData()
        {
            m_dictDayReward = new Dictionary<int, LoginDayRewardData>();
            m_dictTimeReward = new Dictionary<int, LoginTimeRewardData>();
            m_dictLevelReward = new Dictionary<int, LevelRewardData>();
            m_listLevelReward = new List<LevelRewardData>();
        }

        /// <summary>
        /// Expects the three tables to be loaded in tablemgr; each parser sets its table to null
        /// after use, so the tables must be reloaded before parsing again. Always returns true.
        /// </summary>
        public override bool Initialize()
        {
            ParseLoginDayrewardData();
            ParseLoginTimeRewardData();
            ParseLevelGiftData();
            return true;
        }

        #region 每天领奖

        private Dictionary<int, LoginDayRewardData> m_dictDayReward = null;

        /// <summary>
        /// 解析每天领奖数据
        /// </summary>
        public void ParseLoginDayrewardData()
        {
            Dictionary<int, Tableload.StrucCTblLoginDaysReward> dicReward = tablemgr.Instance.g_oTblLoginDaysReward.m_hTblLoginDaysReward;
            // Rebuilt with the table's row count as capacity, replacing any earlier contents.
            m_dictDayReward = new Dictionary<int, LoginDayRewardData>(dicReward.Count);

            foreach (KeyValuePair<int, Tableload.StrucCTblLoginDaysReward> item in dicReward)
            {
                int id = item.Key;
                if (!m_dictDayReward.ContainsKey(id))
                {
                    LoginDayRewardData reward = new LoginDayRewardData();

                    Tableload.StrucCTblLoginDaysReward Reward = item.Value;
                    reward.dayId = Reward.m_nID;

                    // The reward string has the form "itemId;amount", e.g. "1001;50" gives
                    // m_rewardID 1001 and amount 50; any other part count leaves both fields at
                    // their defaults, and a non-numeric part makes int.Parse throw.
                    string[] nDiss = Reward.m_strReward.Split(';');
                    if (nDiss.Length == 2)
                    {
                        reward.m_rewardID = int.Parse(nDiss[0]);
                        reward.m_rewardAmount = int.Parse(nDiss[1]);
                    }

                    // A table flag of 0 means the sprite is used; any other value means it is not.
                    reward.bIsUseSprite = Reward.m_nRewardIsUseSprite == 0;

                    reward.desc = Reward.m_strItemDesc;

                    m_dictDayReward.Add(id, reward);
                }
            }
            // Only the parsed copies in m_dictDayReward are kept once the table reference is
            // dropped.
            tablemgr.Instance.g_oTblLoginDaysReward = null;
        }


        /// <summary>
        /// 是否有登录福利红点提示：控制首页的红点显示
        /// </summary>
        public bool HasLoginWelfareNotice()
        {
            // Red dot only while the welfare system is open, fewer than limitDay rewards have been
            // claimed and today's reward is still unclaimed; e.g. rewardTimes 6 with todayReward
            // false shows it, rewardTimes 7 does not.
            return ModelLayer.Instance.systemOpenModel.IsSystemOpen((int)SystemOpenID.SOID_LOGINWELFAREOPEN)
                && rewardTimes < limitDay && !todayReward;
        }

        /// <summary>
        /// 是否有等级奖励红点提示：控制首页的红点显示
        /// </summary>
        public bool HasLevelRewardNotice()
        {
            // True when the level-gift system is open and at least one free level reward is
            // reachable by the player's level and still unclaimed.
            return ModelLayer.Instance.systemOpenModel.IsSystemOpen((int)SystemOpenID.SOID_LEVELGIFTOPEN)
                && bCheckFreeLevelRewardGet();
        }

        /// <summary>
        /// 根据DayRewardID取登陆福利的每天领奖
        /// </summary>
        public LoginDayRewardData GetLoginDayReward(int dayRewardID)
        {
            // Unknown ids log an error and yield null, so callers must null-check.
            if (m_dictDayReward.ContainsKey(dayRewardID))
            {
                return m_dictDayReward[dayRewardID];
            }
            else
            {
                LSLog.LogError("Please check the logindaysreward!");
                return null;
            }
        }

        public Dictionary<int, LoginDayRewardData> GetAllLoginDayreward()
        {
            // Returns null rather than an empty dictionary when nothing was parsed.
            if (m_dictDayReward != null && m_dictDayReward.Count != 0)
            {
                return m_dictDayReward;
            }
            return null;
        }

        #endregion

        #region 在线时间领奖

        private Dictionary<int, LoginTimeRewardData> m_dictTimeReward = null;

        /// <summary>
        /// 解析在线时间奖励数据
        /// </summary>
        public void ParseLoginTimeRewardData()
        {
            Dictionary<int, Tableload.StrucCTblLoginTimeReward> dicReward = tablemgr.Instance.g_oTblLoginTimeReward.m_hTblLoginTimeReward;
            m_dictTimeReward = new Dictionary<int, LoginTimeRewardData>(dicReward.Count);

            Dictionary<int, Tableload.StrucCTblLoginTimeReward>.Enumerator em = dicReward.GetEnumerator();
            while (em.MoveNext())
            {
                int id = em.Current.Key;
                if (!m_dictTimeReward.ContainsKey(id))
                {
                    LoginTimeRewardData timeReward = new LoginTimeRewardData();
                    timeReward.m_nID = em.Current.Value.m_nID;
                    timeReward.m_nTargetTime = em.Current.Value.m_nTargetTime;
                    // The reward string holds several "itemId;amount" pairs joined by '|', e.g.
                    // "1001;50|1002;3" yields two TimeReward entries; pairs that do not split into
                    // exactly two parts are skipped.
                    string[] nDiss = em.Current.Value.m_strReward.Split('|');
                    for (int i = 0; i < nDiss.Length; i++)
                    {
                        string[] itemDiss = nDiss[i].Split(';');
                        if (itemDiss.Length == 2)
                        {
                            TimeReward reward = new TimeReward();
                            reward.rewardID = int.Parse(itemDiss[0]);
                            reward.rewardAmount = int.Parse(itemDiss[1]);
                            timeReward.listTimeReward.Add(reward);
                        }
                    }
                    m_dictTimeReward.Add(id, timeReward);
                }
            }
            tablemgr.Instance.g_oTblLoginTimeReward = null;
        }

        /// <summary>
        /// 根据timeRewardID取登录福利在线时间奖励
        /// </summary>
        public LoginTimeRewardData GetLoginTimeReward(int timeRewardID)
        {
            if (m_dictTimeReward.ContainsKey(timeRewardID))
            {
                return m_dictTimeReward[timeRewardID];
            }
            else
            {
                LSLog.LogError("Please check the logintimesreward!");
                return null;
            }
        }

        /// <summary>
        /// 更新在线时间相关数据
        /// </summary>
        public void UpdateOnlineTimeInfo(TimeInfo info)
        {
            // Replaces the online baseline: onlineTime seconds had been accumulated as of
            // onlineTimestamp, and nextRefreshTime is the next-day stamp from the server.
            this.onlineTime = info.online_time;
            this.onlineTimestamp = info.online_timestamp;
            this.nextRefreshTime = info.passtime_nextday;
            // The claimed-id list is replaced by the server's list, not merged with it.
            hasGetOnlineRewardIds = info.rewards; 
        }

        /// <summary>
        /// 根据TimeReward表项ID的取在线时间对应的奖励领取状态
        /// </summary>
        public EnRewardState GetOnlineRewardState(int timeRewardId)
        {
            // Claimed ids win first; otherwise a reward is claimable only when current online
            // seconds strictly exceed its target, so equal values still give ERS_CanNotGet. An
            // unknown id falls through to ERS_CanNotGet after GetLoginTimeReward logs an error.
            if (hasGetOnlineRewardIds.Contains(timeRewardId))
            {
                return EnRewardState.ERS_HaveGeted;
            }
            else
            {
                int curSec = GetCurOnlineSecond();
                LoginTimeRewardData data = GetLoginTimeReward(timeRewardId);
                if (data != null)
                {
                    if (curSec > data.m_nTargetTime)
                    {
                        return EnRewardState.ERS_CanGet;
                    }
                    else
                    {
                        return EnRewardState.ERS_CanNotGet;
                    }
                }
            }
            return EnRewardState.ERS_CanNotGet;
        }

        /// <summary>
        /// 返回当前在线秒数
        /// </summary>
        public int GetCurOnlineSecond()
        {
            // Elapsed time since the baseline plus the stored total; e.g. onlineTimestamp 1000,
            // onlineTime 100 and TimeUtil.TimeStamp 1250 give 350. The difference is cast to int
            // before the addition.
            return (int)(TimeUtil.TimeStamp - onlineTimestamp) + onlineTime;
        }

        /// <summary>
        /// 返回当前在线分钟数
        /// </summary>
        public int GetCurOnlineMinute()
        {
            int curOnlineSec = (int)(TimeUtil.TimeStamp - onlineTimestamp) + onlineTime;
            // Integer division truncates, so 119 seconds reads as 1 minute.
            return curOnlineSec / 60;
        }

        /// <summary>
        /// 是否全部领完了
        /// </summary>
        /// <returns>The online reward state.</returns>
        public bool IsGetAllOnlineReward()
        {
            // Compares counts only: true when the number of claimed ids equals the number of
            // parsed time rewards; the ids themselves are not matched against the table.
            return hasGetOnlineRewardIds.Count == this.m_dictTimeReward.Count;
        }

        //得到所有能领取的ID
        public List<int> GetAllCanGetOnlineRewardId()
        {
            // A new list on each call, holding every unclaimed reward whose target time is
            // strictly below the current online seconds, in dictionary enumeration order.
            List<int> canGetIDLst = new List<int>();
            int cursec = GetCurOnlineSecond();
            foreach (var item in this.m_dictTimeReward)
            {
                if (!hasGetOnlineRewardIds.Contains(item.Value.m_nID))
                {
                    if (cursec > item.Value.m_nTargetTime)
                    {
                        canGetIDLst.Add(item.Value.m_nID);
                    }
                }

            }
            return canGetIDLst;
        }

        public Dictionary<int, LoginTimeRewardData> GetAllLoginTimereward()
        {
            if (m_dictTimeReward != null && m_dictTimeReward.Count != 0)
            {
                return m_dictTimeReward;
            }
            return null;
        }

        #endregion

        #region 等级奖励领取

        private Dictionary<int, LevelRewardData> m_dictLevelReward = null;
        //可升级礼包
        private List<LevelRewardData> m_listLevelReward = null;
        /// <summary>
        /// 解析升级礼包数据
        /// </summary>
        public void ParseLevelGiftData()
        {
            Dictionary<int, Tableload.StrucCTblLevelGift> dicReward = tablemgr.Instance.g_oTblLevelGift.m_hTblLevelGift;
            // Empties the dictionary made by the constructor or an earlier parse before replacing
            // it with one sized to the table.
            m_dictLevelReward.Clear();
            m_dictLevelReward = new Dictionary<int, LevelRewardData>(dicReward.Count);

            Dictionary<int, Tableload.StrucCTblLevelGift>.Enumerator em = dicReward.GetEnumerator();
            while (em.MoveNext())
            {
                int id = em.Current.Key;
                if (!m_dictLevelReward.ContainsKey(id))
                {
                    LevelRewardData reward = new LevelRewardData();
                    reward.m_nID = em.Current.Value.m_nId;
                    reward.m_rewardLevel = em.Current.Value.m_nNeedLevel;
                    reward.m_canSeeLevel = em.Current.Value.m_nShowLevel;
                    //设置默认数据 还没有领取
                    reward.bHasDrawFreeReward = false;
                    reward.bHasBuyLevelReward1 = false;
                    reward.bHasBuyLevelReward2 = false;

                    // The free gift string is "itemId;amount"; when it does not split into two
                    // parts m_freeReward stays unset.
                    string[] freeReward = em.Current.Value.m_strFreeGift.Split(';');
                    if (freeReward.Length == 2)
                    {
                        LevelRewardForFree freeReward1 = new LevelRewardForFree();
                        freeReward1.rewardID = int.Parse(freeReward[0]);
                        freeReward1.RewardAmount = int.Parse(freeReward[1]);
                        reward.m_freeReward = freeReward1;
                    }

                    // The first paid gift takes its item from m_strPayGift and its cost kind,
                    // price and discount from separate columns; those three are stored only when
                    // the gift string splits into two parts.
                    string[] Reward1 = em.Current.Value.m_strPayGift.Split(';');
                    int nCostReward1 = em.Current.Value.m_nCostCate;
                    int nCostAmountReward1 = em.Current.Value.m_nPayCost;
                    int nDiscountReward1 = em.Current.Value.m_nPayDiscount;
                    if (Reward1.Length == 2)
                    {
                        LevelRewardNotFree reward1 = new LevelRewardNotFree();
                        reward1.rewardID = int.Parse(Reward1[0]);
                        reward1.rewardAmount = int.Parse(Reward1[1]);
                        reward1.rewardCostID = nCostReward1;
                        reward1.rewardCostAmount = nCostAmountReward1;
                        reward1.diccount = nDiscountReward1;

                        reward.m_levelReward1 = reward1;
                    }

                    // The second paid gift follows the same rules, using the columns suffixed with
                    // 2.
                    string[] Reward2 = em.Current.Value.m_strPayGift2.Split(';');
                    int nCostReward2 = em.Current.Value.m_nCostCate2;
                    int nCostAmountReward2 = em.Current.Value.m_nPayCost2;
                    int nDiscountReward2 = em.Current.Value.m_nPayDiscount2;
                    if (Reward2.Length == 2)
                    {
                        LevelRewardNotFree reward2 = new LevelRewardNotFree();
                        reward2.rewardID = int.Parse(Reward2[0]);
                        reward2.rewardAmount = int.Parse(Reward2[1]);
                        reward2.rewardCostID = nCostReward2;
                        reward2.rewardCostAmount = nCostAmountReward2;
                        reward2.diccount = nDiscountReward2;
                        reward.m_levelReward2 = reward2;

                    }
                    m_dictLevelReward.Add(id, reward);
                }
            }
            tablemgr.Instance.g_oTblLevelGift = null;
        }

        public Dictionary<int, LevelRewardData> GetAllLevelGiftData()
        {
            // Returns null rather than an empty dictionary when no gifts were parsed.
            if (m_dictLevelReward != null && m_dictLevelReward.Count != 0)
            {
                return m_dictLevelReward;
            }
            return null;
        }


        /// <summary>
        /// 返回等级礼包List
        /// </summary>
        /// <returns>The all level gift data list.</returns>
        public List<LevelRewardData> getAllLevelGiftDataList()
        {
            // Refills one shared list on each call, so a list returned earlier is cleared and
            // refilled by the next call; returns null, not the empty list, when no gifts were
            // parsed.
            m_listLevelReward.Clear();
            if (m_dictLevelReward != null && m_dictLevelReward.Count != 0)
            {
                foreach (var item in m_dictLevelReward)
                {
                    m_listLevelReward.Add(item.Value);
                }
                return m_listLevelReward;
            }
            return null;
        }

        /// <summary>
        /// 检测等级的免费奖励是否领取了
        /// </summary>
        /// <returns><c>true</c>, if free level reward get was bed checked, <c>false</c> otherwise.</returns>
        public bool bCheckFreeLevelRewardGet()
        {
            // The level is read as a 64-bit attribute and narrowed to int.
            int nLevel = (int)playerModel.GetPlayerAttrInt64((PlayerAttrID.PLAYER_ATTR_LEVEL));
            var em = m_dictLevelReward.GetEnumerator();
            // Returns true at the first gift whose free reward is unclaimed and whose required
            // level is at most the player level; e.g. at level 20 an unclaimed gift needing 20
            // counts, one needing 25 does not.
            while (em.MoveNext())
            {
                if (!em.Current.Value.bHasDrawFreeReward)
                {
                    if (nLevel < em.Current.Value.m_rewardLevel)
                        continue;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获得某等级某礼包的领取状态 
        /// </summary>
        /// <returns><c>true</c>, if level reward get was bed checked, <c>false</c> otherwise.</returns>
        public bool bLevelRewardGet(int lvl, int rewardIndex)
        {
            // Uses the first gift whose required level equals lvl: rewardIndex 1 reads the free
            // reward flag, 2 the first paid gift and 3 the second; any other index, or a level
            // with no gift, returns false.
            bool bGetReward = false;
            var em = m_dictLevelReward.GetEnumerator();
            while (em.MoveNext())
            {
                if (lvl == em.Current.Value.m_rewardLevel)
                {
                    if (rewardIndex == 1)
                        bGetReward = em.Current.Value.bHasDrawFreeReward;
                    else if (rewardIndex == 2)
                        bGetReward = em.Current.Value.bHasBuyLevelReward1;
                    else if (rewardIndex == 3)
                        bGetReward = em.Current.Value.bHasBuyLevelReward2;
                    return bGetReward;
                }
            }
            return false;
        }

        #endregion

        #region PB解析入口

        public void UpdateDayReward(DaysInfo dayData)
        {
            // Stores the daily-reward counters from the server; only the day component of the
            // converted server timestamp is kept in serverDay.
            this.rewardTimes = dayData.rewards_times;
            this.todayReward = dayData.today_reward;
            this.serverDay = TimeUtil.ConvertIntDateTime(dayData.server_timer_stamp).Day;
        }

        public void UpdateLevelGiftData(List<LevelGiftInfo> data)
        {
            // All claim flags are reset first, so any gift absent from the server list reads as
            // unclaimed afterwards.
            var em = m_dictLevelReward.GetEnumerator();
            //初始化数据为false
            while (em.MoveNext())
            {
                em.Current.Value.bHasDrawFreeReward = false;
                em.Current.Value.bHasBuyLevelReward1 = false;
                em.Current.Value.bHasBuyLevelReward2 = false;
            }
            //设置数据
            for (int i = 0; i < data.Count; i++)
            {
                int id = data[i].gift_id;
                // Gift ids missing from the parsed table are ignored.
                if (m_dictLevelReward.ContainsKey(id))
                {
                    m_dictLevelReward[id].bHasDrawFreeReward = data[i].has_draw;
                    m_dictLevelReward[id].bHasBuyLevelReward1 = data[i].has_buy_1;
                    m_dictLevelReward[id].bHasBuyLevelReward2 = data[i].has_buy_2;
                }
            }
        }

        #endregion

        /// <summary>
        /// Fetched from ModelLayer on each access, not cached.
        /// </summary>
        private PlayerModel playerModel
        {
            get { return ModelLayer.Instance.playerModel; }
        }
    }
}
