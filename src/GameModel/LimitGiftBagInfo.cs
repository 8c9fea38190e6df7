namespace GameModel
{
    /// <summary>
    /// A time-limited gift bag offered to the player, copied from the server's gift info.
    /// </summary>
    public class LimitGiftBagInfo
    {
        public int giftID;
        public int type;
        public int refresh;
        public int rewardState;
        public int buyTimes;
        public int useTimes;
        public long endTime;
        public int directId;
        public int sortId;
        public string name;
    }
}
