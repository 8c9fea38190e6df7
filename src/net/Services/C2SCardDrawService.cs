using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SCardDrawService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SCardDrawService : RpcService
    {
        #region 推送
        public virtual void CardDrawInfoNtf(IRpcController controller, S2CCardDrawInfoNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("CardDrawInfoNtf");
        }

        public virtual void NewCardDrawNtf(IRpcController controller, C2SCardDrawInfoResponse request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("NewCardDrawNtf");
        }

        public virtual void CardDrawDataNtf(IRpcController controller, CardDrawInfo request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("CardDrawDataNtf");
        }

        public virtual void CardDrawMissionNtf(IRpcController controller, MissionInfo request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("CardDrawMissionNtf");
        }
        #endregion
    }
}
