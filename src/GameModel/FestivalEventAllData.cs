/*
 * Holds festival event data keyed by festival ID and decides which festival rewards are claimable.
 * UpdateAllData rebuilds the dictionary from the config and progress lists, then runs
 * CheckAllFestivalCanGetReward. That check walks each festival's events and dispatches on the
 * event item type to the task, ticket-exchange or store-exchange check. Those checks write
 * bCanGetReward, bCanGetOneReward, bCanGet and curStatus onto the stored objects, and the task
 * check also re-sorts each event's item list, so the getters return objects reflecting the last
 * check. Exchange checks read owned item counts from the bag model.
 */
using System;
using System.Collections.Generic;
using GameData;
using Sanguo.Core.Json;
using protocol;
using Tableconfig;
using Tableload;

namespace GameModel
{
    /// <summary>
    /// Overrides Clear from ModelData. The dictionary is owned here and exposed by reference
    /// through the getters.
    /// </summary>
    public class FestivalEventAllData : ModelData
    {
        /// <summary>
        /// Set to false when an update arrives with no festival config.
        /// </summary>
        public bool bFirstShowFestival = true;
        private Dictionary<int, FestivalEventTypeData>  DictFestivalTypeEventAllData = null;    //节日活动所有数据

        #region 初始化，刷新，检验方法
        public FestivalEventAllData()
        {
            DictFestivalTypeEventAllData = new Dictionary<int, FestivalEventTypeData>();
        }

        /// <summary>
        /// Empties the festival data, then runs the base clear; bFirstShowFestival is not reset
        /// here.
        /// </summary>
        public override void Clear()
        {
            DictFestivalTypeEventAllData.Clear();
            base.Clear();
        }

        /// <summary>
        /// configList decides which festivals exist; progressList is passed whole to AddData for
        /// each config.
        /// </summary>
        public void UpdateAllData(List<FestivalActivityConfig> configList, List<FestivalActivityInfo> progressList)
        {
            // Previous data is dropped first, so an empty config leaves the dictionary empty.
            DictFestivalTypeEventAllData.Clear();
            if (configList == null || configList.Count <= 0)
            {
                this.bFirstShowFestival = false;
                return;
            }
            for (int i = 0; i < configList.Count; i++)
            {
                int eventInfoID = configList[i].id;
                FestivalEventTypeData data = new FestivalEventTypeData();
                // AddData fills data through its out parameter, replacing the instance created on
                // the line above.
                FestivalEventTypeData.AddData(configList[i], progressList, out data);
                if (data != null)//做冗余测试
                {
                    // Dictionary.Add throws ArgumentException if two configs share the same id.
                    DictFestivalTypeEventAllData.Add(eventInfoID, data);
                }
            }
            // The return value is ignored; the call sets the claim flags and sort order on the new
            // data.
            CheckAllFestivalCanGetReward();
        }

        public bool CheckFestivalCanGetReward()
        {
            bool bCanGetReward = false;
            return bCanGetReward;
        }

        #endregion


        #region 称谓，描述，活动各类数据接口
        /// <summary>
        /// Recomputes the flags for that one festival rather than reading a cached result; an
        /// unknown ID gives false.
        /// </summary>
        public bool HasNotice(int actID)
        {
            FestivalEventTypeData data = GetFestivalTypeEventData(actID);
            if (data == null)
                return false;
            return CheckOneFestivalCanGetReward(data);
        }

        public string GetDescription(int actID)
        {
            FestivalEventTypeData data = GetFestivalTypeEventData(actID);
            if (data == null)
                return "";
            // An unknown festival gives an empty string.
            return data.ToggleShowTime2;
        }

        /// <summary>
        /// 获取节日总数据节点
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, FestivalEventTypeData> GetAllFestivalTypeEventData()
        {
            // The dictionary is created in the constructor, so this returns it, possibly empty,
            // rather than null.
            if (DictFestivalTypeEventAllData != null)
            {
                return DictFestivalTypeEventAllData;
            }
            return null;
        }

