/*
 * Holds a section number with both an int and a float value.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class SectionAttrValue
    {
        public float fValue;
        public int nSection;
        public int nValue;
    }
}
