namespace JalreRia
{
    /// <summary>
    /// A match or lobby-room invitation as the server pushed it: who invites and to which
    /// matchmaking. The notices carry no room, so room_id stays 0 until one is known.
    /// </summary>
    public class InviteInstance
    {
        public long userID;
        public int matchmakingID;
        public long room_id;

        public InviteInstance(protocol.S2CMatchmakingInvitedNtf ntf)
        {
            userID = ntf.inviter_user_id;
            matchmakingID = ntf.matchmaking_id;
        }

        public InviteInstance(protocol.S2CLobbyInvitedNtf ntf)
        {
            userID = ntf.inviter_user_id;
            matchmakingID = ntf.matchmaking_id;
        }
    }

    /// <summary>
    /// Why an invitation is refused (refuse_id of the reply); IN_TEAM is the automatic refusal
    /// while the player is in a match room (the lobby stage sends the same number).
    /// </summary>
    public enum RefuseReason
    {
        IN_TEAM = 404001,
    }

    /// <summary>
    /// Order type of a team copy; the invitation (elite) order is shown with the elite label.
    /// </summary>
    public enum eTEAM_ORDER_TYPE
    {
        TEAM_ORDER_YAOQING = 1,
    }
}
