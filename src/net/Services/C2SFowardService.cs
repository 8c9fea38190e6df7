using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SFowardService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SFowardService : RpcService
    {
        #region 推送
        public virtual void InRoomPutOnBuddyNtf(IRpcController controller, S2CInRoomPutBuddyNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("InRoomPutOnBuddyNtf");
        }

        public virtual void InRoomChgGateItemNtf(IRpcController controller, S2CInRoomChgGateItemNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("InRoomChgGateItemNtf");
        }
        #endregion
    }
}
