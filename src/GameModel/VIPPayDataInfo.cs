namespace GameModel
{
    /// <summary>
    /// One pay item (diamond pack): price, diamonds granted and the store product, from the pay
    /// table or from the zone pay list of the server.
    /// </summary>
    public class VIPPayDataInfo
    {
        public int m_nPayID;
        public int m_nType;
        public int m_nPrice;
        public int m_nDiamond;
        public int m_nFirstExtraDiamond;
        public int m_nExtraDiamond;
        public string m_hwCurrency;
        public string m_nStrChannelProductName;
        public string currencyCode;
        public string currencySymbol;
        public eVipPayDataType dataType;

        public VIPPayDataInfo()
        {
        }

        /// <summary>
        /// A pay item of the zone pay list.
        /// </summary>
        public VIPPayDataInfo(protocol.ZoneVipPay info)
        {
            dataType = eVipPayDataType.ZoneVipPay;
            m_nPayID = info.pay_id;
            m_nPrice = info.price;
            m_nDiamond = info.diamond;
            m_nExtraDiamond = info.extra_diamond;
            m_nStrChannelProductName = info.product_name;
            currencyCode = info.currency_code;
            currencySymbol = info.currency_symbol;
        }
    }
}
