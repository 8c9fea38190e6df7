/*
 * Holds a breakthrough level with an attribute id and number.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class HeroBreakthrough
    {
        public int nAttrID;
        public int nAttrNum;
        public int nBreakthroughLevel;
    }
}
