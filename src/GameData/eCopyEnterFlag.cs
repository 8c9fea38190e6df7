/*
 * Copy enter flags numbered by declared order, SECRET_SEA being 0.
 */
namespace GameData
{
    public enum eCopyEnterFlag
    {
        SECRET_SEA = 0,
        ARENA,
        /// <summary>
        /// NONE is 2; a default-initialized flag is SECRET_SEA.
        /// </summary>
        NONE,
        ChallengeCopy,
        PVP_MULTIPLAY,
        ThreeVThree,
        THREE_V_THREE_WELFARE,
        Guild,
        MultBarrierCopy,
        SPORTS_LOTTERY,
        HEROESWAR,
        GuildBattle,
        /// <summary>
        /// Distinct from Null, which is 20.
        /// </summary>
        NULL,
        HeroesWar,
        MainLine,
        JJC,
        Trial,
        CandidateMatch,
        FriendTeam,
        Match,
        Null,
    }
}
