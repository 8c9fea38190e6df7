namespace GameModel
{
    /// <summary>
    /// A product of the app store as the channel lists it (text, price and currency as shown).
    /// </summary>
    public class ProductInfo
    {
        public string _localizedDescription;
        public string _localizedTitle;
        public string _price;
        public string _productIdentifier;
        public string _currencyCode;
        public string _currencySymbol;
    }
}
