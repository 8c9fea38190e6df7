using System.Collections.Generic;

namespace GameData
{
    public partial class TryoutData
    {
        public object activeTip;
        public int itemID;
        public int originID;
        public object ownedTip;
    }
}
