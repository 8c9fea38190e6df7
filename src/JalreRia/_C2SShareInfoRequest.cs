/*
 * Requests share info on Send() and records on the share model whether the weekly share flag is
 * set.
 */
using GameModel;
using protocol;

namespace JalreRia
{
    public class _C2SShareInfoRequest : RpcSenderSimple
    {
        public override void Send()
        {
            var req = new C2SShareInfoRequest();
            RpcNet.stubPromotion.ShareInfo(SetCallback(), req, null);
            base.Send();
        }

        private ShareModel shareModel
        {
            get { return ModelLayer.Instance.shareModel; }
        }

        protected override void OnResponse(ProtoBuf.IExtensible request, ProtoBuf.IExtensible response)
        {
            var res = response as C2SShareInfoResponse;
            // When IsNull() reports the reply missing, the handler returns before base.OnResponse
            // runs.
            if (res.IsNull())
            {
                return;
            }

            // Only week_share equal to 1 is stored as true; any other value stores false.
            shareModel.SetWeekShareState(res.week_share == 1);
            base.OnResponse(request, response);
        }
    }
}
