/*
 * Claims the share reward on Send() and shows the prizes with the item view forced open.
 */
using GameModel;
using protocol;

namespace JalreRia
{
    public class _C2SShareRewardRequest : RpcSenderSimple
    {
        public override void Send()
        {
            var req = new C2SShareRewardRequest();
            RpcNet.stubPromotion.ShareReward(SetCallback(), req, null);
            base.Send();
        }

        private BagModelData bagModel
        {
            get { return ModelLayer.Instance.bagModel; }
        }

        protected override void OnResponse(ProtoBuf.IExtensible request, ProtoBuf.IExtensible response)
        {
            var res = response as C2SShareRewardResponse;
            // When IsNull() reports the reply missing, none of the flags are touched and base
            // handling is skipped.
            if (res.IsNull())
            {
                return;
            }


            // 强制弹出道具界面
            bagModel.ShowItemView = true;
            // Both flags are set before the prize broadcast so its handling sees them; afterwards
            // only isForceShowItemView is reset, and ShowItemView stays true.
            bagModel.isForceShowItemView = true;

            Global.Messenger.Broadcast(DgMsgID.RefeshPlayerProfile, res.profile);

            // 弹框提示
            Global.Messenger.Broadcast(DgMsgID.AddPrizeShowItems, res.prize_show_item);

            // Success is broadcast while the force flag is still on.
            Global.Messenger.Broadcast(DgMsgID.ShareRewardSuccess);
            // 恢复强制弹出，不然会弹出太多气泡
            bagModel.isForceShowItemView = false;
            // Base handling runs last, after the force flag has been cleared.
            base.OnResponse(request, response);
        }
    }
}
