/*
 * Fetches the game state a player needs after entering or re-entering the game, and keeps the list
 * of open system ids that the server pushes. A REFRESH_NEW_PLAYER message makes SetAllReqFunc
 * register one request method per GetInfos key, in both a dictionary and a queue. Once the static
 * bSendStar flag is raised from outside, OnUpdate drains the queue at two calls per frame. Each
 * reply handler sets its key's bit in canJump. Every ten seconds SendProtocolEnd calls again any
 * registered key whose bit is still clear, and when all bits are set it broadcasts the end of
 * loading.
 */
using protocol;
using JalreRia;
using Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameModel
{
    /// <summary>
    /// Model object whose Initialize and Finalized add and remove its two Messenger listeners.
    /// Between those calls, something must call OnUpdate regularly, or the request queue and the
    /// resend timer never advance.
    /// </summary>
    public class LoginProtocolData : ModelData
    {
        /// <summary>
        /// Keys of the login requests. Each value from Matrix to GetActivityBaseInfo is both a bit
        /// index in canJump and a key in m_ReqServerDataDic. Count must equal the number of keys
        /// that SetAllReqFunc registers (50, values 0 to 49). SendProtocolStart waits for exactly
        /// that many dictionary entries, and canJump is sized from Count.
        /// </summary>
        enum GetInfos
        {
            Matrix = 0,
            CopyAllInfo,
            NightmareTeamInfo,
            EliteTeamInfo,
            GetGate,
            GetFashion,
            GetJewelry,
            GetFightsoul,
            GetAccessory,
            GetWing,

            /// <summary>
            /// The trailing numbers mark the enum values here: Sign is 10, ProductionEventData is
            /// 20, SlotMachineInfo is 30 and GetPlayerRegion is 40. Inserting a key shifts every
            /// later value, and with it the bit each reply handler sets.
            /// </summary>
            Sign,//10
            OfflinePkData,
            RechargeEventData,
            OpenServerFundData,
            LevelRewardData,
            ActiveDegreeList,
            ResourceKeepData,
            FestivalActivityData,
            PlayPeriodActivityInfo,
            UpgradeExpertInfo,
            ProductionEventData,//20

            VIPWealInfo,
            SecretAreaInfo,
            Invite,
            ShareActivity,
            Share,
            PlatformInfo,
            NoticeNotifyInfo,
            GetTSportsInfo,
            ClientSupportedFrameRate,
            SlotMachineInfo,//30

            HonorInfo,
            AssistanceInfo,
            ReqDemonSpiritInfo,
            GetDirectBuyInfo,
            GetLimitBuyInfo,
            GetDiscountBuyInfo,
            GetMonthCardBuyInfo,
            DailyCostData,
            VipCardData,
            GetPlayerRegion,//40

            GetPlayerOfflineMsg,
            GetAllBagItemData,
            GetDailyThewData,
            GetBattlePass,
            DailyTreasureCopyInfo,
            DailyFaryLandInfo,
            DailyContestCopyInfo,
            GetLuckPackInfo,
            GetActivityBaseInfo,
            /// <summary>
            /// Adding a login key means raising Count and registering the key in SetAllReqFunc
            /// together. If the number of registered keys differs from Count, the size check in
            /// SendProtocolStart never passes and nothing is sent.
            /// </summary>
            Count = 50,

            /// <summary>
            /// These three keys lie past Count, so they have no bit in canJump and are not part of
            /// the login batch. OnResGetMyGuildExerciseSkillInfo checks the bit array length before
            /// calling Set for this reason.
            /// </summary>
            MyGuildInfo = 51,
            MyGuildExerciseSkillInfo = 52,
            GuildCopyAllInfo = 53,
        }

        /// <summary>
        /// Shape of every request method in the batch: no arguments and no result. The reply
        /// arrives later, either through an RPC callback or through the request object's own
        /// callback, and it is tracked through canJump.
        /// </summary>
        public delegate void ReqServerData();
        /// <summary>
        /// Pairs a request method with its GetInfos key. SetSingleReqFunc stores the same value in
        /// the dictionary and in the queue; because this is a struct, each holds its own copy.
        /// </summary>
        public struct ReqServerContext
        {
            public ReqServerData call;
            public int nKey;
        }

        /// <summary>
        /// Process-wide flags shared by every instance. In this class only bFirstReqCopyInfo is
        /// written; it is cleared after the first successful copy-info reply.
        /// </summary>
        public static bool FristLogin = true;
        public static bool bFirstReqTimeReward = true;

        public static bool bFirstReqVipInfo = true;

        public static bool bFirstReqCopyInfo = true;

        public static bool bFirstReqSeasonReward = true;

        /// <summary>
        /// Raised when the send queue runs dry and lowered once IsSendFinish holds. While it is
        /// raised, SendProtocolEnd runs both its resend timer and its completion check.
        /// </summary>
        bool bSendEnd = false;
        /// <summary>
        /// Seconds counted toward the next resend pass, compared with NSECONDS and reset at each
        /// pass. tempTime paces the completion check separately, to roughly once per second.
        /// </summary>
        float curSecond = 0;
        float tempTime = 0;
        const int NTIMES = 2; // 1帧发送2条
        const int NSECONDS = 10;  //超时重发

        /// <summary>
        /// Public static trigger, set outside this class to begin sending. SendProtocolStart clears
        /// it when the queue is empty, so each raise sends the queued batch once.
        /// </summary>
        public static bool  bSendStar = false;
        /// <summary>
        /// One bit per login key, where false means no reply yet. Most reply handlers set their bit
        /// before inspecting the reply, so an error or null reply also counts as answered and is
        /// not resent. SetAllReqFunc clears every bit at the start of a batch.
        /// </summary>
        BitArray canJump = new BitArray((int)GetInfos.Count, false);
        /// <summary>
        /// Maps each login key to its request context. Resends and the finish check use it, and
        /// SendProtocolStart requires it to hold Count entries before draining the queue.
        /// </summary>
        Dictionary<int, ReqServerContext> m_ReqServerDataDic = new Dictionary<int, ReqServerContext>();

        /// <summary>
        /// Initial send order. It is filled in the order of the SetSingleReqFunc calls and consumed
        /// NTIMES entries per OnUpdate; its capacity is preset to Count.
        /// </summary>
        Queue<ReqServerContext> m_queReqServerData = new Queue<ReqServerContext>((int)GetInfos.Count);

        /// <summary>
        /// A single request object serves every secret-area call, and another serves every
        /// mythic-word call, including resends and the words request chained from the secret-area
        /// reply.
        /// </summary>
        private protocol.C2SMythicInfoRequest requestSecretArea = new protocol.C2SMythicInfoRequest();
        private protocol.C2SMythicWordRequest requestWords = new protocol.C2SMythicWordRequest();


        /// <summary>
        /// Both properties look up ModelLayer.Instance on each access instead of caching the model,
        /// so they always reach whichever model instance is current.
        /// </summary>
        private PlayerModel playerData { get { return ModelLayer.Instance.playerModel; } }
        private DirectBuyModel directBuyData { get { return ModelLayer.Instance.directBuyModel; } }

        /// <summary>
        /// 系统返回数据
        /// </summary>
        List<int> systemOpenInfo;

        /// <summary>
        /// Creates the system id list and subscribes two handlers: AddData to the system-id push
        /// and SetAllReqFunc to REFRESH_NEW_PLAYER. Finalized must remove the same pair. Always
        /// returns true.
        /// </summary>
        public override bool Initialize()
        {
            systemOpenInfo = new List<int>();
            //协议更新
            Global.Messenger.AddListener<protocol.S2CSystemOpeIdsnNtf>(DgMsgID.EXTEND_SYSTEM_OPEN_IDS_PUSH, AddData);
            Global.Messenger.AddListener(DgMsgID.REFRESH_NEW_PLAYER, SetAllReqFunc);


            return true;
        }

        /// <summary>
        /// Replaces the stored reference with the caller's list, so later AddData calls clear and
        /// refill that same list object, and the caller sees those changes.
        /// </summary>
        public void UpdateData(List<int> data)
        {
            systemOpenInfo = data;
        }

        /// <summary>
        /// 登录下发系统开启数据
        /// </summary>
        /// <param name="ntf"></param>
        private void AddData(protocol.S2CSystemOpeIdsnNtf ntf)
        {
            // Clears the stored ids before copying, so each push replaces the whole set, and a
            // push with a null or empty system_ids leaves the list empty. Duplicates within a push
            // are skipped, so [3, 5, 3] is stored as [3, 5].
            List<Int32> infos = ntf.system_ids;
            if (systemOpenInfo != null)
                systemOpenInfo.Clear();
            if (infos != null && infos.Count > 0)
            {
                for (int i = 0; i < infos.Count; i++)
                {
                    if (!systemOpenInfo.Contains(infos[i]))
                    {
                        systemOpenInfo.Add(infos[i]);
                    }
                }

            }
        }

        //返回系统开启列表
        public List<Int32> GetSystemOpenID()
        {
            // Returns the stored list itself, not a copy, so editing the result changes this
            // model. An empty list is reported as null, so callers must check for null rather than
            // for Count == 0.
            if (systemOpenInfo != null && systemOpenInfo.Count > 0)
            {
                return systemOpenInfo;
            }
            else
                return null;
        }

        //清除
        public override void Clear()
        {
            // Empties the id list and both request collections but leaves canJump alone. With the
            // dictionary empty, SendProtocolStart stays idle until SetAllReqFunc runs again, and
            // IsSendFinish reports true because no key is registered.
            systemOpenInfo.Clear();
            m_ReqServerDataDic.Clear();
            m_queReqServerData.Clear();
        }

        public override void Finalized()
        {
            // Removes the handlers Initialize added, passing the same method groups to the same
            // message ids so the Messenger can match them.
            Global.Messenger.RemoveListener<protocol.S2CSystemOpeIdsnNtf>(DgMsgID.EXTEND_SYSTEM_OPEN_IDS_PUSH, AddData);
            Global.Messenger.RemoveListener(DgMsgID.REFRESH_NEW_PLAYER, SetAllReqFunc);
        }

        /// <summary>
        /// 发送协议 set up
        /// </summary>
        public void OnUpdate()
        {
            // The start step runs before the end step in the same call, so on the call where the
            // queue empties, SendProtocolEnd already begins counting time. Pacing is per call in
            // one step and by Time.deltaTime in the other, so this is meant to run once per frame.
            SendProtocolStart();
            SendProtocolEnd();
        }

        void SendProtocolStart()
        {
            // Nothing is sent until bSendStar is raised from outside; after the batch is drained
            // it stays false until raised again.
            if (!bSendStar)
                return;

            // Holds sending until SetAllReqFunc has registered every key. The dictionary must hold
            // exactly Count (50) entries; any other size keeps the queue untouched on every call.
            if (m_ReqServerDataDic.Count != (int)GetInfos.Count)
                return;
            // Dequeues at most NTIMES requests per call. With 50 queued and NTIMES = 2, calls 1 to
            // 25 send two requests each, and call 26 finds the queue empty and switches to the end
            // phase.
            for (int i = 0; i < NTIMES; i++)
            {
                // An empty queue ends the start phase. bSendStar drops so this method stops
                // sending, bSendEnd rises so SendProtocolEnd starts timing, and
                // START_SAND_PROTOCOL true plus the loading view are broadcast.
                if (m_queReqServerData.Count == 0)
                {
                    bSendStar = false;
                    bSendEnd = true;
                    LSLog.Log(LSLogTag.ModelData, "协议发送完毕");
                    Global.Messenger.Broadcast(DgMsgID.START_SAND_PROTOCOL, true);
                    Global.Messenger.Broadcast(DgMsgID.OPEN_LOADING_VIEW, "UICircleCtrl");
                    return;
                }
                else
                {
                    ReqServerContext context;
                    context = m_queReqServerData.Dequeue();
                    // Calls the request method directly. It only sends (or for two keys, only
                    // marks its bit) and returns; whether it was answered is learned later through
                    // canJump.
                    context.call();
                }
            }
        }

        void SendProtocolEnd()
        {
            if (!bSendEnd)
                return;

            // Time accumulates only while bSendEnd is set, through every frame of the end phase.
            curSecond += Time.deltaTime;

            // Resend pass every NSECONDS seconds. Every registered key whose bit is still clear
            // has its request method called again. For example, if only Sign (10) and HonorInfo
            // (31) are unanswered after 10 s, just those two requests go out again; answered keys
            // are skipped.
            if (curSecond >= NSECONDS)
            {
                curSecond = 0;
                if (!IsSendFinish())
                {
                    for (int i = 0; i < (int)GetInfos.Count; ++i)
                    {
                        if (!canJump.Get(i) && m_ReqServerDataDic.ContainsKey(i))
                        {
                            // Uses the stored context, so the resend goes through the same method
                            // as the first send, including any extra requests that method makes.
                            m_ReqServerDataDic[i].call();

                            LSLog.Log(LSLogTag.ModelData, "需要补发的协议:" + i.ToString());
                        }
                    }
                }
            }

            // Completion is checked about once a second: tempTime must exceed 1.0 seconds and is
            // then reset, so the 50-index scan does not run every frame.
            tempTime += Time.deltaTime;
            if (tempTime > 1.0f)
            {
                tempTime = 0.0f;
                // Once every registered key is answered, the end phase closes. bSendEnd drops,
                // START_SAND_PROTOCOL is broadcast with false, the loading view is closed and
                // REINIT_UI asks listeners to rebuild their UI.
                if (IsSendFinish())
                {
                    bSendEnd = false;
                    Global.Messenger.Broadcast(DgMsgID.START_SAND_PROTOCOL, false);
                    Global.Messenger.Broadcast(DgMsgID.CLOSE_LOADING_VIEW, "UICircleCtrl");
                    Global.Messenger.Broadcast(DgMsgID.REINIT_UI);
                }
            }
        }

        bool IsSendFinish()
        {
            // Finished means no key is both registered and still unanswered. Keys missing from the
            // dictionary are ignored, so an empty dictionary yields true. The loop scans all Count
            // indices without stopping early.
            bool isFinish = true;
            for (int i = 0; i < (int)GetInfos.Count; ++i)
            {
                if (!canJump.Get(i) && m_ReqServerDataDic.ContainsKey(i))
                {
                    isFinish = false;
                }
            }

            return isFinish;
        }

        /// <summary>
        /// 设置加载协议list
        /// </summary>
        void SetAllReqFunc()
        {
            // Starts a fresh batch: old contexts are dropped, the queue is emptied and every bit
            // is cleared, so each key must be answered again before the end phase can finish.
            m_ReqServerDataDic.Clear();
            m_queReqServerData.Clear();
            canJump.SetAll(false);

            // Resets the running hero model before any request of the new batch is queued.
            ModelLayer.Instance.runningHeroModel.resetData();

            // Queue order follows these calls, not enum order. For example, UpgradeExpertInfo (19)
            // goes out right after Sign (10), and GetPlayerOfflineMsg (41) right after
            // GetAllBagItemData (42). Each key must appear once here for the dictionary to reach
            // Count.
            SetSingleReqFunc((int)GetInfos.Matrix, GetMatrix);
            SetSingleReqFunc((int)GetInfos.CopyAllInfo, GetCopyAllInfo);
            SetSingleReqFunc((int)GetInfos.NightmareTeamInfo, GetNightmareTeamInfo);
            SetSingleReqFunc((int)GetInfos.EliteTeamInfo, GetEliteTeamInfo);
            SetSingleReqFunc((int)GetInfos.GetGate, GetGateItem);
            SetSingleReqFunc((int)GetInfos.GetFashion, GetFashionItem);
            SetSingleReqFunc((int)GetInfos.GetJewelry, GetJewelryItem);
            // GetFightsoulItem, and GetPlayerOfflineMsg further down, send nothing. They only set
            // their own bit, so these keys count as answered as soon as they are dequeued.
            SetSingleReqFunc((int)GetInfos.GetFightsoul, GetFightsoulItem);
            SetSingleReqFunc((int)GetInfos.GetAccessory, GetAccessoryItem);
            SetSingleReqFunc((int)GetInfos.GetWing, GetWingItem);

            SetSingleReqFunc((int)GetInfos.Sign, GetSign);
            SetSingleReqFunc((int)GetInfos.UpgradeExpertInfo, GetUpgradeExpertInfo);
            SetSingleReqFunc((int)GetInfos.OfflinePkData, GetOfflinePkData);
            SetSingleReqFunc((int)GetInfos.RechargeEventData, GetRechargeEventData);
            SetSingleReqFunc((int)GetInfos.OpenServerFundData, GetOpenServerFundData);
            SetSingleReqFunc((int)GetInfos.GetLimitBuyInfo, GetLimitGiftBagData);
            SetSingleReqFunc((int)GetInfos.GetDiscountBuyInfo, GetDiscountGiftBagData);
            SetSingleReqFunc((int)GetInfos.GetMonthCardBuyInfo, GetMonthCardData);
            SetSingleReqFunc((int)GetInfos.DailyCostData, GetDailyCostData);
            SetSingleReqFunc((int)GetInfos.VipCardData, GetVipCardServerData);
            SetSingleReqFunc((int)GetInfos.LevelRewardData, GetLevelRewardData);
            SetSingleReqFunc((int)GetInfos.ActiveDegreeList, GetActiveDegreeList);
            SetSingleReqFunc((int)GetInfos.ResourceKeepData, GetResourceKeepData);
            SetSingleReqFunc((int)GetInfos.FestivalActivityData, GetFestivalActivityData);
            SetSingleReqFunc((int)GetInfos.PlayPeriodActivityInfo, GetPlayPeriodActivityInfo);
            SetSingleReqFunc((int)GetInfos.ProductionEventData, GetProductionActivityData);
            SetSingleReqFunc((int)GetInfos.VIPWealInfo, GetVIPWealInfo);
            SetSingleReqFunc((int)GetInfos.SecretAreaInfo, GetSecretAreaInfo);
            // Invite, ShareActivity, Share, PlatformInfo and NoticeNotifyInfo set their bit from a
            // callback handed to the request object, not from an RPC reply handler in this class.
            SetSingleReqFunc((int)GetInfos.Invite, RequestInvite);
            SetSingleReqFunc((int)GetInfos.ShareActivity, ReqShareActivity);
            SetSingleReqFunc((int)GetInfos.Share, ReqShare);
            SetSingleReqFunc((int)GetInfos.PlatformInfo, ReqPlatformInfo);
            SetSingleReqFunc((int)GetInfos.NoticeNotifyInfo, GetNoticeNotifyInfo);
            SetSingleReqFunc((int)GetInfos.GetTSportsInfo, ReqTSportsInfo);
            SetSingleReqFunc((int)GetInfos.ClientSupportedFrameRate, ReqClientSupportedFrameRate);
            SetSingleReqFunc((int)GetInfos.SlotMachineInfo, GetSlotMachineInfo);
            SetSingleReqFunc((int)GetInfos.HonorInfo, ReqHonorInfo);
            SetSingleReqFunc((int)GetInfos.AssistanceInfo, RequestAssistanceInfo);
            SetSingleReqFunc((int)GetInfos.ReqDemonSpiritInfo, GetDemonSpiritInfo);
            SetSingleReqFunc((int)GetInfos.GetDirectBuyInfo, GetDirectBuyInfos);
            SetSingleReqFunc((int)GetInfos.GetPlayerRegion, GetPlayerRegionInfo);
            SetSingleReqFunc((int)GetInfos.GetAllBagItemData, OnC2SAllBagInfoRequest);
            SetSingleReqFunc((int)GetInfos.GetPlayerOfflineMsg, GetPlayerOfflineMsg);
            SetSingleReqFunc((int)GetInfos.GetDailyThewData, ReqC2SDailyThewActivityInfoRequest);
            SetSingleReqFunc((int)GetInfos.GetBattlePass, ReqC2SBattlePassInfoRequest);
            SetSingleReqFunc((int)GetInfos.DailyTreasureCopyInfo, ReqC2STreasureAllInfoRequest);
            SetSingleReqFunc((int)GetInfos.DailyFaryLandInfo, ReqC2SFairylandAllInfoRequest);
            SetSingleReqFunc((int)GetInfos.DailyContestCopyInfo, ReqC2SContestAllInfoRequest);
            SetSingleReqFunc((int)GetInfos.GetLuckPackInfo, ReqC2SGetLuckPackInfo);
            SetSingleReqFunc((int)GetInfos.GetActivityBaseInfo, ReqC2SGetActivityBaseInfo);
        }

        /// <summary>
        /// Stores the context under its key, replacing any earlier entry, and always enqueues it.
        /// Registering one key twice would leave a single dictionary entry but two queued sends of
        /// that request.
        /// </summary>
        void SetSingleReqFunc(int nKey, ReqServerData callFunc)
        {
            ReqServerContext context;


            context.nKey = nKey;
            context.call = callFunc;

            if (m_ReqServerDataDic.ContainsKey(nKey))
            {
                m_ReqServerDataDic[nKey] = context;
            }
            else
            {
                m_ReqServerDataDic.Add(nKey, context);
            }
            m_queReqServerData.Enqueue(context);
        }

        /// <summary>
        /// Sends an empty copy-info request; OnResCopyInfo handles the reply and also supplies the
        /// elite team data.
        /// </summary>
        void GetCopyAllInfo()
        {
            C2SCopyAllInfoRequest requestData = new C2SCopyAllInfoRequest();
            ((C2SCopyService)RpcNet.stubCopyS).CopyAllInfo(RpcNet.Instance.SetCallBack(OnResCopyInfo, ServerType.Default), requestData, null);
        }


        /// <summary>
        /// Sets the CopyAllInfo bit first, so an error or null reply also counts as done. On
        /// success it broadcasts the copy list, then the elite team, then clears bFirstReqCopyInfo
        /// and broadcasts TRANSFER_LOGIN_DATA_OK. An exception at any step skips the remaining
        /// steps and is only logged.
        /// </summary>
        public void OnResCopyInfo(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.CopyAllInfo, true);
            // An error reply is shown as a tip built from error.code through UGUI_Prompt_TipsCtrl
            // and is logged with error.info. The reply handlers below repeat this pattern, some
            // without the log line.
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnResCopyInfo " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError(" responseStub == null");
            }
            else
            {
                C2SCopyAllInfoResponse response = null;
                try
                {
                    response = (C2SCopyAllInfoResponse)responseStub;
                    Global.Messenger.Broadcast<List<PlayerCopyInfo>>(DgMsgID.SET_COPY_INFO_DATA, response.copyallinfo);
                    Global.Messenger.Broadcast<EliteTeamInfo>(DgMsgID.SET_ELITE_COPY_INFO_DATA, response.elite_team);
                    bFirstReqCopyInfo = false;

                    Global.Messenger.Broadcast(DgMsgID.TRANSFER_LOGIN_DATA_OK);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Sends an empty nightmare-team request through the dynamic service stub.
        /// </summary>
        void GetNightmareTeamInfo()
        {
            C2SNightmareTeamInfoRequest requestData = new C2SNightmareTeamInfoRequest();
            ((C2SDynamicService)RpcNet.stubDynamicS).NightmareTeamInfo(RpcNet.Instance.SetCallBack(OnResNightmareCopyInfo, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the NightmareTeamInfo bit, then forwards response.nightmare_team through
        /// SET_NIGHTMARE_TEAM_INFO_DATA; a failed cast is logged and nothing is broadcast.
        /// </summary>
        public void OnResNightmareCopyInfo(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.NightmareTeamInfo, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnResNightmareCopyInfo " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError(" responseStub == null");
            }
            else
            {
                C2SNightmareTeamInfoResponse response = null;
                try
                {
                    response = (C2SNightmareTeamInfoResponse)responseStub;
                    Global.Messenger.Broadcast<NightmareTeamInfo>(DgMsgID.SET_NIGHTMARE_TEAM_INFO_DATA, response.nightmare_team);

                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Sends an empty elite-team request through the dynamic service stub.
        /// </summary>
        void GetEliteTeamInfo()
        {
            C2SEliteTeamInfoRequest requestData = new C2SEliteTeamInfoRequest();
            ((C2SDynamicService)RpcNet.stubDynamicS).EliteTeamInfo(RpcNet.Instance.SetCallBack(OnResEliteCopyInfo, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the EliteTeamInfo bit and casts the reply, but forwards nothing. Elite team data
        /// reaches listeners from OnResCopyInfo through response.elite_team.
        /// </summary>
        public void OnResEliteCopyInfo(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.EliteTeamInfo, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnResEliteCopyInfo " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError(" responseStub == null");
            }
            else
            {
                C2SEliteTeamInfoResponse response = null;
                try
                {
                    response = (C2SEliteTeamInfoResponse)responseStub;
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Sends an empty gate-info request through the item service stub.
        /// </summary>
        void GetGateItem()
        {
            C2SGetGateInfoRequest requestData = new C2SGetGateInfoRequest();
            ((C2SItemService)RpcNet.stubItemS).GetGateItem(RpcNet.Instance.SetCallBack(OnResGetGateItem, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the GetGate bit, then forwards the whole gate response through PROClCESS_GATE_INFO;
        /// a failed cast is logged.
        /// </summary>
        void OnResGetGateItem(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.GetGate, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " C2SGetGateInfoResponse " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SGetGateInfoResponse responseStub==null");
            }
            else
            {
                C2SGetGateInfoResponse response = null;
                try
                {
                    response = (C2SGetGateInfoResponse)responseStub;
                    Global.Messenger.Broadcast<C2SGetGateInfoResponse>(DgMsgID.PROClCESS_GATE_INFO, response);

                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Not registered as a key of its own: GetMatrix calls it. Its reply never touches canJump,
        /// so it is sent again only when GetMatrix runs again.
        /// </summary>
        void GetPropItem()
        {
            C2SGetPropInfoRequest requestData = new C2SGetPropInfoRequest();
            ((C2SItemService)RpcNet.stubItemS).GetPropItem(RpcNet.Instance.SetCallBack(OnResGetPropItem, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Forwards the prop response, then requests an equipment model refresh and the jewelry
        /// equip set, in that order. There is no try block, so a failed cast is not caught here.
        /// </summary>
        void OnResGetPropItem(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " C2SGetPropInfoResponse " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SGetPropInfoResponse responseStub==null");
            }
            else
            {
                C2SGetPropInfoResponse response = null;
                response = (C2SGetPropInfoResponse)responseStub;
                Global.Messenger.Broadcast<C2SGetPropInfoResponse>(DgMsgID.PROClCESS_PROP_INFO, response);
                Global.Messenger.Broadcast(DgMsgID.REFRESH_EQUIP_MODEL_DATA);
                Global.Messenger.Broadcast(DgMsgID.PROCCESS_JEWERLY_EQUIP_SET_MODEL);
            }
        }

        /// <summary>
        /// No request is sent; the key is marked answered at once, so the batch treats it as done.
        /// </summary>
        void GetFightsoulItem()
        {
            canJump.Set((int)GetInfos.GetFightsoul, true);
        }

        /// <summary>
        /// Sends an empty jewelry-info request through the item service stub.
        /// </summary>
        void GetJewelryItem()
        {
            C2SGetJewelryInfoRequest requestData = new C2SGetJewelryInfoRequest();
            ((C2SItemService)RpcNet.stubItemS).GetJewelryItem(RpcNet.Instance.SetCallBack(OnResGetJewelryItem, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the GetJewelry bit, then forwards the whole jewelry response through
        /// PROCCESS_JEWERLY_ITEM; a failed cast is logged.
        /// </summary>
        void OnResGetJewelryItem(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.GetJewelry, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " C2SGetJewelryInfoResponse " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SGetJewelryInfoResponse responseStub==null");
            }
            else
            {
                C2SGetJewelryInfoResponse response = null;
                try
                {
                    response = (C2SGetJewelryInfoResponse)responseStub;
                    Global.Messenger.Broadcast<C2SGetJewelryInfoResponse>(DgMsgID.PROCCESS_JEWERLY_ITEM, response);

                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Sends an empty fashion-info request through the item service stub.
        /// </summary>
        void GetFashionItem()
        {
            C2SGetFashionInfoRequest requestData = new C2SGetFashionInfoRequest();
            ((C2SItemService)RpcNet.stubItemS).GetFashionItem(RpcNet.Instance.SetCallBack(OnResGetFashionItem, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the GetFashion bit, then forwards the whole fashion response through
        /// PROCCESS_C2SGETFASHION_ITEM; a failed cast is logged.
        /// </summary>
        void OnResGetFashionItem(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.GetFashion, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " C2SGetFashionInfoResponse " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SGetFashionInfoResponse responseStub==null");
            }
            else
            {
                C2SGetFashionInfoResponse response = null;

                try
                {
                    response = (C2SGetFashionInfoResponse)responseStub;
                    Global.Messenger.Broadcast<C2SGetFashionInfoResponse>(DgMsgID.PROCCESS_C2SGETFASHION_ITEM, response);

                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Sends an empty region request through the player service stub.
        /// </summary>
        void GetPlayerRegionInfo()
        {
            C2SRegionRequest requestData = new C2SRegionRequest();
            ((C2SPlayerService)RpcNet.stubPlayerS).Region(RpcNet.Instance.SetCallBack(OnResGetPlayerRegionInfo, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the GetPlayerRegion bit, then writes response.region into the player model's
        /// m_nAccountRegion instead of broadcasting it.
        /// </summary>
        void OnResGetPlayerRegionInfo(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.GetPlayerRegion, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnResGetPlayerRegionInfo " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("OnResGetPlayerRegionInfo responseStub == null");
            }
            else
            {
                C2SRegionResponse response = null;
                try
                {
                    response = (C2SRegionResponse)responseStub;
                    PlayerModel model = ModelLayer.Instance.playerModel;
                    model.m_nAccountRegion = response.region;

                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// No request is sent; the key is marked answered as soon as it is dequeued.
        /// </summary>
        void GetPlayerOfflineMsg()
        {
            canJump.Set((int)GetInfos.GetPlayerOfflineMsg, true);
        }

        /// <summary>
        /// Sends five requests, with ele_id 1 to 5, all to the same handler. The key's bit is set
        /// by whichever reply comes first, so the batch can finish while the other four are still
        /// pending. A resend repeats all five requests.
        /// </summary>
        void GetDemonSpiritInfo()
        {
            C2SDemonGetRequest requestData = new C2SDemonGetRequest();
            requestData.ele_id = 1;
            ((C2SItemService)RpcNet.stubItemS).DemonGet(RpcNet.Instance.SetCallBack(OnResGetDemonSpiritInfo, ServerType.Default), requestData, null);

            C2SDemonGetRequest requestData2 = new C2SDemonGetRequest();
            requestData2.ele_id = 2;
            ((C2SItemService)RpcNet.stubItemS).DemonGet(RpcNet.Instance.SetCallBack(OnResGetDemonSpiritInfo, ServerType.Default), requestData2, null);

            C2SDemonGetRequest requestData3 = new C2SDemonGetRequest();
            requestData3.ele_id = 3;
            ((C2SItemService)RpcNet.stubItemS).DemonGet(RpcNet.Instance.SetCallBack(OnResGetDemonSpiritInfo, ServerType.Default), requestData3, null);

            C2SDemonGetRequest requestData4 = new C2SDemonGetRequest();
            requestData4.ele_id = 4;
            ((C2SItemService)RpcNet.stubItemS).DemonGet(RpcNet.Instance.SetCallBack(OnResGetDemonSpiritInfo, ServerType.Default), requestData4, null);

            C2SDemonGetRequest requestData5 = new C2SDemonGetRequest();
            requestData5.ele_id = 5;
            ((C2SItemService)RpcNet.stubItemS).DemonGet(RpcNet.Instance.SetCallBack(OnResGetDemonSpiritInfo, ServerType.Default), requestData5, null);
        }

        /// <summary>
        /// Each of the five replies broadcasts INIT_DEMON_SPIRIT_MODEL. The response and the demon
        /// spirit model are fetched here but not passed along.
        /// </summary>
        void OnResGetDemonSpiritInfo(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.ReqDemonSpiritInfo, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnResGetDemonSpiritInfo " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("OnResGetDemonSpiritInfo responseStub == null");
            }
            else
            {
                C2SDemonGetResponse response = null;

                try
                {
                    response = (C2SDemonGetResponse)responseStub;
                    DemonSpiritModel model = ModelLayer.Instance.demonSpiritModel;

                    Global.Messenger.Broadcast(DgMsgID.INIT_DEMON_SPIRIT_MODEL);

                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Sends an empty direct-buy table request through the activity service stub.
        /// </summary>
        void GetDirectBuyInfos()
        {
            C2SDirectBuyTableInfoRequest requestData = new C2SDirectBuyTableInfoRequest();
            ((C2SActivityService)RpcNet.stubActivityS).DirectBuyTableInfo(RpcNet.Instance.SetCallBack(OnGetDirectBuyInfo, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Unlike most handlers, this one sets its bit only inside the success branch. An error or
        /// null reply leaves GetDirectBuyInfo pending, so the ten-second resend calls
        /// GetDirectBuyInfos again. The error branch shows a tip without logging.
        /// </summary>
        void OnGetDirectBuyInfo(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
            }
            else if (responseStub == null)
            {
                LSLog.LogError(" C2SDirectBuyTableInfoResponse responseStub==null");
            }
            else
            {
                C2SDirectBuyTableInfoResponse response = null;
                try
                {
                    canJump.Set((int)GetInfos.GetDirectBuyInfo, true);
                    response = (C2SDirectBuyTableInfoResponse)responseStub;

                    // Each non-null item is handed to directBuyData.UpDataDirectData in order. An
                    // exception partway through leaves the earlier items applied.
                    foreach (var item in response.items)
                    {
                        if (item != null)
                        {
                            directBuyData.UpDataDirectData(item);
                        }
                    }
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Sends an empty accessory-info request through the item service stub.
        /// </summary>
        void GetAccessoryItem()
        {
            C2SGetAccessoryInfoRequest requestData = new C2SGetAccessoryInfoRequest();
            ((C2SItemService)RpcNet.stubItemS).GetAccessoryItem(RpcNet.Instance.SetCallBack(OnResGetAccessoryItem, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the GetAccessory bit, forwards the response through PROCCESS_SHEN_QI_ITEM, then
        /// broadcasts REFRESH_HERO_LAYOUT, so the layout refresh follows the item update.
        /// </summary>
        void OnResGetAccessoryItem(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.GetAccessory, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " C2SGeAccessoryInfoResponse " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SGetAccessoryInfoResponse responseStub==null");
            }
            else
            {
                C2SGetAccessoryInfoResponse response = null;


                try
                {
                    response = (C2SGetAccessoryInfoResponse)responseStub;
                    Global.Messenger.Broadcast<C2SGetAccessoryInfoResponse>(DgMsgID.PROCCESS_SHEN_QI_ITEM, response);
                    Global.Messenger.Broadcast(DgMsgID.REFRESH_HERO_LAYOUT);


                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Sends an empty wing-info request through the item service stub.
        /// </summary>
        void GetWingItem()
        {
            C2SGetWingInfoRequest requestData = new C2SGetWingInfoRequest();
            ((C2SItemService)RpcNet.stubItemS).GetWingItem(RpcNet.Instance.SetCallBack(OnResGetWingItem, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the GetWing bit, then forwards the wing response through PROCCESS_HULI_ITEM; a
        /// failed cast is logged.
        /// </summary>
        void OnResGetWingItem(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.GetWing, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " C2SGeAccessoryInfoResponse " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SGetAccessoryInfoResponse responseStub==null");
            }
            else
            {
                C2SGetWingInfoResponse response = null;


                try
                {
                    response = (C2SGetWingInfoResponse)responseStub;
                    Global.Messenger.Broadcast<C2SGetWingInfoResponse>(DgMsgID.PROCCESS_HULI_ITEM, response);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Sets the GetDailyThewData bit, then passes the whole response to
        /// growthGuideModel.SetThewList instead of broadcasting it.
        /// </summary>
        void OnC2SDailyThewActivityInfoResponst(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.GetDailyThewData, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnResTeamAllInfo " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SDailyThewActivityInfoResponse responseStub==null");
            }
            else
            {
                C2SDailyThewActivityInfoResponse response = null;
                try
                {
                    response = (C2SDailyThewActivityInfoResponse)responseStub;
                    ModelLayer.Instance.growthGuideModel.SetThewList(response);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Request sender registered for GetDailyThewData; the reply goes to
        /// OnC2SDailyThewActivityInfoResponst.
        /// </summary>
        void ReqC2SDailyThewActivityInfoRequest()
        {
            C2SDailyThewActivityInfoRequest requestData = new C2SDailyThewActivityInfoRequest();
            ((C2SActivityService)RpcNet.stubActivityS).DailyThewActivityInfo(RpcNet.Instance.SetCallBack(OnC2SDailyThewActivityInfoResponst, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the GetBattlePass bit, then hands the whole response to battlePassData.SetAllInfo.
        /// </summary>
        void OnC2SBattlePassAllInfoResponst(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.GetBattlePass, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnResBattlePassAllInfo " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SBattlePassAllInfoResponse responseStub==null");
            }
            else
            {
                C2SBattlePassAllInfoResponse response = null;
                try
                {
                    response = (C2SBattlePassAllInfoResponse)responseStub;
                    ModelLayer.Instance.battlePassData.SetAllInfo(response);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }
        /// <summary>
        /// Public, so it can also be called outside the login batch; a reply then still sets the
        /// GetBattlePass bit.
        /// </summary>
        public void ReqC2SBattlePassInfoRequest()
        {
            C2SBattlePassAllInfoRequest requestData = new C2SBattlePassAllInfoRequest();
            ((C2SBattlePassService)RpcNet.stubBattlePassS).BattlePassAllInfo(RpcNet.Instance.SetCallBack(OnC2SBattlePassAllInfoResponst, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the DailyTreasureCopyInfo bit, then passes response.info to
        /// challengeModuleData.UpdateTreasureData.
        /// </summary>
        void OnC2STreasureAllInfoResponse(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.DailyTreasureCopyInfo, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnResBattlePassAllInfo " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SBattlePassAllInfoResponse responseStub==null");
            }
            else
            {
                C2STreasureAllInfoResponse response = null;
                try
                {
                    response = (C2STreasureAllInfoResponse)responseStub;
                    ModelLayer.Instance.challengeModuleData.UpdateTreasureData(response.info);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }
        /// <summary>
        /// Public treasure request through the challenge stub; the reply goes to
        /// OnC2STreasureAllInfoResponse.
        /// </summary>
        public void ReqC2STreasureAllInfoRequest()
        {
            C2STreasureAllInfoRequest requestData = new C2STreasureAllInfoRequest();
            ((C2SChallengeService)RpcNet.stubChallenge).TreasureInfo(RpcNet.Instance.SetCallBack(OnC2STreasureAllInfoResponse, ServerType.Default), requestData, null);
        }


        /// <summary>
        /// Sets the DailyContestCopyInfo bit, then passes response.info to
        /// challengeModuleData.UpdateStruggleData.
        /// </summary>
        void OnC2SContestAllInfoResponse(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.DailyContestCopyInfo, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnResBattlePassAllInfo " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SBattlePassAllInfoResponse responseStub==null");
            }
            else
            {
                C2SContestAllInfoResponse response = null;
                try
                {
                    response = (C2SContestAllInfoResponse)responseStub;
                    ModelLayer.Instance.challengeModuleData.UpdateStruggleData(response.info);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Asks for campaign numbers for groups 1, 2 and 3 in a single request.
        /// </summary>
        public void ReqC2SGetActivityBaseInfo()
        {
            C2SGetCampaignNumRequest requestData = new C2SGetCampaignNumRequest();
            requestData.groups.Add(1);
            requestData.groups.Add(2);
            requestData.groups.Add(3);
            ((C2SCampaignService)RpcNet.stubCampainService).GetCampaignNum(RpcNet.Instance.SetCallBack(OnC2SGetActivityBaseInfo, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the GetActivityBaseInfo bit. refreshActiveActivityInfo receives num_infos before
        /// ACTIVITY_INFO_UPDATE is broadcast, so listeners see the refreshed model.
        /// </summary>
        void OnC2SGetActivityBaseInfo(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.GetActivityBaseInfo, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " C2SGetCampaignNumResponse " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SGetCampaignNumResponse responseStub==null");
            }
            else
            {
                C2SGetCampaignNumResponse response = null;
                try
                {
                    response = (C2SGetCampaignNumResponse)responseStub;
                    ModelLayer.Instance.activitiyModel.refreshActiveActivityInfo(response.num_infos);
                    Global.Messenger.Broadcast(DgMsgID.ACTIVITY_INFO_UPDATE);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Public luck-pack request through its own stub; the reply goes to
        /// OnC2SLuckPackInfoResponse.
        /// </summary>
        public void ReqC2SGetLuckPackInfo()
        {
            C2SLuckPackInfoRequest requestData = new C2SLuckPackInfoRequest();
            ((C2SLuckPackService)RpcNet.stubLuckPack).LuckPackInfo(RpcNet.Instance.SetCallBack(OnC2SLuckPackInfoResponse, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the GetLuckPackInfo bit, then passes response.info to
        /// luckPackData.ResetAllServerInfo.
        /// </summary>
        void OnC2SLuckPackInfoResponse(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.GetLuckPackInfo, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnC2SLuckPackInfoResponse " + error.info);
            }
            else if (responseStub == null) 
            {
                LSLog.LogError("C2SLuckPackInfoResponse responseStub==null");
            }
            else
            {
                C2SLuckPackInfoResponse response = null;
                try
                {
                    response = (C2SLuckPackInfoResponse)responseStub;
                    ModelLayer.Instance.luckPackData.ResetAllServerInfo(response.info);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }
        /// <summary>
        /// Public contest request through the challenge stub; the reply goes to
        /// OnC2SContestAllInfoResponse.
        /// </summary>
        public void ReqC2SContestAllInfoRequest()
        {
            C2SContestAllInfoRequest requestData = new C2SContestAllInfoRequest();
            ((C2SChallengeService)RpcNet.stubChallenge).ContestInfo(RpcNet.Instance.SetCallBack(OnC2SContestAllInfoResponse, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the DailyFaryLandInfo bit, then passes response.info to
        /// challengeModuleData.UpdateFairylandData.
        /// </summary>
        void OnC2SFairylandAllInfoResponse(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.DailyFaryLandInfo, true);

            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnResBattlePassAllInfo " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SBattlePassAllInfoResponse responseStub==null");
            }
            else
            {
                C2SFairylandAllInfoResponse response = null;
                try
                {
                    response = (C2SFairylandAllInfoResponse)responseStub;
                    ModelLayer.Instance.challengeModuleData.UpdateFairylandData(response.info);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }
        /// <summary>
        /// Public fairyland request through the challenge stub; the reply goes to
        /// OnC2SFairylandAllInfoResponse.
        /// </summary>
        public void ReqC2SFairylandAllInfoRequest()
        {
            C2SFairylandAllInfoRequest requestData = new C2SFairylandAllInfoRequest();
            ((C2SChallengeService)RpcNet.stubChallenge).FairylandInfo(RpcNet.Instance.SetCallBack(OnC2SFairylandAllInfoResponse, ServerType.Default), requestData, null);
        }


        /// <summary>
        /// Request sender registered for GetAllBagItemData; its reply goes to
        /// OnC2SAllBagInfoResponse.
        /// </summary>
        void OnC2SAllBagInfoRequest()
        {
            C2SAllBagInfoRequest requestData = new C2SAllBagInfoRequest();
            ((C2SBagService)RpcNet.stubBagService).GetAllBagInfo(RpcNet.Instance.SetCallBack(OnC2SAllBagInfoResponse, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Only error and null replies are handled here; a good reply just marks the key answered.
        /// </summary>
        void OnC2SAllBagInfoResponse(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.GetAllBagItemData, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " C2SAllBagInfoResponse " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SAllBagInfoResponse responseStub==null");
            }
        }

        /// <summary>
        /// Sends two matrix requests to OnResGetMatrix, the first with type left unset and the
        /// second with type 1, then requests props through GetPropItem. The Matrix bit is set by
        /// the first reply to arrive, and a resend repeats all three requests.
        /// </summary>
        void GetMatrix()
        {
            C2SMatrixGetRequest requestData = new C2SMatrixGetRequest();
            ((C2SMatrixService)RpcNet.stubMatrixS).GetMatrix(RpcNet.Instance.SetCallBack(OnResGetMatrix, ServerType.Default), requestData, null);

            C2SMatrixGetRequest requestData2 = new C2SMatrixGetRequest();
            requestData2.type = 1;
            ((C2SMatrixService)RpcNet.stubMatrixS).GetMatrix(RpcNet.Instance.SetCallBack(OnResGetMatrix, ServerType.Default), requestData2, null);

            GetPropItem();
        }

        /// <summary>
        /// Sets the Matrix bit on each reply. The layout data and base matrix id go straight into
        /// heroLayOut, and there is no try block around the casts.
        /// </summary>
        void OnResGetMatrix(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.Matrix, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnResGetMatrix " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SMatrixGetResponse responseStub==null");
            }
            else
            {
                C2SMatrixGetResponse response = null;
                C2SMatrixGetRequest request = null;

                request = (C2SMatrixGetRequest)requestStub;
                response = (C2SMatrixGetResponse)responseStub;

                ModelLayer.Instance.heroLayOut.SetAllLayOutData(response.matrix_list, response.copy_type_matrix);
                ModelLayer.Instance.heroLayOut.CurrentMatrixIndex = response.base_matrix_id; //把服务器发过来的id号发过去,toggle组会自动识别


                // request.type is sent along with the current matrix so listeners can tell which
                // of the two matrix requests this reply answers.
                Global.Messenger.Broadcast<MatrixInfo, int>(DgMsgID.PROClCESS_CURRENT_LAYOUT_INFO, response.matrix, request.type);

            }
        }

        /// <summary>
        /// Sends an empty sign-in request through the sign service stub.
        /// </summary>
        void GetSign()
        {
            C2SSignInfoRequest requestData = new C2SSignInfoRequest();
            ((C2SSignService)RpcNet.stubSignS).SignInfo(RpcNet.Instance.SetCallBack(OnResGetSign, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the Sign bit, then forwards response.response through PROCCESS_SIGNIN_INFO; a
        /// failed cast is logged.
        /// </summary>
        void OnResGetSign(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.Sign, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnResGetSign " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SSignInfoResponse responseStub==null");
            }
            else
            {
                C2SSignInfoResponse response = null;
                try
                {
                    response = (C2SSignInfoResponse)responseStub;
                    Global.Messenger.Broadcast<SignInfo>(DgMsgID.PROCCESS_SIGNIN_INFO, response.response);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Sends an empty refresh request through the async service stub.
        /// </summary>
        void GetOfflinePkData()
        {
            C2SRefreshAsyncPlayerRequest requestData = new C2SRefreshAsyncPlayerRequest();
            ((C2SAsyncService)RpcNet.stubAsyncS).RefreshAsyncPlayer(RpcNet.Instance.SetCallBack(OnResGetOfflinePkData, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the OfflinePkData bit and forwards async_info through PROClCESS_ASYNC_INFO. The
        /// error branch shows a tip without logging, and the cast is not guarded.
        /// </summary>
        void OnResGetOfflinePkData(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.OfflinePkData, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SRefreshAsyncBattleCDResponse responseStub==null");
            }
            else
            {
                var response = (C2SRefreshAsyncPlayerResponse)responseStub;

                Global.Messenger.Broadcast<AsyncInfo>(DgMsgID.PROClCESS_ASYNC_INFO, response.async_info);
            }
        }

        /// <summary>
        /// Sends an empty VIP pay activity request through the VIP service stub.
        /// </summary>
        void GetRechargeEventData()
        {
            C2SVipPayActivityInfoRequest requestData = new C2SVipPayActivityInfoRequest();
            ((C2SVipService)RpcNet.stubVIPS).VipPayActivityInfo(RpcNet.Instance.SetCallBack(OnResRechargeEventData, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the RechargeEventData bit and broadcasts config together with pay_activity_infos in
        /// one OPEN_RECHARGE_EVENT_VIEW message.
        /// </summary>
        void OnResRechargeEventData(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.RechargeEventData, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);

            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SVipPayActivityInfoResponse responseStub==null");
            }
            else
            {
                var response = (C2SVipPayActivityInfoResponse)responseStub;
                Global.Messenger.Broadcast(DgMsgID.OPEN_RECHARGE_EVENT_VIEW, response.config, response.pay_activity_infos);
            }
        }

        /// <summary>
        /// Sends an empty open-server fund request through the activity service stub.
        /// </summary>
        void GetOpenServerFundData()
        {
            C2SOpenServerFundInfoRequest requestData = new C2SOpenServerFundInfoRequest();
            ((C2SActivityService)RpcNet.stubActivityS).OpenServerFundInfo(RpcNet.Instance.SetCallBack(OnResOpenServerData, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the OpenServerFundData bit and forwards response.info through
        /// REFRESH_OPEN_SERVER_FUND_DATA.
        /// </summary>
        void OnResOpenServerData(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.OpenServerFundData, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);

            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SOpenServerFundInfoResponse responseStub==null");
            }
            else
            {
                var response = (C2SOpenServerFundInfoResponse)responseStub;


                Global.Messenger.Broadcast<OpenServerFundInfo>(DgMsgID.REFRESH_OPEN_SERVER_FUND_DATA, response.info);
            }
        }

        /// <summary>
        /// Sends an empty gift-pack request through the activity service stub.
        /// </summary>
        void GetLimitGiftBagData()
        {
            C2SGiftPackInfoRequest requestData = new C2SGiftPackInfoRequest();
            ((C2SActivityService)RpcNet.stubActivityS).GiftPackInfo(RpcNet.Instance.SetCallBack(OnLimitGiftBagData, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the GetLimitBuyInfo bit, forwards gift_list, then broadcasts CHECK_PAY_USER once
        /// the list has been delivered.
        /// </summary>
        void OnLimitGiftBagData(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.GetLimitBuyInfo, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("OnLimitGiftBagData responseStub==null");
            }
            else
            {
                var response = (C2SGiftPackInfoResponse)responseStub;

                Global.Messenger.Broadcast(DgMsgID.SET_LIMIT_GIFT_BAG_DATA, response.gift_list);
                Global.Messenger.Broadcast(DgMsgID.CHECK_PAY_USER);
            }
        }

        /// <summary>
        /// Sends an empty gift-spec request through the activity service stub.
        /// </summary>
        void GetDiscountGiftBagData()
        {
            C2SGiftSpecInfoRequest requestData = new C2SGiftSpecInfoRequest();
            ((C2SActivityService)RpcNet.stubActivityS).GiftSpecInfo(RpcNet.Instance.SetCallBack(OnDiscountGiftBagData, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the GetDiscountBuyInfo bit, forwards gift_list, then broadcasts CHECK_PAY_USER,
        /// like the limit gift handler.
        /// </summary>
        void OnDiscountGiftBagData(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.GetDiscountBuyInfo, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("OnDiscountGiftBagData responseStub==null");
            }
            else
            {
                var response = (C2SGiftSpecInfoResponse)responseStub;

                Global.Messenger.Broadcast(DgMsgID.SET_DISCOUNT_GIFT_BAG_DATA, response.gift_list);
                Global.Messenger.Broadcast(DgMsgID.CHECK_PAY_USER);
            }
        }

        /// <summary>
        /// Public, so the month card data can be refetched outside the batch; each reply sets the
        /// GetMonthCardBuyInfo bit.
        /// </summary>
        public void GetMonthCardData()
        {
            C2SMonthCardInfoRequest requestData = new C2SMonthCardInfoRequest();
            ((C2SActivityService)RpcNet.stubActivityS).MonthCardInfo(RpcNet.Instance.SetCallBack(OnMonthCardData, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Forwards card_list and then broadcasts REINIT_DIRECT_BUY_UI, so the direct-buy UI
        /// rebuilds after the card data arrives.
        /// </summary>
        void OnMonthCardData(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.GetMonthCardBuyInfo, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("OnMonthCardData responseStub==null");
            }
            else
            {
                var response = (C2SMonthCardInfoResponse)responseStub;

                Global.Messenger.Broadcast(DgMsgID.SET_MONTH_CARD_DATA, response.card_list);
                Global.Messenger.Broadcast(DgMsgID.REINIT_DIRECT_BUY_UI);
            }
        }

        /// <summary>
        /// Sends an empty level-gift request through the activity service stub.
        /// </summary>
        void GetLevelRewardData()
        {
            C2SActivityLevelGiftInfoRequest requestData = new C2SActivityLevelGiftInfoRequest();
            ((C2SActivityService)RpcNet.stubActivityS).LevelGiftInfo(RpcNet.Instance.SetCallBack(OnResLevelRewardData, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the LevelRewardData bit, forwards gift_list through OPEN_LEVEL_REWARD_VIEW, then
        /// broadcasts REFRESH_RED_DOT_CONDITION.
        /// </summary>
        void OnResLevelRewardData(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.LevelRewardData, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SActivityLevelGiftInfoResponse responseStub==null");
            }
            else
            {
                var response = (C2SActivityLevelGiftInfoResponse)responseStub;

                Global.Messenger.Broadcast(DgMsgID.OPEN_LEVEL_REWARD_VIEW, response.gift_list);
                Global.Messenger.Broadcast(DgMsgID.REFRESH_RED_DOT_CONDITION);
            }
        }

        /// <summary>
        /// Sends an empty active-degree request through the achievement service stub.
        /// </summary>
        void GetActiveDegreeList()
        {
            C2SAchievementActiveDegreeInfoRequest requestData = new C2SAchievementActiveDegreeInfoRequest();
            ((C2SAchievementService)RpcNet.stubAchievementS).ActiveDegreeInfo(RpcNet.Instance.SetCallBack(OnResActiveDegree, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the ActiveDegreeList bit, forwards active_degree_reward, then broadcasts
        /// REFRESH_RED_DOT_CONDITION; a failed cast skips both broadcasts.
        /// </summary>
        public void OnResActiveDegree(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.ActiveDegreeList, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnResActiveDegree " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError(" responseStub == null");
            }
            else
            {
                C2SAchievementActiveDegreeInfoResponse response = null;
                try
                {
                    response = (C2SAchievementActiveDegreeInfoResponse)responseStub;
                    Global.Messenger.Broadcast<List<System.Int32>>(DgMsgID.SET_DEGREE_REWARD, response.active_degree_reward);
                    Global.Messenger.Broadcast(DgMsgID.REFRESH_RED_DOT_CONDITION);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Sends an empty daily-cost request through the VIP service stub.
        /// </summary>
        void GetDailyCostData()
        {
            C2SDailyCostInfoRequest requestData = new C2SDailyCostInfoRequest();
            ((C2SVipService)RpcNet.stubVIPS).VipDailyCostInfo(RpcNet.Instance.SetCallBack(OnResDailyCostData, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the DailyCostData bit and forwards the whole response; an exception logs both its
        /// message and its stack trace.
        /// </summary>
        void OnResDailyCostData(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.DailyCostData, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnResDailyCostData " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError(" responseStub == null");
            }
            else
            {
                C2SDailyCostInfoResponse response = null;
                try
                {
                    response = (C2SDailyCostInfoResponse)responseStub;
                    Global.Messenger.Broadcast<C2SDailyCostInfoResponse>(DgMsgID.SET_DAILY_COST_DATA, response);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                    UnityEngine.Debug.LogError(e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Sends an empty VIP card request through the VIP service stub.
        /// </summary>
        void GetVipCardServerData()
        {
            C2SVipCardInfoRequest requestData = new C2SVipCardInfoRequest();
            ((C2SVipService)RpcNet.stubVIPS).VipCardInfo(RpcNet.Instance.SetCallBack(OnResVipCardServerData, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the VipCardData bit and forwards card_list through SET_VIP_CARD_DATA; an exception
        /// logs its message and stack trace.
        /// </summary>
        void OnResVipCardServerData(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.VipCardData, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnResVipCardServerData " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError(" responseStub == null");
            }
            else
            {
                C2SVipCardInfoResponse response = null;
                try
                {
                    response = (C2SVipCardInfoResponse)responseStub;
                    Global.Messenger.Broadcast<List<VipCardInfo>>(DgMsgID.SET_VIP_CARD_DATA, response.card_list);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                    UnityEngine.Debug.LogError(e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Sends an empty resource-keep request through the activity service stub.
        /// </summary>
        void GetResourceKeepData()
        {
            C2SResourceKeepInfoRequest requestData = new C2SResourceKeepInfoRequest();
            ((C2SActivityService)RpcNet.stubActivityS).ResourceKeepInfo(RpcNet.Instance.SetCallBack(OnResResourceKeepData, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the ResourceKeepData bit, forwards response.info, then broadcasts
        /// REFRESH_RED_DOT_CONDITION.
        /// </summary>
        void OnResResourceKeepData(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.ResourceKeepData, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnResResourceKeepData " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError(" responseStub == null");
            }
            else
            {
                C2SResourceKeepInfoResponse response = null;
                try
                {
                    response = (C2SResourceKeepInfoResponse)responseStub;
                    Global.Messenger.Broadcast<ResourceKeepInfo>(DgMsgID.PROCCESS_RESOURCE_KEEP_INFO, response.info);
                    Global.Messenger.Broadcast(DgMsgID.REFRESH_RED_DOT_CONDITION);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Public request outside the login batch. Its key lies past Count, so it never holds up
        /// the batch.
        /// </summary>
        public void GetMyGuildExerciseSkillInfo()
        {
            C2SGuildExerciseSkillInfoRequest requestData = new C2SGuildExerciseSkillInfoRequest();
            ((C2SGuildService)RpcNet.stubGuild).ExerciseSkillInfo(RpcNet.Instance.SetCallBack(OnResGetMyGuildExerciseSkillInfo, ServerType.Default), requestData, null);
        }

        void OnResGetMyGuildExerciseSkillInfo(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            // canJump holds Count (50) bits, so index 52 fails this check and no bit is set. The
            // guard keeps BitArray.Set from throwing ArgumentOutOfRangeException.
            if ((int)GetInfos.MyGuildExerciseSkillInfo < canJump.Length)
                canJump.Set((int)GetInfos.MyGuildExerciseSkillInfo, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnResGetMyGuildExerciseSkillInfo " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError(" responseStub == null");
            }
            else
            {
                C2SGuildExerciseSkillInfoResponse response = null;
                try
                {
                    response = (C2SGuildExerciseSkillInfoResponse)responseStub;
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                    // Returning here means a failed cast skips both broadcasts and the master
                    // model update, none of which could run without a response.
                    return;
                }

                Global.Messenger.Broadcast<List<ExerciseSkillInfo>>(DgMsgID.PROCCESS_EXERCISE_SKILL_INFO, response.info);
                Global.Messenger.Broadcast(DgMsgID.REFRESH_RED_DOT_CONDITION);

                // The master model is updated after the broadcasts, so listeners of
                // PROCCESS_EXERCISE_SKILL_INFO run before UpdateExerciseSkillInfo.
                playerData.m_MasterModel.UpdateExerciseSkillInfo(response.info);
            }
        }

        /// <summary>
        /// Sends an empty festival activity request through the activity service stub.
        /// </summary>
        void GetFestivalActivityData()
        {
            C2SFestivalActivityInfoRequest requestData = new C2SFestivalActivityInfoRequest();
            ((C2SActivityService)RpcNet.stubActivityS).FestivalActivityInfo(RpcNet.Instance.SetCallBack(OnResFestivalActivityData, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the FestivalActivityData bit and broadcasts config with festival_activity_infos as
        /// one two-argument message.
        /// </summary>
        void OnResFestivalActivityData(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.FestivalActivityData, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnResFestivalActivityData " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError(" responseStub == null");
            }
            else
            {
                C2SFestivalActivityInfoResponse response = null;
                try
                {
                    response = (C2SFestivalActivityInfoResponse)responseStub;
                    Global.Messenger.Broadcast<List<FestivalActivityConfig>, List<FestivalActivityInfo>>(DgMsgID.PROCCESS_FESTIVAL_ACTIVITY_INFO,
                        response.config, response.festival_activity_infos);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Sends an upgrade-expert request through the master service stub; ResUpgradeExpertInfo
        /// handles the reply.
        /// </summary>
        void GetUpgradeExpertInfo()
        {
            C2SUpgradeExpertInfoRequest requestData = new C2SUpgradeExpertInfoRequest();
            ((C2SMasterService)RpcNet.stubMasterS).UpgradeExpert(RpcNet.Instance.SetCallBack(ResUpgradeExpertInfo, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the UpgradeExpertInfo bit, then passes upgrade_expert_info with false to the master
        /// model. Exceptions go to LSLog.LogException instead of only their message.
        /// </summary>
        void ResUpgradeExpertInfo(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.UpgradeExpertInfo, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " ResUpgradeExpertInfo " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError(" responseStub == null");
            }
            else
            {
                C2SUpgradeExpertInfoResponse response = null;
                try
                {
                    response = (C2SUpgradeExpertInfoResponse)responseStub;

                    playerData.m_MasterModel.UpdateUpgradeInfo(response.upgrade_expert_info, false);
                }
                catch (Exception e)
                {
                    LSLog.LogException(e);
                }
            }
        }

        /// <summary>
        /// Sends an empty play-period request through the activity service stub.
        /// </summary>
        void GetPlayPeriodActivityInfo()
        {
            C2SPlayPeriodActivityInfoRequest requestData = new C2SPlayPeriodActivityInfoRequest();
            ((C2SActivityService)RpcNet.stubActivityS).PlayPeriodActivityInfo(RpcNet.Instance.SetCallBack(OnResGetPlayPeriodActivityInfo, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the PlayPeriodActivityInfo bit and forwards play_period_activity_infos; a failed
        /// cast is logged.
        /// </summary>
        void OnResGetPlayPeriodActivityInfo(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.PlayPeriodActivityInfo, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnResGetPlayPeriodActivityInfo " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError(" responseStub == null");
            }
            else
            {
                C2SPlayPeriodActivityInfoResponse response = null;
                try
                {
                    response = (C2SPlayPeriodActivityInfoResponse)responseStub;
                    Global.Messenger.Broadcast<List<PlayPeriodActivityInfo>>(DgMsgID.PROCCESS_PLAY_PERIOD_ACTIVITY_INFO, response.play_period_activity_infos);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Sends an empty production activity request through the activity service stub.
        /// </summary>
        void GetProductionActivityData()
        { 
            C2SProductionActivityInfoRequest requestData = new C2SProductionActivityInfoRequest();
            ((C2SActivityService)RpcNet.stubActivityS).ProductionActivityInfo(RpcNet.Instance.SetCallBack(OnResProductionActivityData, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the ProductionEventData bit and forwards only response.config through
        /// PROCCESS_PRODUCTION_ACTIVITY_INFO.
        /// </summary>
        void OnResProductionActivityData(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.ProductionEventData, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnResProductionActivityData " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError(" responseStub == null");
            }
            else
            {
                C2SProductionActivityInfoResponse response = null;
                try
                {
                    response = (C2SProductionActivityInfoResponse)responseStub;
                    Global.Messenger.Broadcast<List<ProductionActivityConfig>>(DgMsgID.PROCCESS_PRODUCTION_ACTIVITY_INFO, response.config);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Sends an empty VIP weal request through the activity service stub.
        /// </summary>
        void GetVIPWealInfo()
        {
            C2SVIPWealInfoRequest requestData = new C2SVIPWealInfoRequest();
            ((C2SActivityService)RpcNet.stubActivityS).VIPWealInfo(RpcNet.Instance.SetCallBack(OnResVIPWealInfo, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the VIPWealInfo bit, forwards response.response, then broadcasts
        /// REFRESH_RED_DOT_CONDITION; an exception logs its message and stack trace.
        /// </summary>
        public void OnResVIPWealInfo(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.VIPWealInfo, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnResVIPWealInfo " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError(" responseStub == null");
            }
            else
            {
                C2SVIPWealInfoResponse response = null;
                try
                {
                    response = (C2SVIPWealInfoResponse)responseStub;
                    Global.Messenger.Broadcast<VIPWealInfo>(DgMsgID.PROCCESS_VIP_INFO, response.response);
                    Global.Messenger.Broadcast(DgMsgID.REFRESH_RED_DOT_CONDITION);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                    LSLog.LogError(e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Sends an empty slot machine request through the activity service stub.
        /// </summary>
        void GetSlotMachineInfo()
        {
            C2SSlotMachineActivityInfoRequest requestData = new C2SSlotMachineActivityInfoRequest();
            ((C2SActivityService)RpcNet.stubActivityS).SlotMachineActivityInfo(RpcNet.Instance.SetCallBack(OnResSlotMachineInfo, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the SlotMachineInfo bit, forwards the whole response, then broadcasts
        /// REFRESH_MAIN_UI_ACTIVE_ICON.
        /// </summary>
        public void OnResSlotMachineInfo(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.SlotMachineInfo, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " OnResSlotMachineInfo " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError(" responseStub == null");
            }
            else
            {
                C2SSlotMachineActivityInfoResponse response = null;
                try
                {
                    response = (C2SSlotMachineActivityInfoResponse)responseStub;
                    Global.Messenger.Broadcast<C2SSlotMachineActivityInfoResponse>(DgMsgID.PROCCESS_SLOT_MACHINE_INFO, response);
                    Global.Messenger.Broadcast(DgMsgID.REFRESH_MAIN_UI_ACTIVE_ICON);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Sends the shared requestSecretArea object; the mythic words request follows only from
        /// the reply handler.
        /// </summary>
        void GetSecretAreaInfo()
        {
            ((C2SDynamicService)RpcNet.stubDynamicS).MythicInfo(RpcNet.Instance.SetCallBack(OnResSecretAreaInfo, ServerType.Default), requestSecretArea, null);
        }

        /// <summary>
        /// Sets the SecretAreaInfo bit on this reply alone, so the batch does not wait for the
        /// chained words reply. ReqMythicWords runs only after UpdateInfo succeeds; the return in
        /// the catch block skips it after a failed cast or update.
        /// </summary>
        void OnResSecretAreaInfo(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.SecretAreaInfo, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;

                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError("EchoCB " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("OnResSecretAreaInfo: responseStub == null");
            }
            else
            {
                C2SMythicInfoResponse response = null;
                try
                {
                    response = (C2SMythicInfoResponse)responseStub;
                    ModelLayer.Instance.arcadeModel.UpdateInfo(response.mythic);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                    return;
                }
                ReqMythicWords();
            }

        }

        /// <summary>
        /// Sends the shared requestWords object; only OnResSecretAreaInfo calls this, after a good
        /// secret-area reply.
        /// </summary>
        void ReqMythicWords()
        {
            ((C2SDynamicService)RpcNet.stubDynamicS).MythicWords(RpcNet.Instance.SetCallBack(OnResMythicWords, ServerType.Default), requestWords, null);
        }

        /// <summary>
        /// No canJump bit belongs to this reply. mythicWordList is replaced only when mythic_words
        /// is present, and otherwise the earlier list stays.
        /// </summary>
        void OnResMythicWords(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;

                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError("EchoCB " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("OnResMythicWords: responseStub == null");
            }
            else
            {
                C2SMythicWordResponse response = null;
                try
                {
                    response = (C2SMythicWordResponse)responseStub;
                    if (response.mythic_words != null)
                    {
                        ModelLayer.Instance.arcadeModel.mythicWordList = response.mythic_words.mythic_word_infos;
                    }
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                    return;
                }
            }
        }


        /// <summary>
        /// Sends an empty all-honor request through the honor service stub.
        /// </summary>
        void ReqHonorInfo()
        {
            C2SAllHonorInfoRequest requestData = new C2SAllHonorInfoRequest();
            ((C2SHonorService)RpcNet.stubHonorS).AllHonorInfo(RpcNet.Instance.SetCallBack(OnRepHonorInfo, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the HonorInfo bit, forwards the whole response, then broadcasts REFRESH_HONOR_INFO.
        /// The error branch shows a tip without logging.
        /// </summary>
        void OnRepHonorInfo(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.HonorInfo, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SAllHonorInfoRequest responseStub==null");
            }
            else
            {
                C2SAllHonorInfoResponse response = null;
                try
                {
                    response = (C2SAllHonorInfoResponse)responseStub;
                    Global.Messenger.Broadcast<C2SAllHonorInfoResponse>(DgMsgID.PROCCESS_C2S_ALL_HONOR_INFO, response);
                    Global.Messenger.Broadcast(DgMsgID.REFRESH_HONOR_INFO);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Sends an empty assistance-info request through the buddy service stub.
        /// </summary>
        void RequestAssistanceInfo()
        {
            C2SBuddyAssistanceInfoRequest requestData = new C2SBuddyAssistanceInfoRequest();
            ((C2SBuddyService)RpcNet.stubBuddyS).AssistanceInfo(RpcNet.Instance.SetCallBack(ResAssistanceInfo, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the AssistanceInfo bit, then passes response.info to
        /// heroModel.UpdateAssistanceInfo.
        /// </summary>
        void ResAssistanceInfo(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.AssistanceInfo, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " ResAssistanceInfo " + error.info);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SBuddyAssistanceInfoResponse responseStub == null");
            }
            else
            {
                C2SBuddyAssistanceInfoResponse response = null;
                try
                {
                    response = (C2SBuddyAssistanceInfoResponse)responseStub;
                    ModelLayer.Instance.heroModel.UpdateAssistanceInfo(response.info);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Sets the Invite bit from the callback given to SetCustomBegineCallback, then sends. When
        /// that callback fires is up to the request class, and the reply itself is not handled
        /// here.
        /// </summary>
        void RequestInvite()
        {
            JalreRia.InviteFriendService._C2SInviteIDInfoRequest requestData = new JalreRia.InviteFriendService._C2SInviteIDInfoRequest();
            requestData.SetCustomBegineCallback(() => canJump.Set((int)GetInfos.Invite, true));
            requestData.Send();
        }

        /// <summary>
        /// Same pattern as RequestInvite, for the ShareActivity bit.
        /// </summary>
        public void ReqShareActivity()
        {
            _C2SSharePromotionActivityInfoRequest requestData = new _C2SSharePromotionActivityInfoRequest();
            requestData.SetCustomBegineCallback(() => canJump.Set((int)GetInfos.ShareActivity, true));
            requestData.Send();
        }

        /// <summary>
        /// Same pattern as RequestInvite, for the Share bit.
        /// </summary>
        public void ReqShare()
        {
            _C2SShareInfoRequest requestData = new _C2SShareInfoRequest();
            requestData.SetCustomBegineCallback(() => canJump.Set((int)GetInfos.Share, true));
            requestData.Send();
        }

        /// <summary>
        /// Same pattern as RequestInvite, for the PlatformInfo bit.
        /// </summary>
        public void ReqPlatformInfo()
        {
            _C2SPlatformInfoRequest requestData = new _C2SPlatformInfoRequest();
            requestData.SetCustomBegineCallback(() => canJump.Set((int)GetInfos.PlatformInfo, true));
            requestData.Send();
        }

        /// <summary>
        /// Same pattern as RequestInvite, for the NoticeNotifyInfo bit.
        /// </summary>
        public void GetNoticeNotifyInfo()
        {
            _C2SNotifyInfoRequest requestData = new _C2SNotifyInfoRequest();
            requestData.SetCustomBegineCallback(() => canJump.Set((int)GetInfos.NoticeNotifyInfo, true));
            requestData.Send();
        }

        /// <summary>
        /// Public top-sports request through the dynamic service stub; OnResTSportsAllInfo handles
        /// the reply.
        /// </summary>
        public void ReqTSportsInfo()
        {
            C2STopSportsAllInfoRequest requestData = new C2STopSportsAllInfoRequest();
            ((C2SDynamicService)RpcNet.stubDynamicS).TopSportsInfo(RpcNet.Instance.SetCallBack(OnResTSportsAllInfo, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Sets the GetTSportsInfo bit, passes the whole response to tsportsModel.SetBaseInfo, then
        /// broadcasts TSPORTS_INFO_UPDATE.
        /// </summary>
        void OnResTSportsAllInfo(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.GetTSportsInfo, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2STopSportsAllInfoResponse responseStub==null");
            }
            else
            {
                C2STopSportsAllInfoResponse response = null;
                try
                {
                    response = (C2STopSportsAllInfoResponse)responseStub;
                    var t = ModelLayer.Instance.tsportsModel;
                    t.SetBaseInfo(response);
                    Global.Messenger.Broadcast(DgMsgID.TSPORTS_INFO_UPDATE);
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Always sends the supported frame rate. The location fields are filled only when the
        /// unity component manager and its geoLocation both exist; otherwise they keep the
        /// request's defaults.
        /// </summary>
        public void ReqClientSupportedFrameRate()
        {
            C2SPlayerClientParamRequest requestData = new C2SPlayerClientParamRequest();
            requestData.frame_rate = GameSetManager.SupportedFrameRate;

            UnityCompManager unity = WorldManager.Instance().unityCompManager;
            if (unity != null && unity.geoLocation != null)
            {
                requestData.area_gps = unity.geoLocation.location.Geo_Province;
                requestData.country_gps = unity.geoLocation.location.Geo_Country;
                requestData.area_ip = unity.geoLocation.location.IP_Province;
                requestData.country_ip = unity.geoLocation.location.IP_Country;

                string countryCode = "";

                requestData.country_pay = countryCode; //拉取支付列表必传参数

                LSLog.Log(LSLogTag.ModelData, "ReqClientSupportedFrameRate: Geo_Province:" + requestData.area_gps + " Geo_Country:" + requestData.country_gps + " IP_Province:" + requestData.area_ip + " IP_Country:" + requestData.country_ip + "currencyCode" + requestData.country_pay);
            }

            ((C2SPlayerService)RpcNet.stubPlayerS).ClientParam(RpcNet.Instance.SetCallBack(OnResClientSupportedFrameRate, ServerType.Default), requestData, null);
        }

        /// <summary>
        /// Only error and null replies are handled here; a good reply just marks
        /// ClientSupportedFrameRate answered.
        /// </summary>
        void OnResClientSupportedFrameRate(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            canJump.Set((int)GetInfos.ClientSupportedFrameRate, true);
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, System.Object>(DgMsgID.ADD_TIPS, "UGUI_Prompt_TipsCtrl", error.code);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2STopSportsAllInfoResponse responseStub==null");
            }
        }
    }
}
