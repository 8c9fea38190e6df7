/*
 * Takes matchmaking notifications pushed by the server and re-broadcasts each payload unchanged on
 * Global.Messenger under its own DgMsgID, so code subscribed to that ID reacts to it. Every
 * handler follows the same pattern: skip a null payload, otherwise broadcast it. The controller
 * and done arguments are not touched, and the class keeps no state, so the handlers do not depend
 * on each other or on call order.
 */
using System;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Matchmaking pushes: waiting room, match start/result/cancel and invitations, to the match model and the invite handlers.
    /// </summary>
    public class C2SMatchmakingService_Imp : protocol.C2SMatchmakingService
    {
        public override void EnterWaitingRoomNtf(IRpcController controller, S2CMatchmakingEnterWaitingRoomNtf ntf, Action<Void> done)
        {
            // A null push is dropped, so listeners of these IDs only ever receive a non-null
            // payload from here.
            if (ntf != null)
            {
                Global.Messenger.Broadcast<S2CMatchmakingEnterWaitingRoomNtf>(DgMsgID.MSG_GAME_MATCHMAKING_ENTER_WAITINGROOM_NTF, ntf);
            }
        }

        public override void WaitingRoomAddMemberNtf(IRpcController controller, S2CMatchmakingWaitingRoomAddMemberNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<S2CMatchmakingWaitingRoomAddMemberNtf>(DgMsgID.MSG_GAME_MATCHMAKING_WAITINGROOM_ADD_MEMBER_NTF, ntf);
            }
        }

        public override void WaitingRoomRemoveMemberNtf(IRpcController controller, S2CMatchmakingWaitingRoomRemoveMemberNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<S2CMatchmakingWaitingRoomRemoveMemberNtf>(DgMsgID.MSG_GAME_MATCHMAKING_WAITINGROOM_REMOVE_MEMBER_NTF, ntf);
            }
        }

        public override void KickedNtf(IRpcController controller, S2CMatchmakingKickedNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // Being kicked is broadcast like the other pushes, so whatever leaving the waiting
                // room requires is up to the listener of this ID.
                Global.Messenger.Broadcast<S2CMatchmakingKickedNtf>(DgMsgID.MSG_GAME_MATCHMAKING_KICKED_NTF, ntf);
            }
        }

        public override void StartMatchNtf(IRpcController controller, S2CMatchmakingStartMatchNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<S2CMatchmakingStartMatchNtf>(DgMsgID.MSG_GAME_MATCHMAKING_START_MATCH_NTF, ntf);
            }
        }

        public override void MatchResultNtf(IRpcController controller, S2CMatchmakingMatchResultNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // The match result and the cancel use IDs outside the MSG_GAME_MATCHMAKING_ group
                // that the waiting-room pushes above use, so a listener for that group does not
                // see them.
                Global.Messenger.Broadcast<S2CMatchmakingMatchResultNtf>(DgMsgID.MSG_Notify_MatchOk, ntf);
            }
        }

        public override void CancelMatchNtf(IRpcController controller, S2CMatchmakingCancelMatchNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<S2CMatchmakingCancelMatchNtf>(DgMsgID.MSG_Ntf_Cancel_Match, ntf);
            }
        }

        public override void InvitedNtf(IRpcController controller, S2CMatchmakingInvitedNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // Invitations and refusals also have their own IDs, so renaming or reusing any of
                // these IDs changes which listeners are reached.
                Global.Messenger.Broadcast<S2CMatchmakingInvitedNtf>(DgMsgID.ReceiveInviteNtf, ntf);
            }
        }

        public override void RefuseInviteNtf(IRpcController controller, S2CMatchmakingRefuseInviteNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<S2CMatchmakingRefuseInviteNtf>(DgMsgID.RecvRefuseInviteNtf, ntf);
            }
        }
    }
}
