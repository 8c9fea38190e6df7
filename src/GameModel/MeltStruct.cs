/*
 * Pairs the equipment given up in one melt with the items it rewarded; both lists start empty.
 */
using GameData;
using System.Collections.Generic;

namespace GameModel
{
    public class MeltStruct
    {
        public List<GameData.EquipData> m_melts = new List<GameData.EquipData>();
        public List<GameData.ItemData> m_reward = new List<GameData.ItemData>();
    }
}
