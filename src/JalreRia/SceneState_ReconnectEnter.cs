/*
 * Scene state for re-entering a scene after a reconnect. Init registers four messages and adds
 * three sub-states: show copy name, hero enter and wait enter stage. OnUpdate waits until both the
 * scene-load-over and player-created messages have arrived. If the copy needs cached notifications
 * executed, it broadcasts a request for them. Otherwise it polls the server with a timed
 * CanReconnect RPC and, when the response grants entry, sends MSG_RECONNECT_REQ_READY to the stage
 * layer. The server's reconnect-enter notice sends a wait-gamestate message to the copy and moves
 * to the show-copy-name sub-state. MSG_SCENESTATE_GOTO_READY moves to the normal sibling state.
 */
using System;
using GameModel;
using GameProto;
using protocol;

namespace JalreRia
{
	internal class SceneState_ReconnectEnter : SceneState
	{
        const int m_nTimeCount = 1;

		protected GameData.BornParam enter;

        protected bool m_bIsLoadOK = false;
        protected bool m_bEntityOK = false;
        protected bool m_bCheckExecuteCacheNtfStageChange = false;
        protected bool m_bServerAllowEnter = false;
        /// <summary>
        /// True while timed CanReconnect requests are being sent.
        /// </summary>
        bool m_bReqServerAllow = false;

        TimeCounter m_timeCounter = null;

		public SceneState_ReconnectEnter(int stateid, State parent)
			: base(stateid, parent, null)
		{
		}

		protected override void OnStateInit()
		{
            m_bIsLoadOK = false;
            m_bEntityOK = false;

            RegisterMsg((int)MSG.MSG_SPECIALREPLACESCENELOADOVER, OnAllLoadingReady);
            RegisterMsg((int) MSG.MSG_CREATE_PLAYER_END, OnEntityLoadFinish);
            RegisterMsg((int)MSG.MSG_RECONNECT_NTF_ENTER, OnNtfEnterOk);
            RegisterMsg((int)MSG.MSG_SCENESTATE_GOTO_READY, OnGotoReady);

            // 进入子状态
            AddSubState(SceneStateFactory.CreateState(SceneStateType.SST_PVM_SUB_SHOW_COPYNAME, this));
            AddSubState(SceneStateFactory.CreateState(SceneStateType.SST_PVM_SUB_HEROENTER, this));
            AddSubState(SceneStateFactory.CreateState(SceneStateType.SST_PVM_SUB_WAITENTERSTAGE, this));
            base.OnStateInit();

		}
		
		protected override void OnStateBegin(object[] data)
		{

            base.OnStateBegin(data);

            m_bReqServerAllow = false;
            m_bCheckExecuteCacheNtfStageChange = false;

            m_bIsLoadOK = false;
            m_bEntityOK = false;

            // A fresh counter on each entry; OnUpdate resets it to m_nTimeCount after every
            // request, so requests repeat each time it reports true.
            m_timeCounter = new TimeCounter(m_nTimeCount);
            Global.Messenger.Broadcast<bool>(DgMsgID.m_msgID_FormationBtnCtrl, false);

			// 取得进入的参数
			enter = GetScene().GetSceneEnterParam();
		}

		protected override void OnStateEnd()
		{
			base.OnStateEnd();

            Global.Messenger.Broadcast<bool>(DgMsgID.m_msgID_FormationBtnCtrl, true);
		}
		
		protected override void OnUpdate()
        {
		    // Both flags are consumed together and replaced by a one-shot flag, so the two
		    // messages may arrive in either order and the check runs once per pair.
		    if (m_bEntityOK && m_bIsLoadOK)
		    {
		        m_bEntityOK = false;
		        m_bIsLoadOK = false;
                m_bCheckExecuteCacheNtfStageChange = true;
		    }

            if (m_bCheckExecuteCacheNtfStageChange)
            {
                m_bCheckExecuteCacheNtfStageChange = false;

                // With cached notifications pending, only the broadcast goes out and no server
                // request starts here.
                if (GetScene() != null && GetScene().GetCopy() != null && GetScene().GetCopy().NeedExecuteCacheNtf()) 
                {
                    Global.Messenger.Broadcast(DgMsgID.m_msgID_UnCacheMsgReqAllow);
                }
                else 
                {
                    m_bReqServerAllow = true;
                }
            }

            if (m_bReqServerAllow)
            {
                if (!m_bServerAllowEnter)
                {
                    if (m_timeCounter.Update())
                    {
                        m_timeCounter.Reset(m_nTimeCount);
                        ReqCanReconnect();
                        
                        // m_bServerAllowEnter is set by ResCanReconnect; once it is true, the
                        // outer check also stops further requests.
                        if (m_bServerAllowEnter)
                            m_bReqServerAllow = false;
                    }
                }
            }

            // Sends the ready request once per grant, then clears the grant.
            if (m_bServerAllowEnter)
		    {
		        WorldManager.Instance().ProcessMsg<StageLayer>((int) MSG.MSG_RECONNECT_REQ_READY);
                m_bServerAllowEnter = false;
		    }
        }

        private void ReqCanReconnect()
        {
            C2GCanReconnectRequest req = new C2GCanReconnectRequest();
            (RpcNet.stubBS as C2GBattleService).CanReconnect(RpcNet.Instance.SetCallBack(ResCanReconnect), req);
        }

        private void ResCanReconnect(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error errorData = errorStub as Error;
                LSLog.LogError("EchoCB " + errorData.code);
                
                // The error code is shown in the tips UI.
                Global.Messenger.Broadcast<string, object>(DgMsgID.m_msgID_OpenUI,
                    "UGUI_Prompt_TipsCtrl",
                    errorData.code);
                return;
            }
            if (responseStub == null)
            {
                LSLog.LogError("ResReviveReq: responseStub == null");
                return;
            }

            C2GCanReconnectRequest request = null;
            C2GCanReconnectResponse response = null;

            try
            {
                request = requestStub as C2GCanReconnectRequest;
                response = responseStub as C2GCanReconnectResponse;

                // A response of another type is null here; the resulting exception is logged by
                // the catch and the grant stays unchanged.
                m_bServerAllowEnter = response.result;
            }
            catch (Exception ex)
            {
                LSLog.LogError(ex.Message);
            }
        }

        // 前面条件准备完成，准备进入游戏
        public void OnGotoReady()
        {
            // Leaving for SST_NORMAL ends this state, and OnStateEnd re-enables the formation
            // button.
            GotoBrotherState((int)SceneStateType.SST_NORMAL);
        }

        // 等待副本状态ok
		public void OnEntityLoadFinish()
		{
			m_bEntityOK = true;
			SetDoEventReturnFlag(false);
		}

        // 资源加载完成
		public void OnAllLoadingReady()
		{
            m_bIsLoadOK = true;

			SetDoEventReturnFlag(false);
		}
		
		public void OnNtfEnterOk()
		{
            SetDoEventReturnFlag(false);
            // Clears any pending grant so no further ready request is sent before entering the
            // first sub-state.
            m_bServerAllowEnter = false;

            GetScene().GetCopy().ProcessMsg<bool>((int)MSG.MSG_RECONNECT_PVM_WAIT_GAMESTATE, true, MsgDispatchDir.DIR_DOWN);
            GotoSubState((int)SceneStateType.SST_PVM_SUB_SHOW_COPYNAME);
		}
	}
}
