/*
 * Relays the three sign-in pushes (sign info, day reward and time reward) to Global.Messenger
 * under one ID each. A null payload is skipped and nothing else is done here, so all handling
 * lives with the listeners of those IDs.
 */
using System;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Sign-in pushes: sign info, daily and online-time rewards.
    /// </summary>
    public class C2SSignServiceImp : protocol.C2SSignService
    {
        public override void SignInfoNtf(IRpcController controller, SignInfo ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<SignInfo>(DgMsgID.eBroadCast_NotifySignInfo, ntf);
            }
        }

        public override void DayRewardNtf(IRpcController controller, DaysInfo ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // Day and time rewards carry their own types, DaysInfo and TimeInfo, not SignInfo.
                Global.Messenger.Broadcast<DaysInfo>(DgMsgID.eBroadCast_NotifyDayRewardInfo, ntf);
            }
        }

        public override void TimeRewardNtf(IRpcController controller, TimeInfo ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<TimeInfo>(DgMsgID.eBroadCast_NotifyTimeRewardInfo, ntf);
            }
        }
    }
}
