/*
 * Holds one attribute entry as three integers: id, level and value.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class AccRefineActivateData
    {
        public int attrID;
        public int attrLevel;
        public int attrValue;
    }
}
