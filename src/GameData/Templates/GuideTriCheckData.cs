using System.Collections.Generic;

namespace GameData
{
    public partial class GuideTriCheckData
    {
        public List<string> Param = new List<string>();
    }
}
