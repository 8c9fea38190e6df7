/*
 * One season direct-buy offer built from server data: id, level gain, buy type, and reward lists
 * parsed by ItemDataClass.ParseReward.
 */
using GameData;
using System.Collections.Generic;
using System;

namespace GameModel
{
    /// <summary>
    /// 直购信息
    /// </summary>
    public class SeasonActivityDirectBuyInfo
    {
        public int directId;
        public int levelUp;
        public List<ItemDataClass> showRewards = new List<ItemDataClass>();
        public List<ItemDataClass> gainRewards = new List<ItemDataClass>();
        public SeasonDirectBuyType type;

        public SeasonActivityDirectBuyInfo(protocol.SeasonTreasureDirectBuy serverData)
        {
            directId = serverData.direct_buy_id;
            levelUp = serverData.level_up;
            type = (SeasonDirectBuyType)serverData.buy_type;
            // A null or empty reward string skips parsing, so the list stays the empty one from
            // its initializer rather than null.
            if (!String.IsNullOrEmpty(serverData.reward_show))
            {
                showRewards = ItemDataClass.ParseReward(serverData.reward_show);
            }
            if (!String.IsNullOrEmpty(serverData.reward_gain))
            {
                gainRewards = ItemDataClass.ParseReward(serverData.reward_gain);
            }
        }

    }
}
