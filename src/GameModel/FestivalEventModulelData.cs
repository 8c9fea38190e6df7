/*
 * Builds a three-level view model for festival activities out of server config and progress
 * messages: an activity (FestivalEventTypeData) holds sub-tabs (FestivalEventData), and each
 * sub-tab holds tasks (FestivalEventItem). FestivalEventTypeData.AddData is the entry point. It
 * first picks the progress entry whose id matches the activity. It then parses the schedule
 * strings against the current server timestamp to build two countdown labels. Finally it calls
 * FestivalEventData.AddData for each sub-tab, and that call runs FestivalEventItem.AddData for
 * each task against the same task progress list. EventItemPoolManager keeps a separate static
 * stack of reusable task items.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using GameData;
using protocol;


namespace GameModel
{
    public class FestivalEventTypeData : DataBase
    {
        /// <summary>
        /// Set to 1 when exactly one sub-tab was built and 2 when more than one was built; it stays
        /// 0 when none was built.
        /// </summary>
        public int curFestivalTypeEventType;

        public int eventInfoID;
        public string eventInfoName;
        public string eventInfoDesc;
        public int eventInfoSeqID;
        public string eventInfoStartTime;
        public string eventInfoEndTime;
        public string eventInfoReceiveTime;
        public string preShowTime;

        public int eventInfoStartLevel;
        public int eventInfoEndLevel;
        public string ToggleShowTime;
        public string ToggleShowTime2;
        /// <summary>
        /// Parsed from the start and end strings; these dates keep DateTime's default value when
        /// either string is empty.
        /// </summary>
        public DateTime startDateTime;
        public DateTime endDateTime;
        /// <summary>
        /// Parsed from task_end_time, the deadline that drives ToggleShowTime2 and bTaskTimeEnd.
        /// </summary>
        public DateTime eventEndDateTime;

        /// <summary>
        /// Parsed from pre_show_time only when the start and end strings are both non-empty,
        /// because ActIsInPreShowTime compares against it.
        /// </summary>
        public DateTime preDateTime;
        public bool bCanGetReward = false;
        /// <summary>
        /// True when the task_end_time deadline had already passed at the moment AddData ran; it is
        /// not refreshed afterwards.
        /// </summary>
        public bool bTaskTimeEnd = false;



        private FestivalActivityConfig festivalEventAllData = null;
        private FestivalActivityInfo festivalEventProgressInfo = null;
        private List<FestivalActivitySubTabConfig> festivalEventDataList = new List<FestivalActivitySubTabConfig>();
        private List<FestivalActivityTaskInfo> festivalEventProgressList = new List<FestivalActivityTaskInfo>();
        /// <summary>
        /// Keyed by sub_tab_id, so two sub-tabs with the same id in the config make Dictionary.Add
        /// throw.
        /// </summary>
        public Dictionary<int, FestivalEventData> DictFestivalEventAllData = new Dictionary<int, FestivalEventData>();


        /// <summary>
        /// Copies the config fields, attaches the matching progress, computes the two time labels
        /// and then builds the sub-tabs; the result is always a new object and is never null.
        /// </summary>
        public static void AddData(FestivalActivityConfig curTypeEventConfigData, List<FestivalActivityInfo> progressList, out FestivalEventTypeData outData)
        {
            string StartTimeStr = curTypeEventConfigData.start_time;
            string EndTimeStr = curTypeEventConfigData.end_time;
            string EventReceiveTimeStr = curTypeEventConfigData.task_end_time;
            string PreShowTimeStr = curTypeEventConfigData.pre_show_time;
            int StartLevel = curTypeEventConfigData.start_level;
            int EndLevel = curTypeEventConfigData.end_level;

            FestivalEventTypeData outEventTypeData = new FestivalEventTypeData();
            outEventTypeData.eventInfoID = curTypeEventConfigData.id;
            outEventTypeData.eventInfoName = curTypeEventConfigData.tab_name;
            outEventTypeData.eventInfoDesc = curTypeEventConfigData.desc;
            outEventTypeData.eventInfoSeqID = curTypeEventConfigData.seq_id;
            outEventTypeData.eventInfoStartTime = StartTimeStr;
            outEventTypeData.eventInfoEndTime = EndTimeStr;
            outEventTypeData.eventInfoReceiveTime = EventReceiveTimeStr;
            outEventTypeData.preShowTime = PreShowTimeStr;

            outEventTypeData.eventInfoStartLevel = curTypeEventConfigData.start_level;
            outEventTypeData.eventInfoEndLevel = curTypeEventConfigData.end_level;

            // Takes the config's own list reference, so the sub-tabs are read straight from the
            // config object.
            outEventTypeData.festivalEventDataList = curTypeEventConfigData.sub_tabs;
            if (progressList != null && progressList.Count > 0)
            {
                // If several progress entries share the activity id, the last one wins; if none
                // matches, the list stays the empty list from the field initializer.
                for (int k = 0; k < progressList.Count; k++)
                {
                    if (progressList[k].festival_activity_id == outEventTypeData.eventInfoID)
                    {
                        outEventTypeData.festivalEventProgressList = progressList[k].tasks;
                    }
                }
            }
            int curLevel = ModelLayer.Instance.playerModel.GetPlayerAttrInt(PlayerAttrID.PlayerAttrID_Level);

            TimeSpan startSpan = new TimeSpan();
            TimeSpan endSpan = new TimeSpan();
            TimeSpan receiveSpan = new TimeSpan();
            TimeSpan preSpan = new TimeSpan();
            // The dates are parsed only when both start and end are set; otherwise both labels
            // stay null. ParseExact throws a FormatException on any text that does not match the
            // colon-separated date, hyphen, time layout.
            if (StartTimeStr != string.Empty && EndTimeStr != string.Empty)
            {
                outEventTypeData.startDateTime = DateTime.ParseExact(StartTimeStr, "yyyy:MM:dd-HH:mm:ss", CultureInfo.InvariantCulture);
                outEventTypeData.endDateTime = DateTime.ParseExact(EndTimeStr, "yyyy:MM:dd-HH:mm:ss", CultureInfo.InvariantCulture);
                // Server "now": startSpan becomes positive once the activity has started, and
                // endSpan stays positive until the end time.
                DateTime sevSt = TimeUtil.ConvertIntDateTime(TimeUtil.TimeStamp);
                startSpan = sevSt.Subtract(outEventTypeData.startDateTime);
                endSpan = outEventTypeData.endDateTime.Subtract(sevSt);
                if (StartTimeStr != string.Empty && EndTimeStr != string.Empty)
                {


                    if (PreShowTimeStr != string.Empty)
                    {
                        outEventTypeData.preDateTime = DateTime.ParseExact(PreShowTimeStr, "yyyy:MM:dd-HH:mm:ss", CultureInfo.InvariantCulture);
                        preSpan = sevSt.Subtract(outEventTypeData.preDateTime);
                    }

                    // Preview case: the current time is past the pre-show time but before the
                    // start, so the label shows the start month and day.
                    if (PreShowTimeStr != string.Empty && preSpan.TotalSeconds > 0 && startSpan.TotalSeconds < 0)
                    {
                        outEventTypeData.ToggleShowTime = string.Format(PromptData.GetPrompt("ActPreShowTimeDes"), outEventTypeData.startDateTime.Month, outEventTypeData.startDateTime.Day);
                    }
                    else
                    {
                        // Once the end has passed (negative endSpan) and the preview case does not
                        // apply, ToggleShowTime is left null.
                        if (endSpan.TotalSeconds >= 0)
                        {
                            DataTimeObj dt = TimeUtil.GetDataTime((int)(endSpan.TotalSeconds));
                            // A remaining time with a non-zero day count shows only the days;
                            // anything shorter is formatted from the raw seconds by
                            // formatLongTime.
                            if (dt.Day != 0)
                            {
                                outEventTypeData.ToggleShowTime = string.Format(PromptData.GetPrompt("SomeDay"), dt.Day) + PromptData.GetPrompt("SericeActivityEnd");
                            }
                            else
                            {
                                outEventTypeData.ToggleShowTime = TimeUtil.formatLongTime((int)(endSpan.TotalSeconds), eTimeFormat.eTimeFormat_4) + PromptData.GetPrompt("SericeActivityEnd");
                            }
                        }
                    }
                }
                else
                {
                    outEventTypeData.ToggleShowTime = "";
                }




                // Second label, tied to the receive deadline (task_end_time) instead of the end
                // time, with the same preview rule; the pre-show time is parsed again here.
                if (StartTimeStr != "" && EventReceiveTimeStr != "" && StartTimeStr != string.Empty && EventReceiveTimeStr != string.Empty)
                {
                    outEventTypeData.eventEndDateTime = DateTime.ParseExact(EventReceiveTimeStr, "yyyy:MM:dd-HH:mm:ss", CultureInfo.InvariantCulture);
                    receiveSpan = outEventTypeData.eventEndDateTime.Subtract(sevSt);
                    if (PreShowTimeStr != "")
                    {
                        outEventTypeData.preDateTime = DateTime.ParseExact(PreShowTimeStr, "yyyy:MM:dd-HH:mm:ss", CultureInfo.InvariantCulture);
                        preSpan = sevSt.Subtract(outEventTypeData.preDateTime);
                    }

                    if (PreShowTimeStr != "" && preSpan.TotalSeconds > 0 && startSpan.TotalSeconds < 0)
                    {
                        outEventTypeData.ToggleShowTime2 = string.Format(PromptData.GetPrompt("ActPreShowTimeDes"), outEventTypeData.startDateTime.Month, outEventTypeData.startDateTime.Day);

                    }
                    else if (receiveSpan.TotalSeconds < 0)
                    {
                        outEventTypeData.bTaskTimeEnd = true;
                        outEventTypeData.ToggleShowTime2 = PromptData.GetPrompt("ActivityEnd");
                    }
                    else
                    {
                        outEventTypeData.bTaskTimeEnd = false;
                        DataTimeObj dt = TimeUtil.GetDataTime((int)(receiveSpan.TotalSeconds));
                        if (dt.Day != 0)
                        {
                            outEventTypeData.ToggleShowTime2 = string.Format(PromptData.GetPrompt("SomeDay"), dt.Day) + PromptData.GetPrompt("SericeActivityEnd");
                        }
                        else
                        {
                            outEventTypeData.ToggleShowTime2 = TimeUtil.formatLongTime((int)(receiveSpan.TotalSeconds), eTimeFormat.eTimeFormat_4) + PromptData.GetPrompt("SericeActivityEnd");
                        }

                    }
                }
                else
                {
                    outEventTypeData.ToggleShowTime2 = "";
                }
            }

            // Every sub-tab receives the whole activity's task progress list; each task later
            // filters it by its own task_id.
            for (int i = 0; i < outEventTypeData.festivalEventDataList.Count; i++)
            {
                int nKey = outEventTypeData.festivalEventDataList[i].sub_tab_id;
                FestivalEventData outDate = new FestivalEventData();
                FestivalEventData.AddData(outEventTypeData.festivalEventDataList[i], outEventTypeData.festivalEventProgressList, out outDate);
                if (outDate != null)
                {
                    outEventTypeData.DictFestivalEventAllData.Add(nKey, outDate);
                }
            }

            if (outEventTypeData.DictFestivalEventAllData != null && outEventTypeData.DictFestivalEventAllData.Count > 0)
            {
                if (outEventTypeData.DictFestivalEventAllData.Count == 1)//子分类只有1个，就不需要有一级分类，直接显示
                {
                    outEventTypeData.curFestivalTypeEventType = 1;
                }
                else if (outEventTypeData.DictFestivalEventAllData.Count > 1)//子分类超过一个，就显示一级分类
                {
                    outEventTypeData.curFestivalTypeEventType = 2;
                }
            }
            outData = outEventTypeData;
        }

        /// <summary>
        /// True only strictly between the pre-show and start timestamps, and only when the start,
        /// end and pre-show strings are all set. The variable endts actually holds the start time.
        /// Example: pre-show 1000, start 2000, now 1500 gives true; now 2000 gives false.
        /// </summary>
        public bool ActIsInPreShowTime() 
        {
            if (eventInfoStartTime!=null && eventInfoStartTime != string.Empty && 
                eventInfoEndTime != null && eventInfoEndTime != string.Empty && 
                preShowTime != null && preShowTime != string.Empty)
            {
                long ts = TimeUtil.TimeStamp;
                long endts = TimeUtil.GetTimeStamp(startDateTime);
                long prets = TimeUtil.GetTimeStamp(preDateTime);
                if (ts > prets && ts< endts)
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }
    }
    /// <summary>
    /// 节日活动,new:星环节日子活动(具体的活动数据)
    /// </summary>
    public class FestivalEventData : DataBase
    {
        public bool bCanGetOneReward = false;
        public int eventItemID;
        public string eventItemName;
        public string eventItemAtlas;
        public int eventItemType;
        public List<FestivalEventItem> FestivalEventItemList = new List<FestivalEventItem>();
        /// <summary>
        /// Reference to the activity-wide task progress list shared by all sub-tabs.
        /// </summary>
        private List<FestivalActivityTaskInfo> eventAllTaskProgressList;



        /// <summary>
        /// Builds one FestivalEventItem per configured task, in config order; FestivalEventItemList
        /// ends up holding one entry per task.
        /// </summary>
        public static void AddData(FestivalActivitySubTabConfig eventDataConfig, List<FestivalActivityTaskInfo> progressList, out FestivalEventData outData)
        {
            FestivalEventData outEventData = new FestivalEventData();
            outEventData.eventItemID = eventDataConfig.sub_tab_id;
            outEventData.eventItemName = eventDataConfig.sub_tab_name;
            outEventData.eventItemAtlas = eventDataConfig.atlas;
            outEventData.eventItemType = eventDataConfig.sub_tab_type;
            List<FestivalActivityTaskConfig> ListEventItem = eventDataConfig.tasks;
            outEventData.eventAllTaskProgressList = progressList;
            outEventData.FestivalEventItemList.Clear();
            for (int i = 0; i < ListEventItem.Count; i++)
            {
                int nKey = ListEventItem[i].task_id;
                FestivalEventItem outDate = new FestivalEventItem();
                FestivalEventItem.AddData(ListEventItem[i], progressList, out outDate);
                if (outDate != null)
                {
                    outEventData.FestivalEventItemList.Add(outDate);
                }
            }
            outData = outEventData;
        }
    }
    /// <summary>
    /// 活动item
    /// </summary>
    public class FestivalEventItem : DataBase
    {
        public bool bCanGet = false;
        public int eventTaskID;
        public int eventTaskPreID;
        public int eventTaskType;
        public string eventTaskCondition;
        public string eventTaskDesc;
        public int eventTaskCount;
        public string eventTaskReward;
        public string eventTaskTitle;

        private List<FestivalActivityTaskInfo> allEventProgressList;
        public List<ItemData> rewardList = new List<ItemData>();
        public int finishCount = 0;
        public int progress = 0;

        public int curStatus;


        /// <summary>
        /// Copies the task config, parses the reward string into ItemData, then copies finish count
        /// and progress from the progress entry whose task_id matches.
        /// </summary>
        public static void AddData(FestivalActivityTaskConfig eventItemConfigData, List<FestivalActivityTaskInfo> progressList, out FestivalEventItem outData)
        {
            FestivalEventItem outEventItemData = new FestivalEventItem();
            outEventItemData.eventTaskID = eventItemConfigData.task_id;
            outEventItemData.eventTaskPreID = eventItemConfigData.pre_task_id;
            outEventItemData.eventTaskType = eventItemConfigData.task_type;

            outEventItemData.eventTaskCondition = eventItemConfigData.task_condition;
            outEventItemData.eventTaskDesc = eventItemConfigData.task_desc;
            outEventItemData.eventTaskCount = eventItemConfigData.task_count;
            outEventItemData.eventTaskReward = eventItemConfigData.task_reward;
            outEventItemData.eventTaskTitle = eventItemConfigData.task_title;

            // Rewards are '|'-separated "itemId;count" pairs. Example: "1001;5|2002;1" yields 1001
            // x5 and 2002 x1. Empty entries, "0" entries and entries without ';' are skipped,
            // while a non-numeric id or count makes int.Parse throw.
            string[] rewardstrArr = outEventItemData.eventTaskReward.Split('|');
            for (int i = 0; i < rewardstrArr.Length; i++)
            {
                if (rewardstrArr[i] == "" || rewardstrArr[i] == "0")
                    continue;
                string rewardsingle = rewardstrArr[i];
                string[] rewardIDNum = rewardsingle.Split(';');
                if (rewardIDNum.Length < 2)
                    continue;
                int rewardtid = int.Parse(rewardIDNum[0]);

                int rewardNum = int.Parse(rewardIDNum[1]);
                ItemData item = new ItemData();
                item.m_nItemID = rewardtid;
                item.count = rewardNum;
                item.UpdateItemData();

                outEventItemData.rewardList.Add(item);
            }

            // The last matching progress entry wins; when nothing matches, finishCount and
            // progress stay 0.
            if (progressList != null)
            {
                for (int j = 0; j < progressList.Count; j++)
                {
                    int curItemID = progressList[j].task_id;
                    if (curItemID == outEventItemData.eventTaskID)
                    {
                        outEventItemData.finishCount = progressList[j].finish_count;
                        outEventItemData.progress = progressList[j].progress;

                    }
                }
            }
            outData = outEventItemData;
        }
    }
    public class EventItemPoolManager
    {
        public static Stack<FestivalEventItem> ItemPoolList = new Stack<FestivalEventItem>();// 活动Event对象的pool
        /// <summary>
        /// Returns the most recently returned item with whatever field values it still holds, or a
        /// fresh item when the stack is empty.
        /// </summary>
        public static FestivalEventItem PickItemFromPool()
        {
            FestivalEventItem e = default(FestivalEventItem);

            if (EventItemPoolManager.ItemPoolList.Count != 0)
            {
                return EventItemPoolManager.ItemPoolList.Pop();
            }
            else
            {
                e = new FestivalEventItem();
            }

            return e;
        }

        /// <summary>
        /// Pushes the item without checks, so the same item pushed twice will be handed out twice.
        /// </summary>
        public static void ReturnPool(FestivalEventItem item)
        {
            EventItemPoolManager.ItemPoolList.Push(item);
        }
    }
}
