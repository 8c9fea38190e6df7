using System.Collections.Generic;

namespace GameData
{
    public partial class SectionAttrValue
    {
        public int nSection;
        public int nValue;
    }
}
