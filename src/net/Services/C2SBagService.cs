using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SBagService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SBagService : RpcService
    {
        #region 请求
        public void GetAllBagInfo(IRpcController controller, C2SAllBagInfoRequest request, Action<C2SAllBagInfoResponse> done = null)
        {
            CallMethod("GetAllBagInfo", controller, request, done);
        }
        #endregion

        #region 推送
        public virtual void BagItemsChangeNtf(IRpcController controller, S2CBagItemsChangesNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("BagItemsChangeNtf");
        }
        #endregion
    }
}
