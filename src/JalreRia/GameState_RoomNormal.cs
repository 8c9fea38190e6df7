/*
 * Drives the room while the player is in it. OnUpdate drains the lobby room model's notification
 * queue at a rate of at most one entry every two updates, rebroadcasting each one under a matching
 * UI message id. Begin reads the match type, shows the UI for that type and resets the frame
 * counter. If the model has flagged a room-state check and the player is an audience member, begin
 * also asks the lobby service for the battle status. The status reply is mapped onto the
 * free-fight model and broadcast. End closes the room panel and destroys the city joystick.
 */
namespace JalreRia
{
    using GameData;
    using GameModel;
    using protocol;

    internal class GameState_RoomNormal : GameState
    {
        /// <summary>
        /// Countdown of updates between dequeues. It is reset to 2 whenever it reaches zero and at
        /// every begin.
        /// </summary>
        private int checkFrame;
        private GameData.MatchType type = GameData.MatchType.MatchType_None;

        public GameState_RoomNormal(int stateid, State parent) : base(stateid, parent)
        {
            this.checkFrame = 2;
        }

        /// <summary>
        /// Starting from 2, the first update drops the counter to 1 and does nothing. The second
        /// drops it to 0, resets it to 2 and dequeues one entry. A queue of 5 notifications
        /// therefore takes 10 updates to drain.
        /// </summary>
        private void CheckGetNtf()
        {
            this.checkFrame--;
            if (this.checkFrame <= 0)
            {
                this.checkFrame = 2;
                if (this.lobbyRoomModel.TobeExecutedQueue.Count > 0)
                {
                    FF_NTFUnit unit = this.lobbyRoomModel.TobeExecutedQueue.Dequeue();
                    EFFNtfType type = unit.type;
                    // Each payload is converted with 'as', so a payload whose type does not match
                    // its tag is broadcast as null.
                    ProtoBuf.IExtensible ntf = unit.ntf;
                    // Notification types without a case are dequeued and dropped without any
                    // broadcast.
                    switch (type)
                    {
                        case EFFNtfType.FFNET_LobbyRoomInfo:
                            Global.Messenger.Broadcast<S2CLobbyRoomInfoNtf>(DgMsgID.FF_RECEIVE_LOBBY_ROOM_INFO, ntf as S2CLobbyRoomInfoNtf);
                            return;

                        case EFFNtfType.FFNET_LobbyChangeLeader:
                            Global.Messenger.Broadcast<S2CLobbyChangeLeaderNtf>(DgMsgID.FF_RECEIVE_LOBBY_CHANGE_LEADER, ntf as S2CLobbyChangeLeaderNtf);
                            return;

                        case EFFNtfType.FFNET_LobbyKicked:
                            Global.Messenger.Broadcast<S2CLobbyKickedNtf>(DgMsgID.FF_RECEIVE_LOBBY_KICKED, ntf as S2CLobbyKickedNtf);
                            return;

                        case EFFNtfType.FFNET_LobbySwitchCamp:
                            Global.Messenger.Broadcast<S2CLobbySwitchCampNtf>(DgMsgID.FF_RECEIVE_LOBBY_SWITCH_CAMP, ntf as S2CLobbySwitchCampNtf);
                            return;

                        case EFFNtfType.FFNET_LobbyLobbyRoomRemoveMember:
                            Global.Messenger.Broadcast<S2CLobbyLobbyRoomRemoveMemberNtf>(DgMsgID.FF_RECEIVE_LOBBY_ROOM_REMOVE_MEMBER, ntf as S2CLobbyLobbyRoomRemoveMemberNtf);
                            return;

                        case EFFNtfType.FFNET_LobbyLobbyRoomAddMember:
                            Global.Messenger.Broadcast<S2CLobbyLobbyRoomAddMemberNtf>(DgMsgID.FF_RECEIVE_LOBBY_ROOM_ADD_MEMBER, ntf as S2CLobbyLobbyRoomAddMemberNtf);
                            return;

                        case EFFNtfType.FFNET_LobbySwitchWatch:
                            Global.Messenger.Broadcast<S2CLobbySwitchWatchNtf>(DgMsgID.FF_RECEIVE_LOBBY_SWITCH_WATCH, ntf as S2CLobbySwitchWatchNtf);
                            return;

                        case EFFNtfType.FFNET_LobbyAddWatcher:
                            Global.Messenger.Broadcast<S2CLobbyAddWatcherNtf>(DgMsgID.FF_RECEIVE_LOBBY_ADD_WATCHER, ntf as S2CLobbyAddWatcherNtf);
                            return;

                        case EFFNtfType.FFNET_LobbyRemoveWatcher:
                            Global.Messenger.Broadcast<S2CLobbyRemoveWatcherNtf>(DgMsgID.FF_RECEIVE_LOBBY_REMOVE_WATCHER, ntf as S2CLobbyRemoveWatcherNtf);
                            return;

                        case EFFNtfType.FFNET_LobbyReady:
                            Global.Messenger.Broadcast<S2CLobbyReadyNtf>(DgMsgID.FF_RECEIVE_LOBBY_READY, ntf as S2CLobbyReadyNtf);
                            return;

                        // The start-fight notification is broadcast under
                        // MSG_MASTER_PVP_FIGHT_NTF, not under an FF_ message id.
                        case EFFNtfType.FFNET_LobbyStartFight:
                            Global.Messenger.Broadcast<S2CLobbyStartFightNtf>(DgMsgID.MSG_MASTER_PVP_FIGHT_NTF, ntf as S2CLobbyStartFightNtf);
                            return;

                        case EFFNtfType.FFNET_LobbySetLockState:
                            Global.Messenger.Broadcast<S2CLobbySetLockNtf>(DgMsgID.FF_RECEIVE_LOBBY_SET_LOCK_STATE, ntf as S2CLobbySetLockNtf);
                            return;

                        // The payload is ignored here. The match id is broadcast only when the
                        // player's own room is a free-fight room.
                        case EFFNtfType.FFNET_LobbyPickHeroData:
                        {
                            LobbySingleRoomInfo mySelfRoom = this.lobbyRoomModel.GetMySelfRoom();
                            if (mySelfRoom.room_type == GameModel.LobbyRoomType.Lobby_FreeFight)
                            {
                                Global.Messenger.Broadcast<int>(DgMsgID.FF_CHANGE_HERO_BUDDY_CHANGE, mySelfRoom.nMatchId);
                            }
                            return;
                        }
                        case EFFNtfType.FFNET_LobbyChangeLevelNtf:
                            Global.Messenger.Broadcast<S2CLobbyChangeLevelNtf>(DgMsgID.FF_RECEIVE_LOBBY_CHANGE_LEVEL, ntf as S2CLobbyChangeLevelNtf);
                            return;

                        case EFFNtfType.FFNET_LobbyChangeScoreState:
                            Global.Messenger.Broadcast<S2CLobbyChangeFightScoreLimitNtf>(DgMsgID.FF_RECEIVE_LOBBY_CHANGE_FIGHT_SCORE, ntf as S2CLobbyChangeFightScoreLimitNtf);
                            return;

                        case EFFNtfType.FFNET_LobbyBuddyUp:
                            Global.Messenger.Broadcast<S2CLobbyBuddyUpNtf>(DgMsgID.FF_RECEIVE_LOBBY_BUDDY_READY, ntf as S2CLobbyBuddyUpNtf);
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// The model flag is cleared before anything else, so each time it is set it triggers at
        /// most one check. The status request is sent only when the player is watching as audience.
        /// </summary>
        private void CheckWatchRoomState()
        {
            if (this.lobbyRoomModel.needCheckRoomState)
            {
                this.lobbyRoomModel.needCheckRoomState = false;
                LobbySingleRoomInfo mySelfRoom = this.lobbyRoomModel.GetMySelfRoom();
                if (mySelfRoom.selfView == RoomAngleOfView.RAOF_Audience)
                {
                    C2SLobbyBattleStatusRequest req = new C2SLobbyBattleStatusRequest();
                    req.room_id = mySelfRoom.lRoomId;
                    req.room_type = 2;
                    (RpcNet.stubLobby as C2SLobbyService).GetBattleStatus(RpcNet.Instance.SetCallBack(new net.Controller.MessageCBDelegate(this.RoomStateResponse), ServerType.TownServer), req, null);
                }
            }
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
            this.type = (GameData.MatchType) parameter[0];
            this.ShowUI();
            // Resetting the counter here means the first queued notification is handled on the
            // second update after begin.
            this.checkFrame = 2;
            // This runs after ShowUI, so the UI for the match type is up before any status reply
            // arrives.
            this.CheckWatchRoomState();
        }

        protected override void OnStateEnd()
        {
            Global.Messenger.Broadcast<string>(DgMsgID.MSG_UI_CLOSE, "UGUI_WesternSceneRoomCtrl");
            Global.Messenger.Broadcast<string>(DgMsgID.MSG_UI_DESTROY, "UIJoystickCity_Ctrl");
            base.OnStateEnd();
        }

        protected override void OnStateInit()
        {
            base.OnStateInit();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            this.CheckGetNtf();
        }

        /// <summary>
        /// The reply is handled whenever it arrives, without checking whether this state is still
        /// active. An error shows the tips prompt and logs the code.
        /// </summary>
        private void RoomStateResponse(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            if (errorStub != null)
            {
                protocol.Error stub = (protocol.Error) errorStub;
                Global.Messenger.Broadcast<string, object>(DgMsgID.MSG_UI_TOGGLEVIEW, "UGUI_Prompt_TipsCtrl", stub.code);
                LSLog.LogError("RoomStateResponse ErrorCode : " + stub.code.ToString());
            }
            else if (responseStub == null)
            {
                LSLog.LogError("RoomStateResponse responseStub == null");
            }
            else
            {
                C2SLobbyBattleStatusResponse response = (C2SLobbyBattleStatusResponse) responseStub;
                this.HandleRoomState(response);
            }
        }

        /// <summary>
        /// Translates the server's battle status into model updates and broadcasts. Every handled
        /// case except preparing ends in a broadcast.
        /// </summary>
        private void HandleRoomState(C2SLobbyBattleStatusResponse res)
        {
            // The raw status is cast to the enum. Values without a case reach the default branch
            // and do nothing.
            GameData.ELobbyBattleState battle_status = (GameData.ELobbyBattleState) res.battle_status;
            LobbySingleRoomInfo mySelfRoom = this.lobbyRoomModel.GetMySelfRoom();
            switch (battle_status)
            {
                case GameData.ELobbyBattleState.ELBBS_Perapering:
                    break;

                case GameData.ELobbyBattleState.ELBBS_PickHero:
                    Global.Messenger.Broadcast<int>(DgMsgID.FF_CHANGE_HERO_BUDDY_CHANGE, mySelfRoom.nMatchId);
                    break;

                // The selection data is stored in the free-fight model before the broadcast, so
                // listeners read the updated model.
                case GameData.ELobbyBattleState.ELBBS_BuddySelect:
                    this.freeFightModel.BuddySelectInfo = res.buddy_selecting_ntf;
                    Global.Messenger.Broadcast<int>(DgMsgID.FF_CHANGE_HERO_BUDDY_CHANGE, mySelfRoom.nMatchId);
                    break;

                // The wait-finally states store both the in-progress selection info and the final
                // selection info.
                case GameData.ELobbyBattleState.ELBBS_BuddySelect_WaitFinally:
                    this.freeFightModel.BuddySelectInfo = res.buddy_selecting_ntf;
                    this.freeFightModel.BuddySelectFinaly = res.buddy_select_wait_finally_ntf;
                    Global.Messenger.Broadcast<int>(DgMsgID.FF_CHANGE_HERO_BUDDY_CHANGE, mySelfRoom.nMatchId);
                    break;

                case GameData.ELobbyBattleState.ELBBS_MapSelect:
                    this.freeFightModel.MapSelectInfo = res.map_selecting_ntf;
                    Global.Messenger.Broadcast<int>(DgMsgID.FF_CHANGE_HERO_BUDDY_CHANGE, mySelfRoom.nMatchId);
                    break;

                case GameData.ELobbyBattleState.ELBBS_MapSelect_WaitFinally:
                    this.freeFightModel.MapSelectInfo = res.map_selecting_ntf;
                    this.freeFightModel.MapSelectFinaly = res.map_select_wait_finally_ntf;
                    Global.Messenger.Broadcast<int>(DgMsgID.FF_CHANGE_HERO_BUDDY_CHANGE, mySelfRoom.nMatchId);
                    break;

                // The battle seed is broadcast only when the reply carries one. Otherwise nothing
                // happens.
                case GameData.ELobbyBattleState.ELBBS_Gaming:
                    if (res.battle_seed != null)
                    {
                        Global.Messenger.Broadcast<BattleSeedData>(DgMsgID.FF_RECEIVE_LOBBY_ENTER_HERO_BUDDY_CHANGE, res.battle_seed);
                    }
                    break;

                default:
                    return;
            }
        }

        /// <summary>
        /// The scene logo is hidden for every match type. AI matches open the room panel. Master
        /// tower, unlimit and quantum bathroom matches show the city joystick unless the player is
        /// audience. All other types show nothing further.
        /// </summary>
        private void ShowUI()
        {
            Global.Messenger.Broadcast(DgMsgID.MSG_HIDE_SCENE_LOGO);
            GameData.MatchType type = this.type;
            if (type != GameData.MatchType.MatchType_AI)
            {
                switch (type)
                {
                    case GameData.MatchType.MatchType_MasterTower:
                    case GameData.MatchType.MatchType_Unlimit:
                    case GameData.MatchType.MatchType_QuantumBathroom:
                        break;

                    default:
                        return;
                }
            }
            else
            {
                Global.Messenger.Broadcast<string>(DgMsgID.MSG_UI_OPEN, "UGUI_WesternSceneRoomCtrl");
                return;
            }
            LobbySingleRoomInfo mySelfRoom = this.lobbyRoomModel.GetMySelfRoom();
            if (mySelfRoom.selfView != RoomAngleOfView.RAOF_Audience)
            {
                Global.Messenger.Broadcast<string>(DgMsgID.MSG_UI_SHOW, "UIJoystickCity_Ctrl");
            }
        }

        /// <summary>
        /// Read from ModelLayer on every access; no reference is cached in this state.
        /// </summary>
        private FreeFightModel freeFightModel
        {
            get
            {
                return ModelLayer.Instance.freeFightModel;
            }
        }

        private LobbyRoomModel lobbyRoomModel
        {
            get
            {
                return ModelLayer.Instance.lobbyRoomModel;
            }
        }
    }
}
