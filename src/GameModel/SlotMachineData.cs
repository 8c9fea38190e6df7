/*
 * Client model for slot-machine activities and their rankings. UpdateData rebuilds one
 * SingleSlotMachineData for each non-null config, attaching the player state whose ID matches, and
 * UpdateDrawData refreshes that state after a draw. The first entry acts as the main activity: the
 * opening check, the red-dot notice, end detection and the remaining-time text all read it. Local
 * and cross-server rankings are kept as separate lists, each replaced wholesale by its own update
 * method, with the player's own rank stored alongside.
 */
using System;
using System.Collections.Generic;

using GameData;
using JalreRia;
using UnityEngine;

using protocol;

namespace GameModel
{
    /// <summary>
    /// One ranking row copied from a server SlotMachineRankItem; the update methods leave star and
    /// breakThrough unset.
    /// </summary>
    public class SlotMachineRankItemData
    {
        public string nickName;
        public Int64 player_id;
        public int entityId;
        public int star;
        public int breakThrough;
        public int rank;
        public int score;

        public int serverId;
    }

    // 老虎机数据
    public class SlotMachineData : ModelData
    {
        public bool bShowDrawUseItemToggle = false;
        public bool bShowDrawBuyYBToggle = false;
        public bool bShowChangeItemToggle = false;
        /// <summary>
        /// Set from show_rule_viewed by UpdateData; Clear does not reset it.
        /// </summary>
        public int bFirstShowPanel = 0;


        private List<SingleSlotMachineData> m_slotMachineAllData;

        // rankdata
        private List<SlotMachineRankItemData> m_rank_list;
        private List<SlotMachineRankItemData> m_kua_rank_list;

        /// <summary>
        /// Own ranks are only written when a non-empty list arrives, so an empty update keeps the
        /// previous value.
        /// </summary>
        public int m_iRank_me;
        public int m_iKuaRank_me;

        public List<SlotMachineRankItemData> RankList
        {
            get { return m_rank_list; }
        }

        public List<SlotMachineRankItemData> Kua_RankList
        {
            get { return m_kua_rank_list; }
        }

        /// <summary>
        /// Resets the toggles and empties every list; bFirstShowPanel and both own-rank values keep
        /// what they held.
        /// </summary>
        public override void Clear()
        {
            bShowDrawUseItemToggle = false;
            bShowDrawBuyYBToggle = false;
            bShowChangeItemToggle = false;
            m_slotMachineAllData.Clear();
            m_rank_list.Clear();
            m_kua_rank_list.Clear();
        }

        // 主活动
        public SingleSlotMachineData MainSlotMachineData
        {
            // Whatever GetSlotMachineActivityDataByIndex returns, which is the first entry or
            // null.
            get { return GetSlotMachineActivityDataByIndex(0); }
        }

        public SlotMachineData()
        {
            m_slotMachineAllData = new List<SingleSlotMachineData>();

            // rank
            m_rank_list = new List<SlotMachineRankItemData>();
            m_kua_rank_list = new List<SlotMachineRankItemData>();
        }


        public void UpdateData(int show_rule_viewed, List<SlotMachineActivityInfo> activityList, List<SlotMachineActivityConfig> configList)
        {
            // The list is cleared before the config check, so a null or empty config list leaves
            // no activities at all.
            m_slotMachineAllData.Clear();
            bFirstShowPanel = show_rule_viewed;

            // 配置表不存在
            if (configList == null || configList.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < configList.Count; i++)
            {
                SingleSlotMachineData data = new SingleSlotMachineData();
                data.Clear();
                // A null config is skipped after its wrapper was created, so that entry is dropped
                // rather than added empty.
                if (configList[i] == null)
                {
                    continue;
                }
                int id = configList[i].id;
                SlotMachineActivityConfigData configData;
                SlotMachineActivityConfigData.AddData(configList[i], out configData);
                data.UpdateConfigData(configData);
                if (activityList != null)
                {
                    for (int j = 0; j < activityList.Count; j++)
                    {
                        if (activityList[j] == null)
                        {
                            continue;
                        }
                        // If several infos share the ID, the last match wins because each one
                        // replaces the attached state.
                        if (id == activityList[j].id)
                        {
                            SlotMachineActivityData activityData;
                            SlotMachineActivityData.AddData(activityList[j], out activityData);
                            data.UpdateActivityData(activityData);
                        }
                    }
                }
                // Entries follow configList order, which makes the first non-null config the main
                // activity.
                m_slotMachineAllData.Add(data);
            }
        }

        // 抽奖成功后返回数据更新
        public void UpdateDrawData(SlotMachineActivityInfo info)
        {
            if (info == null)
            {
                return;
            }
            // An info whose ID matches no configured activity is ignored.
            SingleSlotMachineData data = GetSlotMachineActivityDataById(info.id);
            if (data != null)
            {
                data.UpdateActivityData(info);
            }
        }

        /// <summary>
        /// Rows are copied in server order and null rows are skipped, so a row's list position may
        /// differ from its rank field.
        /// </summary>
        public void UpdateRankData(List<SlotMachineRankItem> rankList, int rankMe)
        {
            m_rank_list.Clear();
            if (rankList == null || rankList.Count <= 0)
            {
                return;
            }
            m_iRank_me = rankMe;
            for (int i = 0; i < rankList.Count; i++)
            {
                if (rankList[i] != null)
                {
                    SlotMachineRankItemData item = new SlotMachineRankItemData();
                    item.nickName = rankList[i].nickname;
                    item.player_id = rankList[i].player_id;
                    item.rank = rankList[i].rank;
                    item.score = rankList[i].score;
                    item.entityId = rankList[i].cur_entity;
                    item.serverId = rankList[i].server_id;
                    m_rank_list.Add(item);
                }
            }
        }

