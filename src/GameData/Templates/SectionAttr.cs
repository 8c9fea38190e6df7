/*
 * Maps each AttrID to its SectionAttrValue, starting with an empty dictionary.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class SectionAttr
    {
        public Dictionary<AttrID, SectionAttrValue> dictAttr = new Dictionary<AttrID, SectionAttrValue>();
    }
}
