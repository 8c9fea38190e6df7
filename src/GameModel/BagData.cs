using System.Collections.Generic;
using protocol;

namespace GameModel
{
    /// <summary>
    /// Second store of the bag, kept from the raw server items: every item by guid and the fight
    /// soul items by guid, with counts by item id. Updated beside BagModelData so both stay in step.
    /// </summary>
    public class BagData : ModelData
    {
        private Dictionary<ulong, Item> m_dictItem = new Dictionary<ulong, Item>();
        private Dictionary<ulong, Item> m_dictFightSoul = new Dictionary<ulong, Item>();

        /// <summary>
        /// Each change carries the item's new state; a count of 0 or less removes it.
        /// </summary>
        public void UpdateItemData(List<ItemChange> list)
        {
            if (list == null)
                return;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].item != null)
                    Apply(m_dictItem, list[i].item);
            }
        }

        public void UpdateFightSoulData(List<Item> soullist)
        {
            if (soullist == null)
                return;
            for (int i = 0; i < soullist.Count; i++)
            {
                Apply(m_dictFightSoul, soullist[i]);
            }
        }

        public long getItemCount(int itemID)
        {
            long count = 0;
            foreach (Item item in m_dictItem.Values)
            {
                if (item.item_id == itemID)
                    count += item.count;
            }
            return count;
        }

        private void Apply(Dictionary<ulong, Item> dict, Item item)
        {
            if (item.count <= 0)
                dict.Remove(item.guid);
            else
                dict[item.guid] = item;
        }

        public override void Clear()
        {
            m_dictItem.Clear();
            m_dictFightSoul.Clear();
        }
    }
}
