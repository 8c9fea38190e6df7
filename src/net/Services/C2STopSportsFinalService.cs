using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2STopSportsFinalService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2STopSportsFinalService : RpcService
    {
        #region 推送
        public virtual void TopSportsFinalStartNtf(IRpcController controller, S2CTopSportsFinalStartNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("TopSportsFinalStartNtf");
        }
        #endregion
    }
}
