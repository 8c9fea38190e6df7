namespace GameModel
{
    /// <summary>
    /// An item and how many.
    /// </summary>
    public class ItemCommon
    {
        public int itemID;
        public int itemNumber;
    }
}
