/*
 * Keeps the client's WebSocket link to the gate server and runs the login handshake that attaches
 * it to the social, town, battle and chat back ends. The constructor builds the transport, the
 * NetworkState_Root state machine and two ping helpers, and subscribes to messenger events;
 * Finalized removes those subscriptions and closes the link. Connect registers the RPC services
 * and opens the socket; OnConnected then starts a new session or resumes the saved one, and a
 * successful gate login can chain into a battle login. Update must run every frame to pump
 * packets, pings, state changes and the deferred town line entry, while OnError maps each close
 * type to an end, reconnect or silent reconnect.
 */
using System;
using C2GBattle;
using protocol;
using ProtoBuf;
using net;
using GameData;
using Framework;
using UnityEngine;

namespace JalreRia
{
    public class GateServerConnection : NetworkConnection
    {
        /// <summary>
        /// line and town_server_id are set only by OnEnterLineNtf and stay 0 until such a
        /// notification arrives.
        /// </summary>
        public int line {
            get;
            private set;
        }
        public int town_server_id {
            get;
            private set;
        }
        /// <summary>
        /// Kept from the enter-line notification and sent back as the C2TEnterLineRequest
        /// verify_code, so that notification must arrive before ReqGateTownLineConnect runs.
        /// </summary>
        public uint verify_code
        {
            get;
            private set;
        }


        /// <summary>
        /// Session id and token come from OnNewSessionResponse and are replayed by
        /// ReqReSessionConnect; they stay 0 until a first new session succeeds, so a resume sent
        /// before that carries zeros.
        /// </summary>
        private ulong sessionId = 0;
        private uint sessionToken = 0;
        /// <summary>
        /// True only after the gate acknowledges a login or a session resume; OnConnected clears it
        /// for every new socket and IsConnect requires it, so an open socket alone does not count
        /// as connected.
        /// </summary>
        private bool bConnectedSocial = false;

        /// <summary>
        /// The first InitiativeDisconnect error stamps the time; the flag and the stamp are cleared
        /// only by a successful gate login or resume, so the window spans several reconnect
        /// attempts.
        /// </summary>
        private bool bDisconnectedSocialByException = false;
        private long DisconnectedSocialtimeByException = 0;

        private bool bConnectedTown = false;
        private bool bConnectedChat = false;
        /// <summary>
        /// State machine with wait, start, reconnect, silent reconnect and end states, ticked in
        /// Update and switched by OnError, Close, GotoEnd, GotoWait and OnReconnect.
        /// </summary>
        private NetworkState_Root rootState;
        /// <summary>
        /// Both helpers receive this connection in Init and are ticked in Update; OnError closes
        /// both, and their OnConnected is called only after a gate or a battle login succeeds.
        /// </summary>
        SocialServerPingHelper socialPing = null;
        BattleServerPingHelper battlePing = null;

        /// <summary>
        /// Raised when the gate accepts the town login; CheckEnterLine then waits frame by frame
        /// for a nonzero player id before sending one enter-line request.
        /// </summary>
        private bool needCheckEnterLine = false;

        /// <summary>
        /// Transport callbacks are wired before any Connect call, and the global bConnectBattle is
        /// cleared so that a gate login does not re-request battle until a battle login succeeds
        /// again. Each instance adds its own messenger listeners, which only Finalized removes.
        /// </summary>
        public GateServerConnection()
        {
            tcpProtocol = new TcpProtocol(2, TCPType.WebSocket);
            tcpProtocol.OnConnected = OnConnected;
            tcpProtocol.OnError = OnError;
            rootState = new NetworkState_Root(TCPType.WebSocket);
            rootState.Init();
            RpcNet.Instance.bConnectBattle = false;

            socialPing = new SocialServerPingHelper();
            socialPing.Init(this);

            battlePing = new BattleServerPingHelper();
            battlePing.Init(this);

            Global.Messenger.AddListener((Enum)DgMsgID.DgMsgID_NetOffLine, OnReconnect);
            Global.Messenger.AddListener((Enum)DgMsgID.DgMsgID_NetCheckReConnect, OnCheckSocialReConnect);

            Global.Messenger.AddListener<S2CEnterLineNtf>(DgMsgID.DgMsgID_GateServer_EnterLine, OnEnterLineNtf);
            Global.Messenger.AddListener<S2CEnterLineSuccessNtf>(DgMsgID.DgMsgID_GateServer_EnterLineSuccess, OnEnterLineSuccessNtf);
            Global.Messenger.AddListener<int>(DgMsgID.DgMsgID_GateServer_ReGateChatConnect, ReqGateChatConnect);
       }

