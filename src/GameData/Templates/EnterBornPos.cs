using System.Collections.Generic;

namespace GameData
{
    public partial class EnterBornPos
    {
        public LVector3 enterPosMax;
        public LVector3 enterPosMin;
    }
}
