using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Watch center service: finds the watch gate of a room to spectate.
    /// </summary>
    public class C2WWatchCenterService : RpcService
    {
        #region 请求
        public void GetWatchGate(IRpcController controller, C2WGetWatchGateRequest request, Action<C2WGetWatchGateResponse> done = null)
        {
            CallMethod("GetWatchGate", controller, request, done);
        }
        #endregion
    }
}
