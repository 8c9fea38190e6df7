namespace GameModel
{
    /// <summary>
    /// How many times the player paid for one pay item, as the server counts it.
    /// </summary>
    public class PayInfoFromServer
    {
        public int payID;
        public int payTimes;
    }
}
