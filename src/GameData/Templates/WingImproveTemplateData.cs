/*
 * Holds the needed star level and a consume list, which starts empty.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class WingImproveTemplateData
    {
        public int nNeedStarLevel;
        public List<DoubleIntClass> consumeList = new List<DoubleIntClass>();
    }
}
