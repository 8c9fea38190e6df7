/*
 * Holds client-side PK state. Pk_Info mirrors the 1v1 ranking data from a PKInfo message, and
 * Pk_KofInfo mirrors the daily cross-server championship counts. PkModuleModel creates both lazily
 * in UpdateData. InitModelInfoData sends the all-info request only while no 1v1 data exists. Its
 * callback broadcasts the PKInfo on the messenger and builds the free-fight open-time strings. The
 * remaining getters read player attributes through playerModel or table data through DataLayer.
 * Clear drops the server data, so IsInitSetverData turns false and the next InitModelInfoData
 * requests again.
 */
using protocol;
using System;
using System.Collections.Generic;
using Tableload;
using PKScoreInfo = protocol.PKScoreInfo;

namespace GameModel
{
    //1v1积分赛状态数据
    public class Pk_Info
    {
        public int   ntodayPlayTimes;             //今天已玩次数（即自己刷新列表次数）
        public List<int> sectionRewardIndex = new List<int>();//领取的赛段奖励（Reward表Index）

        public int seasonEndLeftTime;           //赛季结束还有多少秒
        public int curStarChange;               //本局增加或减少多少星

        public int newSeason = 0;   //是否开启新赛季
        public int preSeasonSectionID = 0; //赛季结算上赛季赛段

        //刷新报名数据
        public int season_pk_times = 0;     //本赛季对战次数，只有刷新才能拿到
        public int season_pk_win_times = 0; //本赛季对战胜利次数，只有刷新才能拿到

        public int curSection = 0;
        public int curStar = 0;

        public BraveryType braveryType = BraveryType.None;
        public int curBraveryPoint = 0;

        public int maxWinStreak = 0;//最高连胜
        public int curWinStreak = 0;//当前连胜
        public int upGrade;//升级需要双倍数量
        public int kingTimes = 0;//累计1v1>1v3胜利
        public int perfectWin = 0;//累计完美胜利

        public bool bPerfectWin = true;

        public int historyMaxSection = 0;
        public int historyMaxStar = 0;

        public int curBraveryPointAdd = 0;

        /// <summary>
        /// Replaced by reference in UpdateData, so it is the message's own list rather than a copy.
        /// </summary>
        public List<ScoreComposeInfo> curBraveryPointAddList = new List<ScoreComposeInfo>();

        public List<PKScoreInfo.BuddyInfo> scoreInfoList = new List<PKScoreInfo.BuddyInfo>();

        public List<WinStreak> winInfo = new List<WinStreak>();

        /// <summary>
        /// Creates four win-streak slots with types 2 through 5; UpdateData fills times only for
        /// these types.
        /// </summary>
        public Pk_Info()
        {
            for(int i = 2; i < 6; i++)
            {
                WinStreak win = new WinStreak();
                win.type = i;   
                winInfo.Add(win);
            }
        }

        /// <summary>
        /// Checks against the section reward list from the last UpdateData.
        /// </summary>
        public bool HasGetFirstReward(int id)
        {
            return sectionRewardIndex.Contains(id);
        }

        public void UpdateData(PKInfo arg)
        {
            ntodayPlayTimes = arg.today_pk_times;

            // Cleared and rebuilt on each update; a null section_rewards leaves the list empty.
            sectionRewardIndex.Clear();
            if (arg.section_rewards != null)
            {
                for (int i = 0; i < arg.section_rewards.Count; ++i)
                {
                    sectionRewardIndex.Add(arg.section_rewards[i]);
                }
          
            }

            curSection                  = arg.section;
            curStar                     = arg.currStar;
          
            seasonEndLeftTime           = arg.season_end_left_time;
            newSeason = arg.new_season;
            preSeasonSectionID              = arg.pre_season_section;

            season_pk_times             = arg.season_pk_times;
            season_pk_win_times         = arg.season_pk_win_times;

            historyMaxSection           = arg.sectionInRecord;
            historyMaxStar              = arg.starInRecord;

            maxWinStreak                = arg.max_win_streak;
            kingTimes                   = arg.king_times;
            perfectWin                  = arg.perfect_win_times;
            curBraveryPoint             = arg.currBravery;
            curBraveryPointAdd          = arg.braveryIncreate;
            // Plain reference assignment, so later changes to the message list show up here.
            curBraveryPointAddList      = arg.braveryScoreInfo;
            braveryType                 = (BraveryType)arg.starStatus;
            curStarChange               = arg.starChange;

            for (int i = 0; i < winInfo.Count; i++)
            {
                // Matches entries by type; local slots absent from the message keep their previous
                // times, and message types outside 2 to 5 are ignored.
                for (int j = 0; j < arg.win_info.Count; j++)
                {
                    if (winInfo[i].type == arg.win_info[j].type)
                    {
                        winInfo[i].times = arg.win_info[j].times;
                    }
                }
            }
        }
    }