        /// <summary>
        /// Packets are processed only while the socket is up, but the ping helpers, state machine,
        /// ping-timeout check and deferred enter-line check run every tick; the timeout check comes
        /// after socialPing.Update in the same frame.
        /// </summary>
        public override void Update()
        {
            tcpProtocol.Update();

            if (tcpProtocol.IsConnect())
            {
                tcpProtocol.ProcessPackets();
            }
            socialPing.Update();
            battlePing.Update();
            rootState.Update();
            CheckSocialPingPacket();
            CheckEnterLine();
        }

        public override void Connect(string strAdd, int nPort, int nServerID)
        {
            // Saved before the socket opens because ReqGateSocialConnect later sends it as
            // region_id.
            serverID = nServerID;
            // Runs on every connect attempt, so the transport is re-initialised and a new instance
            // of each service handler is registered each time.
            InitConnection();
            if (tcpProtocol != null)
                tcpProtocol.Connect(strAdd, nPort, null);
        }

        public override bool IsConnect()
        {
            // OnCheckSocialReConnect relies on this stricter test to decide whether to reconnect.
            return tcpProtocol.IsConnect() && bConnectedSocial;
        }

        public override bool IsConnectTown()
        {
            return tcpProtocol.IsConnect() && bConnectedTown;
        }

        /// <summary>
        /// Unlike Shutdown, this also finalises the transport and parks the state machine in Wait,
        /// where OnReconnect ignores offline events.
        /// </summary>
        public override void Close()
        {
            if (tcpProtocol != null)
            {
                tcpProtocol.CloseConnectByLocal();
                tcpProtocol.Final();
            }

            bConnectedSocial = false;
            bConnectedTown = false;
            rootState.SwitchToWait();
        }

        /// <summary>
        /// Only drops the socket and the flags; the state machine keeps its current state, so
        /// OnReconnect still reacts to offline events unless that state is Wait.
        /// </summary>
        public override void Shutdown()
        {
            bConnectedSocial = false;
            bConnectedTown = false;

            if (tcpProtocol != null)
                tcpProtocol.CloseConnectByLocal();
        }

        /// <summary>
        /// Mirrors the constructor's subscriptions; nulling tcpProtocol afterwards makes
        /// OnReconnect return early.
        /// </summary>
        public override void Finalized()
        {
            Global.Messenger.RemoveListener((Enum)DgMsgID.DgMsgID_NetOffLine, OnReconnect);
            Global.Messenger.RemoveListener((Enum)DgMsgID.DgMsgID_NetCheckReConnect, OnCheckSocialReConnect);

            Global.Messenger.RemoveListener<S2CEnterLineNtf>(DgMsgID.DgMsgID_GateServer_EnterLine, OnEnterLineNtf);
            Global.Messenger.RemoveListener<S2CEnterLineSuccessNtf>(DgMsgID.DgMsgID_GateServer_EnterLineSuccess, OnEnterLineSuccessNtf);
            Global.Messenger.RemoveListener<int>(DgMsgID.DgMsgID_GateServer_ReGateChatConnect, ReqGateChatConnect);

            if (tcpProtocol != null)
            {
                Close();
                tcpProtocol = null;
            }
        }

