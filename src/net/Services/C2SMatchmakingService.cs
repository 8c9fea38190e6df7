/*
 * Sends the matchmaking waiting-room requests (create, leave, invite, reply to an invite, start a
 * match and cancel a match), each through CallMethod under a fixed name string with an optional
 * done. Nine virtual notices report room entry, members added or removed, being kicked, the start,
 * result and cancelling of a match, and invites or refusals. Each base notice body only passes its
 * own name to OnNoticeNotHandled, so a subclass must override a notice to act on it.
 */
using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SMatchmakingService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SMatchmakingService : RpcService
    {
        #region 请求
        /// <summary>
        /// done defaults to null. As for every request in this class, the string handed to
        /// CallMethod has the same text as the method name.
        /// </summary>
        public void LeaveWaitingRoom(IRpcController controller, C2SMatchmakingLeaveWaitingRoomRequest request, Action<C2SMatchmakingLeaveWaitingRoomResponse> done = null)
        {
            CallMethod("LeaveWaitingRoom", controller, request, done);
        }

        public void ReplyInvite(IRpcController controller, C2SMatchmakingReplyInviteRequest request, Action<C2SMatchmakingReplyInviteResponse> done = null)
        {
            CallMethod("ReplyInvite", controller, request, done);
        }

        public void CreateWaitingRoom(IRpcController controller, C2SMatchmakingCreateWaitingRoomRequest request, Action<C2SMatchmakingCreateWaitingRoomResponse> done = null)
        {
            CallMethod("CreateWaitingRoom", controller, request, done);
        }

        public void Invite(IRpcController controller, C2SMatchmakingInviteRequest request, Action<C2SMatchmakingInviteResponse> done = null)
        {
            CallMethod("Invite", controller, request, done);
        }

        /// <summary>
        /// StartMatch and CancelMatch each have a push counterpart, StartMatchNtf and
        /// CancelMatchNtf. Those pushes use S2C types that are separate from the replies these
        /// calls receive.
        /// </summary>
        public void StartMatch(IRpcController controller, C2SMatchmakingStartMatchRequest request, Action<C2SMatchmakingStartMatchResponse> done = null)
        {
            CallMethod("StartMatch", controller, request, done);
        }

        public void CancelMatch(IRpcController controller, C2SMatchmakingCancelMatchRequest request, Action<C2SMatchmakingCancelMatchResponse> done = null)
        {
            CallMethod("CancelMatch", controller, request, done);
        }
        #endregion

        #region 推送
        /// <summary>
        /// The base body never calls done and ignores request. A subclass overrides it to consume
        /// the pushed waiting-room state.
        /// </summary>
        public virtual void EnterWaitingRoomNtf(IRpcController controller, S2CMatchmakingEnterWaitingRoomNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("EnterWaitingRoomNtf");
        }

        public virtual void WaitingRoomAddMemberNtf(IRpcController controller, S2CMatchmakingWaitingRoomAddMemberNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("WaitingRoomAddMemberNtf");
        }

        public virtual void WaitingRoomRemoveMemberNtf(IRpcController controller, S2CMatchmakingWaitingRoomRemoveMemberNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("WaitingRoomRemoveMemberNtf");
        }

        public virtual void KickedNtf(IRpcController controller, S2CMatchmakingKickedNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("KickedNtf");
        }

        public virtual void StartMatchNtf(IRpcController controller, S2CMatchmakingStartMatchNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("StartMatchNtf");
        }

        /// <summary>
        /// MatchResultNtf has no request method in this class, so the match result reaches this
        /// class as a push.
        /// </summary>
        public virtual void MatchResultNtf(IRpcController controller, S2CMatchmakingMatchResultNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("MatchResultNtf");
        }

        public virtual void CancelMatchNtf(IRpcController controller, S2CMatchmakingCancelMatchNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("CancelMatchNtf");
        }

        public virtual void InvitedNtf(IRpcController controller, S2CMatchmakingInvitedNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("InvitedNtf");
        }

        public virtual void RefuseInviteNtf(IRpcController controller, S2CMatchmakingRefuseInviteNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("RefuseInviteNtf");
        }
        #endregion
    }
}
