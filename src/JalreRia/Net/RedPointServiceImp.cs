using System;
using System.Collections.Generic;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Red point pushes: one guild red point, handed on as a one-entry list.
    /// </summary>
    public class RedPointServiceImp : protocol.C2SRedPointService
    {
        public override void RedPointNtf(IRpcController controller, RedPoint ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                List<RedPoint> list = new List<RedPoint>();
                list.Add(ntf);
                Global.Messenger.Broadcast<List<RedPoint>>(DgMsgID.DG_GuildRedPoint, list);
            }
        }
    }
}
