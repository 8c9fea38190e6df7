using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SAsyncService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SAsyncService : RpcService
    {
        #region 请求
        public void RefreshAsyncPlayer(IRpcController controller, C2SRefreshAsyncPlayerRequest request, Action<C2SRefreshAsyncPlayerResponse> done = null)
        {
            CallMethod("RefreshAsyncPlayer", controller, request, done);
        }

        public void GetAsyncScore(IRpcController controller, C2SGetAsyncScoreRequest request, Action<C2SGetAsyncScoreResponse> done = null)
        {
            CallMethod("GetAsyncScore", controller, request, done);
        }

        public void AsyncBattle(IRpcController controller, C2SAsyncBattleRequest request, Action<C2SAsyncBattleResponse> done = null)
        {
            CallMethod("AsyncBattle", controller, request, done);
        }
        #endregion
    }
}
