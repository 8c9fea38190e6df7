/*
 * Sends a limited share request for an activity and sub tab as soon as it is constructed. On reply
 * it broadcasts the shared sub tab id and a success message, then runs base handling.
 */
using GameModel;
using protocol;

namespace JalreRia
{
    public class _C2SLimitShareActivityShareRequest : RpcSenderSimple
    {
        public _C2SLimitShareActivityShareRequest(int activity_id, int subId)
        {
            var req = new C2SLimitShareActivityShareRequest();
            req.activity_id = activity_id;
            req.sub_tab_id = subId;
            RpcNet.stubActivityS.LimitShare(SetCallback(), req, null);
        }

        protected override void OnResponse(ProtoBuf.IExtensible request, ProtoBuf.IExtensible response)
        {
            C2SLimitShareActivityShareResponse res = response as C2SLimitShareActivityShareResponse;
            // The sub tab id broadcast here is taken from the response, not from the request that
            // was sent.
            Global.Messenger.Broadcast(DgMsgID.LimitShareAllShare, res.sub_tab_id);
            Global.Messenger.Broadcast(DgMsgID.LimitShareSuccess);
            base.OnResponse(request, response);
        }

        private ShareModel shareModel
        {
            get { return ModelLayer.Instance.shareModel; }
        }
    }
}
