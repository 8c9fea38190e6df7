using System.Collections.Generic;

namespace GameData
{
    public partial class SectionAttr
    {
        public Dictionary<int, int> dictAttr;
    }
}
