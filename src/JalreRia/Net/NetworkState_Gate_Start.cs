/*
 * A network state that, on entry, broadcasts false on DgMsgID_GameStatus_Circle; its other
 * overrides only call the base State.
 */
using Framework;

namespace JalreRia
{
    internal class NetworkState_Gate_Start : State
    {
        public NetworkState_Gate_Start(State parent, int stateID)
		    : base(stateID, parent)
	    {
	    }

	    protected override void OnStateInit()
	    {
		    base.OnStateInit();
	    }

	    protected override void OnStateBegin(object[] parameter)
	    {
	        base.OnStateBegin(parameter);
            Global.Messenger.Broadcast<bool>(DgMsgID.DgMsgID_GameStatus_Circle, false);
	    }

	    protected override void OnStateEnd()
	    {
		    base.OnStateEnd();
	    }

	    protected override void OnUpdate()
	    {
            base.OnUpdate();
        }
    }
}