    //跨服冠军赛状态数据
    public class Pk_KofInfo
    {
        public int today_kof_lose_times;
        public int today_kof_score;
        public int today_kof_win_times;

        public void UpdateData(KofInfo arg)
        {
            // A null message leaves the previous counts unchanged.
            if (arg == null)
            {
                return;
            }
            today_kof_lose_times = arg.today_kof_lose_times;
            today_kof_score = arg.today_kof_score;
            today_kof_win_times = arg.today_kof_win_times;
        }
    }

    public class PkModuleModel : ModelData
    {
        /// <summary>
        /// oldSectionStar, oldSection and oldBraveryPoint are a snapshot taken by SetOldInfo for
        /// before-and-after comparison.
        /// </summary>
        public int oldSectionStar = 0;
        public int oldSection     = 0;
        public bool bSectionUp    = false;

        public TeamScoreInfo PKScoreInfo = null;

        public int oldBraveryPoint = 0;
        /// <summary>
        /// Set only by UpdateData, true when season_tag_show equals 1.
        /// </summary>
        public bool isShowSeasonTagMain
        {
            get;
            private set;
        }

        //1v1自由匹配的开放时间
        public string Times1V1
        {
            get;
            set;
        }

        //2v2自由匹配的开放时间
        public string Times2V2
        {
            get;
            set;
        }

        private GameData.MiscData miscData
        {
            get { return GameData.DataLayer.Instance.miscData; }
        }

        Pk_Info m_PkInfo = null; //1v1 积分赛数据
        /// <summary>
        /// m_PkInfo becomes non-null only in UpdateData with a non-null message.
        /// </summary>
        public bool IsInitSetverData()
        {
            if (m_PkInfo == null) return false;

            return true;
        }


        /// <summary>
        /// 发送所有PK信息请求
        /// </summary>
        public void InitModelInfoData()
        {
            // Once 1v1 data exists the request is skipped; Clear resets this.
            if (IsInitSetverData()) return;
            C2SPKAllInfoRequest request = new C2SPKAllInfoRequest();
            // SetCallBack routes the server reply to OnResPKAllInfo.
            RpcNet.stubDynamicS.PKAllInfo(RpcNet.Instance.SetCallBack(OnResPKAllInfo),
                                          request,
                                          null);
        }

        /// <summary>
        /// 处理返回信息
        /// </summary>
        void OnResPKAllInfo(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            if(errorStub!=null)
            {
                Error errInfo = (Error)errorStub;
                // The error code goes to the tips panel and the log, and the method returns before
                // touching the response.
                Global.Messenger.Broadcast<string, object>(DgMsgID.LAYER_ATL_GLOBAL_TIPS, UIPanelName.UGUI_Prompt_TipsCtrl, errInfo.code);
                LSLog.LogError(errInfo.code.ToString() + "OnResPKAllInfo" + errInfo.info);
                return;
            }

            if(responseStub == null)
            {
                LSLog.LogError("C2SPKAllInfoResponse responseStub==null");
                return;
            }
  
            C2SPKAllInfoResponse orp = null;
            // A failed cast or an exception from a listener or from Set1v1And2v2Info is logged and
            // swallowed. The broadcast happens first, so it has already gone out if the time
            // parsing fails.
            try
            {
                orp = (C2SPKAllInfoResponse)responseStub;
                Global.Messenger.Broadcast<PKInfo>(DgMsgID.PK_SCORE_DATA_RESP, orp.pkinfo);
                // Reaches the model through ModelLayer.Instance rather than this.
                ModelLayer.Instance.pkModuleModel.Set1v1And2v2Info(orp.free_fight_1v1_info, orp.free_fight_2v2_info);
            }
            catch(Exception e)
            {
                LSLog.LogError(e.Message);
                return;
            }
        }



        public override bool Initialize()
        {
            return true;
        }

        public override void Finalized()
        {
        
        }

