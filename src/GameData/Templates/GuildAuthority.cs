/*
 * Holds a single long, nDelateTime, for one guild authority row.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class GuildAuthority
    {
        public long nDelateTime;
    }
}
