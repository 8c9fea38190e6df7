/*
 * Forwards card-draw pushes to the messenger. Each non-null notice is broadcast once under its own
 * DgMsgID with the notice as payload, and a null notice is ignored.
 */
using System;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Card draw pushes: draw info, a changed pool and its missions.
    /// </summary>
    public class C2SCardDrawServiceImp : protocol.C2SCardDrawService
    {
        public override void CardDrawInfoNtf(IRpcController controller, S2CCardDrawInfoNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<S2CCardDrawInfoNtf>(DgMsgID.eBroadCast_NotifyOneCardDrawInfo, ntf);
            }
        }

        /// <summary>
        /// NewCardDrawNtf carries a C2SCardDrawInfoResponse, a reply type, so listeners on
        /// eBroadCast_NotifyNewCardDraw register with that payload type.
        /// </summary>
        public override void NewCardDrawNtf(IRpcController controller, C2SCardDrawInfoResponse ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<C2SCardDrawInfoResponse>(DgMsgID.eBroadCast_NotifyNewCardDraw, ntf);
            }
        }

        /// <summary>
        /// A bare CardDrawInfo goes to eBroadCast_NotifyCardDrawInfo. This is a different id from
        /// eBroadCast_NotifyOneCardDrawInfo above, which carries S2CCardDrawInfoNtf.
        /// </summary>
        public override void CardDrawDataNtf(IRpcController controller, CardDrawInfo ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<CardDrawInfo>(DgMsgID.eBroadCast_NotifyCardDrawInfo, ntf);
            }
        }

        public override void CardDrawMissionNtf(IRpcController controller, MissionInfo ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<MissionInfo>(DgMsgID.eBroadCast_NotifyCardDrawMissionList, ntf);
            }
        }
    }
}
