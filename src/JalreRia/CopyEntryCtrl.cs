/*
 * Routes the client into and out of many kinds of battle scene: story copies, challenges,
 * matchmade PvP and team fights, offline rank PK, hero-war battles and spectating. Initialize
 * subscribes its handlers on Global.Messenger. Most entry paths first ask a center-side service
 * for a battle server, or receive one in a matchmaking notification. They store the server in
 * m_conInfo together with battleType and m_nCurType, then call RpcNet.Instance.LoginGateBattle.
 * When MSG_StartReconnect later arrives, DoReqEnterBattle uses battleType to choose the enter
 * request, and that request's reply turns the server battle seed into an LSBattleSeedData for
 * WorldManager's state machine under m_nCurType. Leaving goes through LeaveBattle, which clears
 * the shared flags, logs out of the battle gate and loads the lobby; match ids are decoded through
 * matcheData into fields on matchModel that later handlers switch on.
 */
using UnityEngine;
using System.Collections.Generic;
using protocol;
using GameData;
using libLockstep;
using BattleLogic;
using GameModel;
using System;
using ProtoBuf;
using net.Controller;
using LitJson;
using com.tencent.ysdk;

namespace JalreRia
{
    public class CopyEntryCtrl : IMsgPipe
    {
        /// <summary>
        /// Static, so every instance shares it. DoEnterBattle raises it; the leave paths,
        /// OnReturnLogin, EnterNormalCopy and Finalized lower it. OnReqReconnectEnterBattle reads
        /// it to choose between sending a first enter request and sending a battle reconnect
        /// request.
        /// </summary>
        static bool m_bEnterBattle = false;           // 角色是否已经进入了战斗

        /// <summary>
        /// Fixed group and copy ids that OnReqLuanDou sends to the copy service, always at level 1.
        /// </summary>
        private int m_nLuanGroupID = 100;
        private int m_nLuanCopyID = 5001;

        private int m_nPVRGroupID = 99;
        private int m_nPVRCopyID = 9901;
        private int m_nPVRSceneID = 99011;

        private int m_nPVPGroupID = 100;
        private int m_nPVPCopyID = 10001;
        private int m_nPVPSceneID = 100011;

        private string m_VoiceRoomId = "";
        
		
        /// <summary>
        /// Connection target of the battle being entered. Whichever handler learned the server
        /// writes it: the copy reply, a match notification, a reconnect address or the hero-war
        /// message. The enter requests read it later: ReqEnterCopy and the hero-war and offline
        /// requests send nSceneID, while ReqEnterPVP and ReqEnterTeam send strMatchKey. It is
        /// created once in Initialize and only overwritten, so fields that the latest path does not
        /// write keep their earlier values.
        /// </summary>
        protected CopyConnect m_conInfo;

        /// <summary>
        /// Public accessor over the static flag, so code outside this class can read or reset the
        /// enter state.
        /// </summary>
        public static bool bEnterBattle { get { return m_bEnterBattle; } set { m_bEnterBattle = value; } }

        /// <summary>
        /// Set by OnReconnect once the player accepts a reconnect address. While it is true,
        /// OnGotoLastCity skips reloading a lobby that is already shown. It also lets
        /// ResEnterTeamBattle enter a classic team battle immediately after restoring the match
        /// fields from the reply. LeaveBattle and OnReqLeaveChallengeBattle lower it.
        /// </summary>
        public static bool bIsReconnet = false;
        private bool m_bReconnetEnterBattle = false;		//断线重连
        /// <summary>
        /// In this class it is only lowered, in ResCancelMatchMaking after a waiting room was left
        /// successfully.
        /// </summary>
        public static bool g_bIsNeedShowPkMainPanel = false;//是否需要显示PK主界面
        /// <summary>
        /// This class only ever lowers it: when leaving or giving up a battle in ReqTeamScore,
        /// OnReqGetScore, OnReqLeaveChallengeBattle, OnReqLeaveWatchBattle and OnCancelReconnect.
        /// </summary>
        public static bool bIsNeedReqBattleAddr = false;  //是否需要向平台请求战斗地址


        /// <summary>
        /// Handoff between the network callback and the update loop. OnConnectWatchSuccess only
        /// sets it; the next Update lowers it and runs EnterWatchState, so the scene switch happens
        /// inside Update and not inside the connection callback.
        /// </summary>
        private static bool m_bEnterWatch = false;           // 角色是否已经进入观战
        PlayerListData m_dataPlayerList = null;
        /// <summary>
        /// Roster of the current battle's players. Each enter reply clears it and refills it from
        /// its player_list, and every leave path clears it again.
        /// </summary>
        PlayerOtherListData m_listPlayerData = null;

        //GM专用
        public static List<int> gmEnterCopyHeros = new List<int>();
        public static GMEnterCopy gmEnterCopy;
        //
        protocol.BattleSeedData offlinePkBattleSeed = null;

        /// <summary>
        /// Last team enter reply, kept by ResEnterTeamBattle because OnCanEnterBattle can run
        /// later, on MSG_Copy_CanEnterBattle, and reads its players, copy id, title and seed. It
        /// must be set before OnCanEnterBattle runs.
        /// </summary>
        protocol.C2GEnterDynamicBattleResponse m_response = null;
        DesignationModel designModel = null;

        /// <summary>
        /// Game state that the next battle scene is entered under. Each entry path sets it before
        /// its request is answered; the replies pass it to GotoSubState and CheckLoadingType.
        /// </summary>
        protected GameStateType m_nCurType;

        /// <summary>
        /// Decides which enter request DoReqEnterBattle sends after the gate login. The copy,
        /// challenge, offline PK and hero-war paths set it directly; the matchmaking and reconnect
        /// paths derive it from the match id through matchModel.
        /// </summary>
        EnBattleType battleType;

        /// <summary>
        /// Copy of the match id returned by the waiting-room replies, written together with
        /// matchModel.m_curMatchmaking_id.
        /// </summary>
        int m_curMatchmaking_id = 0;
        /// <summary>
        /// Match type of the PvP battle last entered or waited for. The buddy, map and artifact
        /// selection notifications switch on it to pick the lobby or the scene message.
        /// ResEnterPVPBattle and OnGotoLobbyWaitLoading set it; the match notifications do not.
        /// </summary>
        GameData.MatchType m_curPvpMatchtype=  0;
        /// <summary>
        /// Copy entry flag saved when a team match times out, so that OnConfirm_StartNow can put it
        /// back on pvmModel before the immediate retry. OnConfirm_StartNowCancel resets it to Null.
        /// </summary>
        private eCopyEnterFlag m_copyEnterFlag = 0;

        /////////////////////////////////////////////////////////////////////////////////
        //方法
        public virtual bool Initialize()
        {
            // Each handler is registered with its exact delegate signature, and Finalized removes
            // it with the same generic arguments. A signature change must be made in both places.
            Global.Messenger.AddListener(DgMsgID.MSG_StartReconnect, OnReqReconnectEnterBattle);
			Global.Messenger.AddListener(DgMsgID.MSG_Connect_SocialServer_fail, OnSocialReConnectFail);
			Global.Messenger.AddListener(DgMsgID.MSG_Connect_BattleServer_fail, OnRpcBattleConnectFail);
			
            Global.Messenger.AddListener(DgMsgID.MSG_Copy_ReqEnterNewbieBattle, OnReqEnterNewbieBattle);

            // Both handlers take an sCopyUnit built by the caller. A null unit is logged and
            // ignored, and m_nCurType is left as it was.
            Global.Messenger.AddListener<sCopyUnit>(DgMsgID.MSG_Copy_ReqEnterBattle, OnReqEnterBattle);
            Global.Messenger.AddListener<sCopyUnit>(DgMsgID.MSG_Copy_ReqEnterChallengeBattle, OnReqEnterChallengeBattle);

            Global.Messenger.AddListener(DgMsgID.MSG_Copy_ReqLeaveBattle, OnReqLeaveBattle);
            Global.Messenger.AddListener(DgMsgID.MSG_Copy_ReqLeaveChallengeBattle, OnReqLeaveChallengeBattle);
            Global.Messenger.AddListener(DgMsgID.MSG_GoNotGetScore, OnReqLeaveBattleNotGetScore);
			Global.Messenger.AddListener(DgMsgID.MSG_Copy_ReqLeaveTeamCopy, OnTeamCopyLeaveBattle);
            Global.Messenger.AddListener(DgMsgID.MSG_Copy_ReqLeaveDynamicBattle, OnReqLeaveDynamicBattle);
			
            Global.Messenger.AddListener(DgMsgID.MSG_Copy_ReqLuanDou, OnReqLuanDou);
			Global.Messenger.AddListener(DgMsgID.MSG_Copy_LoadFinished, OnCopyLoadFinished);
            //进入副本
            Global.Messenger.AddListener(DgMsgID.MSG_Copy_EnterFirstCopy, AutoEnterFirstCopy);

            //进入PVE
            Global.Messenger.AddListener<long>(DgMsgID.MSG_Copy_ReqEnterPVR, OnReqEnterPVR);
            // Leaving PVR is handled by ReqLeavePVP, which clears the roster and then runs the
            // ordinary leave.
            Global.Messenger.AddListener(DgMsgID.MSG_Copy_ReqLeavePVR, ReqLeavePVP);

            //进入比武
            Global.Messenger.AddListener<sCopyUnit>(DgMsgID.MSG_Copy_ReqEnterPVP, OnReqEnterPVP);

			//进入帮会比武
            Global.Messenger.AddListener<sCopyUnit, bool>(DgMsgID.MSG_Copy_ReqEnterGuildPVP, OnReqEnterGuildPVP);
            // Spectating starts one of two ways. A room id with a total time gives a third-person
            // watch whose seed arrives later; a full battle seed gives a first-person watch. Both
            // ways continue in ReqLoginGateCenter.
            Global.Messenger.AddListener<long, int>(DgMsgID.MSG_Video_CreateAudienceRoom, OnStartVideo);
            Global.Messenger.AddListener<BattleSeedData>(DgMsgID.MSG_Video_StartWatch, OnStartWatch);
            Global.Messenger.AddListener(DgMsgID.MSG_Video_ConnectWatchSuccess, OnConnectWatchSuccess);
            Global.Messenger.AddListener(DgMsgID.MSG_Video_DisconnectWatch, OnDisconnectWatch);
            Global.Messenger.AddListener(DgMsgID.MSG_Video_ReqLeaveVideoRoom, OnReqLeaveWatchBattle);
            // Asks whether the player has a battle to return to. A positive answer opens a
            // reconnect dialog in OnResbattleaddr.
            Global.Messenger.AddListener(DgMsgID.MSG_Copy_ReqBattleAddr, OnReqbattleaddr);
            Global.Messenger.AddListener<sCopyUnit>(DgMsgID.MSG_Copy_ReqEnterActive, OnReqEnterActive);

         
            // Console entry that builds a local battle seed from a list of integers and switches
            // scene without contacting any battle server.
            Global.Messenger.AddListener<List<int>>(DgMsgID.MSG_ConsoleEnterCopy, GMGoMap);
            Global.Messenger.AddListener(DgMsgID.MSG_GoDefaultCity, OnGoDefaultCity);
            Global.Messenger.AddListener(DgMsgID.MSG_GoCity, OnGoToCity);

            // Matchmaking lifecycle: start, lobby fight start, match found, final-stage switch,
            // server cancel, timeout and the two client cancel requests.
            Global.Messenger.AddListener<bool>(DgMsgID.MSG_Player_StartMatch, OnStartMatchMsg);
            Global.Messenger.AddListener<GameModel.LobbyStartFightParam>(DgMsgID.MSG_Copy_ReqLobbyStartFight, OnReqLobbyStartFight);
            Global.Messenger.AddListener<protocol.S2CMatchmakingMatchResultNtf>(DgMsgID.MSG_Notify_MatchOk, OnMatchResultNtf);
            Global.Messenger.AddListener<protocol.S2CTopSportsFinalStartNtf>(DgMsgID.MSG_Copy_SwitchBattle, OnSwitchBattle);
            Global.Messenger.AddListener<protocol.S2CMatchmakingCancelMatchNtf>(DgMsgID.MSG_Ntf_Cancel_Match, OnMatchMakingFailed);
            Global.Messenger.AddListener(DgMsgID.MSG_Notify_MatchTimeOver, OnMatchTimeOver);
            Global.Messenger.AddListener(DgMsgID.MSG_Req_Cancel_Match, OnCancelMatchMaking);


            Global.Messenger.AddListener(DgMsgID.MSG_Req_Cancel_Match_Player, OnNewCancelMatchMaking);

            // Forced exits: a kick notification logs out of the battle gate, and a server-side
            // close is handled like a failed reconnect.
            Global.Messenger.AddListener<G2CKickOutPlayerNtf>(DgMsgID.MSG_KickOutOffLine, OnKickPlayer);
            Global.Messenger.AddListener(DgMsgID.MSG_ServerBattleClose, OnServerBattleClose);

            Global.Messenger.AddListener(DgMsgID.MSG_Player_CopyFail, OnAgainCopy);

            // Dialog confirmations arrive through RegisterMsg instead of Global.Messenger. OK
            // reconnects using the dialog argument; cancel leaves the dynamic battle.
            RegisterMsg(MsgType.E_CONFIRM_OK, OnConfirm_OK);
            RegisterMsg(MsgType.E_CONFIRM_CANCEL, OnConfirm_Cancel);


            Global.Messenger.AddListener(DgMsgID.MSG_Copy_CanEnterBattle, OnCanEnterBattle);

            Global.Messenger.AddListener(DgMsgID.MSG_Copy_ReturnLogin, OnReturnLogin);

            Global.Messenger.AddListener(DgMsgID.MSG_Copy_ReqGetScore, OnReqGetScore);

            Global.Messenger.AddListener(DgMsgID.MSG_Copy_SendBattleInfo, OnSendBattleInfo);

            Global.Messenger.AddListener<CopyConnect>(DgMsgID.MSG_Copy_EnterHerosWar, OnEnterHerosWar);             //进入平台赛

            // Offline rank PK begins with a request to the async service; no battle server is
            // known at that point.
            Global.Messenger.AddListener<sCopyUnit, int, long>(DgMsgID.MSG_Copy_ReqEnterSocialOfflinePk, OnReqEnterOfflinePkToSocial);       //连接社交服进入平台赛之前
            Global.Messenger.AddListener(DgMsgID.MSG_LeaveAsync, OnReqLeaveAsyncBattle);     //离开排行榜pk主界面

            Global.Messenger.AddListener(DgMsgID.MSG_Copy_OfflinePkLoading, OfflinePkLoading);

            //挂机事件
            Global.Messenger.AddListener<bool>(DgMsgID.MSG_ApplicationPause, OnApplicationPause);
            Global.Messenger.AddListener<bool, bool>(DgMsgID.MSG_ApplicationPause_Local, OnApplicationPause_Local);

            Global.Messenger.AddListener(DgMsgID.MSG_CloseBattleConnect, OnCloseBattleConnect);
            Global.Messenger.AddListener(DgMsgID.MSG_GateItemSelect, OnGateItemSelect);

            Global.Messenger.AddListener<C2SGetDynamicScoreResponse>(DgMsgID.MSG_UpdateDynamicScoreResponse, OnUpdateDynamicScoreResponse);

            Global.Messenger.AddListener<S2CLobbyStartFightNtf>(DgMsgID.MSG_LOBBY_START_FIGHT_NTF, OnLobbyStartFightNtf);
            Global.Messenger.AddListener(DgMsgID.MSG_Req_ReConnect_GuildPkAddr, OnReqReConnectGuildPkAddr);

            // Pre-battle selection notifications for PvP. Depending on m_curPvpMatchtype and the
            // match id, they are cached on the free-fight or TSports model or re-broadcast.
            Global.Messenger.AddListener<G2CBuddySelectAllConfirmNtf>(DgMsgID.MSG_TSpSelectAllConfirm, OnNtfSelectAllConfirm);

            Global.Messenger.AddListener<G2CBuddySelectingNtf>(DgMsgID.MSG_BuddySelectingNtf, OnBuddySelectingNtf);
            Global.Messenger.AddListener<G2CBuddySelectNtf>(DgMsgID.MSG_BuddySelectNtf, OnG2CBuddySelect);
            Global.Messenger.AddListener<G2CBuddySelectFocusPosNtf>(DgMsgID.MSG_BuddySelectFocusPosNtf, OnG2CBuddySelectFoucs);
            Global.Messenger.AddListener<G2CArtifactSelectNtf>(DgMsgID.MSG_ArtifactSelectNtf, OnG2CArtifactSelect);
            Global.Messenger.AddListener<G2CBuddySelectWaitFinalyNtf>(DgMsgID.MSG_BuddySelectWaitFinalyNtf, OnG2CTSportsWaitFinaly);
            Global.Messenger.AddListener<G2CMapSelectingNtf>(DgMsgID.MSG_MapSelectingNtf, OnMapSelectingNtf);
            Global.Messenger.AddListener<G2CMapSelectNtf>(DgMsgID.MSG_MapSelectNtf, OnG2CMapSelect);
            Global.Messenger.AddListener<G2CMapSelectFocusPosNtf>(DgMsgID.MSG_MapSelectFocusPosNtf, OnG2CMapSelectFoucs);
            Global.Messenger.AddListener<G2CMapSelectWaitFinalyNtf>(DgMsgID.MSG_MapSelectWaitFinalyNtf, OnG2CMapWaitFinaly);
            Global.Messenger.AddListener<S2CLobbyBuddySelectAllConfirmNtf>(DgMsgID.MSG_Lobby_BuddySelectAllConfirmNtf, OnNtfSelectAllConfirmToWatcher);
            Global.Messenger.AddListener<int>(DgMsgID.MSG_GotoLobbyWaitLoading, OnGotoLobbyWaitLoading);

            // Title activation requests and expiry checks, unrelated to battle entry, also live on
            // this controller.
            Global.Messenger.AddListener<int, int, MessageCBDelegate>(DgMsgID.MSG_Req_SendDesignation, OnSendDesignation);
            Global.Messenger.AddListener<int>(DgMsgID.MSG_Req_CheckDesignation, CheckDesignationTime);

            Global.Messenger.AddListener<int, bool>(DgMsgID.MSG_Copy_Normal_Copy, EnterNormalCopy);
            Global.Messenger.AddListener<int>(DgMsgID.MSG_Copy_CheckCanEnterNext, CheckCanEnterNextCopy);

            Global.Messenger.AddListener<EPlayExitType>(DgMsgID.MSG_Copy_ExitWatch, ReportWatchVideoLog);
             // m_conInfo is created once here and reused by every later entry path. The three
             // models below are cached at this point, while the others are read through properties
             // on each use.
             m_conInfo = new CopyConnect();
             m_dataPlayerList = ModelLayer.Instance.playerListData;
             m_listPlayerData = ModelLayer.Instance.playerOtherListData;
             designModel = ModelLayer.Instance.designationModel;
             return true;
        }

