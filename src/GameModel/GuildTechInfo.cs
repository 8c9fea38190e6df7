using GameData;

namespace GameModel
{
    /// <summary>
    /// A guild technology and its level.
    /// </summary>
    public class GuildTechInfo
    {
        public EnGuildTechType nType;
        public int nLevel;
    }
}
