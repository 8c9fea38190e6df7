/*
 * Sends GetTownInfo and EnterTown through CallMethod under fixed name strings with an optional
 * done. It also exposes NewVisitedTownNtf, whose base body only reports its name to
 * OnNoticeNotHandled.
 */
using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Social server town service: town info and entering a town.
    /// </summary>
    public class C2STownService : RpcService
    {
        #region 请求
        public void GetTownInfo(IRpcController controller, C2SGetTownInfoRequest request, Action<C2SGetTownInfoResponse> done = null)
        {
            CallMethod("GetTownInfo", controller, request, done);
        }

        public void EnterTown(IRpcController controller, C2SEnterTownRequest request, Action<C2SEnterTownResponse> done = null)
        {
            CallMethod("EnterTown", controller, request, done);
        }
        #endregion

        #region 推送
        /// <summary>
        /// Override this in a subclass to read the pushed S2CNewVisitedTownNtf. This base body
        /// never calls done.
        /// </summary>
        public virtual void NewVisitedTownNtf(IRpcController controller, S2CNewVisitedTownNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("NewVisitedTownNtf");
        }
        #endregion
    }
}
