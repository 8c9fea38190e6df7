using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SBuddyService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SBuddyService : RpcService
    {
        #region 请求
        public void AssistanceInfo(IRpcController controller, C2SBuddyAssistanceInfoRequest request, Action<C2SBuddyAssistanceInfoResponse> done = null)
        {
            CallMethod("AssistanceInfo", controller, request, done);
        }
        #endregion

        #region 推送
        public virtual void BuddyInfoNtf(IRpcController controller, S2CBuddyInfoNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("BuddyInfoNtf");
        }

        public virtual void CampBookNtf(IRpcController controller, S2CCampBookNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("CampBookNtf");
        }
        #endregion
    }
}
