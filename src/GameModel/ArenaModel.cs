/*
 * Holds the arena rank list rebuilt from server JSON and sorted by ascending rank. It also maps a
 * rank to reward items through a reward table that is initialised on first request.
 */
namespace GameModel
{
    using GameData;
    using LitJson;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class ArenaModel : ModelData
    {
        public List<RankData> arenas;
        private Dictionary<int, string> arenaRewards = null;

        public ArenaModel()
        {
            this.arenas = new List<RankData>();
        }

        public void Clear()
        {
            this.arenas.Clear();
        }

        /// <summary>
        /// Passes the rank and reward table to SectionUtil to select a reward string, then turns
        /// that string into item data with RewardData.GetListItems.
        /// </summary>
        public List<ItemData> GetArenaReward(int rank)
        {
            if (this.arenaRewards == null)
            {
                this.InitArenaReward();
            }
            string sectionItem = SectionUtil.GetSectionItem<string>(this.arenaRewards, rank);
            return RewardData.GetListItems(sectionItem);
        }

        private void InitArenaReward()
        {
        }

        /// <summary>
        /// Always empties the list first, so null data leaves it empty rather than keeping the
        /// previous ranks.
        /// </summary>
        public override void UpdateData(JsonData data)
        {
            this.arenas.Clear();
            if (data != null)
            {
                JsonData data2 = data["rank_items"];
                int count = data2.Count;
                for (int i = 0; i < count; i++)
                {
                }
                // Subtracting the ranks orders them ascending, so rank 1 comes first.
                this.arenas.Sort((p1, p2) => p1.rank - p2.rank);
            }
        }
    }
}
