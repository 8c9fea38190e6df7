namespace GameModel
{
    /// <summary>
    /// 英雄状态
    /// </summary>
    public enum eHeroFarmHeroState
    {
        /// <summary>
        /// None is 0, the default for an unset hero. Ready is 1 and Work is 2.
        /// </summary>
        None,
        Ready,
        Work,
    }
}
