using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2ChtService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2ChtService : RpcService
    {
        #region 请求
        public void LeaveRoom(IRpcController controller, C2ChtLeaveRoomRequest request, Action<C2ChtLeaveRoomResponse> done = null)
        {
            CallMethod("LeaveRoom", controller, request, done);
        }

        public void Auth(IRpcController controller, C2ChtAuthRequest request, Action<C2ChtAuthResponse> done = null)
        {
            CallMethod("Auth", controller, request, done);
        }

        public void EnterRoom(IRpcController controller, C2ChtEnterRoomRequest request, Action<C2ChtEnterRoomResponse> done = null)
        {
            CallMethod("EnterRoom", controller, request, done);
        }
        #endregion

        #region 推送
        public virtual void ChatMessageNtf(IRpcController controller, Cht2CChatMessageNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("ChatMessageNtf");
        }
        #endregion
    }
}
