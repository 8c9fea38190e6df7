using System;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Promotion pushes: the player's invite id info for the invite friend model.
    /// </summary>
    public class C2SPromotionServiceImp : protocol.C2SPromotionService
    {
        public override void InviteIDInfoNtf(IRpcController controller, C2SInviteIDInfoResponse ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                GameModel.ModelLayer.Instance.inviteFriendModel.InitInviteFriendInfo(ntf);
            }
        }
    }
}
