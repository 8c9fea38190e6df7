/*
 * Holds copy, group and stage template ids, a stage index, a name and a borthPoint position.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class sPVMParamInfo
    {
        public int nCopyTempID;
        public int nGroupTempID;
        public int nStageTempID;
        public string strName;
        public LVector3 borthPoint;
        public int nStageIndex;
    }
}
