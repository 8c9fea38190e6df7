using System.Collections.Generic;

namespace GameModel
{
    /// <summary>
    /// A store (black market) entry: its sub-stores, the system that opens it, its refresh price
    /// and whether it comes from a campaign (activity) config rather than the tables.
    /// </summary>
    public class StoreTask
    {
        public int storeID;
        public string storeName;
        public int systemID;
        public int money;
        public bool bActivity;
        public List<StoreSecTask> secStoreIDList;
    }

    /// <summary>
    /// A sub-store of a StoreTask and how it is refreshed and shown.
    /// </summary>
    public class StoreSecTask
    {
        public int secStoreID;
        public int systemID;
        public string RefreshCost;
        public int RefreshMax;
        public bool IsShowBtn;
        public bool IsShowRefeshTime;
    }
}
