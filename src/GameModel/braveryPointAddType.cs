namespace GameModel
{
    /// <summary>
    /// Values run 0 to 3 in declared order, so inserting a member renumbers every member after it.
    /// </summary>
    public enum braveryPointAddType
    {
        /// <summary>
        /// 不逃跑
        /// </summary>
        NonEscape_Score,

        /// <summary>
        /// 连胜
        /// </summary>
        WinningStreak_Score,

        /// <summary>
        /// 击杀
        /// </summary>
        Kill_Score,

        /// <summary>
        /// 击败比自己评级（牛人等级）强得玩家
        /// </summary>
        DefeatStrong_Score,

    }
    
}
