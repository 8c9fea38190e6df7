/*
 * Handles the server's bag-change notification by broadcasting its item-change list and then a
 * parameterless grid-update message; a null request broadcasts nothing.
 */
using System;
using System.Collections.Generic;
using Global;
using protocol;

namespace JalreRia
{
    public class BagUpdateImp : C2SBagService
    {
        public override void BagItemsChangeNtf(IRpcController controller, S2CBagItemsChangesNtf request, Action<Void> done)
        {
            if (request != null)
            {
                Messenger.Broadcast<List<ItemChange>>(DgMsgID.BAG_ITEM_UPDATE_NTF, request.items_change_ntf.items_change);
                Messenger.Broadcast(DgMsgID.BAG_GRID_UPDATE_NTF);
            }
        }
    }
}