        /// <summary>
        /// 根据服务器格式化时间输出
        /// </summary>
        public string GetFormatTime(string start,string end)
        {
            // Each string gets a colon after its second character, for example "0930" and "1200"
            // give "09:30-12:00"; String.Insert throws on strings shorter than two characters.
            string time = "";
            time += start.Insert(2,":");
            time += "-";
            time += end.Insert(2, ":");
            return time;
        }

        public void Set1v1And2v2Info(FreeFight1V1Info info1,FreeFight2V2Info info2)
        {
            Times1V1 = "";
            // open_time holds '|'-separated segments of "start;end", for example
            // "0900;1100|1900;2100" gives "09:00-11:00 19:00-21:00 ". A segment without ';' adds
            // only a space, and the result always ends with one.
            string[] arr = info1.open_time.Split('|');
            for (int i = 0; i < arr.Length;i++)
            {
                string[] time = arr[i].Split(';');
                if(time.Length > 1)
                {
                    // Each call rebuilds Times1V1 and Times2V2 from empty strings. Clear does not
                    // reset them.
                    Times1V1 += GetFormatTime(time[0], time[1]);
                }
                Times1V1 += " ";
            }

            Times2V2 = "";
            arr = info2.open_time.Split('|');
            for (int i = 0; i < arr.Length; i++)
            {
                string[] time = arr[i].Split(';');
                if (time.Length > 1)
                {
                    Times2V2 += GetFormatTime(time[0], time[1]);
                }
                Times2V2 += " ";
            }
        }

        /// <summary>
        /// 更新1V1积分赛服务器数据
        /// </summary>
        /// <param name="data"></param>
        public void UpdateData(PKInfo data)
        {
            if (data == null)
            {
                return;
            }
            // Created once and then reused, so references returned by GetPkInfo and GetKofInfo
            // stay current after later updates.
            if (m_PkInfo == null)
            {
                m_PkInfo = new Pk_Info();
            }
            if (m_KofInfo == null)
            {
                m_KofInfo = new Pk_KofInfo();
            }

            m_PkInfo.UpdateData(data); 
            // A null kof_info keeps the previous championship counts.
            m_KofInfo.UpdateData(data.kof_info);

            isShowSeasonTagMain = data.season_tag_show == 1;
        }

        //计算PK勋绩
        public int GetCalculatepkPoint(int nJumgongExp) //计算勋绩（Tbl_PkTitle.PkPoint公式1）
        {
            // Result is position × m_nPkRatioA + star × m_nPkRatioB + m_nBasePkPoint, for example
            // position 3, star 2, ratios 10 and 5, base 100 gives 30 + 10 + 100 = 140.
            var curTitle = GameData.DataLayer.Instance.pkModuleData.GetCurPkTitle(nJumgongExp); //当前职位
            return curTitle.m_nPositon * GameData.DataLayer.Instance.gameConfigData.m_nPkRatioA + 
                curTitle.m_nStar * GameData.DataLayer.Instance.gameConfigData.m_nPkRatioB + GameData.DataLayer.Instance.gameConfigData.m_nBasePkPoint;
        }

        /// <summary>
        /// 得到1V1积分赛数据，Server 上数据
        /// </summary>
        public Pk_Info GetPkInfo()
        {
            return m_PkInfo;
        }

        /// <summary>
        /// 设置旧数据级星级
        /// </summary>
        public void SetOldInfo()
        {
            // Does nothing before the first UpdateData, so the old values stay at their last
            // snapshot.
            if(m_PkInfo!=null)
            {
                oldSectionStar  = m_PkInfo.curStar;
                oldSection      = m_PkInfo.curSection;
                oldBraveryPoint = m_PkInfo.curBraveryPoint;
            }
        }

        /// <summary>
        /// 跨服冠军赛服务器数据
        /// </summary>
        Pk_KofInfo m_KofInfo = null;
        public Pk_KofInfo GetKofInfo()
        {
            return m_KofInfo;
        }

        /// <summary>
        /// 本赛季是否已经参与过积分赛
        /// </summary>
        /// <returns>True 参与过积分赛 false  未参与积分赛</returns>
        public bool AlreadyPk()  //是否已经报名pk 
        {
            var pkData = GetPkInfo();

            if (pkData == null)
            {
                return false;
            }
            // Counts as having played once the season fight count from the server is non-zero.
            return pkData.season_pk_times != 0 ? true : false;
        }

