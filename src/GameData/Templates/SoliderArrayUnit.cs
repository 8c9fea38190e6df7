/*
 * One unit: template id, born position, an action list that starts empty, and a kill flag.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class SoliderArrayUnit
    {
        public bool bIsNeedKill;
        public LSVector BornPos;
        public List<BornParam> listAction = new List<BornParam>();
        public int TemplateID;
    }
}
