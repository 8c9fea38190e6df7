/*
 * Holds a TypeYF kind, an item id list that starts empty, a count, and one attribute id and value.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class JewelryYF
    {
        public List<int> itemIDList = new List<int>();
        public int nAttrID;
        public int nAttrValue;
        public int nCount;
        public TypeYF nTypeYF;
    }
}
