using System.Collections.Generic;

namespace GameData
{
    public partial class GuideTriCheckData
    {
        /// <summary>Name of the condition class that checks this row (GuideSerialEx).</summary>
        public string Type;
        public List<string> Param = new List<string>();
    }
}
