namespace GameModel
{
    /// <summary>
    /// Open-server fund: the player's fund state from the server and whether the fund has been
    /// bought (pushed once the direct buy went through).
    /// </summary>
    public class OpenServerFundData : ModelData
    {
        public protocol.OpenServerFundInfo m_fundInfo = null;
        public bool m_bFundBought = false;

        public void UpdateData(protocol.OpenServerFundInfo data)
        {
            m_fundInfo = data;
        }

        public void OpenServerFundPaySuccess(protocol.S2COpenServerFundDirectBuyNtf ntf)
        {
            m_bFundBought = true;
        }

        public override void Clear()
        {
            m_fundInfo = null;
            m_bFundBought = false;
        }
    }
}
