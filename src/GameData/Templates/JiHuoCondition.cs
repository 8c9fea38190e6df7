/*
 * Holds a JiHuoConditionType with two integer parameters, paramOne and paramTwo.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class JiHuoCondition
    {
        public int paramOne;
        public int paramTwo;
        public JiHuoConditionType type;
    }
}
