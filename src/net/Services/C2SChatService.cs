using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SChatService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SChatService : RpcService
    {
        #region 请求
        public void ChatMessage(IRpcController controller, C2SChatMessageRequest request, Action<C2SChatMessageResponse> done = null)
        {
            CallMethod("ChatMessage", controller, request, done);
        }
        #endregion

        #region 推送
        public virtual void ChatAuthNtf(IRpcController controller, S2CChatAuthNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("ChatAuthNtf");
        }
        #endregion
    }
}
