/*
 * Describes one master equipment: id, position, quality, max and down levels, a NewEquipID,
 * display texts and icon, and base, qhAttr and consume material tables, all three starting empty.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class MasterEquipTemplate
    {
        public int EquipPos;
        public int ID;
        public int MaxLevel;
        public int NewEquipID;
        public int Quality;
        public string Atals;
        public string Desc;
        public int DownLevel;
        public string Icon;
        public string Name;
        public Dictionary<int, int> baseAttr = new Dictionary<int, int>();
        public Dictionary<int, int> consumeMataril = new Dictionary<int, int>();
        public Dictionary<int, int> qhAttr = new Dictionary<int, int>();
    }
}
