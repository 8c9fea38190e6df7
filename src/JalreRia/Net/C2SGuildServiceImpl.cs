/*
 * Forwards guild pushes to the messenger. Each handler broadcasts a non-null notice once, under
 * one DgMsgID, with the notice object as payload. Several payloads are request reply types reused
 * as pushes, so a listener that also handles the matching request reply can share code. Copy and
 * challenge data each come both per entry and as a whole, on separate ids.
 */
using System;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Guild pushes: guild and member info, donations, guild copy and challenge progress.
    /// </summary>
    public class C2SGuildServiceImpl : protocol.C2SGuildService
    {
        public override void GuildInfoNtf(IRpcController controller, GuildInfo ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // Plain GuildInfo goes to the simple-info id. The player's own detailed guild
                // comes through MyGuildInfoNtf on a separate id.
                Global.Messenger.Broadcast<GuildInfo>(DgMsgID.eBroadCast_UpdateGuildSimpleInfo, ntf);
            }
        }

        public override void MyGuildInfoNtf(IRpcController controller, GuildDetailInfo ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<GuildDetailInfo>(DgMsgID.eBroadCast_NotifyMyGuildInfo, ntf);
            }
        }

        public override void GuildListNtf(IRpcController controller, C2SGuildGuildListResponse ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // The guild list push reuses the list reply type C2SGuildGuildListResponse.
                Global.Messenger.Broadcast<C2SGuildGuildListResponse>(DgMsgID.eBroadCast_NotifyGuildListInfo, ntf);
            }
        }

        public override void GuildDonateNtf(IRpcController controller, C2SGuildDonateResponse ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // A donation push carries the donate reply type, C2SGuildDonateResponse.
                Global.Messenger.Broadcast<C2SGuildDonateResponse>(DgMsgID.eBroadCast_UpdateGuildDonate, ntf);
            }
        }

        public override void CopyProgressNtf(IRpcController controller, S2CCopyProgressNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // Copy progress has its own notice type and id, apart from the copy info pushes
                // below.
                Global.Messenger.Broadcast<S2CCopyProgressNtf>(DgMsgID.eBroadCast_UpdateGuildCopyProgress, ntf);
            }
        }

        public override void GuildCopyInfoNtf(IRpcController controller, C2SGuildCopyInfoResponse ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // A single guild copy goes to the _SingleInfo id, and the full set comes through
                // GuildCopyAllInfoNtf on the _AllInfo id. Listeners that keep a copy table need
                // both ids.
                Global.Messenger.Broadcast<C2SGuildCopyInfoResponse>(DgMsgID.eBroadCast_UpdateGuildGroup_SingleInfo, ntf);
            }
        }

        public override void GuildChallengeInfoNtf(IRpcController controller, GuildChallengeInfo ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // A single challenge entry is sent as GuildChallengeInfo. The full challenge data
                // below comes as the reply type C2SGuildChallengeInfoResponse, on the _AllInfo id.
                Global.Messenger.Broadcast<GuildChallengeInfo>(DgMsgID.eBroadCast_UpdateGuildChallenge_SingleInfo, ntf);
            }
        }

        public override void GuildCopyAllInfoNtf(IRpcController controller, C2SGuildCopyAllInfoResponse ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<C2SGuildCopyAllInfoResponse>(DgMsgID.eBroadCast_UpdateGuildGroup_AllInfo, ntf);
            }
        }

        public override void GuildChallengeAllInfoNtf(IRpcController controller, C2SGuildChallengeInfoResponse ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<C2SGuildChallengeInfoResponse>(DgMsgID.eBroadCast_UpdateGuildChallenge_AllInfo, ntf);
            }
        }
    }
}
