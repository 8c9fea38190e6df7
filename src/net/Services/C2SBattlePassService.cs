using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SBattlePassService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SBattlePassService : RpcService
    {
        #region 请求
        public void BattlePassInfo(IRpcController controller, C2SBattlePassInfoRequest request, Action<C2SBattlePassInfoResponse> done = null)
        {
            CallMethod("BattlePassInfo", controller, request, done);
        }

        public void BattlePassAllInfo(IRpcController controller, C2SBattlePassAllInfoRequest request, Action<C2SBattlePassAllInfoResponse> done = null)
        {
            CallMethod("BattlePassAllInfo", controller, request, done);
        }
        #endregion

        #region 推送
        public virtual void BattlePassInfoNtf(IRpcController controller, S2CBattlePassInfoNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("BattlePassInfoNtf");
        }

        public virtual void BattlePassMissionStatusNtf(IRpcController controller, S2CBattlePassMissionStatusNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("BattlePassMissionStatusNtf");
        }
        #endregion
    }
}
