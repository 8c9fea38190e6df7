/*
 * Holds a donation's consumed item, as a PlayerAttrID, and its long count.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class GuildDonate
    {
        public long nConsumeItemCount;
        public PlayerAttrID nConsumeItemId;
    }
}
