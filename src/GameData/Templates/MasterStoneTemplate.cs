/*
 * One stone: type, level, nPreID and base attributes, which start empty.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class MasterStoneTemplate
    {
        public int nLevel;
        public int nPreID;
        public int nType;
        public Dictionary<int, int> baseAttr = new Dictionary<int, int>();
    }
}
