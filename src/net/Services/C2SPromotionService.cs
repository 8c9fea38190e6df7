using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SPromotionService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SPromotionService : RpcService
    {
        #region 请求
        public void ShareInfo(IRpcController controller, C2SShareInfoRequest request, Action<C2SShareInfoResponse> done = null)
        {
            CallMethod("ShareInfo", controller, request, done);
        }

        public void PlatformInfo(IRpcController controller, C2SPlatformInfoRequest request, Action<C2SPlatformInfoResponse> done = null)
        {
            CallMethod("PlatformInfo", controller, request, done);
        }

        public void ShareReward(IRpcController controller, C2SShareRewardRequest request, Action<C2SShareRewardResponse> done = null)
        {
            CallMethod("ShareReward", controller, request, done);
        }

        public void InviteIDInfo(IRpcController controller, C2SInviteIDInfoRequest request, Action<C2SInviteIDInfoResponse> done = null)
        {
            CallMethod("InviteIDInfo", controller, request, done);
        }

        public void DrawBindInviteLevelUpReward(IRpcController controller, C2SDrawBindInviteLevelUpRewardRequest request, Action<C2SDrawBindInviteLevelUpRewardResponse> done = null)
        {
            CallMethod("DrawBindInviteLevelUpReward", controller, request, done);
        }

        public void BindInviteID(IRpcController controller, C2SBindInviteIDRequest request, Action<C2SBindInviteIDResponse> done = null)
        {
            CallMethod("BindInviteID", controller, request, done);
        }
        #endregion

        #region 推送
        public virtual void InviteIDInfoNtf(IRpcController controller, C2SInviteIDInfoResponse request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("InviteIDInfoNtf");
        }
        #endregion
    }
}
