/*
 * Re-broadcasts the pushed mission list, typed as C2SGetCommonMissionListResponse, on
 * Global.Messenger under eBroadCast_UpdateTaskList; a null payload is ignored.
 */
using System;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Daily mission pushes: the mission list.
    /// </summary>
    public class NewDailyMissionServiceImp : protocol.C2SNewDailyMissionService
    {
        public override void MissionListNtf(IRpcController controller, C2SGetCommonMissionListResponse ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<C2SGetCommonMissionListResponse>(DgMsgID.eBroadCast_UpdateTaskList, ntf);
            }
        }
    }
}
