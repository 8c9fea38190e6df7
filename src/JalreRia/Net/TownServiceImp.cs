using System;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Town pushes: a newly visited town for the world map.
    /// </summary>
    public class TownServiceImp : protocol.C2STownService
    {
        public override void NewVisitedTownNtf(IRpcController controller, S2CNewVisitedTownNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<S2CNewVisitedTownNtf>(DgMsgID.UGUI_LobbyData_S2CTownInfoNtf, ntf);
            }
        }
    }
}
