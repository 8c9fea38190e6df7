namespace GameModel
{
    /// <summary>
    /// The player's season activity pass: which season pass type the player holds. Free until the
    /// server reports a paid pass.
    /// </summary>
    public class SeasonActivityModel : ModelData
    {
        public SeasonType curType = SeasonType.Free;

        public override void Clear()
        {
            curType = SeasonType.Free;
        }
    }
}
