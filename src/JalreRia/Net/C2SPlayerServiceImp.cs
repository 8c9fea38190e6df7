/*
 * Re-broadcasts the player profile and the list of opened system IDs on Global.Messenger, one ID
 * per push, and ignores null payloads.
 */
using System;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Player pushes: profile (currencies, level) and newly opened systems.
    /// </summary>
    public class C2SPlayerServiceImp : protocol.C2SPlayerService
    {
        public override void ProfileNtf(IRpcController controller, PlayerProfile ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<PlayerProfile>(DgMsgID.eBroadCast_NotifyProfileData, ntf);
            }
        }

        public override void SystemOpenIdsNtf(IRpcController controller, S2CSystemOpeIdsnNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // The payload type keeps the protocol's spelling, S2CSystemOpeIdsnNtf, and
                // listeners must use that same type.
                Global.Messenger.Broadcast<S2CSystemOpeIdsnNtf>(DgMsgID.EXTEND_SYSTEM_OPEN_IDS_PUSH, ntf);
            }
        }
    }
}
