/*
 * One master jewelry: item id, position and suit id, add and base attribute tables, and refine
 * attributes; all three collections start empty.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class MasterJewelryTemplate
    {
        public int nItemID;
        public int nJewelryPos;
        public int nSuitID;
        public Dictionary<int, int> addAttr = new Dictionary<int, int>();
        public Dictionary<int, int> baseAttr = new Dictionary<int, int>();
        public List<JewelryRefineAttr> refineList = new List<JewelryRefineAttr>();
    }
}
