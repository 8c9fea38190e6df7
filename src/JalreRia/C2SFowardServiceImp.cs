/*
 * Rebroadcasts the two in-room notifications, putting a buddy and changing a gate item, under
 * separate map-update message IDs, passing each notification object unchanged; null notifications
 * are ignored.
 */
using Global;
using protocol;
using System;

namespace JalreRia
{
    public class C2SFowardServiceImp : C2SFowardService
    {
        public override void InRoomPutOnBuddyNtf(IRpcController controller, S2CInRoomPutBuddyNtf request, Action<Void> done)
        {
            if (request != null)
            {
                Messenger.Broadcast<S2CInRoomPutBuddyNtf>(DgMsgID.FOWARD_UPDATEMAP, request);
            }
        }

        public override void InRoomChgGateItemNtf(IRpcController controller, S2CInRoomChgGateItemNtf request, Action<Void> done)
        {
            if (request != null)
            {
                Messenger.Broadcast<S2CInRoomChgGateItemNtf>(DgMsgID.FOWARD_UPDATEMAP_2, request);
            }
        }
    }
}
