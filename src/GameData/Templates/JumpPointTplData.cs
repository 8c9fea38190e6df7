using System.Collections.Generic;

namespace GameData
{
    public partial class JumpPointTplData : EntityTplData
    {
        public UnityEngine.Vector3 fJumpScale;
        public LVector3 vecOffsetPos;
    }
}
