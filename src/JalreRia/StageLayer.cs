/*
 * Runs the stage side of the game world: it owns the current Copy, the copy entry controller, the
 * match fight record and the fight score, ticks them each frame, and turns joystick or keyboard
 * input into movement for the team manager. The constructor subscribes a set of messenger handlers
 * and Finalized removes them, so every AddListener needs a matching RemoveListener there.
 * Messenger events set the flags that gate input and scoring: scenario, scene switch, enemy break
 * and NPC talk. SwitchScene builds a new Copy only when the copy name changes, swaps it into the
 * message pipe, then activates the requested scene. The logout and account switch paths close the
 * gate session and send the world back to login, while the quit paths end the application.
 */
using System;
using GameData;
using GameModel;
using net.Controller;
using net.Rpc;
using ProtoBuf;
using protocol;
using UEGUI;
using UnityEngine;
using BattleLogic;
using Framework.Log;
using JalreRia;

namespace JalreRia
{
	public class StageLayer : BaseLayer
	{
		GameInput m_keyInput;
		TimeCounter m_keyInput_counter;
		/// <summary>
		/// Interval in seconds for m_keyInput_counter, the TimeCounter built in the constructor.
		/// </summary>
		const float m_fTime = 0.1f;
		private string description;
		public CheckCanMoveInTown CheckCanMove;
		///////////////////////////////////////////////
		private CopyEntryCtrl m_EntryCtrl = null;

		private Copy m_CurCopy = null;
		private FightScore m_managScore = null;
		private MatchFightRecord m_matchFightRecord = null; // 比赛数据记录管理器

		/// <summary>
		/// Read-only views of flags that only the messenger handlers below change.
		/// </summary>
		public bool _bIsInScenario => bIsInScenario;
		public bool _bIsInSwitchScene => bIsInSwitchScene;
		public bool _bIsInEnemyBreak => bIsInEnemyBreak;

		/// <summary>
		/// Turned off by DM_SETINPUTCTRL or by an open NPC talk window; while false, CheckInput
		/// sends no movement.
		/// </summary>
		bool m_bEnableInput = true;
		public bool _m_bEnableInput {
			get { return m_bEnableInput; }
			set { m_bEnableInput = value; }
		}
		bool m_bEnableSwopInput = true;
		public bool _m_bEnableSwopInput
		{
			get
			{
				return m_bEnableSwopInput;
			}

			set
			{
				this.m_bEnableSwopInput = value;
			}
		}

		bool bAttentionMove = false;
		bool bIsInScenario = false;
		bool bIsInSwitchScene = false;
		CopyFactory m_copyFactory = null;
		UGUIJoystick_City m_joyStick = null;
		UGUIJoystick_City m_joyStick_diff = null;
		bool bIsKeyBoardMove = false;  //每次键盘移动一次就方向锁住一次
		public StageLoad m_stageLoad = null;
		bool bIsInEnemyBreak = false;

