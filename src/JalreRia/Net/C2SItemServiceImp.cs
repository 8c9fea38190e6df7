/*
 * Forwards item pushes to the messenger. Six handlers each carry a whole item list of one kind, in
 * the same C2SGet…InfoResponse type used for the matching reply, and broadcast it under that
 * kind's eBroadCast_Notify…ItemList id. One more handler carries a single developed equipment.
 * Null notices are ignored and nothing is stored.
 */
using System;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Item pushes: full item lists of one kind (same payload as the login replies) and a developed equipment.
    /// </summary>
    public class C2SItemServiceImp : protocol.C2SItemService
    {
        public override void GateItemListNtf(IRpcController controller, C2SGetGateInfoResponse ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // The payload is the reply type C2SGetGateInfoResponse, so a listener for this id
                // registers with that type and not with a separate notice type.
                Global.Messenger.Broadcast<C2SGetGateInfoResponse>(DgMsgID.eBroadCast_NotifyGateItemList, ntf);
            }
        }

        public override void PropItemListNtf(IRpcController controller, C2SGetPropInfoResponse ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<C2SGetPropInfoResponse>(DgMsgID.eBroadCast_NotifyPropItemList, ntf);
            }
        }

        public override void JewelryItemListNtf(IRpcController controller, C2SGetJewelryInfoResponse ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<C2SGetJewelryInfoResponse>(DgMsgID.eBroadCast_NotifyJewelryItemList, ntf);
            }
        }

        public override void FashionItemListNtf(IRpcController controller, C2SGetFashionInfoResponse ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // Fashion, accessory and wing lists follow the same pattern, each with its own
                // reply type and id.
                Global.Messenger.Broadcast<C2SGetFashionInfoResponse>(DgMsgID.eBroadCast_NotifyFashionItemList, ntf);
            }
        }

        public override void AccessoryItemListNtf(IRpcController controller, C2SGetAccessoryInfoResponse ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<C2SGetAccessoryInfoResponse>(DgMsgID.eBroadCast_NotifyAccessoryItemList, ntf);
            }
        }

        public override void WingItemListNtf(IRpcController controller, C2SGetWingInfoResponse ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<C2SGetWingInfoResponse>(DgMsgID.eBroadCast_NotifyWingItemList, ntf);
            }
        }

        public override void EquipDevelopNtf(IRpcController controller, EquipInfo ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // EquipDevelopNtf carries one EquipInfo, not a list, so its listeners update a
                // single equipment entry.
                Global.Messenger.Broadcast<EquipInfo>(DgMsgID.eBroadCast_NotifyEquipDevelop, ntf);
            }
        }
    }
}
