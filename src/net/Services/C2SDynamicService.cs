/*
 * Exposes eight requests and three pushes for PK, team, mythic, top-sports and score play over
 * RpcService. Each request forwards a fixed name string, controller, request and optional callback
 * to CallMethod. Each push falls back to OnNoticeNotHandled unless overridden. DynamicGetScore and
 * MythicWords each appear both as a request and as a push, and DynamicGetScoreNtf carries
 * C2SGetDynamicScoreResponse, the same type the DynamicGetScore callback receives.
 */
using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SDynamicService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SDynamicService : RpcService
    {
        #region 请求
        public void PKAllInfo(IRpcController controller, C2SPKAllInfoRequest request, Action<C2SPKAllInfoResponse> done = null)
        {
            // The literal, not the method name, is what CallMethod is given. Editing one without
            // the other makes them disagree.
            CallMethod("PKAllInfo", controller, request, done);
        }

        public void NightmareTeamInfo(IRpcController controller, C2SNightmareTeamInfoRequest request, Action<C2SNightmareTeamInfoResponse> done = null)
        {
            CallMethod("NightmareTeamInfo", controller, request, done);
        }

        public void EliteTeamInfo(IRpcController controller, C2SEliteTeamInfoRequest request, Action<C2SEliteTeamInfoResponse> done = null)
        {
            CallMethod("EliteTeamInfo", controller, request, done);
        }

        public void MythicInfo(IRpcController controller, C2SMythicInfoRequest request, Action<C2SMythicInfoResponse> done = null)
        {
            CallMethod("MythicInfo", controller, request, done);
        }

        /// <summary>
        /// The method and its name string are plural MythicWords, while both message types are
        /// singular MythicWord.
        /// </summary>
        public void MythicWords(IRpcController controller, C2SMythicWordRequest request, Action<C2SMythicWordResponse> done = null)
        {
            CallMethod("MythicWords", controller, request, done);
        }

        public void TopSportsInfo(IRpcController controller, C2STopSportsAllInfoRequest request, Action<C2STopSportsAllInfoResponse> done = null)
        {
            CallMethod("TopSportsInfo", controller, request, done);
        }

        /// <summary>
        /// The name string is DynamicGetScore, but the request type is C2SGetDynamicScoreRequest,
        /// with the words in a different order.
        /// </summary>
        public void DynamicGetScore(IRpcController controller, C2SGetDynamicScoreRequest request, Action<C2SGetDynamicScoreResponse> done = null)
        {
            CallMethod("DynamicGetScore", controller, request, done);
        }

        public void LogPlayBattleRecord(IRpcController controller, C2SLogPlayBattleRecordRequest request, Action<C2SLogPlayBattleRecordResponse> done = null)
        {
            CallMethod("LogPlayBattleRecord", controller, request, done);
        }
        #endregion

        #region 推送
        /// <summary>
        /// To use this push, a subclass overrides it. The base version ignores request and done and
        /// only reports the name.
        /// </summary>
        public virtual void DynamicGetScoreNtf(IRpcController controller, C2SGetDynamicScoreResponse request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("DynamicGetScoreNtf");
        }

        /// <summary>
        /// The payload is S2CMythicWordNtf, not the C2SMythicWordResponse that the MythicWords
        /// request callback receives. A handler for one cannot take the other.
        /// </summary>
        public virtual void MythicWordsNtf(IRpcController controller, S2CMythicWordNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("MythicWordsNtf");
        }

        /// <summary>
        /// TeamCopyCountNtf has no matching request in this class. Its data arrives only through
        /// this push.
        /// </summary>
        public virtual void TeamCopyCountNtf(IRpcController controller, S2CTeamCopyCountNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("TeamCopyCountNtf");
        }
        #endregion
    }
}
