/*
 * A network state that, on entry, reads the disconnect reason it is given and broadcasts
 * DgMsgID_NetCloseLoginView unless the client itself ended the connection. Its other overrides
 * only call the base State.
 */
using Framework;

namespace JalreRia
{
    internal class NetworkState_Gate_End : State
    {
        public NetworkState_Gate_End(State parent, int stateID)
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
            // parameter[0] must hold a NetDisconnectReason; a null or empty array, or a value of
            // another type, throws here.
            NetDisconnectReason reason = (NetDisconnectReason)parameter[0];
            if (reason == NetDisconnectReason.client)
            {
            }
            else
            {
                Global.Messenger.Broadcast(DgMsgID.DgMsgID_NetCloseLoginView);
            }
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
