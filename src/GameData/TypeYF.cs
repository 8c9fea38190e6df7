namespace GameData
{
    /// <summary>
    /// How a jewelry bonus (JewelryYF) is earned: enough pieces of the same quality, of the same
    /// suit, or every piece of a list worn or shelved.
    /// </summary>
    public enum TypeYF
    {
        JewelryYFQuality = 1,
        JewelryYFSuit = 2,
        JewelryYFList = 3,
    }
}
