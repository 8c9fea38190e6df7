/*
 * Wraps a single slot-machine activity: its config, which also sets m_iActivityId, and the
 * player's state holding the score and the reward slots. Server info refreshes the existing state
 * in place or builds it when none exists yet, and Clear drops both and resets the ID to 0.
 */
using GameData;
using JalreRia;
using UnityEngine;

using protocol;

namespace GameModel
{
    // 单个老虎机活动数据
    public class SingleSlotMachineData : BRIRATORBase
    {
        public int m_iActivityId;


        private SlotMachineActivityData m_activityData;
        private SlotMachineActivityConfigData m_configData;

        public SlotMachineActivityData ActivityData
        {
            get { return m_activityData; }
        }

        public SlotMachineActivityConfigData ConfigData
        {
            get { return m_configData; }
        }

        public void UpdateActivityData(SlotMachineActivityInfo data)
        {
            if (m_activityData != null)
            {
                // Updating in place keeps the same state object for any caller already holding it.
                m_activityData.UpdateData(data);
            }
            else
            {
                SlotMachineActivityData.AddData(data, out m_activityData);
            }
        }

        public void UpdateActivityData(SlotMachineActivityData data)
        {
            m_activityData = data;
        }

        public void UpdateConfigData(SlotMachineActivityConfigData data)
        {
            m_configData = data;
            // The ID comes from the new config, so the config must not be null.
            m_iActivityId = m_configData.id;
        }


        public void Clear()
        {
            m_iActivityId = 0;
            m_activityData = null;
            m_configData = null;
        }

        /// <summary>
        /// True unless state exists and its first three reward slots all hold item data; with fewer
        /// than three slots the missing outputs stay null, so the result is true.
        /// </summary>
        public bool SlotRewardIsNullOrEmpty()
        {
            if (m_activityData != null)
            {
                GameData.ItemData data1;
                GameData.ItemData data2;
                GameData.ItemData data3;
                m_activityData.GetSlotRewarItemData(out data1, out data2, out data3);
                if (data1 != null && data2 != null && data3 != null)
                {
                    return false;
                }
            }
            return true;
        }

    }



}
