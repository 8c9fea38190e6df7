/*
 * Holds the merge-server activity shown to the player: its header fields, two remaining-time
 * texts, and one MergeServerEventData per sub tab. UpdateAllData takes the first config and first
 * progress record from the server and copies the header. It stops early when the player's level or
 * the server time falls outside the activity. Otherwise it formats the countdowns, builds the
 * sub-tab entries and calls CheckAllMergeServerCanGetReward. That check sets every task's claim
 * status, re-sorts each sub tab's tasks, and reports whether anything is claimable. It can be
 * called again to refresh the statuses.
 */
using System;
using System.Collections.Generic;
using GameData;
using protocol;
using UnityEngine;

namespace GameModel
{
    public class MergeServerEventAllData : ModelData
    {
        /// <summary>
        /// Replaced by the first config on each update that brings one.
        /// </summary>
        private protocol.MergeServerActivityConfig mergeServerEventConfigData = null;
        private protocol.MergeServerActivityInfo mergeServerEventProgressData = null;
        private List<protocol.MergeServerActivitySubTabConfig> mergeServerEventConfigList = null;
        private List<protocol.MergeServerActivityTaskInfo> mergeServerEventProgressList = null;

        //活动列表
        private Dictionary<int, MergeServerEventData> DictMergeServerEventAllData = null;
        //活动数据
        public int eventInfoId;
        public string eventInfoName;
        public string eventInfoDesc;
        public string eventInfoStartTime;
        public string eventInfoTaslEndTime;
        public string eventInfoEndTime;
        public int eventInfoStartLevel;
        public int eventInfoEndLevel;

        public string ToggleShowTime;  //活动结束时间
        public string ToggleShowTime2;  //任务截至时间
        public DateTime starDateTime;
        public DateTime endDateTime;
        public DateTime taskEndDateTime;

        /// <summary>
        /// Set from the task end time during an update, and it decides whether an unclaimable task
        /// shows -2 or 0. It keeps its previous value when the config has no task end time.
        /// </summary>
        public bool bTaskTimeEnd = false;

        #region DictMergeServerEventAllData 活动数据构造逻辑

        /// <summary>
        /// Starts with empty protocol objects and collections. This lets UpdateAllData read the
        /// progress object's tasks even when no progress list arrives, and keeps the getters away
        /// from a null dictionary.
        /// </summary>
        public MergeServerEventAllData()
        {
            mergeServerEventConfigData = new protocol.MergeServerActivityConfig();
            mergeServerEventProgressData = new protocol.MergeServerActivityInfo();
            mergeServerEventConfigList = new List<protocol.MergeServerActivitySubTabConfig>();
            mergeServerEventProgressList = new List<MergeServerActivityTaskInfo>();
            DictMergeServerEventAllData = new Dictionary<int, MergeServerEventData>();
        }

