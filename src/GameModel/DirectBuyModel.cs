/*
 * Caches, per direct-buy id, the pay id and the reward list taken from server table items, plus a
 * flag for whether VIP pay is open. UpDataDirectData inserts or overwrites both maps for an id.
 * GetPayID returns 0 for unknown ids and GetDirectItems returns null for them.
 */
using System.Collections.Generic;
using GameData;

namespace GameModel {
    public class DirectBuyModel : ModelData {
        public bool GetOpenPay()
        {
            return this.bOpenVipPay ;
        }
        
        public void OpenPay(bool bOpen)
        {
            this.bOpenVipPay = bOpen;
        }
        
        public void UpDataDirectData(protocol.DirectBuyTableItem item)
        {
            // Inserts a new id or overwrites the pay id of an existing one.
            if (this.dicDirectData.ContainsKey(item.direct_buy_id))
            {
                this.dicDirectData[item.direct_buy_id] = item.pay_id;
            }
            else
            {
                this.dicDirectData.Add(item.direct_buy_id, item.pay_id);
            }

            List<ItemCommon> itemCommons = new List<ItemCommon>(); ;
            for (int i = 0; i < item.reward_list.Count; ++i)
            {
                ItemCommon itemCommon = new ItemCommon();
                itemCommon.itemID = item.reward_list[i].template_id;
                itemCommon.itemNumber = item.reward_list[i].count;
                itemCommons.Add(itemCommon);
            }

            // The indexer replaces any earlier reward list stored for this id.
            this.dicDirectItem[item.direct_buy_id] = itemCommons;
        }

        public int GetPayID(int directBuyID)
        {
            if (this.dicDirectData.ContainsKey(directBuyID))
            {
                return this.dicDirectData[directBuyID];
            }
            return 0;
        }

        public List<ItemData> GetDirectItems(int directBuyID)
        {
            if (this.dicDirectItem.ContainsKey(directBuyID))
            {
                List<ItemData> vItems = new List<ItemData>();
                for (int i = 0; i < this.dicDirectItem[directBuyID].Count; ++i)
                {
                    ItemData item = new ItemData();
                    item.m_nItemID = this.dicDirectItem[directBuyID][i].itemID;
                    item.count = this.dicDirectItem[directBuyID][i].itemNumber;
                    // Each call builds new ItemData objects from the stored template id and count.
                    item.UpdateItemData(false);
                    vItems.Add(item);
                }
                return vItems;
            }
            return null;
        }

        public override void Clear()
        {
            // Only the pay-id map is emptied here; dicDirectItem and bOpenVipPay keep their
            // values.
            this.dicDirectData.Clear();
        }
        
        Dictionary<int, int> dicDirectData = new Dictionary<int, int>();
        Dictionary<int, List<ItemCommon>> dicDirectItem = new Dictionary<int, List<ItemCommon>>();

        bool bOpenVipPay = false;
    }
}