        public void Finalized()
        {
            // Unsubscribes the handlers, logs out of any battle gate and lowers the entry flags,
            // so a later Initialize starts with no battle state.
            Global.Messenger.RemoveListener<int, int, MessageCBDelegate>(DgMsgID.MSG_Req_SendDesignation,OnSendDesignation);
            Global.Messenger.RemoveListener<int>(DgMsgID.MSG_Req_CheckDesignation, CheckDesignationTime);

			Global.Messenger.RemoveListener(DgMsgID.MSG_Copy_ReqEnterNewbieBattle, OnReqEnterNewbieBattle);
			Global.Messenger.RemoveListener(DgMsgID.MSG_Copy_ReqLeaveChallengeBattle, OnReqLeaveChallengeBattle);
			
            Global.Messenger.RemoveListener(DgMsgID.MSG_StartReconnect, OnReqReconnectEnterBattle);

            Global.Messenger.RemoveListener<sCopyUnit>(DgMsgID.MSG_Copy_ReqEnterBattle, OnReqEnterBattle);
            Global.Messenger.RemoveListener<sCopyUnit>(DgMsgID.MSG_Copy_ReqEnterChallengeBattle, OnReqEnterChallengeBattle);

            Global.Messenger.RemoveListener(DgMsgID.MSG_Copy_ReqLeaveBattle, OnReqLeaveBattle);

            Global.Messenger.RemoveListener(DgMsgID.MSG_GoNotGetScore, OnReqLeaveBattleNotGetScore);

            Global.Messenger.RemoveListener(DgMsgID.MSG_Copy_ReqLeaveDynamicBattle, OnReqLeaveDynamicBattle);
			
			Global.Messenger.RemoveListener(DgMsgID.MSG_Copy_ReqLeaveTeamCopy, OnTeamCopyLeaveBattle);

            Global.Messenger.RemoveListener(DgMsgID.MSG_Copy_ReqLuanDou, OnReqLuanDou);
			Global.Messenger.RemoveListener(DgMsgID.MSG_Copy_LoadFinished, OnCopyLoadFinished);
            //进入副本
            Global.Messenger.RemoveListener(DgMsgID.MSG_Copy_EnterFirstCopy, AutoEnterFirstCopy);

            //进入PVE
            Global.Messenger.RemoveListener<long>(DgMsgID.MSG_Copy_ReqEnterPVR, OnReqEnterPVR);
            Global.Messenger.RemoveListener(DgMsgID.MSG_Copy_ReqLeavePVR, ReqLeavePVP);

            //goto active scene
            Global.Messenger.RemoveListener<sCopyUnit>(DgMsgID.MSG_Copy_ReqEnterActive, OnReqEnterActive);

            Global.Messenger.RemoveListener<List<int>>(DgMsgID.MSG_ConsoleEnterCopy, GMGoMap);
			Global.Messenger.RemoveListener(DgMsgID.MSG_GoDefaultCity, OnGoDefaultCity);
			Global.Messenger.RemoveListener(DgMsgID.MSG_GoCity, OnGoToCity);
            Global.Messenger.RemoveListener<long,int>(DgMsgID.MSG_Video_CreateAudienceRoom, OnStartVideo);
            Global.Messenger.RemoveListener<BattleSeedData>(DgMsgID.MSG_Video_StartWatch, OnStartWatch);
            Global.Messenger.RemoveListener(DgMsgID.MSG_Video_ConnectWatchSuccess, OnConnectWatchSuccess);
            Global.Messenger.RemoveListener(DgMsgID.MSG_Video_DisconnectWatch, OnDisconnectWatch);
            Global.Messenger.RemoveListener(DgMsgID.MSG_Video_ReqLeaveVideoRoom, OnReqLeaveWatchBattle);

            //进入比武
			Global.Messenger.RemoveListener<sCopyUnit>(DgMsgID.MSG_Copy_ReqEnterPVP, OnReqEnterPVP);

			//进入帮会试炼
			Global.Messenger.RemoveListener<sCopyUnit, bool>(DgMsgID.MSG_Copy_ReqEnterGuildPVP, OnReqEnterGuildPVP);
			Global.Messenger.RemoveListener<S2CMatchmakingMatchResultNtf>(DgMsgID.MSG_Notify_MatchOk, OnMatchResultNtf);
            Global.Messenger.RemoveListener<S2CTopSportsFinalStartNtf>(DgMsgID.MSG_Copy_SwitchBattle, OnSwitchBattle);
            Global.Messenger.RemoveListener<bool>(DgMsgID.MSG_Player_StartMatch, OnStartMatchMsg);

            Global.Messenger.RemoveListener<GameModel.LobbyStartFightParam>(DgMsgID.MSG_Copy_ReqLobbyStartFight, OnReqLobbyStartFight);
            Global.Messenger.RemoveListener(DgMsgID.MSG_Req_Cancel_Match, OnCancelMatchMaking);

            Global.Messenger.RemoveListener(DgMsgID.MSG_Req_Cancel_Match_Player, OnNewCancelMatchMaking);
            Global.Messenger.RemoveListener<S2CMatchmakingCancelMatchNtf>(DgMsgID.MSG_Ntf_Cancel_Match, OnMatchMakingFailed);

			Global.Messenger.RemoveListener(DgMsgID.MSG_Copy_ReqBattleAddr, OnReqbattleaddr);
            Global.Messenger.RemoveListener<G2CKickOutPlayerNtf>(DgMsgID.MSG_KickOutOffLine, OnKickPlayer);
            Global.Messenger.RemoveListener(DgMsgID.MSG_ServerBattleClose, OnServerBattleClose);
            Global.Messenger.RemoveListener(DgMsgID.MSG_Player_CopyFail, OnAgainCopy);
			Global.Messenger.RemoveListener(DgMsgID.MSG_Copy_ReturnLogin, OnReturnLogin);
			Global.Messenger.RemoveListener(DgMsgID.MSG_Copy_ReqGetScore, OnReqGetScore);
			Global.Messenger.RemoveListener(DgMsgID.MSG_Copy_SendBattleInfo, OnSendBattleInfo);
			 
			Global.Messenger.RemoveListener(DgMsgID.MSG_Connect_SocialServer_fail, OnSocialReConnectFail);
			Global.Messenger.RemoveListener(DgMsgID.MSG_Connect_BattleServer_fail, OnRpcBattleConnectFail);

			Global.Messenger.RemoveListener<bool>(DgMsgID.MSG_ApplicationPause, OnApplicationPause);
            Global.Messenger.RemoveListener<bool, bool>(DgMsgID.MSG_ApplicationPause_Local, OnApplicationPause_Local);
			Global.Messenger.RemoveListener(DgMsgID.MSG_CloseBattleConnect, OnCloseBattleConnect);
			Global.Messenger.RemoveListener(DgMsgID.MSG_Copy_CanEnterBattle, OnCanEnterBattle);

            Global.Messenger.RemoveListener<CopyConnect>(DgMsgID.MSG_Copy_EnterHerosWar, OnEnterHerosWar);             //进入平台赛
            Global.Messenger.RemoveListener<sCopyUnit, int, long>(DgMsgID.MSG_Copy_ReqEnterSocialOfflinePk, OnReqEnterOfflinePkToSocial);       //连接社交服进入平台赛之前

            Global.Messenger.RemoveListener(DgMsgID.MSG_LeaveAsync, OnReqLeaveAsyncBattle);     //离开排行榜pk主界面

            Global.Messenger.RemoveListener(DgMsgID.MSG_Copy_OfflinePkLoading, OfflinePkLoading);

            Global.Messenger.RemoveListener(DgMsgID.MSG_GateItemSelect, OnGateItemSelect);

            Global.Messenger.RemoveListener<C2SGetDynamicScoreResponse>(DgMsgID.MSG_UpdateDynamicScoreResponse, OnUpdateDynamicScoreResponse);
            Global.Messenger.RemoveListener<S2CLobbyStartFightNtf>(DgMsgID.MSG_LOBBY_START_FIGHT_NTF, OnLobbyStartFightNtf);
            Global.Messenger.RemoveListener(DgMsgID.MSG_Req_ReConnect_GuildPkAddr, OnReqReConnectGuildPkAddr);

            Global.Messenger.RemoveListener<G2CBuddySelectingNtf>(DgMsgID.MSG_BuddySelectingNtf, OnBuddySelectingNtf);
            Global.Messenger.RemoveListener<G2CMapSelectingNtf>(DgMsgID.MSG_MapSelectingNtf, OnMapSelectingNtf);
            Global.Messenger.RemoveListener<G2CBuddySelectAllConfirmNtf>(DgMsgID.MSG_TSpSelectAllConfirm, OnNtfSelectAllConfirm);
            Global.Messenger.RemoveListener(DgMsgID.MSG_Notify_MatchTimeOver, OnMatchTimeOver);
            Global.Messenger.RemoveListener<G2CBuddySelectNtf>(DgMsgID.MSG_BuddySelectNtf, OnG2CBuddySelect);
            Global.Messenger.RemoveListener<G2CBuddySelectFocusPosNtf>(DgMsgID.MSG_BuddySelectFocusPosNtf, OnG2CBuddySelectFoucs);
            Global.Messenger.RemoveListener<G2CBuddySelectWaitFinalyNtf>(DgMsgID.MSG_BuddySelectWaitFinalyNtf, OnG2CTSportsWaitFinaly);
            Global.Messenger.RemoveListener<G2CArtifactSelectNtf>(DgMsgID.MSG_ArtifactSelectNtf, OnG2CArtifactSelect);
            Global.Messenger.RemoveListener<G2CMapSelectNtf>(DgMsgID.MSG_MapSelectNtf, OnG2CMapSelect);
            Global.Messenger.RemoveListener<G2CMapSelectFocusPosNtf>(DgMsgID.MSG_MapSelectFocusPosNtf, OnG2CMapSelectFoucs);
            Global.Messenger.RemoveListener<G2CMapSelectWaitFinalyNtf>(DgMsgID.MSG_MapSelectWaitFinalyNtf, OnG2CMapWaitFinaly);
            Global.Messenger.RemoveListener<S2CLobbyBuddySelectAllConfirmNtf>(DgMsgID.MSG_Lobby_BuddySelectAllConfirmNtf, OnNtfSelectAllConfirmToWatcher);
            Global.Messenger.RemoveListener<int>(DgMsgID.MSG_GotoLobbyWaitLoading, OnGotoLobbyWaitLoading);

            Global.Messenger.RemoveListener<int,bool>(DgMsgID.MSG_Copy_Normal_Copy, EnterNormalCopy);
            Global.Messenger.RemoveListener<int>(DgMsgID.MSG_Copy_CheckCanEnterNext, CheckCanEnterNextCopy);
            Global.Messenger.RemoveListener<EPlayExitType>(DgMsgID.MSG_Copy_ExitWatch, ReportWatchVideoLog);

			// OnCloseBattleConnect sends a gate logout even when no battle is open. The flags are
			// reset after that request.
			OnCloseBattleConnect();
			m_bEnterWatch = false;
			m_bEnterBattle = false;
			m_bReconnetEnterBattle = false;
        }

        public void Update()
        {
            // EnterWatchState runs at most once for each watch connection that sets the flag. The
            // flag is lowered before the call, so if it is set again during the call, that waits
            // for the next frame.
            if (m_bEnterWatch)
            {
                m_bEnterWatch = false;
                EnterWatchState();
            }
        }
        ///////////////////////////////////////////////////////////////////////////////////////////
        #region function

        void OnGoToCity()
        {
            // Same lobby path as OnGoDefaultCity, without the WorldManager check and its log line.
            OnGotoLobby();
        }

        void OnLeaveBattle()
        {
            LeaveBattle(false);
        }

        //主界面返回
        void OnGoDefaultCity()
        {
            // Only logs the missing WorldManager; OnGotoLobby still follows.
            if (WorldManager.Instance() == null)
            {
                Debug.LogError("WorldManager.Instance() == null!");
            }
            OnGotoLobby();   
        }

        //池中返回
        void OnGotoLastCity()
        {
            //断线重连就跳过加载城
            if (bIsReconnet && WorldManager.Instance().IsInLobby()) return;
            
			// Outside the reconnect-in-lobby case, returning to the last city loads the main lobby
			// as well. The last-city parameter checked by LeaveBattle only decides which of the
			// two callers reaches OnGotoLobby.
			OnGotoLobby();
		}

        public void OnOkHandler()
        {
            // Used as the OK callback of network-error dialogs. In the PVP state, frame sync is
            // stopped before the player is sent back to the city.
            if (m_nCurType == GameStateType.Cur_Game_State_PVP)
            {
                WorldManager.Instance().SetNeedSync(false);
            }

            OnGotoLastCity();
        }

		/// <summary>
		/// Loads the main lobby through WorldManager's state machine. It returns at once when the
		/// child state is already Lobby, unless isForceGotoLobby is set; ShowErrorCopyNotFind sets
		/// it and LeaveBattle clears it. The stored last city is reset first, and the lobby is then
		/// addressed with fixed ids.
		/// </summary>
		void OnGotoLobby()
		{
            //避免在主城下跳转
            if (WorldManager.Instance().GetGameChildStateID() == GameStateType.Cur_GameChild_State_Lobby && !isForceGotoLobby)
                return;
			// 重置上一次主城的参数
			WorldManager.Instance().m_LastCityParam = sPVMParamInfo.Clear;

			// Every lobby return uses the same parameters: group 1, copy 11, stage 111, stage
			// index 0 and an empty name.
			sPVMParamInfo cityParam = sPVMParamInfo.Clear;
			cityParam.nGroupTempID = 1;
			cityParam.nCopyTempID = 11;			
			cityParam.nStageTempID = 111;
			cityParam.nStageIndex = 0;
			cityParam.strName = "";

            //加载界面准备
			CheckLoadingType(GameStateType.Cur_GameChild_State_Lobby);
			// The loading scene type is broadcast first, then the chat and toolbar views are
			// closed, then the state change is requested with the lobby parameters and a false
			// flag.
			HideOtherPanel();

            WorldManager.Instance().ProMsgToState((int)MsgType.MSG_GotoMainViewCity, new object[] { cityParam, false });
		}

