using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SChallengeService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SChallengeService : RpcService
    {
        #region 请求
        public void TreasureInfo(IRpcController controller, C2STreasureAllInfoRequest request, Action<C2STreasureAllInfoResponse> done = null)
        {
            CallMethod("TreasureInfo", controller, request, done);
        }

        public void ContestInfo(IRpcController controller, C2SContestAllInfoRequest request, Action<C2SContestAllInfoResponse> done = null)
        {
            CallMethod("ContestInfo", controller, request, done);
        }

        public void FairylandInfo(IRpcController controller, C2SFairylandAllInfoRequest request, Action<C2SFairylandAllInfoResponse> done = null)
        {
            CallMethod("FairylandInfo", controller, request, done);
        }

        public void ChallengeBattle(IRpcController controller, C2SChallengeBattleRequest request, Action<C2SChallengeBattleResponse> done = null)
        {
            CallMethod("ChallengeBattle", controller, request, done);
        }

        public void ChallengeScore(IRpcController controller, C2SChallengeScoreRequest request, Action<C2SChallengeScoreResponse> done = null)
        {
            CallMethod("ChallengeScore", controller, request, done);
        }
        #endregion
    }
}