        /// <summary>
        /// 当前时间是否在跨服冠军赛活动时间内
        /// </summary>
        public bool IsInKofActiveTime()
        {
            DateTime now = GameData.TimeUtil.ServerNow;
            // Encodes the time as HHMM, for example 14:05 becomes 1405, and compares it
            // inclusively at both ends against the configured window.
            int curTime = now.Hour * 100 + now.Minute;
            if (curTime >= miscData._nKof_OpenTime && curTime <= miscData._nKof_EndTime) return true;
            return false;
        }

        //获取当前PK积分
        public int GetCurPKPoint()
        {
            return playerModel.GetPlayerAttrInt(GameData.PlayerAttrID.RA_MMORPG_ProfPKPoint);
        }

        public int GetCurJungongExp()
        {
            return playerModel.GetPlayerAttrInt(GameData.PlayerAttrID.RA_MMORPG_ProfExp);
        }

        //获取当前赛段
        public int GetCurSectionFromPkInfo()
        {
            if (m_PkInfo == null) return 0;
            return m_PkInfo.curSection;
        }

        //获取当前星级
        public int GetCurStarFromPkInfo()
        {
            if (m_PkInfo == null) return 0;
            return m_PkInfo.curStar;
        }

        public int GetCurSectionExp()
        {
            return playerModel.GetPlayerAttrInt(GameData.PlayerAttrID.RA_MMORPG_SectionState);
        }

        public int GetPkTimes()
        {
            return playerModel.GetPlayerAttrInt(GameData.PlayerAttrID.RA_MMORPG_ProfPkCount);
        }

        public int GetPkWinTimes()
        {
            return playerModel.GetPlayerAttrInt(GameData.PlayerAttrID.RA_MMORPG_ProfPkWin);
        }

        public int GetPkLianShengTimes()
        {
            return playerModel.GetPlayerAttrInt(GameData.PlayerAttrID.RA_MMORPG_ContinuousWinNum);
        }

        public int GetHistoryPkLianShengTimes()
        {
            return playerModel.GetPlayerAttrInt(GameData.PlayerAttrID.RA_MMORPG_MaxContinuousWinNum);
        }

        PlayerModel playerModel
        {
            get
            {
                return ModelLayer.Instance.playerModel;
            }
        }

        public int GetWinRate()
        {
            // Zero games returns 0, which avoids dividing by zero; otherwise the percentage is
            // truncated by integer division, so 7 wins of 9 gives 77.
            if(playerModel.GetPlayerAttrInt(GameData.PlayerAttrID.RA_MMORPG_ProfPkCount)==0)
            {
                return 0;
            }
            return playerModel.GetPlayerAttrInt(GameData.PlayerAttrID.RA_MMORPG_ProfPkWin) * 100 / playerModel.GetPlayerAttrInt(GameData.PlayerAttrID.RA_MMORPG_ProfPkCount);
        }

        public int GetLostRound()
        {
            // Losses are derived as the total count minus wins.
            return playerModel.GetPlayerAttrInt(GameData.PlayerAttrID.RA_MMORPG_ProfPkCount) - playerModel.GetPlayerAttrInt(GameData.PlayerAttrID.RA_MMORPG_ProfPkWin);
        }

        public int GetWinRound()
        {
            return playerModel.GetPlayerAttrInt(GameData.PlayerAttrID.RA_MMORPG_ProfPkWin);
        }

        public bool IsOfficalUp(int oldJungonExp, out bool  boardTurning)//是否官员等级提升
        {
            int nJumgongExp = GetCurJungongExp();
            var currPKTitle = GameData.DataLayer.Instance.pkModuleData.GetCurPkTitle(nJumgongExp); //当前职位
            var oldPKTitle  = GameData.DataLayer.Instance.pkModuleData.GetCurPkTitle(oldJungonExp); //旧职位
            // boardTurning compares m_nPositon, while the return value compares the separate
            // m_nPostionID field, so the two results can differ.
            boardTurning    = currPKTitle.m_nPositon > oldPKTitle.m_nPositon ? true : false ;

            if(currPKTitle.m_nPostionID > oldPKTitle.m_nPostionID)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Only the server data and the finish-day flag are reset; the old snapshot fields and
        /// isShowSeasonTagMain keep their values.
        /// </summary>
        public override void Clear()
        {
            PKScoreInfo = null;
            m_PkInfo = null;
            m_KofInfo = null;
            bShowFinishDay = false;
        }

        /// <summary>
        /// Static, so it is shared across instances and not reset by Clear.
        /// </summary>
        public static float forceTimeValue = 1f;

        public bool bShowFinishDay = false;
    }

}
