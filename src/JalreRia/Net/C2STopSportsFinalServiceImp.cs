using System;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Tournament final pushes: the final starts, so the copy switches battle.
    /// </summary>
    public class C2STopSportsFinalServiceImp : protocol.C2STopSportsFinalService
    {
        public override void TopSportsFinalStartNtf(IRpcController controller, S2CTopSportsFinalStartNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<S2CTopSportsFinalStartNtf>(DgMsgID.MSG_Copy_SwitchBattle, ntf);
            }
        }
    }
}