		public StageLayer()
		{
			m_keyInput = new GameInput();
			m_EntryCtrl = new CopyEntryCtrl();
			m_EntryCtrl.Initialize();
			// 比赛数据记录管理器
			m_matchFightRecord = new MatchFightRecord();
			m_matchFightRecord.Initialized();
			m_copyFactory = new CopyFactory();
			m_managScore = new FightScore();
			m_managScore.Initialized();

			// The score manager joins the message pipe for the layer's whole lifetime, while
			// copies are plugged in and pulled out as they change.
			this.PlugInMsgPipe(m_managScore);
			///////////////////////////////////
			m_keyInput_counter = new TimeCounter(m_fTime);
			///////////////////////////////////
			m_stageLoad = new StageLoad(null);
            ////////////////////////////////////
            Global.Messenger.AddListener<System.Object>(DgMsgID.DM_UI_TASK_NPC_TALK_SHOW, OnUITaskNpcTalkShow);
            // OnGuidMove removes this listener itself after the first message with a false
            // argument, so this subscription can end before Finalized.
            Global.Messenger.AddListener<System.Object, DgMsgID>(DgMsgID.DM_CONTROL_GUIDE_CARTOON_NEED_BOTHERING_BATTLE_INPUT, OnGuidMove);
			Global.Messenger.AddListener(DgMsgID.DM_SCENARIO_START, OnScenarioStart);
			Global.Messenger.AddListener(DgMsgID.DM_SCENARIO_END, OnScenarioEnd);
			Global.Messenger.AddListener<bool>(DgMsgID.DM_SCENARIO_ENEMY_BREAK, OnEnemyBreak);
			Global.Messenger.AddListener<bool>(DgMsgID.DM_SETINPUTCTRL, OnInputCtrl);
			Global.Messenger.AddListener(DgMsgID.DM_UNLOAD_ASSET, OnUnLoadAssetFalse);
			Global.Messenger.AddListener(DgMsgID.DM_UNLOADRUNUSEDGAMEOBJ, OnUnLoadUnusedAssets);
			Global.Messenger.AddListener(DgMsgID.DM_SWITCH_SECNE_START, OnSwitchSceneStart);
			Global.Messenger.AddListener(DgMsgID.DM_SWITCH_SECNE_END, OnSwitchSceneEnd);
			Global.Messenger.AddListener<int>(DgMsgID.DM_INPUT_KEY_DOWN, OnKeyDown);
			Global.Messenger.AddListener(DgMsgID.DM_RELEASE_COPY, OnClearCopyData);
			//摇杆初始化
			Global.Messenger.AddListener<UGUIJoystick_City>(DgMsgID.DM_JOYSTICK_DIFF_OK, OnJoyStick_DiffOK);

			Global.Messenger.AddListener(DgMsgID.DM_PLATFORM_EXIT, OnPlatFormExit);
			Global.Messenger.AddListener(DgMsgID.DM_PLATFORM_LOGIN_OUT, OnLoginOut);
			// 快速切换账号成功
			Global.Messenger.AddListener(DgMsgID.DM_PLATFORM_ACCOUNT_SWITCH_SUCCESS, OnAccountSwitchSuccess);

			description = "";
			// The quit prompt text is fetched once here and fetched again in QuitGame before each
			// use.
			PromptData.MakePormpt("QuitTips", out description);
		}

		public override void Finalized()
		{
			if(m_CurCopy != null) {
				m_CurCopy.Destroy();
				m_CurCopy = null;
			}
			if(m_EntryCtrl != null) {
				m_EntryCtrl.Finalized();
				m_EntryCtrl = null;
			}
			// 比赛数据记录管理器
			if(m_matchFightRecord != null)
			{
				m_matchFightRecord.Finalized();
				m_matchFightRecord = null;
			}
			m_copyFactory = null;
			if(m_stageLoad != null) m_stageLoad.Finalized();
			// Each listener added in the constructor is removed here; one left out would keep the
			// layer reachable from the messenger after teardown.
			Global.Messenger.RemoveListener<System.Object>(DgMsgID.DM_UI_TASK_NPC_TALK_SHOW, OnUITaskNpcTalkShow);
            Global.Messenger.RemoveListener<System.Object, DgMsgID>(DgMsgID.DM_CONTROL_GUIDE_CARTOON_NEED_BOTHERING_BATTLE_INPUT, OnGuidMove);
			Global.Messenger.RemoveListener(DgMsgID.DM_SCENARIO_START, OnScenarioStart);
			Global.Messenger.RemoveListener(DgMsgID.DM_SCENARIO_END, OnScenarioEnd);
			Global.Messenger.RemoveListener<bool>(DgMsgID.DM_SCENARIO_ENEMY_BREAK, OnEnemyBreak);
			Global.Messenger.RemoveListener<bool>(DgMsgID.DM_SETINPUTCTRL, OnInputCtrl);
			Global.Messenger.RemoveListener(DgMsgID.DM_UNLOAD_ASSET, OnUnLoadAssetFalse);
			Global.Messenger.RemoveListener(DgMsgID.DM_UNLOADRUNUSEDGAMEOBJ, OnUnLoadUnusedAssets);
			Global.Messenger.RemoveListener(DgMsgID.DM_SWITCH_SECNE_START, OnSwitchSceneStart);
			Global.Messenger.RemoveListener(DgMsgID.DM_SWITCH_SECNE_END, OnSwitchSceneEnd);
			Global.Messenger.RemoveListener<int>(DgMsgID.DM_INPUT_KEY_DOWN, OnKeyDown);
			//摇杆初始化
			Global.Messenger.RemoveListener<UGUIJoystick_City>(DgMsgID.DM_JOYSTICK_DIFF_OK, OnJoyStick_DiffOK);

			Global.Messenger.RemoveListener(DgMsgID.DM_RELEASE_COPY, OnClearCopyData);
			Global.Messenger.RemoveListener(DgMsgID.DM_PLATFORM_EXIT, OnPlatFormExit);
			Global.Messenger.RemoveListener(DgMsgID.DM_PLATFORM_LOGIN_OUT, OnLoginOut);
			// 快速切换账号成功
			Global.Messenger.RemoveListener(DgMsgID.DM_PLATFORM_ACCOUNT_SWITCH_SUCCESS, OnAccountSwitchSuccess);
		}