        //注册和交互服通信的服务
        private void InitConnection()
        {
            tcpProtocol.Init();
            tcpProtocol.RegisterService(new C2SMatchmakingService_Imp());
            tcpProtocol.RegisterService(new C2SC2SService_Imp());
            tcpProtocol.RegisterService(new C2SFriendService_Imp());
            tcpProtocol.RegisterService(new C2SPlayerServiceImp());
            tcpProtocol.RegisterService(new VIPPayServiceImp());
            tcpProtocol.RegisterService(new ChatServiceImpl());
            tcpProtocol.RegisterService(new C2SActivityServiceImpl());
            tcpProtocol.RegisterService(new C2SDynamicServiceImp());
            tcpProtocol.RegisterService(new StoreServiceImp());
            tcpProtocol.RegisterService(new C2SGuildServiceImpl());
            tcpProtocol.RegisterService(new C2SSignServiceImp());
            tcpProtocol.RegisterService(new C2SLobbyServiceImp());
            tcpProtocol.RegisterService(new C2SItemServiceImp());
            tcpProtocol.RegisterService(new C2SPromotionServiceImp());
            tcpProtocol.RegisterService(new C2SBuddyServiceImp());
            tcpProtocol.RegisterService(new C2SFowardServiceImp());
            tcpProtocol.RegisterService(new GameModel.C2SHonorService_Imp());
            tcpProtocol.RegisterService(new C2SDesignationServiceImp());
            tcpProtocol.RegisterService(new C2SLuckPackServiceImp());
            tcpProtocol.RegisterService(new TownServiceImp());
            tcpProtocol.RegisterService(new C2SNpcService());
            tcpProtocol.RegisterService(new C2TServiceImp());
            tcpProtocol.RegisterService(new BagUpdateImp());
            tcpProtocol.RegisterService(new NewDailyMissionServiceImp());
            tcpProtocol.RegisterService(new NewDailAchieveServiceImp());
            tcpProtocol.RegisterService(new C2SMatrixServiceImp());
            tcpProtocol.RegisterService(new C2GBattleServiceImp());
            tcpProtocol.RegisterService(new C2SCommonMissionServiceImp());
            tcpProtocol.RegisterService(new ChtChatServiceImpl());

            tcpProtocol.RegisterService(new BattlePassServiceImp());            
            tcpProtocol.RegisterService(new C2SCardDrawServiceImp());
            tcpProtocol.RegisterService(new CollectionTaskServiceImp());

            tcpProtocol.RegisterService(new C2STopSportsFinalServiceImp());

            tcpProtocol.RegisterService(new RedPointServiceImp());
        }

        /// <summary>
        /// Runs when the socket opens. The flag is cleared so IsConnect stays false until the gate
        /// answers, and the state machine enters Start before the session RPC; bReconnect chooses
        /// between resuming the saved session and asking for a new one.
        /// </summary>
        private void OnConnected()
        {            
            bConnectedSocial = false;
            Global.Messenger.Broadcast((Enum)DgMsgID.DgMsgID_GateServer_Connect);
            rootState.SwitchToStart();

            if (bReconnect)
            {
                ReqReSessionConnect();
            }
            else
            {
                ReqNewSessionConnect();
            }
        }

        public override void GotoEnd()
        {
            rootState.SwitchToEnd(NetDisconnectReason.client);
        }

        public override void GotoWait()
        {
            rootState.SwitchToWait();
        }

        //网络层异常
        private void OnError(CloseType errorID)
        {
            BuryPointManager.Instance().Step("Game_Enter_ConnetSocialError", null);
            DebugLogError(errorID);

            // Whatever the close type, both pings stop and the transport is finalised and closed
            // before the state machine is switched.
            socialPing.ClosePing();
            battlePing.ClosePing();

            tcpProtocol.Final();
            tcpProtocol.CloseConnectByLocal();
            
            // CloseByServer ends the connection with reason server, whatever state the machine is
            // in.
            if (errorID == CloseType.CloseByServer)
            {
                rootState.SwitchToEnd(NetDisconnectReason.server);
            }


            else if(errorID == CloseType.InitiativeDisconnect)
            {


                // Example in TimeStamp units: a first error at 100 stamps 100 and tries a silent
                // reconnect, one at 130 (30 later) does the same, and one at 170 (70 later, over
                // 60) ends with reason server.
                bool bNetDisconnect = false;
                if (bDisconnectedSocialByException == false)
                {
                    DisconnectedSocialtimeByException = TimeUtil.TimeStamp;
                    bDisconnectedSocialByException = true;
                }
                else
                {
                    float nChangeTime = TimeUtil.TimeStamp - DisconnectedSocialtimeByException;
                    if (nChangeTime > 60)
                    {
                        bNetDisconnect = true;
                    }
                }


                if (bNetDisconnect)
                {
                    rootState.SwitchToEnd(NetDisconnectReason.server);
                }
                else
                {                    
                    // The silent reconnect starts only from Start; in any other state this error
                    // changes nothing.
                    if (rootState.RootSubStateID == NetStateID.Start)
                    {
                        //静默重连
                        rootState.SwitchToSilentReconnect();
                    }
                }
            }

            else if (errorID == CloseType.PingTimeOut)
            {
                //超时重新链接
                if (rootState.RootSubStateID == NetStateID.Start)
                {
                    // A ping timeout opens the visible reconnect, again only from Start.
                    rootState.SwitchToReconnect(0, true);
                }
            }
            else
            {
                //客户端主动发起或其他异常情况，静默重连
                if (rootState.RootSubStateID == NetStateID.Start)
                {
                    //静默重连
                    rootState.SwitchToSilentReconnect();
                }
            }
        }

