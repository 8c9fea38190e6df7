/*
 * Scene state for normal play. On begin it turns system chat broadcasts on, reports scene load
 * success with the next city's stage template ID, creates the PVM and battle-name UI controllers,
 * shows message boxes 376 and 401, the joystick/skill UI and the team UI, and asks the current
 * copy to check stage loading. On end it hides these and more. A scene-switch-begin message moves
 * to the sibling town state. A transposition-end message teleports the entity.
 */
using UnityEngine;
using GameData;



namespace JalreRia
{
    internal class SceneState_Normal : SceneState
    {
        public SceneState_Normal(int stateid, State parent)
            : base(stateid, parent, null)
        {
        }

        protected override void OnStateInit()
        {
            RegisterMsg((int)GameMsg.MSG_SCENE_SWITCH_BEGIN, OnSceneStatePushMapBegin);
            RegisterMsg<EntityBase, Vector3>((int)GameMsg.MSG_SCENE_TRANSPOS_END, OnGoTransPositionState);
        }

        protected override void OnStateBegin(object[] data)
        {
            Global.Messenger.Broadcast<bool>(DgMsgID.Chat_Broadcast_SysSwitch, true);

            sPVMParamInfo info = WorldManager.Instance().m_NextCityParam;

            // The stage template ID is passed boxed as an object, and the message ID is repeated
            // as the second argument.
            Global.Messenger.Broadcast<object, DgMsgID>(PandoraMsg.SceneLoadSuccess, info.nStageTempID, PandoraMsg.SceneLoadSuccess);

            Global.Messenger.Broadcast<string>(PandoraMsg.CreateUIController, "UIPvmController");

            Global.Messenger.Broadcast<int, object[]>(PandoraMsg.ON_MSGBOXDLG_SHOW_MSG, 376, new object[] { true });
            WorldManager.Instance().ShowJoyAndKeySkillUI();
            Global.Messenger.Broadcast<string>(PandoraMsg.CreateUIController, "UIBattleNameAniCtrl");

            WorldManager.Instance().ShowTeamUI();

            Global.Messenger.Broadcast<int, object[]>(PandoraMsg.ON_MSGBOXDLG_SHOW_MSG, 401, new object[] { true });

            //检查新加载的战斗地图卡住
            WorldManager.Instance().GetCurCopy().ProcessMsg((int)GameMsg.CHECK_STAGE_LOADING, MsgDispatchDir.MsgToAll);
        }

        protected override void OnStateEnd()
        {
            Global.Messenger.Broadcast<int, object[]>(PandoraMsg.ON_MSGBOXDLG_SHOW_MSG, 376, new object[] { false });
            WorldManager.Instance().HideJoyAndKeySkillUI();
            // End hides some controllers that begin does not create, such as UIGogo2DCtrl,
            // UIComboCtrl and UIEnemyAssistAniCtrl, and also turns off the hero link attack
            // effect.
            Global.Messenger.Broadcast<string>(PandoraMsg.HideUIController, "UIGogo2DCtrl");
            Global.Messenger.Broadcast<string>(PandoraMsg.HideUIController, "UIComboCtrl");
            Global.Messenger.Broadcast<string>(PandoraMsg.HideUIController, "UIBattleNameAniCtrl");
            Global.Messenger.Broadcast<string>(PandoraMsg.HideUIController, "UIEnemyAssistAniCtrl");
            WorldManager.Instance().HideTeamUI();
            Global.Messenger.Broadcast<bool>(PandoraMsg.MSG_PERFORM_HEROLINKFXATTACK, false);
            Global.Messenger.Broadcast<int, object[]>(PandoraMsg.ON_MSGBOXDLG_SHOW_MSG, 401, new object[] { false });
        }

        public void OnSceneStatePushMapBegin()
        {
            GotoBrotherState((int)GameConsts.GAME_STATE_TOWN);
        }

        public void OnGoTransPositionState(EntityBase entity, Vector3 vecPos)
        {
            // A null entity is ignored. The camera target moves only for the entity the current
            // player is using, converted to LVector3.
            if (entity != null)
            {
                entity.SetPos(vecPos);
              
                if (entity.IsCurPlayerUse)
                    CameraManager.Instance.SetTargetPos(vecPos.ToLVector3());
            }

        }

        protected override void OnUpdate()
        {

        }
    }
}
