/*
 * Caches battle pass state for the client: a summary table of passes from an all-info response,
 * plus per-pass player progress and five kinds of per-pass configuration, all keyed by pass id.
 * SetAllInfo rebuilds the summary table and, when the list is non-empty, at once requests details
 * for the season pass. The RPC callback stores the detail response through SetBattlePassInfo. If
 * setUIOpen was called beforehand, the callback then shows either an expired-season tip or the
 * main pass dialog. Two messenger listeners, added in Initialize and removed in Finalized, patch
 * player info and single task states between full refreshes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Framework;
using GameData;
using JalreRia;

namespace GameModel
{
    /// <summary>
    /// Summary of one pass, copied field by field from a protocol.BattlePassConf in SetAllInfo.
    /// </summary>
    public class baseBattlePassInfo
    {
        public int id;
        public string name;
        /// <summary>
        /// Filled from the conf's show_sort_id.
        /// </summary>
        public int sortId;
        /// <summary>
        /// Cast directly from the conf's numeric type, so values with no matching enum member are
        /// kept as raw numbers.
        /// </summary>
        public BattlePassType type;
        public int levelExp;
    }

    public class BattlePassData : ModelData
    {
        // key为id
        private Dictionary<int, baseBattlePassInfo> baseBattlePassDic = new Dictionary<int, baseBattlePassInfo>();
        // key为id
        private Dictionary<int, protocol.BattlePassInfo> BattlePassDic = new Dictionary<int, protocol.BattlePassInfo>();
        // key为id
        private Dictionary<int, protocol.BattlePassActivityConf> BattlePassConfigDic = new Dictionary<int, protocol.BattlePassActivityConf>();
        /// <summary>
        /// These config tables are filled by SetBattlePassInfo under the pass id that was sent in
        /// the request, not under any id carried inside the config itself.
        /// </summary>
        private Dictionary<int, protocol.BattlePassLevelRewardConf> BattlePassLevelRewardConfigDic = new Dictionary<int, protocol.BattlePassLevelRewardConf>();
        private Dictionary<int, protocol.BattlePassShopConf> BattlePassShopConfigDic = new Dictionary<int, protocol.BattlePassShopConf>();
        private Dictionary<int, protocol.BattlePassTaskConf> BattlePassTaskConfigDic = new Dictionary<int, protocol.BattlePassTaskConf>();
        private Dictionary<int, protocol.BattlePassLevelBuyConf> BattlePassLevelBuyConfigDic = new Dictionary<int, protocol.BattlePassLevelBuyConf>();
        private bool bGetSeasonBattlePassInfo = false;

        /// <summary>
        /// Timestamp of the last detail response, set by SetBattlePassInfo and read by
        /// GetBattlePassInfoDailyChange; it stays 0 until the first response arrives.
        /// </summary>
        private long lastDataTime = 0;
        /// <summary>
        /// Set by setUIOpen and cleared by the next successful detail response, so the dialog
        /// branch in the callback runs once per setUIOpen call.
        /// </summary>
        private bool FristOpenBattlePass = false;

        public override bool Initialize()
        {
            // Both handlers are registered with method-group delegates, and Finalized removes the
            // same delegates.
            Global.Messenger.AddListener<protocol.S2CBattlePassInfoNtf>(DgMsgID.UGUI_BattlePassInfoNtf, OnBattlePassInfoNtf);
            Global.Messenger.AddListener<protocol.S2CBattlePassMissionStatusNtf>(DgMsgID.UGUI_BattlePassMissionStatusNtf, OnBattlePassMissionStatusNtf);
            return true;
        }

        public override void Finalized()
        {
            Global.Messenger.RemoveListener<protocol.S2CBattlePassInfoNtf>(DgMsgID.UGUI_BattlePassInfoNtf, OnBattlePassInfoNtf);
            Global.Messenger.RemoveListener<protocol.S2CBattlePassMissionStatusNtf>(DgMsgID.UGUI_BattlePassMissionStatusNtf, OnBattlePassMissionStatusNtf);
            base.Finalized();
        }

        // 获取通行证开启状态
        public bool GetBattlePassOpen()
        {
            // The pass counts as open as soon as SetAllInfo has stored at least one summary; no
            // times or player data are checked.
            if (baseBattlePassDic.Count == 0)
            {
                return false;
            }
            return true;
        }

        // 通行证个人信息的通知
        public void OnBattlePassInfoNtf(protocol.S2CBattlePassInfoNtf ntf)
        {
            // Keyed by the id inside player_info, whereas SetBattlePassInfo keys by the requested
            // pass id.
            if (ntf != null && ntf.player_info != null)
            {
                refreshBattlePassInfo(ntf.player_info.id, ntf.player_info);
            }
        }

        // 任务状态变化的通知
        public void OnBattlePassMissionStatusNtf(protocol.S2CBattlePassMissionStatusNtf ntf)
        {
            if (ntf != null)
            {
                // Only a task already cached under an already cached pass is updated. An unknown
                // pass, a missing task list or no matching mission id drops the notification
                // without adding anything.
                protocol.BattlePassInfo dataInfo = GetBattlePassInfo(ntf.pass_id);
                if (dataInfo != null && dataInfo.tasks != null)
                {
                    for (int i = 0; i < dataInfo.tasks.Count; i++)
                    {
                        if (dataInfo.tasks[i].mission.mission_id == ntf.mission.mission.mission_id)
                        {
                            // Replaces the whole task entry with the notified one and stops at the
                            // first match, so with duplicate mission ids only the first is
                            // updated.
                            dataInfo.tasks[i] = ntf.mission;
                            break;
                        }
                    }
                }
            }
        }

        // 根据ID获取配置信息
        public protocol.BattlePassTaskConf GetBattlePassTaskConf(int battlePassId)
        {
            // This getter and the ones below return null for an id that was never stored, so
            // callers must null-check; none of them request data from the server.
            if (BattlePassTaskConfigDic.ContainsKey(battlePassId))
            {
                return BattlePassTaskConfigDic[battlePassId];
            }
            return null;
        }

        public protocol.BattlePassShopConf GetBattlePassShopConf(int battlePassId)
        {
            if (BattlePassShopConfigDic.ContainsKey(battlePassId))
            {
                return BattlePassShopConfigDic[battlePassId];
            }
            return null;
        }

        public protocol.BattlePassLevelRewardConf GetBattlePassLevelRewardConf(int battlePassId)
        {
            if (BattlePassLevelRewardConfigDic.ContainsKey(battlePassId))
            {
                return BattlePassLevelRewardConfigDic[battlePassId];
            }
            return null;
        }

        public protocol.BattlePassActivityConf GetBattlePassActivityConf(int battlePassId)
        {
            if (BattlePassConfigDic.ContainsKey(battlePassId))
            {
            return BattlePassConfigDic[battlePassId];
            }
            return null;
        }

        public protocol.BattlePassInfo GetBattlePassInfo(int battlePassId)
        {
            if (BattlePassDic.ContainsKey(battlePassId))
            {
                return BattlePassDic[battlePassId];
            }
            return null;
        }

        public baseBattlePassInfo GetBaseBattlePassInfo(int battlePassId)
        {
            if (baseBattlePassDic.ContainsKey(battlePassId))
            {
                return baseBattlePassDic[battlePassId];
            }
            return null;
        }

        public protocol.BattlePassLevelBuyConf GetBattlePassLevelBuyConf(int battlePassId)
        {
            if (BattlePassLevelBuyConfigDic.ContainsKey(battlePassId))
            {
                return BattlePassLevelBuyConfigDic[battlePassId];
            }
            return null;
        }
        /// <summary>
        /// Reports whether the daily reset at hour 3 on the server clock has passed since
        /// lastDataTime. Only day-of-month and hour are compared.
        /// </summary>
        public bool GetBattlePassInfoDailyChange()
        {
            //每日3点刷新
            bool changed = false;
            DateTime lastData = TimeUtil.ConvertIntDateTime(lastDataTime);
            DateTime curDate = TimeUtil.ServerNow;
            // On the same day it is true only if the fetch came before 03:00 and now is 03:00 or
            // later: fetched 02:30, now 03:10 gives true; fetched 04:00, now 23:00 gives false.
            // Any different day number gives true, even 01:00 the next day.
            if (curDate.Day == lastData.Day)
            {
                if ((lastData.Hour < 3) && (curDate.Hour >= 3))
                {
                    changed = true;
                }
            }
            else
            {
                changed = true;
            }
            return changed;
        }

        //获取赛季通行证的ID
        public int GetSeasonBattlePassId()
        {
            // Returns the first Season-type summary in dictionary enumeration order. With none, it
            // returns 0, and getDetailBattlePassInfo then requests pass id 0.
            BattlePassType Battlepass_type = BattlePassType.BattlePassType_Season;
            foreach (KeyValuePair<int, baseBattlePassInfo> kv in baseBattlePassDic)
            {
                if (kv.Value.type == Battlepass_type)
                {
                    return kv.Value.id;
                }
            }
            return 0;
        }

        public void SetAllInfo(protocol.C2SBattlePassAllInfoResponse response)
        {
            if (response != null)
            {
                if (response.confs != null)
                {
                    // The table is cleared only when confs is non-null; a null confs keeps the old
                    // entries. If ids repeat, the first conf is kept.
                    baseBattlePassDic.Clear();
                    foreach (protocol.BattlePassConf conf in response.confs)
                    {
                        baseBattlePassInfo info = new baseBattlePassInfo();
                        info.id = conf.id;
                        info.name = conf.name;
                        info.sortId = conf.show_sort_id;
                        info.levelExp = conf.level_exp;
                        info.type = (BattlePassType)conf.type;

                        if (baseBattlePassDic.ContainsKey(conf.id) == false)
                        {
                            baseBattlePassDic.Add(conf.id, info);
                        }
                    }

                    // A non-null but empty list still clears the table, but it skips the detail
                    // request.
                    if (response.confs.Count > 0)
                    {
                        getDetailBattlePassInfo();
                    }
                }
            }
        }

        /// <summary>
        /// Requests details for the season pass; the reply lands in OnC2SBattlePassInfoResponst.
        /// </summary>
        public void getDetailBattlePassInfo()
        {
            int id = GetSeasonBattlePassId();
            RequestBattlePassDetailInfo(id);
        }
        //刷新camp具体的一个通行证信息
        public void refreshBattlePassInfo(int id, protocol.BattlePassInfo info)
        {
            // Inserts or replaces the stored reference. OnBattlePassMissionStatusNtf and
            // refresBattlePassLevelInfo later change this same object in place.
            if (!BattlePassDic.ContainsKey(id))
            {
                BattlePassDic.Add(id, info);
            }
            else
            {
                BattlePassDic[id] = info;
            }
        }
        /// <summary>
        /// No-op for an unknown id. Otherwise exp and level are overwritten and uid is appended on
        /// every call, so repeated calls with one uid add it again.
        /// </summary>
        public void refresBattlePassLevelInfo(int id, long uid, int exp, int level)
        {
            if (BattlePassDic.ContainsKey(id))
            {
                BattlePassDic[id].exp = exp;
                BattlePassDic[id].level = level;
                BattlePassDic[id].like_player_ids.Add(uid);
            }
        }

        //单个dic刷新
        public void refreshBattlePassTaskConfig(int id, protocol.BattlePassTaskConf config)
        {
            // Inserts or overwrites the task config for one pass without touching the other
            // tables.
            if (!BattlePassTaskConfigDic.ContainsKey(id))
            {
                BattlePassTaskConfigDic.Add(id, config);
            }
            else
            {
                BattlePassTaskConfigDic[id] = config;
            }
        }

        /// <summary>
        /// Stamps lastDataTime first, so the daily-change check measures from this fetch. Each of
        /// the five configs is then inserted or overwritten, null members of the response included.
        /// </summary>
        public void SetBattlePassInfo(int id, protocol.C2SBattlePassInfoResponse response)
        {
            lastDataTime = TimeUtil.TimeStamp;//刷新数据的时间
            refreshBattlePassInfo(id, response.player_info);

            //相关配置不会变化，只是为了方便查找字段
            if (!BattlePassConfigDic.ContainsKey(id))
            {
                BattlePassConfigDic.Add(id, response.activity_conf);
            }
            else
            {
                BattlePassConfigDic[id] = response.activity_conf;
            }

            if (!BattlePassLevelRewardConfigDic.ContainsKey(id))
            {
                BattlePassLevelRewardConfigDic.Add(id, response.level_reward_conf);
            }
            else
            {
                BattlePassLevelRewardConfigDic[id] = response.level_reward_conf;
            }

            if (!BattlePassShopConfigDic.ContainsKey(id))
            {
                BattlePassShopConfigDic.Add(id, response.shop_conf);
            }
            else
            {
                BattlePassShopConfigDic[id] = response.shop_conf;
            }

            if (!BattlePassTaskConfigDic.ContainsKey(id))
            {
                BattlePassTaskConfigDic.Add(id, response.task_conf);
            }
            else
            {
                BattlePassTaskConfigDic[id] = response.task_conf;
            }

            if (!BattlePassLevelBuyConfigDic.ContainsKey(id))
            {
                BattlePassLevelBuyConfigDic.Add(id, response.level_buy_conf);
            }
            else
            {
                BattlePassLevelBuyConfigDic[id] = response.level_buy_conf;
            }
        }

        /// <summary>
        /// RPC callback for RequestBattlePassDetailInfo. An error stub shows its code in the tips
        /// prompt, is logged and stops here. A null response is only logged. Exceptions raised
        /// while casting or storing are caught and logged, so work done before the throw stays
        /// applied.
        /// </summary>
        private void OnC2SBattlePassInfoResponst(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            if (errorStub != null)
            {
                protocol.Error _err = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, object>(DgMsgID.UGUI_UIMSG_SHOW,
                    UINameConst.UGUI_Prompt_TipsCtrl, _err.code);
                LSLog.LogError(_err.code.ToString() + " OnResBattlePassInfo " + _err.info);
                return;
            }
            if (responseStub == null)
            {
                LSLog.LogError("C2SBattlePassInfoResponse responseStub==null");
                return;
            }
            protocol.C2SBattlePassInfoResponse _base_info = null;
            try
            {
                //正常
                _base_info = (protocol.C2SBattlePassInfoResponse)responseStub;
                // The pass id is read back from the original request, because the response is
                // stored under that id.
                protocol.C2SBattlePassInfoRequest _request = (protocol.C2SBattlePassInfoRequest)requestStub;
                SetBattlePassInfo(_request.pass_id, _base_info);
                // The flag is cleared before the checks, so later responses do not reopen the UI.
                // An end_time before the current timestamp shows the OutTime prompt; otherwise the
                // main dialog opens with argument 1.
                if(FristOpenBattlePass == true)
                {
                    FristOpenBattlePass = false;
                    int id = GetSeasonBattlePassId();
                    protocol.BattlePassActivityConf tempConf = GetBattlePassActivityConf(id);
                        if (tempConf.end_time < TimeUtil.TimeStamp)
                        {
                            Global.Messenger.Broadcast<string, object>(DgMsgID.UGUI_UIMSG_SHOW,
                                UINameConst.UGUI_Prompt_TipsCtrl, PromptData.GetPrompt("OutTime"));
                        }
                        else
                        {
                            Global.Messenger.Broadcast<string, object>(DgMsgID.UGUI_UIMSG_SHOWDIALOG,
                                UINameConst.UGUI_battlePass_mainCtrl, new object[] { 1 });
                        }
                    
                }
            }
            catch (Exception e)
            {
                LSLog.LogError(e.Message);
            }
        }
        /// <summary>
        /// Call before RequestBattlePassDetailInfo so that the next response opens the pass UI.
        /// </summary>
        public void setUIOpen()
        {
            FristOpenBattlePass = true;
        }
        /// <summary>
        /// Sends the detail request. The result arrives asynchronously in
        /// OnC2SBattlePassInfoResponst, which fills the per-pass caches.
        /// </summary>
        public void RequestBattlePassDetailInfo(int Id)
        {
            protocol.C2SBattlePassInfoRequest request = new protocol.C2SBattlePassInfoRequest();
            request.pass_id = Id;
            ((protocol.C2SBattlePassService)RpcNet.stubBattlePassS).BattlePassInfo(RpcNet.Instance.SetCallBack(OnC2SBattlePassInfoResponst), request, null); 

        }
    }
}
