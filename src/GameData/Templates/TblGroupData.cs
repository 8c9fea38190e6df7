/*
 * One group: its id, a copy id array that starts null, and reward and elitrewards item lists that
 * start empty.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class TblGroupData
    {
        public int groupId;
        public int[] copyIds;
        public List<ItemData> elitrewards = new List<ItemData>();
        public List<ItemData> rewards = new List<ItemData>();
    }
}
