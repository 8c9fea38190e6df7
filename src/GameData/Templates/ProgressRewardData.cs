/*
 * Holds the integer progress value, nProgress, of one reward entry.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class ProgressRewardData
    {
        public int nProgress;
    }
}
