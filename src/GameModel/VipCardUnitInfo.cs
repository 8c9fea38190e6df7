using System.Collections.Generic;

namespace GameModel
{
    /// <summary>
    /// A VIP card (month card and the like) of the player: its direct buy, how long it lasts and
    /// when it ends, its daily rewards and their display order.
    /// </summary>
    public class VipCardUnitInfo
    {
        public int directId;
        public VipCardType type;
        public int maxDays;
        public long endTime;
        public string name;
        public Dictionary<int, int> dictReward = new Dictionary<int, int>();
        public List<int> rewardSort;
    }
}
