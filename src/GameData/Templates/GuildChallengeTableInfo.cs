/*
 * Holds a guild challenge's unlock flag, required guild level, unlock consume and challenge times.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class GuildChallengeTableInfo
    {
        public bool isNeedUnlock;
        public int needGuildLevel;
        public int unlockConsume;
        public int challengeTimes;
    }
}
