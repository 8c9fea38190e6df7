using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SFriendService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SFriendService : RpcService
    {
        #region 请求
        public void FriendList(IRpcController controller, C2SFriendListRequest request, Action<C2SFriendListResponse> done = null)
        {
            CallMethod("FriendList", controller, request, done);
        }
        #endregion

        #region 推送
        public virtual void BlackInfoNtf(IRpcController controller, BlackInfo request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("BlackInfoNtf");
        }
        #endregion
    }
}
