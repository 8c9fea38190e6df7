using protocol;

namespace JalreRia
{
    /// <summary>
    /// Asks which notices (red points) the server has for the player; the reply goes to the
    /// notice data through DgMsgID.C2SNotifyInfoResponse.
    /// </summary>
    public class _C2SNotifyInfoRequest : RpcSenderSimple
    {
        public override void Send()
        {
            var req = new C2SNotifyInfoRequest();
            RpcNet.stubCommonS.NotifyInfo(SetCallback(), req, null);
            base.Send();
        }

        protected override void OnResponse(ProtoBuf.IExtensible request, ProtoBuf.IExtensible response)
        {
            var res = response as C2SNotifyInfoResponse;
            if (res != null)
            {
                Global.Messenger.Broadcast<C2SNotifyInfoResponse>(DgMsgID.C2SNotifyInfoResponse, res);
            }

            base.OnResponse(request, response);
        }
    }
}
