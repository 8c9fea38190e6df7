using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SLuckPackService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SLuckPackService : RpcService
    {
        #region 请求
        public void LuckPackInfo(IRpcController controller, C2SLuckPackInfoRequest request, Action<C2SLuckPackInfoResponse> done = null)
        {
            CallMethod("LuckPackInfo", controller, request, done);
        }
        #endregion

        #region 推送
        public virtual void LuckPackInfoNtf(IRpcController controller, C2SLuckPackInfoNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("LuckPackInfoNtf");
        }
        #endregion
    }
}
