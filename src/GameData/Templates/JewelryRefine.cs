/*
 * Lists the costs of one jewelry refine: a currency id and value, an item id with a long count,
 * and the nConsumJewelry and nConsumJLStone integers.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class JewelryRefine
    {
        public int nConsumeCCYID;
        public int nConsumeCCYValue;
        public long nConsumItemCount;
        public int nConsumItemID;
        public int nConsumJewelry;
        public int nConsumJLStone;
    }
}
