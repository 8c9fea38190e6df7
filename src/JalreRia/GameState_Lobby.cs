/*
 * Top-level lobby game state with city and room sub-states. On begin it enables the HUD,
 * initialises guides, logs in to voice and creates a new CityGame. It also requests the task list
 * and asks the server whether the player already has a room. That reply decides which sub-state to
 * enter, after switching to the saved lobby scene. Two messages let other code move between the
 * same sub-states. OnStateEnd tears down what begin set up and restores battle-side settings.
 */
using GameData;
using GameModel;
using comm;
using protocol;
using ProtoBuf;
using RPGCMS.Table;
using UnityEngine;
using net.Network;
using UnityEngine.SceneManagement;
using CRISupport;
using UnityEngine.UI;


namespace JalreRia
{
    class GameState_Lobby : GameState
    {
        public GameState_Lobby(int stateid, State parent)
        : base(stateid, parent)
        {
        }

        protected override void OnStateInit()
        {
            AddSubState(GameStateFactory.CreateState(GameStateType.GST_LOBBY_CITY, this));
            AddSubState(GameStateFactory.CreateState(GameStateType.GST_LOBBY_ROOM, this));

            // Both messages carry a bool for whether a loading scene should be broadcast.
            RegisterMsg<bool>((int)DgMsgID.GOTO_LOBBY_ROOM, GotoLobbyRoom);
            RegisterMsg<bool>((int)DgMsgID.GOTO_LOBBY_CITY, GotoLobbyCity);
            base.OnStateInit();
        }

        /// <summary>
        /// Saved from the begin parameters and read later by SwitchOldScene when the server reply
        /// arrives.
        /// </summary>
        private sPVMParamInfo sInfo;
        protected override void OnStateBegin(object[] parameter)
        {
            // parameter[0] must be an sPVMParamInfo or null; another type throws here.
            sInfo = (sPVMParamInfo)parameter[0];
            WorldManager.Instance().SetHudRootActive(true);
            Global.Messenger.Broadcast(DgMsgID.GOTO_LOBBY);
            FileSystem.Instance().SetCountFrame(FileSystem.MaxCountPerFramInCity);
            WorldManager.Instance().GuideManager.InitGuideInfo();
            HotMiscInfo hotUploadProfile = GameHotMiscManager.Instance().GetHotMiscInfo(GameHotMiscType.BOOL_LOBBY_UPLOAD_PROFILE);
            // The network analysis SDK is on by default. A hot misc entry turns it off when its
            // intValue is below 1, e.g. 0 disables it, while 1 or more keeps it on.
            bool bHotElable = true;
            if(hotUploadProfile != null)
            {
                bHotElable = hotUploadProfile.intValue < 1 ? false : true;
            }
            if (WorldManager.Instance().unityCompManager != null && bHotElable)
            {
                WorldManager.Instance().unityCompManager.InitNetAnalysisSDK();
            }
            VoiceManager.Instance().Login();
            // Created fresh on each begin and destroyed in OnStateEnd.
            WorldManager.Instance().m_CityGame = new CityGame();
            sendGetTaskList();
            // No sub-state is entered here; that happens in OnResHasSelfRoom once the reply
            // arrives.
            RequestHasSelfFreeFightRoom();
        }

        /// <summary>
        /// Looks up the lobby copy by group and copy template IDs and writes its name into sInfo.
        /// It then hands sInfo to the world manager as the scene-switch parameter. With no saved
        /// info it does nothing.
        /// </summary>
        private void SwitchOldScene()
        {
            string scenename = null;
            if (sInfo != null)
            {
                SceneDirInfoData sceneDirInfo = DataLayer.Instance.sceneDirInfo;
                sCopyInfo sCopyInfo;
                sceneDirInfo.GetLobbyCopyInfo(sInfo.nGroupTempID, sInfo.nCopyTempID, out sCopyInfo);
                scenename = sCopyInfo.strCopyName;
                sInfo.strName = sCopyInfo.strCopyName;
                WorldManager.Instance().SetSwitchSceneParam(ref sInfo, false);
            }
        }

        private void sendGetTaskList()
        {
            ModelLayer.Instance.missionModelData.sendGetTaskList();
        }

        public void RequestHasSelfFreeFightRoom()
        {
            MatchModuleData pMatchModuleData = DataLayer.Instance.matchModuleData;
            // The request carries no fields; the reply is routed to OnResHasSelfRoom.
            protocol.C2SLobbyCheckRoomRequest request = new protocol.C2SLobbyCheckRoomRequest();
            ((protocol.C2SLobbyService)RpcNet.stubLobby).CheckRoom(RpcNet.Instance.SetCallBack(OnResHasSelfRoom), request, null);
        }

