/*
 * Holds one flag, bFaceRight, of a name position.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class NamePositionInfo
    {
        public bool bFaceRight;
    }
}
