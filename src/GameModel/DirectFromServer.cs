namespace GameModel
{
    /// <summary>
    /// How many times the player bought one direct-buy item, as the server counts it.
    /// </summary>
    public class DirectFromServer
    {
        public int directID;
        public int payID;
        public int payTimes;
    }
}
