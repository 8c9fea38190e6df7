/*
 * Exposes two guild requests and nine pushes over RpcService. Requests forward a fixed name
 * string, controller, request and optional callback to CallMethod. Each push is a virtual method
 * whose base body only passes its name to OnNoticeNotHandled, so a subclass must override it to
 * use the payload. Several pushes carry types named as responses, yet this class declares no
 * request that returns them.
 */
using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SGuildService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SGuildService : RpcService
    {
        #region 请求
        public void ExerciseSkillInfo(IRpcController controller, C2SGuildExerciseSkillInfoRequest request, Action<C2SGuildExerciseSkillInfoResponse> done = null)
        {
            // The name string drops the Guild infix found in the C2SGuildExerciseSkillInfo message
            // types.
            CallMethod("ExerciseSkillInfo", controller, request, done);
        }

        public void ApplyGuild(IRpcController controller, C2SGuildApplyGuildRequest request, Action<C2SGuildApplyGuildResponse> done = null)
        {
            CallMethod("ApplyGuild", controller, request, done);
        }
        #endregion

        #region 推送
        /// <summary>
        /// GuildInfoNtf carries GuildInfo, while MyGuildInfoNtf below carries GuildDetailInfo. The
        /// two overrides therefore take different payload types.
        /// </summary>
        public virtual void GuildInfoNtf(IRpcController controller, GuildInfo request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("GuildInfoNtf");
        }

        public virtual void MyGuildInfoNtf(IRpcController controller, GuildDetailInfo request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("MyGuildInfoNtf");
        }

        /// <summary>
        /// The payload is a C2SGuildGuildListResponse, yet no GuildList request exists here. This
        /// push is the only way that type reaches this class.
        /// </summary>
        public virtual void GuildListNtf(IRpcController controller, C2SGuildGuildListResponse request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("GuildListNtf");
        }

        public virtual void GuildDonateNtf(IRpcController controller, C2SGuildDonateResponse request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("GuildDonateNtf");
        }

        /// <summary>
        /// CopyProgressNtf is the only push here without Guild in its name. Its payload is
        /// S2CCopyProgressNtf.
        /// </summary>
        public virtual void CopyProgressNtf(IRpcController controller, S2CCopyProgressNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("CopyProgressNtf");
        }

        public virtual void GuildCopyInfoNtf(IRpcController controller, C2SGuildCopyInfoResponse request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("GuildCopyInfoNtf");
        }

        public virtual void GuildChallengeInfoNtf(IRpcController controller, GuildChallengeInfo request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("GuildChallengeInfoNtf");
        }

        public virtual void GuildCopyAllInfoNtf(IRpcController controller, C2SGuildCopyAllInfoResponse request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("GuildCopyAllInfoNtf");
        }

        /// <summary>
        /// The method and its string say ChallengeAll, but the payload is
        /// C2SGuildChallengeInfoResponse. GuildChallengeInfoNtf above carries GuildChallengeInfo
        /// instead.
        /// </summary>
        public virtual void GuildChallengeAllInfoNtf(IRpcController controller, C2SGuildChallengeInfoResponse request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("GuildChallengeAllInfoNtf");
        }
        #endregion
    }
}
