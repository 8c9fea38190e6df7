using System.Collections.Generic;

namespace GameData
{
    public partial class StageBatchParam
    {
        public LVector2 vecGap;
        public float nTimeGap;
        public int nTimeCount;
        public int nStageID;
        public int nRemainCount;
        public int nPreIndex;
        public int nKillPID;
        public int nDoorID;
        public BatTriType trigType;
    }
}
