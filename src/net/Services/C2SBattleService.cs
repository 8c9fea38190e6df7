using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SBattleService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SBattleService : RpcService
    {
        #region 请求
        public void GetScore(IRpcController controller, C2SBattleGetScoreRequest request, Action<C2SBattleGetScoreResponse> done = null)
        {
            CallMethod("GetScore", controller, request, done);
        }

        public void GiveUp(IRpcController controller, C2SBattleGiveUpRequest request, Action<C2SBattleGiveUpResponse> done = null)
        {
            CallMethod("GiveUp", controller, request, done);
        }
        #endregion
    }
}
