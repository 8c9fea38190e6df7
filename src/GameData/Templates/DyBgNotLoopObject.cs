/*
 * Settings of one non-looping background object: mesh, move direction, speed, delay, end position,
 * common resources and an inversion flag.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class DyBgNotLoopObject
    {
        public bool bIsInver;
        public float fDelayTime;
        public float fMoveEndPos;
        public float fSpeed;
        public List<string> listCommonRes;
        public string strMesh;
        public string strMoveDir;
    }
}
