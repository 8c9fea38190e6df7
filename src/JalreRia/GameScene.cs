/*
 * Builds the top-level game state that owns every scene and mode as a sub-state and turns
 * navigation messages into deferred sub-state switches. The message handlers only record a target
 * type and optional parameters through SetNextGameType. OnUpdate runs the base update and then
 * applies that pending request with GotoSubState and clears it, so a later request in the same
 * frame replaces an earlier one. The SetSubState override copies the chosen id into
 * GameData.Config.CurGameStateType before switching. The file also holds an inert main-scene state
 * and a server-framework PVM battle state that broadcasts its end messages and tears down its
 * framework.
 */
using UnityEngine;

namespace JalreRia
{
	public class GameState_Main : GameState
	{
		/// <summary>
		/// NotSet is the sentinel for no pending switch; any other value is applied by the next
		/// WaitingGotoSubState.
		/// </summary>
		private GameData.GameStateType nextGameType = GameData.GameStateType.NotSet;
		/// <summary>
		/// Parameters for the pending switch; null selects the parameterless GotoSubState overload
		/// instead of passing null through.
		/// </summary>
		private object[] state_parameter = null;

		/// <summary>
		/// The three parameterless messages (loading, login, main scene) use the plain RegisterMsg
		/// overload; the others receive the message's object[] payload, which is forwarded to the
		/// target sub-state.
		/// </summary>
		public GameState_Main(int stateid, State parent) : base(stateid, parent)
		{
			RegisterMsg<object[]>((int)msg.MSG_GOTO_PVM, OnGoToPvm);
			RegisterMsg((int)msg.MSG_GOTO_LOADING, OnGoToLoading);
			RegisterMsg((int)msg.MSG_GOTO_LOGIN, OnGoToLogin);
			RegisterMsg((int)msg.MSG_GOTO_MAINSCENE, OnGoToMainScene);
			RegisterMsg<object[]>((int)msg.MSG_GOTO_CREATEROLE, OnGoToCreatRole);
			RegisterMsg<object[]>((int)msg.MSG_GOTO_VIDEOANI, OnGoToVideoAni);
			RegisterMsg<object[]>((int)msg.MSG_GOTO_LOBBY, OnGoToLobby);
			RegisterMsg<object[]>((int)msg.MSG_GOTO_QUICKRUNGAME, OnGoToQuickRunGame);
		}

