/*
 * Runs a PvP battle on the LS battle base with the LS framework type. On begin it announces PvP,
 * hides the battle UI and resets door info. On end it closes the small pop-tip and restores the
 * qualifying environment. It then hides the guide layer and runs the base end before destroying
 * the framework.
 */
using GameModel;
using UnityEngine;
using GameData;
using CRISupport;

namespace JalreRia
{
    class GameState_PVP : GameStateLSBattle
    {
        public GameState_PVP(int stateid, State parent)
            : base(stateid, parent, FrameworkType.LS)
        {

        }

        protected override void OnStateInit()
        {
            base.OnStateInit();
        }

        protected override void OnStateDestroy()
        {
            base.OnStateDestroy();
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
            Global.Messenger.Broadcast(DgMsgID.GOTO_PVP);
            Global.Messenger.Broadcast<bool>(DgMsgID.SHOW_BATTLE_UI, false);
            ModelLayer.Instance.doorModel.ResetDoorInfo();
        }

        protected override void OnStateEnd()
        {
            Global.Messenger.Broadcast<int, object[]>(DgMsgID.OPEN_UI, WindowID.WID_SmallPoptips, new object[] { false });
            Global.Messenger.Broadcast(DgMsgID.SCENE_ENVIROMENT, eUseEnvir.qualifying);
            Global.Messenger.Broadcast(DgMsgID.SCENE_ENVIROMENT_RESET);
            Global.Messenger.Broadcast(UILobbyEvent.GuideEvent_HideGuideLayer);

            base.OnStateEnd();

            // Destroyed only after base.OnStateEnd, then cleared so a repeated end skips it.
            if (lsFramework != null)
            {
                lsFramework.Destroy();
                lsFramework = null;
            }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
        }
    }
}
