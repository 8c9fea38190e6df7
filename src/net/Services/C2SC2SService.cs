using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SC2SService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SC2SService : RpcService
    {
        #region 推送
        public virtual void InRoomPutBuddyNtf(IRpcController controller, S2CInRoomPutBuddyNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("InRoomPutBuddyNtf");
        }

        public virtual void InRoomChgGateItemNtf(IRpcController controller, S2CInRoomChgGateItemNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("InRoomChgGateItemNtf");
        }

        public virtual void InRoomChgArtifactNtf(IRpcController controller, S2CInRoomChgArtifactNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("InRoomChgArtifactNtf");
        }
        #endregion
    }
}
