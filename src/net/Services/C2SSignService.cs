using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SSignService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SSignService : RpcService
    {
        #region 请求
        public void SignInfo(IRpcController controller, C2SSignInfoRequest request, Action<C2SSignInfoResponse> done = null)
        {
            CallMethod("SignInfo", controller, request, done);
        }
        #endregion

        #region 推送
        public virtual void SignInfoNtf(IRpcController controller, SignInfo request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("SignInfoNtf");
        }

        public virtual void DayRewardNtf(IRpcController controller, DaysInfo request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("DayRewardNtf");
        }

        public virtual void TimeRewardNtf(IRpcController controller, TimeInfo request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("TimeRewardNtf");
        }
        #endregion
    }
}