        void OnResHasSelfRoom(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {

            // An error or a missing response clears the local room record and falls back to the
            // city. Every path through this callback therefore enters exactly one sub-state.
            if (errorStub != null)
            {
                protocol.Error err = (protocol.Error)errorStub;
                lobbyRoomModel.ResetSelfRoom();
                EnterLobbyCity();
                return;
            }
            if(responseStub == null)
            {
                LSLog.LogError("OnResHasSelfRoom responseStub == null");
                lobbyRoomModel.ResetSelfRoom();
                EnterLobbyCity();
                return;
            }
            protocol.C2SLobbyCheckRoomResponse response = (protocol.C2SLobbyCheckRoomResponse)responseStub;

            // The previous room's voice ID is captured before the update replaces the room record,
            // and is passed along with the server info.
            string oldVoiceId = "";
            if (lobbyRoomModel.GetMySelfRoom() != null)
            {
                oldVoiceId = lobbyRoomModel.GetMySelfRoom().voiceId;
            }

            lobbyRoomModel.UpdateSelfServerRoom(response.info, oldVoiceId);

            // Enters the room sub-state when the updated model reports a room, otherwise the city.
            if (!EnterLobbyRoom())
            {
                EnterLobbyCity();
            }
        }


        void GotoLobbyRoom(bool NeedLoading)
        {
            // The load-scene broadcast is sent whatever NeedLoading is. GetMySelfRoom must return
            // a room here, since its match type is passed to the room sub-state.
            Global.Messenger.Broadcast<eSceneType>(DgMsgID.LOBBY_LOAD_SCENE, eSceneType.LOBBY_SCENE);
            LobbySingleRoomInfo myRoom = lobbyRoomModel.GetMySelfRoom();
            GotoSubState((int)GameStateType.GST_LOBBY_ROOM, new object[] { myRoom.eMatchType });
        }

        void GotoLobbyCity(bool NeedLoading)
        {
            if (NeedLoading)
            {
                Global.Messenger.Broadcast<eSceneType>(DgMsgID.LOBBY_LOAD_SCENE, eSceneType.LOBBY_SCENE);
            }
            GotoSubState((int)GameStateType.GST_LOBBY_CITY);
        }

        bool EnterLobbyRoom()
        {
            if (lobbyRoomModel.GetHasRoom())
            {
                // The scene parameter is set before the sub-state switch, and the back type is set
                // after it.
                SwitchOldScene();
                GotoLobbyRoom(false);
                CheckBackLobbyCityType();
                return true;
            }
            return false;
        }

        private void CheckBackLobbyCityType()
        {
            LobbySingleRoomInfo myRoom = lobbyRoomModel.GetMySelfRoom();
            // Secret-area rooms go back to the arcade list and level-team rooms to none.
            // Free-fight rooms go to the free-fight list unless the watch list was already chosen.
            // Other room types leave backType unchanged.
            switch(myRoom.room_type)
            {
                case LobbyRoomType.Lobby_SecretArea:
                    CityGame.backType = LobbyBackType.BT_ArcadeRoomList;
                    break;
                case LobbyRoomType.Lobby_FreeFight:
                    if(CityGame.backType != LobbyBackType.BT_WatchList)
                    {
                        CityGame.backType = LobbyBackType.BT_FFRoomList;
                    }
                    break;
                case LobbyRoomType.Lobby_LevelTeam:
                    CityGame.backType = LobbyBackType.BT_None;
                    break;
            }
            
        }

        void EnterLobbyCity()
        {
            // Uses the same scene switch as the room path, then enters the city without the
            // loading broadcast.
            SwitchOldScene();
            GotoLobbyCity(false);
        }

        /// <summary>
        /// Undoes begin: the CityGame created there is destroyed and cleared, and the per-frame
        /// count goes from the city value back to the battle value. UI entities, operate state,
        /// team data and the stage layer are also reset.
        /// </summary>
        protected override void OnStateEnd()
        {
            Global.Messenger.Broadcast(DgMsgID.LOBBY_LOAD_FINED);
            WorldManager.Instance().uiEntityManager.DoRemoveAllEntity();
            WorldManager.Instance().m_CityGame.Destroy();
            WorldManager.Instance().m_CityGame = null;
            WorldManager.Instance().SetHudRootActive(true);
            FileSystem.Instance().SetCountFrame(FileSystem.MaxCountPerFramInBattle);
            Global.Messenger.Broadcast<int>(DgMsgID.FORCE_REMOVE_UIWINDOW, 4000);
            Global.Messenger.Broadcast(DgMsgID.SCENE_ENVIROMENT, eUseEnvir.nonQualifying);
            Global.Messenger.Broadcast(DgMsgID.SCENE_ENVIROMENT_PARTNER);
            // The data record reset is skipped when no current game exists.
            if(WorldManager.Instance().CurLSGame !=null)WorldManager.Instance().CurLSGame.dataRecordManager.ResetDataReacord();
            UIOperateManager.Instance().Reset();
            WorldManager.ms_TeamMgr.Clear();
            WorldManager.Instance().GetLayer<StageLayer>().DoUnLoad();
        }

        protected override void OnUpdate()
        {
        }

        /// <summary>
        /// Both model accessors read through to the model layer on each use.
        /// </summary>
        FreeFightModel freeFightModel
        {
            get { return ModelLayer.Instance.freeFightModel; }
        }

        LobbyRoomModel lobbyRoomModel
        {
            get { return ModelLayer.Instance.lobbyRoomModel; }
        }

    }
}
