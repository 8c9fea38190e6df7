/*
 * Scene state for entering a scene. It waits for three signals: loading ready, entity load
 * finished and server enter OK. Each handler sets one flag. OnUpdate acts only when all three
 * flags are set: it clears them, sends scene-enter-ready to the copy and moves to the
 * wait-enter-stage substate. A later scene-ready message switches to the sibling PVM state.
 * Near-entity hiding is broadcast as off when the state begins and back on when it ends.
 */
using GameData;
using UnityEngine;
using Msg.ClientMessage;


namespace JalreRia
{
    internal class SceneState_Enter : SceneState
    {
        protected BornParam enter;
        protected bool m_bIsLoadOK;
        protected bool m_bServerOK;
        protected bool m_bEntityOK;
        public SceneState_Enter(int stateid, State parent)
            : base(stateid, parent, null)
        {

        }

        protected override void OnStateInit()
        {
            // The flags are reset at init, so entering starts with none of the three signals
            // received.
            m_bIsLoadOK = false;
            m_bServerOK = false;
            m_bEntityOK = false;
            RegisterMsg((int)GameMsg.MSG_STAGE_LOAD_READY, OnAllLoadingReady);
            RegisterMsg((int)GameMsg.MSG_NTF_ENTERITY_LOAD_FINISH, OnEntityLoadFinish);
            RegisterMsg((int)GameMsg.MSG_NTF_ENTERING_OK, OnNtfEnterOk);

            RegisterMsg((int)GameMsg.MSG_SCENE_READY, OnGotoReady);
            // Three substates are added in this order: show copy name, hero enter, and wait enter
            // stage.
            State subState = SceneStateFactory.CreateState(SceneStateType.SST_PVM_SUB_SHOW_COPYNAME, this);
            AddSubState(subState);

            subState = SceneStateFactory.CreateState(SceneStateType.SST_PVM_SUB_HEROENTER, this);
            AddSubState(subState);

            subState = SceneStateFactory.CreateState(SceneStateType.SST_PVM_SUB_WAITENTERSTAGE, this);
            AddSubState(subState);

            base.OnStateInit();
        }

        protected override void OnStateBegin(object[] data)
        {
            Global.Messenger.Broadcast<bool>(DgMsgID.SiwtchNearEntityHias, false);
            enter = GetScene().GetSceneEnterParam();

   
        }

        protected override void OnStateEnd()
        {
            Global.Messenger.Broadcast<bool>(DgMsgID.SiwtchNearEntityHias, true);

        }

        protected override void OnUpdate()
        {
            if(m_bServerOK && m_bEntityOK && m_bIsLoadOK)
            {
                // The flags are cleared first, so the ready message and the substate switch fire
                // once for each complete set of signals.
                m_bServerOK = false;
                m_bEntityOK = false;
                m_bIsLoadOK = false;

                GetScene().GetCopy().ProcessMsg<bool>((int)GameMsg.MSG_SCENE_ENTER_READY, false, MsgDispatchDir.MsgToAll);
                GotoSubState((int)GameConsts.GAME_SUBSTATE_PVM_WAITENTERSTAGE);
            }
        }


        public void OnGotoSwatchBatch(int nbatch)
        {
            SetDoEventReturnFlag(false);
        }

        public void OnGotoReady()
        {
            GotoBrotherState((int)GameConsts.GAME_STATE_PVM, null);
        }

        public void OnEntityLoadFinish()
        {
            m_bEntityOK = true;
            SetDoEventReturnFlag(false);
        }
        public void OnAllLoadingReady()
        {
            m_bIsLoadOK = true;
            // In the intro, no server enter notification is awaited and the server flag is set
            // directly. Elsewhere, the StageLayer is told the stage is ready and the flag waits
            // for OnNtfEnterOk.
            if (WorldManager.Instance().IsInNewbie())
            {
                m_bServerOK = true;
            }
            else
            {
                WorldManager.Instance().ProcessMsg<StageLayer>((int)GameMsg.MSG_STAGE_ENTER_READY);
            }
            SetDoEventReturnFlag(false);
        }

        public void OnNtfEnterOk()
        {
            SetDoEventReturnFlag(false);
            m_bServerOK = true;
        }

    }
    
}