		public override void Update()
		{
			if(m_EntryCtrl != null) {
				m_EntryCtrl.Update();
			}
			// 比赛数据记录管理器
			if(m_matchFightRecord != null)
			{
				m_matchFightRecord.Update();
			}
			if(m_CurCopy != null) {
				m_CurCopy.Update();
			}
			
			// In a team game scoring ticks every frame; solo, it pauses during scenarios and scene
			// switches.
			if (WorldManager.Instance().IsTeam)
			{
				if(m_managScore != null) {
					m_managScore.Update();
				}
			}
			else 
			{
				if (!bIsInScenario && !bIsInSwitchScene)
				{
					if(m_managScore != null) {
						m_managScore.Update();
					}
				}
			}

			// Input is read only after all owned systems have updated for this frame.
			CheckInput();
		}

		public override void LateUpdate()
		{

			if(m_CurCopy != null) {
				m_CurCopy.LateUpdate();
			}
			// Clears the key-down state gathered this frame after Update has read it.
			if(m_keyInput != null)
				m_keyInput.ClearKetDown();
		}

		public ScoreParam GetScoreParam()
		{
			if(m_managScore != null) {
				return m_managScore.GetScoreParam();
			}
			return null;
		}
		
		public FinalScore GetScore()
		{
			if(m_managScore != null) {
				return m_managScore.GetFinalScore();
			}
			return null;
		}
		
		public int GetCurComboCount()
		{
			if(m_managScore != null) {
				return m_managScore.GetCurComboCount();
			}
			return 0;
		}
		
		//////////////////////////////////////////////
		public Copy GetCurCopy() {
			return m_CurCopy;
		}

		public void DoClearLoadByOther() {
			if(m_stageLoad != null) {
				// Clears unused loads held by the StageLoad without the forced GC pass that
				// DoUnLoad adds.
				m_stageLoad.DoClearUnUse();
			}
		}

		public void DoUnLoad() {
			if(m_stageLoad != null) {
				m_stageLoad.UnLoad(true);
			}
			// After the StageLoad unload, a GC plus Resources.UnloadUnusedAssets runs so the freed
			// assets are reclaimed in the same call.
			OnUnLoadUnusedAssets();
		}

		void CheckInput()
		{
			// Escape is checked even when input is disabled or no copy is active.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				QuitGame();
			}
			// In a copy the joystick's axis (reversed, as the town reads it) or the move keys'
			// steer the hero.
			if (m_CurCopy == null || !_m_bEnableInput)
				return;
			Vector3 axisValue = Vector3.zero;
			if (m_joyStick != null)
			{
				float fAngle;
				bool isRun;
				axisValue = -m_joyStick.GetAxis(out fAngle, out isRun);
			}
			// HasAxis gets axisValue by ref and may replace it with the key direction; its result
			// tells ProcessInput_Move that the keyboard drove this frame.
			bIsKeyBoardMove = m_keyInput.HasAxis(ref axisValue);
			ProcessInput_Move(axisValue);
		}
        //平台退出
        public void OnPlatFormExit()
        {
			PlayerModel pm = ModelLayer.Instance.playerModel;
			// Player state is saved and pending UI operation data sent before quitting; a null
			// player model is skipped.
			if ( pm != null )
				pm.OnLevelChangeScendToPlatform();
			UIOperateManager.Instance().SendUIOperateData();
			Application.Quit();
		}

		private GameModel.PlayerModel playdata
		{
			get
			{
				return GameModel.ModelLayer.Instance.playerModel;
			}
		}

		private GameModel.GuildMyModelData guildMyModel
		{
			get
			{
				return ModelLayer.Instance.guildMyModel;
			}
		}

