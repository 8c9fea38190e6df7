/*
 * Runs the player's stay in the city and lobby scenes: it builds the navigation, pick, path and
 * scenario managers, listens for global messages, and drives scene switches. A door switch sends
 * EnterTown, then on success asks for the town player list, and that reply starts the StartSwitch
 * coroutine that unloads the old scene and calls city.GotoMap. IsSwitchingScene blocks new
 * switches until the load finishes or ClearSceneData runs. The main interface opens once both the
 * scene and the UI have loaded. Per frame, joystick or keyboard input is rotated by the street
 * angle and passed to the player entity's main state.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using protocol;
using Dxx.Util;
using protocol.city;
using Games;
using ScenarioSystem;
using GameScenario;
using GameData;
using UGUI.Battle_Invation;
 
using GameModel;

namespace JalreRia
{
    //region 登陆城市后回调函数
    public class CityGame : IMsgPipe 
    {
        /// <summary>
        /// Stored with loadFinishedData by the SwitchScene overload and invoked once with that
        /// object when the scene load completes.
        /// </summary>
        public delegate void LoadFinishedCallBack(object data);

        /// <summary>
        /// Static, so it outlives this instance. CheckUIShowWhileEnterLobby reads it to pick which
        /// panel reopens on return to the lobby. Most branches reset it to BT_None, but the
        /// BT_Guild branch returns without changing it.
        /// </summary>
        public static LobbyBackType backType = LobbyBackType.BT_None;

        public Messenger GameMessenger;

        /// <summary>
        /// Both managers are created in the constructor. EntityPathManager is given this instance.
        /// </summary>
        public CityGroundPickManager GroundPickManager;
        public CityEntityPathManager EntityPathManager;

        /// <summary>
        /// These model shortcuts read ModelLayer.Instance on every access and cache nothing.
        /// </summary>
        public PvmModel pvmModel { get { return ModelLayer.Instance.pvmModel; } }
        public SystemOpenModel SysOpenModel { get { return ModelLayer.Instance.systemOpenModel; } }
        public FreeFightModel freeFightModel { get { return ModelLayer.Instance.freeFightModel; } }
        public ActCopyModel actCopyModel { get { return ModelLayer.Instance.actCopyModel; } }

        /// <summary>
        /// Initialised in the constructor. OnSwitchSceneFinished calls CheckNavigation after every
        /// completed scene load.
        /// </summary>
        public MapNavManager m_NavMgr;
        public NavNpcPath m_NavNpc;

        /// <summary>
        /// Receives the diff joystick in OnJoyStick_DiffOK. CheckInput lets its HasAxis supply or
        /// replace the axis value.
        /// </summary>
        private GameInput m_keyInput;    //输入管理类
        /// <summary>
        /// Its OnLoadFinished is pointed at OnCityScenePreLoadFinished. It is unloaded before every
        /// new map and in Destroy, and it is ticked in Update.
        /// </summary>
        public CityScenePreLoad CityScenePreLoad;

        /// <summary>
        /// Holds either a CityNormal or a CityRoom. Entering the other kind destroys this one and
        /// creates a new one.
        /// </summary>
        public City city = null;
        public int nCurDialogNpcID = 0; //当前的对话
        /// <summary>
        /// Set when the city joystick UI reports it has loaded. While it is null,
        /// ProcessCityInput_Move drops all movement, including the moves made by PlayerTurnStreet.
        /// </summary>
        private UGUIJoystick_City m_joyStick_diff = null;
        public ScenarioPerformManager performManager;
        protected PkModuleModel pkData { get { return ModelLayer.Instance.pkModuleModel; } }
        protected PlayerModel playerModel { get { return ModelLayer.Instance.playerModel; } }

        /// <summary>
        /// Cleared just before it is invoked, and also by ClearSceneData when a switch fails, so it
        /// fires at most once per request.
        /// </summary>
        private LoadFinishedCallBack loadFinished;
        private object loadFinishedData;
        /// <summary>
        /// Written by ReqEnterTown and read later by StartSwitch, after two server round trips, as
        /// the switch type for GotoMap.
        /// </summary>
        private eSwitchType switchType;
        public bool IsDoingEnterTown;
        /// <summary>
        /// Kept across the request round trips because the destination door is needed only when
        /// StartSwitch or the street-turn callback finally runs.
        /// </summary>
        private int nDestDoorId = 0;
        public int switchingSceneLoadCount = 0;
        /// <summary>
        /// Guard read by both SwitchScene overloads. It is set when a switch starts and cleared by
        /// OnSwitchSceneFinished, ClearSceneData or ReqTurnInTown.
        /// </summary>
        private bool isSwitchingScene = false;
        
        #region Init和Destroy

        //初始化
        public CityGame()
        {
            m_keyInput = new GameInput();
            this.GroundPickManager = new CityGroundPickManager();
            this.EntityPathManager = new CityEntityPathManager(this);
            m_NavMgr = new MapNavManager();
            // The navigation manager loads its data once here, before any scene exists.
            m_NavMgr.InitData();
            m_NavNpc = new NavNpcPath();
            performManager = new ScenarioPerformManager();
            performManager.Initialized();
            // Must be created before AddListener, because AddListener assigns a handler to this
            // instance.
            this.CityScenePreLoad = new CityScenePreLoad();

            // Both halves of the main-interface gate start false. CheckInitShowMainInterface waits
            // until both are true.
            bSceneLoadFinish = false;
            bUILoadFinish = false;

            AddListener();
        }

        //销毁
        public override void Destroy()
        {
            base.Destroy();
            // Unsubscribes so that global messages sent after teardown no longer reach this
            // instance.
            RemoveListener();
            if (city != null)
            {
                // The city is destroyed before its preloaded scene is unloaded, in the same order
                // EnterCityNormal and EnterCityRoom use.
                city.Destroy();
                city = null;
            }

            if (this.CityScenePreLoad != null)
            {
                CityScenePreLoad.UnloadScene(true);
                this.CityScenePreLoad = null;
            }

            if (this.GroundPickManager != null)
            {
                // The ground pick manager is destroyed but the field keeps its reference.
                this.GroundPickManager.Destroy();
                
            }

            if (null != performManager)
            {
                // Pairs with the Initialized call in the constructor.
                performManager.Finalized();
            }
        }

        //增加监听
        private void AddListener()
        {
            // Every subscription here has a matching removal in RemoveListener. The generic type
            // arguments must match there, or the handler stays registered.
            Global.Messenger.AddListener((uint)DgMsgID.CLIENT_MSG_RECONNECT, OnEventCityReconnect);
            Global.Messenger.AddListener((uint)DgMsgID.CLIENT_MSG_ShowOnlyCityCamera, OnEventShowOnlyCityCamera);
            Global.Messenger.AddListener((uint)DgMsgID.CLIENT_MSG_HideOnlyCityCamera, OnEventHideOnlyCityCamera);
            Global.Messenger.AddListener<string,eUIImpower>((uint)DgMsgID.CLIENT_MSG_CheckCityCamera, OnEventCheckCityCamera);
            Global.Messenger.AddListener((uint)DgMsgID.UGUI_LOAD_SUCCESS, OnUILoadOK);
            Global.Messenger.AddListener<UGUIJoystick_City>((uint)DgMsgID.UGUI_LOAD_CITYJOYSTICK_DIFF_SUCCESS, OnJoyStick_DiffOK);


            // Assigned directly rather than through the messenger, so RemoveListener does not undo
            // it. Destroy drops the preloader instead.
            this.CityScenePreLoad.OnLoadFinished = OnCityScenePreLoadFinished;
        }

        //删除监听
        private void RemoveListener()
        {
            Global.Messenger.RemoveListener((uint)DgMsgID.CLIENT_MSG_RECONNECT, OnEventCityReconnect);
            Global.Messenger.RemoveListener((uint)DgMsgID.CLIENT_MSG_ShowOnlyCityCamera, OnEventShowOnlyCityCamera);
            Global.Messenger.RemoveListener((uint)DgMsgID.CLIENT_MSG_HideOnlyCityCamera, OnEventHideOnlyCityCamera);
            Global.Messenger.RemoveListener<string, eUIImpower>((uint)DgMsgID.CLIENT_MSG_CheckCityCamera, OnEventCheckCityCamera);
            Global.Messenger.RemoveListener((uint)DgMsgID.UGUI_LOAD_SUCCESS, OnUILoadOK);
            Global.Messenger.RemoveListener<UGUIJoystick_City>((uint)DgMsgID.UGUI_LOAD_CITYJOYSTICK_DIFF_SUCCESS, OnJoyStick_DiffOK);
        }

        #endregion
        public bool IsSwitchingScene
        {
            get { return isSwitchingScene; }
            set { isSwitchingScene = value; }
        }


        //COMMON 城市餐厅
        public void EnterHome(bool first)
        {
            // Only the first entry loads the joystick UI and announces the lobby state. Later
            // calls just move the city to map 1.
            if (first)
            {
                //先加载摇杆的UI，在下边切换场景，切换场景会去创建相机操控EffectDynamicMono需要摇杆的碰撞数据来创建DiffModelMono
                Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_LOAD, "UIJoystickCity_Ctrl");

                // Tells listeners the game is now in the lobby state and releases UI resources
                // tagged for the lobby environment.
                Global.Messenger.Broadcast<eSceneType>((uint)DgMsgID.CLIENT_GAME_STATE_CHANGE, eSceneType.LOBBY_SCENE);
                Global.Messenger.Broadcast<GameData.eUseEnvir>((uint)DgMsgID.UGUI_LOAD_RELEASE, GameData.eUseEnvir.lobby);
            }
            
            // Uses previous scene 0, destination 1 and door -1. The city must already be assigned,
            // because this method does not create one.
            city.GotoMap(0, 1, -1, eSwitchType.ENTERTOWN);
        }

        //COMMON进入场景 城市场景进入
        public void EnterCityNormal(int nDestinationId, int door)
        {
            // A room city and its preloaded scene are torn down before a normal city is entered.
            // An existing CityNormal is reused.
            if (city != null && city is CityRoom)
            {
                city.Destroy();
                CityScenePreLoad.UnloadScene(true);
                city = null;
            }

            if (city == null)
            {
                city = new CityNormal(this);
            }
            

            // Raised before GotoMap so that door switches made during the load are ignored.
            // OnSwitchSceneFinished lowers it again.
            IsSwitchingScene = true;
            // Re-attached on every entry because the city object may have just been created.
            city.entityManager.OnLoadFinished = OnSwitchSceneFinished;
            city.GotoMap(0, nDestinationId, door, eSwitchType.ENTERTOWN);
        }

        //增加一个房间服务器进入的接口
        public void EnterCityRoom(MatchType type)
        {
            int nSceneId = 0;
            // Only FreeFight, Arcade, ArenaRoom and ArenaTeam map to a scene id, and all four use
            // the same configured city. Any other type leaves the id at 0.
            switch (type)
            {
                case MatchType.FreeFight:
                case MatchType.Arcade:
                case MatchType.ArenaRoom:
                case MatchType.ArenaTeam:
                    nSceneId = GameData.DataLayer.Instance.gameConfigData.m_nFreeFightRoomCityID;
                    break;
            }

            // The missing scene is only logged. The method goes on with scene id 0.
            if (nSceneId <= 0)
            {
                LSLog.LogError("Error : Not Find SceneId By RoomType :" + type.ToString());
            }

            // Mirrors EnterCityNormal: a normal city is destroyed and its preloaded scene unloaded
            // before a room city is built.
            if (city != null && city is CityNormal)
            {
                city.Destroy();
                CityScenePreLoad.UnloadScene(true);
                city = null;
            }

            if (city == null)
            {
                city = new CityRoom(type, this);
            }

            this.IsSwitchingScene = true;
            city.entityManager.OnLoadFinished = OnSwitchSceneFinished;
            // Enters with previous scene 0, door 0 and the ROOM switch type.
            city.GotoMap(0, nSceneId, 0, eSwitchType.ROOM);
        }

        //切换场景
        public void SwitchScene(int nDoorId)
        {
            // A door touched during a running switch is ignored and is not queued.
            if (IsSwitchingScene)
            {
                return;
            }

            // Resolves the door into its destination stage and destination door. The door id must
            // exist in the city scene data.
            CitySceneDoorInfo doorInfo = GameData.DataLayer.Instance.citySceneData.GetDoorInfo(nDoorId);
            HideNoticeUI();
            // Destination 1, the same map EnterHome uses, skips the EnterTown request. The player
            // leaves the town, a loading screen opens, and StartSwitch runs directly. Every other
            // destination goes through the server first.
            if (1== doorInfo.nDestinationId)
            {
            
                ReqLeaveTown();
                Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_LOAD, "UIRoomLoadingCtrl");
                
                // StartSwitch reads nDestDoorId and switchType as the last ReqEnterTown left them,
                // because this branch does not set them.
                WorldManager.manHttp.pretocol.StartCor(StartSwitch(doorInfo.nDestinationId, null));
            }
            else
            {
               // The door's own destination door becomes the spawn door, and JUMP marks the switch
               // kind.
               ReqEnterTown(doorInfo.nDestinationId, doorInfo.nDestinationDoorId, eSwitchType.JUMP);
            }
        }

        /// <summary>
        /// 关闭特殊UI
        /// </summary>
        private void HideNoticeUI()
        {
            // Closes the floating window and sends a newbie-step message before any scene switch.
            Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_CLOSE, "UIFloatingWindowCtrl");
            Global.Messenger.Broadcast((uint)DgMsgID.MSG_NEWBIE_STEP);
        }


        //人物转街角
        public void SwitchScene(int sceneId , int doorId , eSwitchType type , LoadFinishedCallBack callback = null , object data = null)
        {
            // Same guard as the door overload. A rejected call also drops the callback it was
            // given.
            if (IsSwitchingScene)
            {
                return;
            }
          
            // The callback and its data are stored before the request, so a failure can clear them
            // through ClearSceneData.
            loadFinished = callback;
            loadFinishedData = data;
            ReqEnterTown(sceneId,doorId,type);
        }
        
        


        #region 请求进入场景
        private void ReqEnterTown(int nDestinationId, int nDestinationDoorId , eSwitchType _switchType)
        {
            // Sets the guard and remembers the door and type. StartSwitch needs them after this
            // request and the player-list request have both returned.
            IsSwitchingScene = true;
            nDestDoorId = nDestinationDoorId;
            switchType = _switchType;

            protocol.C2SEnterTownRequest request = new protocol.C2SEnterTownRequest();
            request.stageId = nDestinationId;
            request.switch_type = (int)switchType;
            // EnterTownCallBack continues the chain. It does not load the scene itself.
            RpcNet.townService.EnterTown(RpcNet.Instance.SetCallBack(EnterTownCallBack), request);
        }
        #endregion

        #region 街角切换
        /// <summary>
        /// Moves to another street of the same town without a full scene load, so it sends switch
        /// type 0 and the player's position.
        /// </summary>
        public void ReqTurnInTown(int nDestinationId, int nDestinationDoorId , int x , int y)
        {
            // Clears the guard rather than setting it, so a street turn never blocks a later
            // SwitchScene.
            IsSwitchingScene = false;
            protocol.C2SEnterTownRequest request = new protocol.C2SEnterTownRequest();
            request.stageId = nDestinationId;
            nDestDoorId = nDestinationDoorId;
            // Integer division by City.POSRATIO converts client coordinates to the request's
            // units. Any remainder is dropped.
            request.x = x/City.POSRATIO;
            request.y = y/City.POSRATIO;
            request.switch_type = 0;
            RpcNet.townService.EnterTown(RpcNet.Instance.SetCallBack(TurnStreetCallBack), request);
        }

        protected void TurnStreetCallBack(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            // Errors here are only logged. The guard was already cleared when the request was
            // sent.
            if (null != errorStub)
            {
                protocol.Error error = errorStub as Error;
                LSLog.LogError(error.code + " TownTransportReq: " +
                               error.info);
                return;
            }

            if (null == responseStub)
            {
                LSLog.LogError("TownTransportReq responseStub==null");
                return;
            }
            protocol.C2SEnterTownRequest request = null;
            try
            {
                request = (C2SEnterTownRequest)requestStub;
                // The world map model is updated from the request this client sent, not from the
                // response.
                ModelLayer.Instance.worldMapModel.UpdateDataByEnterTown(request);
                int sceneId = city.CurScene.SceneID;
                // The current scene id becomes the source of the same-scene switch to the
                // requested stage and door.
                city.SwitchSameScene_TurnStreet(sceneId, request.stageId, nDestDoorId);
            }
            catch (Exception e)
            {
                LSLog.LogError(e.Message);
            }
        }
        #endregion

        #region 获取聊天地图上的角色
        private void ReqC2TGetTownPlayerListRequest()
        {  
            
            // Second step of a door switch, sent only after EnterTown succeeds.
            protocol.C2TGetTownPlayerListRequest request = new protocol.C2TGetTownPlayerListRequest();
            RpcNet.stubTService.GetTownPlayerList(RpcNet.Instance.SetCallBack(OnC2TGetTownPlayerListResponse), request);
        }

        private void OnC2TGetTownPlayerListResponse(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            // On error, a tip with the code is shown and ClearSceneData releases the switch guard
            // and broadcasts the cancel.
            if (null != errorStub)
            {
                protocol.Error error = errorStub as Error;
                Global.Messenger.Broadcast<string, object>((uint)DgMsgID.UI_OPEN_PARAM, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + "C2TGetTownPlayerListResponse" + error.info);
                ClearSceneData();
                return;
            }

            if (null == responseStub)
            {
                LSLog.LogError("C2TGetTownPlayerListResponse responseStub==null");
                return;
            }
            var reponse = responseStub as C2TGetTownPlayerListResponse;
            Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_LOAD, "UIRoomLoadingCtrl");
            // The destination comes from the stageId in this response, not from the stage id first
            // requested.
            WorldManager.manHttp.pretocol.StartCor(StartSwitch(reponse.stageId, null));
            // Passes the town's player list to the chat minimap.
            Global.Messenger.Broadcast<List<TownPlayerItem>>((uint)DgMsgID.MSG_CHAT_UPDATE_MINIMAP_PLAYERLIST, reponse.items);
        }
        #endregion

        #region 监听进入城内场景的应答
        protected void EnterTownCallBack(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            // ClearSceneData runs first so the guard is released and the pending callback dropped,
            // even though the tip and log follow.
            if (null != errorStub)
            {
                ClearSceneData();
                protocol.Error error = errorStub as Error;
                Global.Messenger.Broadcast<string, object>((uint)DgMsgID.UI_OPEN_PARAM, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + "TownTransportReq" + error.info);
                return;
            }

            if (null == responseStub)
            {
                ClearSceneData();
                LSLog.LogError("TownTransportReq responseStub==null");
                return;
            }
            protocol.C2SEnterTownRequest request = null;
            C2SEnterTownResponse response = null;
            try
            {               
                // Wrong response types throw inside the try and are only logged. In that case the
                // guard stays as it was.
                request = (C2SEnterTownRequest)requestStub;
                response = (C2SEnterTownResponse)responseStub;
                ModelLayer.Instance.worldMapModel.UpdateDataByEnterTown(request);
                // Loading waits for the player-list reply, which starts StartSwitch.
                ReqC2TGetTownPlayerListRequest();     
            }
            catch (Exception e)
            {
                LSLog.LogError(e.Message);
            }
        }

        #region 离开城市
        public void ReqLeaveTown()
        {
            // Without a city or a current scene there is nothing to leave, so no request is sent.
            if (city == null || null== city.CurScene)
            {
                return;
            }
            
            C2TLeaveTownRequest request = new C2TLeaveTownRequest();
            request.stageId = city.CurScene.SceneID;
            // Passing a null callback means the reply is not handled.
            RpcNet.stubTService.LeaveTown( RpcNet.Instance.SetCallBack(null), request);
        }
        #endregion
        #endregion

        #region 切换场景方法协程
        public IEnumerator StartSwitch(int nDestinationId, C2SEnterTownResponse response)
        {
            // Nothing is unloaded until 0.2 seconds after the coroutine starts.
            yield return new WaitForSeconds(0.2f);
            // Stays 0 when no scene is loaded, so GotoMap is told there was no previous scene.
            int lastSceneId = 0;
            if (city.CurScene != null)
                lastSceneId = city.CurScene.SceneID;

            // The old scene is unloaded from the city, then from the preloader, before GotoMap
            // starts the destination with the stored door and switch type.
            city.UnloadCurScene();
            CityScenePreLoad.UnloadScene(true);
            city.GotoMap(lastSceneId, nDestinationId, nDestDoorId, switchType);
        }
        #endregion
        
        #region 街角切换
        public IEnumerator StartSwitch_TurnStreet(int nDestinationId)
        {
            // Same 0.2 second delay as StartSwitch, but nothing is unloaded, because the street
            // turn stays inside the loaded scene.
            yield return new WaitForSeconds(0.2f);
            int lastSceneId = 0;
            if (city.CurScene != null)
                lastSceneId = city.CurScene.SceneID;

            city.SwitchSameScene_TurnStreet(lastSceneId, nDestinationId, nDestDoorId);
        }
        #endregion
        
        private void OnSwitchSceneFinished()
        {
            // Loading is over, so door switches are accepted again and navigation is rechecked for
            // the new scene.
            IsSwitchingScene = false;
            m_NavMgr.CheckNavigation();
            if (loadFinished != null)
            {
                // The field is copied and cleared before the call. A callback that starts another
                // SwitchScene can then store its own callback without it being erased afterwards.
                LoadFinishedCallBack callback = loadFinished;
                loadFinished = null;
                callback(loadFinishedData);
            }

            // Scene half of the main-interface gate. OnUILoadOK sets the other half.
            bSceneLoadFinish = true;
            CheckInitShowMainInterface();
        }

        public void OnCityScenePreLoadFinished()
        {
            // Passes the preloader's completion to whichever city is current. With no city, it is
            // dropped.
            if (city != null)
            {
                city.OnSceneLoadFinish();
            }
        }

        public void ClearSceneData()
        {
            // Failure path: releases the guard, forgets the pending callback, and tells listeners
            // the switch was cancelled.
            IsSwitchingScene = false;
            loadFinished = null;
            Global.Messenger.Broadcast((uint)DgMsgID.CLIENT_GAME_CANCEL_SWITCH);
        }

        private void OnJoyStick_DiffOK(UGUIJoystick_City joy)
        {
            // Also hands the joystick to the keyboard input manager, so both input sources feed
            // CheckInput.
            m_joyStick_diff = joy;
            m_keyInput.SetJoyStick_Diff(m_joyStick_diff);

            // The joystick is hidden as soon as it arrives.
            if (null != m_joyStick_diff)
                m_joyStick_diff.Hide();

            
        }

        private void CheckInitShowMainInterface()
        {
            // Runs at most once per arming. For example, if the UI loads first, only bUILoadFinish
            // is set and nothing happens. When the scene then finishes, both flags are true and
            // HasCheck is false, so the interface opens and HasCheck becomes true.
            if (bSceneLoadFinish && bUILoadFinish&& !HasCheck)
            {
                InitAndShowMainInterface();
            }
        }
        //是否已经检测 已经检测了不做检测
        private bool HasCheck = false;
        /// <summary>
        /// Re-arms the gate by setting HasCheck back to false. The two load flags are never reset
        /// after the constructor, so the next call to CheckInitShowMainInterface opens the
        /// interface again.
        /// </summary>
        public void SetCheck()
        {
            HasCheck = false;
        }
        private void InitAndShowMainInterface()
        {
            // Set first, so any later CheckInitShowMainInterface call skips until SetCheck re-arms
            // it.
            HasCheck = true;
            InitForceSyncState();
            Global.Messenger.Broadcast((uint)DgMsgID.MSG_ENTER_CITY_FINISH);
            // The move-tip UI is loaded before the main UI is opened.
            Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_LOAD, "UE_ugui_main_MoveTipCtrl");
            Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_OPEN, "UE_ugui_mainCtrl");
            CheckUIShowWhileEnterLobby();
            // CheckUIShowWhileEnterLobby reads pvmModel fields, so it runs before the PVM data is
            // reset.
            pvmModel.ResetPvmData();

            // A static one-shot flag. It is consumed here by asking for the battle address and
            // then clearing it.
            if (CopyEntryCtrl.bIsNeedReqBattleAddr)
            {
                Global.Messenger.Broadcast((uint)DgMsgID.MSG_PVE_GET_BATTLE);
                CopyEntryCtrl.bIsNeedReqBattleAddr = false;
            }
            Global.Messenger.Broadcast( ((uint)DgMsgID.MSG_PLAYER_INVITE_RECV_MESSAGE));
        }

        private void InitForceSyncState()
        {
            // Turns forced sync on and closes the circle UI as the city becomes interactive.
            Global.Messenger.Broadcast<bool>((uint)DgMsgID.ME_FORCESYNC_CHANGE, true);
            Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_CLOSE, "UICircleCtrl");
        }

        public void CheckUIShowWhileEnterLobby()
        {
            // Branches that break fall through to the reset and to the copy-flag switch below.
            // HeroDevelop, Recruit, PeakSpirit and Equip reset backType themselves and return
            // early. BT_Guild returns straight after its scene switch.
            switch (backType)
            {
                case LobbyBackType.BT_FFRoomList:
                    {
                        Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_OPEN, "UIFreeFightRoomListCtrl");
                    }
                    break;
                case LobbyBackType.BT_FFMainRoom:
                    {
                        Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_OPEN, "UIFreeFightRoomListCtrl");
                        Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_OPEN, "UIFreeFightMainRoomCtrl");
                    }
                    break;
                case LobbyBackType.BT_ArcadeRoomList:
                    {
                        Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_OPEN, "UIArcadeMachineMainCtrl");
                    }
                    break;
                case LobbyBackType.BT_ArcadeTeamRoom:
                    {
                        Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_OPEN, "UIArcadeMachineMainCtrl");
                        Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_OPEN, "UIFreeFightMainRoomCtrl");
                    }
                    break;
                case LobbyBackType.BT_FriendPanel:
                    {
                        Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_OPEN, "UIFriendCtrl");
                    }
                    break;
                case LobbyBackType.BT_PKPanel:
                    {
                        Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_OPEN, "UPkPanelCtrl");
                    }
                    break;
                case LobbyBackType.BT_PeaknessPanel:
                    {
                        Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_OPEN, "UGUI_ugui_pvpRankMainCtrl");
                    }
                    break;
                case LobbyBackType.BT_GroupMap:
                    // The chapter choice opens only when the Copy system is open. Otherwise the
                    // not-open notice is shown.
                    if (SysOpenModel.IsSystemOpen((int)ENSystemID.Copy))
                    {
                        EnterCopy_Type tp = EnterCopy_Type.GroupMap; 
                        Global.Messenger.Broadcast<GameData.EnterCopy_Type>((uint)DgMsgID.MSG_PVE_GROUP_CHOSE_CHAPTER, tp);
                    }
                    else
                    {
                        SysOpenModel.SystemNotOpenShow(ENSystemID.Copy);
                    }
                    break;
                case LobbyBackType.BT_BarrierDetail:
                    Global.Messenger.Broadcast((uint)DgMsgID.UGUI_PVE_BARRIERFRIST);
                    break;
                case LobbyBackType.BT_WatchList:
                    Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_OPEN, "UIGameSpectatorCtrl");
                    break;
                case LobbyBackType.BT_ArcadeVideoList:
                    Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_OPEN, "UIGameSpectatorCtrl");
                    GameModel.VideoCategories cate = new GameModel.VideoCategories();
                    cate.mainType = LobbyRoomType.Lobby_SecretArea;  
                    cate.subCate = (MatchType)(-1);
                    Global.Messenger.Broadcast<string,object>((uint)DgMsgID.UI_OPEN_PARAM, "UIBattleVideoCtrl",cate);
                    break;
                case LobbyBackType.BT_FreefightVideoList:
                    Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_OPEN, "UIGameSpectatorCtrl");
                    GameModel.VideoCategories cate1 = new GameModel.VideoCategories();
                    cate1.mainType = LobbyRoomType.Lobby_FreeFight;
                    cate1.subCate = (MatchType)(-1);
                    Global.Messenger.Broadcast<string, object>((uint)DgMsgID.UI_OPEN_PARAM, "UIBattleVideoCtrl", cate1);
                    break;
                case LobbyBackType.BT_HeroDevelop:
                    {
                        backType = LobbyBackType.BT_None;
                        Global.Messenger.Broadcast<object[]>((uint)DgMsgID.UGUI_HERODEVELOP_SHOW, null);
                    }
                    return;
                case LobbyBackType.BT_Recruit:
                    {
                        backType = LobbyBackType.BT_None;
                        Global.Messenger.Broadcast<int>((uint)DgMsgID.MSG_RECRUIT_OPEN, 0);
                    }
                    return;
                case LobbyBackType.BT_PeakSpirit:
                    {
                        backType = LobbyBackType.BT_None;
                        Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_OPEN, "UGUI_peakSpiritCtrl");
                    }
                    return;
                case LobbyBackType.BT_Equip:
                    {
                        backType = LobbyBackType.BT_None;
                        // Opens the forge panel with a one-element parameter array holding 1.
                        Global.Messenger.Broadcast<string,object>((uint)DgMsgID.UI_OPEN_PARAMS, "UGUI_EquipForgeCtrl",new object[1]{1});
                    }
                    return;
                case LobbyBackType.BT_Guild:
                    {
                        // Goes through the door-based SwitchScene on the WorldManager's CityGame.
                        // It is therefore ignored during a running switch and needs door 100 in
                        // the door table.
                        WorldManager.Instance().m_CityGame.SwitchScene(100/*摩岱堂*/);
                        return;
                    }
            }

            // Cleared before the copy flag is examined, so the back panel opens only once.
            backType = LobbyBackType.BT_None;
            // Second pass: reopens the panel that matches the kind of copy the player last
            // entered.
            switch ((GameData.eCopyEnterFlag)pvmModel.m_eCopyFlag)
            {
                case GameData.eCopyEnterFlag.ChallengeCopy:
                    {
                        //打开层记录界面
                        Global.Messenger.Broadcast<string, int>((uint)DgMsgID.UI_OPEN_PARAMS, "UChallengeCopyCtrl", 0);
                       //检查是否有挑战副本目录
                        List<ActCopyConfigData> dailyList = actCopyModel.GetActDailyCopyConfigData();
                        // Daily copies come first, then activity copies. Only the
                        // FRAGMENT_SERIES_BARRIER branch searches the combined list.
                        List<ActCopyConfigData> actCopyList = actCopyModel.GetActCopyConfigData();
                        List<ActCopyConfigData> allCopyList = new List<ActCopyConfigData>();
                        allCopyList.AddRange(dailyList);
                        allCopyList.AddRange(actCopyList);

                        //如果进来的类型和活动副本表的类型相同
                        ActCopyConfigData config = null;

                        // Only the challenge copy flag looks at the challenge type.
                        switch ((eChallengeCopyType)pvmModel.m_nChallengeType)
                        {
                            case eChallengeCopyType.THEMATICWAR_MOJIAN:  //魔剑试炼

                                // This challenge opens the VIP UI and queues a MOUNT UI operation
                                // only when the neigong system is open.
                                if (SysOpenModel.IsSystemOpen((int)GameData.ENSystemID.neigong))
                                {
                                    Global.Messenger.Broadcast<string, object>((uint)DgMsgID.UI_OPEN_PARAMS, "UVIPCtrl", 0);
                                    GameData.UIOperateManager.Instance().AddUIOperateData((EUIInputType)ENUIInputType.MOUNT);
                                }
                                else
                                {
                                    SysOpenModel.SystemNotOpenShow(GameData.ENSystemID.neigong);
                                }
                                break;
                            case eChallengeCopyType.DAILYWAR_GOLD://金币战场
                                Global.Messenger.Broadcast<string, object>((uint)DgMsgID.UI_OPEN_PARAMS, "UGUI_dailyChallengesCtrl", (int)GameData.DailyWarType.DAILYWAR_GOLD);
                                break;
                            case eChallengeCopyType.DAILYWAR_EXP://神匠试炼
                                {

                                    Global.Messenger.Broadcast<string, object>((uint)DgMsgID.UI_OPEN_PARAMS, "UGUI_dailyChallengesCtrl", (int)GameData.DailyWarType.DAILYWAR_EXP);
                                }
                                break;
                            case eChallengeCopyType.ESCORT_ROBOT:
                                Global.Messenger.Broadcast<string, object>((uint)DgMsgID.UI_OPEN_PARAMS, "UGUI_dailyChallengesCtrl", (int)GameData.DailyWarType.ESCORT_ROBOT);
                                break;
                            case eChallengeCopyType.FRAGMENT_SERIES_BARRIER://碎片副本                            
                                // The first config whose type equals the challenge type wins. With
                                // no match, config stays null and nothing opens.
                                for (int i = 0; i < allCopyList.Count; ++i)
                                {
                                    if (allCopyList[i].type == pvmModel.m_nChallengeType)
                                    {
                                        config = allCopyList[i];
                                        break;
                                    }
                                }

                                if (null != config)
                                {
                                    Global.Messenger.Broadcast((uint)DgMsgID.UI_OPEN_POWERSEARCH);
                                }
                                break;
                            // These types return to the lobby without opening any panel.
                            case GameData.eChallengeCopyType.UNFINISH_BUSINESS:
                                break;
                            case GameData.eChallengeCopyType.PRECIOUS_TASK:
                                Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_OPEN, "UGUI_runningHero_MainCtrl");
                                break;
                            case GameData.eChallengeCopyType.SHORTEST_WAY_AN_EVENT:
                                Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_OPEN, "UIDelegateTaskCtrl");
                                break;
                            case GameData.eChallengeCopyType.TOWER:
                                Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_OPEN, "UGUI_towerCtrl");
                                break;
                            case eChallengeCopyType.FIVE_ELEMENT_TRIAL:
                                Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_OPEN, "UGUI_fiveEleTrialCtrl");
                                Global.Messenger.Broadcast((uint)DgMsgID.UI_ENTER_FIVE_ELE_TRIAL);
                                break;
                            case eChallengeCopyType.THREE_V_THREE:
                                Global.Messenger.Broadcast((uint)DgMsgID.MSG_PVE_THREE_V_THREE);
                                break;
                            case eChallengeCopyType.NEWBIE:
                                Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_OPEN, "UGUI_BossWarMainCtrl");
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case GameData.eCopyEnterFlag.PVP_MULTIPLAY:
                    {
                        // The purported battle panel is given the team group id from the PVM data.
                        Global.Messenger.Broadcast<string, object>((uint)DgMsgID.UI_OPEN_PARAMS, "UIPurportedBattleCtrl", DataLayer.Instance.pvmData.GetLevelTeamGrounpID());
                        break;
                    }

                case GameData.eCopyEnterFlag.ThreeVThree:
                    {
                        Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_OPEN, "UGUI_Fight3v3mainCtrl");
                    }
                    break;
                // This flag matches on purpose, so it opens nothing.
                case GameData.eCopyEnterFlag.THREE_V_THREE_WELFARE:
                    {

                    }
                    break;
                case GameData.eCopyEnterFlag.Guild:
                    {
                        // The guild promotion model's UI type is set to the main page before the
                        // open message, so the opened UI starts there.
                        GuildPromotionModel model = GameModel.ModelLayer.Instance.guildPromotionModel;
                        model.m_eUiType = EnGuildPromotion_UiType.EUT_GuildPromotion_Main;
                        Global.Messenger.Broadcast( ((uint)DgMsgID.UGUI_GUILDPROMOTION_OPEN));
                    }
                    break;
                case GameData.eCopyEnterFlag.MultBarrierCopy:   //双人副本
                    {
                        Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_OPEN, "UMobaPanelCtrl");
                    }
                    break;
                // 体彩活动的返回大厅处理
                case eCopyEnterFlag.SPORTS_LOTTERY:
