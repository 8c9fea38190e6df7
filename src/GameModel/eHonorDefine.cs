namespace GameModel
{
    /// <summary>
    /// 玩家称号类型
    /// </summary>
    public enum eHonorType
    {
        /// <summary>
        /// All is 0 and stands for every category. The real categories are 1 to 4.
        /// </summary>
        All, // 所有
        GrowUp, // 成长
        Copy, // 副本
        Sports, // 竞技
        SocialContact, // 社交
    }

    /// <summary>
    /// 称号限制类型
    /// </summary>
    public enum eHonorRestType
    {
        Forever, // 永久
        Day, // 每日
        Month, // 每月 
        /// <summary>
        /// Quarter resets per season, as its own label says.
        /// </summary>
        Quarter, // 赛季

    }

    public enum eHonorEffectType
    {
        None, // 无
        Silver, // 银
        Gold, // 金
    }

    public enum eHonorState
    {
        Unactivated, // 未激活
        CanActivated, // 可以激活
        Activated, // 已经激活
    }
}
