namespace GameModel
{
    /// <summary>
    /// Welcome (newbie) recharge activity: the player's state from the server.
    /// </summary>
    public class RechargeNewbieData : ModelData
    {
        public protocol.C2SWelcomePlayerActivityInfoResponse m_info = null;

        public void UpdateData(protocol.C2SWelcomePlayerActivityInfoResponse data)
        {
            m_info = data;
        }

        public override void Clear()
        {
            m_info = null;
        }
    }
}
