/*
 * Parent room state. During init it creates a RoomLoading and a RoomNormal sub-state. On begin it
 * destroys the city joystick UI and enters sub-state 0x15, forwarding the caller's parameters
 * unchanged.
 */
namespace JalreRia
{
    using GameData;

    internal class GameState_Room : GameState
    {
        public GameState_Room(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
            Global.Messenger.Broadcast<string>(DgMsgID.MSG_UI_DESTROY, "UIJoystickCity_Ctrl");
            base.GotoSubState(0x15, parameter);
        }

        protected override void OnStateEnd()
        {
            base.OnStateEnd();
        }

        protected override void OnStateInit()
        {
            // Both sub-states are registered before base.OnStateInit runs.
            base.AddSubState(GameStateFactory.CreateState(GameStateType.RoomLoading, this));
            base.AddSubState(GameStateFactory.CreateState(GameStateType.RoomNormal, this));
            base.OnStateInit();
        }
    }
}
