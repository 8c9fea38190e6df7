using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SHonorService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SHonorService : RpcService
    {
        #region 请求
        public void AllHonorInfo(IRpcController controller, C2SAllHonorInfoRequest request, Action<C2SAllHonorInfoResponse> done = null)
        {
            CallMethod("AllHonorInfo", controller, request, done);
        }
        #endregion

        #region 推送
        public virtual void AllHonorInfoNtf(IRpcController controller, C2SAllHonorInfoResponse request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("AllHonorInfoNtf");
        }
        #endregion
    }
}
