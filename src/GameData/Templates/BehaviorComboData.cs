/*
 * A combo as an ordered list of ids, starting empty, with a Probability.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class BehaviorComboData
    {
        public List<int> comboList = new List<int>();
        public float Probability;
    }
}
