using System.Collections.Generic;

namespace GameData
{
    public partial class SoliderArrayUnit
    {
        public bool bIsNeedKill;
        public LSVector BornPos;
        public List<int> listAction;
        public int TemplateID;
    }
}
