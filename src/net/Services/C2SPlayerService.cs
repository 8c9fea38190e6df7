using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SPlayerService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SPlayerService : RpcService
    {
        #region 请求
        public void Region(IRpcController controller, C2SRegionRequest request, Action<C2SRegionResponse> done = null)
        {
            CallMethod("Region", controller, request, done);
        }

        public void ClientParam(IRpcController controller, C2SPlayerClientParamRequest request, Action<C2SPlayerClientParamResponse> done = null)
        {
            CallMethod("ClientParam", controller, request, done);
        }

        public void ReportData(IRpcController controller, C2SPlayerReportDataRequest request, Action<C2SPlayerReportDataResponse> done = null)
        {
            CallMethod("ReportData", controller, request, done);
        }

        public void ReportPing(IRpcController controller, C2SPlayerReportPingRequest request, Action<C2SPlayerReportPingResponse> done = null)
        {
            CallMethod("ReportPing", controller, request, done);
        }

        public void BattleAddr(IRpcController controller, C2SPlayerBattleAddrRequest request, Action<C2SPlayerBattleAddrResponse> done = null)
        {
            CallMethod("BattleAddr", controller, request, done);
        }
        #endregion

        #region 推送
        public virtual void ProfileNtf(IRpcController controller, PlayerProfile request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("ProfileNtf");
        }

        public virtual void SystemOpenIdsNtf(IRpcController controller, S2CSystemOpeIdsnNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("SystemOpenIdsNtf");
        }
        #endregion
    }
}
