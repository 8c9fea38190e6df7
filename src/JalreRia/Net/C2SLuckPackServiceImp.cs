using System;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Luck pack pushes for the luck pack data.
    /// </summary>
    public class C2SLuckPackServiceImp : protocol.C2SLuckPackService
    {
        public override void LuckPackInfoNtf(IRpcController controller, C2SLuckPackInfoNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<C2SLuckPackInfoNtf>(DgMsgID.PKLUCKPACKINFO, ntf);
            }
        }
    }
}
