/*
 * Pairs an int key with a double nValue.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class IntDoubleClass
    {
        public int nKey;
        public double nValue;
    }
}
