namespace GameModel
{
    /// <summary>
    /// Lineup groups (attack / defence) and the challenge copy types.
    /// </summary>
    public enum eGroupType
    {
        ATK,
        DEF,
        ChallengeCopy_CopyType_Treasure,
        ChallengeCopy_CopyType_FariLand,
        ChallengeCopy_CopyType_MysticCanyon,
        ChallengeCopy_CopyType_Struggle,
        ChallengeCopy_CopyType_HeroesWar,
    }
}
