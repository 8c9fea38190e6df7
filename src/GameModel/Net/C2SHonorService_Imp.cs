using System;
using protocol;
using JalreRia;

namespace GameModel
{
    /// <summary>
    /// Honor pushes: the full honor info, handled like the login reply.
    /// </summary>
    public class C2SHonorService_Imp : protocol.C2SHonorService
    {
        public override void AllHonorInfoNtf(IRpcController controller, C2SAllHonorInfoResponse ntf, Action<JalreRia.Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<C2SAllHonorInfoResponse>(DgMsgID.PROCCESS_C2S_ALL_HONOR_INFO, ntf);
                Global.Messenger.Broadcast(DgMsgID.REFRESH_HONOR_INFO);
            }
        }
    }
}
