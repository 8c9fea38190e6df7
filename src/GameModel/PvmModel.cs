using System.Collections.Generic;
using GameData;
using protocol;
using JalreRia;
using UnityEngine;
using Tableload;

namespace GameModel
{
    /// <summary>
    /// Derives from ModelData, so Initialize, Finalized and Clear are lifecycle overrides that the
    /// model layer calls. GetGroupData searches the four group dictionaries in a fixed order:
    /// normal, elite, nightmare, guild. If the same group id appears in more than one dictionary,
    /// the earlier one wins.
    /// </summary>
    public class PvmModel : ModelData
    {
        /// <summary>
        /// Starts at group 1. SetPvmGroupAndCopy changes it together with m_curCopyId. UpdateData
        /// compares each incoming group id with it to decide whether m_curGroupData should be
        /// refreshed.
        /// </summary>
        private int _curGroupID = 1;

        public int m_curGroupId
        {
            get { return _curGroupID; }
            set { _curGroupID = value; }
        }

        /// <summary>
        /// The copy id paired with m_curGroupId. GetCondition uses both to look up star text for
        /// levels other than 1.
        /// </summary>
        public int m_curCopyId = 101;

        public int m_nChallengeType = 0;

        public int m_nPBSelectCopyID = 0;

        public bool bNotShowToday = false;

        public int level = 1;

        /// <summary>
        /// Filled by UpdateFreeLottery with four fixed slots. Slots beyond the received item count
        /// stay at the default LotteryData value.
        /// </summary>
        public LotteryData[] freeLotterys;

        /// <summary>
        /// Filled by UpdateChargeLottery with three fixed slots. It is set to null when the server
        /// sends no list.
        /// </summary>
        public LotteryData[] chargeLotterys;

        /// <summary>
        /// Cached reference to the GroupItemData of the current group. It is only replaced inside
        /// UpdateData when the incoming group id equals m_curGroupId, so changing m_curGroupId
        /// alone does not refresh it.
        /// </summary>
        public GroupItemData m_curGroupData = null;

        /// <summary>
        /// Normal chapter groups, filled by UpdateData. Groups whose table type is the guild
        /// chapter type never enter this dictionary. GetNormalPvmLatestGroupID and
        /// GetHardPvmLatestGroupID both read from it and filter by table type.
        /// </summary>
        private Dictionary<int, GroupItemData> pvmDic;
        private Dictionary<int, GroupItemData> elimitPvmDic;
        private Dictionary<int, GroupItemData> nightmarePvmDic;
        public static StarDefine CopyStarGrade = StarDefine.UNKNOWN;
        /// <summary>
        /// Fallback guild group and copy ids used by GetCurDoGuildCopyData. 116 is also the base
        /// that IsGuildGroupLocked subtracts when mapping a group id to a system-open id.
        /// </summary>
        public static int DefaltGuildGroupId = 116;
        public static int DefaltGuildCopyId = 11601;
        /// <summary>
        /// Guild groups, filled by UpdateGuildGroupInfo and UpdateGuildSingleCopyInfo.
        /// ClearGroupData leaves this dictionary alone; only ClearGuildGroupData or Clear empties
        /// it.
        /// </summary>
        private Dictionary<int, GroupItemData> guildPvmDic;

        // 记录活动/每次战斗的扫荡次数情况
        public List<sweepingOneLineRewardInfo> sweepingRewardInfo = new List<sweepingOneLineRewardInfo>();

        public eCopyEnterFlag m_eCopyFlag
        {
            get { return m_copyFlag; }
            set { m_copyFlag = value; }
        }

        /// <summary>
        /// Defaults to NONE. ResetPvmData puts it back to NONE except when the lobby is returning
        /// to a guild screen.
        /// </summary>
        private eCopyEnterFlag m_copyFlag = eCopyEnterFlag.NONE;

        /// <summary>
        /// Static, so it survives instance changes. Every accessor below treats null as "no collect
        /// data", apart from AddDropCollectPrize.
        /// </summary>
        private static DropCollectInfo m_dropCollectInfo = null;

        public long _guildBattleEndTimeStamp = 0;
        public int m_curGuildChallengeId = 0;
        public int ServerGroupID { get; set; }
        /// <summary>
        /// Created once in the constructor and then updated field by field in UpdateGuildTimesData,
        /// so callers of GetGuildForbiddenCopy get the same list instance across updates.
        /// </summary>
        private GuildCopyTimesData m_guildCopyTimesData;
        /// <summary>
        /// Group ids whose unlock animation should play. SetUnlockList replaces the contents,
        /// SetUnlockAnimationList appends one id (duplicates allowed), and IsPlayUnlockAnimation
        /// tests membership.
        /// </summary>
        private List<int> m_unlock_animation_groups = new List<int>();
        public GuildCopyThumbsUpInfo _guildThumbsUpInfo;

        /// <summary>
        /// Copies ids one by one into the existing list instead of keeping the caller's list. Later
        /// changes to the argument therefore do not affect the stored queue.
        /// </summary>
        public void SetUnlockList(List<int> list)
        {
            m_unlock_animation_groups.Clear();
            foreach (var token in list)
            {
                m_unlock_animation_groups.Add(token);
            }
        }

        /// <summary>
        /// 设置解锁章节动画队列
        /// </summary>
        /// <param name="goupid"></param>
        public void SetUnlockAnimationList(int goupid)
        {
            if (m_unlock_animation_groups == null)
                m_unlock_animation_groups = new List<int>();

            m_unlock_animation_groups.Add(goupid);
        }

        /// <summary>
        /// 当前章节是否需要播解锁动画队列
        /// </summary>
        /// <param name="goupid"></param>
        public bool IsPlayUnlockAnimation(int groupid)
        {
            // Membership only. The id is not removed here, so the answer stays true until the list
            // is replaced by SetUnlockList.
            return m_unlock_animation_groups.Contains(groupid);
        }

        /// <summary>
        /// Subscribes SetPvmGroupAndCopy to the record-group-copy message so other code can change
        /// the current selection without a direct reference to this model. It must be paired with
        /// the RemoveListener in Finalized.
        /// </summary>
        public override bool Initialize()
        {
            Global.Messenger.AddListener<int, int>(DgMsgID.MSG_PVM_RECORD_GROUP_COPYID, SetPvmGroupAndCopy);
            return base.Initialize();
        }

        /// <summary>
        /// Scans the claimed-chest list for an entry whose difficulty level and 1-based reward
        /// index both match. An empty list returns false.
        /// </summary>
        public bool IsGet(List<GroupReward> list, int index, NewCopyLevel copylevel)
        {
            foreach (var reward in list)
            {
                if (reward.level == (int) copylevel && reward.index == index)
                    return true;
            }

            return false;
        }

        //判断章节是否有未领取的宝箱奖励
        public bool IsChestRewards(int groupid)
        {
            // 奖励模板属性
            bool get = false;
            TblGroupData t_group = null;
            GameData.DataLayer.Instance.pvmData.GetTblGroup(groupid, ref t_group);
            if (t_group == null)
            {
                return false;
            }

            // 获取数据
            GroupItemData gdata = null;
            ModelLayer.Instance.pvmModel.GetGroupData(groupid, out gdata);
            if (gdata == null)
            {
                return false;
            }

            List<sGroupTargetReward> _tabRewards = new List<sGroupTargetReward>();

            // 普通
            using (var enumerator = t_group.rewards.GetEnumerator())
            {
                //普通副本星级数量 优化 2019/04/26
                var starNum = gdata.GetStarNum(NewCopyLevel.COMMON);
                // The index is incremented only for thresholds the player has reached. With
                // thresholds 10, 20, 30 and 25 stars, it checks claimed indices 1 and 2, and the
                // third entry is skipped without taking an index.
                int index = 0;
                while (enumerator.MoveNext())
                {
                    if (starNum >= enumerator.Current.starNum)
                    {
                        if (!IsGet(gdata.rewardchest, ++index, NewCopyLevel.COMMON))
                        {
                            return true;
                        }
                    }
                }
            }

            //精英
            using (var enumerator = t_group.elitrewards.GetEnumerator())
            {
                int index = 0;
                //精英副本星级数量 优化 2019/04/26
                var starNum = gdata.GetStarNum(NewCopyLevel.ELIT);
                while (enumerator.MoveNext())
                {
                    if (starNum >= enumerator.Current.starNum)
                    {
                        if (!IsGet(gdata.rewardchest, ++index, NewCopyLevel.ELIT))
                        {
                            return true;
                        }
                    }
                }
            }

            return get;
        }

        // 初始化
        public PvmModel()
        {
            pvmDic = new Dictionary<int, GroupItemData>();
            elimitPvmDic = new Dictionary<int, GroupItemData>();
            nightmarePvmDic = new Dictionary<int, GroupItemData>();
            guildPvmDic = new Dictionary<int, GroupItemData>();
            m_guildCopyTimesData = new GuildCopyTimesData();
        }

        /// <summary>
        /// Removes the listener added in Initialize so a finalized model no longer receives
        /// selection messages.
        /// </summary>
        public override void Finalized()
        {
            Global.Messenger.RemoveListener<int, int>(DgMsgID.MSG_PVM_RECORD_GROUP_COPYID, SetPvmGroupAndCopy);
            base.Finalized();
        }

        // 清除PVM登陆消息信息
        public void ResetPvmData()
        {
            m_nChallengeType = 0;

            if (CityGame.backType == LobbyBackType.BT_Guild || CityGame.backType == LobbyBackType.BT_GuildCopy)
            {
                // 如果是公会副本界面 不能清除信息
            }
            else
            {
                m_eCopyFlag = eCopyEnterFlag.NONE;
            }
        }

