/*
 * Scene state for leaving a scene. On begin it turns off near-entity hiding, closes message boxes
 * 376 and 401, hides several UI controllers and the joystick/skill UI, and broadcasts a timeline
 * update carrying the current door ID. OnUpdate then polls the StageLayer, and once no scenario is
 * playing it starts the hero's leave move. When the hero-leave-end message arrives, stage leave OK
 * is reported.
 */
using GameData;
using UnityEngine;

namespace JalreRia
{
    internal class SceneState_Leave : SceneState
    {
        private BornParam leave;

        /// <summary>
        /// Set when the state begins and cleared as soon as the scenario ends, so GotoHeroLeave
        /// runs once each time the state is entered.
        /// </summary>
        private bool bIsWaitScenario;

        public SceneState_Leave(int stateid, State parent)
            : base(stateid, parent, null)
        {
        }

        protected override void OnStateInit()
        {
            RegisterMsg((int)GameMsg.MSG_HERO_LEAVE_END, OnHeroLeaveEnd);
        }

        protected override void OnStateBegin(object[] data)
        {
            Global.Messenger.Broadcast<bool>(DgMsgID.SiwtchNearEntityHias, false);
            Global.Messenger.Broadcast<int, object[]>(PandoraMsg.ON_MSGBOXDLG_SHOW_MSG, 376, new object[] { false });
            Global.Messenger.Broadcast<int, object[]>(PandoraMsg.ON_MSGBOXDLG_SHOW_MSG, 401, new object[] { false });
            Global.Messenger.Broadcast<string>(PandoraMsg.HideUIController, "UIGogoCtrl");
            Global.Messenger.Broadcast<string>(PandoraMsg.HideUIController, "UIComboCtrl");
            Global.Messenger.Broadcast<string>(PandoraMsg.HideUIController, "UIBattleNameAniCtrl");
            WorldManager.Instance().HideJoyAndKeySkillUI();
            bIsWaitScenario = true;
            // The door ID is boxed as the first argument, the second is null, and the message ID
            // itself is passed as the third.
            Global.Messenger.Broadcast<object, object, DgMsgID>(DgMsgID.UpdateGameTimeLine, (object)GameModel.ModelLayer.Instance.doorModel.m_curDoorId, null, DgMsgID.UpdateGameTimeLine);
        }

        protected override void OnStateEnd()
        {
            Global.Messenger.Broadcast<bool>(DgMsgID.SiwtchNearEntityHias, true);
        }

        protected override void OnUpdate()
        {
            if (!bIsWaitScenario)
                return;

            // The leave move is held back for as long as the StageLayer reports a scenario in
            // progress.
            if (!WorldManager.Instance().GetLayer<StageLayer>()._bIsInScenario)
            {
                bIsWaitScenario = false;
                GotoHeroLeave();
            }
        }

        public void OnHeroLeaveEnd()
        {
            WorldManager.Instance().ProcessMsg<StageLayer>((int)GameMsg.MSG_STAGE_LEAVE_OK);
        }

        private void GotoHeroLeave()
        {
            // The leave parameters are read only at this point, after the scenario has finished,
            // and not when the state begins.
            leave = GetScene().GetSceneLeaveParam();
            Global.Messenger.Broadcast<BornParam>(DgMsgID.ViewHeroMove, leave);
            Global.Messenger.Broadcast(DgMsgID.SceneStateLeave);
            Global.Messenger.Broadcast(DgMsgID.NewSceneLeave);
        }

    }
}
