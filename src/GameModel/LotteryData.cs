namespace GameModel
{
    /// <summary>
    /// One lottery prize as shown: prize string "itemId;count", the item and count parsed from it,
    /// and its icon.
    /// </summary>
    public struct LotteryData
    {
        public int type;
        public string prize;
        public string iconAssets;
        public int num;
        public int nItemID;
    }
}
