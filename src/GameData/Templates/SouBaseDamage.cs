/*
 * An eEleType integer with SectionAttrValue entries keyed by int, starting empty.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class SouBaseDamage
    {
        public Dictionary<int, SectionAttrValue> dictAttr = new Dictionary<int, SectionAttrValue>();
        public int eEleType;
    }
}
