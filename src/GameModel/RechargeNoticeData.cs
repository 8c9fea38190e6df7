namespace GameModel
{
    /// <summary>
    /// Notices of activities that open soon, from the server.
    /// </summary>
    public class RechargeNoticeData : ModelData
    {
        public protocol.C2SActivitysPreNoticeResponse m_info = null;

        public void UpdateData(protocol.C2SActivitysPreNoticeResponse data)
        {
            m_info = data;
        }

        public override void Clear()
        {
            m_info = null;
        }
    }
}
