/*
 * Holds attributes as an int-to-int dictionary that starts empty.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class UpgradeExpertData
    {
        public Dictionary<int, int> attrDict = new Dictionary<int, int>();
    }
}
