using GameData;

namespace JalreRia
{
    /// <summary>
    /// Builds the game states of the main state machine (GameState_Main) and of its sub-state
    /// machines (lobby, room) by type. The state id is the GameStateType value, so GotoSubState
    /// with the same type finds the state again. A type without a state class of its own gives
    /// null, which AddSubState ignores.
    /// </summary>
    public static class GameStateFactory
    {
        public static State CreateState(GameStateType type, State parent)
        {
            int id = (int)type;
            switch (type)
            {
                // Start and login
                case GameStateType.Update:
                    return new GameState_Update(id, parent);
                case GameStateType.Login:
                    return new GameState_Login(id, parent);
                case GameStateType.MainScene:
                    return new GameState_MainScene(id, parent);

                // Town: the lobby owns the city and own-room states, the room its loading and
                // normal states.
                case GameStateType.Hall:
                case GameStateType.Cur_GameChild_State_Lobby:
                    return new GameState_Lobby(id, parent);
                case GameStateType.GST_LOBBY_CITY:
                    return new GameState_City(id, parent);
                case GameStateType.GST_LOBBY_ROOM:
                    return new GameState_Room(id, parent);
                case GameStateType.RoomLoading:
                    return new GameState_RoomLoading(id, parent);
                case GameStateType.RoomNormal:
                    return new GameState_RoomNormal(id, parent);

                // Battles
                case GameStateType.PVM:
                case GameStateType.GST_PVM_PLAY:
                case GameStateType.Cur_Game_State_Copy:
                case GameStateType.Cur_Game_State_Dyanmic_Battle:
                case GameStateType.Cur_Game_State_Norlmal:
                case GameStateType.DTLOADING:
                case GameStateType.DTLOADING_PVM:
                case GameStateType.GSTYPE_BATTLE:
                    return new GameState_PVM(id, parent);
                case GameStateType.Cur_GameChild_State_Mid_Battle:
                    return new GameState_MidBattle(id, parent);
                case GameStateType.QuickRunGame:
                    return new GameState_QuickRunGame(id, parent);
                case GameStateType.Cur_Game_State_PVP:
                case GameStateType.GST_PVP_PLAY:
                case GameStateType.DNLOADING:
                    return new GameState_PVP(id, parent);
                case GameStateType.Cur_Game_State_Active:
                case GameStateType.GST_ACTIVE_PLAY_ROOM:
                    return new GameState_Active(id, parent);
                case GameStateType.Cur_GameChild_State_WatchMidBattle:
                    return new GameState_Watch(id, parent);
                case GameStateType.Replay:
                    return new GameState_Replay(id, parent);
                case GameStateType.EditorMode:
                    return new GameState_Practice(id, parent);
                case GameStateType.Cur_Game_State_SMelee_PVM:
                case GameStateType.GST_CHALLENGE:
                    return new GameState_Challenge(id, parent);
                case GameStateType.Cur_Game_State_OfflinePk_Battle:
                case GameStateType.GST_ASYNC_PVP:
                    return new GameState_AsyncPVP(id, parent);
            }

            LSLog.Log("GameStateFactory: no state class for " + type);
            return null;
        }
    }
}

namespace JalreRia
{
    /// <summary>
    /// Main-state messages of the login screen: a login request (after an account switch) is
    /// the main state's go-to-login message.
    /// </summary>
    public static class UIMsgCmd
    {
        public const int UIMSg_CmdLogin = (int)msg.MSG_GOTO_LOGIN;
    }

    /// <summary>
    /// Between two battles: entering it ends the running battle state; it then goes on to the
    /// target state it is handed (parameter[0], a GameStateType) with that state's parameters
    /// (parameter[1]).
    /// </summary>
    class GameState_MidBattle : GameState
    {
        public GameState_MidBattle(int stateid, State parent) : base(stateid, parent) { }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
            GotoBrotherState((int)(GameStateType)parameter[0], (object[])parameter[1]);
        }
    }

    /// <summary>Main-state ids by the names the replay code uses.</summary>
    public enum STATE_GAME_MAIN
    {
        PLAY_BACK = GameData.GameStateType.Replay,
    }

    /// <summary>Main-state ids by the names the battle debug code uses.</summary>
    public enum MainGameState
    {
        E_BATTLE_DEBUG = GameData.GameStateType.EditorMode,
    }
}
