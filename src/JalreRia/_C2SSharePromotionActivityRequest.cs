/*
 * Sends a share activity request from its constructor. On reply it refreshes the share model's
 * activity progress and broadcasts the same success message the reward request uses.
 */
using GameModel;
using protocol;


namespace JalreRia
{
    public class _C2SSharePromotionActivityRequest : RpcSenderSimple
    {
        public _C2SSharePromotionActivityRequest()
        {
            var req = new C2SSharePromotionActivityRequest();
            RpcNet.stubActivityS.ShareActivity(SetCallback(), req, null);
        }

        protected override void OnResponse(ProtoBuf.IExtensible request, ProtoBuf.IExtensible response)
        {
            C2SSharePromotionActivityResponse res = response as C2SSharePromotionActivityResponse;
            // Progress is refreshed before the broadcast so listeners read the updated state.
            shareModel.RefreshActivity(res.share_activity_infos);
            Global.Messenger.Broadcast(DgMsgID.SharePromotionActivityGetRewardSuccess);
            base.OnResponse(request, response);
        }

        private ShareModel shareModel
        {
            get { return ModelLayer.Instance.shareModel; }
        }
    }
}
