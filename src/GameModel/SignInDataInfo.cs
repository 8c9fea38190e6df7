using System.Collections.Generic;
using GameData;

namespace GameModel
{
    /// <summary>
    /// One day of the sign-in calendar: its reward, whether VIPs get it double, and the total
    /// (accumulated sign-in) rewards of that day.
    /// </summary>
    public class SignInDataInfo
    {
        public int m_nDayId;
        public int m_rewardID;
        public int m_rewardNumber;
        public byte m_bDoubleVip;
        public List<TotalReward> m_totalReward = new List<TotalReward>();
    }
}
