/*
 * One perform cell: id, show times, condition table, button icon, title and its PerformTrigger.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class PerformCellData
    {
        public int nPerformId;
        public int nShowTimes;
        public Dictionary<int, int> dictCondition;
        public string strbtnIcon;
        public string strTitle;
        public PerformTrigger trigger;
    }
}
