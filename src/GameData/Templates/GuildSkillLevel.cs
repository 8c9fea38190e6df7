/*
 * Holds a guild skill level's name, required guild level and gold.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class GuildSkillLevel
    {
        public int nGuildLevel;
        public int nNeedGold;
        public string strName;
    }
}
