using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SCampaignService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SCampaignService : RpcService
    {
        #region 请求
        public void GetCampaignNum(IRpcController controller, C2SGetCampaignNumRequest request, Action<C2SGetCampaignNumResponse> done = null)
        {
            CallMethod("GetCampaignNum", controller, request, done);
        }
        #endregion
    }
}