        private void ReqNewSessionConnect()
        {
            var request = new C2NNewSessionRequest();
            // The reply reaches OnNewSessionResponse through SetCallBack; the trailing lambda only
            // logs.
            RpcNet.stubGateS.NewSession(RpcNet.Instance.SetCallBack(OnNewSessionResponse), request, (response) =>
            {
                LSLog.LogError("OnNewSessionResponse Callback");
            });
        }

        /// <summary>
        /// An error or empty reply stops the chain with a log and leaves bConnectedSocial false; on
        /// success the id and token are saved for later resumes and the gate login is sent.
        /// </summary>
        private void OnNewSessionResponse(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error error = (Error)errorStub;
                LSLog.LogErrorEmphasis(error.code + " OnNewSessionResponse " + error.info);
                return;
            }

            if (responseStub == null)
            {
                LSLog.LogError("OnNewSessionResponse responseStub = null");
                return;
            }

            var response = (C2NNewSessionResponse)responseStub;

            sessionId = response.session_id;
            sessionToken = response.token;

            ReqGateSocialConnect();
        }

        private void ReqReSessionConnect()
        {
            var request = new C2NReconnectSessionRequest();
            request.session_id = sessionId;
            request.token = sessionToken;
            request.serial = this.tcpProtocol.GetSerialNumber();

            RpcNet.stubGateS.ReconnectSession(RpcNet.Instance.SetCallBack(OnReSessionConnectResponse), request, null);
        }

        /// <summary>
        /// An error reply sends the player back to login instead of retrying. On success only the
        /// flags are restored: unlike the gate login path, this path does not start the social
        /// ping, broadcast ConnectSucceed or re-request battle.
        /// </summary>
        private void OnReSessionConnectResponse(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error error = (Error)errorStub;

                OnReturnLogin();

                return;
            }

            if (responseStub == null)
            {
                LSLog.LogError("OnReSessionConnectResponse responseStub = null");
                return;
            }

