using System;
using System.Collections.Generic;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Friend pushes: a blacklist entry, handed to the friend module as a one-entry list.
    /// </summary>
    public class C2SFriendService_Imp : protocol.C2SFriendService
    {
        public override void BlackInfoNtf(IRpcController controller, BlackInfo ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                List<BlackInfo> list = new List<BlackInfo>();
                list.Add(ntf);
                Global.Messenger.Broadcast<List<BlackInfo>>(DgMsgID.ResponseBlackList, list);
            }
        }
    }
}
