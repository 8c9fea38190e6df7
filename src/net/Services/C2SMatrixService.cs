using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SMatrixService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SMatrixService : RpcService
    {
        #region 请求
        public void GetMatrix(IRpcController controller, C2SMatrixGetRequest request, Action<C2SMatrixGetResponse> done = null)
        {
            CallMethod("GetMatrix", controller, request, done);
        }
        #endregion

        #region 推送
        public virtual void BuildMatrixInfoNtf(IRpcController controller, MatrixInfo request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("BuildMatrixInfoNtf");
        }

        public virtual void OtherMatrixNtf(IRpcController controller, MatrixFightInfo request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("OtherMatrixNtf");
        }
        #endregion
    }
}