		/// <summary>
		/// Each sub-state is built by the factory with this state as parent, and base.OnStateInit
		/// runs only after all of them have been added.
		/// </summary>
		protected override void OnStateInit()
		{
			AddSubState(GameStateFactory.CreateState(GameData.GameStateType.Loading, this));
			AddSubState(GameStateFactory.CreateState(GameData.GameStateType.Login, this));
			AddSubState(GameStateFactory.CreateState(GameData.GameStateType.MainScene, this));
			AddSubState(GameStateFactory.CreateState(GameData.GameStateType.PreEnterScene, this));
			AddSubState(GameStateFactory.CreateState(GameData.GameStateType.NewMainScene, this));
            AddSubState(GameStateFactory.CreateState(GameData.GameStateType.EnterScene, this));
			AddSubState(GameStateFactory.CreateState(GameData.GameStateType.NewbieScene, this));
            AddSubState(GameStateFactory.CreateState(GameData.GameStateType.PVM, this));
            // The battle states CopyEntryCtrl (and the match model's ids) and StandAloneManager go to.
            foreach (GameData.GameStateType battle in new GameData.GameStateType[] { GameData.GameStateType.Cur_Game_State_Copy,
                GameData.GameStateType.Cur_Game_State_Norlmal, GameData.GameStateType.Cur_Game_State_SMelee_PVM, GameData.GameStateType.Cur_Game_State_PVP,
                GameData.GameStateType.Cur_Game_State_Active, GameData.GameStateType.Cur_Game_State_OfflinePk_Battle, GameData.GameStateType.Cur_Game_State_Dyanmic_Battle,
                GameData.GameStateType.Cur_GameChild_State_WatchMidBattle, GameData.GameStateType.Cur_GameChild_State_Mid_Battle, GameData.GameStateType.DNLOADING,
                GameData.GameStateType.DTLOADING, GameData.GameStateType.DTLOADING_PVM, GameData.GameStateType.GSTYPE_BATTLE })
                AddSubState(GameStateFactory.CreateState(battle, this));
			AddSubState(GameStateFactory.CreateState(GameData.GameStateType.CreateRole, this));
            AddSubState(GameStateFactory.CreateState(GameData.GameStateType.Update, this));
			AddSubState(GameStateFactory.CreateState(GameData.GameStateType.CreatePlayer, this));
			AddSubState(GameStateFactory.CreateState(GameData.GameStateType.CreatePlayerHall, this));
			AddSubState(GameStateFactory.CreateState(GameData.GameStateType.Teaching, this));
			AddSubState(GameStateFactory.CreateState(GameData.GameStateType.TGMH, this));
			AddSubState(GameStateFactory.CreateState(GameData.GameStateType.Hall, this));
			AddSubState(GameStateFactory.CreateState(GameData.GameStateType.QuickRunGame, this));
			AddSubState(GameStateFactory.CreateState(GameData.GameStateType.PreLoadingEnterScene, this));
			AddSubState(GameStateFactory.CreateState(GameData.GameStateType.KFHall, this));
            AddSubState(GameStateFactory.CreateState(GameData.GameStateType.EditorMode, this));
            AddSubState(GameStateFactory.CreateState(GameData.GameStateType.CommonPlay, this));
            AddSubState(GameStateFactory.CreateState(GameData.GameStateType.CustomRoom, this));
            AddSubState(GameStateFactory.CreateState(GameData.GameStateType.Replay, this));
            AddSubState(GameStateFactory.CreateState(GameData.GameStateType.Observe, this));
			AddSubState(GameStateFactory.CreateState(GameData.GameStateType.VideoAnimation, this));
            base.OnStateInit();
		}

		/// <summary>
		/// Bypasses the deferred request fields, so the Update state is entered during this call
		/// rather than on the next OnUpdate.
		/// </summary>
		public void StartGame()
		{
            this.SetSubState((int)GameData.GameStateType.Update, null);
        }

		/// <summary>
		/// The id is written to the global config before the base switch runs, so the config shows
		/// the requested state even when the base call returns false.
		/// </summary>
		protected override bool SetSubState(int stateid, object[] parameter)
		{
			GameData.Config.CurGameStateType = (GameData.GameStateType)stateid;
			return base.SetSubState(stateid, parameter);
		}

		/// <summary>
		/// 游戏状态跳转逻辑
		/// </summary>
		/// <param name="parameter"></param>
		/// 游戏对战大厅
		public void OnGoToLobby(object[] parameter)
		{
			SetNextGameType(GameData.GameStateType.Hall, parameter);
		}

		/// <summary>
		/// 游戏对战
		/// </summary>
		/// <param name="parameter"></param>
		public void OnGoToPvm(object[] parameter)
		{
			// The PVM message routes to EnterScene, not straight to the PVM state.
			SetNextGameType(GameData.GameStateType.EnterScene, parameter);
		}

		
		/// <summary>
		/// 进入快跑游戏
		/// </summary>
		/// <param name="parameter"></param>
		public void OnGoToQuickRunGame(object[] parameter)
		{
			SetNextGameType(GameData.GameStateType.QuickRunGame, parameter);
		}


		/// <summary>
		/// 创角
		/// </summary>
		/// <param name="parameter"></param>
		public void OnGoToCreatRole(object[] parameter)
		{
			SetNextGameType(GameData.GameStateType.CreateRole, parameter);
		}
		/// <summary>
		/// 动画
		/// </summary>
		/// <param name="parameter"></param>
		public void OnGoToVideoAni(object[] parameter)
		{
			SetNextGameType(GameData.GameStateType.VideoAnimation, parameter);
		}
		/// <summary>
		/// 去新手场景
		/// </summary>
		public void OnGoToNewbieScene()
		{
			SetNextGameType(GameData.GameStateType.NewbieScene);
		}
		/// <summary>
		/// 去加载界面
		/// </summary>
		public void OnGoToLoading()
		{
            SetNextGameType(GameData.GameStateType.Loading);
        }

