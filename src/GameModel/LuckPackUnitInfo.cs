using System.Collections.Generic;
using GameData;

namespace GameModel
{
    /// <summary>
    /// One lucky pack offer: how it is shown, when it ends, and its units (free gifts and direct
    /// buys).
    /// </summary>
    public class LuckPackUnitInfo
    {
        public int luckId;
        public int luckType;
        public string title;
        public string mainViewIcon;
        public string titleImg;
        public string desc;
        public string bg;
        public string sprite;
        public int discount;
        public long endTime;
        public bool needTip;
        public List<luckPackUnit> luckPackUnits = new List<luckPackUnit>();

        /// <summary>
        /// Seconds left until the pack ends (server time); 0 or less once it ended.
        /// </summary>
        public long GetRemainTime()
        {
            return endTime - TimeUtil.TimeStamp;
        }

        /// <summary>
        /// A free unit (one with no direct buy) not taken yet.
        /// </summary>
        public bool hasFree()
        {
            for (int i = 0; i < luckPackUnits.Count; i++)
            {
                if (luckPackUnits[i].directId == 0 && !luckPackUnits[i].bGet)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A direct-buy unit not bought yet.
        /// </summary>
        public bool hasDirect()
        {
            for (int i = 0; i < luckPackUnits.Count; i++)
            {
                if (luckPackUnits[i].directId != 0 && !luckPackUnits[i].bGet)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// One unit of a lucky pack: a free gift or a direct buy, and whether the player has it.
    /// </summary>
    public class luckPackUnit
    {
        public int index;
        public int directId;
        public bool bGet;
        public int buyType;
        public string price;
        public List<ItemData> free_rewards = new List<ItemData>();
    }
}
