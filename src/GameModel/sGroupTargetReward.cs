namespace GameModel
{
    /// <summary>
    /// A chest reward of a PvE chapter (PvmModel.IsChestRewards).
    /// </summary>
    public struct sGroupTargetReward
    {
    }
}
