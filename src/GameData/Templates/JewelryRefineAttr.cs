/*
 * Holds an attribute id and its double value with an activeLevel.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class JewelryRefineAttr
    {
        public int activeLevel;
        public int attrID;
        public double attrValue;
    }
}