		public void OnLoginOut()
		{
			// On the character-select child state only a pending login flag is consumed and a
			// login request broadcast; no session is closed.
			if (WorldManager.Instance().GetGameChildStateID() == GameStateType.STATE_OnlineChildSel)
			{
				if (ConfigData.Instance.bWaitForLogin)
				{
					ConfigData.Instance.bWaitForLogin = false;
					Global.Messenger.Broadcast<string, object>(GMsgID.loginPap, "login", null);
				}

				return;
			}
			// When RegionCode.nNation equals 4, logout stops here without closing the gate
			// session.
			if (RegionCode.nNation == 4)
			{
				return;
			}
			OnCloseGateSessionConnect();
		}

		private void OnCloseGateSessionConnect()
		{
			C2NCloseSessionRequest request = new C2NCloseSessionRequest();
			// The close request is sent asynchronously; closeConnect runs later from
			// OnCloseSessionResponse when the gate answers.
			RpcNet.stubGateS.CloseSession(RpcNet.Instance.SetCallBack(OnCloseSessionResponse, ServerType.ST_GATE), request, null);
		}

		private void closeConnect()
		{
			if (RpcNet.Instance.IsConnect(ServerType.ST_GATE))
			{
				RpcNet.Instance.Close(ServerType.ST_GATE);
			}

			// Clears the battle-entry flag and hides any running scenario before the world state
			// switches to login.
			CopyEntryCtrl.bEnterBattle = false;
			if (WorldManager.Instance().CurLSGame != null && WorldManager.Instance().CurLSGame.scenarioManager != null)
			{
				WorldManager.Instance().CurLSGame.scenarioManager.HideScenario();
			}
			
			WorldManager.Instance().ProMsgToState((int)msg.MSG_GOTO_LOGIN);
		}
		
