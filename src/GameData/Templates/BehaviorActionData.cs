/*
 * Pairs a skill id with its float Probability weight.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class BehaviorActionData
    {
        public float Probability;
        public int skillid;
    }
}
