using System.Collections.Generic;

namespace GameData
{
    public partial class StageBatchParam
    {
        /// <summary>Trigger gap in logic units (x: from, y: to); read through LSDataHelper.LSVector22U3DVector.</summary>
        public LSVector vecGap;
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
