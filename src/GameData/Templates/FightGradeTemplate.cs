/*
 * Holds four integers named for grades S, A, B and C.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class FightGradeTemplate
    {
        public int nSgrade;
        public int nAgrade;
        public int nBgrade;
        public int nCgrade;
    }
}