		private void OnCloseSessionResponse(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
		{
			// An error reply still disconnects; only a reply with neither an error nor a response
			// is logged and leaves the connection open.
			if (errorStub != null)
			{
				Error errStub = (Error) errorStub;
				closeConnect();
			}
			else if(responseStub == null)
			{
				LSLog.LogError("OnReSessionConnectResponse responseStub = null");
			}
			else
			{
				closeConnect();
			}
		}

		public void OnAccountSwitchSuccess()
		{
			// Unlike logout, the gate is closed right after the close request is sent, without
			// waiting for its response, and the state goes to login at once.
			OnCloseGateSessionConnect();

			if (RpcNet.Instance.IsConnect(ServerType.ST_GATE))
			{
				RpcNet.Instance.Close(ServerType.ST_GATE);
			}

			WorldManager.Instance().ProMsgToState((int)msg.MSG_GOTO_LOGIN);
		}
		
		public void OnPapaLogOut(string value)
		{
			// A value of "1" quits after flushing UI operation data; any other value just closes
			// the tips dialog.
			if (value == "1")
			{
				UIOperateManager.Instance().SendUIOperateData();
				Application.Quit();

			}
			else
			{
				Global.Messenger.Broadcast<string>(DgMsgID.CLOSE_SPECIFY_WINDOW, "UE_Common_tipsDialogCtrl");
			}
		}

        private void QuitGame()
		{
			PromptData.MakePormpt("QuitTips", out description);
			// For platform names other than the two listed, a logged-in user gets either the SDK's
			// exit flow, when it supports "exit", or the in-game quit dialog; every other case
			// falls through to the same dialog below, whose confirm callback is OnPlatFormExit.
			if( ( HttpManager.strPlatForm != "Seldalio" && HttpManager.strPlatForm != "SeldalioGuest" ) )
			{
				if(HttpServer.LoginName != "")
				{
					if(SDKBridge.IsGameUserSupport("exit"))
					{
						Global.Messenger.Broadcast<string, System.Object>(GMsgID.loginPap, "exit", null);
					}
					else
					{
						Global.Messenger.Broadcast<String, System.Object>(DgMsgID.OPEN_WINDOW, "UE_Common_tipsDialogCtrl",
		                                          new System.Object[] { TipsDialogType.TipsDialogType_TipsWords
			                                              , new TipsDialogUIData(description
						                                          , new Callback(OnPlatFormExit), null)});
					}
					return;
				}
			}
			
			Global.Messenger.Broadcast<String, System.Object>(DgMsgID.OPEN_WINDOW, "UE_Common_tipsDialogCtrl",
			                                                  new System.Object[] { TipsDialogType.TipsDialogType_TipsWords
				                                                  , new TipsDialogUIData(description
				                                                                         , new Callback(OnPlatFormExit), null)});
		}

		
		private void ProcessInput_Move(Vector3 vecDir)
		{
			bool bMove = false;

			if (GameSetManager.Instance().IsCurModeInNormal())
			{
				// Needs normal mode, and m_joyStick set unless the direction is zero. Otherwise
				// nothing is sent to the team manager.
				if (m_joyStick != null || vecDir == Vector3.zero)
				{
					bMove = true;
					if(bIsKeyBoardMove)
						WorldManager.ms_TeamMgr.DirectInput(vecDir, true, null);
					WorldManager.ms_TeamMgr.DirectInput(vecDir, bMove, null);
					// The auto-fight check gets the same vector by ref and is skipped when no copy
					// is active.
					CheckAutoFight(ref vecDir);
				}
			}
			else
			{

			}
		}

		private void OnGuidMove(System.Object obj, DgMsgID dgMsgId)
		{
            var bClose = ((bool)obj);
			// A true argument ignores the message; the first false one sets bAttentionMove and
			// unsubscribes, so later messages are never seen.
			if (bClose) return;

			bAttentionMove = true;
			Global.Messenger.RemoveListener<System.Object , DgMsgID>(DgMsgID.DM_CONTROL_GUIDE_CARTOON_NEED_BOTHERING_BATTLE_INPUT, OnGuidMove);
		}

		public void DoSkillKeyDown(InputKeyDefine keyInput)
		{
			if (GameSetManager.Instance().IsCurModeInNormal())
			{
				//排除移动操作
				if (keyInput == InputKeyDefine.MOVE_DIR || keyInput == InputKeyDefine.SKILLTIPS ) return;

				// Skill keys skip GameInput and go straight to the team manager, but only in
				// normal mode.
				WorldManager.ms_TeamMgr.OnKeyDown(keyInput);

			}
		}

		public void CheckAutoFight(ref Vector3 vec)
		{
			if (m_CurCopy == null) return;

			m_CurCopy.CheckAutoFight(ref vec);
		}

		private void OnScenarioStart()
		{
			bIsInScenario = true;
		}
		
		private void OnScenarioEnd()
		{
			bIsInScenario = false;
		}
		
		private void OnEnemyBreak(bool bEnemyBreak)
		{
			bIsInEnemyBreak = bEnemyBreak;
		}

		private void OnSwitchSceneStart()
		{
			bIsInSwitchScene = true;
			
			// Scene switches pause and resume play through DM_WORLD_SCENE_PLAY_ANIME only when not
			// in a team game.
			SendServerStopGame(true);
		}

		private void OnSwitchSceneEnd()
		{
			bIsInSwitchScene = false;
			
			SendServerStopGame(false);
		}

		private void SendServerStopGame(bool bStop)
		{
			if (!WorldManager.Instance().IsTeam )
				Global.Messenger.Broadcast<bool, bool>(DgMsgID.DM_WORLD_SCENE_PLAY_ANIME, bStop, true );
		}

		private void OnInputCtrl(bool bUse)
		{
			_m_bEnableInput = bUse;

			// Disabling input pushes one zero direction, which passes ProcessInput_Move's check
			// even without a joystick, so in normal mode the team manager receives a zero input
			// instead of keeping the last direction.
			if (!bUse)
				ProcessInput_Move(Vector3.zero);
		}

		private void OnUnLoadUnusedAssets()
		{
			// Collect runs before UnloadUnusedAssets so assets referenced only by unreachable
			// managed objects can also be unloaded.
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
		}

		private void OnUnLoadAssetFalse()
		{
			System.GC.Collect();
		}

		private void OnJoyStick_DiffOK(UGUIJoystick_City joy)
		{
			// The same joystick becomes both the diff joystick and the one CheckInput reads, and
			// it is hidden at once; a null argument leaves only zero-direction movement possible.
			m_joyStick_diff = joy;
			m_joyStick = joy;
			m_keyInput.SetJoyStick_Diff(joy);
			
			if (m_joyStick_diff != null)
				m_joyStick_diff.Hide();
		}

		private void OnKeyDown(int nKey)
		{
			// Outside normal mode keys are stored in GameInput for later reads; in normal mode
			// they go to DoSkillKeyDown, which drops move and skill-tips keys.
			if(!GameSetManager.Instance().IsCurModeInNormal())
			{
				m_keyInput.OnKeyDown((InputKeyDefine)nKey);
			}
			else {
				DoSkillKeyDown((InputKeyDefine)nKey);
			}
		}

		public EntityManager GetEntityManager()
		{
			// Null when there is no copy or the copy has no current scene.
			if(m_CurCopy == null) return null;
			if(m_CurCopy.GetCurScene() == null) return null;
			
			return m_CurCopy.GetCurScene().GetEntityManager();
		}

		private void OnClearCopyData()
		{
			if(m_CurCopy != null) {
				// The copy leaves the message pipe before Destroy, so no message reaches it after
				// it is destroyed.
				this.PullOutMsgPipe(m_CurCopy);
				m_CurCopy.Destroy();
				m_CurCopy = null;
			}
		}

		public bool SwitchScene(int nGruopTempID, int nCopyTempID, int nSceneTempID, string strCopy, int nStageIndex)
		{
			// An empty name or a zero scene id is logged, but the switch still goes ahead.
			if(string.IsNullOrEmpty(strCopy) || nSceneTempID == 0)
			{
				LSLog.LogError("SwitchScene: name empty!");
			}

			//清除相机
				(CameraManager.Instance as CCameraManager).ClearCamera ();
			// A new Copy is built only when none exists or the name differs. Example: going from
			// copy A scene 3 to copy A scene 5 keeps the Copy and just calls ActiveScene(5).
			if(m_CurCopy == null || !m_CurCopy.GetCopyName().Equals(strCopy))
			{
				// If construction fails, the old copy stays current and false is returned.
				Copy copy = m_copyFactory.Constract_Copy(strCopy, this);
				if(copy != null) {
					if(m_CurCopy != null) {
						//去掉失效消息管道
						this.PullOutMsgPipe(m_CurCopy);

						m_CurCopy.Destroy();
						m_CurCopy = null;
					}
					// Template ids are set first, then the copy is plugged into the pipe and given
					// the layer, all before Init and ActiveCopy run.
					m_CurCopy = copy;
					m_CurCopy.CopyTempID = nCopyTempID;
					m_CurCopy.GroupTempID = nGruopTempID;
					//消息管道组装
					this.PlugInMsgPipe(m_CurCopy);
					m_CurCopy.SetLayer(this);
					m_CurCopy.Init();
					m_CurCopy.ActiveCopy();
				}
				else {
					return false;
				}
			}
			// False when the scene can't be activated; a newly built copy stays current either
			// way.
			if(!m_CurCopy.ActiveScene(nSceneTempID)) {
				return false;
			}

			return true;
		}

		public void ReStartFirstStage()
		{
			if(m_CurCopy != null) {
				sPVMParamInfo param_info = sPVMParamInfo.Clear;
				GlobleData global_data = DataLayer.Instance.globalData;
				// The PVM params are looked up by the copy's CopyTempID, passed as the scene
				// template id; on a hit SM_ACTIVESTAGE is sent through the world's StageLayer and
				// the hero jump point is reset, and on a miss nothing happens.
				if(global_data.GetPVMParamInfoBySceneTempID(m_CurCopy.CopyTempID, ref param_info)) {
					WorldManager.Instance().GetLayer<StageLayer>().ProcessMsg(
						(int)StageMsgID.SM_ACTIVESTAGE,//消息ID
						new object[]{param_info}, //消息参数
						MsgDispatchDir.Diff,
						null);
					WorldManager.Instance().m_vecHeroJumpPoint = Vector3.zero;
				}
			}
		}
        //NPC界面打开关闭（限制对话时操作）
		public void OnUITaskNpcTalkShow(object arg)
		{
			// arg must be a bool: an open talk window (true) disables input, and closing it
			// (false) enables input again.
			if ((bool)arg)
			{
				_m_bEnableInput = false;
			}
			else
			{
				_m_bEnableInput = true;
			}
		}
	}
} //namespace JalreRia
