/*
 * Pairs the equipment used in one recast with the items it rewarded; both lists start empty.
 */
using GameData;
using System.Collections.Generic;

namespace GameModel
{
    public class RecastStruct
    {
        public List<GameData.EquipData> m_recast = new List<GameData.EquipData>();
        public List<GameData.ItemData> m_reward = new List<GameData.ItemData>();
    }
}
