/*
 * Extends EntityTplData with a jump scale and an LVector3 offset position.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class JumpPointTplData : EntityTplData
    {
        public float fJumpScale;
        public LVector3 vecOffsetPos;
    }
}
