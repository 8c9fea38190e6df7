/*
 * Base audio resource holding an asset id string; AudioRandom derives from it.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class AudioResBase
    {
        public string strAssetID;
    }
}
