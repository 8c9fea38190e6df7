using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SStoreService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SStoreService : RpcService
    {
        #region 推送
        public virtual void StoreInfoNtf(IRpcController controller, StoreInfo request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("StoreInfoNtf");
        }
        #endregion
    }
}
