/*
 * Holds a copy id, its group id and the copy name.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class stUICopyDesInfo
    {
        public int nCopyID;
        public int nGroupID;
        public string strCopyName;
    }
}
