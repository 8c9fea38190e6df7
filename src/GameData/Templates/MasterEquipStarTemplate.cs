/*
 * Holds a base and a percent attribute table for each of six slots, twelve int-to-int dictionaries
 * in all.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class MasterEquipStarTemplate
    {
        /// <summary>
        /// None of the twelve dictionaries has an initializer, so each one stays null until it is
        /// assigned.
        /// </summary>
        public Dictionary<int, int> Slot1BaseAttrDic;
        public Dictionary<int, int> Slot1PercentAttrDic;
        public Dictionary<int, int> Slot2BaseAttrDic;
        public Dictionary<int, int> Slot2PercentAttrDic;
        public Dictionary<int, int> Slot3BaseAttrDic;
        public Dictionary<int, int> Slot3PercentAttrDic;
        public Dictionary<int, int> Slot4BaseAttrDic;
        public Dictionary<int, int> Slot4PercentAttrDic;
        public Dictionary<int, int> Slot5BaseAttrDic;
        public Dictionary<int, int> Slot5PercentAttrDic;
        public Dictionary<int, int> Slot6BaseAttrDic;
        public Dictionary<int, int> Slot6PercentAttrDic;
    }
}
