/*
 * Claims a share promotion task reward as soon as it is constructed. On a matching reply it
 * refreshes the profile, queues the prize display, marks the reward as taken on the share model
 * and announces success.
 */
using GameModel;
using protocol;

namespace JalreRia
{
    public class _C2SSharePromotionActivityRewardRequest : RpcSenderSimple
    {
        public _C2SSharePromotionActivityRewardRequest(int activity_id, int task_id)
        {
            // activity_id fills share_activity_id, and task_id selects the task whose reward is
            // claimed.
            var req = new C2SSharePromotionActivityRewardRequest();
            req.share_activity_id = activity_id;
            req.task_id = task_id;
            RpcNet.stubActivityS.SharePromotionActivityReward(SetCallback(), req, null);
        }

        protected override void OnResponse(ProtoBuf.IExtensible request, ProtoBuf.IExtensible response)
        {
            C2SSharePromotionActivityRewardResponse res = response as C2SSharePromotionActivityRewardResponse;
            if (res != null)
            {
                Global.Messenger.Broadcast(DgMsgID.RefeshPlayerProfile, res.profile);
                Global.Messenger.Broadcast(DgMsgID.AddPrizeShowItems, res.prize_show_item);
                // The reward is marked done locally before the success broadcast, so listeners see
                // the claimed state.
                shareModel.GetRewardDone();
                Global.Messenger.Broadcast(DgMsgID.SharePromotionActivityGetRewardSuccess);
            }

            // Base handling runs whether or not the reply had the expected type.
            base.OnResponse(request, response);
        }

        private ShareModel shareModel
        {
            get { return ModelLayer.Instance.shareModel; }
        }
    }
}
