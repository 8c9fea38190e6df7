namespace GameModel
{
    /// <summary>
    /// The player's daily consumption (spend) activity state from the server.
    /// </summary>
    public class DailyCostInfoModel : ModelData
    {
        public protocol.C2SDailyCostInfoResponse m_costInfo = null;

        public void UpdateDataByServer(protocol.C2SDailyCostInfoResponse data)
        {
            m_costInfo = data;
        }

        public override void Clear()
        {
            m_costInfo = null;
        }
    }
}