#region
                    {
                        Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_OPEN, "UPkPanelCtrl");
                        
                        // The sports panel opens on top of the PK panel with the PK type read from
                        // the sports model.
                        int pktype = mTSportsData.GetSportPKType();
                        Global.Messenger.Broadcast<string, object>((uint)DgMsgID.UI_OPEN_PARAMS, "UGUI_Sport_mainCtrl", new object[] { pktype });
                    }
#endregion
                    break;
                case eCopyEnterFlag.HEROESWAR:
                    {
                        // Shows the heroes war city view for the city stored in the heroes war
                        // model.
                        Global.Messenger.Broadcast<int>((uint)DgMsgID.UGUI_SHOW_HEROESWAR_CITY, ModelLayer.Instance.heroesWarModel._City);
                    }
                    break;
            }
        }

        /// <summary>
        /// Read fresh from ModelLayer on each access.
        /// </summary>
        private GameModel.TSportsModel mTSportsData
        {
            get { return ModelLayer.Instance.tsportsModel; }
        }
        private bool bUILoadFinish = false;
        private bool bSceneLoadFinish = false;
        /// <summary>
        /// UI half of the gate set up in the constructor.
        /// </summary>
        private void OnUILoadOK()
        {
            bUILoadFinish = true;
            CheckInitShowMainInterface();
        }

        #region 相机
        /// <summary>
        /// 摇杆是否处于控制状态
        /// </summary>
        public bool cityShowState = true;
        /// <summary>
        /// 操作区域是否不占用摇杆
        /// </summary>
        public bool isCityDisableInput = false;
        /// <summary>
        /// SHOW and FULLSCREEN decide whether the city camera shows. HIDE, FULLSCREEN_BACK and
        /// DEFAULT only check for a navigation interrupt. Other values do nothing.
        /// </summary>
        private void OnEventCheckCityCamera(string strUIName,eUIImpower uiImpower)
        {
            switch (uiImpower)
            {
                case eUIImpower.SHOW:
                case eUIImpower.FULLSCREEN:
                    CheckCityCamera(strUIName);
                    break;
                case eUIImpower.HIDE:
                case eUIImpower.FULLSCREEN_BACK:
                case eUIImpower.DEFAULT:
                    CheckInterruptNavPath(strUIName);
                    break;
            }
        }
        private void CheckInterruptNavPath(string strUIName)
        {
            // A navigation interrupt is broadcast when a UI in InterruptNavPathList takes one of
            // those actions.
            if( InterruptNavPathList.Contains(strUIName))
            {
                Global.Messenger.Broadcast((uint)DgMsgID.MSG_APPEAR_INTERRUPT);
            }
        }
        
        //打开界面会显示相机的界面
        private List<string> ShowCityCameraList = new List<string>()
        {
            "UE_ugui_mainCtrl",
            "UIFreeFightMainRoomCtrl",
            "UGUI_WesternSceneRoomCtrl",
            "UGUI_WesternFightLimitCtrl",
            "UE_Common_ItemShowDialogCtrl",
            "UE_ugui_main_moreBtnCtrl",
            "UGUI_guildMainCtrl",
            "UGUI_magicGiftCtrl",

        };

        //打开界面会抢夺相机的界面
        private List<string> IgnoreCityCameraList = new List<string>()
        {
            "UIGameNoticeCtrl",
            "UE_ugui_main_MoveTipCtrl",
            "UGUI_Prompt_TipsCtrl",
            "UGUI_Power_TipsCtrl",

            "UICircleCtrl",

            "UInviteBtnCtrl",
            "UIChatSimpleCtrl",

            "UIJoystickCity_Ctrl",

            "UIRoomLoadingCtrl",
            "UILoadingCtrl",
            "UIFreeFightWaitLoadingCtrl",
            "UICommonTextCtrl",
            "UINewCountDownCtrl",
            "UIArcadeVideoListCtrl",
            "UGUI_GameResourceCtrl",
            "UGUI_WesternCopyInfoCtrl",
            "UGUI_InvitationCtrl",
            "UGUI_InvitationPopCtrl",
            "UGUI_WesternLeaveTipsCtrl",
            "UGUI_matchCtrl",
            "UGUI_propsPurCtrl",
            "UGUI_guildBattleInvCtrl",
            "UE_Common_ItemDialogCtrl",
        };
        /// <summary>
        /// 导航寻路时打开某些界面需要打断寻路
        /// </summary>
        private List<string> InterruptNavPathList = new List<string>()
        {
            "UIPlotDialogCtrl",
            "UIChatCtrl",
            "UIPracticeSelectHeroCtrl",
            "UIPlayerPanelController",
        };
        /// <summary>
        /// The ignore list is checked first, then the show list, and anything else hides the
        /// camera. For example, opening UGUI_Prompt_TipsCtrl changes nothing, opening
        /// UE_ugui_mainCtrl shows the camera, and opening UIChatCtrl hides the camera and closes
        /// the joystick.
        /// </summary>
        private void CheckCityCamera(string strUIName)
        {
            if (IgnoreCityCameraList.Contains(strUIName))
            {
                return;
            }

            if (ShowCityCameraList.Contains(strUIName))
            {
                ShowCityCamera();
            }
            else 
            {
                HideCityCamera();
            }
        }

        private void ShowCityCamera()
        {
            // cityShowState records the joystick-control state alongside the camera, and the
            // joystick UI is loaded with it.
            cityShowState = true;
            if (city != null)
                city.ShowCityCamera();
            Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_LOAD, "UIJoystickCity_Ctrl");
        }

        private void HideCityCamera()
        {
            // Mirror of ShowCityCamera: the state is cleared and the joystick UI is closed.
            cityShowState = false;
            if (city != null)
                city.HideCityCamera();
            Global.Messenger.Broadcast<string>((uint)DgMsgID.UI_CLOSE, "UIJoystickCity_Ctrl");
        }

        /// <summary>
        /// These message handlers switch only the camera. They leave cityShowState and the joystick
        /// UI alone.
        /// </summary>
        private void OnEventShowOnlyCityCamera()
        {
            if (city != null)
                city.ShowCityCamera();
        }

        private void OnEventHideOnlyCityCamera()
        {
            if (city != null)
                city.HideCityCamera();
        }
        #endregion

        private void OnEventCityReconnect()
        {
            // Re-requests the town only when the current scene is a City scene. Other scene types
            // ignore reconnects.
            if (city!=null&& null!= city.CurScene && city.CurScene.SceneType == GameData.SceneDefine.City)
            {
                ReqEnterTownReconnect();
            }
        }

        private void ReqEnterTownReconnect()
        {
            protocol.C2SEnterTownRequest request = new protocol.C2SEnterTownRequest();
            // Asks to re-enter the scene the player is already in, without a switch type, so no
            // scene load follows.
            request.stageId = city.CurScene.SceneID;

            LSLog.LogError("Request  Reconnect" + request.stageId);
            RpcNet.townService.EnterTown(RpcNet.Instance.SetCallBack(ResEnterTownReconnect), request);
        }
        protected void ResEnterTownReconnect(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (null != errorStub)
            {
                protocol.Error error = errorStub as Error;
                Global.Messenger.Broadcast<string, object>((uint)DgMsgID.UI_OPEN_PARAM, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code + " ResEnterTownReconnect " +
                               error.info);
                return;
            }

            if (null == responseStub)
            {
                LSLog.LogError("ResEnterTownReconnect responseStub==null");
                return;
            }
            protocol.C2SEnterTownRequest request = null;
            C2SEnterTownResponse response = null;
            try
            {               
                request = (C2SEnterTownRequest)requestStub;
                response = (C2SEnterTownResponse)responseStub;
                // After a successful re-entry, the local entity takes its UId from
                // playerModel.TownUid.
                if (city.entityManager.curEntity != null)
                {
                    city.entityManager.curEntity.UId = playerModel.TownUid;
                }
            }
            catch (Exception e)
            {
                LSLog.LogError(e.Message);
            }
        }
        
        public void Update()
        {
            // The preloader and scenario manager are ticked even when no city exists.
            this.CityScenePreLoad.Update();
            performManager.Update();
            if (city == null)
                return;

            city.Update();
            // Input polling stops while isCityDisableInput is set, for example during
            // PlayerTurnStreet, so the scripted move is not overridden.
            if(!isCityDisableInput)
                CheckInput();
        }

        /// <summary>
        /// Forwards LateUpdate to the city. It does nothing when no city exists.
        /// </summary>
        public void LateUpdate()
        {
            if (city == null)
                return;

            city.LateUpdate();
        }

        public void PlayerTurnStreet(LSVector startPos, LSVector targetPos,int doorId, Action<int> callback)
        {
            // Each call moves by 5% of the remaining offset, with isRun true, and blocks normal
            // input.
            LSVector vecDir = (targetPos - startPos) * 0.05f;
            isCityDisableInput = true;
            ProcessCityInput_Move(vecDir,true);
            // The offset is scaled by 0.0001, and arrival means the scaled magnitude is below 1.
            // For example, an offset of 20000 along x scales to 2 and keeps moving, while 5000
            // scales to 0.5, so input is re-enabled and the callback gets the door id.
            if(((targetPos - startPos) * 0.0001f).magnitude < 1)
            {
                isCityDisableInput = false;
                if (callback == null)
                    return;
                callback(doorId);
            }
        }


        private void CheckInput()
        {
            LSVector vecDir = LSVector.Zero;
            Vector3 axisValue = Vector3.zero;
            bool isRun = false;
            // The joystick axis is negated to flip its direction. isRun comes from the joystick
            // too.
            if (m_joyStick_diff != null)
            {
                float fAngle;
                axisValue = m_joyStick_diff.GetAxis(out fAngle, out isRun);                             
                axisValue = -axisValue;     //反向NGUI摇杆的方向             
            }

            // HasAxis takes the axis by reference and can replace the joystick value with keyboard
            // input. The empty body is intended.
            if (m_keyInput.HasAxis(ref axisValue))
            {
            }

            // Only 3D city maps rotate input by the current street angle. city.CurScene must be
            // set here.
            if (city.CurScene.mapType == eMapType.City3D)
            {
                axisValue = RotateJoyStickAxis(axisValue);
            }
            // Converts to fixed-point longs by multiplying by 10000. For example, an axis x of 0.5
            // becomes 5000.
            vecDir = new LSVector((long)(axisValue.x * 10000), (long)(axisValue.y * 10000), (long)(axisValue.z * 10000)); 
            ProcessCityInput_Move(vecDir,isRun);
        }

        /// <summary>
        /// Movement applies only when the diff joystick exists, the current entity exists and is
        /// not being destroyed, and that entity has a main state.
        /// </summary>
        public void ProcessCityInput_Move(LSVector vecDir, bool isRun)
        {
            if (m_joyStick_diff != null)
            {
                CityEntity curEntity = city.entityManager.curEntity;
                if (null != curEntity && !curEntity.Destorying)
                {
                    CityEntityState state = curEntity.Behavior.GetMainState();
                    if (state != null)
                    {
                        state.DirectInput(vecDir, isRun);
                    }
                }
            }
        }

        /// <summary>
        /// The defaults sin 0 and cos 1 make the rotation an identity until
        /// CulculateCurrentTurnAngle fills in the street's angle.
        /// </summary>
        private float curSinStreetAngle = 0;
        private float curCosStreetAngle = 1;

        public void CulculateCurrentTurnAngle(int sceneId)
        {
            // The current scene computes the sine and cosine for the given scene id straight into
            // the two fields.
            city.CurScene.CulculateCurrentTurnAngle(sceneId, out curSinStreetAngle, out curCosStreetAngle);
        }

        /// <summary>
        /// Rotates in the XZ plane and leaves y unchanged. For example, with sin 1 and cos 0, the
        /// input (1,0,0) becomes (0,0,1).
        /// </summary>
        public Vector3 RotateJoyStickAxis(Vector3 vecDir)
        {
            // A copy is needed because x is overwritten before z is computed from the original x.
            Vector3 vecInput = vecDir;
            
            vecDir.x = vecInput.x * curCosStreetAngle - vecInput.z * curSinStreetAngle;
            vecDir.z = vecInput.x * curSinStreetAngle + vecInput.z * curCosStreetAngle;
            
            return vecDir;
        }

        /// <summary>
        /// Inverse rotation that uses the opposite sign on sin. For example, with sin 1 and cos 0,
        /// the input (0,0,1) returns to (1,0,0).
        /// </summary>
        public Vector3 RevertRotateJoyStickAxis(Vector3 vecDir)
        {
            Vector3 vecInput = vecDir;

            vecDir.x = vecInput.x * curCosStreetAngle + vecInput.z * curSinStreetAngle;
            vecDir.z = -vecInput.x * curSinStreetAngle + vecInput.z * curCosStreetAngle;


            return vecDir;
        }

        /// <summary>
        /// Fixed-point form of the inverse rotation. Each product is truncated toward zero by the
        /// cast to long, and y is unchanged.
        /// </summary>
        public LSVector RevertRotateJoyStickAxis(LSVector vecDir)
        {
            LSVector vecInput = vecDir;

            vecDir.x = (long)(vecInput.x * curCosStreetAngle + vecInput.z * curSinStreetAngle);
            vecDir.z = (long)(-vecInput.x * curSinStreetAngle + vecInput.z * curCosStreetAngle);


            return vecDir;
        }

        /// <summary>
        /// Picks a random spawn point inside the door's entry box. The int overload of Random.Range
        /// excludes the max, and the cast to int truncates the bounds. y stays 0, and an unknown
        /// door gives the zero vector.
        /// </summary>
        public LSVector GetDoorBornPos(int doorId)
        {
            LSVector vecTemp = LSVector.Zero;
            CitySceneDoorInfo doorInfo = DataLayer.Instance.citySceneData.GetDoorInfo(doorId);
            if (null != doorInfo)
            {
                vecTemp.x = UnityEngine.Random.Range((int)doorInfo.enterBornPos.enterPosMin.x, (int)doorInfo.enterBornPos.enterPosMax.x);
                vecTemp.z = UnityEngine.Random.Range((int)doorInfo.enterBornPos.enterPosMin.z, (int)doorInfo.enterBornPos.enterPosMax.z);
            }
            return vecTemp;
        }
    }
}
