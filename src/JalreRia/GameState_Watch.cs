/*
 * Battle state for watching a battle, built on the watch framework. Begin starts the base battle
 * state, then announces that watching has begun and sends a safe-box force-close message with
 * false. End restores the UI and combat environment through broadcasts, lets the base state end,
 * and then destroys and releases the battle framework.
 */
namespace JalreRia
{
    using GameData;

    public class GameState_Watch : GameStateLSBattle
    {
        public GameState_Watch(int stateid, State parent) : base(stateid, parent, GameData.FrameworkType.FT_Watch)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
            // Both broadcasts follow base.OnStateBegin, so the battle framework state has begun
            // before listeners react.
            Global.Messenger.Broadcast(DgMsgID.MSG_UGUI_WATCH_BATTLE_BEGIN);
            Global.Messenger.Broadcast<bool>(DgMsgID.MSG_UGUI_SafeBox_ForceClose, false);
        }

        protected override void OnStateDestroy()
        {
            base.OnStateDestroy();
        }

        protected override void OnStateEnd()
        {
            Global.Messenger.Broadcast<int, object[]>(DgMsgID.MSG_ESCAPE_MENU_BTN_SHOW, 0x305, new object[] { false });
            Global.Messenger.Broadcast<eUseEnvir>(DgMsgID.MSG_ENVIR_USE_SETTING, eUseEnvir.Update_Combat);
            Global.Messenger.Broadcast(DgMsgID.MSG_SHOW_ALLUI);
            Global.Messenger.Broadcast(DgMsgID.MSG_REMOVE_BLACK_FORCE_UI);
            base.OnStateEnd();
            // The framework is nulled after Destroy, so ending the state twice does not destroy it
            // again.
            if (base.lsFramework != null)
            {
                base.lsFramework.Destroy();
                base.lsFramework = null;
            }
        }

        protected override void OnStateInit()
        {
            base.OnStateInit();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
        }
    }
}
