/*
 * Per-player slot-machine state: activity ID, score and an ordered list of reward slots whose item
 * strings are converted to ItemData by RewardData.GetItemData. UpdateData refills an existing
 * instance and AddData builds a new one, both following the same rule: a null or empty item string
 * yields a slot with null itemData, so slot positions match the server list.
 */
using System.Collections.Generic;

using GameData;

using protocol;

namespace GameModel
{
    public class SlotMachineActivityData
    {
        public int activityId = 0;
        public List<SlotRewardData> slotRewardList = new List<SlotRewardData>();
        public int score;

        /// <summary>
        /// Fills up to three outputs from the first three slots; outputs past the list length stay
        /// null, a null slot also gives null, and slots after the third are ignored.
        /// </summary>
        public void GetSlotRewarItemData(out ItemData data1, out ItemData data2, out ItemData data3)
        {
            ItemData null_data = null;
            data3 = null;
            data2 = null_data = null_data;
            data1 = null_data;
            if (slotRewardList.Count >= 3)
            {
                data1 = slotRewardList[0] == null ? null : slotRewardList[0].itemData;
                data2 = slotRewardList[1] == null ? null : slotRewardList[1].itemData;
                data3 = slotRewardList[2] == null ? null : slotRewardList[2].itemData;
            }
            else if (slotRewardList.Count >= 2)
            {
                data1 = slotRewardList[0] == null ? null : slotRewardList[0].itemData;
                data2 = slotRewardList[1] == null ? null : slotRewardList[1].itemData;
            }
            else if (slotRewardList.Count >= 1)
            {
                data1 = slotRewardList[0] == null ? null : slotRewardList[0].itemData;
            }
        }

        /// <summary>
        /// Nulls each slot's itemData before emptying the list and resets the ID; score keeps its
        /// value.
        /// </summary>
        public void ClearData()
        {
            activityId = 0;
            for (int i = 0; i < slotRewardList.Count; i++)
            {
                SlotRewardData item = slotRewardList[i];
                if (item != null && item.itemData != null)
                {
                    item.itemData = null;
                }
            }
            slotRewardList.Clear();
        }


        public void UpdateData(SlotMachineActivityInfo data)
        {
            // Because of this clear, null input leaves no slots and activity ID 0 while score
            // keeps its previous value.
            ClearData();
            if (data == null || data.info == null)
            {
                return;
            }
            activityId = data.id;
            score = data.score;
            List<SlotRewardInfo> rewardInfo = data.info;
            for (int i = 0; i < rewardInfo.Count; i++)
            {
                SlotRewardData rewardData = new SlotRewardData();
                SlotRewardInfo info = rewardInfo[i];
                if (info == null || string.IsNullOrEmpty(info.item))
                    rewardData.itemData = null;
                else
                {
                    rewardData.itemData = RewardData.GetItemData(info.item);
                }
                slotRewardList.Add(rewardData);
            }
        }


        /// <summary>
        /// Unlike UpdateData, a null info list still keeps the ID and score, and a null inInfo
        /// gives an empty object rather than a null one.
        /// </summary>
        public static void AddData(SlotMachineActivityInfo inInfo, out SlotMachineActivityData outData)
        {
            SlotMachineActivityData data = new SlotMachineActivityData();
            data.ClearData();
            if (inInfo != null)
            {
                data.activityId = inInfo.id;
                data.score = inInfo.score;
                List<SlotRewardInfo> infos = inInfo.info;
                if (infos != null)
                {
                    for (int i = 0; i < infos.Count; i++)
                    {
                        SlotRewardData item = new SlotRewardData();
                        SlotRewardInfo info = infos[i];
                        if (info != null && !string.IsNullOrEmpty(info.item))
                            item.itemData = RewardData.GetItemData(info.item);
                        else
                            item.itemData = null;
                        data.slotRewardList.Add(item);
                    }
                }
            }
            outData = data;
        }
    }

    /// <summary>
    /// One reward slot; itemData is null when the server sent no item for it.
    /// </summary>
    public class SlotRewardData
    {
        public ItemData itemData;
    }
}
