namespace GameModel
{
    /// <summary>
    /// Limited share activity: its tabs and the player's share state from the server.
    /// </summary>
    public class RechargeLimitShareData : ModelData
    {
        public protocol.C2SLimitShareActivityInfoResponse m_info = null;

        public void UpdateData(protocol.C2SLimitShareActivityInfoResponse data)
        {
            m_info = data;
        }

        public override void Clear()
        {
            m_info = null;
        }
    }
}
