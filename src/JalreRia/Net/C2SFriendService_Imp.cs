using System;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Friend pushes: a blacklist entry, handed to the friend module's single-entry path.
    /// </summary>
    public class C2SFriendService_Imp : protocol.C2SFriendService
    {
        public override void BlackInfoNtf(IRpcController controller, BlackInfo ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<long>(DgMsgID.AddBlackListSuccess, ntf.user_id);
            }
        }
    }
}