        // 关闭其他界面
        private void HideOtherPanel()
        {
            // Closes the simple chat view by name through the third-view message, then broadcasts
            // the toolbar close.
            Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_CloseThirdView, "UIChatSimpleCtrl");
            Global.Messenger.Broadcast(YSDKMsgType.MSG_Close_Toolbar);
        }
        #endregion

		
		#region 进入副本
        protected void ReqEnterBattleFromHttp(int nGroupID, int nCopyID,int nLevel)
        {
            // Shows the waiting circle, which ResEnterBattleFromTcp closes first thing on both
            // success and error. nLevel becomes copylevel: AutoEnterFirstCopy passes 0,
            // OnReqLuanDou passes 1, and OnReqEnterBattle passes the unit's level.
            Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_OpenThirdView, "UICircleCtrl");
            C2SCopyBattleRequest request = new C2SCopyBattleRequest();
            request.groupid = nGroupID;
            request.copyid = nCopyID;
            request.copylevel = nLevel;
            RpcNet.stubCopyS.CopyBattle(RpcNet.Instance.SetCallBack(ResEnterBattleFromTcp), request);
        }

        protected void ResEnterBattleFromTcp(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_CloseThirdView, "UICircleCtrl");
            // On error, a prompt keyed by the server error code is shown and the method stops.
            // m_conInfo, battleType and the state stay as they were, so no gate login follows.
            if (errorStub != null)
            {
                Error error = (Error)errorStub;
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + "ResEnterBattleFromTcp" + error.info);
                return;
            }

            if (responseStub == null)
            {
                LSLog.LogError("C2SCopyBattleResponse responseStub==null");
                return;
            }

            C2SCopyBattleResponse response = null;
            // battleType is set before the cast. It becomes ENBT_Copy even if the cast below
            // throws, in which case the gate login is skipped and only the exception message is
            // logged.
            battleType = EnBattleType.ENBT_Copy;
            try
            {
                response = (C2SCopyBattleResponse)responseStub;
                // The copy loading scene is announced before the gate login. The enter request
                // itself waits until MSG_StartReconnect reaches DoReqEnterBattle.
                CheckLoadingType(GameStateType.Cur_Game_State_Copy);

                {
                    // 连接副本服务器
                    m_conInfo.nGroupID = response.response.groupid;
                    // ReqEnterCopy later sends sceneid to the battle server. The IP and port are
                    // recorded, but only battle_server_id is passed to LoginGateBattle.
                    m_conInfo.nCopyID = response.response.copyid;
                    m_conInfo.strIP = response.response.ipaddr;
                    m_conInfo.nPort = response.response.port;
                    m_conInfo.nSceneID = response.response.sceneid;
                    m_conInfo.nServerID = response.response.battle_server_id;

                    RpcNet.Instance.LoginGateBattle(m_conInfo.nServerID);
                    // The reply also carries the player's profile, which is re-broadcast as a
                    // player info update.
                    Global.Messenger.Broadcast<PlayerProfile>(DgMsgID.MSG_Player_UpdatePlayerInfo, response.profile);
                }
            }
            catch (Exception ex)
            {
                LSLog.LogError(ex.Message);
            }
        }
		#endregion


		#region 连接副本服务器

        protected void ReqEnterChallengeBattleFromHttp( int nGroupID, int nCopyID, int nLevel, int nChallengeType, int trialID, int abyssID)
        {
            // The request carries only the copy id, challenge type, trial id and abyss id; group
            // and level are not sent. Unlike the plain copy path, no waiting circle is shown.
            C2SChallengeBattleRequest request = new C2SChallengeBattleRequest();
            request.copyid = nCopyID;
            request.challenge_type = nChallengeType;
            request.trialid = trialID;
            request.abyss_id = abyssID;
            RpcNet.stubChallenge.ChallengeBattle(RpcNet.Instance.SetCallBack(ResEnterChallengeBattleFromTcp), request);
        }
        protected void ResEnterChallengeBattleFromTcp(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                
                Error error = (Error)errorStub;
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " ResEnterChallengeBattleFromTcp " + error.info);
                return;
            }
            if (responseStub == null)
            {
                LSLog.LogError("C2SChallengeBattleResponse responseStub == null");
                return;
            }

            C2SChallengeBattleResponse response = null;
            // Challenges reuse ENBT_Copy, so after the gate login DoReqEnterBattle sends the same
            // EnterBattle request as a story copy. The loading scene is chosen for
            // Cur_Game_State_SMelee_PVM, which for challenge types 5 and 17 also closes that
            // challenge's main view.
            battleType = EnBattleType.ENBT_Copy;          
            try
            {
                response = (C2SChallengeBattleResponse)responseStub;
                CheckLoadingType(GameStateType.Cur_Game_State_SMelee_PVM);
                {
                    // 连接副本服务器
                    m_conInfo.nGroupID = response.response.groupid;
                    m_conInfo.nCopyID = response.response.copyid;
                    m_conInfo.strIP = response.response.ipaddr;
                    m_conInfo.nPort = response.response.port;
                    m_conInfo.nServerID = response.response.battle_server_id;
                    m_conInfo.nSceneID = response.response.sceneid;
                    // As with story copies, only the server id is used for the login; the scene id
                    // waits in m_conInfo for ReqEnterCopy.
                    RpcNet.Instance.LoginGateBattle(m_conInfo.nServerID);

                    Global.Messenger.Broadcast<PlayerProfile>(DgMsgID.MSG_Player_UpdatePlayerInfo, response.profile);
                 }
            }
            catch (Exception ex)
            {

                LSLog.LogError(ex.Message);
            }

        }

        #endregion


        #region 新手场景
        void OnReqEnterNewbieBattle()
        {
            // Builds the prologue battle entirely on the client, with no server round trip: one
            // player holding one buddy from template 2, handed straight to the state machine under
            // the Norlmal state.
            int NEWBIERTEMP_ID = 2;
            m_nCurType = GameStateType.Cur_Game_State_Norlmal;
            CheckLoadingType(m_nCurType);
           
            BattleSeedData battleSeedInfo = new BattleSeedData();

            // The misc entry must hold exactly three integers separated by ';': group, copy, first
            // stage. For example "1;2;3" gives group 1, copy 2, first stage 3. Any other count
            // logs an error and aborts before anything is entered, and a part that is not a number
            // makes int.Parse throw.
            string newbieScene = MiscData.GetString(eMiscParamID.NewbieScene);
            string[] splitStr = newbieScene.Split(';');
            if (splitStr.Length == 3)
            {
                battleSeedInfo.group_id = int.Parse(splitStr[0]);
                battleSeedInfo.copy_id = int.Parse(splitStr[1]);
                battleSeedInfo.first_stage_id = int.Parse(splitStr[2]);
            }
            else
            {
                LSLog.LogError("序章副本配置不正确 ！misc ID 2796 ");
                return;
            }

            // Scene type 2 here and battle type 2 further down match the type value for which
            // ConstructSeed replaces the hero list with the single template 2.
            battleSeedInfo.copy_scene_type = 2;
            battleSeedInfo.diff = 1;
            battleSeedInfo.level_id = 0;
            battleSeedInfo.mythic_level = 1;

            long nPlayerGuid = ModelLayer.Instance.playerModel.GetPlayerAttrInt64(PlayerAttrID.Guid);
            string sPlayerName = ModelLayer.Instance.playerModel.GetPlayerAttrString(PlayerAttrID.PlayerName);
            BuffItem buff = new BuffItem();
            buff.type = 1;
            buff.buff.Add(999);
            battleSeedInfo.buff_list.Add(buff);

            PlayerSeedData playerSeedInfo = new PlayerSeedData();
            playerSeedInfo.break_through = 90;
            BuddySeedData buddySeedInfo = new BuddySeedData();
            // The buddy guid is a fixed base plus the template id, so template 2 gets
            // 20011001100002. ParseBuddySeedData uses the same formula.
            buddySeedInfo.buddy_guid = 20011001100000L + NEWBIERTEMP_ID;
            buddySeedInfo.buddy_talent = new BuddyAttrTalent();
            buddySeedInfo.hp_percent = 1000;
            buddySeedInfo.is_autofight = false;
            buddySeedInfo.is_lost = false;

            // Needs a BuddyJH entry and a HeroTplData for template 2, with a skill list under key
            // 0; none of these is checked here. Each base attribute becomes one prop with its key
            // and value.
            BuddyJH buddyJh = DataLayer.Instance.entityTempData.GetBuddyJhByTplID(NEWBIERTEMP_ID);
            for (int i = 0; i < buddyJh.baseAttrList.Count; i++)
            {
                BattlePropItem prop = new BattlePropItem();
                prop.id = buddyJh.baseAttrList[i].nKey;
                prop.value = buddyJh.baseAttrList[i].nValue;
                buddySeedInfo.props.Add(prop);
            }

            SkillLevelTempData skillLevelTplata = DataLayer.Instance.skillLevelTplata;
            HeroTplData tpldata = DataLayer.Instance.entityTempData.GetEntityTempByID(NEWBIERTEMP_ID) as HeroTplData;
            // Only skills from list 0 that have level data are added, each at level 1 with the
            // configured cooldown. Skills without level data are skipped without a log.
            List<int> tempList = tpldata.dicListSkill[0];
            for (int j = 0; j < tempList.Count; j++)
            {

                SkillLevelBaseData skilldata = skillLevelTplata.GetSkillLevelData(tempList[j]);
                if (skilldata != null)
                {
                    SkillSeed skill = new SkillSeed();
                    skill.id = tempList[j];
                    skill.cd = skilldata.configData.m_nCD;
                    skill.level = 1;
                    buddySeedInfo.skills.Add(skill);
                }
            }
            buddySeedInfo.swop_cd = 5;
            buddySeedInfo.swop_round = 0;
            buddySeedInfo.template_id = NEWBIERTEMP_ID;

            playerSeedInfo.buddys.Add(buddySeedInfo);
            playerSeedInfo.camp = 1;
            playerSeedInfo.cur_left_star = 1;
            playerSeedInfo.cur_right_star = 1;
            playerSeedInfo.cur_star = 1;
            playerSeedInfo.fight_score = 0;
            playerSeedInfo.is_robot = 0;
            playerSeedInfo.level = 100;
            playerSeedInfo.nick_name = sPlayerName;
            playerSeedInfo.player_guid = nPlayerGuid;
            playerSeedInfo.pos_index = 1;
            playerSeedInfo.robot_attach_percent = 0;
            playerSeedInfo.robot_defense_percent = 0;
            playerSeedInfo.robot_hp_percent = 0;
            playerSeedInfo.rouse = 70;
            playerSeedInfo.seat_index = 0;
            playerSeedInfo.section_exp = 0;
            playerSeedInfo.master_show_info = null;

            battleSeedInfo.players.Add(playerSeedInfo);
            // The random seed is the client timestamp divided by 100 and truncated to int. For
            // example 1234567 gives 12345, so two seeds built within the same hundred units get
            // the same value.
            battleSeedInfo.random_seed = (int)(TimeUtil.ClientTimeStamp / (long)100);

            // Same fixed room id that ConstructSeed writes.
            battleSeedInfo.room_id = 20011001370000008;
            battleSeedInfo.self_seat_id = 0;
            battleSeedInfo.type = 2;
            // Fashion ids are filled after the player is added to the seed, from each buddy
            // template's skin attribute on the hero model.
            List<BuddySeedData> buddyList = battleSeedInfo.players[0].buddys;
            foreach (var temp in buddyList)
            {
                int fashion_id = ModelLayer.Instance.heroModel.GetAttrValueInt(temp.template_id, AttrID.ModelSkinID);
                temp.fashion_id = (int)fashion_id;
            }
            // ConstructBattleSeed turns the protocol seed into the lockstep seed the state machine
            // takes. MSG_CopyEntered is broadcast only after the state switch has been requested.
            LSBattleSeedData battleseed = LSBattleHelper.ConstructBattleSeed(battleSeedInfo);

            WorldManager.Instance().m_stateGameMain.GotoSubState((int)m_nCurType, new object[] { battleseed });
            Global.Messenger.Broadcast(DgMsgID.MSG_CopyEntered); 
        }
		#endregion


		#region 连接战斗服务器
        protected void ReqEnterPVRFromHttp(long PlayerGuid)
        {
        }
        #endregion
		
        protected void OnReconnect(object addr)
        {
            // Runs with the BattleConnectAddr that the reconnect dialog passes back. Sync server
            // addresses go to the lockstep helper first. The match id then restores battleType,
            // m_nCurType and the match type, sub-type and time limit on matchModel, so
            // DoReqEnterBattle picks the right request after the gate login.
            try
            {
                BattleConnectAddr strAddr = (BattleConnectAddr)addr;
                LibLockstepHelper.ConvertHostAddresses(strAddr.center_server_ip, strAddr.center_server_port, strAddr.sync_server_area);
                matchModel.m_curMatchmaking_id = strAddr.matchmaking_id;
                battleType = matchModel.GetBattleTypeByMatchID(matchModel.m_curMatchmaking_id);
                m_nCurType = matchModel.GetStateIDByMatchID(matchModel.m_curMatchmaking_id);
                matchModel.m_curMatchType = (GameData.MatchType)matcheData.GetTypeByMatchId(matchModel.m_curMatchmaking_id);
                matchModel.m_curSubMatchType = (GameData.MatchSubType)matcheData.GetSubTypeByMatchId(matchModel.m_curMatchmaking_id);
                matchModel.m_curMatchLimitTime = matcheData.GetMatchLimitTime(matchModel.m_curMatchmaking_id);

                m_conInfo.strIP = strAddr.strIP;
                m_conInfo.nPort = strAddr.nPort;
                m_conInfo.strMatchKey = strAddr.strMatchKey;
                // nSceneID is zeroed and the battle is addressed through strMatchKey, which
                // ReqEnterPVP and ReqEnterTeam send. Group and copy ids are left as they were.
                m_conInfo.nSceneID = 0;
                m_conInfo.nServerID = strAddr.nServerID;

                RpcNet.Instance.LoginGateBattle(m_conInfo.nServerID);

                // Raised only after LoginGateBattle returns. If anything above throws, it stays
                // false and only the exception message is logged.
                bIsReconnet = true;
            }
            catch (Exception ex)
            {
                LSLog.LogError(ex.Message);
            }
        }

        void DoEnterBattle()
        {
            // The flag is raised before the request is sent, so another MSG_StartReconnect
            // arriving during this enter takes the reconnect branch and does not enter a second
            // time.
            m_bEnterBattle = true;
            DoReqEnterBattle();
        }
        void DoReqReconnectEnterBattle()
        {
            // Only the user id is sent; the server is expected to know which battle the player
            // belongs to. The reply goes to ResReqReconnectEnterBattle.
            C2GReconnectRequest request = new C2GReconnectRequest();
            request.user_id = ModelLayer.Instance.playerModel.GetPlayerAttrInt64(PlayerAttrID.Guid);
            RpcNet.stubBS.Reconnect(RpcNet.Instance.SetCallBack(ResReqReconnectEnterBattle), request);
        }

        void OnReqReconnectEnterBattle()
        {
            // The first MSG_StartReconnect after an entry path sends the type-specific enter
            // request. Later ones, while the flag stays raised, send a battle reconnect request
            // instead.
            if (!m_bEnterBattle)
                DoEnterBattle();
            else
                DoReqReconnectEnterBattle();
        }


        //场景没有找到退出场景，让玩家重进从主城
        void ShowErrorCopyNotFind()
        {
            // Forcing the lobby flag lets OnGotoLobby run even when the child state is already
            // Lobby. LeaveBattle clears the flag again at its end.
            isForceGotoLobby = true;
            WorldManager.Instance().SetNeedSync(false);
            OnCloseBattleConnect();
            Global.Messenger.Broadcast(DgMsgID.MSG_Copy_ReconnectError);

        }

        void ResReqReconnectEnterBattle(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                // A reconnect error is handled as a battle that can no longer be joined: sync
                // stops, the battle gate is logged out and MSG_Copy_ReconnectError is broadcast.
                Error pError = (Error)errorStub;
                ShowErrorCopyNotFind();
            }

            if (responseStub == null)
            {
                LSLog.LogError("ResReqReconnectEnterBattle: responseStub == null");
                return;
            }

            C2GReconnectRequest req = null;
            C2GReconnectResponse resp = null;

            try
            {
                req = (C2GReconnectRequest)requestStub;
                resp = (C2GReconnectResponse)responseStub;
            }
            catch (Exception ex)
            {
                LSLog.LogError(ex.Message);
            }
        }

        void DoReqEnterBattle()
        {
            // Dispatch on battleType: PVR and PVP share ReqEnterPVP. A battleType not listed sends
            // nothing, and m_bEnterBattle stays raised by DoEnterBattle.
            if (battleType == EnBattleType.ENBT_Copy)
            {
                ReqEnterCopy();
            }
            else if (battleType == EnBattleType.ENBT_PVR)
            {
                ReqEnterPVP();
            }
            else if (battleType == EnBattleType.ENBT_PVP)
            {
                ReqEnterPVP();
            }else if(battleType == EnBattleType.ENBT_Team)
            {
                ReqEnterTeam();
            }
            else if (battleType == EnBattleType.ENBT_OfflinePk)
            {
                ReqEnterOfflinePkToBattle();
            }
            else if (battleType == EnBattleType.ENBT_AysncHeroWar)
            {
                ReqC2GEnterHeroesWarBattleRequest();
            }

            return;
        }

		void OnRpcBattleConnectFail()
        {
            OnBattleReConnectFail();
        }

        void OnBattleReConnectFail()
        {
            // Stops sync and shuts down RpcNet as a whole, not only the battle link.
            // m_bEnterBattle is not lowered here.
            WorldManager.Instance().SetNeedSync(false);
            RpcNet.Instance.Shutdown();
            m_bReconnetEnterBattle = false;
            Debug.LogError("OnBattleReConnectFail，设置EnterBattle为false");

            // 回到登录界面
            Global.Messenger.Broadcast(DgMsgID.MSG_BattleReConnectFail);
        }

		//社交聊天返回大厅
        void OnSocialReConnectFail()
        {
            // The outcome depends on the current state: in the lobby or role creation a social
            // failure is reported; in PVM, PVP, active or challenge states a battle reconnect
            // failure is reported. The two checks are independent, so a state matching both would
            // broadcast both messages.
            if (WorldManager.Instance().IsInLobby() || WorldManager.Instance().IsCreateRole())
            {
                Global.Messenger.Broadcast(DgMsgID.MSG_SocialReConnectFail);
            }
			if (WorldManager.Instance().IsInPvm() || WorldManager.Instance().IsInPVP() || WorldManager.Instance().IsInActive() || WorldManager.Instance().IsInChallenge())
			{
				// 回到登录界面
				Global.Messenger.Broadcast(DgMsgID.MSG_BattleReConnectFail);
			}
		}

        void OnConnectClose(Exception ex)
        {
            WorldManager.Instance().SetNeedSync(false);
            m_bEnterBattle = false;
			
            if (ex == null)
            {
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UE_Common_tipsDialogCtrl",
                    new object[]{ TipsDialogType.TipsDialogType_TipsWords,new TipsDialogUIData(PromptData.GetPrompt("NetWorkError")+"2", new Callback(OnOkHandler), null)});
            }
            else
            {   // 显示一个错误对话框
                string strErrInfo = ((System.Net.Sockets.SocketException)ex).ErrorCode.ToString();
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UE_Common_tipsDialogCtrl",
                    new object[] { TipsDialogType.TipsDialogType_TipsWords, new TipsDialogUIData(PromptData.GetPrompt("NetWorkErrorCode") + strErrInfo, new Callback(OnOkHandler), null) });
            }
        }


        void OnReqEnterBattle(sCopyUnit unit)
        {
            
            // m_nCurType comes from the unit, so the later enter reply switches to the state the
            // caller chose.
            if (unit != null)
            {
                m_nCurType = unit.type;
                ReqEnterBattleFromHttp(unit.nGroupID, unit.nCopyID,unit.nLevel);
            }
            else
            {
                LSLog.LogError("CopyEntryCtrl:OnReqEnterBattle:没有进入需要的相关数据！");
            }
        }      
        //进入主线下一副本
        void AutoEnterFirstCopy()
        {
            // Starts main-line copy 101 of group 1 at level 0 and records the copy, level and
            // MainLine flag on pvmModel. Enter_Battle_Before is set once the request has been
            // sent, before any reply.
            sCopyUnit unit = new sCopyUnit();
            unit.nGroupID = 1;
            unit.nCopyID = 101;
            unit.nLevel = 0;
            unit.type = GameStateType.Cur_Game_State_Copy;
            pvmModel.m_curCopyId = 101;
            pvmModel.level = 0;
            pvmModel.m_eCopyFlag = eCopyEnterFlag.MainLine;
            OnReqEnterBattle(unit);
            pvmModel.Enter_Battle_Before = true;
        }
        void OnReqEnterChallengeBattle(sCopyUnit unit)
        {
            if (unit != null)
            {
                // Same shape as OnReqEnterBattle, but the challenge type, trial id and abyss level
                // id travel with the request.
                m_nCurType = unit.type;
                ReqEnterChallengeBattleFromHttp(unit.nGroupID, unit.nCopyID, unit.nLevel, (int)unit.ChallengeCopyType, unit.trialId, unit.abyssLevelId);
            }
            else
            {
                LSLog.LogError("CopyEntryCtrl:OnReqEnterBattle:没有进入需要的相关数据！");
            }
        }
        void OnReqLeaveDynamicBattle()
        {
            // The Mentoc sub-type leaves through MSG_ReqLeaveHallPk. Every other sub-type reports
            // the team score and leaves at once through ReqTeamScore.
            if (matchModel.m_curSubMatchType == GameData.MatchSubType.Mentoc)
            {
                Global.Messenger.Broadcast(DgMsgID.MSG_ReqLeaveHallPk);
            }
            else
            {
                ReqTeamScore();
            }
        }

        void OnReqLeaveWatchBattle()
        {
            // Closes the watch gate first, then runs the ordinary leave, which also logs out of
            // any battle gate and loads the lobby.
            OnDisconnectWatch();
            LeaveBattle(false);
            bIsNeedReqBattleAddr = false;
        }

        void ReqTeamScore()
        {
            C2SGetDynamicScoreRequest request = new C2SGetDynamicScoreRequest();
            // Score fields are filled only when a lockstep game exists with both a fight record
            // and a timer; otherwise an empty request is sent. In both cases the leave runs
            // straight after sending and does not wait for OnCopyResDynamicScore.
            BattleLogic.LSGame lsGame = WorldManager.Instance().CurLSGame;
            if (lsGame != null)
            {
                if(lsGame.Main_EntityWorld.MatchFightRecord!=null && lsGame.MatchFightTimer!=null)
                {
                    request.boss_sum_hp = (long)(int)lsGame.Main_EntityWorld.MatchFightRecord.BossTotalHp;
                    request.change_buddy_cnt = lsGame.Main_EntityWorld.MatchFightRecord.ChangeBuddyCount;
                    request.killed_unit_cnt = lsGame.Main_EntityWorld.MatchFightRecord.KillBuddyCount;
                    request.min_life_percent = (int)lsGame.Main_EntityWorld.MatchFightRecord.GetMinLifePercent();
                    // Elapsed fight time is sent in whole seconds, truncated, so 12.9 seconds is
                    // sent as 12.
                    request.time = (int)lsGame.MatchFightTimer.GetPassingTimeToSecond();
                }
            }
            RpcNet.stubDynamicS.DynamicGetScore(RpcNet.Instance.SetCallBack(OnCopyResDynamicScore), request);
            LeaveBattle(false);
            bIsNeedReqBattleAddr = false;
        }

        public void OnCopyResDynamicScore(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error pError = (Error)errorStub;
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", pError.code);
                LSLog.LogError("OnResDynamicScore " + pError.info);
                return;
            }

            if (responseStub == null)
            {
                LSLog.LogError("C2SGetDynamicScoreResponse responseStub==null");
                return;
            }

            C2SGetDynamicScoreResponse request = null;

            try
            {
                request = (C2SGetDynamicScoreResponse)responseStub;
                // The reply is passed to OnUpdateDynamicScoreResponse, the same handler that runs
                // when the score arrives as MSG_UpdateDynamicScoreResponse.
                OnUpdateDynamicScoreResponse(request);
            }
            catch (Exception ex)
            {
                LSLog.LogError(ex.Message);
            }
        }

        void OnUpdateDynamicScoreResponse(C2SGetDynamicScoreResponse response)
        {
            // Re-broadcasts four parts of the score reply as they were received: PK info, profile,
            // skill list and team info.
            Global.Messenger.Broadcast<PKInfo>(DgMsgID.MSG_UpdatePkInfo, response.pkinfo);
            Global.Messenger.Broadcast<PlayerProfile>(DgMsgID.MSG_Player_UpdatePlayerInfo, response.profile);
            Global.Messenger.Broadcast<List<SkillDetailInfo>>(DgMsgID.MSG_UpdateDetailSkillList, response.skilllist);
            Global.Messenger.Broadcast<TeamInfo>(DgMsgID.MSG_UpdateTeamInfo, response.team);
        }

		void OnTeamCopyLeaveBattle()
		{
            // Leaves the team copy without sending any score request.
            LeaveBattle(false);       
		}

        void OnResLeaveDynamicBattle(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            ReqTeamScore();
        }

        void OnReqLeaveBattle()
        {
            ReqLeaveBattle();           
        }


        void OnReqLeaveChallengeBattle()
        {
            // The battle gate is logged out before the center connection is checked. Without a
            // center link the battle connection is still closed, but the roster, flags and scene
            // stay as they are.
            OnCloseBattleConnect();
            if (!RpcNet.Instance.IsConnect(ServerType.Center))
            {
                LSLog.Log(LSLogTag.LogicRefactor, "OnReqLeaveChallengeBattle IsConnect false");
                return;
            }

            sPVMParamInfo lastCityParam = WorldManager.Instance().GetLastCityParam();
            C2SChallengeScoreRequest request = new C2SChallengeScoreRequest();
            // The challenge score is requested with an empty request and no reply handler, and the
            // leave does not wait for it.
            RpcNet.stubChallenge.ChallengeScore(RpcNet.Instance.SetCallBack(), request);
            bIsNeedReqBattleAddr = false;

            m_listPlayerData.Clear();
            WorldManager.Instance().SetNeedSync(false);
            WorldManager.Instance().IsTeam = false;
            bIsReconnet = false;
            m_bEnterBattle = false;
            m_bReconnetEnterBattle = false;

            // When both the group and copy id are 0, the default city path is taken; otherwise the
            // last city path. Both paths end in the lobby load.
            sPVMParamInfo param = WorldManager.Instance().GetLastCityParam();
            if (param.nGroupTempID == 0 && param.nCopyTempID == 0)
            {
                OnGoDefaultCity();
            }
            else
            {
                OnGotoLastCity();
            }
        }

        void OnReqLeaveAsyncBattle()
        {
            // Unlike the challenge leave, the flags and roster are cleared before the center
            // check. The async score request has no reply handler, and the lobby is loaded
            // straight away.
            OnCloseBattleConnect();
            m_bEnterBattle = false;
            m_bReconnetEnterBattle = false;
            m_listPlayerData.Clear();
            if (!RpcNet.Instance.IsConnect(ServerType.Center))
            {
                LSLog.Log(LSLogTag.LogicRefactor, "OnReqLeaveAsyncBattle IsConnect false");
                return;
            }
            C2SGetAsyncScoreRequest request = new C2SGetAsyncScoreRequest();
            RpcNet.stubAsyncS.GetAsyncScore(RpcNet.Instance.SetCallBack(), request);
            OnGoDefaultCity();
        }

        protected void OnReqLeaveBattleNotGetScore()
        {
            // Leaves without sending any score request.
            LeaveBattle(false);
        }

        void OnReqLuanDou()
        {
            // The state is set before the request, so the copy reply and the later enter reply run
            // under LuanDou. Group and copy come from the fixed fields.
            m_nCurType = GameStateType.Cur_Game_State_LuanDou;
            ReqEnterBattleFromHttp(m_nLuanGroupID, m_nLuanCopyID,1);
        }

        void OnReqEnterPVR(long PlayerGuid)
        {
            m_nCurType = GameStateType.Cur_Game_State_PVR;
            ReqEnterPVRFromHttp(PlayerGuid);
        }

        void OnReqEnterPVP(sCopyUnit unit)
        {
            // Compares the player's own team-member ping with the configured poor-network
            // threshold. Above it, a dialog offers to continue, and its OK button passes the same
            // unit to OnReqEnterPVPOK. For example, with a threshold of 150, a ping of 200 shows
            // the dialog, while a ping of 150 goes straight to the waiting room.
            long playerGuid = ModelLayer.Instance.playerModel.GetPlayerAttrInt64(PlayerAttrID.Guid);
            int ping = ModelLayer.Instance.playerModel.GetTeamMemberPing(playerGuid);
            int poorValue = DataLayer.Instance.miscData.NetworkPoorValue;
            if (ping>poorValue)
            {
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UE_Common_tipsDialogCtrl", new object[]{ TipsDialogType.TipsDialogType_TipsWords,new TipsDialogUIData(
                    PromptData.GetPrompt("NetworkIsPoor"), OnReqEnterPVPOK, unit, null, null)});
            }else
            {
                ReqMatchmakingCreateWaitingRoom(unit);
            }            
        }

        public void OnReqEnterPVPOK(object arg)
        {
            // Dialog callbacks carry an object argument, so the unit is cast back here.
            ReqMatchmakingCreateWaitingRoom((sCopyUnit)arg);
        }

        void OnReqEnterGuildPVP(sCopyUnit unit, bool startMatch_Now = true)
        {
            // Guild PvP rooms are created with anyone_can_enter false. With startMatch_Now, the
            // reply goes to ResCreateWaitingRoom, which may start matching by type; otherwise only
            // the room is created and the match fields are recorded.
            if (startMatch_Now)
            {
                ReqMatchmakingCreateWaitingRoom(unit, false);
            }
            else
            {
                Only_MatchmakingCreateWaitingRoom(unit, false);
            }
        }

        void OnStartVideo(long roomId, int totalTime)
        {
            // Third-person watch of a live room. Only the room id and total time are known here;
            // the battle seed and match type arrive with the watch-gate reply.
            WatchBattleData.watchBattleRoomId = roomId;
            WatchBattleData.battleTotalTime = totalTime;
            WatchBattleData.stateType = GameStateType.Cur_GameChild_State_WatchMidBattle;
            WatchBattleData.watchView = RoomAngleOfView.Third;     // 固定第三视角
            ReqLoginGateCenter();
        }

        void OnStartWatch(BattleSeedData battle_seed)
        {
            // A first-person watch already has the seed, so the room id and match type are read
            // from it. Hall matches are watched in the Active state; both free-fight types and
            // every other type use PVP.
            WatchBattleData.watchBattleSeed = battle_seed;
            WatchBattleData.watchBattleRoomId = (long)battle_seed.room_id;
            WatchBattleData.matchType =(GameData.MatchType)matcheData.GetTypeByMatchId(battle_seed.matchmaking_id);
            switch (WatchBattleData.matchType)
            {
                case GameData.MatchType.Hall:
                    WatchBattleData.stateType = GameStateType.Cur_Game_State_Active;
                    break;
                case GameData.MatchType.PvpFreeFight_1v1:
                case GameData.MatchType.PvpFreeFight_2v2:
                    WatchBattleData.stateType = GameStateType.Cur_Game_State_PVP;
                    break;
                default:
                    WatchBattleData.stateType = GameStateType.Cur_Game_State_PVP;
                    break;
            }
            WatchBattleData.watchView = RoomAngleOfView.First;     // 固定第一视角
            ReqLoginGateCenter();
        }

        void OnConnectWatchSuccess()
        {
            BattleLogic.LSGame.WatchLog("Connect WatchServer Success ");
            // A room id of 0 marks a watch that has already been entered, because EnterWatchState
            // zeroes it. A connection reported after that does not enter again.
            if (WatchBattleData.watchBattleRoomId > 0)
                m_bEnterWatch = true;
        }

        void OnDisconnectWatch()
        {
            // Closing the watch gate here is also the first step of OnReqLeaveWatchBattle.
            RpcNet.Instance.Close(ServerType.GateWacthBattle);
        }

        void EnterWatchState()
        {
            // Zeroing the room id ends this watch and stops a later OnConnectWatchSuccess from
            // starting it again. Cached free-fight selection state is dropped, so the watched
            // battle does not inherit earlier selections.
            WatchBattleData.watchBattleRoomId = 0;     // 表示观战结束了
            freeFightModel.BuddySelectInfo = null;
            freeFightModel.MapSelectInfo = null;
            freeFightModel.BuddySelectFinaly = null;
            freeFightModel.MapSelectFinaly = null;
            LSBattleSeedData battleseed = LSBattleHelper.ConstructBattleSeed(WatchBattleData.watchBattleSeed);
            battleseed.selfView = WatchBattleData.watchView;
            // If a lockstep game is still running, the switch goes through the mid-battle child
            // state with the watch state as its target; otherwise the watch state is entered
            // directly with the seed.
            if (WorldManager.Instance().CurLSGame != null)
            {
                object[] args = new object[] { battleseed };
                WorldManager.Instance().m_stateGameMain.GotoSubState((int)GameStateType.Cur_GameChild_State_Mid_Battle, new object[] { GameStateType.Cur_GameChild_State_WatchMidBattle, args });
            }
            else
            {
                WorldManager.Instance().m_stateGameMain.GotoSubState((int)GameStateType.Cur_GameChild_State_WatchMidBattle, new object[] { battleseed });
            }
            // The watch loading view is announced after the state switch is requested and receives
            // the seed as its parameter.
            CheckLoadingTypeWithParam(WatchBattleData.stateType, WatchBattleData.matchType,battleseed);
        }

        void ReqLoginGateCenter()
        {
            // Nothing happens for a room id of 0 or below. Otherwise the watch center connection
            // continues in OnReqGetWatchIP.
            if (WatchBattleData.watchBattleRoomId > 0)
            {
                RpcNet.Instance.ConnectWatchCenter(OnReqGetWatchIP);
            }
        }

        void OnReqGetWatchIP()
        {
            BattleLogic.LSGame.WatchLog(" Req GetWatchGate IP Seed");
            // Asks the watch center which gate serves the room stored in WatchBattleData.
            C2WGetWatchGateRequest request = new C2WGetWatchGateRequest();
            request.room_id = WatchBattleData.watchBattleRoomId;
            RpcNet.stubWatchCenterS.GetWatchGate(RpcNet.Instance.SetCallBack(OnResGetWatchIP), request);
        }

        void OnResGetWatchIP(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            BattleLogic.LSGame.WatchLog(" Res GetWatchGate IP Seed");
            // The waiting circle is closed on every outcome, before the error and null checks.
            Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_CloseThirdView, "UICircleCtrl");
            if (errorStub != null)
            {
                Error pError = (Error)errorStub;
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", pError.code);
                LSLog.LogError("C2WGetWatchGateRequest ErrorCode : " + pError.code.ToString());
                return;
            }

            if (responseStub == null)
            {
                LSLog.LogError("C2WGetWatchGateRequest responseStub == null");
                return;
            }

            C2WGetWatchGateResponse res = (C2WGetWatchGateResponse)responseStub;
            // The gate host, port and server id are kept on WatchServer and used for the connect
            // call below.
            WatchServer.ip = res.gate_host;
            WatchServer.port = res.gate_port;
            WatchServer.serverID = res.gate_svr_id;

            // 如果是第三视角
            if (WatchBattleData.watchView == RoomAngleOfView.Third)
            {
                // A third-person watch started without a seed, so the seed and match type are
                // taken from this reply and the room is added to the watched list. A first-person
                // watch keeps the seed from OnStartWatch.
                WatchBattleData.watchBattleSeed = res.battle_seed;
                WatchBattleData.matchType = (GameData.MatchType)matcheData.GetTypeByMatchId(res.battle_seed.matchmaking_id);
                lobbyRoomModel.AddWatchedList(WatchBattleData.watchBattleRoomId, WatchBattleData.matchType);
            }

            BattleLogic.LSGame.WatchLog("WatchServer.ip : " + WatchServer.ip + "  port : " + WatchServer.port.ToString());
            // 连接视频映射服
            RpcNet.Instance.Connect(ServerType.GateWacthBattle, WatchServer.ip, WatchServer.port, WatchServer.serverID);
        }

        public void Only_MatchmakingCreateWaitingRoom(sCopyUnit unit, bool anyCanEnter = true)
        {

            // Creates a waiting room without starting a match. The id is always computed from copy
            // id, level and match type, with no special case for Normal matches.
            C2SMatchmakingCreateWaitingRoomRequest request = new C2SMatchmakingCreateWaitingRoomRequest();
            request.anyone_can_enter = anyCanEnter;
            request.matchmaking_id = matcheData.CalculateMatchId(unit.nCopyID, unit.nLevel, (int)unit.MatchType);
            matchModel.m_curCopyUnit = unit;
            // When the matchmaking stub cannot be used, nothing is sent and a prompt is shown, but
            // matchModel.m_curCopyUnit has already been replaced.
            if (RpcNet.CanStubSMBSUse)
            {
                RpcNet.stubSMBS.CreateWaitingRoom(RpcNet.Instance.SetCallBack(ResOnly_MatchmakingCreateWaitingRoomCreateWaitingRoom), request);
            }
            else
            {
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", PromptData.GetPrompt("CantConnectToMathServer"));
            }
        }


        void ResOnly_MatchmakingCreateWaitingRoomCreateWaitingRoom(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error pError = (Error)errorStub;
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", pError.code);
                return;
            }
            if (responseStub == null)
                return;
            C2SMatchmakingCreateWaitingRoomRequest req = null;
            C2SMatchmakingCreateWaitingRoomResponse response = null;
            try
            {
                req = (C2SMatchmakingCreateWaitingRoomRequest)(requestStub);
                response = (C2SMatchmakingCreateWaitingRoomResponse)(responseStub);
            }
            catch (Exception ex)
            {
                LSLog.Log(LSLogTag.LogicRefactor, ex.Message);
                return;
            }
            // Match type, sub-type and time limit are derived from the id the server returned, not
            // from the one requested.
            m_curMatchmaking_id = response.matchmaking_id;
            matchModel.m_curMatchmaking_id = response.matchmaking_id;
            matchModel.m_curMatchType = (GameData.MatchType)matcheData.GetTypeByMatchId(matchModel.m_curMatchmaking_id);
            matchModel.m_curSubMatchType = (GameData.MatchSubType)matcheData.GetSubTypeByMatchId(matchModel.m_curMatchmaking_id);
            matchModel.m_curMatchLimitTime = matcheData.GetMatchLimitTime(m_curMatchmaking_id);
        }


        #region 创建战斗房间
        public void ReqMatchmakingCreateWaitingRoom(sCopyUnit unit, bool anyCanEnter = true)
        {
            // Normal matches use a fixed PVP match id per match type; every other type computes
            // the id from copy id, level and match type. The unit is kept on matchModel, where the
            // team, invite and start-now paths read it later.
            C2SMatchmakingCreateWaitingRoomRequest request = new C2SMatchmakingCreateWaitingRoomRequest();
            request.anyone_can_enter = anyCanEnter;
            if (unit.MatchType == GameData.MatchType.Normal)
                request.matchmaking_id = matcheData.GetPVPMatchId((int)unit.MatchType);
            else
                request.matchmaking_id = matcheData.CalculateMatchId(unit.nCopyID, unit.nLevel, (int)unit.MatchType);
            matchModel.m_curCopyUnit = unit;
            if (RpcNet.CanStubSMBSUse)
            {
                RpcNet.stubSMBS.CreateWaitingRoom(RpcNet.Instance.SetCallBack(ResCreateWaitingRoom), request);
            }
            else
            {
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", PromptData.GetPrompt("CantConnectToMathServer"));
            }
        }
        /// <summary>
        /// 请求立即开始战斗宏观
        /// </summary>
        public void StartNow_MatchmakingCreateWaitingRoom(sCopyUnit unit)
        {
            // Used to retry a timed-out team match at once. A null unit sends nothing. The time
            // limit is computed from the requested id up front, and the reply starts matching with
            // start_now true.
            if (unit !=null)
            {
                C2SMatchmakingCreateWaitingRoomRequest request = new C2SMatchmakingCreateWaitingRoomRequest();
                request.matchmaking_id = matcheData.CalculateMatchId(unit.nCopyID, unit.nLevel, (int)unit.MatchType);
                matchModel.m_curMatchLimitTime = matcheData.GetMatchLimitTime(request.matchmaking_id);
                matchModel.m_curCopyUnit = unit;
                if (RpcNet.CanStubSMBSUse)
                {
                    RpcNet.stubSMBS.CreateWaitingRoom(RpcNet.Instance.SetCallBack(ResStartNow_MatchmakingCreateWaitingRoom), request);
                }
                else
                {
                    Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", PromptData.GetPrompt("CantConnectToMathServer"));
                }
            }
            
        }
        /// <summary>
        /// 立即开始战斗返回
        /// </summary>
        void ResStartNow_MatchmakingCreateWaitingRoom(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error pError = (Error)errorStub;
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", pError.code);
                return;
            }
            if (responseStub == null)
                return;
            C2SMatchmakingCreateWaitingRoomResponse response = (C2SMatchmakingCreateWaitingRoomResponse)(responseStub);
            m_curMatchmaking_id = response.matchmaking_id;
            matchModel.m_curMatchmaking_id = m_curMatchmaking_id;
            matchModel.m_curMatchType = (GameData.MatchType)matcheData.GetTypeByMatchId(matchModel.m_curMatchmaking_id);
            matchModel.m_curSubMatchType = (GameData.MatchSubType)matcheData.GetSubTypeByMatchId(matchModel.m_curMatchmaking_id);
            matchModel.m_curMatchLimitTime = matcheData.GetMatchLimitTime(m_curMatchmaking_id);
            // Starts immediately but keeps the ping check, so a poor connection still shows the
            // warning dialog first.
            OnReqStartMatch(true, true);
        }
		///
        void OnReqEnterActive(sCopyUnit unit)
        {
            if (unit != null)
            {
                // An active scene is entered through matchmaking: the state is recorded first, and
                // the rest follows the ordinary waiting-room path.
                m_nCurType = unit.type;
                ReqMatchmakingCreateWaitingRoom(unit);
            }
            else
            {
                LSLog.LogWarning("CopyEntryCtrl:OnReqEnterActive:没有进入需要的相关数据！");
            }
        }

        void ResCreateWaitingRoom(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error pError = (Error)errorStub;
                // Server code 3601 is shown as prompt 300040 here; every other code is shown
                // unchanged.
                int errorCode = pError.code == 3601 ? 300040 : pError.code;
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", errorCode);
                LSLog.Log(LSLogTag.LogicRefactor, "ResCreateWaitingRoom---error.code:" + pError.code.ToString() + "error.info" + pError.info);
                return;
            }
            if (responseStub == null)
                return;
            C2SMatchmakingCreateWaitingRoomRequest req = null;
            C2SMatchmakingCreateWaitingRoomResponse response = null;
            try
            {
                req = (C2SMatchmakingCreateWaitingRoomRequest)(requestStub);
                response= (C2SMatchmakingCreateWaitingRoomResponse)(responseStub);
            }
            catch (Exception ex)
            {
                LSLog.LogException( ex);
                return;
            }
            m_curMatchmaking_id = response.matchmaking_id;
            matchModel.m_curMatchmaking_id = response.matchmaking_id;
            matchModel.m_curMatchType = (GameData.MatchType)matcheData.GetTypeByMatchId(matchModel.m_curMatchmaking_id);
            matchModel.m_curSubMatchType = (GameData.MatchSubType)matcheData.GetSubTypeByMatchId(matchModel.m_curMatchmaking_id);
            matchModel.m_curMatchLimitTime = matcheData.GetMatchLimitTime(matchModel.m_curMatchmaking_id);
			
			
            // Branching uses the type and sub-type just derived from the returned id, plus the
            // level-team mode the caller set on matchModel earlier.
            GameData.MatchSubType subMtype = matchModel.m_curSubMatchType;
            GameData.MatchType mType = matchModel.m_curMatchType;
            var LevelTeamMode = matchModel.m_curLevelTeamMode;
               
			bool bNeedWaitingRoom = false;


            switch (mType)
            {
                // Team matches split by sub-type. The classic Team sub-type only prepares the
                // member list. LevelTeam in Quick mode starts matching at once. LevelTeam in
                // Invite mode, Mentoc, FriendTeam and KungFuLevelEasy put the player alone in the
                // team list and announce the created room.
                case GameData.MatchType.Team:
					bNeedWaitingRoom = true;
					if (subMtype == GameData.MatchSubType.Team)
                    {
                        ProcessClassicTeamRes();
                    }
                    else if (subMtype == GameData.MatchSubType.LevelTeam)  //组队模式
                    {
                        if (LevelTeamMode == GameData.MatchLevelTeamMode.Quick)//快速组队匹配
                        {
							ProcessQuickLevelTeamRes();
							bNeedWaitingRoom = false;
                        }
						else if(LevelTeamMode ==  GameData.MatchLevelTeamMode.Invite)//等待组队邀请
						{
							ProcessInviteLevelTeamRes();
						}
                    }
                    else if (subMtype == GameData.MatchSubType.Mentoc) //师徒模式
						{
							ProcessInviteLevelTeamRes();
						}
                    else if (subMtype == GameData.MatchSubType.FriendTeam) //好友组队
						{
							ProcessInviteLevelTeamRes();
						}
                    else if (subMtype == GameData.MatchSubType.KungFuLevelEasy) //功夫祖师
						{
							ProcessInviteLevelTeamRes();
						}

                    break;
                // Normal, FreeFight and TSports start matching straight away, without the ping
                // check.
                case GameData.MatchType.Normal:
                case GameData.MatchType.FreeFight:
                case GameData.MatchType.TSports:
                    ProcessPvpRes();
                    break;
                // An invite room resets the PK member list and, for 1v1, sends the invite.
                case GameData.MatchType.Invite:
                    ProcessInviteRes();
                    break;
                // Any other match type gets no follow-up; the room stays created and the error is
                // logged with the match id.
                default:
                    LSLog.LogError("ResCreateWaitingRoom no EnBattleType : " + mType + " matchid:" + matchModel.m_curMatchmaking_id);
                    break;
            }
        }

        void ProcessInviteRes()//邀请PK
        {
            // The PK member list is reset to the local player alone. Only the 1v1 sub-type sends
            // the friend invite immediately.
            matchModel.m_PkMatchMember.Clear();
            matchModel.m_PkMatchMember.Add(  matchModel.GetSelfMatchMemberInfo( MatrixType.Friend));
            if (matchModel.m_curSubMatchType == GameData.MatchSubType.Normal1V1)
            {
                BeginInviteFriend();
            }
        }

        void BeginInviteFriend()
        {
            // The invitee is matchModel.curInviteFriendID, which the caller must set before the
            // waiting room is created.
            C2SMatchmakingInviteRequest request = new C2SMatchmakingInviteRequest();
            request.invitee_user_id = matchModel.curInviteFriendID;
            RpcNet.stubSMBS.Invite(RpcNet.Instance.SetCallBack(ResInviteFriend), request);
        }
        void ResInviteFriend(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error pError = (Error)errorStub;
                // Here 3601 is shown as 300041, not 300040 as in ResCreateWaitingRoom. An error
                // also broadcasts InvitePKFail and success broadcasts InvitePKSend; the reply body
                // is never read.
                int errorCode = pError.code == 3601 ? 300041 : pError.code;             
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", errorCode);
                Global.Messenger.Broadcast(DgMsgID.InvitePKFail);
            }else
                Global.Messenger.Broadcast(DgMsgID.InvitePKSend);
        }
        void ProcessPvpRes()//PK
        {
            // PvP matching starts with start_now false and no ping detection.
            OnReqStartMatch(false, false);
        }
        void ProcessQuickLevelTeamRes()
        {
            // Quick team matching uses start_now false and runs the ping check first.
            OnReqStartMatch(false, true);
        }
        void AddTeamMatchMemberSelf()
        {
            // Resets the team list to the local player, taken from the main formation.
            matchModel.m_TeamMatchMember.Clear();
            MatchMemberInfo teamSelfInfo = matchModel.GetSelfMatchMemberInfo(MatrixType.Main);
            matchModel.m_TeamMatchMember.Add(teamSelfInfo);
        }
        void ProcessInviteLevelTeamRes()//等待组队邀请
        {
			// Group, copy and level come from matchModel.m_curCopyUnit, set when the room was
			// requested. The added-attribute display is prepared before the sub-type's
			// room-created message is broadcast.
			AddTeamMatchMemberSelf();
			ModelLayer.Instance.peakData.InitShowUI_CopyAddAttr(matchModel.m_curCopyUnit.nGroupID, matchModel.m_curCopyUnit.nCopyID, matchModel.m_curCopyUnit.nLevel);
            if (matchModel.m_curSubMatchType == GameData.MatchSubType.LevelTeam)
            {
                Global.Messenger.Broadcast(DgMsgID.LevelTeamCreateRoom);
            }
            else if (matchModel.m_curSubMatchType == GameData.MatchSubType.FriendTeam)
            {
                Global.Messenger.Broadcast(DgMsgID.FriendTeamCreateRoom);
            }
            else if (matchModel.m_curSubMatchType == GameData.MatchSubType.KungFuLevelEasy)
            {
                Global.Messenger.Broadcast(DgMsgID.OnKungFuLevelRoomCreateed);
            }
            else if (matchModel.m_curSubMatchType == GameData.MatchSubType.Mentoc)
            {
                Global.Messenger.Broadcast(DgMsgID.MentocCreateRoom);
            }
        }
        void ProcessClassicTeamRes()//商城团队匹配，先发一条数据
        {
            // Builds the local player's member entry by hand instead of through
            // GetSelfMatchMemberInfo, so that team-copy life and current rage can be included.
            // Life comes from the team-copy buddy map keyed by user id and defaults to 10000 when
            // the player has no entry.
            matchModel.m_TeamMatchMember.Clear();
            var playerModel = ModelLayer.Instance.playerModel;
            MatchMemberInfo selfInfo = new MatchMemberInfo();
            selfInfo.MainHeroGuid = playerModel.GetPlayerAttrInt64(PlayerAttrID.MainHeroGuid);
            selfInfo.MainHeroTpl = playerModel.GetPlayerAttrInt(PlayerAttrID.MainHeroTpl);
            selfInfo.user_id = playerModel.GetPlayerAttrInt64(PlayerAttrID.Guid);
            if (teamcopyModel.GetTeamCopyInfo().dictTeamBuddy.ContainsKey(selfInfo.user_id))
            {
                selfInfo.cur_life = teamcopyModel.GetTeamCopyInfo().dictTeamBuddy[selfInfo.user_id].life;
            }
            else
            {
                selfInfo.cur_life = 10000;
            }

            // The team's current rage is truncated to int.
            selfInfo.cur_nu = (int)WorldManager.ms_TeamMgr.TeamCurRage;
            selfInfo.cur_breakthrough = playerModel.GetPlayerAttrInt(PlayerAttrID.BreakLevel);
            selfInfo.cur_rouse = playerModel.GetPlayerAttrInt(PlayerAttrID.GrowLevel);
            selfInfo.cur_star = playerModel.GetPlayerAttrInt(PlayerAttrID.StarLevel);
            selfInfo.fight_score = playerModel.GetPlayerAttrInt(PlayerAttrID.FightPower);
            selfInfo.level = playerModel.GetPlayerAttrInt(PlayerAttrID.Level);
            selfInfo.curDesignation = playerModel.GetPlayerAttrInt(PlayerAttrID.curDesignation);
            selfInfo.nickname = playerModel.GetPlayerAttrString(PlayerAttrID.PlayerName);
            selfInfo.vip = playerModel.GetPlayerAttrInt(PlayerAttrID.Vip);
            selfInfo.cur_jungong = playerModel.GetPlayerAttrInt(PlayerAttrID.MedalScore);
            selfInfo.bhelp = false;

            selfInfo.masterShowInfo = ModelLayer.Instance.playerModel.m_MasterModel.GetMasterShowInfo();
            matchModel.m_TeamMatchMember.Add(selfInfo);
        }


        #endregion
        #region 大厅组队发起战斗
        void OnReqLobbyStartFight(GameModel.LobbyStartFightParam param)
        {
            // Same ping gate as OnReqEnterPVP. Pressing OK in the dialog, or having a good ping,
            // both call OnLobbyStartFightOK with the same parameters.
            long playerGuid = ModelLayer.Instance.playerModel.GetPlayerAttrInt64(PlayerAttrID.Guid);
            int ping = ModelLayer.Instance.playerModel.GetTeamMemberPing(playerGuid);
            int poorValue = DataLayer.Instance.miscData.NetworkPoorValue;
            if (ping > poorValue)
            {
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UE_Common_tipsDialogCtrl",  new object[]{ (TipsDialogType.TipsDialogType_TipsWords),
                new TipsDialogUIData(PromptData.GetPrompt("NetworkIsPoor"), OnLobbyStartFightOK, param,null,null)});
            }else
            {
                OnLobbyStartFightOK(param);
            }
        }
        void OnLobbyStartFightOK(object obj)
        {
            // room_type is sent as its integer value. The reply is only checked for errors; the
            // battle connection is set up by OnLobbyStartFightNtf.
            GameModel.LobbyStartFightParam param = (GameModel.LobbyStartFightParam)obj;
            C2SLobbyStartFightRequest request = new C2SLobbyStartFightRequest();
            request.matchmaking_id = param.matchmaking_id;
            request.room_id = param.room_id;
            request.room_type = (int)param.room_type;
            RpcNet.stubLobby.StartFight(RpcNet.Instance.SetCallBack(ResLobbyStartFight), request);
        }

        void ResLobbyStartFight(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            // On error the code is shown and logged; on success nothing is read from the reply.
            if (errorStub != null)
            {
                Error pError = (Error)errorStub;
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", pError.code);
                LSLog.LogError("OnLobbyStartFightOK Error  ; " + pError.code);
                return;
            }

            if (responseStub == null)
            {
                LSLog.LogError("C2SLobbyStartFightRequest responseStub==null");
                return;
            }

            C2SLobbyStartFightResponse response = null;

            try
            {
                response = (C2SLobbyStartFightResponse)responseStub;
            }
            catch (Exception ex)
            {
                LSLog.LogError(ex.Message);
            }

        }

        void EnterNormalCopy(int copyid, bool next)
        {
            // With next true, the copy after copyid in its group is looked up and nextCopyIndex
            // receives its group. With next false, the given copy is entered again and its group
            // is used as is. A copy id of 0 means there is nothing to enter, and the call ends.
            int groupid = copyInfo.GetPVMCopyGroupId(copyid);
            int nextCopyIndex = 0;
            int nextCopyId = 0;
            if (next)
            {
                nextCopyId = DataLayer.Instance.pvmData.GetNextCopyId(groupid, copyid, ref nextCopyIndex);
            }
            else
            {
                nextCopyIndex = groupid;
                nextCopyId = copyid;
            }
            if (nextCopyId == 0)
                return;

            //检测免费次数战斗需求等条件是否满足
            if (!IsCurCopyCanBattle(nextCopyIndex, nextCopyId))
                return;

            // Any open battle gate is logged out before the new entry. The copy then goes through
            // the ordinary MSG_Copy_ReqEnterBattle path, so OnReqEnterBattle sets m_nCurType to
            // the copy state.
            OnCloseBattleConnect();

            sCopyUnit copyUnit = new sCopyUnit();
            copyUnit.nGroupID = nextCopyIndex;
            copyUnit.nCopyID = nextCopyId;
            // The level is carried over from pvmModel's current level.
            copyUnit.nLevel = pvmModel.level;
            copyUnit.type = GameStateType.Cur_Game_State_Copy;
            pvmModel.m_curGroupId = nextCopyIndex;
            pvmModel.m_curCopyId = nextCopyId;
            pvmModel.level = pvmModel.level;
            pvmModel.m_eCopyFlag = eCopyEnterFlag.MainLine;


            Global.Messenger.Broadcast<sCopyUnit>(DgMsgID.MSG_Copy_ReqEnterBattle, copyUnit);
            pvmModel.Enter_Battle_Before = true;
            // The flags are lowered so that the following MSG_StartReconnect sends a fresh enter
            // request and not a battle reconnect.
            m_bEnterBattle = false;
            m_bReconnetEnterBattle = false;
        }
        //加载下一个副本
        void CheckCanEnterNextCopy(int copyid)
        {
            // Answers MSG_Copy_CheckCanEnterNext_Callback with true or false while a lockstep game
            // runs. With no game it returns without answering at all.
            BattleLogic.LSGame lsGame = WorldManager.Instance().CurLSGame;
            if (lsGame == null)
            {
                return;
            }
            int groupid = copyInfo.GetPVMCopyGroupId(copyid);
            int nextCopyIndex = 0;
            // Same next-copy lookup as EnterNormalCopy, but failures are checked silently: needTip
            // is false and the answer is false.
            int nextCopyId = DataLayer.Instance.pvmData.GetNextCopyId(groupid, copyid, ref nextCopyIndex);

            if (nextCopyId == 0)
            {
                // 通知结束演出
                Global.Messenger.Broadcast<bool>(DgMsgID.MSG_Copy_CheckCanEnterNext_Callback, false);
                return;
            }

            //检测免费次数战斗需求等条件是否满足
            if (!IsCurCopyCanBattle(nextCopyIndex, nextCopyId, false))
            {
                // 通知结束演出
                Global.Messenger.Broadcast<bool>(DgMsgID.MSG_Copy_CheckCanEnterNext_Callback, false);
                return;
            }


            Global.Messenger.Broadcast<bool>(DgMsgID.MSG_Copy_CheckCanEnterNext_Callback, true);
        }

        /// <summary>
        /// Checks, in order: the group and copy are unlocked on pvmModel, the copy is not held back
        /// by a time limit, scene config exists, and attempts remain. Each failure returns false,
        /// with a prompt only when needTip is true. Attempts left are max(battleMax - max(times,
        /// 0), 0): with battleMax 3 and times 3 this gives 0 and the copy is refused, and times -1
        /// counts as 0 used.
        /// </summary>
        public bool IsCurCopyCanBattle(int groupId, int copyid, bool needTip = true)
        {
            GroupItemData groupData;
            pvmModel.GetGroupData(groupId, out groupData);
            if (groupData == null)
            {
                if (needTip)
                    Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", PromptData.GetPrompt("ChapterNotOpen"));
                return false;
            }
            CopyData copyDta;
            groupData.GetCopyData(copyid, out copyDta);
            if (copyDta == null)
            {
                if (needTip)
                    Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", PromptData.GetPrompt("ChapterNotOpen"));
                return false;
            }
            //检测限时副本是否开放
            string matchKey = "";
            // GetIsLimit fills matchKey with the text the prompt shows when the copy is
            // time-limited.
            bool LimitState = ModelLayer.Instance.copyLimitModel.GetIsLimit(copyid, ref matchKey);
            if (LimitState)
            {
                if (needTip)
                    Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", matchKey);
                return false;
            }
            //检查关卡次数是否可以开始战斗
            // 推图副本理论上第一关是开放了，每日副本实际上要检查
            sCopyInfo copyInfo;
            DataLayer.Instance.sceneDirInfo.GetPvmCopyInfo(groupId, copyid, out copyInfo);
            if (copyInfo == null)
            {
                if (needTip)
                    Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", PromptData.GetPrompt("ChapterNotOpen"));
                return false;
            }
            sCopyItemTbl cfg = copyInfo.copyTbl;
            int maxTime = cfg.battleMax;
            int curTimes = System.Math.Max(copyDta.levelInfo.times, 0);
            int leftTimes = System.Math.Max(maxTime - curTimes, 0);
            if (leftTimes <= 0)
            {
                if (needTip)
                    Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", 3003);
                return false;
            }
            return true;
        }

        public void OnStartMatchOK(object arg)
        {
            // Dialog OK path; arg is the boxed bStartNow bool passed by OnReqStartMatch.
            StartMatch(arg);
        }

        public void OnStartMatchMsg(bool bStartNow = false)
        {
            // The message entry always runs the ping check.
            OnReqStartMatch(bStartNow, true);
        }

        void OnReqStartMatch(bool bStartNow = false, bool detect = true)
        {
            // With detect false, the ping is read but ignored. When the check fires, the start
            // waits for the dialog's OK, which passes bStartNow through unchanged.
            long playerGuid = ModelLayer.Instance.playerModel.GetPlayerAttrInt64(PlayerAttrID.Guid);
            int ping = ModelLayer.Instance.playerModel.GetTeamMemberPing(playerGuid);
            int poorValue = DataLayer.Instance.miscData.NetworkPoorValue;
            // 如果网络比较差先弹窗口
            if (detect && ping > poorValue)
            {
                Debug.LogError("无法进入战斗Ping值：" + ping);
                Global.Messenger.Broadcast<string,object>((DgMsgID)MsgType.MSG_OpenView, "UE_Common_tipsDialogCtrl",new object[]{ TipsDialogType.TipsDialogType_TipsWords,
                    new TipsDialogUIData(PromptData.GetPrompt("NetworkIsPoor"), OnStartMatchOK,bStartNow, null, null)});
            }
            else
            {
                StartMatch(bStartNow);
            }
        }

        void StartMatch(object obj)
        {
            // Takes object because it also serves as a dialog callback; obj must be a boxed bool
            // or the cast throws.
            bool startNow = (bool)obj;

            C2SMatchmakingStartMatchRequest request = new C2SMatchmakingStartMatchRequest();
            request.start_now = startNow;
            RpcNet.stubSMBS.StartMatch(RpcNet.Instance.SetCallBack(ResStartMatch), request);
        }
        void ResStartMatch(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            // Type and sub-type are read before the error check because the error code mapping
            // depends on them.
            GameData.MatchType type = matchModel.m_curMatchType;
            GameData.MatchSubType subType = matchModel.m_curSubMatchType;
            if (errorStub != null)
            {
                Error pError = (Error)errorStub;       
                // 3601 is shown as 300041 by default, but as 300040 for the Normal 1v1 and 2v2
                // sub-types; other codes pass through.
                int errorCode= pError.code == 3601 ? 300041 : pError.code;
                if (type == GameData.MatchType.Normal)
                {
                    if (subType == GameData.MatchSubType.Normal2V2 || subType == GameData.MatchSubType.Normal1V1)
                    {
                        if (pError.code == 3601)
                            errorCode = 300040;
                    }
                }
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", errorCode);

                return;
            }
            if (responseStub == null)
                return;
            C2SMatchmakingStartMatchRequest request = null;
            try
            {
                request = (C2SMatchmakingStartMatchRequest)requestStub;
            }
            catch (Exception ex)
            {
                LSLog.LogException(ex);
                return;
            }

            // On success, the match view depends on the type. Team and Hall accept only the listed
            // sub-types and open the match-loading view unless start_now was requested. TSports
            // and Normal or FreeFight open their own match views with the sub-type. Moba opens the
            // loading view, and Invite opens nothing.
            switch (type)
            {
                case GameData.MatchType.Team:
                case GameData.MatchType.Hall:
                    if (subType != GameData.MatchSubType.Team &&  
                        subType!= GameData.MatchSubType.Mentoc &&
                        subType != GameData.MatchSubType.FriendTeam &&
                        subType != GameData.MatchSubType.KungFuLevelEasy &&
                        subType != GameData.MatchSubType.LevelTeam &&
                        subType != GameData.MatchSubType.ArenaRate)
                    {
                        // An unexpected Team or Hall sub-type opens no view and is only logged
                        // with the match id.
                        Debug.LogError("check matchid:"+ matchModel.m_curMatchmaking_id+ "error subType:" + matchModel.m_curSubMatchType);
                        return;
                    }
                    if (!request.start_now)
                    {
                        Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_OpenThirdView, "UIMatchLoadingCtrl");
                    }
                    break;
                case GameData.MatchType.TSports:
                    GameData.MatchSubType subTypeSport = matchModel.m_curSubMatchType;
                    Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Sport_matchCtrl", subTypeSport);
                    break;
                case GameData.MatchType.Normal:
                case GameData.MatchType.FreeFight:
                    GameData.MatchSubType subTypeNormal = matchModel.m_curSubMatchType;
                    Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_ugui_pvpRankMatchCtrl", subTypeNormal);
                    
                    break;
                case GameData.MatchType.Invite:

                    break;
                case GameData.MatchType.Moba:
                    Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UIMatchLoadingCtrl", GameData.MatchSubType.Moba);
                    break;
                default:
                    LSLog.LogError("ResStartMatch no MatchType");
                    break;
            }

        }
	
		#endregion
		
        //GM 注入英雄 进入副本
        void GMGoMap(List<int> seedParameter)
        {
            // seedParameter holds group, copy, first stage and battle type, the order
            // ConstructSeed reads. Heroes come from the running lockstep game's first player if a
            // game exists, otherwise from the main formation. Copy 302 seeds only the first hero.
            gmEnterCopyHeros.Clear();
            int copyID = seedParameter[0];
            if (WorldManager.Instance().CurLSGame != null)
            {
                // The running game's heroes are written to the static list even on the 302 branch,
                // which then seeds only the first of them.
                foreach (var hero in WorldManager.Instance().CurLSGame.BattleSeedData.listPlayerSeeds[0].lstHeros)
                {
                    gmEnterCopyHeros.Add(hero.templateID);
                }
                // Both branches build the seed the same way and enter the mid-battle child state
                // with the copy state as target; they differ only in the hero list.
                if (copyID == 302) //进入的是英雄场
                {
                    List<int> battleSeedParamer = new List<int>();
                    battleSeedParamer.Add(WorldManager.Instance().CurLSGame.BattleSeedData.listPlayerSeeds[0].lstHeros[0].templateID);
                    BattleSeedData battleSeed = ConstructSeed(battleSeedParamer, seedParameter);
                    LSBattleSeedData battleseed = LSBattleHelper.ConstructBattleSeed(battleSeed);
                    object[] args = new object[] { battleseed };
                    //发送游戏场景
                    Global.Messenger.Broadcast(DgMsgID.MSG_StartGameBattleScene, eSceneType.BATTLE_SCENE);
                    //开始前设置游戏状态类型
                    WorldManager.Instance().m_stateGameMain.GotoSubState((int)GameStateType.Cur_GameChild_State_Mid_Battle, new object[] { GameStateType.Cur_Game_State_Copy, args });
                }
                else
                {
                    BattleSeedData battleSeed = ConstructSeed(gmEnterCopyHeros, seedParameter);
                    LSBattleSeedData battleseed = LSBattleHelper.ConstructBattleSeed(battleSeed);
                    object[] args = new object[] { battleseed };
                    //发送游戏场景
                    Global.Messenger.Broadcast(DgMsgID.MSG_StartGameBattleScene, eSceneType.BATTLE_SCENE);
                    //开始前设置游戏状态类型
                    WorldManager.Instance().m_stateGameMain.GotoSubState((int)GameStateType.Cur_GameChild_State_Mid_Battle, new object[] { GameStateType.Cur_Game_State_Copy, args });
                }
            }
            else
            {
                // With no running game, the heroes come from the main formation instead.
                HeroModel heroData = ModelLayer.Instance.heroModel;
                if (copyID == 302)
                {
                    // Needs at least one main-formation slot; index 0 is read without a check.
                    BattlePosInfo[] battlePosInfoList = heroData.GetBattleAllInfoByMatrixType((int)MatrixType.Main);
                    gmEnterCopyHeros.Add(battlePosInfoList[0].templateId);
                }
                else
                {
                    foreach (var templateID in heroData.GetBattleAllInfoByMatrixType((int)MatrixType.Main))
                    {
                        gmEnterCopyHeros.Add(templateID.templateId);
                    }
                }
                BattleSeedData battleSeed = ConstructSeed(gmEnterCopyHeros, seedParameter);
                LSBattleSeedData battleseed = LSBattleHelper.ConstructBattleSeed(battleSeed);
                object[] args = new object[] { battleseed };
                //发送游戏场景
                Global.Messenger.Broadcast(DgMsgID.MSG_StartGameBattleScene, eSceneType.BATTLE_SCENE);
                //开始前设置游戏状态类型
                WorldManager.Instance().m_stateGameMain.GotoSubState((int)GameStateType.Cur_GameChild_State_Mid_Battle, new object[] { GameStateType.Cur_Game_State_Copy, args });
            }
        }

        /// <summary>
        /// seedParameter must hold at least four values: group, copy, first stage and type. Type 2
        /// replaces the hero list with the single template 2, as in the newbie battle. Each
        /// remaining hero becomes one buddy of a single player in camp 1 at seat 0, and every other
        /// field gets a fixed default.
        /// </summary>
        public BattleSeedData ConstructSeed(List<int> heroList, List<int> seedParameter)
        {
            BattleSeedData battleSeedInfo = new BattleSeedData();
            //eg:300 3001 30011 0
            battleSeedInfo.group_id = seedParameter[0];
            battleSeedInfo.copy_id = seedParameter[1];
            battleSeedInfo.first_stage_id = seedParameter[2];
            battleSeedInfo.type = seedParameter[3];

            battleSeedInfo.boss_cur_bedamage = 0;
            battleSeedInfo.copy_elapse_time = 0;
            battleSeedInfo.copy_scene_type = 1;
            battleSeedInfo.diff = 1;
            battleSeedInfo.frame_num = 0;
            battleSeedInfo.is_reconnect = 0;
            battleSeedInfo.last_scene_id = 0;
            battleSeedInfo.level_id = 0;
            battleSeedInfo.mythic_level = 1;
            battleSeedInfo.next_door_id = 1;
            battleSeedInfo.peak_hp = 450000;
            battleSeedInfo.peak_normal_attach = 1;
            battleSeedInfo.peak_normal_defense = 8400;
            battleSeedInfo.peak_skill_attach = 1;
            battleSeedInfo.peak_skill_defense = 8400;

            long player_guid = ModelLayer.Instance.playerModel.GetPlayerAttrInt64(PlayerAttrID.Guid);
            string name = ModelLayer.Instance.playerModel.GetPlayerAttrString(PlayerAttrID.PlayerName);

            // 房间只有一个人。
            // 注入一个英雄就占一个位置
            if (battleSeedInfo.type == 2)
            {
                heroList = new List<int>() { 2 };
            }

            battleSeedInfo.players.Add(ParsePlayerSeedData(player_guid, name, 1, 0, heroList));
            // Same time-derived random seed as the newbie battle, so seeds built within the same
            // hundred timestamp units get the same value.
            battleSeedInfo.random_seed = (int)(TimeUtil.ClientTimeStamp / (long)100);

            battleSeedInfo.room_id = 20011001370000008;
            battleSeedInfo.self_seat_id = 0;
            // Fashion ids are filled per buddy after the player is added, as in the newbie battle.
            List<BuddySeedData> buddyList = battleSeedInfo.players[0].buddys;
            foreach (var temp in buddyList)
            {
                int fashion_id = ModelLayer.Instance.heroModel.GetAttrValueInt(temp.template_id, AttrID.ModelSkinID);
                temp.fashion_id = (int)fashion_id;
            }
            return battleSeedInfo;
        }

        /// <summary>
        /// Adds one buddy per hero id, in list order, so an empty list gives a player with no
        /// buddies. The remaining fields are the same fixed defaults as the newbie player, with the
        /// caller's camp and seat.
        /// </summary>
        private PlayerSeedData ParsePlayerSeedData(long player_guid, string name, int camp, int seatIndex, List<int> heroId)
        {
            PlayerSeedData pSeedInfo = new PlayerSeedData();
            pSeedInfo.break_through = 90;

            for (int i = 0; i < heroId.Count; i++)
            {
                pSeedInfo.buddys.Add(ParseBuddySeedData(heroId[i]));
            }

            pSeedInfo.camp = camp;
            pSeedInfo.cur_left_star = 1;
            pSeedInfo.cur_right_star = 1;
            pSeedInfo.cur_star = 1;
            pSeedInfo.fight_score = 0;
            pSeedInfo.is_robot = 0;
            pSeedInfo.level = 100;
            pSeedInfo.nick_name = name;
            pSeedInfo.player_guid = player_guid;
            pSeedInfo.pos_index = 1;
            pSeedInfo.robot_attach_percent = 0;
            pSeedInfo.robot_defense_percent = 0;
            pSeedInfo.robot_hp_percent = 0;
            pSeedInfo.rouse = 70;
            pSeedInfo.seat_index = seatIndex;
            pSeedInfo.section_exp = 0;
            return pSeedInfo;
        }

        /// <summary>
        /// Builds a buddy from template data alone. Its guid is 20011001100000 plus the id, so id
        /// 15 gives 20011001100015. Rage starts at 1000, and the artifact fields are zero.
        /// </summary>
        private BuddySeedData ParseBuddySeedData(int id)
        {
            BuddySeedData bSeedInfo = new BuddySeedData();
            bSeedInfo.artifact_gongji_ratio = 0;
            bSeedInfo.artifact_grade = 0;
            bSeedInfo.artifact_level = 0;
            bSeedInfo.artifact_quality = 0;
            bSeedInfo.artifact_template_id = 0;
            bSeedInfo.buddy_cur_energy = 0;
            bSeedInfo.buddy_cur_life = 0;
            bSeedInfo.buddy_cur_rage = 1000;
            bSeedInfo.buddy_guid = 20011001100000L + id;
            bSeedInfo.buddy_talent = new BuddyAttrTalent();

            bSeedInfo.hp_percent = 1000;
            bSeedInfo.is_autofight = false;
            bSeedInfo.is_lost = false;
            // Needs a BuddyJH entry and a HeroTplData for the id. Props and skills follow the same
            // rules as the newbie buddy, with skills from list 0 at level 1.
            BuddyJH buddyJh = DataLayer.Instance.entityTempData.GetBuddyJhByTplID(id);
            for (int i = 0; i < buddyJh.baseAttrList.Count; i++)
            {
                BattlePropItem prop = new BattlePropItem();
                prop.id = buddyJh.baseAttrList[i].nKey;
                prop.value = buddyJh.baseAttrList[i].nValue;
                bSeedInfo.props.Add(prop);
            }

            SkillLevelTempData skillLevelTplata = DataLayer.Instance.skillLevelTplata;
            HeroTplData tpldata = DataLayer.Instance.entityTempData.GetEntityTempByID(id) as HeroTplData;
            List<int> tempList = tpldata.dicListSkill[0];
            for (int j = 0; j < tempList.Count; j++)
            {

                SkillLevelBaseData skilldata = skillLevelTplata.GetSkillLevelData(tempList[j]);
                if (skilldata != null)
                {
                    SkillSeed skill = new SkillSeed();
                    skill.id = tempList[j];
                    skill.cd = skilldata.configData.m_nCD;
                    skill.level = 1;
                    bSeedInfo.skills.Add(skill);
                }
            }
            bSeedInfo.swop_cd = 5;
            bSeedInfo.swop_round = 0;
            bSeedInfo.template_id = id;
            return bSeedInfo;
        }

        void OnCopyLoadFinished()
        {
		}


        void ReqEnterPVR()
        {
        }

        /// <summary>
        /// PVR场景返回
        /// </summary>
        void ResEnterPVRBattle(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error pError = (Error)errorStub;
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", pError.code);
                LSLog.Log(LSLogTag.LogicRefactor, "EchoCB " + pError.info);
                return;
            }

            Global.Messenger.Broadcast<eCampKind, int>(DgMsgID.MSG_EnterBattle, eCampKind.Hero, 0);

            sPVMParamInfo pvrparam = sPVMParamInfo.Clear;
            pvrparam.nGroupTempID = m_nPVRGroupID;
            pvrparam.nCopyTempID = m_nPVRCopyID;
            pvrparam.nStageTempID = m_nPVRSceneID;
            pvrparam.nStageIndex = 0;

            WorldManager.Instance().m_stateGameMain.GotoSubState((int)m_nCurType, new object[] { pvrparam });
            Global.Messenger.Broadcast(DgMsgID.MSG_CopyEntered);
        }
		#region 平台赛

        public void OnEnterHerosWar(CopyConnect _info)
        {
            // The caller supplies the full connection info, so this path skips any center request
            // and goes straight to the gate login. DoReqEnterBattle then sends the hero-war enter
            // request.
            battleType = EnBattleType.ENBT_AysncHeroWar;
            m_nCurType = GameStateType.Cur_Game_State_OfflinePk_Battle;
            // 连接副本服务器
            m_conInfo.nGroupID = _info.nGroupID;
            m_conInfo.nCopyID = _info.nCopyID;
            m_conInfo.strIP = _info.strIP;
            m_conInfo.nPort = _info.nPort;
            m_conInfo.nSceneID = _info.nSceneID;
            m_conInfo.nServerID = _info.nServerID;
            RpcNet.Instance.LoginGateBattle(m_conInfo.nServerID);
        }
		#endregion
        #region 进入英雄试炼场
        void ReqC2GEnterHeroesWarBattleRequest()
        {
            // Addresses the battle by the scene id in m_conInfo, with an empty room key.
            C2GEnterHeroesWarBattleRequest request = new C2GEnterHeroesWarBattleRequest();
            request.user_id = ModelLayer.Instance.playerModel.GetPlayerAttrInt64(PlayerAttrID.Guid);
            request.scene_id = m_conInfo.nSceneID;
            request.room_key = "";
            RpcNet.stubBS.EnterHeroesWarBattle(RpcNet.Instance.SetCallBack(OnC2GEnterHeroesWarBattleResponse), request);
        }

        void OnC2GEnterHeroesWarBattleResponse(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            // An error shows its code and stops; the roster and scene stay as they were.
            if (errorStub != null)
            {
                Error pError = (Error)errorStub;
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", pError.code);
                return;
            }

            if (responseStub == null)
            {
                LSLog.LogError("PVP C2GEnterAsyncBattleResponse responseStub==null");
                return;
            }
            C2GEnterHeroesWarBattleResponse response = null;
            try
            {
                response = (C2GEnterHeroesWarBattleResponse)responseStub;
            }
            catch (Exception ex)
            {
                LSLog.LogError(ex.Message);
                return;
            }
            //保存玩家数据
            m_listPlayerData.Clear();
            // The roster is replaced with the reply's player list; a null list leaves it empty.
            if (response.player_list != null)
            {
                int nCount = response.player_list.Count;
                for (int i = 0; i < nCount; i++)
                {
                    m_listPlayerData.AddPlayerDataByTcp(response.player_list[i]);
                }
            }

            // Unlike offline PK, the scene is entered straight from the reply; then the entry is
            // broadcast with camp Real and position 1.
            LSBattleSeedData battleseed = LSBattleHelper.ConstructBattleSeed(response.battle_seed);
            WorldManager.Instance().m_stateGameMain.GotoSubState((int)m_nCurType, new object[] { battleseed });
            Global.Messenger.Broadcast<eSceneType>(DgMsgID.MSG_StartGameBattleScene, eSceneType.HEROESWAR_OFFLINE);
            Global.Messenger.Broadcast(DgMsgID.MSG_CopyEntered);
            Global.Messenger.Broadcast<eCampKind, int>(DgMsgID.MSG_EnterBattle, eCampKind.Real, 1);
        }
        #endregion

        #region 离线pk战斗

        void OnReqEnterOfflinePkToSocial(sCopyUnit unit, int rank, long async_player_id)
        {
            // Asks the async service for a battle against the given rank and opponent id. The
            // state is taken from the unit before the request is sent.
            if (unit != null)
            {
                m_nCurType = unit.type;
                C2SAsyncBattleRequest request = new C2SAsyncBattleRequest();
                request.copyid = unit.nCopyID;
                request.async_player_id = async_player_id;
                request.rank = rank;
                RpcNet.stubAsyncS.AsyncBattle(RpcNet.Instance.SetCallBack(ResEnterOfflinePkFromSocial), request);
            }
            else
            {
                LSLog.LogWarning("CopyEntryCtrl:OnReqEnterOfflinePk:没有进入需要的相关数据！");
            }
        }

        protected void ResEnterOfflinePkFromSocial(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error pError = (Error)errorStub;
                // Error 3105 shows a plain prompt. Any other code shows a dialog whose text key is
                // key_error_{code}_describe, with -1 replaced by 3109; for example, code 3200
                // reads key_error_3200_describe. Closing the dialog broadcasts
                // MSG_PlayerLeaveCopyEnd.
                int errorcode = pError.code;
                if (errorcode == 3105)
                {
                    Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", pError.code);
                }
                else
                {
                    if (errorcode == -1)
                    {
                        errorcode = 3109;
                    }

                    string strError = "";
                    DataLayer.Instance.languageData.GetLanguageTextValue(string.Format("key_error_{0}_describe", errorcode), ref strError);
                    Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UE_Common_tipsDialogCtrl",
                        new object[]{TipsDialogType.TipsDialogType_TipsWords,
                        new TipsDialogUIData(strError, () =>
                        {
                            Global.Messenger.Broadcast(DgMsgID.MSG_PlayerLeaveCopyEnd);
                        }, null, PromptData.GetPrompt("TipText"), false)});
                }
                return;
            }

            if (responseStub == null)
            {
                LSLog.LogError("C2SCopyBattleResponse responseStub==null");
                return;
            }

            C2SAsyncBattleResponse response = null;
            // battleType is set before anything that can throw, so DoReqEnterBattle chooses the
            // offline PK request after the login.
            battleType = EnBattleType.ENBT_OfflinePk;
            try
            {
                // Before the reply is read, pvmModel is pointed at the configured offline PK copy,
                // at level 1 and with the JJC flag.
                PvmModel pvmModel = ModelLayer.Instance.pvmModel;
                sCopyUnit copyUnit = new sCopyUnit();
                DataLayer.Instance.pvmData.GetOfflinePkCopyID(ref copyUnit.nCopyID, ref copyUnit.nGroupID);
                pvmModel.m_curCopyId = copyUnit.nCopyID;
                pvmModel.level = 1;
                pvmModel.m_eCopyFlag = eCopyEnterFlag.JJC;
				
                //
                response = (C2SAsyncBattleResponse)responseStub;
                {
                    // 连接副本服务器
                    m_conInfo.nGroupID = response.response.groupid;
                    m_conInfo.nCopyID = response.response.copyid;
                    m_conInfo.strIP = response.response.ipaddr;
                    m_conInfo.nPort = response.response.port;
                    m_conInfo.nSceneID = response.response.sceneid;
                    m_conInfo.nServerID = response.response.battle_server_id;

                    // As with story copies, only the server id is used for the login; the scene id
                    // is kept for ReqEnterOfflinePkToBattle.
                    RpcNet.Instance.LoginGateBattle(m_conInfo.nServerID);
                 }
            }
            catch (Exception ex)
            {
                LSLog.LogError(ex.Message);
            }
        }

        void ReqEnterOfflinePkToBattle()
        {
            // Addresses the battle by scene id with an empty room key, the same as the hero-war
            // request.
            C2GEnterAsyncBattleRequest request = new C2GEnterAsyncBattleRequest();
            request.user_id = ModelLayer.Instance.playerModel.GetPlayerAttrInt64(PlayerAttrID.Guid);
            request.scene_id = m_conInfo.nSceneID; 
            request.room_key = "";
            RpcNet.stubBS.EnterAsyncBattle(RpcNet.Instance.SetCallBack(ResEnterOfflinePkFromBattle), request);
        }

        void ResEnterOfflinePkFromBattle(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            // An error shows its code and stops, and no seed is kept.
            if (errorStub != null)
            {
                Error pError = (Error)errorStub;
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", pError.code);
                return;
            }

            if (responseStub == null)
            {
                LSLog.LogError("PVP C2GEnterAsyncBattleResponse responseStub==null");
                return;
            }
            C2GEnterAsyncBattleResponse response = null;
            try
            {
                response = (C2GEnterAsyncBattleResponse)responseStub;
            }
            catch (Exception ex)
            {
                LSLog.LogError(ex.Message);
                return;
            }
            //保存玩家数据
            m_listPlayerData.Clear();
            if(response.player_list!=null)
            {
                int nCount = response.player_list.Count;
                for (int i = 0; i < nCount; i++)
                {
                    m_listPlayerData.AddPlayerDataByTcp(response.player_list[i]);
                }
            }

          
            // The seed is held instead of entered. CheckLoadingType announces the loading scene,
            // and OfflinePkLoading, on MSG_Copy_OfflinePkLoading, builds the scene from the held
            // seed.
            offlinePkBattleSeed = response.battle_seed;
            CheckLoadingType(m_nCurType);
        }
        void OfflinePkLoading()
        {
            // Does nothing until a seed has been received. It enters under m_nCurType, broadcasts
            // camp Real at position 1, then sends the PVP report message.
            if (offlinePkBattleSeed != null)
            {

                LSBattleSeedData battleseed = LSBattleHelper.ConstructBattleSeed(offlinePkBattleSeed);
                WorldManager.Instance().m_stateGameMain.GotoSubState((int)m_nCurType, new object[] { battleseed });
                Global.Messenger.Broadcast(DgMsgID.MSG_CopyEntered);
                Global.Messenger.Broadcast<eCampKind, int>(DgMsgID.MSG_EnterBattle,eCampKind.Real, 1);

                Global.Messenger.Broadcast(DgMsgID.MSG_PVPReportMsg);
            }
        }
        #endregion

        #region 进入新的动态战斗
        void ReqEnterPVP()
        {
            mTSportsData.BuddySelectInfo = null;// 注意不能放在ResEnter 因为后来重连又播发了                               
            // Sends only the user id and the match key; no scene id is set, unlike in
            // ReqEnterTeam.
            C2GEnterDynamicBattleRequest request = new C2GEnterDynamicBattleRequest();
            request.user_id = ModelLayer.Instance.playerModel.GetPlayerAttrInt64(PlayerAttrID.Guid);
            request.scene_key = m_conInfo.strMatchKey;
            RpcNet.stubBS.EnterDynamicBattle(RpcNet.Instance.SetCallBack(ResEnterPVPBattle), request);
        }
        void ResEnterPVPBattle(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            LSLog.Log(LSLogTag.LogicRefactor, "PVP C2GEnterDynamicBattleResponse Request");
            // Any failure to enter asks for the copy score, and that reply runs the leave.
            if (errorStub != null)
            {
                Error pError = (Error)errorStub;
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", pError.code);
                LSLog.LogError("ResEnterPVPBattle " + pError.code);
                OnReqGetScore();
                return;
            }
            if (responseStub == null)
            {
                Debug.LogError("PVP C2GEnterDynamicBattleResponse responseStub==null");
                OnReqGetScore();
                return;
            }
            C2GEnterDynamicBattleRequest request = null;
            C2GEnterDynamicBattleResponse response = null;

            try
            {
                request = (C2GEnterDynamicBattleRequest)requestStub;
                response = (C2GEnterDynamicBattleResponse)responseStub;
            }
            catch (Exception ex)
            {
                LSLog.LogError(ex.Message);
                return;
            }


            m_listPlayerData.Clear();//保存玩家数据
            if (response.player_list != null)
            {
                int nCount = response.player_list.Count;
                for (int i = 0; i < nCount; i++)
                {
                    m_listPlayerData.AddPlayerDataByTcp(response.player_list[i]);
                }

            }
            SceneDirInfoData scenedirinfo = DataLayer.Instance.sceneDirInfo;

            // Group and copy come from the reply and are stored on pvmModel before the
            // type-specific branches, so even a return during a selection phase leaves them set.
            int copyid = response.copy_id;
            int groupid = 0;

            groupid = response.group_id;
            pvmModel.m_curGroupId = groupid;
            pvmModel.m_curCopyId = copyid;
            LSLog.Log(LSLogTag.LogicRefactor, "连接成功：进入PK！");
            // m_curPvpMatchtype is set here from the reply's match id; the selection notifications
            // that follow switch on it.
            m_curPvpMatchtype = (GameData.MatchType)matcheData.GetTypeByMatchId(response.matchmaking_id);
       
            // The match view for the type is closed: TSports closes its sport match view, every
            // other type closes the PvP rank match view.
            if (m_curPvpMatchtype == GameData.MatchType.TSports)
            {
                Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_CloseThirdView, "UGUI_Sport_matchCtrl");
            }
            else
            {
                Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_CloseThirdView, "UGUI_ugui_pvpRankMatchCtrl");
            }
			
            // The server's scene state tells whether selection is still running. For TSports
            // before TowBuddySelect: if no selecting notice is cached, the VS view waits with the
            // reply; if one is cached, the select view opens from it. In both cases the method
            // returns without entering the battle scene.
            int curState = response.scene_state; //服务器当前状态
            if (m_curPvpMatchtype == GameData.MatchType.TSports)
            {
                if (curState < (int)SceneState.TowBuddySelect)
                {

                    if (mTSportsData.BuddySelectInfo == null)
                    {
                        LSLog.Log(LSLogTag.LogicRefactor, "等待进入选将界面");
                        Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_ShowView, "UGUI_Sport_VSCtrl", response);
                    }
                    else
                    {
                        mTSportsData.SetMatchData(response.player_list);
                        G2CBuddySelectingNtf ntf = mTSportsData.BuddySelectInfo;
                        Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_ShowView, "UGUI_Sport_selectCtrl", ntf);
                        Global.Messenger.Broadcast<G2CBuddySelectingNtf>(DgMsgID.MSG_BuddySelectingLoadFinish, ntf);
                    }
                    return;
                }
                else
                {
                    mTSportsData.SetMatchData(response.player_list);
                }
            }
            else if (m_curPvpMatchtype == GameData.MatchType.PvpFreeFight_1v1 || m_curPvpMatchtype == GameData.MatchType.PvpFreeFight_2v2)
            {
                // Free fight has two selection phases: heroes before TowBuddySelect, maps before
                // TowMapSelect. In each phase, with no cached notice the wait-loading view shows
                // the reply; with a cached notice the match data is stored and that phase's select
                // view is hidden. Only from TowMapSelect on does it fall through to load the
                // battle.
                FreeFightLog("Enter Battle scene_state : " + curState);
                if (curState < (int)SceneState.TowBuddySelect)
                {
                    if (freeFightModel.BuddySelectInfo == null)
                    {
                        LSLog.Log(LSLogTag.LogicRefactor, "等待进入选将界面");
                        Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_ShowView, "UIFreeFightWaitLoadingCtrl", response);
                    }
                    else
                    {
                        freeFightModel.SetMatchData(response.player_list);
                        Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_HideView, "UIFreeFightSelectHeroCtrl");
                    }
                    return;
                }
                else if (curState < (int)SceneState.TowMapSelect)
                {
                    if (freeFightModel.MapSelectInfo == null)
                    {
                        Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_ShowView, "UIFreeFightWaitLoadingCtrl", response);
                    }
                    else
                    {
                        freeFightModel.SetMatchData(response.player_list);
                        Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_HideView, "UIFreeFightSelectMapCtrl");
                    }
                    return;
                }
                else
                {
                    freeFightModel.SetMatchData(response.player_list);
                }
            }
            else if (m_curPvpMatchtype == GameData.MatchType.Moba)
            {
                string voiceRoomId = "";
                if (matchModel.m_battle_server_room_unique_id == 0)
                {
                    voiceRoomId = PlayerPrefs.GetString("voice_room_id");
                }
                else
                {
                    voiceRoomId = matchModel.m_battle_server_room_unique_id.ToString();
                }
                // Moba before TowBuddySelect only opens the hero choice view with the player's
                // camp and returns.
                if (curState < (int)SceneState.TowBuddySelect)
                {
                    Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_ShowView, "MobaChooseHeroCtrl", response.camp);
                    return;
                }
            }



            // Reaching this point means the server is past selection, or the type has no selection
            // phase. The seed is entered under m_nCurType, and the entry is broadcast with the
            // camp and position from the reply.
            LSBattleSeedData battleseed = LSBattleHelper.ConstructBattleSeed(response.battle_seed);
            WorldManager.Instance().m_stateGameMain.GotoSubState((int)m_nCurType, new object[] { battleseed });

            CheckLoadingType(m_nCurType);
            Global.Messenger.Broadcast(DgMsgID.MSG_CopyEntered);
            Global.Messenger.Broadcast<eCampKind, int>(DgMsgID.MSG_EnterBattle, (eCampKind)response.camp, response.pos_index);
        }

        void OnGotoLobbyWaitLoading(int MatchId)
        {
            // Sets the PvP match type from the id so that later selection notifications route
            // correctly, then shows the wait-loading view with no reply attached.
            m_curPvpMatchtype = (GameData.MatchType)matcheData.GetTypeByMatchId(MatchId);
            Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_ShowView, "UIFreeFightWaitLoadingCtrl", null);
        }

        void ReqEnterTeam()
        {
            LSLog.Log(LSLogTag.LogicRefactor, "连接成功：请求进入Team");

            // Team entries send both the scene id and the match key from m_conInfo.
            C2GEnterDynamicBattleRequest request = new C2GEnterDynamicBattleRequest();
            request.user_id = ModelLayer.Instance.playerModel.GetPlayerAttrInt64(PlayerAttrID.Guid);
            request.scene_id = m_conInfo.nSceneID;
            request.scene_key = m_conInfo.strMatchKey;
            RpcNet.stubBS.EnterDynamicBattle(RpcNet.Instance.SetCallBack(ResEnterTeamBattle), request);
        }

        void ResEnterTeamBattle(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            LSLog.Log(LSLogTag.LogicRefactor, "C2GEnterDynamicBattleResponse Request");
            // Any failure closes the team view and reports the team score, which also leaves the
            // battle.
            if (errorStub != null)
            {
                Error pError = (Error)errorStub;
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", pError.code);
                LSLog.LogError("ResEnterTeamBattle " + pError.info);
                OnEnterBattleError();
                return;
            }
            if (responseStub == null)
            {
                LSLog.LogError("C2GEnterDynamicBattleResponse responseStub==null");
                OnEnterBattleError();
                return;
            }
            C2GEnterDynamicBattleRequest request = null;
            C2GEnterDynamicBattleResponse response = null;
            try
            {
                request = (C2GEnterDynamicBattleRequest)requestStub;
                response = (C2GEnterDynamicBattleResponse)responseStub;
            }
            catch (Exception ex)
            {
                LSLog.LogError(ex.Message);
                return;
            }

            // The reply is kept for OnCanEnterBattle, which runs now or later on
            // MSG_Copy_CanEnterBattle.
            m_response = response;
            // Level team, friend team, KungFuLevelEasy, Mentoc and ArenaRate enter at once. Other
            // sub-types, such as the classic team, enter here only on reconnect, after the match
            // fields are restored from the reply's id; otherwise the reply waits for
            // MSG_Copy_CanEnterBattle.
            if (matchModel.m_curSubMatchType == GameData.MatchSubType.LevelTeam
                || matchModel.m_curSubMatchType == GameData.MatchSubType.FriendTeam 
                || matchModel.m_curSubMatchType == GameData.MatchSubType.KungFuLevelEasy 
                || matchModel.m_curSubMatchType == GameData.MatchSubType.Mentoc
                || matchModel.m_curSubMatchType == GameData.MatchSubType.ArenaRate)////活动组合副本或者组队进入主界面
            {
                OnCanEnterBattle();
            }
            else
            {
                if (bIsReconnet)
                {
                    matchModel.m_curMatchmaking_id = (int)response.matchmaking_id;
                    matchModel.m_curMatchType = (GameData.MatchType)matcheData.GetTypeByMatchId(matchModel.m_curMatchmaking_id);
                    matchModel.m_curSubMatchType = (GameData.MatchSubType)matcheData.GetSubTypeByMatchId(matchModel.m_curMatchmaking_id);
                    matchModel.m_curMatchLimitTime = matcheData.GetMatchLimitTime(matchModel.m_curMatchmaking_id);

                    OnCanEnterBattle();
                }
            }

        }

        void OnCanEnterBattle()
        {
            // Needs m_response from a team enter reply.
            WorldManager.Instance().IsTeam = true;
            //重连数据获取
            if (bIsReconnet && matchModel.m_curSubMatchType == GameData.MatchSubType.Team || matchModel.m_curSubMatchType != GameData.MatchSubType.Team)
            {
                // Runs unless the sub-type is the classic Team and this is not a reconnect. The
                // roster and the user-id-to-position index are rebuilt from the reply; for
                // example, a player at pos_index 2 gets an index entry mapping its user id to 2.
                m_listPlayerData.Clear();
                matchModel.teamMemberIndex.Clear();
                if (m_response.player_list != null)
                {
                    int nCount = m_response.player_list.Count;
                    for (int i = 0; i < nCount; i++)
                    {
                        m_listPlayerData.AddPlayerDataByTcp(m_response.player_list[i]);
                        GameModel.LongIntClass index = new GameModel.LongIntClass();
                        index.lKey = m_response.player_list[i].profile.user_id;
                        index.nValue = m_response.player_list[i].pos_index;
                        matchModel.teamMemberIndex.Add(index);
                    }

                }
            }

            // Team recount data is reset and the copy ids are taken from the reply before frame
            // sync is switched on.
            teamcopyModel.InitTeamRecountData();
            pvmModel.m_curGroupId = copyInfo.GetPVMCopyGroupId(m_response.copy_id);
            pvmModel.m_curCopyId = m_response.copy_id;
            
            WorldManager.Instance().SetNeedSync(true);
            // Any non-zero title marks the local player as captain.
            WorldManager.ms_TeamMgr.IsCaptain = (m_response.title == 0 ? false : true);
            
            LSBattleSeedData battleseed = LSBattleHelper.ConstructBattleSeed(m_response.battle_seed);
            WorldManager.Instance().m_stateGameMain.GotoSubState((int)m_nCurType, new object[] { battleseed });
            
            Global.Messenger.Broadcast(DgMsgID.MSG_UpdateTeamStatus);
            // Team battles always load the copy scene type, whatever m_nCurType holds; the entry
            // is broadcast with camp Hero at the reply's position.
            CheckLoadingType(GameStateType.Cur_Game_State_Copy);
            Global.Messenger.Broadcast(DgMsgID.MSG_CopyEntered);
			Global.Messenger.Broadcast<eCampKind, int>(DgMsgID.MSG_EnterBattle,eCampKind.Hero, (int)m_response.pos_index);
        }
        void OnEnterBattleError()
        {
            // Closes the team view, then asks for the team score; that call also leaves the
            // battle.
            Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_CloseView, "UTeamCtrl");
            ReqTeamScore();
        }
        #endregion
        #region 匹配战斗
        protected void OnLoadingProgressReq(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {

        }
		#region 开始战斗-bootstrap
        protected void OnLobbyStartFightNtf(S2CLobbyStartFightNtf ntf)
        {
            // A lobby fight start carries the same data as a match result: battle server, sync
            // server and room key. battleType and the state come from the match id. The copy flag
            // follows the sub-type: ArenaRate gives Trial, both free fights give CandidateMatch,
            // Mentoc gives FriendTeam, and anything else gives Match.
            battleType = matchModel.GetBattleTypeByMatchID(ntf.matchmaking_id);
            m_nCurType = matchModel.GetStateIDByMatchID(ntf.matchmaking_id);

            m_conInfo.strIP = ntf.battle_server_host;
            m_conInfo.nPort = ntf.battle_server_port;
            m_conInfo.nServerID = (int)ntf.battle_server_id;
            LibLockstepHelper.ConvertHostAddresses(ntf.sync_server_host, ntf.sync_server_port, ntf.sync_server_area);
            m_conInfo.strMatchKey = ntf.battle_server_room_key;
            matchModel.m_curMatchmaking_id = ntf.matchmaking_id;
            matchModel.m_curMatchType = (GameData.MatchType)matcheData.GetTypeByMatchId(matchModel.m_curMatchmaking_id);
            matchModel.m_curSubMatchType = (GameData.MatchSubType)matcheData.GetSubTypeByMatchId(matchModel.m_curMatchmaking_id);
            matchModel.m_curMatchLimitTime = matcheData.GetMatchLimitTime(matchModel.m_curMatchmaking_id);
            if (matchModel.m_curSubMatchType == GameData.MatchSubType.ArenaRate)////试炼副本
            {
                pvmModel.m_eCopyFlag = eCopyEnterFlag.Trial;
            }
            else if (matchModel.m_curSubMatchType == GameData.MatchSubType.PvpFreeFight_1v1 || matchModel.m_curSubMatchType == GameData.MatchSubType.PvpFreeFight_2v2)
            {
                pvmModel.m_eCopyFlag = eCopyEnterFlag.CandidateMatch;
            }
            else if (matchModel.m_curSubMatchType == GameData.MatchSubType.Mentoc)
            {
                pvmModel.m_eCopyFlag = eCopyEnterFlag.FriendTeam;
            }
            else
            {
                pvmModel.m_eCopyFlag = eCopyEnterFlag.Match;
            }

            // A frame rate of 0 keeps the current lockstep rate. A positive value is cast to byte,
            // so values above 255 wrap; for example, 300 becomes 44.
            if (ntf.frame_rate > 0) libLockstep.Config.FRAME_RATE = (byte)ntf.frame_rate;
            // The gate login comes last, after every field the enter request needs has been
            // stored.
            RpcNet.Instance.LoginGateBattle(m_conInfo.nServerID);
        }
		#endregion
        //帮会PK  重进入
        protected void OnReqReConnectGuildPkAddr()
        {
            // Needs the center connection. The dialog's OK only re-broadcasts to the guild PK
            // manager.
            if (!RpcNet.Instance.IsConnect(ServerType.Center))
                return;
            string strPrompt = PromptData.GetPrompt("GuildPromotion_ReEnter");
            Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UE_Common_tipsDialogCtrl",
                new object[]{ TipsDialogType.TipsDialogType_TipsWords,new TipsDialogUIData(strPrompt, OnReEnterGuildPk, null)});
        }

        public void OnReEnterGuildPk()
        {
            Global.Messenger.Broadcast(DgMsgID.MSG_ReEnterGuildPkMgr);
        }
        public void OnSwitchBattle(S2CTopSportsFinalStartNtf ntf)
        {
            // Moves to another battle server for the final stage. Unlike OnMatchResultNtf, host
            // and port are not rewritten here; only the server id, sync addresses, frame rate and
            // room key are updated.
            battleType = matchModel.GetBattleTypeByMatchID(ntf.matchmaking_id);
            m_nCurType = matchModel.GetStateIDByMatchID(ntf.matchmaking_id);
            m_conInfo.nServerID = (int)ntf.battle_server_id;

            LibLockstepHelper.ConvertHostAddresses(ntf.sync_server_host, ntf.sync_server_port, ntf.sync_server_area);
            if (ntf.frame_rate > 0) libLockstep.Config.FRAME_RATE = (byte)ntf.frame_rate;

            m_conInfo.strMatchKey = ntf.battle_server_room_key;
            matchModel.m_curMatchmaking_id = ntf.matchmaking_id;
            matchModel.m_curMatchType = (GameData.MatchType)matcheData.GetTypeByMatchId(matchModel.m_curMatchmaking_id);
            matchModel.m_curSubMatchType = (GameData.MatchSubType)matcheData.GetSubTypeByMatchId(matchModel.m_curMatchmaking_id);
            matchModel.m_curMatchLimitTime = matcheData.GetMatchLimitTime(matchModel.m_curMatchmaking_id);
            m_VoiceRoomId = "";
            // Member lists are stored by type: Team into team members; Normal, Invite, FreeFight
            // and Moba into PK members; Hall and TSports into secret-area members. Moba also saves
            // the room unique id in PlayerPrefs and on matchModel, where ResEnterPVPBattle reads
            // it.
            switch (matchModel.m_curMatchType)
            {
                case GameData.MatchType.Team:
                    matchModel.AssignTeamMatchMem(ntf.member_infos);
                    break;
                case GameData.MatchType.Normal:
                case GameData.MatchType.Invite:
                case GameData.MatchType.FreeFight:
                   
                    matchModel.AssignPKMatchMem(ntf.member_infos);
                    break;
                case GameData.MatchType.Moba:
                    matchModel.AssignPKMatchMem(ntf.member_infos);
                    PlayerPrefs.SetString("voice_room_id", ntf.battle_server_room_unique_id.ToString());
                    matchModel.m_battle_server_room_unique_id = (long)ntf.battle_server_room_unique_id;
                  
                    break;
                case GameData.MatchType.Hall:
                    matchModel.AssignSecretAreaMem(ntf.member_infos);
                    break;
                case GameData.MatchType.TSports:
                    matchModel.AssignSecretAreaMem(ntf.member_infos);
                    break;
                default:
                    LSLog.LogError("OnMatchResultNtf no MatchType");
                    break;
            }

            RpcNet.Instance.LoginGateBattle(m_conInfo.nServerID);
        }
		#region 匹配到人，开始战斗-bootstrap
        protected void OnMatchResultNtf(S2CMatchmakingMatchResultNtf ntf)
        {
            // Entry point after a successful match. It fills m_conInfo and the match fields,
            // assigns members by type with the same table as OnSwitchBattle, then logs into the
            // battle gate; the enter request follows through DoReqEnterBattle.
            battleType = matchModel.GetBattleTypeByMatchID(ntf.matchmaking_id);
            m_nCurType = matchModel.GetStateIDByMatchID(ntf.matchmaking_id);

            m_conInfo.strIP = ntf.battle_server_host;
            m_conInfo.nPort = ntf.battle_server_port;
            m_conInfo.nServerID = (int)ntf.battle_server_id;
            LibLockstepHelper.ConvertHostAddresses(ntf.sync_server_host, ntf.sync_server_port,ntf. sync_server_area);
            if (ntf.frame_rate > 0) libLockstep.Config.FRAME_RATE = (byte)ntf.frame_rate;
  
            m_conInfo.strMatchKey = ntf.battle_server_room_key;
            matchModel.m_curMatchmaking_id = ntf.matchmaking_id;
            matchModel.m_curMatchType = (GameData.MatchType)matcheData.GetTypeByMatchId(matchModel.m_curMatchmaking_id);
            matchModel.m_curSubMatchType = (GameData.MatchSubType)matcheData.GetSubTypeByMatchId(matchModel.m_curMatchmaking_id);
            matchModel.m_curMatchLimitTime = matcheData.GetMatchLimitTime(matchModel.m_curMatchmaking_id);
            m_VoiceRoomId = "";
            switch (matchModel.m_curMatchType)
            {
                case GameData.MatchType.Team:
                    matchModel.AssignTeamMatchMem(ntf.member_infos);
                    break;
                case GameData.MatchType.Normal:
                case GameData.MatchType.Invite:
                case GameData.MatchType.FreeFight:
                    matchModel.AssignPKMatchMem(ntf.member_infos);
                    break;
                case GameData.MatchType.Moba:
                    matchModel.AssignPKMatchMem(ntf.member_infos);
                    PlayerPrefs.SetString("voice_room_id", ntf.battle_server_room_unique_id.ToString());
                    matchModel.m_battle_server_room_unique_id = (long)ntf.battle_server_room_unique_id;
                    break;
                case GameData.MatchType.Hall:
                    matchModel.AssignSecretAreaMem(ntf.member_infos);
                    break;
                case GameData.MatchType.TSports:
                    matchModel.AssignSecretAreaMem(ntf.member_infos);
                    break;
                default:
                    LSLog.LogError("OnMatchResultNtf no MatchType");
                    break;
            }

            RpcNet.Instance.LoginGateBattle(m_conInfo.nServerID);
        }
        #endregion
        #region 匹配失败
        protected void OnMatchMakingFailed(S2CMatchmakingCancelMatchNtf ntf)
        {
            // An abort shows a server tip and closes the match-loading and team views. Otherwise a
            // timeout runs OnMatchTimeOver, a cancel shows the cancel prompt, and any other case
            // reports that someone cancelled; these three then close the match-loading and PK
            // waiting views.
            if (ntf.abort)   // 客户端异常兼操作超时，退出匹配等待界面
            {
                string strLog = string.Empty;
                PromptData.MakePormpt("ServerTip", out strLog);
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", strLog);
                Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_CloseThirdView, "UIMatchLoadingCtrl");
                Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_CloseView, "UTeamCtrl");
            }
            else
            {
                if (ntf.timeout)
                {
                  OnMatchTimeOver();
                }
                else if (ntf.cancel)
                {
                    Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", PromptData.GetPrompt("CancelMatch"));
                }
                else
                {
                    string strLog = string.Empty;
                    PromptData.MakePormpt("somebodyCancelTip", out strLog);
                    Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", strLog);
                }
                Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_CloseThirdView, "UIMatchLoadingCtrl");
                Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_CloseView, "UIPKMatchWaitingCtrl");

            }

        }
        #endregion
        #region 取消匹配
        private void OnMatchTimeOver()
        {
            // Handling depends on the type. FreeFight and Normal show a tip and leave the waiting
            // room. TSports shows a tip and cancels through the newer cancel request. Team leaves
            // the room and offers to start immediately, saving the copy flag for that retry. Other
            // types do nothing.
            GameData.MatchType type = matchModel.m_curMatchType;
            switch (type)
            {
                case GameData.MatchType.FreeFight:

                    string strLog4 = string.Empty;
                    PromptData.MakePormpt("GuildPk_timeOutTip", out strLog4);
                    Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", strLog4);

                    OnCancelMatchMaking();
                    break;
                case GameData.MatchType.TSports:

                    string strLog3 = string.Empty;
                    PromptData.MakePormpt("tiemOutTip", out strLog3);
                    Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", strLog3);
                    OnNewCancelMatchMaking();
                    break;
                case GameData.MatchType.Normal:
                    string strLog2 = string.Empty;
                    PromptData.MakePormpt("tiemOutTip", out strLog2);
                    Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", strLog2);
                    OnCancelMatchMaking();
                    break;
                case GameData.MatchType.Team:
                    // The flag is saved before the leave, because the leave reply resets
                    // pvmModel's data.
                    m_copyEnterFlag = pvmModel.m_eCopyFlag;
                    OnCancelMatchMaking();
                    Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UE_Common_tipsDialogCtrl", new object[]{ TipsDialogType.TipsDialogType_TipsWords,
                        new TipsDialogUIData(PromptData.GetPrompt("Tips_MustStart"), OnConfirm_StartNow, OnConfirm_StartNowCancel,PromptData.GetPrompt("TipText"), false)});
                    break;
            }
            
        }
        protected void OnCancelMatchMaking()
        {
            // Needs the center connection. The reply goes to ResCancelMatchMaking, which closes
            // the match views and resets the match state.
            if (!RpcNet.Instance.IsConnect(ServerType.Center))
                return;


            C2SMatchmakingLeaveWaitingRoomRequest request = new C2SMatchmakingLeaveWaitingRoomRequest();
            RpcNet.stubSMBS.LeaveWaitingRoom(RpcNet.Instance.SetCallBack(ResCancelMatchMaking), request);
        }
        #endregion
		#region 待选将
        protected void OnBuddySelectingNtf(G2CBuddySelectingNtf ntf)
        {
            // The notice is cached, not shown: free-fight types go to freeFightModel and every
            // other type goes to the TSports model, where ResEnterPVPBattle picks it up.
            GameData.MatchType mType = (GameData.MatchType)matcheData.GetTypeByMatchId((int)ntf.matchmaking_id);
            FreeFightLog(" G2CBuddySelectingNtf " + mType.ToString() + "  " + ntf.matchmaking_id.ToString());
            if (mType == GameData.MatchType.PvpFreeFight_1v1 || mType == GameData.MatchType.PvpFreeFight_2v2)
            {
                freeFightModel.BuddySelectInfo = ntf;
            }
            else
            {
                mTSportsData.BuddySelectInfo = ntf;
            }
        }
		#endregion
		#region 待选择地图
        protected void OnMapSelectingNtf(G2CMapSelectingNtf ntf)
        {
            // Only free-fight map notices are cached; other types are dropped.
            GameData.MatchType mType = (GameData.MatchType)matcheData.GetTypeByMatchId((int)ntf.matchmaking_id);
            FreeFightLog(" OnMapSelectingNtf " + mType.ToString() + "  " + ntf.matchmaking_id.ToString());
            if (mType == GameData.MatchType.PvpFreeFight_1v1 || mType == GameData.MatchType.PvpFreeFight_2v2)
            {
                freeFightModel.MapSelectInfo = ntf;
            }
        }
        public static void FreeFightLog(string name)
        {
        }
		#region 某个玩家选好
        protected void OnG2CBuddySelect(G2CBuddySelectNtf ntf)
        {
            // TSports goes to the lobby message, free fight to the scene message and Moba to its
            // own scene message; other types are dropped.
            FreeFightLog(" OnG2CBuddySelect " + m_curPvpMatchtype.ToString());
            switch (m_curPvpMatchtype)
            {
                case GameData.MatchType.TSports:
                    Global.Messenger.Broadcast<G2CBuddySelectNtf>(DgMsgID.MSG_BuddySelectNtfLobby, ntf);
                    break;
                case GameData.MatchType.PvpFreeFight_1v1:
                case GameData.MatchType.PvpFreeFight_2v2:
                    Global.Messenger.Broadcast<G2CBuddySelectNtf>(DgMsgID.MSG_BuddySelectNtfScene, ntf);
                    break;
                case GameData.MatchType.Moba:
                    Global.Messenger.Broadcast<G2CBuddySelectNtf>(DgMsgID.MSG_MobaBuddySelectNtfScene, ntf);
                    break;
            }
        }
        #endregion
        #region 某个位置选中
        protected void OnG2CBuddySelectFoucs(G2CBuddySelectFocusPosNtf ntf)
        {
            // Only TSports and the free-fight types are forwarded, to the lobby and scene messages
            // respectively.
            FreeFightLog("G2CBuddySelectFocusPosNtf " + m_curPvpMatchtype.ToString());
            switch (m_curPvpMatchtype)
            {
                case GameData.MatchType.TSports:
                    Global.Messenger.Broadcast<G2CBuddySelectFocusPosNtf>(DgMsgID.MSG_BuddySelectFocusPosLobby, ntf);
                    break;
                case GameData.MatchType.PvpFreeFight_1v1:
                case GameData.MatchType.PvpFreeFight_2v2:
                    Global.Messenger.Broadcast<G2CBuddySelectFocusPosNtf>(DgMsgID.MSG_BuddySelectFocusPosScene, ntf);
                    break;
            }
        }
			
		#endregion
			
		#endregion

		protected void OnG2CArtifactSelect(G2CArtifactSelectNtf ntf)
        {
            // Only TSports and free fight 1v1 are forwarded, both to the lobby message.
            switch (m_curPvpMatchtype)
            {
                case GameData.MatchType.TSports:
                case GameData.MatchType.PvpFreeFight_1v1:
                    Global.Messenger.Broadcast<G2CArtifactSelectNtf>(DgMsgID.MSG_ArtifactSelectNtfLobby, ntf);
                    break;
                
            }
        }
        protected void OnG2CTSportsWaitFinaly(G2CBuddySelectWaitFinalyNtf ntf)
        {

            // TSports forwards the waiting notice; free fight caches it on the model.
            FreeFightLog(" BuddySelectWaitFinalyNtf " + m_curPvpMatchtype.ToString() + "  " + ntf.matchmaking_id);
            switch (m_curPvpMatchtype)
            {
                case GameData.MatchType.TSports:
                    Global.Messenger.Broadcast<G2CBuddySelectWaitFinalyNtf>(DgMsgID.MSG_BuddySelectWaitFinaly, ntf);
                    break;
                case GameData.MatchType.PvpFreeFight_1v1:
                case GameData.MatchType.PvpFreeFight_2v2:
                    freeFightModel.BuddySelectFinaly = ntf;
                    break;

            }
        }
		#region 某个玩家选中地图了
        protected void OnG2CMapSelect(G2CMapSelectNtf ntf)
        {
            // Map selection only exists for the free-fight types; other types are dropped.
            FreeFightLog("G2CMapSelectNtf " + m_curPvpMatchtype.ToString());
            switch (m_curPvpMatchtype)
            {
                case GameData.MatchType.PvpFreeFight_1v1:
                case GameData.MatchType.PvpFreeFight_2v2:
                    Global.Messenger.Broadcast<G2CMapSelectNtf>(DgMsgID.MSG_MapSelectNtfScene, ntf);
                    break;
            }
        }
        #endregion
        #region 某个地图被选中
        protected void OnG2CMapSelectFoucs(G2CMapSelectFocusPosNtf ntf)
        {
            FreeFightLog("G2CMapSelectFocusPosNtf " + m_curPvpMatchtype.ToString());
            switch (m_curPvpMatchtype)
            {
                case GameData.MatchType.PvpFreeFight_1v1:
                case GameData.MatchType.PvpFreeFight_2v2:
                    Global.Messenger.Broadcast<G2CMapSelectFocusPosNtf>(DgMsgID.MSG_MapSelectFocusPosScene, ntf);
                    break;
            }
        }
        #endregion
			
		protected void OnG2CMapWaitFinaly(G2CMapSelectWaitFinalyNtf ntf)
        {
            // Cached for free fight only, next to the buddy waiting notice.
            FreeFightLog("G2CMapSelectWaitFinalyNtf " + m_curPvpMatchtype.ToString());
            switch (m_curPvpMatchtype)
            {
                case GameData.MatchType.PvpFreeFight_1v1:
                case GameData.MatchType.PvpFreeFight_2v2:
                    freeFightModel.MapSelectFinaly = ntf;
                    break;
            }
        }
        protected void OnSendDesignation(int id, int status, MessageCBDelegate callback)
        {
            // The reply goes to the caller's callback, not to a handler in this class.
            C2SMasterDesignationActiveRequest request = new C2SMasterDesignationActiveRequest();
            request.id = id;
            request.active_type = status;
            RpcNet.stubMasterS.DesignationActive(RpcNet.Instance.SetCallBack(callback), request);
        }
        //查询称号是否超过期限
        protected void CheckDesignationTime(int id)
        {
            // Only an activated, time-limited title that IsEnd reports as ended triggers a query;
            // unknown ids and unlimited titles do nothing.
            CDesignationInfo info = DataLayer.Instance.designationData.GetDesignationInfoById(id);
            if (info !=null && info.status == DesignationState.Activated && info.timeType != DesignationTimeType.Infinite)
            {
                if (info.IsEnd())
                {
                    SendEndDesignation(info.id);
                }
            }
        }

        private void SendEndDesignation(int id)
        {
            // The query reply refreshes the profile, charm values and title list in
            // OnCheckDesignation.
            C2SMasterDesignationQueryRequest request = new C2SMasterDesignationQueryRequest();
            request.designation_id = id;
            RpcNet.stubMasterS.DesignationQuery(RpcNet.Instance.SetCallBack(OnCheckDesignation), request);
        }
        void OnCheckDesignation(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error pError = (Error)errorStub;
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", pError.code);
                return;
            }
            if (responseStub == null)
            {
                LSLog.LogError("C2SMasterDesignationQueryResponse responseStub==null");
                return;
            }
            C2SMasterDesignationQueryResponse response = (C2SMasterDesignationQueryResponse)responseStub;
            if (response != null)
            {
                // Profile, charm experience, charm level and the title list are all taken from the
                // same reply.
                Global.Messenger.Broadcast<PlayerProfile>(DgMsgID.MSG_Player_UpdatePlayerInfo, response.profile);
                //魅力值
                designModel.SetCharmExp(response.charm_total);
                //魅力等级
                designModel.SetCharmLevel(response.charm_level);
                //称号列表
                designModel.SetDesignationInfo(response.designation);
            }

        }
		#region 全部玩家选中
        protected void OnNtfSelectAllConfirm(G2CBuddySelectAllConfirmNtf ntf)
        {
            // All players have confirmed. The city asset counters are zeroed for the loading
            // screen, the cached selection state is cleared, and the seed from the notice is
            // entered with the player's camp and position.
            LoadSceneModel.CurCityAssetCount = 0;
            LoadSceneModel.MaxCityAssetCount = 0;

            FreeFightLog("  G2CBuddySelectAllConfirmNtf");
            freeFightModel.BuddySelectInfo = null;
            freeFightModel.MapSelectInfo = null;
            freeFightModel.BuddySelectFinaly = null;
            freeFightModel.MapSelectFinaly = null;
            LSBattleSeedData battleseed = LSBattleHelper.ConstructBattleSeed(ntf.battle_seed);
            WorldManager.Instance().m_stateGameMain.GotoSubState((int)m_nCurType, new object[] { battleseed });

            CheckLoadingType(m_nCurType);
            Global.Messenger.Broadcast(DgMsgID.MSG_CopyEntered);
            Global.Messenger.Broadcast<eCampKind, int>(DgMsgID.MSG_EnterBattle, (eCampKind)ntf.camp, (int)ntf.pos_index);
        }

        protected void OnNtfSelectAllConfirmToWatcher(S2CLobbyBuddySelectAllConfirmNtf ntf)
        {
            // Spectator version: after the same resets it starts a first-person watch from the
            // nested notice's seed.
            LoadSceneModel.CurCityAssetCount = 0;
            LoadSceneModel.MaxCityAssetCount = 0;


            FreeFightLog("  S2C  LobbyBuddySelectAllConfirmNtf");
            freeFightModel.BuddySelectInfo = null;
            freeFightModel.MapSelectInfo = null;
            freeFightModel.BuddySelectFinaly = null;
            freeFightModel.MapSelectFinaly = null;
            OnStartWatch(ntf.ntf.battle_seed);
        }

		#endregion
        void OnNewCancelMatchMaking()
        {
            // Needs the center connection; the reply goes to ResNewCancelMatchMaking.
            if (!RpcNet.Instance.IsConnect(ServerType.Center))
                return;

            C2SMatchmakingCancelMatchRequest request = new C2SMatchmakingCancelMatchRequest();
            RpcNet.stubSMBS.CancelMatch(RpcNet.Instance.SetCallBack(ResNewCancelMatchMaking), request);
        }

        void ResNewCancelMatchMaking(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error pError = (Error)errorStub;
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", pError.code);
                LSLog.LogError("EchoCB " + pError.info);
                return;
            }

            if (responseStub == null)
            {
                LSLog.LogError("ResNewCancelMatchMaking: responseStub == null");
                return;
            }

            // After the match is cancelled, Moba only closes its loading view. TSports also leaves
            // the waiting room, whose reply goes to ResCancelMatchMaking. Other types only log an
            // error.
            GameData.MatchType type = matchModel.m_curMatchType;
            switch (type)
            {
                case GameData.MatchType.Moba:
                    Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_CloseThirdView, "UIMatchLoadingCtrl");
                    break;
                case GameData.MatchType.TSports:
                    if (!RpcNet.Instance.IsConnect(ServerType.Center))
                        return;
                    C2SMatchmakingLeaveWaitingRoomRequest request = new C2SMatchmakingLeaveWaitingRoomRequest();
                    RpcNet.stubSMBS.LeaveWaitingRoom(RpcNet.Instance.SetCallBack(ResCancelMatchMaking), request);
                    break;
                default:
                    LSLog.LogError("ResCancelMatchMaking no EnBattleType :" + type + " matchid:" + matchModel.m_curMatchmaking_id);
                    break;
            }
        }
		///该消息后台人工操作触发
        void OnServerBattleClose()
        {
            // Handled like a failed battle reconnect.
            LSLog.LogError("注意！被服务器主动提出去了！");
            OnBattleReConnectFail();
        }
		///踢人消息
        void OnKickPlayer(G2CKickOutPlayerNtf ntf)
        {
            // Stops sync and logs out of the battle gate before the kick is broadcast; the flags
            // and roster are left to whoever handles that message.
            LSLog.LogError("注意！被服务器主动提出去了G2CKickOutPlayerNtf！");
            WorldManager.Instance().SetNeedSync(false);
            OnCloseBattleConnect();
            Global.Messenger.Broadcast(DgMsgID.MSG_KickOutOfCopy);
        }


		///PK相关取消Room
        void ResCancelMatchMaking(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                // On error the match state is kept and only the code is shown.
                Error pError = (Error)errorStub;
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", pError.code);
                LSLog.LogError("EchoCB " + pError.info);
                return;
            }

            if (responseStub == null)
            {
                LSLog.LogError("ResCancelMatchMaking: responseStub == null");
                return;
            }

            // Past the checks, the waiting room has been left.
            g_bIsNeedShowPkMainPanel = false;
            GameData.MatchType type = matchModel.m_curMatchType;
            GameData.MatchSubType subType = matchModel.m_curSubMatchType;
            switch (type)
            {
                // For Team, a room with more than one member closes the invite view; a solo player
                // not in Quick mode leaves the team copy. The match-loading view is closed in both
                // cases.
                case GameData.MatchType.Team:
                    if (matchModel.m_TeamMatchMember.Count > 1)
                    {

                        Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_CloseThirdView,"ULevelTeamInviteCtrl");
                    }
                    else
                    {
						if (matchModel.m_curLevelTeamMode != GameData.MatchLevelTeamMode.Quick)
							Global.Messenger.Broadcast(DgMsgID.MSG_PlayerLeaveCopyTeam);
                    }
                    Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_CloseThirdView, "UIMatchLoadingCtrl");

                    break;
                case GameData.MatchType.TSports:
                    Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_CloseThirdView, "UGUI_Sport_matchCtrl");
                    break;
                case GameData.MatchType.Normal:
                case GameData.MatchType.FreeFight:
                    Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_CloseThirdView, "UGUI_ugui_pvpRankMatchCtrl");
                    break;
                case GameData.MatchType.Moba:
                    Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_CloseThirdView, "UIMatchLoadingCtrl");
                    break;
                case GameData.MatchType.Invite:
                    Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_CloseView, "UIPKMatchWaitingCtrl");
                    break;
                default:
                    LSLog.LogError("ResCancelMatchMaking no EnBattleType :" + type + " matchid:" + matchModel.m_curMatchmaking_id);
                    break;
            }

            // Match flags and PVM data are reset only after a successful reply; an error leaves
            // them as they were.
            matchModel.ClearFlagData();
            pvmModel.ResetPvmData();

        }
        #endregion


        #region 匹配战斗
        void ReqEnterCopy()
        {
            // Story copies and challenges address the battle by the scene id from the copy reply.
            C2GEnterBattleRequest request = new C2GEnterBattleRequest();
            request.user_id = ModelLayer.Instance.playerModel.GetPlayerAttrInt64(PlayerAttrID.Guid);
            request.scene_id = m_conInfo.nSceneID;
            RpcNet.stubBS.EnterBattle(RpcNet.Instance.SetCallBack(ResEnterCopy), request);
        }

        void ResEnterCopy(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            C2GEnterBattleRequest request = null;
            C2GEnterBattleResponse response = null;
            if (errorStub != null)
            {
                // The score request goes out before the error prompt, and its reply leaves the
                // battle.
                OnReqGetScore();
                Error pError = (Error)errorStub;
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", pError.code);
                LSLog.LogError("EchoCB " + pError.info);
                return;
            }

            if (responseStub == null)
            {
                OnReqGetScore();
                LSLog.LogError("ResEnterCopy: responseStub == null");
                return;
            }


            try
            {
                request = (C2GEnterBattleRequest)requestStub;
                response = (C2GEnterBattleResponse)responseStub;
            }
            catch (Exception ex)
            {
                LSLog.LogError(ex.Message);
                return;
            }

            // For copies, MSG_EnterBattle is broadcast before the state switch, with camp Hero at
            // position 0.
            Global.Messenger.Broadcast<eCampKind, int>(DgMsgID.MSG_EnterBattle, eCampKind.Hero, 0);
            // If a lockstep game is already running, the new copy goes through the mid-battle
            // child state carrying m_nCurType; otherwise m_nCurType is entered directly.
            if(WorldManager.Instance().CurLSGame!=null)
            {
                LSBattleSeedData battleseed = LSBattleHelper.ConstructBattleSeed(response.battle_seed);
                object[] args = new object[] { battleseed };
                WorldManager.Instance().m_stateGameMain.GotoSubState((int)GameStateType.Cur_GameChild_State_Mid_Battle, new object[] { m_nCurType, args });               
            }
            else
            {
                LSBattleSeedData battleseed = LSBattleHelper.ConstructBattleSeed(response.battle_seed);
                WorldManager.Instance().m_stateGameMain.GotoSubState((int)m_nCurType, new object[] { battleseed });
            }            
            Global.Messenger.Broadcast(DgMsgID.MSG_CopyEntered);
        }

        //填充英雄左边和战前战上增加的宝物
        void FillCopyItems(LSBattleSeedData seed, List<PlayerData> player_list)
        {
            var enter = seed.listPlayerSeeds.GetEnumerator();
            int i = 0;
            List<PlayerAttrID> attrlist = new List<PlayerAttrID>() { PlayerAttrID.BattlePvpGate01, PlayerAttrID.BattlePvpGate02, PlayerAttrID.BattlePvpGate03 };                  
            while (enter.MoveNext())
            {
                List<GateItemInfo> tempGate = enter.Current.listGateItemInfo;
                List<GateItemInfo> player_bait = new List<GateItemInfo>() { new GateItemInfo(), new GateItemInfo(), new GateItemInfo() };
                Dictionary<int, int> bait = new Dictionary<int, int>();
                var templist = player_list[i].profile.profile_items;
                foreach (var para in attrlist)
                {
                    for (int k = 0; k < templist.Count; k++)
                    {
                        if (templist[k].ID == (int)para)
                        {
                            bait[templist[k].ID] = (int)templist[k].int_value;
                            break;
                        }
                    }
                }

                //填充  宝物60道
                if (tempGate != null)
                {
                    foreach (var idx in bait.Keys)
                    {
                        for (int j = 0; j < tempGate.Count; j++)
                        {
                            if (tempGate[j].item_id == bait[idx])
                            {
                                player_bait[idx - 451] = tempGate[j];
                                break;
                            }
                        }
                    }
                }
                enter.Current.listGateItemInfo = player_bait;
                i++;
            }
        }

        void ReqLeaveBattle()
        {
            // Challenges leave through the challenge score path; every other battle asks for the
            // copy score, whose reply runs the leave.
            if (WorldManager.Instance().IsInChallenge())
            {
                OnReqLeaveChallengeBattle();
            }
            else
            {
                OnReqGetScore();
            }
        }

        void OnAgainCopy()
        {
            // Leave with isAgain true: the state is cleared but no lobby is loaded, so a retry can
            // start from the current scene.
            LeaveBattle(true);
        }
		#endregion

		#region 主状态控制消息
        void OnReturnLogin()
        {
            m_bEnterBattle = false;
			
            if (!WorldManager.Instance().IsInLogin())
            {
                OnCloseBattleConnect();
                OnCloseGateSessionConnect(true);
            }

        }

        void OnReqGetScore()
        {
            // The transformation hero is destroyed first, even when the center is disconnected and
            // nothing else happens.
            if(WorldManager.ms_TeamMgr.m_transfigurationEntity !=null)
            {
                WorldManager.ms_TeamMgr.DestoryTransHero();
            }
            if (!RpcNet.Instance.IsConnect(ServerType.Center))
            {
                LSLog.Log(LSLogTag.LogicRefactor, "OnReqGetScore IsConnect false");
                return;
            }

            OnSendBattleInfo();

            // allcopy is always sent as 0.
            int nAllStarCount = 0;

            C2SCopyScoreRequest request = new C2SCopyScoreRequest();
            request.allcopy = nAllStarCount;
            LSGame lsGame = WorldManager.Instance().CurLSGame;
            // A running game with no fight record returns here without sending anything, so no
            // leave follows.
            if (lsGame != null)
            {
                if(lsGame.Main_EntityWorld.MatchFightRecord==null)
                    return;
                request.dead_buddy_count = lsGame.Main_EntityWorld.MatchFightRecord.DeadBuddyCount;              
                request.min_life_percent = (int)lsGame.Main_EntityWorld.MatchFightRecord.GetMinLifePercent();
                // monster_groups falls back to 1 when there is no game; inside this branch a game
                // exists, so the current batch id is sent.
                request.monster_groups = WorldManager.Instance().CurLSGame == null ? 1 : WorldManager.Instance().CurLSGame.CurScene.CurBatchID;
                request.time = (int)lsGame.MatchFightTimer.GetPassingTimeToSecond();
            }
            // Without a lockstep game (a stage-layer copy, or a failed enter) the score is asked
            // for too: its reply leaves the battle.
            RpcNet.stubCopyS.CopyScore(RpcNet.Instance.SetCallBack(OnResGetScore), request);
            // Lowered once the score request is sent; the leave itself waits for OnResGetScore.
            bIsNeedReqBattleAddr = false;
        }

        public void OnResGetScore(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            // On error only a prompt is shown, and the player stays in the battle.
            if (errorStub != null)
            {
                Error pError = (Error)errorStub;
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", pError.code);
                LSLog.LogError(pError.code + " OnResScore " + pError.info);
                return;
            }

            if (responseStub == null)
            {
                LSLog.LogError("C2SCopyScoreResponse responseStub==null");
                return;
            }
            
            LeaveBattle(false);
        }

        void OnSendBattleInfo()
        {
            
        }

        void OnCloseBattleConnect()
        {
            // Stops sync, marks the battle link as down on RpcNet and sends a logout for the
            // server id stored on BattleServer. The reply is not handled.
            WorldManager.Instance().SetNeedSync(false);
            C2NLogoutGateBattleRequest request = new C2NLogoutGateBattleRequest();
            request.server_id = BattleServer.serverID;
            RpcNet.Instance.bConnectBattle = false;
            RpcNet.stubGateS.LogoutGateBattle(RpcNet.Instance.SetCallBack(), request);
        }

        void OnCloseGateSessionConnect(object param)
        {
            // param must be a boxed bool. true closes the center link at once; false asks the gate
            // to close the session first and closes in the reply.
            bool IsWithData = (bool)param;
            if (IsWithData)
            {
                closeConnect();
            }
            else
            {
                C2NCloseSessionRequest request = new C2NCloseSessionRequest();
                RpcNet.stubGateS.CloseSession(RpcNet.Instance.SetCallBack(OnCloseSessionResponse), request);
            }
        }

        void closeConnect()
        {
            // Closes the center connection, then sends the login-state message.
            RpcNet.Instance.Close(ServerType.Center);
            WorldManager.Instance().ProMsgToState((int)MsgType.MSG_GotoLogin);
        }

        void OnCloseSessionResponse(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            // The pending close-session retry is removed first. An error still closes the
            // connection, but a null reply without an error returns without closing.
            DayTimeManager.Instance().RemoveTryRequest(TryRequeatType.TryRequeatType_CloseSession);
            if (errorStub != null)
            {
                Error pError = (Error)errorStub;
                closeConnect();
                return;
            }

            if (responseStub == null)
            {
                LSLog.LogError("OnReSessionConnectResponse responseStub = null");
                return;
            }
            closeConnect();
        }

        // 离开战斗
        void LeaveBattle(bool isAgain)
        {
            // Common exit for most leave paths. It notifies listeners, removes the transformation
            // hero and bullets, clears the roster, sync, team flag and battle gate, then loads the
            // lobby unless isAgain. bIsReconnet and isForceGotoLobby are cleared only at the very
            // end, so the lobby load still sees them.
            Global.Messenger.Broadcast(DgMsgID.MSG_LeaveBattle);
            if (WorldManager.ms_TeamMgr.m_transfigurationEntity != null)
            {
                WorldManager.ms_TeamMgr.DestoryTransHero();
            }
            Global.Messenger.Broadcast(DgMsgID.MSG_CloseBullet);
            m_listPlayerData.Clear();
            WorldManager.Instance().SetNeedSync(false);
            WorldManager.Instance().IsTeam = false;
            OnCloseBattleConnect();
            m_bEnterBattle = false;
            m_bReconnetEnterBattle = false;

            // Both branches end in OnGotoLobby; while reconnecting in the lobby, the last-city
            // branch skips it.
            if (!isAgain)
            {
                sPVMParamInfo param = WorldManager.Instance().GetLastCityParam();
                if (param.nGroupTempID == 0 && param.nCopyTempID == 0)
                {
                    OnGoDefaultCity();
                }
                else
                {
                    OnGotoLastCity();
                }
            }
            bIsReconnet = false;
            isForceGotoLobby = false;
        }

        void ReqLeavePVP()
        {
            // The roster is cleared here and again inside LeaveBattle.
            m_listPlayerData.Clear();
            LeaveBattle(false);
            
        }
		
		#region 获取战斗地址
        /// <summary>
        /// C2SPlayerBattleAddrRequest
        /// </summary>
        public void OnReqbattleaddr()
        {
                Reqbattleaddr();
        }

        public void Reqbattleaddr()
        {
            // Needs the center connection; the reply is handled in OnResbattleaddr.
            if (!RpcNet.Instance.IsConnect(ServerType.Center))
                return;
            C2SPlayerBattleAddrRequest request = new C2SPlayerBattleAddrRequest();
            RpcNet.stubPlayerS.BattleAddr(RpcNet.Instance.SetCallBack( OnResbattleaddr), request);
        }

        public void OnResbattleaddr(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            // Errors are only logged, with no prompt.
            if (errorStub != null)
            {
                Error pError = (Error)errorStub;
                LSLog.LogError(pError.code + " OnResbattleaddr " + pError.info);
                return;
            }

            if (responseStub == null)
            {
                LSLog.LogError("C2SPlayerBattleAddrResponse responseStub==null");
                return;
            }

            C2SPlayerBattleAddrResponse response = null;
            try
            {
                response = (C2SPlayerBattleAddrResponse)responseStub;
                // A server id of 0 or below ends the handling without a dialog.
                if (response.response.server_id <= 0)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                LSLog.LogError(ex.Message);
                return;
            }

            //弹出询问框
            string strPrompt = PromptData.GetPrompt("SureToEnterCopy");

            // The whole address is packed into one object, so the dialog can pass it to
            // OnReconnect on OK or to OnCancelReconnect on cancel.
            BattleConnectAddr addr = new BattleConnectAddr();
            addr.matchmaking_id = response.response.matchmaking_id;
            addr.strIP = response.response.ip;
            addr.nPort =(int)response.response.port;
            addr.strMatchKey = response.response.key;
            addr.center_server_ip = response.response.sync_ip;
            addr.center_server_port =(int)response.response.sync_port;
            addr.sync_server_area =(int)response.response.sync_area;
            addr.nServerID = (int)(response.response.server_id);
            addr.battle_room_id = response.response.battle_room_id;
            // The frame rate is applied when the reply arrives, before the player chooses.
            if (response.response.frame_rate > 0) libLockstep.Config.FRAME_RATE = (byte)response.response.frame_rate;
            Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UE_Common_tipsDialogCtrl",
                new object[] { TipsDialogType.TipsDialogType_TipsWords, new TipsDialogUIData(strPrompt, OnReconnect, addr, OnCancelReconnect, addr) });
        }

        public void OnCancelReconnect(object addr)
        {
            // Declining gives up that battle room on the server.
            BattleConnectAddr addrValue = (BattleConnectAddr)addr;

            C2SBattleGiveUpRequest request = new C2SBattleGiveUpRequest();
            request.battle_room_id = addrValue.battle_room_id;
            RpcNet.stubBattleSevice.GiveUp(RpcNet.Instance.SetCallBack(OnC2SBattleGiveUpResponse), request);
            bIsNeedReqBattleAddr = false;
        }

        ///战斗中断线重连地址命令回调
        void OnC2SBattleGiveUpResponse(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                // Only errors are shown; a successful give-up needs no further step.
                Error pError = (Error)errorStub;
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", pError.code);
                return;
            }
        }

        #endregion
		#endregion


        #region 挂机事件
        void OnApplicationPause(bool bPause)
        {
            OnApplicationPause_Local(bPause, false);
        }

        void OnApplicationPause_Local(bool bPause, bool bMustSendReq)
        {
        }
        #endregion

        void StopGameReq(bool bMustSendReq)
        {
            if (!RpcNet.Instance.IsConnect(ServerType.Center) || !RpcNet.Instance.bConnectBattle)
                return;

            if (!bMustSendReq && WorldManager.Instance().IsSecretScene())
                return;

            C2GStopGameRequest request = new C2GStopGameRequest();
            RpcNet.stubBS.StopGame(RpcNet.Instance.SetCallBack(), request);
        }

        public void OnResStartGame(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error pError = (Error)errorStub;
                Global.Messenger.Broadcast<string, object>((DgMsgID)MsgType.MSG_OpenView, "UGUI_Prompt_TipsCtrl", pError.code);
                return;
            }
            if (responseStub == null)
            {
                LSLog.LogError("C2GStartGameResponse responseStub==null");
                return;
            }
            C2GStartGameResponse response = null;
            response = (C2GStartGameResponse)responseStub;
            if (response.used_time > 0)
                WorldManager.Instance().GetLayer<StageLayer>().GetScoreParam().scoreObj.fCurCostTime = response.used_time;
        }

        void StartGameReq(bool bMustSendReq)
        {
            if (!RpcNet.Instance.IsConnect(ServerType.Center) || !RpcNet.Instance.bConnectBattle)
                return;

            if (!bMustSendReq && WorldManager.Instance().IsSecretScene())
                return;

            C2GStartGameRequest request = new C2GStartGameRequest();
            RpcNet.stubBS.StartGame(RpcNet.Instance.SetCallBack(OnResStartGame), request);
        }

       // 带有参数的回调;strAddr即为cb时传递的参数
        public void OnConfirm_OK(object arg)
        {
            // arg must be a BattleConnectAddr.
            OnReconnect(arg);
        }

        public void OnConfirm_Cancel(object arg)
        {
            // Cancel leaves through the dynamic battle path, which for most sub-types reports the
            // team score.
            Global.Messenger.Broadcast(DgMsgID.MSG_Copy_ReqLeaveDynamicBattle);
        }

        public void OnConfirm_StartNow()
        {
            // Restores the copy flag saved at the team timeout, then restarts with the copy unit
            // stored on matchModel.
            pvmModel.m_eCopyFlag = m_copyEnterFlag;
            StartNow_MatchmakingCreateWaitingRoom(matchModel.m_curCopyUnit);
        }

        public void OnConfirm_StartNowCancel()
        {
            // Drops the saved flag, so a later OnConfirm_StartNow would restore Null.
            m_copyEnterFlag = eCopyEnterFlag.Null;
        }

        void OnGateItemSelect()
        {
            // Sends the selected magic items of list type 0 to be placed on the battle; the reply
            // is not handled.
            C2SItemPutGateOnBattleRequest request = new C2SItemPutGateOnBattleRequest();
            PlayerModel playerModel = ModelLayer.Instance.playerModel;
            List<long> list = new List<long>();
            list = ModelLayer.Instance.heroModel.GetSelectMagicListByType(0);
            for (int i = 0, max = list.Count; i < max; ++i)
            {
                request.gate_list.Add(list[i]);
            }
            RpcNet.stubItemS.PutGateOnBattle(RpcNet.Instance.SetCallBack(), request);
        }
		
		#region loading界面的状态信息切换
		
        /// <summary>
        /// 进入加载界面前检测对应的加载界面并设置。
        /// </summary>
        public void CheckLoadingType(GameStateType stateType)
        {
            // Maps the target state to a loading scene type and broadcasts it. PVP chooses by
            // sub-type: 2v2, preliminary, promotion, Moba, TSports, free fight 1v1 or 2v2, or
            // plain PVP otherwise; TSports also closes its select view. Any state not listed falls
            // back to BATTLE_SCENE.
            eSceneType sceneType;
            switch (stateType)
            {
                case GameStateType.Cur_GameChild_State_Lobby:
                    sceneType = eSceneType.LOBBY_SCENE;
                    break;
                case GameStateType.Cur_Game_State_Copy:
                case GameStateType.Cur_Game_State_Dyanmic_Battle:
                case GameStateType.Cur_GameChild_State_WatchMidBattle:
                    sceneType = eSceneType.BATTLE_SCENE;
                    break;
                case GameStateType.Cur_Game_State_SnakePVM:
                    sceneType = eSceneType.QUICKRUNGAME_SCENE;
                    break;
                case GameStateType.Cur_Game_State_Norlmal:
                    sceneType = eSceneType.NEWBIE_SCENE;
                    break;
                case GameStateType.Cur_Game_State_Active:
                    sceneType = eSceneType.ACTIVE_SCENE;
                    break;
                case GameStateType.Cur_Game_State_OfflinePk_Battle:
                    sceneType = eSceneType.OFFLINEPK_SCENE;
                    break;
                case GameStateType.Cur_Game_State_PVP:
                    if (matchModel.m_curSubMatchType == GameData.MatchSubType.Normal2V2)
                    {
                        sceneType = eSceneType.KOF_SCENE;
                    }
                    else if (matchModel.m_curSubMatchType == GameData.MatchSubType.CopyPreliminary)
                    {
                        sceneType = eSceneType.PRELIM_SCENE;
                    }
                    else if (matchModel.m_curSubMatchType == GameData.MatchSubType.CopyPromotion)
                    {
                        sceneType = eSceneType.PROMOTION_SCENE;
                    }
                    else if (matchModel.m_curSubMatchType == GameData.MatchSubType.Moba)
                    {
                        sceneType = eSceneType.MOBA;
                    }
                    else if (matchModel.m_curSubMatchType == GameData.MatchSubType.TSports)
                    {
                        sceneType = eSceneType.TSPORTS;
                        Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_CloseThirdView, "UGUI_Sport_selectCtrl");
                    }
                    else if (matchModel.m_curSubMatchType == GameData.MatchSubType.PvpFreeFight_1v1)
                    {
                        sceneType = eSceneType.FREEFIGHT_1V1;
                    }
                    else if (matchModel.m_curSubMatchType == GameData.MatchSubType.PvpFreeFight_2v2)
                    {
                        sceneType = eSceneType.FREEFIGHT_2V2;
                    }
                    else
                    {
                        sceneType = eSceneType.PVP_SCENE;
                    }
                    break;
                case GameStateType.Cur_Game_State_SMelee_PVM:
                    // Challenge types 5 and 17 close their own main views before loading; every
                    // challenge loads BATTLE_SCENE.
                    if (pvmModel.m_nChallengeType == 5)
                    {
                        Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_CloseThirdView, "UGUI_runningHero_MainCtrl");
                    }
                    else if (pvmModel.m_nChallengeType == 17)
                    {
                        Global.Messenger.Broadcast<string>((DgMsgID)MsgType.MSG_CloseThirdView, "UGUI_BossWarMainCtrl");
                    }
                    sceneType = eSceneType.BATTLE_SCENE;
                    break;
                default:
                    sceneType = eSceneType.BATTLE_SCENE;
                    break;
            }

            Global.Messenger.Broadcast<eSceneType>(DgMsgID.MSG_StartGameBattleScene, sceneType);
        }
		
        /// <summary>
        /// 进入加载界面前检测对应的加载界面并设置。
        /// </summary>
        public void CheckLoadingTypeWithParam(GameStateType stateType, GameData.MatchType matchType, object param)
        {
            // Spectator variant. It chooses by match type instead of sub-type, and sends the scene
            // type together with the parameter through MSG_WatchLoadSceneShow.
            eSceneType sceneType;
            switch (stateType)
            {
                case GameStateType.Cur_Game_State_Active:
                case GameStateType.Cur_GameChild_State_WatchMidBattle:
                    sceneType = eSceneType.BATTLE_SCENE;
                    break;
                case GameStateType.Cur_Game_State_PVP:
                    if (matchType == GameData.MatchType.TSports)
                    {
                        sceneType = eSceneType.TSPORTS;
                    }
                    else if (matchType == GameData.MatchType.PvpFreeFight_1v1)
                    {
                        sceneType = eSceneType.FREEFIGHT_1V1;
                    }
                    else if (matchType == GameData.MatchType.PvpFreeFight_2v2)
                    {
                        sceneType = eSceneType.FREEFIGHT_2V2;
                    }
                    else
                    {
                        sceneType = eSceneType.PVP_SCENE;
                    }
                    break;
                default:
                    sceneType = eSceneType.BATTLE_SCENE;
                    break;
            }

            Global.Messenger.Broadcast<eSceneType, object>(DgMsgID.MSG_WatchLoadSceneShow, sceneType, param);
        }
        #endregion
        public void ReportWatchVideoLog(EPlayExitType type)
        {
            // Only third-person views of a running game are reported. recordType is 0 for free
            // fight 1v1 and 1 for 2v2; other types leave it at its default. playTime is the
            // elapsed whole seconds, and totalTime is the total given to OnStartVideo.
            if (WorldManager.Instance().CurLSGame != null && WorldManager.Instance().CurLSGame.BattleSeedData.selfView == RoomAngleOfView.Third)
            {
                C2SLogPlayBattleRecordRequest req = new C2SLogPlayBattleRecordRequest();
                req.player_id = ModelLayer.Instance.playerModel.m_nPlayerID;
                req.roomName = WorldManager.Instance().CurLSGame.BattleSeedData.roomID.ToString();
                switch (WorldManager.Instance().CurLSGame.GameModel.matchType)
                {
                    case GameData.MatchType.PvpFreeFight_1v1:
                        req.recordType=0;
                        break;
                    case GameData.MatchType.PvpFreeFight_2v2:
                        req.recordType = 1;
                        break;
                }
                req.playTime =(long)WorldManager.Instance().CurLSGame.MatchFightTimer.GetPassingTimeToSecond();
                req.totalTime =(long)WatchBattleData.battleTotalTime;
                req.exitType = (int)type;
                FreeFightLog(" req.player_id : " + req.player_id);
                FreeFightLog(" req.roomName : " + req.roomName);
                FreeFightLog(" req.recordType : " + req.recordType);
                FreeFightLog(" req.playTime : " + req.playTime);
                FreeFightLog(" req.totalTime : " + req.totalTime);
                FreeFightLog(" req.exitType : " + req.exitType);
                RpcNet.stubDynamicS.LogPlayBattleRecord(RpcNet.Instance.SetCallBack(), req);
            }
        }
        ////////////////////////////////////////////////////////////////////////////
        //数据
        TeamCopyModel teamcopyModel { get { return ModelLayer.Instance.teamCopyModel; } }
        /// <summary>
        /// These accessors read ModelLayer and DataLayer on every use.
        /// </summary>
        PvmModel pvmModel { get { return ModelLayer.Instance.pvmModel; } }
        public ActCopyModel actCopyModel { get { return ModelLayer.Instance.actCopyModel; } }
        public MatchModuleModel matchModel { get { return ModelLayer.Instance.matchModuleModel; } }
        public MatchModuleData matcheData { get { return DataLayer.Instance.matchModuleData; } }
        FreeFightModel freeFightModel { get { return ModelLayer.Instance.freeFightModel; } }
        LobbyRoomModel lobbyRoomModel { get { return ModelLayer.Instance.lobbyRoomModel; } }
        public GuildPromotionModel GuildPromotionModel { get { return ModelLayer.Instance.guildPromotionModel; } }
        SceneDirInfoData copyInfo { get { return DataLayer.Instance.sceneDirInfo; } }


        /// <summary>
        /// Lets OnGotoLobby load even when already in the lobby. ShowErrorCopyNotFind sets it, and
        /// LeaveBattle clears it at its end.
        /// </summary>
        public bool isForceGotoLobby = false;
        TSportsModel mTSportsData { get { return ModelLayer.Instance.tsportsModel; } }
    }
}
