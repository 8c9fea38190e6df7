using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SGuideService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SGuideService : RpcService
    {
        #region 请求
        public void ChangeSettings(IRpcController controller, C2SGuideChangeSettingsRequest request, Action<C2SGuideChangeSettingsResponse> done = null)
        {
            CallMethod("ChangeSettings", controller, request, done);
        }
        #endregion
    }
}
