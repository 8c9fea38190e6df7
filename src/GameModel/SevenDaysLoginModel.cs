namespace GameModel
{
    /// <summary>
    /// Seven-days login reward: the login days and rewards taken, from the day reward notice.
    /// </summary>
    public class SevenDaysLoginModel : ModelData
    {
        public protocol.DaysInfo m_daysInfo = null;

        public void UpdateRewardData(protocol.DaysInfo data)
        {
            m_daysInfo = data;
        }

        public override void Clear()
        {
            m_daysInfo = null;
        }
    }
}
