/*
 * Keeps the abyss state: a battle-times count in RewardTime and a dictionary of AbyssItem keyed by
 * item id. UpdateAbyssData merges a full-info response into that dictionary, and Clear resets
 * both.
 */
using GameData;
using Protocol;
using System.Collections.Generic;

namespace GameModel
{
    public class AbyssModel : ModelData
    {
        public Dictionary<int, AbyssItem> abyssItemInfoDic = new Dictionary<int, AbyssItem>();

        private int rewardTime = 0;
        public int RewardTime
        {
            get { return rewardTime; }
            set { rewardTime = value; }
        }

        public override bool Initialize()
        {
            return base.Initialize();
        }
        public override void Finalized()
        {
            base.Finalized();
        }

        public override void Clear()
        {
            RewardTime = 0;
            abyssItemInfoDic.Clear();
            base.Clear();
        }

        public void UpdateAbyssData(protocol.C2SAbyssAllInfoResponse rsp)
        {
            // battle_times from the response is stored as RewardTime, replacing any earlier value.
            RewardTime = rsp.info.battle_times;
            foreach (protocol.AbyssItem item in rsp.info.Abyss_list)
            {
                AbyssItem itemInfo = null;
                // An id already known has its existing AbyssItem object updated in place. Ids
                // missing from the response stay in the dictionary until Clear.
                if (abyssItemInfoDic.TryGetValue(item.id, out itemInfo))
                {
                    abyssItemInfoDic[item.id].id = item.id;
                    abyssItemInfoDic[item.id].copyID = item.copy_id;
                    abyssItemInfoDic[item.id].copyLevel = item.copy_level;
                    abyssItemInfoDic[item.id].affixs = item.words;
                }
                else
                {
                    itemInfo = new AbyssItem(item);
                    abyssItemInfoDic.Add(item.id, itemInfo);
                }
            }
        }
    }
}
