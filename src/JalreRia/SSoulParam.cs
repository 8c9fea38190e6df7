using UnityEngine;
using libLockstep;

namespace JalreRia
{
    /// <summary>
    /// Holds a position, target entity, soul id and energy to add.
    /// </summary>
    public class SSoulParam
    {
        public Vector3 vecPos;
        public EntityBase target;
        public int nSoulID;
        public int nAddEnergy;
    }
}
