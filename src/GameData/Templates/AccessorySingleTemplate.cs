/*
 * Holds one accessory template's level limits, score, suit, wear position and attribute tables.
 * The three attribute dictionaries start empty, while refineActiveAttrList starts null until it is
 * assigned.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class AccessorySingleTemplate
    {
        public int nEnhanceMaxLv;
        public int nRefineMaxLv;
        public int nScore;
        public int nSuitID;
        public List<AccRefineActivateData> refineActiveAttrList;
        public int nWearPos;
        public Dictionary<int, int> baseAttrDic = new Dictionary<int, int>();
        public Dictionary<int, int> enhanceDevAttrDic = new Dictionary<int, int>();
        public Dictionary<int, int> refineDevAttrDic = new Dictionary<int, int>();
    }
}