        /// <summary>
        /// 获取节日分类节点数据，不同外观是不一样的
        /// </summary>
        /// <returns></returns>
        public FestivalEventTypeData GetFestivalTypeEventData(int festivalID)
        {
            if (DictFestivalTypeEventAllData != null)
            {
                // A missing key and a null entry both give null.
                if (DictFestivalTypeEventAllData.ContainsKey(festivalID))
                {
                    FestivalEventTypeData eventData = DictFestivalTypeEventAllData[festivalID];
                    if (eventData != null)
                    {
                        return eventData;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取节日单个节点活动数据
        /// </summary>
        /// <returns></returns>
        public FestivalEventData GetOneFestivalTypeEventData(int festivalID, int eventID)
        {
            if (DictFestivalTypeEventAllData != null)
            {
                if (DictFestivalTypeEventAllData.ContainsKey(festivalID))
                {
                    FestivalEventTypeData levelTypeData = DictFestivalTypeEventAllData[festivalID];
                    Dictionary<int, FestivalEventData> levelDataDic = levelTypeData.DictFestivalEventAllData;
                    FestivalEventData data = null;
                    // TryGetValue leaves data null when the event ID is absent.
                    levelDataDic.TryGetValue(eventID, out data);
                    return data;
                }
            }
            return null;
        }
        #endregion


        #region 检查各种活动是否可领取

        /// <summary>
        /// 检查节日活动数据是否有一样能领
        /// </summary>
        /// <returns></returns>
        public bool CheckAllFestivalCanGetReward()
        {
            bool bCanGetReward = false;
            if (DictFestivalTypeEventAllData != null && DictFestivalTypeEventAllData.Count != 0)
            {
                // Every festival is checked without an early exit so that each one's flags are
                // refreshed.
                foreach (KeyValuePair<int, FestivalEventTypeData> item in DictFestivalTypeEventAllData)
                {
                    int pk_ID = item.Key;
                    FestivalEventTypeData festivalData = item.Value;
                    bool bTempCanGetReward = CheckOneFestivalCanGetReward(festivalData);
                    if (bTempCanGetReward)
                        bCanGetReward = true;
                }
            }
            return bCanGetReward;
        }

        /// <summary>
        /// 检查其中对应节日是否有一个可以领取
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool CheckOneFestivalCanGetReward(FestivalEventTypeData data)
        {
            Dictionary<int, FestivalEventData> levelDataDic = data.DictFestivalEventAllData;
            // Reset first so that a festival with no events, or one in pre-show time, reports
            // false.
            data.bCanGetReward = false;
            bool bTaskTimeEnd = data.bTaskTimeEnd;
            if (levelDataDic != null && levelDataDic.Count != 0)
            {
                // During pre-show time nothing is claimable and the item flags are left as they
                // were.
                if (data.ActIsInPreShowTime())
                {
                    return data.bCanGetReward;
                }
                foreach (KeyValuePair<int, FestivalEventData> item in levelDataDic)
                {
                    int pk_ID = item.Key;
                    FestivalEventData eventData = item.Value;
                    int eventItemType = eventData.eventItemType;
                    bool bTempCanReward = false;
                    // Type 1 is tasks, 3 is ticket exchange and 4 is discount store exchange. Type
                    // 2 and any other type leave bTempCanReward false.
                    switch (eventItemType)
                    {
                        case 1:
                            bTempCanReward = CheckTaskFestivalEvent(eventData, bTaskTimeEnd);
                            break;
                        case 2:
                            //直接充值
                            break;
                        case 3:
                            bTempCanReward = CheckExchangeTickets(eventData);
                            break;
                        case 4:
                            bTempCanReward = CheckExchangeStore(eventData);
                            break;
                    }
                    if (bTempCanReward)
                        data.bCanGetReward = true;
                }
            }
            return data.bCanGetReward;
        }
        #region 检查各类型节日含有数据的子任务每类节日不尽相同，做了个类似工厂模式的检查方法
        /// <summary>
        /// 检查单任务节日活动
        /// </summary>
        /// <param name="data"></param>
        private bool CheckTaskFestivalEvent(FestivalEventData data, bool bTaskTimeEnd)
        {
            List<FestivalEventItem> eventItemList = data.FestivalEventItemList;
            // curStatus encodes item state for sorting: 1 claimable, 0 in progress, -1 fully
            // claimed, -2 ended or missed.
            data.bCanGetOneReward = false;
            for (int i = 0; i < eventItemList.Count; i++)
            {
                int eventTaskType = eventItemList[i].eventTaskType;
                int taskCount = eventItemList[i].eventTaskCount;
                int finishCount = eventItemList[i].finishCount;
                int progress = eventItemList[i].progress;
                string taskCondition = eventItemList[i].eventTaskCondition;
                // Fully claimed items skip the type rules.
                if (finishCount >= taskCount)
                {
                    eventItemList[i].bCanGet = false;
                    eventItemList[i].curStatus = -1;
                    continue;
                }
                switch (eventTaskType)
                {
                    case 1:
                        // A non-numeric condition leaves point at 0 through TryParse.
                        int point = 0;
                        int.TryParse(taskCondition, out point);
                        int currDay = 0;
                        // Current server day number, parsed the same way; 0 if parsing fails.
                        int.TryParse(TimeUtil.GetServerNowDayString(), out currDay);
                        if (bTaskTimeEnd)//判断当前时间服务器是第几天，与ID天数比，相等本次活动期间才可领取，超过或小于已过期，数据是从0开始的
                        {
                            eventItemList[i].bCanGet = false;
                            eventItemList[i].curStatus = -2;
                        }
                        else if (progress == 1)
                        {
                            data.bCanGetOneReward = true;
                            eventItemList[i].bCanGet = true;
                            eventItemList[i].curStatus = 1;
                        }
                        else if (currDay < point)//为可领取任务时没领取
                        {
                            eventItemList[i].bCanGet = false;
                            eventItemList[i].curStatus = 0;
                        }
                        else//为不可领取任务时没领取
                        {
                            eventItemList[i].bCanGet = false;
                            eventItemList[i].curStatus = -2;
                        }
                        break;
                    case 3:
                    case 6:
                    case 7:
                    case 8:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 19:
                    case 20:
                        if (bTaskTimeEnd)//判断当前时间服务器是第几天，与ID天数比，相等本次活动期间才可领取，超过或小于已过期，数据是从0开始的
                        {
                            eventItemList[i].bCanGet = false;
                            eventItemList[i].curStatus = -2;
                        }
                        else if (progress >= int.Parse(taskCondition))
                        {
                            data.bCanGetOneReward = true;
                            eventItemList[i].bCanGet = true;
                            eventItemList[i].curStatus = 1;
                        }
                        else//为可领取任务时没领取
                        {
                            eventItemList[i].bCanGet = false;
                            eventItemList[i].curStatus = 0;
                        }
                        break;
                    case 2:
                        // Unlike the other types, repeat claims are checked before the end flag,
                        // so earned multiples stay claimable after the festival ends. Progress 30,
                        // condition 10 and finishCount 2 give cnt 3, leaving one claim.
                        int cnt = progress / int.Parse(taskCondition);
                        if (cnt > finishCount)
                        {
                            data.bCanGetOneReward = true;
                            eventItemList[i].bCanGet = true;
                            eventItemList[i].curStatus = 1;
                        }
                        else
                        {
                            if (bTaskTimeEnd)//判断当前时间服务器是第几天，与ID天数比，相等本次活动期间才可领取，超过或小于已过期，数据是从0开始的
                            {
                                eventItemList[i].bCanGet = false;
                                eventItemList[i].curStatus = -2;
                            }
                            else//为可领取任务时没领取
                            {
                                eventItemList[i].bCanGet = false;
                                eventItemList[i].curStatus = 0;
                            }
                        }
                        break;
                    case 4:
                    case 5:
                        // Only the second ';' part is the threshold; for example, "1;4" needs
                        // progress 4.
                        string[] subFestival = taskCondition.Split(';');
                        string desc = "";
                        if (subFestival.Length >= 2)
                        {
                            desc = subFestival[1];
                        }
                        if (bTaskTimeEnd)//判断当前时间服务器是第几天，与ID天数比，相等本次活动期间才可领取，超过或小于已过期，数据是从0开始的
                        {
                            eventItemList[i].bCanGet = false;
                            eventItemList[i].curStatus = -2;
                        }
                        else if(progress >= int.Parse(desc) )
                        {
                            data.bCanGetOneReward = true;
                            eventItemList[i].bCanGet = true;
                            eventItemList[i].curStatus = 1;
                        }
                        else//为可领取任务时没领取
                        {
                            eventItemList[i].bCanGet = false;
                            eventItemList[i].curStatus = 0;
                        }
                        break;
                }
            }
            // List.Sort works in place, so this assigns back the same list, now ordered.
            data.FestivalEventItemList = SorNormalRewardList(data);//排序
            return data.bCanGetOneReward;
        }
        /// <summary>
        /// 把可以领取的同标题按标别排序先后
        /// </summary>
        /// <param name="eventData"></param>
        private List<FestivalEventItem> SorNormalRewardList(FestivalEventData eventData)
        {
            List<FestivalEventItem> _eventItemList = eventData.FestivalEventItemList; 
            _eventItemList.Sort(delegate (FestivalEventItem s1, FestivalEventItem s2)
            {
                // Higher curStatus comes first (1, 0, -1, -2), then smaller eventTaskID. For
                // example, two claimable items with IDs 12 and 7 are ordered 7, 12.
                if (s1.curStatus > s2.curStatus)
                {
                    return -1;
                }
                else if (s1.curStatus < s2.curStatus)
                {
                    return 1;
                }
                else if (s1.eventTaskID < s2.eventTaskID)//id越大表示后开启的新任务，id越小的表示基础任务
                {
                    return -1;
                }
                else if (s1.eventTaskID > s2.eventTaskID)
                {
                    return 1;
                }
                return 0;
            });

            return _eventItemList;
        }

        /// <summary>
        /// 检查兑换
        /// </summary>
        /// <param name="data"></param>
        private bool CheckExchangeTickets(FestivalEventData data)
        {
            List<FestivalEventItem> eventItemList = data.FestivalEventItemList;
            // Reused for each item and cleared before that item's condition is parsed.
            List<ItemData> lackItemList = new List<ItemData>();
            data.bCanGetOneReward = false;
            for (int i = 0; i < eventItemList.Count; i++)
            {
                int eventTaskType = eventItemList[i].eventTaskType;
                int taskCount = eventItemList[i].eventTaskCount;
                int finishCount = eventItemList[i].finishCount;
                int progress = eventItemList[i].progress;
                string taskCondition = eventItemList[i].eventTaskCondition;
                // Only type-10 items are considered; other items keep their previous bCanGet.
                if (eventTaskType == 10)
                {
                    if (finishCount >= taskCount)//可能已全部兑换完
                    {
                        eventItemList[i].bCanGet = false;
                        continue;
                    }
                    // The condition is itemID;count pairs joined by '|'. Empty and "0" segments
                    // are skipped, as are segments without a ';'.
                    string[] taskArr = taskCondition.Split('|');
                    lackItemList.Clear();
                    for (int j = 0; j < taskArr.Length; j++)
                    {
                        if (taskArr[j] == "" || taskArr[j]== "0")
                        {
                            continue;
                        }
                        string[] subtaskArr = taskArr[j].Split(';');
                        if (subtaskArr.Length >= 2)
                        {
                            int type = int.Parse(subtaskArr[0]);
                            int value = int.Parse(subtaskArr[1]);
                            ItemData data1 = new ItemData();
                            data1.m_nItemID = type;
                            data1.count = value;
                            data1.UpdateItemData();
                            lackItemList.Add(data1);
                        }
                    }
                    // Starts true, so a condition with no usable segment counts as exchangeable;
                    // any single shortfall makes it false.
                    bool bIfCanExchange = true;
                    for (int k = 0; k < lackItemList.Count; k++)
                    {
                        int itemID = lackItemList[k].m_nItemID;
                        long consumeCnt = lackItemList[k].count;
                        // The owned amount comes from the bag; for example, needing 5 of an item
                        // while holding 4 stops the check.
                        long ownCnt = bagModelData.GetItemCountItemId(itemID);
                        if (ownCnt < consumeCnt)
                        {
                            bIfCanExchange = false;
                            break;
                        }
                    }
                    if (bIfCanExchange)
                    {
                        data.bCanGetOneReward = true;
                        eventItemList[i].bCanGet = true;
                    }
                    else
                    {
                        eventItemList[i].bCanGet = false;
                    }
                }
            }
            return data.bCanGetOneReward;
        }
        /// <summary>
        /// 检查折扣兑换点券活动
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private bool CheckExchangeStore(FestivalEventData data)
        {
            List<FestivalEventItem> eventItemList = data.FestivalEventItemList;
            data.bCanGetOneReward = false;
            for (int i = 0; i < eventItemList.Count; i++)
            {
                int eventTaskType = eventItemList[i].eventTaskType;
                int taskCount = eventItemList[i].eventTaskCount;
                int finishCount = eventItemList[i].finishCount;
                int progress = eventItemList[i].progress;
                string taskCondition = eventItemList[i].eventTaskCondition;
                // Only type-9 items are considered; other items keep their previous bCanGet.
                if (eventTaskType == 9)
                {
                    if (finishCount >= taskCount)//可能已全部兑换完
                    {
                        eventItemList[i].bCanGet = false;
                        continue;
                    }
                    bool bIfCanExchange = false;
                    // The condition is itemID;amount, and the item is exchangeable when the bag
                    // holds at least that amount. Fewer than two parts leaves it not exchangeable.
                    string[] taskArr = taskCondition.Split(';');
                    if (taskArr.Length >= 2)
                    {
                        int type = int.Parse(taskArr[0]);
                        int value = int.Parse(taskArr[1]);
                        ItemData data1 = new ItemData();
                        data1.m_nItemID = type;
                        data1.UpdateItemData();
                        long ownCnt = bagModelData.GetItemCountItemId(type);
                        if (ownCnt >= value)
                        {
                            bIfCanExchange = true;
                        }
                    }
                    if (bIfCanExchange)
                    {
                        data.bCanGetOneReward = true;
                        eventItemList[i].bCanGet = true;
                    }
                    else
                    {
                        eventItemList[i].bCanGet = false;
                    }
                }
            }
            return data.bCanGetOneReward;
        }

        /// <summary>
        /// 充值界面分类列表
        /// </summary>
        /// <returns></returns>
        public List<RechargeEventTabInfo> GetRechargeEventTabInfos()
        {
            List<RechargeEventTabInfo> resultArray = new List<RechargeEventTabInfo>();

            if (DictFestivalTypeEventAllData != null)
            {
                // Adds one tab per non-null festival, in dictionary enumeration order, carrying
                // its name, ID and sequence ID.
                foreach (KeyValuePair<int, FestivalEventTypeData> item in DictFestivalTypeEventAllData)
                {
                    FestivalEventTypeData eventData = item.Value;
                    if (eventData != null)
                    {
                        resultArray.Add(new RechargeEventTabInfo(RechargeEventType.Festival, eventData.eventInfoName, eventData.eventInfoID, eventData.eventInfoSeqID));
                    }
                }
            }
            return resultArray;
        }
        #endregion

        #endregion


        #region 工具方法
        /// <summary>
        /// Resolved from ModelLayer on every access rather than cached.
        /// </summary>
        private BagModelData bagModelData
        {
            get
            {
                return ModelLayer.Instance.bagModel;
            }
        }
        #endregion

    }
}
