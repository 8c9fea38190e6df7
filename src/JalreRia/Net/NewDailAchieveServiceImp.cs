/*
 * Re-broadcasts the achievement list pushed by the server on Global.Messenger under
 * eBroadCast_NotifyAchieveList, and ignores a null payload.
 */
using System;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Achievement pushes: the achievement list.
    /// </summary>
    public class NewDailAchieveServiceImp : protocol.C2SAchievementService
    {
        public override void AchieveListNtf(IRpcController controller, AchievementList ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<AchievementList>(DgMsgID.eBroadCast_NotifyAchieveList, ntf);
            }
        }
    }
}