		/// <summary>
		/// 去登录场景
		/// </summary>
		public void OnGoToLogin()
		{
			SetNextGameType(GameData.GameStateType.Login);
		}

		/// <summary>
		/// 去主场景
		/// </summary>
		public void OnGoToMainScene()
		{
			// The main-scene message targets NewMainScene, not the MainScene sub-state.
			SetNextGameType(GameData.GameStateType.NewMainScene);
		}
		
		/// <summary>
		/// The base update runs first, so a switch requested during it is applied in this same
		/// frame.
		/// </summary>
		protected override void OnUpdate()
		{
			base.OnUpdate();
			this.WaitingGotoSubState();
		}

		/// <summary>
		/// 等待跳转SubState
		/// </summary>
		private void WaitingGotoSubState()
		{
			if (nextGameType != GameData.GameStateType.NotSet)
			{
				if(state_parameter != null)
				{
					this.GotoSubState((int)nextGameType, state_parameter);
				}
				else
				{
					this.GotoSubState((int)nextGameType);
				}

				// Cleared after switching so the same request is not applied again on the next
				// update.
				nextGameType = GameData.GameStateType.NotSet;
				state_parameter = null;
			}
		}


		/// <summary>
		/// Overwrites any request not yet applied; a call without parameters also drops previously
		/// stored parameters.
		/// </summary>
		private void SetNextGameType(GameData.GameStateType gameStateType, object[] parameter = null)
		{
			nextGameType = gameStateType;
			state_parameter = parameter;
		}
	}

    /// <summary>
    /// None of these overrides calls the base method, so this state does nothing on init, begin,
    /// end or update.
    /// </summary>
    class GameState_MainScene : GameState
    {
        public GameState_MainScene(int stateid, State parent)
            : base(stateid, parent)
        {

        }

        protected override void OnStateInit()
        {
            
        }

        protected override void OnStateBegin(object[] parameter)
        {
            
        }

        protected override void OnStateEnd()
        {

        }

        protected override void OnUpdate()
        {            
        }
    }

    /// <summary>
    /// PVM对战
    /// </summary>
    class GameState_PVM : GameStateLSBattle
    {
        /// <summary>
        /// Passes FrameworkType.Server to the battle base class.
        /// </summary>
        public GameState_PVM(int stateid, State parent)
            : base(stateid, parent, GameData.FrameworkType.Server)
        {
        }

        protected override void OnStateInit()
        {
            base.OnStateInit();
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
		}

        /// <summary>
        /// The end-of-PVM broadcasts go out before base.OnStateEnd. After that, lsFramework is
        /// destroyed through IMsgPipe and nulled, so a repeated end skips the destroy.
        /// </summary>
        protected override void OnStateEnd()
        {
			Global.Messenger.Broadcast<int, object[]>(DgMsgID.MSG529_SERVER_STATE, 773, new object[] { false });
            Global.Messenger.Broadcast(DgMsgID.MSG_MULTYWINSTATE, GameData.eUseEnvir.PVM);
            Global.Messenger.Broadcast(DgMsgID.MSGID_PVMRESULT_END);
            Global.Messenger.Broadcast(DgMsgID.MSGID_PVM_CONTUNUE_SHOW);
            Global.Messenger.Broadcast(DgMsgID.MSGID_PVM_COLD_END_SHOW);
            Global.Messenger.Broadcast(DgMsgID.MSGID_PVM_COLD_START_SHOW);

            base.OnStateEnd();

            if (lsFramework != null)
            {
                ((IMsgPipe)lsFramework).Destroy();
                lsFramework = null;
            }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
			
        }
		       
    }
}