        /// <summary>
        /// Rebuilds everything from the server lists, using only element 0 of each. The dictionary
        /// is cleared first. An empty config, a level outside the range, or a time outside the
        /// activity therefore leaves it empty, although the header fields copied before those
        /// checks are already updated.
        /// </summary>
        public void UpdateAllData(List<protocol.MergeServerActivityConfig> configList, List<protocol.MergeServerActivityInfo> progressList)
        {
            DictMergeServerEventAllData.Clear();
            if (configList == null || configList.Count <= 0) return;
            mergeServerEventConfigData = configList[0];
            // With no progress list, the previous progress object is kept; on a new instance that
            // is the empty one from the constructor.
            if (progressList != null && progressList.Count > 0)
                mergeServerEventProgressData = progressList[0];
            eventInfoId = mergeServerEventConfigData.id;
            eventInfoName = mergeServerEventConfigData.tab_name;
            eventInfoDesc = mergeServerEventConfigData.desc;
            eventInfoStartTime = mergeServerEventConfigData.start_time;
            eventInfoTaslEndTime = mergeServerEventConfigData.task_end_time;
            eventInfoEndTime = mergeServerEventConfigData.end_time;
            eventInfoStartLevel = mergeServerEventConfigData.start_level;
            eventInfoEndLevel = mergeServerEventConfigData.end_level;
            mergeServerEventConfigList = mergeServerEventConfigData.sub_tabs;
            mergeServerEventProgressList = mergeServerEventProgressData.tasks;

            //等级范围内显示
            int nLevel = ModelLayer.Instance.playerModel.GetPlayerAttrInt(PlayerAttrID.PLAYER_ATTR_LEVEL);
            // Both level bounds are inclusive. With a range of 30 to 60, levels 30 and 60 pass,
            // and level 29 returns early.
            if (nLevel < eventInfoStartLevel || nLevel > eventInfoEndLevel)
            {
                return;
            }
            // Server time is used as "now" for all the comparisons below.
            DateTime serverDateTime = TimeUtil.ConvertIntDateTime(TimeUtil.TimeStamp);
            // The window checks and the end countdown run only when both the start and end strings
            // are non-empty. Otherwise the activity counts as open and ToggleShowTime is left
            // unchanged.
            if (eventInfoStartTime != "" && eventInfoStartTime != string.Empty && eventInfoEndTime != "" && eventInfoEndTime != string.Empty)
            {
                // The strings must match this exact pattern under the invariant culture, or
                // ParseExact throws FormatException.
                starDateTime = DateTime.ParseExact(eventInfoStartTime, "yyyy:MM:dd-HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                endDateTime = DateTime.ParseExact(eventInfoEndTime, "yyyy:MM:dd-HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

                TimeSpan t1 = serverDateTime.Subtract(starDateTime);
                TimeSpan t2 = endDateTime.Subtract(serverDateTime);
                // Before the start or after the end, the method returns and the dictionary stays
                // empty.
                if (t1.TotalSeconds < 0)
                {
                    return;
                }
                if (t2.TotalSeconds < 0)
                {
                    return;
                }
                // When the day part of the remaining time is non-zero, only the day count is
                // shown; otherwise the seconds are formatted with formatLongTime.
                DataTimeObj dta = TimeUtil.GetDataTime((int)t2.TotalSeconds);
                if (dta.Day != 0)
                {  
                    ToggleShowTime = String.Format(PromptData.GetPrompt("SomeDay"), dta.Day)+ PromptData.GetPrompt("SericeActivityEnd");
                }
                else
                { 
                    ToggleShowTime = TimeUtil.formatLongTime((int)t2.TotalSeconds, eTimeFormat.eTimeFormat_DHMS)+ PromptData.GetPrompt("SericeActivityEnd");
                }
            }
            // The task deadline is separate from the activity end. After it, the tasks are still
            // built, but unclaimable ones are marked expired.
            if (eventInfoTaslEndTime != "" && eventInfoTaslEndTime != string.Empty)
            {
                taskEndDateTime = DateTime.ParseExact(eventInfoTaslEndTime, "yyyy:MM:dd-HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                TimeSpan t3 = taskEndDateTime.Subtract(serverDateTime);
                // A deadline already passed sets bTaskTimeEnd, which the status check below reads.
                if (t3.TotalSeconds < 0)
                {
                    bTaskTimeEnd = true;
                    ToggleShowTime2 = PromptData.GetPrompt("ActivityEnd");
                }
                else
                {
                    bTaskTimeEnd = false;
                    DataTimeObj dta = TimeUtil.GetDataTime((int)t3.TotalSeconds);
                    if (dta.Day != 0)
                    {
                        ToggleShowTime2 = String.Format(PromptData.GetPrompt("SomeDay"), dta.Day) + PromptData.GetPrompt("SericeActivityEnd");
                    }
                    else
                    {
                        ToggleShowTime2 = TimeUtil.formatLongTime((int)t3.TotalSeconds, eTimeFormat.eTimeFormat_DHMS) + PromptData.GetPrompt("SericeActivityEnd");
                    }
                }

            }
            else
            {
                // With no task deadline, the second label is blank.
                ToggleShowTime2 = "";
            }
            // One entry per sub tab, keyed by sub_tab_id. Dictionary.Add throws ArgumentException
            // if two sub tabs share an id. Every entry receives the full task progress list and
            // picks its own records from it.
            for (int i = 0; i < mergeServerEventConfigList.Count; i++)
            {
                int nFetcherlv = mergeServerEventConfigList[i].sub_tab_id;
                MergeServerEventData mergeServerEventData = new MergeServerEventData();
                MergeServerEventData.AddData(mergeServerEventConfigList[i], mergeServerEventProgressList, out mergeServerEventData);
                if (mergeServerEventData != null)
                {
                    DictMergeServerEventAllData.Add(nFetcherlv, mergeServerEventData);
                }
            }
            // Statuses and sort order are computed here, so they are ready as soon as an update
            // finishes.
            CheckAllMergeServerCanGetReward();
        }
        #endregion

        #region DictMergeServerEventAllData 活动数据通用接口
        /// <summary>
        /// Returns the live dictionary, not a copy, so changes made by callers are visible here.
        /// </summary>
        public Dictionary<int, MergeServerEventData> GetAllMergeServerEventData()
        {
            if (DictMergeServerEventAllData != null)
            {
                return DictMergeServerEventAllData;
            }
            return null;
        }
        /// <summary>
        /// Returns null when no sub tab has that id.
        /// </summary>
        public MergeServerEventData GetOneMergeServerEventData(int eventID)
        {
            MergeServerEventData data = null;
            DictMergeServerEventAllData.TryGetValue(eventID, out data);
            return data;
        }

        /// <summary>
        /// Returns true if any sub tab has a claimable task. Only sub-tab type 1 is evaluated; type
        /// 2 and any other type leave their items untouched and count as nothing to claim. The loop
        /// visits every sub tab even after a hit, because each evaluation also updates that sub
        /// tab's statuses and order.
        /// </summary>
        public bool CheckAllMergeServerCanGetReward()
        {
            bool bState = false;
            bool bTaskEnd = bTaskTimeEnd;
            if (DictMergeServerEventAllData != null && DictMergeServerEventAllData.Count != 0)
            {
                var iterator = DictMergeServerEventAllData.GetEnumerator();
                while (iterator.MoveNext())
                {
                    int nSubEventId = iterator.Current.Key;
                    MergeServerEventData eventData = iterator.Current.Value;
                    int subEventType = eventData.subEventType;
                    bool bCanGetOneReward = false;
                    switch (subEventType)
                    {
                        case 1://次日累冲礼
                            bCanGetOneReward = CheckMergeServerEvent(eventData, bTaskEnd);
                            break;
                        case 2://节日累冲礼
                            break;
                    }
                    if (bCanGetOneReward)
                    {
                        bState = true;
                    }
                }
            }
            return bState;
        }
        /// <summary>
        /// Sets bCanGet and curStatus on every task of one sub tab and records in
        /// data.bCanGetOneReward whether any task is claimable. Tasks whose finishCount has reached
        /// eventTaskCount are marked -1 and skip the type rules. A task that cannot be claimed
        /// becomes -2 once bTaskTimeEnd is set, and 0 otherwise.
        /// </summary>
        private bool CheckMergeServerEvent(MergeServerEventData data, bool bTaskEnd)
        {
            List<MergeServerEventItem> eventItemList = data.mergeServerEventItemList;
            data.bCanGetOneReward = false;
            for (int i = 0; i < eventItemList.Count; i++)
            {
                int eventTaskType = eventItemList[i].eventTaskType;
                int eventTaskCount = eventItemList[i].eventTaskCount;
                int eventFinishCount = eventItemList[i].finishCount;
                int eventProgress = eventItemList[i].progress;
                string eventTaskCondition = eventItemList[i].eventTaskConditon;
                if (eventFinishCount >= eventTaskCount)
                {
                    eventItemList[i].bCanGet = false;
                    eventItemList[i].curStatus = -1;
                    continue;
                }
                // Task types not listed here keep their previous bCanGet and curStatus.
                switch (eventTaskType)
                {
                    case 1://购买战场通行证
                        // Progress works as a flag for this type: exactly 1 makes the reward
                        // claimable.
                        if (eventProgress == 1)
                        {
                            data.bCanGetOneReward = true;
                            eventItemList[i].bCanGet = true;
                            eventItemList[i].curStatus = 1;
                        }
                        else
                        {
                            if (bTaskTimeEnd)
                            {
                                eventItemList[i].bCanGet = false;
                                eventItemList[i].curStatus = -2;
                            }
                            else
                            {
                                eventItemList[i].bCanGet = false;
                                eventItemList[i].curStatus = 0;
                            }
                        }
                        break;
                    case 2://账户性充值
                        // Repeatable claims: each full multiple of the condition earns one claim.
                        // Example: progress 2500 and condition 1000 give 2, so with finishCount 1
                        // one more claim is open. The condition must parse as a non-zero integer,
                        // otherwise int.Parse or the division throws.
                        int gapValue = eventProgress / int.Parse(eventTaskCondition);
                        if (gapValue > eventFinishCount)
                        {
                            data.bCanGetOneReward = true;
                            eventItemList[i].bCanGet = true;
                            eventItemList[i].curStatus = 1;
                        }
                        else
                        {
                            if (bTaskTimeEnd)
                            {
                                eventItemList[i].bCanGet = false;
                                eventItemList[i].curStatus = -2;
                            }
                            else
                            {
                                eventItemList[i].bCanGet = false;
                                eventItemList[i].curStatus = 0;
                            }
                        }
                        break;

                    case 3://公会贡献度
                    case 4://远征之门
                    case 5://战斗积分
                    case 6://合服战斗积分
                    case 7://参加攻守之盟（次数）
                        // Threshold types: the reward becomes claimable once progress reaches the
                        // condition value. The condition must parse as an integer.
                        if (eventProgress >= int.Parse(eventTaskCondition))
                        {
                            data.bCanGetOneReward = true;
                            eventItemList[i].bCanGet = true;
                            eventItemList[i].curStatus = 1;
                        }
                        else
                        {
                            if (bTaskTimeEnd)
                            {
                                eventItemList[i].bCanGet = false;
                                eventItemList[i].curStatus = -2;
                            }
                            else
                            {
                                eventItemList[i].bCanGet = false;
                                eventItemList[i].curStatus = 0;
                            }
                        }
                        break;
                }
            }
            // The sort works in place, so this assignment stores the same list back.
            data.mergeServerEventItemList = SortNormalTaskList(data);
            return data.bCanGetOneReward;
        }
        /// <summary>
        /// Orders tasks by curStatus descending (1, 0, -1, -2), so claimable tasks come first and
        /// expired ones last. Ties are broken by eventTaskID ascending, so the order is the same on
        /// every call.
        /// </summary>
        private List<MergeServerEventItem> SortNormalTaskList(MergeServerEventData eventData)
        {
            List<MergeServerEventItem> eventItemList = eventData.mergeServerEventItemList;
            eventItemList.Sort(delegate (MergeServerEventItem s1, MergeServerEventItem s2)
            {
                if (s1.curStatus > s2.curStatus)
                {
                    return -1;
                }
                else if (s1.curStatus < s2.curStatus)
                {
                    return 1;
                }
                else if (s1.eventTaskID < s2.eventTaskID)
                {
                    return -1;
                }
                else if (s1.eventTaskID > s2.eventTaskID)
                {
                    return 1;
                }
                return 0;
            });
            return eventItemList;
        }
        #endregion

    }
}
