/*
 * One task of a merge-server sub tab: its config, its parsed reward items, and the player's
 * progress on it. AddData copies the config, parses the reward string into ItemData objects, then
 * looks up the matching progress record by task id. bCanGet and curStatus are set later by
 * MergeServerEventAllData.
 */
using System;
using System.Collections.Generic;
using GameData;
using protocol;
using UnityEngine;

namespace GameModel
{
    public class MergeServerEventItem : DataBase
    {
        public bool bCanGet = false;//领取奖励
        public int eventTaskID;
        public int eventTaskPreID;//前置
        public int eventTaskType;
        public string eventTaskConditon;
        public string eventTaskDesc;
        public int eventTaskCount;//领取次数
        public string eventTaskReward;
        public List<ItemData> rewardList = new List<ItemData>();

        public int finishCount = 0;//当前领取次数
        public int progress = 0; //当前进度
        public List<MergeServerActivityTaskInfo> allTaskProgressList;//单个任务的做了几次，用于判断可领取次数
        public int curStatus;//-2已过期 -1已领完 0未达成 1可领取

        public static void AddData(protocol.MergeServerActivityTaskConfig taskConfigData, List<MergeServerActivityTaskInfo> progressList, out MergeServerEventItem outData)
        {
            MergeServerEventItem taskItem = new MergeServerEventItem();
            taskItem.eventTaskID = taskConfigData.task_id;           
            taskItem.eventTaskPreID = taskConfigData.pre_task_id;
            taskItem.eventTaskType = taskConfigData.task_type;
            taskItem.eventTaskConditon = taskConfigData.task_condition;
            taskItem.eventTaskDesc = taskConfigData.task_desc;
            taskItem.eventTaskCount = taskConfigData.task_count;
            taskItem.eventTaskReward = taskConfigData.task_reward;

            // Rewards are '|'-separated entries of the form id;count. Example: "1001;5|0|2002;1"
            // yields two items. Empty entries, "0" entries and entries with fewer than two parts
            // are skipped, and parts after the count are ignored. A non-numeric id or count makes
            // int.Parse throw.
            string[] reward = taskItem.eventTaskReward.Split(new char[] { '|' });
            for (int i = 0; i < reward.Length; i++)
            {
                if (reward[i] == "" || reward[i] == "0")//战勋类的活动奖励表配置0
                {
                    continue;
                }

                string[] rewardInfo = reward[i].Split(new char[] { ';' });
                if (rewardInfo.Length < 2)
                    continue;
                int rewardID = int.Parse(rewardInfo[0]);
                int rewardCount = int.Parse(rewardInfo[1]);
                GameData.ItemData itemData = new GameData.ItemData();
                itemData.m_nItemID = rewardID;
                itemData.count = rewardCount;
                itemData.UpdateItemData(false);
                taskItem.rewardList.Add(itemData);
            }
            if (progressList != null)
            {
                // Scans the whole list. If several records share this task id, the last one wins;
                // with no match, finishCount and progress stay 0.
                for (int i = 0; i < progressList.Count; i++)
                {
                    if (progressList[i].task_id == taskItem.eventTaskID)
                    {
                        taskItem.finishCount = progressList[i].finish_count;
                        taskItem.progress = progressList[i].progress;
                    }
                }
            }
            outData = taskItem;
        }

    }
}
