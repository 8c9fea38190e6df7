using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SMasterService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SMasterService : RpcService
    {
        #region 请求
        public void GetAllItem(IRpcController controller, C2SMasterGetAllRequest request, Action<C2SMasterGetAllResponse> done = null)
        {
            CallMethod("GetAllItem", controller, request, done);
        }

        public void UpgradeExpert(IRpcController controller, C2SUpgradeExpertInfoRequest request, Action<C2SUpgradeExpertInfoResponse> done = null)
        {
            CallMethod("UpgradeExpert", controller, request, done);
        }

        public void DesignationActive(IRpcController controller, C2SMasterDesignationActiveRequest request, Action<C2SMasterDesignationActiveResponse> done = null)
        {
            CallMethod("DesignationActive", controller, request, done);
        }

        public void DesignationQuery(IRpcController controller, C2SMasterDesignationQueryRequest request, Action<C2SMasterDesignationQueryResponse> done = null)
        {
            CallMethod("DesignationQuery", controller, request, done);
        }
        #endregion

        #region 推送
        public virtual void DesignationNtf(IRpcController controller, S2CMasterDesignationNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("DesignationNtf");
        }
        #endregion
    }
}
