/*
 * Links an item id to an origin id, with active and owned tips.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class TryoutData
    {
        public string activeTip;
        public int itemID;
        public int originID;
        public string ownedTip;
    }
}
