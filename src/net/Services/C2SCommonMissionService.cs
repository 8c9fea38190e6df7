using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SCommonMissionService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SCommonMissionService : RpcService
    {
        #region 请求
        public void GetCommonMissionList(IRpcController controller, C2SGetCommonMissionListRequest request, Action<C2SGetCommonMissionListResponse> done = null)
        {
            CallMethod("GetCommonMissionList", controller, request, done);
        }
        #endregion

        #region 推送
        public virtual void CommonMissionStatusNtf(IRpcController controller, S2CCommonMissionStatusNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("CommonMissionStatusNtf");
        }
        #endregion
    }
}
