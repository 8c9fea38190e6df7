/*
 * Sends VIP pay-activity, daily-cost and card queries through CallMethod under fixed name strings
 * with an optional done. It declares six virtual notices whose base bodies only report their names
 * to OnNoticeNotHandled.
 */
using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SVipService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SVipService : RpcService
    {
        #region 请求
        public void VipPayActivityInfo(IRpcController controller, C2SVipPayActivityInfoRequest request, Action<C2SVipPayActivityInfoResponse> done = null)
        {
            CallMethod("VipPayActivityInfo", controller, request, done);
        }

        /// <summary>
        /// The method is named VipDailyCostInfo but sends C2SDailyCostInfoRequest. Its reply type,
        /// C2SDailyCostInfoResponse, is also what DailyCostInfoNtf pushes, so one handler shape can
        /// take both.
        /// </summary>
        public void VipDailyCostInfo(IRpcController controller, C2SDailyCostInfoRequest request, Action<C2SDailyCostInfoResponse> done = null)
        {
            CallMethod("VipDailyCostInfo", controller, request, done);
        }

        public void VipCardInfo(IRpcController controller, C2SVipCardInfoRequest request, Action<C2SVipCardInfoResponse> done = null)
        {
            CallMethod("VipCardInfo", controller, request, done);
        }
        #endregion

        #region 推送
        public virtual void VipInfoNtf(IRpcController controller, VipInfo request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("VipInfoNtf");
        }

        public virtual void VipPayProductNtf(IRpcController controller, S2CVipPayProductNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("VipPayProductNtf");
        }

        public virtual void VipCardInfoNtf(IRpcController controller, S2CVipCardInfoNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("VipCardInfoNtf");
        }

        /// <summary>
        /// ZoneVipPayNtf carries C2SZoneVipPayResponse, a response-named type for which this class
        /// has no request method. Here it is received as a push.
        /// </summary>
        public virtual void ZoneVipPayNtf(IRpcController controller, C2SZoneVipPayResponse request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("ZoneVipPayNtf");
        }

        public virtual void VipRandPayAskNtf(IRpcController controller, S2CVipRandPayAskNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("VipRandPayAskNtf");
        }

        public virtual void DailyCostInfoNtf(IRpcController controller, C2SDailyCostInfoResponse request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("DailyCostInfoNtf");
        }
        #endregion
    }
}
