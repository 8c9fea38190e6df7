using System;
using System.Collections.Generic;
using GameData;
using GameModel;
using LitJson;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Login state (MSG_GOTO_LOGIN). It names the account, asks the platform for the server list,
    /// chooses the last used server (else the one the list recommends, else the first), connects
    /// the gate and, once the gate has logged the account in (DgMsgID_GateServer_ConnectSucceed),
    /// starts the after-login requests (LoginProtocolData, which ModelLayer drives until they are
    /// answered) and enters the lobby when they are answered (or after LOAD_WAIT_SECONDS).
    /// </summary>
    public class GameState_Login : GameState
    {
        public const string KEY_LOGIN_ACCOUNT = "LoginAccount";
        public const string KEY_LAST_SERVER = "LastChosenServerID";
        private const string METHOD_SERVER_LIST = "game.server.list";
        /// <summary>Seconds before an unanswered server list request is sent again.</summary>
        private const float RETRY_SECONDS = 5.0f;
        /// <summary>Longest wait for the after-login answers before the lobby is entered.</summary>
        private const float LOAD_WAIT_SECONDS = 30.0f;

        private bool m_bActive = false;
        private bool m_bWaitServerList = false;
        private bool m_bConnecting = false;
        private bool m_bLoadingData = false;
        private float m_fRetryTime = 0.0f;
        private float m_fLoadTime = 0.0f;

        public GameState_Login(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
            m_bActive = true;
            Global.Messenger.AddListener(DgMsgID.DgMsgID_GateServer_ConnectSucceed, OnGateLoginSucceed);
            Global.Messenger.AddListener<bool>(DgMsgID.START_SAND_PROTOCOL, OnSendProtocol);
            Global.Messenger.Broadcast(DgMsgID.MSG_CHANGEUSEENVIR, eUseEnvir.Client);
            BuryPointManager.Instance().Step("Login_Start", null);

            m_bConnecting = false;
            m_bLoadingData = false;
            InitAccount();
            AntiAddictionModel.Get().GetAntiAddictionConfig();
            RequestServerList();
        }

        protected override void OnStateEnd()
        {
            Global.Messenger.RemoveListener(DgMsgID.DgMsgID_GateServer_ConnectSucceed, OnGateLoginSucceed);
            Global.Messenger.RemoveListener<bool>(DgMsgID.START_SAND_PROTOCOL, OnSendProtocol);
            m_bActive = false;
            m_bLoadingData = false;
            m_bWaitServerList = false;
            m_bConnecting = false;
            base.OnStateEnd();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            if (m_bLoadingData)
            {
                m_fLoadTime += Time.deltaTime;
                if (m_fLoadTime >= LOAD_WAIT_SECONDS)
                {
                    Debug.LogWarning("GameState_Login: after-login data not all answered, entering the lobby");
                    EnterLobby();
                }
                return;
            }
            if (m_bWaitServerList)
            {
                m_fRetryTime += Time.deltaTime;
                if (m_fRetryTime >= RETRY_SECONDS)
                {
                    Debug.LogWarning("GameState_Login: no server list yet, asking again");
                    RequestServerList();
                }
            }
        }

        /// <summary>
        /// The account is the one stored by the last login; a first start uses the device id and
        /// stores it.
        /// </summary>
        private void InitAccount()
        {
            string account = PlayerPrefs.GetString(KEY_LOGIN_ACCOUNT, "");
            if (string.IsNullOrEmpty(account))
            {
                account = SystemInfo.deviceUniqueIdentifier;
                PlayerPrefs.SetString(KEY_LOGIN_ACCOUNT, account);
                PlayerPrefs.Save();
            }
            HttpServer.LoginUID = account;
            HttpServer.LoginName = account;
            HttpServer.LoginChannel = GameConfig.channelId;
            HttpServer.lastChosenServerID = PlayerPrefs.GetString(KEY_LAST_SERVER, "");
        }

        private void RequestServerList()
        {
            m_bWaitServerList = true;
            m_fRetryTime = 0.0f;
            if (WorldManager.manHttp == null)
            {
                Debug.LogError("GameState_Login: no HttpManager, InitGame has not run");
                return;
            }
            Dictionary<string, string> param = new Dictionary<string, string>();
            param["uid"] = HttpServer.LoginUID;
            param["channel"] = HttpServer.LoginChannel;
            param["version"] = GameConfig.localVersion;
            WorldManager.manHttp.PlatformSendPost(GameConfig.platformUrlData.gapiURL, METHOD_SERVER_LIST, OnServerList, param);
        }

        private void OnServerList(string data)
        {
            if (!m_bActive || !m_bWaitServerList)
                return;

            ServerListResponse res = null;
            try
            {
                res = JsonMapper.ToObject<ServerListResponse>(data);
            }
            catch (Exception e)
            {
                Debug.LogError("GameState_Login: bad server list: " + e.Message);
                return;
            }
            if (res == null || res.code != 0 || res.data == null || res.data.server_list == null || res.data.server_list.Length == 0)
            {
                Debug.LogError("GameState_Login: server list empty or refused: " + (res != null ? res.msg : data));
                return;
            }
            m_bWaitServerList = false;

            FillServerList(res.data);
            HttpDes server = ChooseServer(res.data);
            HttpServer.SetChosenServer(server);
            ConnectGate(server);
        }

        private static void FillServerList(ServerListResponseData data)
        {
            HttpServer.lstAllServerList.Clear();
            HttpServer.lstRecommend.Clear();
            HttpServer.lstMyServerList.Clear();
            for (int i = 0; i < data.server_list.Length; ++i)
            {
                ServerListData item = data.server_list[i];
                if (item == null)
                    continue;
                HttpDes des = HttpDes.FromListData(item);
                HttpServer.lstAllServerList.Add(des);
                if (item.zone == data.sid)
                    HttpServer.lstRecommend.Add(des);
                // A server where the account already has a role carries its player id.
                if (!string.IsNullOrEmpty(item.player_id))
                    HttpServer.lstMyServerList.Add(des);
            }
        }

        private static HttpDes ChooseServer(ServerListResponseData data)
        {
            HttpDes server = null;
            if (!string.IsNullOrEmpty(HttpServer.lastChosenServerID))
                server = HttpServer.GetServerInfo(HttpServer.lastChosenServerID);
            if (server == null && HttpServer.lstRecommend.Count > 0)
                server = HttpServer.lstRecommend[0];
            if (server == null)
                server = HttpServer.lstAllServerList[0];
            return server;
        }

        private void ConnectGate(HttpDes server)
        {
            int port;
            if (!int.TryParse(server.strHttpPort, out port))
            {
                Debug.LogError("GameState_Login: bad gate port " + server.strHttpPort);
                return;
            }
            Debug.Log("GameState_Login: connecting gate " + server.strHttpIP + ":" + port + " zone " + server.nZoneId);
            BuryPointManager.Instance().Step("Login_ConnectGate", null);
            m_bConnecting = true;
            RpcNet.Instance.Connect(ServerType.Gate, server.strHttpIP, port, server.nZoneId);
        }

        /// <summary>
        /// The gate has logged the account in: the server choice is kept for the next start, the
        /// after-login requests are queued and sent, and the lobby is entered.
        /// </summary>
        private void OnGateLoginSucceed()
        {
            if (!m_bConnecting)
                return;
            m_bConnecting = false;

            HttpServer.lastChosenServerID = HttpServer.curChosenServerID;
            PlayerPrefs.SetString(KEY_LAST_SERVER, HttpServer.curChosenServerID);
            PlayerPrefs.Save();
            BuryPointManager.Instance().Step("Login_Finish", null);

            LoginProtocolData.bSendStar = true;
            Global.Messenger.Broadcast(DgMsgID.REFRESH_NEW_PLAYER);
            m_bLoadingData = true;
            m_fLoadTime = 0.0f;
        }

        /// <summary>
        /// START_SAND_PROTOCOL false: every after-login request is answered; the player's unfinished
        /// orders are checked, then the lobby is entered.
        /// </summary>
        private void OnSendProtocol(bool bStart)
        {
            if (!bStart && m_bLoadingData)
            {
                CostInfoOrderManager.Instance.DoCheck();
                EnterLobby();
            }
        }

        private void EnterLobby()
        {
            if (!m_bLoadingData)
                return;
            m_bLoadingData = false;
            // The lobby city, as CopyEntryCtrl.OnGotoLobby enters it: group 1, copy 11, stage 111.
            sPVMParamInfo cityParam = sPVMParamInfo.Clear;
            cityParam.nGroupTempID = 1;
            cityParam.nCopyTempID = 11;
            cityParam.nStageTempID = 111;
            WorldManager.Instance().ProMsgToState<object[]>((int)msg.MSG_GOTO_LOBBY, new object[] { cityParam });
        }
    }
}
