/*
 * Holds the two parry parameters of a BehaviorData: fParryProp and fCounterProp.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class BehaviorParryParam
    {
        public float fCounterProp;
        public float fParryProp;
    }
}
