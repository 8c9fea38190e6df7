/*
 * Pairs two integers, sort and type, for one attribute change row.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class AttrChange
    {
        public int sort;
        public int type;
    }
}
