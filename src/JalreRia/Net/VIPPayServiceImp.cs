/*
 * Receives VIP and payment pushes and passes them on. Most are re-broadcast on Global.Messenger,
 * two of them under two IDs each, while the random-pay offer goes straight to the VIP data model.
 * Every handler ignores a null payload, and the class keeps no state.
 */
using System;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// VIP and payment pushes: VIP level, bought products, VIP cards, daily spending and the random-pay offer.
    /// </summary>
    public class VIPPayServiceImp : protocol.C2SVipService
    {
        public override void VipInfoNtf(IRpcController controller, VipInfo ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // The same VipInfo payload is broadcast under two IDs in turn, so listeners of
                // either ID receive it.
                Global.Messenger.Broadcast<VipInfo>(DgMsgID.eBroadCast_NotifyVip, ntf);
                Global.Messenger.Broadcast<VipInfo>(DgMsgID.VIP_INFO, ntf);
            }
        }

        public override void VipPayProductNtf(IRpcController controller, S2CVipPayProductNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // A bought product is also sent under two IDs: the shop response ID and
                // VipPayProductNtf.
                Global.Messenger.Broadcast<S2CVipPayProductNtf>(DgMsgID.MSG_ShopNotify_Response, ntf);
                Global.Messenger.Broadcast<S2CVipPayProductNtf>(DgMsgID.VipPayProductNtf, ntf);
            }
        }

        public override void VipCardInfoNtf(IRpcController controller, S2CVipCardInfoNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<S2CVipCardInfoNtf>(DgMsgID.eBroadCast_NotifyVipCardInfoNtf, ntf);
            }
        }

        public override void ZoneVipPayNtf(IRpcController controller, C2SZoneVipPayResponse ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<C2SZoneVipPayResponse>(DgMsgID.MSG_S2C_GetZoneVipBuyInfo_Response, ntf);
            }
        }

        public override void VipRandPayAskNtf(IRpcController controller, S2CVipRandPayAskNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // The random-pay offer bypasses the messenger and goes directly to the model, so
                // ModelLayer.Instance must already be set up when this push arrives.
                GameModel.ModelLayer.Instance.vipData.OnGetVipRandPayInfo(ntf);
            }
        }

        public override void DailyCostInfoNtf(IRpcController controller, C2SDailyCostInfoResponse ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<C2SDailyCostInfoResponse>(DgMsgID.eBroadCast_NotifyDailyCostInfoData, ntf);
            }
        }
    }
}
