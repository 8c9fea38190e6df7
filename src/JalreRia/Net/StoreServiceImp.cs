using System;
using System.Collections.Generic;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Store pushes: a changed store, handed on as a one-entry store list.
    /// </summary>
    public class StoreServiceImp : protocol.C2SStoreService
    {
        public override void StoreInfoNtf(IRpcController controller, StoreInfo ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                List<StoreInfo> list = new List<StoreInfo>();
                list.Add(ntf);
                Global.Messenger.Broadcast<List<StoreInfo>>(DgMsgID.eBroadCast_NotifyStoreList, list);
            }
        }
    }
}