        /// <summary>
        /// Same as UpdateRankData, but for the cross-server list and the player's cross-server
        /// rank.
        /// </summary>
        public void UpdateKuaRankData(List<SlotMachineRankItem> rankList, int rankMe)
        {
            m_kua_rank_list.Clear();
            if (rankList == null || rankList.Count <= 0)
            {
                return;
            }
            m_iKuaRank_me = rankMe;
            for (int i = 0; i < rankList.Count; i++)
            {
                if (rankList[i] != null)
                {
                    SlotMachineRankItemData item = new SlotMachineRankItemData();
                    item.nickName = rankList[i].nickname;
                    item.player_id = rankList[i].player_id;
                    item.rank = rankList[i].rank;
                    item.score = rankList[i].score;
                    item.entityId = rankList[i].cur_entity;
                    item.serverId = rankList[i].server_id;
                    m_kua_rank_list.Add(item);
                }
            }
        }

        // 获取主活动
        public SingleSlotMachineData GetSlotMachineActivityDataByIndex(int index)
        {
            // Returns the first entry, or null when the list is empty or that entry is null.
            if (m_slotMachineAllData == null)
                return null;

            if (m_slotMachineAllData.Count > 0)
            {
                if (m_slotMachineAllData[0] != null)
                    return m_slotMachineAllData[0];
            }
            return null;
        }

        public SingleSlotMachineData GetSlotMachineActivityDataById(int id)
        {
            if (m_slotMachineAllData == null)
                return null;

            // Linear search by m_iActivityId; the first entry with the ID is returned.
            foreach (SingleSlotMachineData data in m_slotMachineAllData)
            {
                if (data.m_iActivityId == id)
                    return data;
            }
            return null;
        }

        /// <summary>
        /// False with no main activity; an ID of 0 or less optionally shows a not-found prompt.
        /// Otherwise the config's own check decides, using the same prompt flag.
        /// </summary>
        public bool CanOpenSlotMachine(bool showResNotice = true)
        {
            int actvityID = 0;
            if (MainSlotMachineData == null)
                return false;
            actvityID = MainSlotMachineData.m_iActivityId;

            if (actvityID <= 0)
            {
                if (showResNotice)
                    Global.Messenger.Broadcast<string, object>(DgMsgID.MSG_DG_ADD_PROMPT_INFO, "UGUI_Prompt_TipsCtrl", PromptData.GetPrompt("SlotMachineNotFind"));
                return false;
            }

            // 老虎机活动时间 ， 玩家等级
            SlotMachineOpenState openState;
            double resSecond = 0.0f;
            MainSlotMachineData.ConfigData.GetActivityOpenState(out openState, out resSecond);
            if (!MainSlotMachineData.ConfigData.CheckCanOpenActivity(showResNotice))
                return false;
            return true;
        }


        // 活动结束红点消失
        public bool CheckRedNotice()
        {
            if (MainSlotMachineData == null)
                return false;

            if (IsAcivityEnd())
                return false;

            int resId = playerData.GetPlayerAttrInt(PlayerAttrID.ePAI_PlayerGold);
            if (resId > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the SMOS_ActivityEnd state counts as ended; a missing main activity counts as not
        /// ended.
        /// </summary>
        public bool IsAcivityEnd()
        {
            if (MainSlotMachineData == null)
                return false;
            SlotMachineOpenState state;
            double time = 0.0f;
            MainSlotMachineData.ConfigData.GetActivityOpenState(out state, out time);
            if (state == SlotMachineOpenState.SMOS_ActivityEnd)
                return true;
            return false;
        }
        
        
        /// <summary>
        /// Needs a main activity with a config. Before the start it returns the not-open prompt,
        /// before the end the remaining time followed by the end prompt, and afterwards the ended
        /// prompt.
        /// </summary>
        public string GetActivityRestTime()
        {
            long curTime = TimeUtil.TimeStamp;
            DateTime start_date = MainSlotMachineData.ConfigData.start_DateTime;
            DateTime end_date = MainSlotMachineData.ConfigData.end_DateTime;
            long stamp_start;
            long stamp_end;
            bool bPause = false;

            stamp_start = TimeUtil.GetTimeStamp(start_date);
            stamp_end = TimeUtil.GetTimeStamp(end_date);

            if (curTime < stamp_start)
            {
                return PromptData.GetPrompt("SericeActivityNotOpen");
            }

            if (curTime < stamp_end)
            {
                return TimeUtil.GetActivityRestTime(MainSlotMachineData.ConfigData.start_time, MainSlotMachineData.ConfigData.end_time, eTimeShowType.SHOW_ALL) + PromptData.GetPrompt("SericeActivityEnd");
            }
            
            return PromptData.GetPrompt("ActivityEnd");
        }

        /// <summary>
        /// Read through ModelLayer.Instance on every access.
        /// </summary>
        private PlayerModel playerData
        {
            get { return ModelLayer.Instance.playerModel; }
        }
    }
}
