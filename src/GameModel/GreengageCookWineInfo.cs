using System.Collections.Generic;
using GameData;

namespace GameModel
{
    /// <summary>
    /// A time reward (greengage cook wine) entry of the time reward table: when it runs, the VIP
    /// level or VIP card it needs, its rewards and what replacing it costs.
    /// </summary>
    public class GreengageCookWineInfo
    {
        public int ID;
        public string startTime;
        public string endTime;
        public List<DoubleIntClass> rewardList;
        public int vipLevel;
        public bool IsVipCard;
        public string strConsume;
        public int nConsumId;
        public int nConsumCount;
    }
}
