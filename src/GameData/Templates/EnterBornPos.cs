/*
 * Bounds an entry area by its minimum and maximum LSVector points.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class EnterBornPos
    {
        public LSVector enterPosMax;
        public LSVector enterPosMin;
    }
}
