/*
 * Three RPC senders for invite-friend calls. Each builds a protocol request and passes it with
 * SetCallback() to RpcNet.stubPromotion. Responses return through OnResponse overrides, which act
 * on the result before handing on to the base class.
 */
using GameModel;
using protocol;
using ProtoBuf;

namespace JalreRia.InviteFriendService
{
    public class _C2SInviteIDInfoRequest : RpcSenderSimple
    {
        public override void Send()
        {
            var request = new C2SInviteIDInfoRequest();
            RpcNet.stubPromotion.InviteIDInfo(SetCallback(), request, null);
        }

        protected override void OnResponse(IExtensible request, IExtensible response)
        {
            // as yields null for an unexpected response type, and that null is passed on to
            // InitInviteFriendInfo.
            var data = response as C2SInviteIDInfoResponse;
            inviteFriendModel.InitInviteFriendInfo(data);
            base.OnResponse(request, response);
        }

        private InviteFriendModel inviteFriendModel
        {
            get { return ModelLayer.Instance.inviteFriendModel; }
        }
    }

    public class _C2SDrawBindInviteLevelUpRewardRequest : RpcSenderSimple
    {
        /// <summary>
        /// The request goes out as soon as the object is constructed, so no separate Send call is
        /// needed.
        /// </summary>
        public _C2SDrawBindInviteLevelUpRewardRequest(int id)
        {
            var request = new C2SDrawBindInviteLevelUpRewardRequest();
            request.achievement_id = id;
            RpcNet.stubPromotion.DrawBindInviteLevelUpReward(SetCallback(), request, null);
        }

        protected override void OnResponse(IExtensible request, IExtensible response)
        {
            // This is a direct cast, so a different response type throws InvalidCastException here
            // instead of giving null.
            var data = (C2SDrawBindInviteLevelUpRewardResponse)response;
            Global.Messenger.Broadcast<PlayerProfile>(DgMsgID.UpdatePlayerProfile, data.profile);
            base.OnResponse(request, response);
        }
    }

    public class _C2SBindInviteIDRequest : RpcSenderSimple
    {
        /// <summary>
        /// This overload takes the id and does not replace the parameterless Send. With no
        /// OnResponse override, all response handling is left to the base class.
        /// </summary>
        public void Send(string id)
        {
            var request = new C2SBindInviteIDRequest();
            request.invite_id = id;
            RpcNet.stubPromotion.BindInviteID(SetCallback(), request, null);
        }
    }
}
