/*
 * Builds one sub tab of the merge-server activity from its server config. AddData copies the sub
 * tab's id, name, atlas and type, and turns each task config into a MergeServerEventItem. Each
 * item receives the whole progress list so it can find its own record. The claim flag and the task
 * statuses are filled in later by MergeServerEventAllData.
 */
using System.Collections.Generic;
using GameData;
using protocol;
using UnityEngine;

namespace GameModel
{
    /*合服活动数据
     */
    public class MergeServerEventData : DataBase
    {
        public int subEventId;
        public string subEventName;
        public string subEventAtlas;
        public int subEventType;
        private List<MergeServerActivityTaskInfo> mergeServerEventProgressList;

        public bool bCanGetOneReward = false;
        public List<MergeServerEventItem> mergeServerEventItemList = new List<MergeServerEventItem>();

        /// <summary>
        /// Always sets outData to a new instance. Items come out in config order until
        /// MergeServerEventAllData sorts them by status.
        /// </summary>
        public static void AddData(protocol.MergeServerActivitySubTabConfig eventDataConfig, List<MergeServerActivityTaskInfo> progressList, out MergeServerEventData outData)
        {
            MergeServerEventData mergeServerEventData = new MergeServerEventData();
            mergeServerEventData.subEventId = eventDataConfig.sub_tab_id;
            mergeServerEventData.subEventName = eventDataConfig.sub_tab_name;
            mergeServerEventData.subEventAtlas = eventDataConfig.atlas;
            mergeServerEventData.subEventType = eventDataConfig.sub_tab_type;
            List<protocol.MergeServerActivityTaskConfig> taskConfigs = eventDataConfig.tasks;

            mergeServerEventData.mergeServerEventItemList.Clear();

            for (int i = 0; i < taskConfigs.Count; i++)
            {
                int nDay = taskConfigs[i].task_id;
                MergeServerEventItem eventItem = new MergeServerEventItem();
                MergeServerEventItem.AddData(taskConfigs[i], progressList, out eventItem);
                if (eventItem != null)
                {
                    mergeServerEventData.mergeServerEventItemList.Add(eventItem);
                }
            }

            outData = mergeServerEventData;
        } 

        
    }
}
