/*
 * Settings of one looping background object: mesh, move direction, speed, delay, maximum move
 * distance, end position, unit height values, common resources, and flags for inversion and hiding
 * at move end.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class DyBgLoopObject
    {
        public bool bIsInver;
        public bool bIsMoveEndHide;
        public float fDelayTime;
        public float fMaxMoveDis;
        public float fMoveEndPos;
        public float fSpeed;
        public float fUnitHeight;
        public float fUnitHeightTimes;
        public List<string> listCommonRes;
        public string strMesh;
        public string strMoveDir;
    }
}
