using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SCopyService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SCopyService : RpcService
    {
        #region 请求
        public void CopyAllInfo(IRpcController controller, C2SCopyAllInfoRequest request, Action<C2SCopyAllInfoResponse> done = null)
        {
            CallMethod("CopyAllInfo", controller, request, done);
        }

        public void CopyBattle(IRpcController controller, C2SCopyBattleRequest request, Action<C2SCopyBattleResponse> done = null)
        {
            CallMethod("CopyBattle", controller, request, done);
        }

        public void CopyScore(IRpcController controller, C2SCopyScoreRequest request, Action<C2SCopyScoreResponse> done = null)
        {
            CallMethod("CopyScore", controller, request, done);
        }
        #endregion
    }
}
