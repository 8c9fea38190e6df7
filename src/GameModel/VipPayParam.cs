namespace GameModel
{
    /// <summary>
    /// What a purchase request needs: the pay item and direct buy, and the price as shown and as
    /// the store app reports it.
    /// </summary>
    public class VipPayParam
    {
        public VIPPayDataInfo payDataInfo;
        public string directID;
        public int payID;
        public int prize;
        public string curPayPriceInfo;
        public string curPriceFromApp;
        public string curCurrencyCodeFromApp;
    }
}
