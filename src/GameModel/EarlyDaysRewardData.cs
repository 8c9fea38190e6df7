/*
 * Tracks a new player's early-days reward hub: a seven-day stage and a later half-month stage,
 * each keyed by day number, plus a per-day list of individual tasks. The day count comes from the
 * player's birth-time attribute measured against server time. CheckSevenDaysCanGetReward stores
 * that count in passDay, and InWeek, InMonth, OutSevenDay, IsOverMonth and the per-task expiry
 * checks all read the stored value, so they are only current after that check has run. The check
 * walks stage, day, activity tab and task, and writes claim flags and a ReceiveType onto every
 * object it visits. The red-dot queries combine those results with the daily panic-buy check.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using protocol;
using GameData;
using Tableconfig;
using Tableload;

namespace GameModel
{
    /// <summary>
    /// Overrides Clear and Initialize from ModelData. The dictionaries belong to this instance and
    /// the getters hand them out by reference, so callers share the flags that the checks write.
    /// </summary>
    public class EarlyDaysRewardData : ModelData 
    {
        public DateTime realBeginDateTime;                                                          //记录开始时间
        /// <summary>
        /// Zero-based, so 0 is the first day; checks compare passDay + 1 against one-based day IDs.
        /// It starts at 0 and changes only inside CheckSevenDaysCanGetReward.
        /// </summary>
        private int passDay;                                                                        //经过了几天，小于0表示该系统未开启
        private Dictionary<int, OneDayAllData> SevenDaysActivitiesAllDataDic = null;                //七日所有活动可领取奖励数据
        private Dictionary<int, OneDayAllData> MiddleMonthActivitiesAllDataDic = null;              //半月所有活动可领取奖励数据
        /// <summary>
        /// Keyed by day ID; GetSpecificActivityData searches each list for a matching mTaskID.
        /// </summary>
        private Dictionary<int, List<PlayerActivity>> eralyDaysAllSpecificActivityDic = null;       //早期所有活动数据
        
        public bool bFirstShowEarlyDaysRewarsPanel = true;                                          //第一次打开七日奖励界面标志
        /// <summary>
        /// IsShowTodayPanicBuyNotice ANDs its result with this flag, so false hides the panic-buy
        /// red dot until InitState sets it back to true.
        /// </summary>
        public bool bFirstShowCurDayPanicBuyPanel = true;                                           //第一次打开每日抢购界面标志
        
        /// <summary>
        /// Records whether Clear has already run once.
        /// </summary>
        private bool firstClearOK = false;

        /// <summary>
        /// All three dictionaries are created here and afterwards are only cleared, never
        /// reassigned, so the null checks in the getters never fail for this instance.
        /// </summary>
        public EarlyDaysRewardData()
        {
            SevenDaysActivitiesAllDataDic = new Dictionary<int, OneDayAllData>();
            MiddleMonthActivitiesAllDataDic = new Dictionary<int, OneDayAllData>();
            eralyDaysAllSpecificActivityDic = new Dictionary<int, List<PlayerActivity>>();
        }
        
        //清除活动状态
        public void InitState()
        {
            bFirstShowEarlyDaysRewarsPanel = true;
            bFirstShowCurDayPanicBuyPanel = true;
        }
        
        /// <summary>
        /// 玩家退出重登录数据清除并重新解析数据
        /// </summary>
        public override void Clear()
        {
            // Runs on every call, including the first, so both first-show flags are always reset.
            InitState();
            // The first Clear only sets firstClearOK. Every later Clear empties the three
            // dictionaries and reparses them.
            if (firstClearOK)
            {
                SevenDaysActivitiesAllDataDic.Clear();
                MiddleMonthActivitiesAllDataDic.Clear();
                eralyDaysAllSpecificActivityDic.Clear();
                ParseNewPlayerActivityData();
            }
            firstClearOK = true;
        }


        /// <summary>
        /// 一进游戏就开始解析数据，因为角色还没选好
        /// </summary>
        /// <returns></returns>
        public override bool Initialize()
        {
            // Parses at game entry, before a role is chosen; Clear repeats the parse on later
            // calls. Always returns true.
            ParseNewPlayerActivityData();
            return true;
        }

        /// <summary>
        /// 解析新服活动数据配置表
        /// </summary>
        public void ParseNewPlayerActivityData()
        {
            
        }
        
        
        /// <summary>
        /// 检查新服七日数据是否都正常
        /// </summary>
        /// <returns></returns>
        public bool SystemValid()
        {
            // Valid while passDay is at most 59 and either stage is active. For example, passDay
            // 10 with system 32 open makes InMonth true, so the system is valid.
            return !IsOverMonth() && (InWeek() || InMonth());
        }

        public bool OutSevenDay()
        {
            // True from the eighth day on: passDay 7 gives 7 + 1 = 8, which is greater than 7.
            return passDay + 1 > 7;
        }

        /// <summary>
        /// 时间是否已经超过一个月
        /// </summary>
        /// <returns></returns>
        public bool IsOverMonth()
        {
            // passDay 59 is day 60 and still within the limit; passDay 60 is day 61 and over it.
            return passDay + 1 > 60;
        }

        public bool InWeek()
        {
            // Needs system 27 open and passDay 0 to 6, which is days 1 to 7; passDay -1 (not
            // started) fails. It reads passDay as last stored rather than recomputing it.
            return ModelLayer.Instance.systemOpenModel.IsSystemOpen(27) 
                   && passDay >= 0 
                   && passDay + 1 <= 7;
        }
        
        public bool InMonth()
        {
            // Needs system 32 open and passDay 8 to 14, which is days 9 to 15.
            return ModelLayer.Instance.systemOpenModel.IsSystemOpen(32) 
                && passDay >= 8 
                && passDay + 1 <= 15;
        }
        
        /// <summary>
        /// 七日大厅是否有可领取有内容，包括甜蜜回忆，直购，全部任务，限时商店等活动可领取状态
        /// </summary>
        /// <returns></returns>
        public bool HasWeekNotice()
        {
            // InWeek runs before CheckSevenDaysCanGetReward refreshes passDay, so it sees the
            // value from the previous check. The panic-buy check runs only when no seven-day
            // reward is claimable.
            return InWeek() && ((CheckSevenDaysCanGetReward(1) || IsShowTodayPanicBuyNotice()));
        }
        
        /// <summary>
        /// 半月大厅是否有可领取有内容，包括甜蜜回忆，直购，全部任务，限时商店等活动可领取状态
        /// </summary>
        /// <returns></returns>
        public bool HasMonthNotice()
        {
            // Same shape as HasWeekNotice, but uses the half-month dictionary (type 2).
            return InMonth() && ((CheckSevenDaysCanGetReward(2) || IsShowTodayPanicBuyNotice()));
        }
        
        /// <summary>
        /// 入口红点是否有可领取的
        /// </summary>
        /// <returns></returns>
        public bool HasNotice()
        {
            // When the week notice is true, the month check is skipped, so the half-month flags
            // are not refreshed on that call.
            return HasWeekNotice() || HasMonthNotice();
        }
        
        /// <summary>
        /// 配置表转游戏数据
        /// </summary>
        /// <param name="configSonActivityData"></param>
        /// <returns></returns>
        private PlayerActivity NewPlayerActivity(StrucCTblNewPlayerActivity configSonActivityData)
        {
            PlayerActivity data = new PlayerActivity();
            
            return data;
        }
        
        /// <summary>
        /// 获取七日数据
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, OneDayAllData> GetSevenDaysActivityData()
        {
            // Returns null rather than an empty dictionary, so callers must null-check before
            // enumerating.
            if (SevenDaysActivitiesAllDataDic != null && SevenDaysActivitiesAllDataDic.Count > 0)
            {
                return SevenDaysActivitiesAllDataDic;
            }
            return null;
        }
        
        /// <summary>
        /// 获取半月数据
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, OneDayAllData> GetMiddleMonthActivityData()
        {
            // Same null-for-empty rule as GetSevenDaysActivityData.
            if (MiddleMonthActivitiesAllDataDic != null && MiddleMonthActivitiesAllDataDic.Count > 0)
            {
                return MiddleMonthActivitiesAllDataDic;
            }
            return null;
        }
        
        /// <summary>
        /// 获取某一项具体任务数据
        /// </summary>
        /// <returns></returns>
        public PlayerActivity GetSpecificActivityData(int DayID, int activityID)
        {
            // Returns the first task in that day's list whose mTaskID equals activityID; an
            // unknown day or task gives null.
            if (eralyDaysAllSpecificActivityDic != null && eralyDaysAllSpecificActivityDic.Count > 0)
            {
                if (eralyDaysAllSpecificActivityDic.ContainsKey(DayID))
                {
                    List<PlayerActivity> playerActivityList = eralyDaysAllSpecificActivityDic[DayID];
                    for (int i = 0; i < playerActivityList.Count; i++)
                    {
                        if (activityID == playerActivityList[i].mTaskID)
                        {
                            return playerActivityList[i];                            
                        }
                    }
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// 检查当前相应日可领取情况
        /// </summary>
        /// <param name="type">1,七日，2左第三阶段</param>
        /// <returns></returns>
        public bool CheckSevenDaysCanGetReward(int type)
        {
            bool bCanGetReward = false;
            // The start is midnight of the birth-time attribute's calendar date, so elapsed time
            // is measured from the start of that day, not from the exact birth moment.
            DateTime beginTime = TimeUtil.ConvertIntDateTime(playerData.GetPlayerAttrInt64(PlayerAttrID.PA_BIRTH_TIME));
            DateTime birthDay = new DateTime(beginTime.Year, beginTime.Month, beginTime.Day, 0, 0, 0);
            long serverTimeStamp = TimeUtil.TimeStamp;
            DateTime serverTime = TimeUtil.ConvertIntDateTime(serverTimeStamp);
            //有正负号，大于0表示该服已开到活动结束时间之后了
            TimeSpan ts = serverTime.Subtract(birthDay);            
            // Only the Day field of the converted span becomes passDay.
            DataTimeObj dataObj= TimeUtil.GetDataTime((int)ts.TotalSeconds);
            // Server time before that midnight gives a negative span and passDay -1, which fails
            // every passDay >= 0 check.
            if (ts.TotalSeconds < 0)
            {
                passDay = -1;//未开始
            }
            else
            {
                passDay = (int)dataObj.Day;
            }
            Dictionary<int, OneDayAllData> dic = null;
            // Type 1 selects the seven-day dictionary and type 2 the half-month one. Any other
            // type leaves dic null and returns false, but passDay has still been updated.
            if (type == 1)
            {
                dic = SevenDaysActivitiesAllDataDic;
            }
            else if (type == 2)
            {
                dic = MiddleMonthActivitiesAllDataDic;
            }
            
            if (dic != null)
            {
                // There is no early exit: every day is checked so that each day's and task's flags
                // are refreshed for display, not just the first claimable one.
                foreach (KeyValuePair<int, OneDayAllData> item in dic)
                {
                    int curDayNum = item.Key;//当前所在天
                    OneDayAllData oneDayData = item.Value;
                    bool bTempCanGetReward = CheckOneDayCanGetReward(oneDayData);//某一天检查是否可领取
                    if (bTempCanGetReward)
                    {
                        bCanGetReward = true;
                    }
                }
            }
            return bCanGetReward;
        }
        
        /// <summary>
        /// 检查当前天是否可领取
        /// </summary>
        /// <param name="oneDayData"></param>
        /// <returns></returns>
        public bool CheckOneDayCanGetReward(OneDayAllData oneDayData)
        {
            // Reset first so that a day skipped below reports false instead of a stale true.
            oneDayData.bDayCanGetAnyReward = false;//某一天可领取部分奖励
            int mDayID = oneDayData.mDayID;
            List<OneOfaDaysActivity> oneDayActivityAllList = oneDayData.curActivityList;
            // Days after the current one are skipped. With passDay 2 (day 3), day 5 returns false
            // and its tasks keep their previous flags.
            if (passDay + 1 < mDayID)
            {
                return false;//天数不到不检查
            }
            // Every tab is checked without breaking, for the same flag-refresh reason as the day
            // loop.
            for (int i = 0; i < oneDayActivityAllList.Count; i++)
            {
                OneOfaDaysActivity oneActivity = oneDayActivityAllList[i];
                bool bTempCanGetReward = CheckOnActivityCanGetReward(oneActivity);
                if (bTempCanGetReward)
                {
                    oneDayData.bDayCanGetAnyReward = true;//某一天可领取部分奖励
                }
            }
            return oneDayData.bDayCanGetAnyReward;
        }
        /// <summary>
        /// 检查具体某个任务是否可领取
        /// </summary>
        /// <param name="oneToggleData"></param>
        /// <returns></returns>
        public bool CheckOnActivityCanGetReward(OneOfaDaysActivity oneToggleData)
        {
            // Reset before the loop so that the tab is claimable only if a task below sets it
            // again.
            oneToggleData.bActivityCanGetAnyReward = false;//某一天可领取部分某个类型的任务
            int mSubTabType = oneToggleData.mSubTabType;//类型
            List<PlayerActivity> currSpecificActivityList = oneToggleData.SpecificActivityList;
            for (int i = 0; i < currSpecificActivityList.Count; i++)
            {
                int taskType = currSpecificActivityList[i].mTaskType;
                int taskCount = currSpecificActivityList[i].mTaskCount;
                int finishCount = currSpecificActivityList[i].finishCount;
                int progress = currSpecificActivityList[i].progress;
                string taskCondition = currSpecificActivityList[i].mTaskCondition;
                int currDay = currSpecificActivityList[i].mDayID;
                // Tasks already claimed taskCount times are marked received and skip the type
                // rules; their bTimeEnd is left as it was.
                if (finishCount >= taskCount)
                {
                    currSpecificActivityList[i].curType = ReceiveType.hasReceived;
                    currSpecificActivityList[i].bCanGetReward = false;
                    continue;                    
                }
                // Each branch sets bCanGetReward and curType. Progress-based branches mark
                // bTimeEnd when the task's day is earlier than the current day; the VIP, power and
                // hero-star branches always clear bTimeEnd.
                switch (taskType)
                {
                    case 1:
                        // Progress acts as a flag here: exactly 1 means the task is completed.
                        if (progress == 1)
                        {
                            oneToggleData.bActivityCanGetAnyReward = true;//某一天可领取任务
                            currSpecificActivityList[i].bCanGetReward = true;//该类型该任务可领取
                            currSpecificActivityList[i].curType = ReceiveType.canReceive;
                        }
                        else
                        {
                            currSpecificActivityList[i].bCanGetReward = false;//该类型该任务不可领取
                            currSpecificActivityList[i].curType = ReceiveType.cantReceive;
                            // A task expires once the current day is past its day: passDay 3 (day
                            // 4) against a day-2 task sets bTimeEnd.
                            if (passDay + 1 > currDay)
                            {
                                currSpecificActivityList[i].bTimeEnd = true;
                            }
                            else
                            {
                                currSpecificActivityList[i].bTimeEnd = false;
                            }
                            
                        }
                        break;
                    case 2:
                        //每一个id达成系数次数
                        int m = progress / int.Parse(taskCondition);
                        if (m > finishCount)
                        {
                            oneToggleData.bActivityCanGetAnyReward = true;//某一天可领取任务
                            currSpecificActivityList[i].bCanGetReward = true;//该类型该任务可领取
                            currSpecificActivityList[i].curType = ReceiveType.canReceive;
                        }
                        else
                        {
                            currSpecificActivityList[i].bCanGetReward = false;//该类型该任务不可领取
                            currSpecificActivityList[i].curType = ReceiveType.cantReceive;
                            if (passDay + 1 > currDay)
                            {
                                currSpecificActivityList[i].bTimeEnd = true;
                            }
                            else
                            {
                                currSpecificActivityList[i].bTimeEnd = false;
                            }
                        }
                        break;
                    case 3:
                    case 4:
                    case 8:
                    case 9:
                    case 11: 
                    case 14://副本活动以10000为分割，超过1万被当做一个1副本大关卡ID
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 19:
                    case 20:
                    case 21:
                    case 22:
                    case 23:
                        // Plain threshold: progress must reach the numeric condition.
                        if (progress >= int.Parse(taskCondition))
                        {
                            oneToggleData.bActivityCanGetAnyReward = true;//某一天可领取任务
                            currSpecificActivityList[i].bCanGetReward = true;//该类型该任务可领取
                            currSpecificActivityList[i].curType = ReceiveType.canReceive;
                        }
                        else
                        {
                            currSpecificActivityList[i].bCanGetReward = false;//该类型该任务不可领取
                            currSpecificActivityList[i].curType = ReceiveType.cantReceive;
                            if (passDay + 1 > currDay)
                            {
                                currSpecificActivityList[i].bTimeEnd = true;
                            }
                            else
                            {
                                currSpecificActivityList[i].bTimeEnd = false;
                            }
                        }
                        break;
                    case 5:
                        // Compared with the live VIP level attribute rather than with progress.
                        int curVIPLv = playerData.GetPlayerAttrInt(PlayerAttrID.PA_PLAYER_VIP_LV); //VIP改变了要优先检查这个
                        currSpecificActivityList[i].bTimeEnd = false;
                        if (curVIPLv >= int.Parse(taskCondition))
                        {
                            oneToggleData.bActivityCanGetAnyReward = true;//某一天可领取任务
                            currSpecificActivityList[i].bCanGetReward = true;//该类型该任务可领取
                            currSpecificActivityList[i].curType = ReceiveType.canReceive;
                        }
                        else
                        {
                            currSpecificActivityList[i].bCanGetReward = false;//该类型该任务不可领取
                            currSpecificActivityList[i].curType = ReceiveType.cantReceive;
                        }
                        break;
                    case 6:
                        // Compared with the live power value attribute rather than with progress.
                        int propertyScore = playerData.GetPlayerAttrInt(PlayerAttrID.PA_POWER_VALUE); //战力改变了要优先检查这个
                        currSpecificActivityList[i].bTimeEnd = false;
                        if (propertyScore >= int.Parse(taskCondition))
                        {
                            oneToggleData.bActivityCanGetAnyReward = true;//某一天可领取任务
                            currSpecificActivityList[i].bCanGetReward = true;//该类型该任务可领取
                            currSpecificActivityList[i].curType = ReceiveType.canReceive;
                        }
                        else
                        {
                            currSpecificActivityList[i].bCanGetReward = false;//该类型该任务不可领取
                            currSpecificActivityList[i].curType = ReceiveType.cantReceive;
                        }
                        break;
                    case 7://任意类型一类
                        break;
                    
                    case 12://玩家等级
                        // Claimable when progress is from 1 up to the condition inclusive. With
                        // condition 30, progress 25 passes; progress 0 or 31 does not.
                        if (progress <= int.Parse(taskCondition) && progress != 0)
                        {
                            oneToggleData.bActivityCanGetAnyReward = true;//某一天可领取任务
                            currSpecificActivityList[i].bCanGetReward = true;//该类型该任务可领取
                            currSpecificActivityList[i].curType = ReceiveType.canReceive;
                        }
                        else
                        {
                            currSpecificActivityList[i].bCanGetReward = false;//该类型该任务不可领取
                            currSpecificActivityList[i].curType = ReceiveType.cantReceive;
                            if (passDay + 1 > currDay)
                            {
                                currSpecificActivityList[i].bTimeEnd = true;
                            }
                            else
                            {
                                currSpecificActivityList[i].bTimeEnd = false;
                            }
                        }
                        break;
                    case 13://上阵武将
                        // Only heroes placed in the army formation are considered.
                        Dictionary<int, HeroPosState> dictionary = ModelLayer.Instance.heroModel.GetAllOwnHeroState(MatrixType.POS_MATRIX_ARMY);
                        bool bAllOK = false;
                        int cond = int.Parse(taskCondition);
                        // Stops at the first hero whose star level reaches the condition, so one
                        // qualifying hero is enough. An empty formation leaves bAllOK false.
                        foreach (KeyValuePair<int, HeroPosState> pair in dictionary)
                        {
                            int heroStarLevel = ModelLayer.Instance.heroModel.GetAttrValueInt(pair.Value.guid, AttrID.STARLEVEL_ID);
                            if (heroStarLevel >= cond)
                            {
                                bAllOK = true;
                                break;
                            }
                            bAllOK = false;
                        }
                        currSpecificActivityList[i].bTimeEnd = false;
                        if (bAllOK)
                        {
                            oneToggleData.bActivityCanGetAnyReward = true;//某一天可领取任务
                            currSpecificActivityList[i].bCanGetReward = true;//该类型该任务可领取
                            currSpecificActivityList[i].curType = ReceiveType.canReceive;
                        }
                        else
                        {
                            currSpecificActivityList[i].bCanGetReward = false;//该类型该任务不可领取
                            currSpecificActivityList[i].curType = ReceiveType.cantReceive;
                        }
                        break;
                    case 10://任何武将某型升到某级
                        // The condition holds two ';'-separated values and only the second is
                        // compared with progress; for example, "2;5" needs progress 5.
                        string[] hero_SuitType_StarLevel = taskCondition.Split(';');
                        string hero_star = "";
                        if (hero_SuitType_StarLevel.Length >= 2)
                        {
                            hero_star = hero_SuitType_StarLevel[1];
                        }
                        if (progress >= int.Parse(hero_star))
                        {
                            oneToggleData.bActivityCanGetAnyReward = true;//某一天可领取任务
                            currSpecificActivityList[i].bCanGetReward = true;//该类型该任务可领取
                            currSpecificActivityList[i].curType = ReceiveType.canReceive;
                        }
                        else
                        {
                            currSpecificActivityList[i].bCanGetReward = false;//该类型该任务不可领取
                            currSpecificActivityList[i].curType = ReceiveType.cantReceive;
                            if (passDay + 1 > currDay)
                            {
                                currSpecificActivityList[i].bTimeEnd = true;
                            }
                            else
                            {
                                currSpecificActivityList[i].bTimeEnd = false;
                            }
                        }
                        break;
                }
            }            
            return oneToggleData.bActivityCanGetAnyReward;
        }

        /// <summary>
        /// 当日抢购是否有红点
        /// </summary>
        /// <returns></returns>
        public bool IsShowTodayPanicBuyNotice()
        {
            // Uses GetCurDayNum, which is one-based and freshly computed, instead of the stored
            // passDay.
            int dayNum = GetCurDayNum();
            // Days up to 7, including -1 before the start, look in the seven-day data; later days
            // look in the half-month data.
            Dictionary<int, OneDayAllData> taskAllDataDic = dayNum <= 7 ? GetSevenDaysActivityData() : GetMiddleMonthActivityData();
            OneOfaDaysActivity oneToggleData = null;
            if (taskAllDataDic != null)
            {
                if (taskAllDataDic.ContainsKey(dayNum))
                {
                    
                    List<OneOfaDaysActivity> oneDaytaskAllList = taskAllDataDic[dayNum].curActivityList;
                    if (oneDaytaskAllList != null)
                    {
                        for (int i = 0; i < oneDaytaskAllList.Count; i++)
                        {
                            // Sub-tab type 3 marks the daily panic-buy tab; only the first such
                            // tab is used.
                            if (oneDaytaskAllList[i].mSubTabType == 3)
                            {
                                //当日抢购
                                oneToggleData = oneDaytaskAllList[i];
                                break;
                            }
                        }
                    }
                }
            }

            bool isNoticeShow = false;
            if (oneToggleData != null)
            {
                List<PlayerActivity> specificActivityList = oneToggleData.SpecificActivityList;
                if (specificActivityList != null && specificActivityList.Count > 0)
                {
                    // Only the first task of that tab is checked; if it has purchases left, the
                    // dot is shown.
                    if (specificActivityList[0].finishCount < specificActivityList[0].mTaskCount)
                        isNoticeShow = true;                    
                }
            }
            // A false bFirstShowCurDayPanicBuyPanel hides the dot whatever the purchase state.
            return isNoticeShow && bFirstShowCurDayPanicBuyPanel;
        }
        
         /// <summary>
         /// Same computation as CheckSevenDaysCanGetReward, but it returns Day + 1 (one-based) and
         /// stores nothing; -1 means not started.
         /// </summary>
         public int GetCurDayNum()
        {
            DateTime beginTime = TimeUtil.ConvertIntDateTime(playerData.GetPlayerAttrInt64(PlayerAttrID.PA_BIRTH_TIME));
            DateTime birthDay = new DateTime(beginTime.Year, beginTime.Month, beginTime.Day, 0, 0, 0);
            long serverTimeStamp = TimeUtil.TimeStamp;
            DateTime serverTime = TimeUtil.ConvertIntDateTime(serverTimeStamp);
            TimeSpan ts = serverTime.Subtract(birthDay);//有正负号，大于0表示该服已开到活动结束时间之后了
            
            DataTimeObj dataObj= TimeUtil.GetDataTime((long)ts.TotalSeconds);
            int currDay = 0;//当前开服活动所在天
            if (ts.TotalSeconds < 0)
            {
                 currDay = -1;//还未开始
            }
            else
            {
                currDay = (int)dataObj.Day + 1;
            }
            return currDay;
        }

        /// <summary>
        /// Resolved from ModelLayer on every access rather than cached.
        /// </summary>
        private PlayerModel playerData
        {
            get
            {
                return ModelLayer.Instance.playerModel;
            }
        } 
        
    }
}
