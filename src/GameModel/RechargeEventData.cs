using System.Collections.Generic;
using protocol;

namespace GameModel
{
    /// <summary>
    /// Recharge (VIP pay) activities: their config and the player's progress, the total consumed in
    /// the time-limited consume activity, and whether the month card tab still waits for its
    /// first click.
    /// </summary>
    public class RechargeEventData : ModelData
    {
        public List<VipPayActivityConfig> m_listConfig = new List<VipPayActivityConfig>();
        public List<VipPayActivityInfo> m_listInfo = new List<VipPayActivityInfo>();
        public int curTimeLimitTotalConsume = 0;
        public bool bFirstClickMonthCard = true;

        public void UpdateData(List<VipPayActivityConfig> configData, List<VipPayActivityInfo> payData)
        {
            m_listConfig.Clear();
            if (configData != null)
                m_listConfig.AddRange(configData);
            m_listInfo.Clear();
            if (payData != null)
                m_listInfo.AddRange(payData);
        }

        public override void Clear()
        {
            m_listConfig.Clear();
            m_listInfo.Clear();
            curTimeLimitTotalConsume = 0;
            bFirstClickMonthCard = true;
        }
    }
}
