/*
 * Data holders for a day-based activity screen: each day holds its tabs, and each tab holds its
 * tasks with progress, claim state and resolved rewards. Only the tab class has logic, which pulls
 * its first reward and a discount out of its tasks.
 */
using System;
using System.Collections.Generic;
using GameData;

namespace GameModel
{
    public class PlayerActivity
    {
        public int mDayID;
        public int mTaskID;
        public int mPreTaskID;
        public int mTaskType;
        public string mTaskCondition;
        public string mTaskDesc;
        public int mTaskCount;
        public string mTaskReward;
        public int finishCount = 0;
        public int progress = 0;
        public ReceiveType curType = ReceiveType.cantReceive;
        public List<ItemData> mRealRewardList = new List<ItemData>();
        public string mTaskTitle;
        public bool bCanGetReward = false;//可领取奖励状态
        public bool bTimeEnd = false;//时间是否结束
    }

    public class OneOfaDaysActivity
    {
        public int mDayID;
        public string mDayName;
        public int mSubTabID;
        public string mSubTabName;
        public int mSubTabType;
        public string mSubTabRealName;
        public string mTabRealName;
        public List<PlayerActivity> SpecificActivityList = new List<PlayerActivity>();
        public bool bActivityCanGetAnyReward;

        /// <summary>
        /// Returns the first reward of the first activity with a non-empty reward list, skipping
        /// null activities and null lists. It returns null if no activity has any reward.
        /// </summary>
        public ItemData GetFirstReward()
        {

            for (int curListIndex = 0; SpecificActivityList != null && curListIndex < SpecificActivityList.Count; curListIndex++)
            {
                PlayerActivity curActivityData = SpecificActivityList[curListIndex];
                if (curActivityData == null || curActivityData.mRealRewardList == null) continue;

                if (curActivityData.mRealRewardList.Count > 0)
                {
                    return curActivityData.mRealRewardList[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the fourth '|'-separated field of the first activity's mTaskDesc: "a|b|c|80" gives
        /// 80. With fewer than four fields or no activities the result is 0, and a non-numeric
        /// field makes Int32.Parse throw.
        /// </summary>
        public int GetDiscount()
        {
            int discount = 0;
            if (SpecificActivityList != null
                && SpecificActivityList.Count > 0)
            {
                string[] params0 = SpecificActivityList[0].mTaskDesc.Split('|');
                if (params0.Length >= 4)
                {
                    discount = System.Int32.Parse(params0[3]);
                }
            }
            return discount;
        }
    } 

    public class OneDayAllData
    {
        public int mDayID;
        public string mDayName;
        public List<OneOfaDaysActivity> curActivityList = new List<OneOfaDaysActivity>();
        public bool bDayCanGetAnyReward;
    }
}
