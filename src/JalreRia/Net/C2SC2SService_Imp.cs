/*
 * Republishes the pushes about another room member's changes on the messenger. Each non-null
 * notice is broadcast once, under one DgMsgID, with the notice as its payload. Null notices are
 * dropped and nothing is kept here.
 */
using System;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Pushes another room member caused (buddy put on, gate item or artifact changed), to the match model.
    /// </summary>
    public class C2SC2SService_Imp : protocol.C2SC2SService
    {
        public override void InRoomPutBuddyNtf(IRpcController controller, S2CInRoomPutBuddyNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<S2CInRoomPutBuddyNtf>(DgMsgID.MSG_PUT_ON_BUDDY_NTF, ntf);
            }
        }

        public override void InRoomChgGateItemNtf(IRpcController controller, S2CInRoomChgGateItemNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<S2CInRoomChgGateItemNtf>(DgMsgID.MSG_CHANGE_GATE_ITEM_NTF, ntf);
            }
        }

        public override void InRoomChgArtifactNtf(IRpcController controller, S2CInRoomChgArtifactNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // The artifact change is published as MSG_ARTIFACT_AFTER_CHANGE_NTF, so listeners
                // must subscribe to that id rather than one named after the notice.
                Global.Messenger.Broadcast<S2CInRoomChgArtifactNtf>(DgMsgID.MSG_ARTIFACT_AFTER_CHANGE_NTF, ntf);
            }
        }
    }
}
