/*
 * Fetches share promotion activities on Send(). The reply's config first initialises the share
 * model, and its server progress list then refreshes it, both from the same response.
 */
using GameModel;
using protocol;

namespace JalreRia
{
    public class _C2SSharePromotionActivityInfoRequest : RpcSenderSimple
    {
        public override void Send()
        {
            var req = new C2SSharePromotionActivityInfoRequest();
            RpcNet.stubActivityS.SharePromotionActivityInfo(SetCallback(), req, null);
            base.Send();
        }

        protected override void OnResponse(ProtoBuf.IExtensible request, ProtoBuf.IExtensible response)
        {
            C2SSharePromotionActivityInfoResponse res = response as C2SSharePromotionActivityInfoResponse;
            // The reply is used as a C2SSharePromotionActivityInfoResponse; its config and
            // share_activity_infos go to the share model in this order.
            shareModel.InitActivity(res.config);
            shareModel.RefreshActivity(res.share_activity_infos);
            base.OnResponse(request, response);
        }

        private ShareModel shareModel
        {
            get { return ModelLayer.Instance.shareModel; }
        }
    }
}
