namespace GameModel
{
    /// <summary>
    ///宝箱类型
    /// </summary>
    public enum eSeasonActivityTreasureType
    {
        None,
        Normal,
        Gift,
    }

    public enum eSeasonActivityRewardInfoType //整个赛季充值状态
    {
        Free, //普通
        Recharge, //充值
        All, //全部

    }

    public enum eSeasonActivityRwdPreviewType //预览标签状态
    {
        None,
        First, //一阶段预览   
        Second, //二级段预览
        /// <summary>
        /// All is fixed at 100 instead of following Second at 2, so new stages can take 3 onward
        /// without moving it.
        /// </summary>
        All = 100, //full
    }
}
