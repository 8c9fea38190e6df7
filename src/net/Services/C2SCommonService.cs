using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SCommonService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SCommonService : RpcService
    {
        #region 请求
        public void IPPingTestList(IRpcController controller, C2SPingTestListRequest request, Action<C2SPingTestListResponse> done = null)
        {
            CallMethod("IPPingTestList", controller, request, done);
        }

        public void ClientActionLog(IRpcController controller, C2SClientActionLogRequest request, Action<C2SClientActionLogResponse> done = null)
        {
            CallMethod("ClientActionLog", controller, request, done);
        }

        public void AntiAddictionOffline(IRpcController controller, C2SAntiAddictionOfflineRequest request, Action<C2SAntiAddictionOfflineResponse> done = null)
        {
            CallMethod("AntiAddictionOffline", controller, request, done);
        }

        public void NotifyInfo(IRpcController controller, C2SNotifyInfoRequest request, Action<C2SNotifyInfoResponse> done = null)
        {
            CallMethod("NotifyInfo", controller, request, done);
        }
        #endregion
    }
}