            bConnectedSocial = true;
            bDisconnectedSocialByException = false;
        }

        private void OnReturnLogin()
        {
            OnConfirmChange();
        }

        /// <summary>
        /// GameConfig.bIsUseIxvovelLogin picks the logout path: without it a logout game state is
        /// broadcast and login waiting is flagged; with it the gate is closed if open, account
        /// switching is flagged and the login command is sent. Both paths close the login wait
        /// view.
        /// </summary>
        private void OnConfirmChange()
        {
            if (GameConfig.bIsUseIxvovelLogin == false)
            {
                Global.Messenger.Broadcast<string, object>(GMsgID.GMsgID_GameStatus_State, "logout", null);
                ConfigData.Instance.bWaitForLogin = true;
            }
            else
            {
                if (RpcNet.Instance.IsConnect(ServerType.GateServer))
                {
                    RpcNet.Instance.Close(ServerType.GateServer);
                }

                //切换账号
                HttpManager.switchAccount = true;

                WorldManager.Instance().ProMsgToState(UIMsgCmd.UIMSg_CmdLogin);
            }


            Global.Messenger.Broadcast(DgMsgID.DgMsgID_CloseLoginWaitView);
        }

        //客户端请求 登陆社交服
        private void ReqGateSocialConnect()
        {
            var request = new C2NLoginGateRequest();
            request.region_id = serverID;
            request.channel = HttpServer.LoginChannel;

            // The uid is the login name on the "OldServer" platform and the login UID on any
            // other.
            if (HttpManager.strPlatForm == "OldServer")
            {
                request.uid = HttpServer.LoginName;
            }
            else
            {
                request.uid = HttpServer.LoginUID;
            }


            RpcNet.stubGateS.LoginGate(RpcNet.Instance.SetCallBack(OnGateSocialConnectResponse), request, null);
        }

        private void OnGateSocialConnectResponse(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error error = (Error)errorStub;
                LSLog.LogErrorEmphasis(error.code + " OnGateSocialConnectResponse " + error.info);
                return;
            }

            if (responseStub == null)
            {
                LSLog.LogError("OnGateSocialConnectResponse responseStub = null");
                return;
            }

            bConnectedSocial = true;
            bDisconnectedSocialByException = false;
            // Because of the as-cast, the anti-addiction model receives null if the reply is not a
            // C2SLoginResponse.
            GameModel.AntiAddictionModel.Get().OnC2SLoginResponse(responseStub as C2SLoginResponse);

            socialPing.OnConnected();
            Global.Messenger.Broadcast(DgMsgID.DgMsgID_GateServer_ConnectSucceed);

            // bConnectBattle is true only after an earlier battle login succeeded, so after a gate
            // re-login the battle link is re-requested for the last stored BattleServer.serverID.
            if (RpcNet.Instance.bConnectBattle)
            {
                ReqGateBattleConnect(BattleServer.serverID);
            }
        }

        /// <summary>
        /// Called every Update; it turns a missed social heartbeat reported by the helper into a
        /// ping-timeout error on the transport.
        /// </summary>
        private void CheckSocialPingPacket()
        {
            if (tcpProtocol != null)
            {
                if (socialPing.CheckPingPacketError())
                {
                    tcpProtocol.SetPingTimeOutError();
                }
            }
        }

        /// <summary>
        /// sType is ignored; the value is always the social server ping.
        /// </summary>
        public override long GetPing(ServerType sType, bool bClient = false)
        {
            return socialPing.GetPing(bClient);
        }

        public long GetBattlePing(long playerGuid, bool isRobot = false)
        {
            return battlePing.GetPing(playerGuid, isRobot);
        }

        public int GetBattleNetType(long playerGuid, bool isRobot = false)
        {
            return battlePing.GetNetType(playerGuid, isRobot);
        }

        /// <summary>
        /// Handles the offline message. It does nothing after Finalized or while in Wait, and from
        /// any other state it forces the visible reconnect.
        /// </summary>
        private void OnReconnect()
        {
            if (tcpProtocol == null)
                return;

            if (rootState.RootSubStateID != NetStateID.Wait)
                rootState.SwitchToReconnect(0, true);
        }

        private void OnCheckSocialReConnect()
        {
            // A reconnect is made only while the social link is unacknowledged; int.Parse throws
            // FormatException if the stored port string is not numeric.
            if (!IsConnect())
            {
                //退到登录需要重连
                RpcNet.Instance.ReConnect(ServerType.GateServer, HttpServer.hCurServer.strHttpIP, int.Parse(HttpServer.hCurServer.strHttpPort), HttpServer.hCurServer.nZoneId);
            }
        }

        /// <summary>
        /// Logs one specific message for each listed close type and then always logs a generic
        /// line; any other close type gets only the generic line.
        /// </summary>
        private void DebugLogError(CloseType errorID)
        {
            if (errorID == CloseType.CONNECTFAILED)
            {
                LSLog.LogError("连接交互服务器失败！");
            }
            else if (errorID == CloseType.CloseByServer)
            {
                LSLog.LogError("交互服务器断开连接！");
            }
            else if (errorID == CloseType.InitiativeDisconnect)
            {
                LSLog.LogError("交互网络出现异常！");
            }
            else if (errorID == CloseType.Uninitialized)
            {
                LSLog.LogError("交互网络未连接！");
            }
            else if (errorID == CloseType.RequestTimeOut)
            {
                LSLog.LogError("交互网络请求超时！");
            }
            else if (errorID == CloseType.ReconnectErrorTimeOut)
            {
                LSLog.LogError("交互网络重连失败！");
            }
            else if (errorID == CloseType.PingTimeOut)
            {
                LSLog.LogError("交互网络客户端PING包超时！");
            }

            LSLog.LogError("交互网络断开了。。。。。。");
        }

        //进入Line回调
        private void OnEnterLineSuccessNtf(S2CEnterLineSuccessNtf ntf)
        {
            // Only this notification sets bConnectedTown; the enter-line RPC reply does not.
            bConnectedTown = true;

            
        }

        /// <summary>
        /// Town id, line and verify code are stored even while the socket is down, but the
        /// gate-town login is sent only when connected; otherwise the notification goes no further.
        /// </summary>
        private void OnEnterLineNtf(S2CEnterLineNtf ntf)
        {
            town_server_id = ntf.town_server_id;
            line = ntf.line;
            verify_code = ntf.verify_code;

            if (tcpProtocol.IsConnect())
            {


                var request = new C2NLoginGateTownRequest();
                request.server_id = ntf.town_server_id;
                RpcNet.stubGateS.LoginGateTown(RpcNet.Instance.SetCallBack(OnGateTownConnectResponse), request, null);
            }
        }

        private void OnGateTownConnectResponse(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error error = (Error)errorStub;
                LSLog.LogError(error.code + " OnGateTownConnectResponse " + error.info);
                return;
            }

            if (responseStub == null)
            {
                LSLog.LogError("OnGateTownConnectResponse responseStub = null");
                return;
            }

            // The enter-line request is left to CheckEnterLine in Update, which waits for a
            // nonzero player id.
            needCheckEnterLine = true;
        }

        private void CheckEnterLine()
        {
            // Example: if the town login is accepted while m_nPlayerID is 0, the flag stays set
            // and this check repeats each frame; once the id becomes 12345 the flag is cleared
            // first and exactly one request goes out.
            if (needCheckEnterLine && tcpProtocol.IsConnect())
            {
                if (GameModel.ModelLayer.Instance.playerModel.m_nPlayerID != 0)
                {
                    needCheckEnterLine = false;
                    ReqGateTownLineConnect();
                }
            }
        }

        /// <summary>
        /// Besides CheckEnterLine, this can be called directly; it sends whatever verify_code the
        /// last enter-line notification stored.
        /// </summary>
        public void ReqGateTownLineConnect()
        {
            var request = new C2TEnterLineRequest();
            request.verify_code = verify_code;
            request.user_id = GameModel.ModelLayer.Instance.playerModel.m_nPlayerID;

            RpcNet.stubTService.EnterLine(RpcNet.Instance.SetCallBack(OnGateEnterLineConnectResponse), request, null);
        }

        /// <summary>
        /// A successful reply changes no state here.
        /// </summary>
        private void OnGateEnterLineConnectResponse(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error error = (Error)errorStub;
                LSLog.LogError(error.code + " OnGateEnterLineConnectResponse " + error.info);
                return;
            }

            if (responseStub == null)
            {
                LSLog.LogError("OnGateEnterLineConnectResponse responseStub = null");
                return;
            }


        }

        public override void ReqGateBattleConnect(int serverId)
        {
            var request = new C2NLoginGateBattleRequest();
            request.server_id = serverId;
            // This stored id is what OnGateSocialConnectResponse re-requests after a gate
            // re-login.
            BattleServer.serverID = serverId;

            RpcNet.stubGateS.LoginGateBattle(RpcNet.Instance.SetCallBack(OnGateBattleConnectResponse), request, null);
        }

        private void OnGateBattleConnectResponse(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error error = (Error)errorStub;
                LSLog.LogError(error.code + " OnGateBattleConnectResponse " + error.info);
                return;
            }

            if (responseStub == null)
            {
                LSLog.LogError("OnGateBattleConnectResponse responseStub = null");
                return;
            }

            // Global flag: from here on, each successful gate login also re-requests the battle
            // login; constructing a new connection clears it.
            RpcNet.Instance.bConnectBattle = true;

            battlePing.OnConnected();
            Global.Messenger.Broadcast(DgMsgID.DgMsgID_BattleServer_ConnectSucceed);
        }

        /// <summary>
        /// Also called by the ReGateChatConnect messenger event with its int argument.
        /// </summary>
        public void ReqGateChatConnect(int serverId = 0)
        {
            var request = new C2NLoginGateChatRequest();
            request.server_id = serverId;//聊天服使用區服id沒用,所以可以不區分區服(socket連接類型限制了TcpService.cs的反序列化故傳回來的結果值會被忽略不計)

            RpcNet.stubGateS.LoginGateChat(RpcNet.Instance.SetCallBack(OnLoginGateChatResponse), request, null);
        }

        private void OnLoginGateChatResponse(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error error = (Error)errorStub;
                LSLog.LogError(error.code + " OnLoginGateChatResponse " + error.info);
                return;
            }

            if (responseStub == null)
            {
                LSLog.LogError("OnLoginGateChatResponse responseStub = null");
                return;
            }
            Global.Messenger.Broadcast(DgMsgID.DgMsgID_GateServer_ConnectChatSucceed);
        }
    }
}
