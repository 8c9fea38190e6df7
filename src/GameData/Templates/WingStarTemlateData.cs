/*
 * Holds nUpEnergy and the DoubleIntClass energy cost, consumeEnergy.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class WingStarTemlateData
    {
        public int nUpEnergy;
        public DoubleIntClass consumeEnergy;
    }
}
