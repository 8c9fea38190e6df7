namespace GameModel
{
    /// <summary>
    /// An arena ranking entry, sorted by rank.
    /// </summary>
    public class RankData
    {
        public int rank;
    }
}
