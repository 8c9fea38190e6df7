/*
 * Handles activity notifications. A reward change rebroadcasts the notification's player profile.
 * A non-null open-server fund direct-buy notice goes straight to the model layer's fund data
 * rather than through Messenger.
 */
using Global;
using protocol;
using System;

namespace JalreRia
{
    internal class C2SActivityServiceImpl : C2SActivityService

    {
        /// <summary>
        /// 更新活动奖励数量
        /// </summary>
        public override void ChangeRewardNtf(IRpcController controller, S2CChangeRewardNtf request, Action<Void> done)
        {
            Global.Messenger.Broadcast(DgMsgID.UPDATA_ACTIVITY_VIRUTAL, request.profile);
        }

        /// <summary>
        /// 开服基金二次开推送
        /// </summary>
        public override void OpenServerFundDirectBuy(IRpcController controller, S2COpenServerFundDirectBuyNtf request, Action<Void> done)
        {
            if (request != null)
            {
                GameModel.ModelLayer.Instance.openServerFundData.OpenServerFundPaySuccess(request);
            }
        }
    }
}
