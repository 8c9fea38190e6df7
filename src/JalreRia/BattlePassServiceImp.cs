/*
 * Rebroadcasts battle-pass server notifications through Global.Messenger and drops null ones. A
 * data notification goes out under two message IDs with the same object, DataUpdate first and then
 * DataUpdate2. A mission-status notification goes out under one ID.
 */
using protocol;
using System;

namespace JalreRia
{
    public class BattlePassServiceImp : protocol.C2SBattlePassService
    {
        /// <summary>
        /// 战令数据更新
        /// </summary>
        public override void BattlePassInfoNtf(IRpcController controller, S2CBattlePassInfoNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast(DgMsgID.BattlePass_DataUpdate, ntf);
                Global.Messenger.Broadcast(DgMsgID.BattlePass_DataUpdate2, ntf);
            }
        }

        /// <summary>
        /// 任务进度更新
        /// </summary>
        public override void BattlePassMissionStatusNtf(IRpcController controller, S2CBattlePassMissionStatusNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast(DgMsgID.BattlePass_MissionUpdate, ntf);
            }
        }
    }
}
