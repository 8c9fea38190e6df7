namespace GameModel
{
    /// <summary>
    /// A discount gift offered to the player, copied from the server's gift info.
    /// </summary>
    public class DiscountGiftSpecInfo
    {
        public int giftid;
        public int type;
        public int refresh;
        public int rewardState;
        public int usetimes;
        public long endTime;
        public int directId;
        public int sortid;
        public string name;
    }
}