        /// <summary>
        /// Treats the normal-chapter dictionary having any entry as proof that server copy data has
        /// arrived. It says nothing about the elite, nightmare or guild dictionaries.
        /// </summary>
        public bool IsInitSetverData()
        {
            return pvmDic.Count != 0;
        }

        public bool IsNightmareDataServerOK()
        {
            if (nightmarePvmDic == null || nightmarePvmDic.Count == 0)
                return false;

            return true;
        }

        public bool IsElimitDataServerOK()
        {
            if (elimitPvmDic == null || elimitPvmDic.Count == 0)
                return false;

            return true;
        }

        public bool IsInitGuildDataServerOK()
        {
            if (guildPvmDic == null || guildPvmDic.Count == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Returns the value of the first entry the dictionary enumeration yields, or null when the
        /// nightmare dictionary is empty. GetEliteGroupData and GetNormalGroupData follow the same
        /// pattern for their dictionaries.
        /// </summary>
        public GroupItemData GetNightmareGrounpData()
        {
            foreach (var it in nightmarePvmDic)
            {
                return it.Value;
            }

            return null;
        }

        /// <summary>
        /// Builds a new list on each call, skipping null values. Callers may modify it without
        /// touching the model.
        /// </summary>
        public List<GroupItemData> GetNightmareGroupList()
        {
            List<GroupItemData> list = new List<GroupItemData>();
            foreach (var it in nightmarePvmDic)
            {
                if (it.Value != null)
                {
                    list.Add(it.Value);
                }
            }

            return list;
        }

        public GroupItemData GetEliteGroupData()
        {
            foreach (var it in elimitPvmDic)
            {
                return it.Value;
            }

            return null;
        }

        public List<GroupItemData> GetElimitGroupList()
        {
            List<GroupItemData> list = new List<GroupItemData>();
            foreach (var it in elimitPvmDic)
            {
                if (it.Value != null)
                {
                    list.Add(it.Value);
                }
            }

            return list;
        }

        public GroupItemData GetNormalGroupData()
        {
            foreach (var it in pvmDic)
            {
                return it.Value;
            }

            return null;
        }

        public List<GroupItemData> GetNormalGroupList()
        {
            List<GroupItemData> list = new List<GroupItemData>();
            foreach (var it in pvmDic)
            {
                if (it.Value != null)
                {
                    list.Add(it.Value);
                }
            }

            return list;
        }

        /// <summary>
        /// Returns the largest group id whose table type is 1, or 0 when no such group is stored.
        /// GetGroupCount(1) returns this id, so callers use it as a dictionary key rather than as a
        /// size.
        /// </summary>
        public int GetNormalPvmLatestGroupID()
        {
            int latestId = 0;
            foreach (var it in pvmDic)
            {
                if (GameData.DataLayer.Instance.pvmData.GetGroupType(it.Key) == 1 && it.Key > latestId)
                {
                    latestId = it.Key;
                }
            }

            return latestId;
        }

        /// <summary>
        /// Same scan as GetNormalPvmLatestGroupID, but it matches table type 24. The scan reads
        /// pvmDic, not the elite dictionary.
        /// </summary>
        public int GetHardPvmLatestGroupID()
        {
            int latestId = 0;
            foreach (var it in pvmDic)
            {
                if (GameData.DataLayer.Instance.pvmData.GetGroupType(it.Key) == 24 && it.Key > latestId)
                {
                    latestId = it.Key;
                }
            }

            return latestId;
        }

        /// <summary>
        /// For level 1 it returns the latest normal group id. For any other level it counts elite
        /// groups in enumeration order and stops at the first group with no active copy. For
        /// example, with groups A and B active and C not active, it returns 2 even if a later group
        /// is active.
        /// </summary>
        public int GetGroupCount(int level)
        {
            if (pvmDic == null)
                return 0;

            if (level == 1)
            {
                return GetNormalPvmLatestGroupID();
            }

            int count = 0;
            foreach (var it in elimitPvmDic)
            {
                bool active = false;
                foreach (var copy in it.Value.copyDic)
                {
                    if (copy.Value.levelInfo.bActive)
                        active = true;
                }

                if (!active)
                    return count;

                count++;
            }

            return count;
        }

        /// <summary>
        /// Returns the zero-based position of groupId in pvmDic's enumeration order. When the id is
        /// absent it returns pvmDic.Count, one past the last position.
        /// </summary>
        public int GetGroupIndex(int groupId)
        {
            int index = 0;
            foreach (var it in pvmDic)
            {
                if (it.Key == groupId)
                    return index;

                index++;
            }

            return index;
        }

        /// <summary>
        /// Messenger callback registered in Initialize. It changes both ids together but does not
        /// update m_curGroupData.
        /// </summary>
        private void SetPvmGroupAndCopy(int groupId, int copyId)
        {
            m_curGroupId = groupId;
            m_curCopyId = copyId;
        }

        #region 接收数据解析存储 - 采集成就统计(服务端下发)

        /// <summary>
        /// The region's accessors read the stored DropCollectInfo. Most of them call
        /// UpdateCollectCount first, so the counts they expose are refreshed on each query.
        /// </summary>
        public static void SetDropCollectData(DropCollectInfo data)
        {
            m_dropCollectInfo = data;
        }

        /// <summary>
        /// Returns true only while collect data exists and the refreshed current count is still
        /// below the needed count. With curCount 3 and needCount 5 it returns true; at 5 it returns
        /// false.
        /// </summary>
        public static bool IsAutoCollectWipoutState()
        {
            if (m_dropCollectInfo != null)
            {
                m_dropCollectInfo.UpdateCollectCount();
                if (m_dropCollectInfo.curCount < m_dropCollectInfo.needCount)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Passes the freshly refreshed count into ResetBeginCount, making the current count the
        /// new baseline.
        /// </summary>
        public static void ResetBeginCount()
        {
            if (m_dropCollectInfo != null)
            {
                m_dropCollectInfo.ResetBeginCount(m_dropCollectInfo.UpdateCollectCount());
            }
        }

        public static int GetCurCollectCount()
        {
            if (m_dropCollectInfo == null)
            {
                return 0;
            }
            else
            {
                return m_dropCollectInfo.UpdateCollectCount();
            }
        }

        public static DropCollectInfo GetDropCollectData()
        {
            if (m_dropCollectInfo == null)
            {
                return null;
            }
            else
            {
                m_dropCollectInfo.UpdateCollectCount();
                return m_dropCollectInfo;
            }
        }

        /// <summary>
        /// Clears the prize and time history on the object before dropping the reference, so other
        /// code still holding that instance also sees it emptied.
        /// </summary>
        public static void ClearDropCollectData()
        {
            if (m_dropCollectInfo != null)
            {
                m_dropCollectInfo.ClearPrize();
                m_dropCollectInfo.ClearTimeHistory();
                m_dropCollectInfo = null;
            }
        }

        /// <summary>
        /// Expects SetDropCollectData to have supplied a DropCollectInfo first. Unlike the other
        /// accessors it does not check for null.
        /// </summary>
        public static void AddDropCollectPrize(List<PrizeInfo> prizeList)
        {
            m_dropCollectInfo.AddPrize(prizeList);
        }

        #endregion

        // 数据层数据
        private GameData.SceneDirInfoData dirInfo
        {
            get
            {
                if (m_dirInfo != null)
                {
                    return m_dirInfo;
                }

                return m_dirInfo = GameData.DataLayer.Instance.sceneDirInfo;
            }
        }

        private GameData.SceneDirInfoData m_dirInfo = null;
        private SystemOpenModel m_systemData = null;

        /// <summary>
        /// Lazily caches the system-open model in the same way as dirInfo. It is used by the guild
        /// copy checks.
        /// </summary>
        private SystemOpenModel systemData
        {
            get
            {
                if (m_systemData != null)
                {
                    return m_systemData;
                }

                return m_systemData = ModelLayer.Instance.systemOpenModel;
            }
        }

        public bool pvmState
        {
            get { return _pvmState; }
            set { _pvmState = value; }
        }

        /// <summary>
        /// Backing field for pvmState. UpdateData sets it to true whenever a non-null copy record
        /// arrives.
        /// </summary>
        private bool _pvmState = false;
        public bool bFromEnterCopyDetil = false;
        /// <summary>
        /// True until UpdateGroupData finishes a batch. ClearGroupData sets it back to true.
        /// </summary>
        public bool bFirst = true;

        private bool _Enter_Battle_Before = false;

        public bool Enter_Battle_Before
        {
            get { return _Enter_Battle_Before; }
            set { _Enter_Battle_Before = value; }
        }

        /// <summary>
        /// Reused by GetCondition, which clears it on each call. The list it returns is therefore
        /// the same instance every time and is overwritten by the next call.
        /// </summary>
        private List<StarCondition> conditionList = new List<StarCondition>();

        /// <summary>
        /// Returns null for any level above 2. Otherwise it returns the first copy of the index-th
        /// normal group, counting from zero in enumeration order, or null if there is no such group
        /// or the group has no copies.
        /// </summary>
        public CopyData GetCopyDataByIndex(int index)
        {
            if (this.level > 2)
            {
                return null;
            }
            
            // 查询当前的数据
            var tempindex = -1;
            foreach (var it in this.pvmDic)
            {
                tempindex++;
                if (index != tempindex)
                {
                    continue;
                }

                var data = it.Value;
                foreach(var dt in data.copyDic)
                {
                    CopyData cdata = dt.Value;
                    return cdata;
                }
            }
            return null;
        }

        public void ClearGuildGroupData()
        {
            if (guildPvmDic != null)
                guildPvmDic.Clear();
        }

        /// <summary>
        /// Returns false without a guild or when the guild-copy system is closed. Otherwise it
        /// allows a copy only when both its group id and copy id are no greater than the player's
        /// current guild progress from GetCurDoGuildCopyData, comparing the ids as numbers.
        /// </summary>
        public bool CanOpenGuildCopy(int groupId, int copyId)
        {
            // 添加常识副本 check
            if (!GuildMyModelData.bHasGuild)
            {
                return false;
            }
            else if (!systemData.IsSystemOpen((int) ENSystemID.EN_System_1505_Guild_Copy))
            {
                return false;
            }

            int curDoGroupId;
            int curDoCopyId = 0;
            GetCurDoGuildCopyData(out curDoGroupId, out curDoCopyId);

            if (groupId > curDoGroupId)
            {
                return false;
            }

            if (copyId > curDoCopyId)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks only at the last entry of the elite dictionary. It walks that group's copies from
        /// openCount down to 1 through the table's copy id order, and returns true on the first
        /// zero-star copy that is not currently limited.
        /// </summary>
        public bool HasElimitNotClearCopy()
        {
            var enumerator = elimitPvmDic.GetEnumerator();
            int count = 1;
            GroupItemData gdata = null;
            while (enumerator.MoveNext())
            {
                if (count == elimitPvmDic.Count)
                {
                    // 显示最后一个
                    GetGroupData(enumerator.Current.Key, out gdata);
                    if (gdata == null)
                    {
                        return false;
                    }

                    // 获取这个章节下所有的关卡
                    int[] copyIds;
                    GameData.DataLayer.Instance.pvmData.GetCopyIds(gdata.groupId, out copyIds);

                    if (copyIds == null)
                    {
                        return false;
                    }

                    // 查看这个章节下面的所有关卡，
                    CopyData cdata;
                    for (int i = gdata.openCount; i > 0; --i)
                    {
                        GetCopyData(gdata.groupId, copyIds[i - 1], out cdata);
                        if (cdata.levelInfo.star == 0)
                        {
                            // 判断限时关卡是否已经开启
                            if (!ModelLayer.Instance.copyLimitModel.GetIsLimit(cdata.copyId))
                                return true;
                        }
                    }
                }

                ++count;
            }

            return false;
        }

        /// <summary>
        /// Uses the last elite group. When the table lists more copies than the player has stored,
        /// the chapter is not finished. Otherwise the result depends on every elite copy having its
        /// three-star reward claimed.
        /// </summary>
        public bool HasElimitFinish()
        {
            var enumerator = elimitPvmDic.GetEnumerator();
            int count = 1;
            GroupItemData gdata = null;
            while (enumerator.MoveNext())
            {
                if (count == elimitPvmDic.Count)
                {
                    // 显示最后一个
                    GetGroupData(enumerator.Current.Key, out gdata);
                    if (gdata == null)
                    {
                        return false;
                    }

                    // 获取这个章节下所有的关卡
                    int[] copyIds;
                    GameData.DataLayer.Instance.pvmData.GetCopyIds(gdata.groupId, out copyIds);

                    if (copyIds == null)
                    {
                        return false;
                    }

                    if (copyIds.Length > gdata.copyDic.Count)
                    {
                        // 还未通关
                        return false;
                    }

                    // 判断所有精英奖励是否已经领取
                    return GetEliteAllHasReward();
                }

                ++count;
            }

            return false;
        }

        /// <summary>
        /// Same structure as HasElimitFinish, applied to the last nightmare group and
        /// GetNightmareAllHasReward.
        /// </summary>
        public bool HasNightmareFinish()
        {
            var enumerator = nightmarePvmDic.GetEnumerator();
            int count = 1;
            GroupItemData gdata = null;
            while (enumerator.MoveNext())
            {
                if (count == nightmarePvmDic.Count)
                {
                    // 显示最后一个
                    GetGroupData(enumerator.Current.Key, out gdata);
                    if (gdata == null)
                    {
                        return false;
                    }

                    // 获取这个章节下所有的关卡
                    int[] copyIds;
                    GameData.DataLayer.Instance.pvmData.GetCopyIds(gdata.groupId, out copyIds);

                    if (copyIds == null)
                    {
                        return false;
                    }

                    if (copyIds.Length > gdata.copyDic.Count)
                    {
                        // 还未通关
                        return false;
                    }

                    // 判断所有噩梦奖励是否已经领取
                    return GetNightmareAllHasReward();
                }

                ++count;
            }

            return false;
        }

        /// <summary>
        /// Combines three checks: the latest normal chapter, and the first elite and first
        /// nightmare groups when their systems are open. Each check asks whether the last common
        /// copy is open but has no stars and is not limited.
        /// </summary>
        public bool HasNotClearCopy()
        {
            var bnew = false;
            var bjin = false;
            var bYoloveEntrance = false;
            CopyLimitData limitData = GameData.DataLayer.Instance.copyLimitData;
            SystemOpenModel sysModel = ModelLayer.Instance.systemOpenModel;

            // GetGroupCount(1) returns the latest normal group id, which is used directly as the
            // dictionary key.
            var cur_max_num = GetGroupCount(1);
            GroupItemData gdata = null;
            GetGroupData(cur_max_num, out gdata);

            bnew = HasNewByGroupItemData(gdata);
            if (sysModel.IsSystemOpen((int)ENSystemID.EN_System_101_Section))
            {
                gdata = GetEliteGroupData();
                bjin = HasNewByGroupItemData(gdata);
            }
            if (sysModel.IsSystemOpen((int)ENSystemID.EN_System_305_Nightmare))
            {
                gdata = GetNightmareGrounpData();
                bYoloveEntrance = HasNewByGroupItemData(gdata);
            }
            return bnew || bjin || bYoloveEntrance;
        }

        /// <summary>
        /// Returns false for a null group or a missing copy. A copy whose star level is 0 counts as
        /// new only if the copy limit model does not currently limit it.
        /// </summary>
        public bool HasNewByGroupItemData(GroupItemData gdata)
        {
            var bnew = false;
            if (gdata != null)
            {
                var copyData = GetCopyDataByID(gdata.GetLastCopyID(NewCopyLevel.COMMON));
                CopyLimitModel limitModel = ModelLayer.Instance.copyLimitModel;
                if (copyData != null)
                {
                    var starLv = copyData.GetStarLevel(copyData.levelInfo.star);
                    if (starLv == 0) //已开却未通关
                    {
                        return !limitModel.GetIsLimit(copyData.copyId);
                    }
                }
            }
            return bnew;
        }

        /// <summary>
        /// 获取条件
        /// </summary>
        /// <param name="copyID"></param>
        /// <returns></returns>
        public List<StarCondition> GetCondition(int copyID, int level)
        {
            conditionList.Clear();

            string yuanshistr = "";

            if (1 == level)
            {
                var t = GameData.DataLayer.Instance.copyLevelData.GetSuggestionFight(copyID, level);
                if (t == null) return null;
                yuanshistr = t.m_strStar;
            }
            else
            {
                GameData.sCopyInfo copyinfo;
                this.dirInfo.GetPvmCopyInfo(ModelLayer.Instance.pvmModel.m_curGroupId, ModelLayer.Instance.pvmModel.m_curCopyId, out copyinfo);
                GameData.sCopyItemTbl copyinfoTemp = copyinfo.copyTbl;

                yuanshistr = copyinfoTemp.starStr;
            }

            // The string holds conditions separated by '|' and fields separated by ';', with the
            // first field as the type. For example, "1;150|2" yields type 1 with temp[1] "150",
            // then type 2. Types outside 1 to 13 are skipped.
            string[] conditionArray = yuanshistr.Split('|');

            foreach (var item in conditionArray)
            {
                var tempStrs = item.Split(';');
                int type = 0;
                int.TryParse(tempStrs[0], out type);

                if (type > 0 && type < 14)
                {
                    SwitchConditionType(type, 150, tempStrs);
                }
            }
            return conditionList;
        }

        const int MaxMapNum = 8;

        /// <summary>
        /// Maps one parsed condition to a StarCondition with a localized title and description,
        /// then always appends it to conditionList. Unknown types and POWERFULSKILL add an entry
        /// with empty text.
        /// </summary>
        public void SwitchConditionType(int type, int passtime, string[] temp)
        {
            var conditionOne = new StarCondition();
            var title = string.Empty;
            var description = string.Empty;
            switch ((StarGrade)type)
            {
                case StarGrade.PASS_TIME: //通关时间150回合内
                    //$LimitTime$回合内，
                    PromptData.MakePormpt("LimitTime", out title);
                    //通关
                    PromptData.MakePormpt("PassTime", out description);
                    conditionOne.title = title;

                    // temp[1] is a number of seconds. Both the division and the modulo are integer
                    // operations, so FloorToInt receives an integer already. For example, 125
                    // becomes "2:05", 120 becomes "2:00" and 135 becomes "2:15".
                    var str = 0;
                    int.TryParse(temp[1], out str);
                    var minute = Mathf.FloorToInt(str / 60);
                    var second = str % 60;
                    if (second == 0)
                    {
                        conditionOne.description = string.Format(description, minute.ToString() + ":00");
                    }
                    else if (second < 10)
                    {
                        conditionOne.description = string.Format(description, minute.ToString() + ":0" + second.ToString());
                    }
                    else
                    {
                        conditionOne.description = string.Format(description, minute.ToString() + ":" + second.ToString());
                    }

                    break;
                case StarGrade.KEEP_OVER: //通关
                    PromptData.MakePormpt("CopyOver", out title);
                    PromptData.MakePormpt("CopyPass", out description);
                    conditionOne.title = title;
                    conditionOne.description = description;
                    break;
                case StarGrade.BUDDLE_HP: //出战弟子剩余生命值50%    
                    PromptData.MakePormpt("CurLife", out description);
                    if (temp[1] != null)
                    {
                        conditionOne.description = string.Format(description, temp[1]);
                    }
                    else
                    {
                        conditionOne.description = "50%";
                    }
                    PromptData.MakePormpt("LeavingHP", out title);
                    conditionOne.title = title;

                    break;
                // temp[1] is an item id, while temp[2] and temp[3] are passed as stage and
                // position ids to find a buddy template id. A description is set only when both
                // the item and the buddy are found.
                case StarGrade.ASSIGN_SCORE: //指定道具
                    PromptData.MakePormpt("Special", out title);
                    conditionOne.title = title;

                    var s_id = 0;
                    int.TryParse(temp[1], out s_id);
                    var itemData = tablemgr.Instance.g_oTblItem.Get(s_id);

                    var g_id = 0;
                    var p_id = 0;
                    int.TryParse(temp[2], out g_id);
                    int.TryParse(temp[3], out p_id);

                    var t_id = GameData.DataLayer.Instance.sceneConfigData.GetTempIDByStageIDANDPID(g_id, p_id);

                    if (itemData != null && t_id != 0)
                    {
                        var buddleData = tablemgr.Instance.g_oTblBuddy.Get(t_id);
                        if (buddleData != null)
                        {
                            //击杀$s_id$
                            PromptData.MakePormpt("KillType", out description);
                            conditionOne.description = string.Format(description, itemData.m_strName, buddleData.m_strDescription);
                        }
                    }
                    break;
                // The skill name is a fixed prompt rather than a value from temp[1]. Only temp[2]
                // and temp[3] feed the buddy lookup, and the g_id and p_id variables from the
                // previous case are reused.
                case StarGrade.ASSIGN_SKILL: //指定实力技
                    //特殊条件1
                    GameData.PromptData.MakePormpt("Special", out title);
                    conditionOne.title = title;
                    var skillName = GameData.PromptData.GetPrompt("NewbiSkill");

                    int.TryParse(temp[2], out g_id);
                    int.TryParse(temp[3], out p_id);
                    t_id = GameData.DataLayer.Instance.sceneConfigData.GetTempIDByStageIDANDPID(g_id, p_id);

                    if (t_id != 0)
                    {
                        var buddleData = tablemgr.Instance.g_oTblBuddy.Get(t_id);
                        if (buddleData != null)
                        {
                            //使用$skillName$技能击杀$t_id$
                            PromptData.MakePormpt("KillType", out description);
                            conditionOne.description = string.Format(description, skillName, buddleData.m_strDescription);
                        }

                    }
                    break;
                // temp[1] is looked up as an entity template whose description fills the first
                // slot of the prompt, while temp[2] and temp[3] locate the buddy whose description
                // fills the second.
                case StarGrade.ASSIGN_BUDDY: //指定战灵
                    PromptData.MakePormpt("Special", out title);
                    conditionOne.title = title;
                    int.TryParse(temp[1], out s_id);
                    var entityTempData = GameData.DataLayer.Instance.entityTempData.GetEntityTempByID(s_id);

                    int.TryParse(temp[2], out g_id);
                    int.TryParse(temp[3], out p_id);
                    t_id = GameData.DataLayer.Instance.sceneConfigData.GetTempIDByStageIDANDPID(g_id, p_id);

                    if (t_id != 0 && entityTempData != null)
                    {
                        var buddleData = tablemgr.Instance.g_oTblBuddy.Get(t_id);
                        if (buddleData != null)
                        {
                            //击杀$entityTempData.strDescription$
                            PromptData.MakePormpt("KillType", out description);
                            conditionOne.description = string.Format(description, entityTempData.strDescription, buddleData.m_strDescription);
                        }
                    }
                    break;
                case StarGrade.ASSIGN_BUFFER: //指定状态
                    PromptData.MakePormpt("Special", out title);
                    conditionOne.title = title;

                    int.TryParse(temp[1], out s_id);
                    var entityTemp = GameData.DataLayer.Instance.entityTempData.GetEntityTempByID(s_id);
                    PromptData.MakePormpt("HaveOver", out description);
                    conditionOne.description = string.Format(description, entityTemp.strDescription);

                    break;
                // temp[1] is an item id and temp[2] a count. The prompt receives the count first
                // and the item name second.
                case StarGrade.ASSIGN_ITEM: //特殊条件击杀
                    PromptData.MakePormpt("Special", out title);
                    conditionOne.title = title;

                    int.TryParse(temp[1], out s_id);

                    var stritemData = tablemgr.Instance.g_oTblItem.Get(s_id);

                    int repTime = 0;
                    int.TryParse(temp[2], out repTime);
                    PromptData.MakePormpt("GetItem", out description);

                    conditionOne.description = string.Format(description, repTime, stritemData.m_strName);

                    break;
                case StarGrade.ALIVE_PASS: //出战弟子都存活
                    PromptData.MakePormpt("NoBuddyDeadPass", out description);
                    conditionOne.description = description;
                    break;
                case StarGrade.ALL_KILL: //击杀所有敌人
                    conditionOne.description = GameData.PromptData.GetPrompt("KillAllEnimy");
                    break;
                case StarGrade.BOSS_KILL: //击杀boss
                    conditionOne.description = GameData.PromptData.GetPrompt("KillBoss");
                    break;
                case StarGrade.POWERFULSKILL: //指定实力技
                    break;
                //竞技场评分
                case StarGrade.BATTLE_SCORE:
                    int score = 0;
                    int.TryParse(temp[1], out score);
                    conditionOne.description = string.Format(GameData.PromptData.GetPrompt("BattleScore"), score);
                    break;
                default:
                    break;
            }
            conditionList.Add(conditionOne);
        }


        /// <summary>
        /// 更新免费抽取道具信息
        /// </summary>
        /// <param name="data"></param>
        public void UpdateFreeLottery(List<LotteryItem> data)
        {
            if (data == null)
            {
                LSLog.LogError("free_lottery_info data = null");
                return;
            }

            freeLotterys = new LotteryData[4];
            for (var i = 0; i < data.Count; i++)
            {
                freeLotterys[i] = GetLotteryData(data[i]);
            }
        }

        /// <summary>
        /// 更新钻石抽取道具信息
        /// </summary>
        /// <param name="data"></param>
        public void UpdateChargeLottery(List<LotteryItem> data)
        {
            // The array is allocated before the null check, so a null list ends with
            // chargeLotterys set to null rather than empty slots.
            chargeLotterys = new LotteryData[3];
            if (data == null)
            {
                LSLog.LogError("charge_lottery_info data=null");
                chargeLotterys = null;
                return;
            }
            for (var i = 0; i < data.Count; i++)
            {
                chargeLotterys[i] = GetLotteryData(data[i]);
            }
        }

        /// <summary>
        /// The prize string is read as "itemId;count". For example, "1001;5" gives nItemID 1001 and
        /// num 5, and the icon comes from ItemData after UpdateItemData fills it in. The defaults
        /// set above are overwritten by these parsed values.
        /// </summary>
        private LotteryData GetLotteryData(LotteryItem item)
        {
            var lotteryData = default(LotteryData);
            lotteryData.type = item.type;
            lotteryData.prize = item.prize;
            lotteryData.iconAssets = "";
            lotteryData.num = 1;

            var prize = lotteryData.prize;
            var data = prize.Split(';');
            var itemData = new ItemData();
            itemData.m_nItemID = int.Parse(data[0]);
            itemData.UpdateItemData(false);
            lotteryData.iconAssets = itemData.m_strIcon;
            lotteryData.num = int.Parse(data[1]);
            lotteryData.nItemID = itemData.m_nItemID;
            return lotteryData;
        }

        /// <summary>
        /// Returns true as soon as one elite copy has three or more common stars and an unclaimed
        /// three-star reward.
        /// </summary>
        public bool GetEliteHasReward()
        {
            if (elimitPvmDic != null)
            {
                foreach (var it in elimitPvmDic)
                {
                    foreach (var _it in it.Value.copyDic)
                    {
                        if (_it.Value.GetStarLevel(NewCopyLevel.COMMON) >= 3 && !_it.Value.IsThreeStarRewardGetted())
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        //判断副本是否通关
        public bool GetEliteHasRewardFinish()
        {
            if (elimitPvmDic != null)
            {
                return HasElimitFinish();
            }
            return false;
        }

        /// <summary>
        /// TryGetValue resets cData to null on a miss, so the loop moves on to the next group until
        /// a hit breaks out. Returns null when no elite group holds the id.
        /// </summary>
        public CopyData GetEliteCopyDataById(int copyid)
        {
            CopyData cData = null;
            foreach (var it in elimitPvmDic)
            {
                it.Value.copyDic.TryGetValue(copyid, out cData );
                if (cData != null)
                {
                    break;
                }
            }

            return cData;
        }

        /// <summary>
        /// 更新精英副本数据
        /// </summary>
        /// <param name="data"></param>
        public void UpdateEliteGrounpData(EliteTeamInfo data)
        {
            if (data == null)
                return;

            int id = data.group_id;
            GroupItemData gdata = null;
            if (this.elimitPvmDic.ContainsKey(id))
            {
                gdata = elimitPvmDic[id];
                gdata.UpdateData(data);
            }
            else
            {
                GroupItemData.AddData(data, ref gdata);
                if (gdata != null)
                {
                    this.elimitPvmDic.Add(id, gdata);
                }
            }
        }

        public bool GetNightmareHasReward()
        {
            if (nightmarePvmDic != null)
            {
                foreach (var it in nightmarePvmDic)
                {
                    foreach (var _it in it.Value.copyDic)
                    {
                        if (_it.Value.GetStarLevel(NewCopyLevel.COMMON) >= 3 && !_it.Value.IsThreeStarRewardGetted())
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true only when every nightmare copy has at least three stars and its three-star
        /// reward claimed. An empty dictionary also returns true, because no copy fails the check.
        /// </summary>
        public bool GetNightmareAllHasReward()
        {
            if (nightmarePvmDic != null)
            {
                foreach (var it in nightmarePvmDic)
                {
                    foreach (var _it in it.Value.copyDic)
                    {
                        if (_it.Value.GetStarLevel(NewCopyLevel.COMMON) >= 3 && _it.Value.IsThreeStarRewardGetted())
                        {
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Elite counterpart of GetNightmareAllHasReward with the same all-copies rule and the same
        /// true result for an empty dictionary.
        /// </summary>
        public bool GetEliteAllHasReward()
        {
            if (elimitPvmDic != null)
            {
                foreach (var it in elimitPvmDic)
                {
                    foreach (var _it in it.Value.copyDic)
                    {
                        if (_it.Value.GetStarLevel(NewCopyLevel.COMMON) >= 3 && _it.Value.IsThreeStarRewardGetted())
                        {
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                return true;
            }

            return false;
        }

        public bool GetNightmareHasRewardFinish()
        {
            if (nightmarePvmDic != null)
            {
                return HasNightmareFinish();
            }
            return false;
        }

        public CopyData GetNightmareCopyDataById(int copyid)
        {
            CopyData cData = null;
            foreach (var it in nightmarePvmDic)
            {
                it.Value.copyDic.TryGetValue(copyid, out cData);
                if (cData != null)
                {
                    break;
                }
            }

            return cData;
        }

        /// <summary>
        /// After the upsert it recomputes the daily challenge total across all nightmare groups, so
        /// the count reflects the whole dictionary and not just this group.
        /// </summary>
        public void UpdateNightmareGrounpData(NightmareTeamInfo data)
        {
            if (data == null)
                return;

            int id = data.group_id;
            GroupItemData gdata = null;
            if (this.nightmarePvmDic.ContainsKey(id))
            {
                gdata = nightmarePvmDic[id];
                gdata.UpdateData(data);
            }
            else
            {
                GroupItemData.AddData(data, ref gdata);
                if (gdata != null)
                {
                    this.nightmarePvmDic.Add(id, gdata);
                }
            }
            
            CheckNightmareChallengeTimes();
        }

        public int nightmareTodayChallengeTimes = 0;
        /// <summary>
        /// Recomputes from zero on each call by summing levelInfo.times over every nightmare copy.
        /// For example, copies with 2, 0 and 1 give 3.
        /// </summary>
        private void CheckNightmareChallengeTimes()
        {
            nightmareTodayChallengeTimes = 0;
            if (nightmarePvmDic != null)
            {
                foreach (var it in nightmarePvmDic)
                {
                    foreach (var _it in it.Value.copyDic)
                    {
                        nightmareTodayChallengeTimes += _it.Value.levelInfo.times;
                    }
                }
            }
        }

        /// <summary>
        /// Checks normal chapters 1 to MaxMapNum through IsReward and stops at the first pending
        /// chest, then adds the elite and nightmare three-star reward checks.
        /// </summary>
        public bool RedPointChapter()
        {
            bool ret = false;
            bool isElitReward = false;
            bool isNightmareReward = false;

            for (int i = 1; i <= MaxMapNum; i++)
            {
                if (IsReward(i))
                {
                    ret = true;
                    break;
                }
            }

            isElitReward = GetEliteHasReward();
            isNightmareReward = GetNightmareHasReward();

            return ret || isElitReward || isNightmareReward;
        }

        /// <summary>
        /// Treats the chapter index as a group id. Unlike IsChestRewards, it advances the reward
        /// index for every table entry, so the Nth reward row is checked as claimed index N at
        /// level 0.
        /// </summary>
        public bool IsReward(int chapterIndex)
        {
            GroupItemData gdata;
            GetGroupData(chapterIndex, out gdata);
            if (gdata == null)
            {
                return false;
            }

            //普通副本星级数量 优化 2019/04/26
            int StarNum = gdata.GetStarNum(NewCopyLevel.COMMON);

            TblGroupData t_group = null;
            GameData.DataLayer.Instance.pvmData.GetTblGroup(chapterIndex, ref t_group);
           
            var enumerator = t_group.rewards.GetEnumerator();
            int index = 1;
            while (enumerator.MoveNext())
            {
                var rewardtemp = enumerator.Current;
                var starnum = rewardtemp.starNum;
                var have = gdata.HasGiveReward(index++, 0);
                if (StarNum >= starnum && !have)
                {
                    return true;
                }
            }

            return false;
        }

        //工会副本部分------------------

        #region 工会副本获取所有数据

        private GuildCopyData GetGuildCopyDataByCopyid(int copyid)
        {
            List<GameData.TblGroupData> tblGuildGroup = GameData.DataLayer.Instance.pvmData.m_tblGuildGroup;

            for (int i = 0; i < tblGuildGroup.Count; i++)
            {
                GuildCopyData copyData = null;
                GetGuildCopyData(tblGuildGroup[i].groupId, copyid, out copyData);

                if (copyData != null)
                    return copyData;
            }
            return null;
        }

        /// <summary>
        /// Returns false when no thumbs-up info has arrived, and true when any recorded copy id
        /// matches.
        /// </summary>
        public bool IsThumbsDone(int copyid)
        {
            if (_guildThumbsUpInfo == null)
            {
                return false;
            }

            for (int i = 0; i < _guildThumbsUpInfo.copy_thumbs_up.Count; i++)
            {
                if (_guildThumbsUpInfo.copy_thumbs_up[i].copy_id == copyid)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// With no limit template the copy is always battle-ready. Otherwise the first template's
        /// parameter is treated as a guild copy id, and the copy is ready only when that copy's
        /// progress is at least 10000.
        /// </summary>
        public bool IsCanBattle(int copyid)
        {
            List<CopylimitTemplate> copyLimitTemplate = GameData.DataLayer.Instance.copyLimitData.GetLimitTemplate(copyid);
            if (copyLimitTemplate == null || copyLimitTemplate.Count == 0)
                return true;

            int copyIndex = copyLimitTemplate[0].nlimitParam;

            GuildCopyData guildCopyData = GetGuildCopyDataByCopyid(copyIndex);

            if (guildCopyData == null)
                return false;

            if (guildCopyData.progress >= 10000)
                return true;

            return false;
        }

        /// <summary>
        /// Applies the times block first and then each group in the list. Null parts are ignored by
        /// the callees.
        /// </summary>
        public void UpdateGuildCopy(GuildTeamInfo guildTeamInfo)
        {
            if (guildTeamInfo == null)
                return;

            UpdateGuildTimesData(guildTeamInfo.info);
            UpdateGuildGroupInfoList(guildTeamInfo.group_list);
        }

        /// <summary>
        /// Full guild refresh. It also stores the battle end timestamp and the thumbs-up info,
        /// which the single-group response does not carry.
        /// </summary>
        public void UpdateGuildGroupDataAll(C2SGuildCopyAllInfoResponse response)
        {
            if (response == null)
                return;

            UpdateGuildTimesData(response.info);
            UpdateGuildGroupInfoList(response.group_list);
            _guildBattleEndTimeStamp = response.battle_end_at_;
            _guildThumbsUpInfo = response.thumbs_up_info;
        }

        public void UpdateGuildGroupDataSingle(C2SGuildCopyInfoResponse response)
        {
            if (response == null)
                return;

            UpdateGuildTimesData(response.info);
            UpdateGuildGroupInfo(response.group_info);
        }

        /// <summary>
        /// Overwrites the counters. The forbidden list is cleared and refilled element by element,
        /// so the stored list stays a separate instance from the message's list.
        /// </summary>
        public void UpdateGuildTimesData(GuildCopyTimesInfo info)
        {
            if (info == null)
                return;

            m_guildCopyTimesData.battle_times = info.battle_times;
            m_guildCopyTimesData.buy_times = info.buy_times;
            m_guildCopyTimesData.last_times_recover_time = info.last_times_recover_time;

            m_guildCopyTimesData.forbidden_copy.Clear();
            if (info.forbidden_copy != null)
            {
                for (int i = 0; i < info.forbidden_copy.Count; i++)
                {
                    m_guildCopyTimesData.forbidden_copy.Add(info.forbidden_copy[i]);
                }
            }
        }

        public void UpdateGuildGroupInfoList(List<GuildGroupInfo> arg)
        {
            if (arg == null)
                return;

            for (int i = 0; i < arg.Count; i++)
            {
                UpdateGuildGroupInfo(arg[i]);
            }
        }

        /// <summary>
        /// Upsert keyed by the guild group id. A group already present is updated in place, and a
        /// null result from AddData is not stored.
        /// </summary>
        public void UpdateGuildGroupInfo(GuildGroupInfo data)
        {
            if (data == null)
                return;

            int id = data.id;
            GroupItemData gdata = null;
            if (this.guildPvmDic.ContainsKey(id))
            {
                gdata = guildPvmDic[id];
                gdata.UpdateData(data);
            }
            else
            {
                GroupItemData.AddData(data, ref gdata);
                if (gdata != null)
                {
                    this.guildPvmDic.Add(id, gdata);
                }
            }
        }

        /// <summary>
        /// The owning group id is resolved from the table by copy id. A missing group is created
        /// from just this copy's progress.
        /// </summary>
        public void UpdateGuildSingleCopyInfo(int copyId, int dayProgress,bool isloop)
        {
            int id = GameData.DataLayer.Instance.pvmData.GetGuildGroupIdByCopyId(copyId);
            GroupItemData gdata = null;
            if (this.guildPvmDic.ContainsKey(id))
            {
                gdata = guildPvmDic[id];
                gdata.UpdateSingleGuildCopyData(id, copyId, dayProgress, isloop);
            }
            else
            {
                GroupItemData.AddData(id, copyId, dayProgress, ref gdata);
                if (gdata != null)
                {
                    this.guildPvmDic.Add(id, gdata);
                }
            }
        }

        public void UpdateGuildCopyProgress(S2CCopyProgressNtf data)
        {
            if (data == null)
                return;
            UpdateGuildSingleCopyInfo(data.copy_id, data.progress,data.is_loop);
        }

        /// <summary>
        /// Starts from the default ids, or from the first table guild group and its first copy when
        /// the player has no guild data yet. It then finds the last unlocked group, picks its first
        /// copy that IsCopyNotAttack reports true for (or its last copy), and advances to the next
        /// table copy when that one is finished.
        /// </summary>
        public void GetCurDoGuildCopyData(out int groupId, out int copyId)
        {
            groupId = DefaltGuildGroupId;
            copyId = DefaltGuildCopyId;

            if (guildPvmDic == null || guildPvmDic.Count == 0)
            {
                // 自己没有公会产生的默认值
                if (GameData.DataLayer.Instance.pvmData.m_tblGuildGroup.Count > 0)
                {
                    TblGroupData def_group = GameData.DataLayer.Instance.pvmData.m_tblGuildGroup[0];
                    groupId = def_group.groupId;
                    if (def_group.copyIds != null && def_group.copyIds.Length > 0)
                        copyId = def_group.copyIds[0];
                }

                return;
            }

            string outLimitString = string.Empty;
            GroupItemData groupItemData = null;
            GuildCopyData guildCopyData = null;

            // 遍历公会副本数据
            var enumerator = guildPvmDic.GetEnumerator();
            // Walks groups in enumeration order and stops at the first locked one, so
            // groupItemData ends as the last group before it. If the very first group is locked,
            // it stays null and the defaults are returned.
            while (enumerator.MoveNext())
            {
                // 先确定当前章节开启了
                int nGroupId = enumerator.Current.Key;
                if (IsGuildGroupLocked(nGroupId, out outLimitString))
                {
                    break;
                }

                groupItemData = enumerator.Current.Value;
            }

            // 确定当前章节数据
            if (groupItemData != null)
            {
                // 遍历副本数据，查找当前可打副本，
                var copyEnumerator = groupItemData.copyDic.GetEnumerator();
                while (copyEnumerator.MoveNext())
                {
                    guildCopyData = copyEnumerator.Current.Value as GuildCopyData;
                    if (guildCopyData.IsCopyNotAttack())
                    {
                        break;
                    }
                }
            }

            if (guildCopyData != null)
            {
                groupId = guildCopyData.groupId;
                copyId = guildCopyData.copyId;

                // A finished copy moves the result to the next copy from the table, but only when
                // the next group is unlocked and the returned copy id is positive.
                if (guildCopyData.IsCopyFinished())
                {
                    // 找下一个副本            
                    // 找下一章节        
                    int nextGroupId = 0;

                    // 找下一个副本
                    int nextCopyId = GameData.DataLayer.Instance.pvmData.GetNextCopyId(guildCopyData.groupId, guildCopyData.copyId, ref nextGroupId);

                    // 看看是否开启
                    if (IsGuildGroupLocked(nextGroupId, out outLimitString))
                    {
                        return;
                    }


                    if (nextCopyId > 0)
                    {
                        groupId = nextGroupId;
                        copyId = nextCopyId;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a guild group to a system-open id by its offset from group 116. For example, group
        /// 118 maps to base + 2, and any id below 116 is clamped to base. When that system is
        /// closed, the tip is filled with the guild level that opens it.
        /// </summary>
        public bool IsGuildGroupLocked(int groupId, out string outLimitTip)
        {
            bool ret = false;
            outLimitTip = string.Empty;

            // 已有功能
            int sysOpenIdBase = (int)ENSystemID.EN_System_1507_Guild_Copy_2;
            int firstGuildGroupId = DefaltGuildGroupId;
            int targetSystemId = groupId - firstGuildGroupId + sysOpenIdBase;
            targetSystemId = targetSystemId < sysOpenIdBase ? sysOpenIdBase : targetSystemId;

            if (systemData.IsSystemOpen(targetSystemId))
            {
                ret = false;
            }
            else
            {
                ret = true;
                outLimitTip = string.Format(GameData.PromptData.GetPrompt("GuildLevelLockTip"), GameData.DataLayer.Instance.systemOpenData.GetGuildLevelBySystemID((ENSystemID)targetSystemId));
            }

            return ret;
        }

        public bool IsGuildCopyCompleted(int groupId, int copyId)
        {
            GuildCopyData copyData = null;
            GetGuildCopyData(groupId, copyId, out copyData);

            if (copyData == null)
                return false;

            return copyData.IsCopyFinished() ;
        }

        /// <summary>
        /// Returns true as soon as any stored guild group is fully cleared. An empty dictionary
        /// returns false.
        /// </summary>
        public bool isGuildCopyFinished()
        {
            bool ret = false;

            var enumerator = guildPvmDic.GetEnumerator();
            while (enumerator.MoveNext())
            {
                int nGroupId = enumerator.Current.Key;
                ret = IsGuildGroupClear(nGroupId);
                if (ret)
                {
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// A group counts as clear when the finished count reaches the table's copy count. It
        /// returns false when the table row or its copy list is missing.
        /// </summary>
        public bool IsGuildGroupClear(int groupId)
        {
            int nClearedCopyCount = GetGuildCopyFinishedCountInAGroup(groupId);

            TblGroupData tblGroupData = GameData.DataLayer.Instance.pvmData.GetGuildTblGroupData(groupId);
            if (tblGroupData == null || tblGroupData.copyIds == null)
                return false;

            // 是否通关副本数量小于表格配置的总数量
            if (nClearedCopyCount < tblGroupData.copyIds.Length)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public int GetGuildCopyProgress(int groupId, int copyId)
        {
            GuildCopyData copyData = null;
            GetGuildCopyData(groupId, copyId, out copyData);

            if (copyData == null)
                return 0;

            return copyData.progress;
        }

        public bool HaveGetGuildCopyRewardbyIndex(int groupId, int copyId, int rewardIndex)
        {
            GuildCopyData copyData = null;
            GetGuildCopyData(groupId, copyId, out copyData);

            if (copyData == null)
                return false;

            return copyData.HaveGetCopyRewardByIndex(rewardIndex);
        }

        /// <summary>
        /// Returns true if any copy in any stored guild group has a claimable progress reward.
        /// </summary>
        public bool CanGetGuildPvmReward()
        {
            bool bCanClaim = false;

            var enumerator = guildPvmDic.GetEnumerator();

            while (enumerator.MoveNext())
            {
                int nGroupId = enumerator.Current.Key;
                bCanClaim = CanGetGuildGroupReward(nGroupId);
                if (bCanClaim)
                {
                    break;
                }
            }

            return bCanClaim;
        }

        /// <summary>
        /// Returns true if any stored guild group reports a guild-level limit through
        /// GuildLevelLimitOrNot.
        /// </summary>
        public bool GuildLevelLimit()
        {
            bool lvlimit = false;
            var enumerator = guildPvmDic.GetEnumerator();

            while (enumerator.MoveNext())
            {
                int nGroupId = enumerator.Current.Key;
                lvlimit = GuildLevelLimitOrNot(nGroupId);
                if (lvlimit)
                {
                    break;
                }
            }

            return lvlimit;
        }

        /// <summary>
        /// Only the first copy in the group is examined, because both branches inside the loop
        /// return. That copy's id is shifted by the number of cleared copies, giving the next copy
        /// to attempt.
        /// </summary>
        public bool GuildLevelLimitOrNot(int groupId)
        {
            int GuilldLev = guildMyModel._DetailInfo.nLevel;
            int GuildLimitNum = 1;
            GroupItemData gdata = null;
            GetGuildGroupData(groupId, out gdata);

            if (gdata == null)
                return false;

             foreach (KeyValuePair<int, CopyData> kPair in gdata.copyDic)
            {
                int copyID = kPair.Key;

                GameData.sCopyInfo copyitem;
                this.dirInfo.GetPvmCopyInfo(groupId, copyID, out copyitem);

                int nClearedCopyCount = GetGuildCopyFinishedCountInAGroup(groupId);

                // For example, a first copy of 11601 with 2 copies cleared gives 11603. When every
                // table copy is cleared, the id steps back one so it stays on the last copy.
                copyID = copyID + nClearedCopyCount;

                TblGroupData tblGroupData = GameData.DataLayer.Instance.pvmData.GetGuildTblGroupData(groupId);

                if (nClearedCopyCount >= tblGroupData.copyIds.Length)
                    copyID = copyID - 1;

                GetGuildLevelLimit(groupId, copyID, out GuildLimitNum);

                // Reports a limit only when the guild level is below the required level and at
                // least one copy has been cleared, so an untouched group never reports a limit.
                if (GuilldLev < GuildLimitNum && nClearedCopyCount != 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the table's guild level limit string only when the directory entry really
        /// belongs to copyId, and an empty string otherwise.
        /// </summary>
        private string CopyTblLimit(int groupId, int copyId)
        {
            GameData.sCopyInfo OopyInfo;
            this.dirInfo.GetPvmCopyInfo(groupId, copyId, out OopyInfo);
            GameData.sCopyItemTbl copyTblTemp = OopyInfo.copyTbl;

            if (copyId == copyTblTemp.nCopyId)
            {
                return copyTblTemp.nGuildLevelLimit;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Splits the limit string on '|', takes the second part, splits that on ';' and parses its
        /// second field. For example, "a|b;5" gives 5. The value is both returned and written to
        /// the out parameter.
        /// </summary>
        public int GetGuildLevelLimit(int groupId, int copyId, out int GuildLimitNum)
        {
            string copyTblLimit = CopyTblLimit(groupId, copyId);
            string[] twoHalf = copyTblLimit.Split('|');
            string Limit = twoHalf[1];
            string[] LimitHalf = Limit.Split(';');
            string limitLev = LimitHalf[1];
            GuildLimitNum = int.Parse(limitLev);
            return GuildLimitNum;
        }

        private GuildMyModelData guildMyModel
        {
            get { return ModelLayer.Instance.guildMyModel;}
        }

        /// <summary>
        /// Returns true on the first copy in the group that has a claimable progress reward.
        /// </summary>
        public bool CanGetGuildGroupReward(int groupId)
        {
            GroupItemData gdata = null;
            GetGuildGroupData(groupId, out gdata);

            if (gdata == null)
                return false;

            bool bCanClaim = false;

            var enumerator = gdata.copyDic.GetEnumerator();
            while (enumerator.MoveNext())
            {
                int nCopyId = enumerator.Current.Key;
                bCanClaim = CanGetGuildCopyReward(groupId, nCopyId);
                if (bCanClaim)
                {
                    break;
                }
            }

            return bCanClaim;
        }

        /// <summary>
        /// Only checks whether the group is present in the guild dictionary.
        /// </summary>
        public bool CanGuildGroupTobeResetByWeek(int groupId)
        {
            if (!guildPvmDic.ContainsKey(groupId))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Forbidden copies and copies without directory info never qualify, and a reward table
        /// with fewer than three rows returns false. Rows are checked with 1-based claim indices
        /// against progress scaled by 100. For example, a row value of 50 requires progress of at
        /// least 5000.
        /// </summary>
        public bool CanGetGuildCopyReward(int groupId, int copyId)
        {
            // 先判断是否是已经被封禁的
            if (IsForbiddenCopy(copyId))
                return false;

            GameData.sCopyInfo copyinfo;
            this.dirInfo.GetPvmCopyInfo(groupId, copyId, out copyinfo);

            if (copyinfo == null)
                return false;

            GameData.sCopyItemTbl copyTemp = GameData.sCopyItemTbl.Clear;
            copyTemp = copyinfo.copyTbl;

            bool haveGetReward = false;

            int copyProgress = GetGuildCopyProgress(groupId, copyId);

            List<ProgressRewardData> progressDataList = copyTemp.progressReward;

            if (progressDataList == null)
                return false;

            if (progressDataList.Count < 3)
                return false;

            ProgressRewardData progressData;

            for (int j = 0; j < progressDataList.Count; j++)
            {
                progressData = progressDataList[j];

                if (progressData == null)
                    continue;

                haveGetReward = HaveGetGuildCopyRewardbyIndex(groupId, copyId, j + 1);

                if (!haveGetReward && copyProgress >= progressData.nProgress * 100)
                {
                    return true;
                }
            }

            return false;
        }

        public int GetGuildCopyDayProgress(int groupId, int copyId)
        {
            GuildCopyData copyData = null;
            GetGuildCopyData(groupId, copyId, out copyData);

            if (copyData == null)
                return 0;

            return copyData.dayProgress;
        }

        /// <summary>
        /// When the last stored copy is unfinished, the count is the stored copy count minus one,
        /// with a floor of 0. Otherwise it is the stored count capped by the table count. For
        /// example, 3 stored copies with the last unfinished give 2.
        /// </summary>
        public int GetGuildCopyFinishedCountInAGroup(int groupId)
        {
            GroupItemData groupItemData = null;

            // 遍历公会副本数据
            if (guildPvmDic.ContainsKey(groupId))
            {
                groupItemData = guildPvmDic[groupId];
            }

            
            if (groupItemData != null)
            {
                GuildCopyData lastCopyData = groupItemData.GetLastCopyData() as GuildCopyData;
                if (lastCopyData != null)
                {
                    if (!lastCopyData.IsCopyFinished())
                    {
                        return LMathf.Max(groupItemData.GetCopyDataCount() - 1, 0);
                    }
                    else
                    {
                        return LMathf.Min(GameData.DataLayer.Instance.pvmData.GetTblCopyCountByGroupId(groupId), groupItemData.GetCopyDataCount());
                    }

                }
            }

            return 0;
        }

        public int GetGuildCopyTimesBuyed()
        {
            return m_guildCopyTimesData.buy_times;
        }

        public int GetGuildCopyBattleTimes()
        {
            return m_guildCopyTimesData.battle_times;
        }

        public long GetGuildCopyLastRecoverTime()
        {
            return m_guildCopyTimesData.last_times_recover_time;
        }

        public List<int> GetGuildForbiddenCopy()
        {
            return m_guildCopyTimesData.forbidden_copy;
        }

        /// <summary>
        /// Plain membership test on the forbidden list from the last times update.
        /// </summary>
        public bool IsForbiddenCopy(int copyId)
        {
            if (m_guildCopyTimesData.forbidden_copy == null)
                return false;

            if (m_guildCopyTimesData.forbidden_copy.Contains(copyId))
                return true;

            return false;
        }

        #endregion

        #region 接收数据解析存储

        /// <summary>
        /// Applies each record in order, then clears bFirst so callers can tell that at least one
        /// batch has been processed.
        /// </summary>
        public void UpdateGroupData(List<PlayerCopyInfo> arg)
        {
            if (arg == null)
                return;

            for (int i = 0; i < arg.Count; i++)
            {
                UpdateData(arg[i]);
            }
            bFirst = false;
        }

        /// <summary>
        /// Sets the pvm state flag for any non-null record, even one for a guild-type group, which
        /// returns before storing anything. A stored record also triggers the master model's
        /// equipment lock check each time.
        /// </summary>
        public void UpdateData(PlayerCopyInfo data)
        {
            if (data == null)
            {
                LSLog.LogWarning("无效的服务器响应！");
            }
            else
            {
                // 副本数据过来了
                _pvmState = true;
                int id = data.groupid;
                if (GameData.DataLayer.Instance.pvmData.GetGroupType(id) == (int)UI.NewUIModule.NewCopyCharpter.eCopyChapterType.COPY_GUILD)
                    return;


                GroupItemData gdata = null;
                if (this.pvmDic.ContainsKey(id))
                {
                    gdata = pvmDic[id];
                    gdata.UpdateData(data);
                }
                else
                {
                    // 添加
                    GroupItemData.AddData(data, ref gdata);
                    if (gdata != null)
                    {
                        this.pvmDic.Add(id, gdata);
                    }
                }

                // The incoming group id is compared against m_curGroupId.
                if (id == this.m_curGroupId)
                {
                    // If AddData produced no group, m_curGroupData becomes null here.
                    this.m_curGroupData = gdata;
                }

              
                ModelLayer.Instance.playerModel.m_MasterModel.CheckEquipLock();
            }
        }

        /// <summary>
        /// Looks up the group returned by GetGroupCount(level). For level 2 it returns the highest
        /// 1-based position, up to openCount, whose copy is active; otherwise it returns openCount.
        /// </summary>
        public int GetPvmLastGroupCount(int level)
        {
            GroupItemData gData;

            GetGroupData(GetGroupCount(level), out gData);

            //积木最后一章取得已经结束的无双
            if (level == 2)
            {
                CopyData cData;
                int[] copyIds;
                GameData.DataLayer.Instance.pvmData.GetCopyIds(gData.groupId, out copyIds);

                for (int i = gData.openCount; i > 0; --i)
                {
                    GetCopyData(gData.groupId, copyIds[i - 1], out cData);
                    if (cData.levelInfo.bActive)
                    {
                        return i;
                    }
                }
            }

            return gData.openCount;
        }

        public GroupItemData GetGroupData()
        {
            return this.m_curGroupData;
        }

        #endregion

        #region 获取存取的数据

        /// <summary>
        /// Searches only the guild dictionary. Use GetGroupData for a lookup across all four
        /// dictionaries.
        /// </summary>
        public void GetGuildGroupData(int groupId, out GroupItemData gdata)
        {
            if (guildPvmDic.ContainsKey(groupId))
            {
                gdata = this.guildPvmDic[groupId];
            }
            else
                gdata = null;
        }

        //保存最后一个章节去向
        public void UpdateLastGroupAndCopy()
        {
            var cur_max_num = GetGroupCount(1);
            GroupItemData lastValueData = null;
            for (int i = 1; i <= GameData.PvmData.UIPVMChaptersNum; i++)
            {
                GroupItemData gData = null;
                GetGroupData(i, out gData);
                if(gData != null)
                { 
                    lastValueData = gData;
                    if (i <= cur_max_num)
                    {
                        JalreRia.WorldManager.Instance().GuideManager.NowPvmGroupId = gData.groupId;
                        JalreRia.WorldManager.Instance().GuideManager.NowPvmCopyId = gData.GetLastCopyID(NewCopyLevel.COMMON);
                    }
                }
            }
        }

        public void GetGroupData(int groupId, out GroupItemData gdata)
        {
            if (pvmDic.ContainsKey(groupId))
            {
                gdata = this.pvmDic[groupId];
            }
            else if (elimitPvmDic.ContainsKey(groupId))
            {
                gdata = elimitPvmDic[groupId];
            }
            else if (nightmarePvmDic.ContainsKey(groupId))
            {
                gdata = nightmarePvmDic[groupId];
            }
            else if (guildPvmDic.ContainsKey(groupId))
            {
                gdata = guildPvmDic[groupId];
            }
            else
                gdata = null;
        }

        /// <summary>
        /// Resolves the group through GetGroupData and then asks the group for the copy. A missing
        /// group or copy gives null.
        /// </summary>
        public void GetCopyData(int groupId, int copyId, out CopyData cdata)
        {
            GroupItemData gdata;
            this.GetGroupData(groupId, out gdata);
            if (gdata != null)
            {
                CopyData _cdata = null;
                gdata.GetCopyData(copyId, out _cdata);
                cdata = _cdata;
            }
            else
                cdata = null;
        }

        /// <summary>
        /// Searches every stored guild group for the copy id and stops at the first group that
        /// holds it as a GuildCopyData.
        /// </summary>
        public void GetGuildCopyData(int copyId, out GuildCopyData cdata)
        {
            cdata = null;

            if (guildPvmDic == null || guildPvmDic.Count == 0)
                return;

            GroupItemData gdata = null;
                var enumerator = guildPvmDic.GetEnumerator();
                while (enumerator.MoveNext())
                {
                gdata = enumerator.Current.Value;
                    if (gdata != null)
                    {
                        CopyData _cdata = null;
                        gdata.GetCopyData(copyId, out _cdata);
                        cdata = _cdata as GuildCopyData;
                        if (cdata != null)
                            return;
                    }
                }
            }

        public void GetGuildCopyData(int groupId, int copyId, out GuildCopyData cdata)
        {
            GroupItemData gdata;
            GetGuildGroupData(groupId, out gdata);
            if (gdata != null)
            {
                CopyData _cdata = null;
                gdata.GetCopyData(copyId, out _cdata);
                cdata = _cdata as GuildCopyData;
            }
            else
                cdata = null;
        }

        /// <summary>
        /// Returns false on the first normal copy with no common-level stars. An empty dictionary,
        /// or groups with no copies, give true.
        /// </summary>
        public bool IsPvmOver()
        {
            GroupItemData gdata;
            var enumerator = pvmDic.GetEnumerator();
            while (enumerator.MoveNext())
            {
                gdata = enumerator.Current.Value;
                var _enumerator = gdata.copyDic.GetEnumerator();

                while (_enumerator.MoveNext())
                {
                    var cdata = _enumerator.Current.Value;
                    var level = cdata.GetStarLevel(NewCopyLevel.COMMON);

                    if (level <= 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Normal groups read the first entry of copyLevelInfos, or a default level info when that
        /// list is empty, while elite and nightmare groups read levelInfo. Guild groups are not
        /// searched, and an unknown group or copy gives false.
        /// </summary>
        public bool bOpenCopy(int groupId, int copyId)
        {
            if (pvmDic == null)
                return false;
            bool bopen = false;
            GroupItemData gdata;
            CopyData cdata;
            GameData.sLevelInfo levelInfo = default(GameData.sLevelInfo);
            var enumerator = pvmDic.GetEnumerator();

            while (enumerator.MoveNext())
            {
                gdata = enumerator.Current.Value;
                if (gdata.groupId != groupId || gdata.copyDic == null)
                {
                    continue;
                }
               
                var enumerator1 = gdata.copyDic.GetEnumerator();

                while (enumerator1.MoveNext())
                {
                    cdata = enumerator1.Current.Value;
                    if (cdata.copyId != copyId)
                    {
                        continue;
                    }
                    else
                    {
                        if (cdata.copyLevelInfos.Count > 0)
                        {
                            levelInfo = cdata.copyLevelInfos[0];
                        }

                        return levelInfo.bActive;
                    }
                }
            }

            enumerator = elimitPvmDic.GetEnumerator();
            while (enumerator.MoveNext())
            {
                gdata = enumerator.Current.Value;
                if (gdata.groupId != groupId || gdata.copyDic == null)
                {
                    continue;
                }

                var enumerator1 = gdata.copyDic.GetEnumerator();

                while (enumerator1.MoveNext())
                {
                    cdata = enumerator1.Current.Value;
                    if (cdata.copyId != copyId)
                    {
                        continue;
                    }
                    else
                    {
                        levelInfo = cdata.levelInfo;
                        return levelInfo.bActive;
                    }
                }
            }

            enumerator = nightmarePvmDic.GetEnumerator();
            while (enumerator.MoveNext())
            {
                gdata = enumerator.Current.Value;
                if (gdata.groupId != groupId || gdata.copyDic == null)
                {
                    continue;
                }

                var enumerator1 = gdata.copyDic.GetEnumerator();

                while (enumerator1.MoveNext())
                {
                    cdata = enumerator1.Current.Value;
                    if (cdata.copyId != copyId)
                    {
                        continue;
                    }
                    else
                    {
                        levelInfo = cdata.levelInfo;
                        return levelInfo.bActive;
                    }
                }
            }

            return bopen;
        }

        public int GetStarLevelByID(int copyId)
        {
            var starLevel = 0;
            var cData = GetCopyDataByID(copyId);
            if (cData != null)
            {
                starLevel = cData.GetStarLevel(NewCopyLevel.COMMON);
            }
            return starLevel;
        }

        /// <summary>
        /// Returns the level info whose copyLevel equals the requested difficulty, or null when the
        /// copy or that difficulty is not stored. The nullable return separates "not found" from a
        /// default struct.
        /// </summary>
        public sLevelInfo? GetSLevelInfo(int copyID, NewCopyLevel level = NewCopyLevel.COMMON)
        {
            var cData = this.GetCopyDataByID(copyID);
            if (cData == null)
            {
                return null;
            }

            for (int j = 0; j < cData.copyLevelInfos.Count; j++)
            {
                if (cData.copyLevelInfos[j].copyLevel == (int)level)
                {
                    return cData.copyLevelInfos[j];
                }
            }
            
            return null;
        }

        /// <summary>
        /// Scans normal, elite, nightmare and guild groups in that order and returns the first copy
        /// with a matching id. Every lookup walks the copies linearly.
        /// </summary>
        public CopyData GetCopyDataByID(int copyId)
        {
            if (pvmDic == null)
                return null;

            var enumerator = pvmDic.GetEnumerator();
            while (enumerator.MoveNext())
            {
                foreach (var it in enumerator.Current.Value.copyDic)
                {
                    if (it.Value.copyId == copyId)
                        return it.Value;
                }
            }

            var enumerator1 = elimitPvmDic.GetEnumerator();
            while (enumerator1.MoveNext())
            {
                foreach (var it in enumerator1.Current.Value.copyDic)
                {
                    if (it.Value.copyId == copyId)
                        return it.Value;
                }
            }

            var enumerator2 = nightmarePvmDic.GetEnumerator();
            while (enumerator2.MoveNext())
            {
                foreach (var it in enumerator2.Current.Value.copyDic)
                {
                    if (it.Value.copyId == copyId)
                        return it.Value;
                }
            }
            var enumerator3 = guildPvmDic.GetEnumerator();
            while (enumerator3.MoveNext())
            {
                foreach (var it in enumerator3.Current.Value.copyDic)
                {
                    if (it.Value.copyId == copyId)
                        return it.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches only normal groups and requires the copy's levelInfo to be at the elite
        /// difficulty.
        /// </summary>
        public CopyData GetDiffCopyDataByID(int copyId)
        {
            if (pvmDic == null)
                return null;

            var enumerator = pvmDic.GetEnumerator();
            while (enumerator.MoveNext())
            {
                foreach (var it in enumerator.Current.Value.copyDic)
                {
                    if (it.Value.copyId == copyId && it.Value.levelInfo.copyLevel == (int)NewCopyLevel.ELIT)
                        return it.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Resets bFirst and empties the normal, elite and nightmare dictionaries. Guild data is
        /// left in place; ClearGuildGroupData handles it separately.
        /// </summary>
        public void ClearGroupData()
        {
            bFirst = true;
            if (pvmDic != null)
                pvmDic.Clear();
            if (this.elimitPvmDic != null)
                this.elimitPvmDic.Clear();
            if (this.nightmarePvmDic != null)
                this.nightmarePvmDic.Clear();
            
        }

        /// <summary>
        /// Full reset: all four dictionaries are emptied, along with the selected copy and the
        /// guild challenge id. The current group and copy ids, the lottery arrays and the static
        /// drop-collect data are not reset here.
        /// </summary>
        public override void Clear()
        {
            ClearGroupData();
            ClearGuildGroupData();
            this.m_nPBSelectCopyID = 0;
            m_curGuildChallengeId = 0;
        }

        #endregion
    }
}
