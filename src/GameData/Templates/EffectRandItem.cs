/*
 * Holds one effect's asset id string.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class EffectRandItem
    {
        public string strAssetID;
    }
}
