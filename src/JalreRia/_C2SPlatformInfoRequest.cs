/*
 * Requests platform info when Send() is called and stores the returned platform name on the player
 * model.
 */
using GameModel;
using protocol;

namespace JalreRia
{
    //平台信息
    public class _C2SPlatformInfoRequest : RpcSenderSimple
    {
        public override void Send()
        {
            var req = new C2SPlatformInfoRequest();
            RpcNet.stubPromotion.PlatformInfo(SetCallback(), req, null);
            base.Send();
        }

        private PlayerModel playerData
        {
            get { return ModelLayer.Instance.playerModel; }
        }

        protected override void OnResponse(ProtoBuf.IExtensible request, ProtoBuf.IExtensible response)
        {
            var res = response as C2SPlatformInfoResponse;
            if (res != null)
            {
                // A reply of another type leaves the stored name unchanged, but base handling
                // still runs.
                playerData.platformName = res.platform_name;
            }

            base.OnResponse(request, response);
        }
    }
}
