using System.Collections.Generic;

namespace GameModel
{
    /// <summary>
    /// A store's goods as the server lists them.
    /// </summary>
    public class Store_Info
    {
        public int store_id;
        public List<Store_Item> store_item_list = new List<Store_Item>();

        public static void AddData(protocol.StoreInfo data, out Store_Info info)
        {
            info = new Store_Info();
            info.UpdateData(data);
        }

        /// <summary>
        /// Replaces the goods with the server's list.
        /// </summary>
        public void UpdateData(protocol.StoreInfo data)
        {
            store_id = data.store_id;
            store_item_list.Clear();
            if (data.store_item_list == null)
                return;
            for (int i = 0; i < data.store_item_list.Count; i++)
            {
                Store_Item item = new Store_Item();
                item.info = data.store_item_list[i];
                store_item_list.Add(item);
            }
        }
    }

    /// <summary>
    /// One good of a store.
    /// </summary>
    public class Store_Item
    {
        public protocol.StoreItem info;

        /// <summary>
        /// The tab (filter) of the store the good is listed under.
        /// </summary>
        public int GetFilterID()
        {
            return info.filter_id;
        }
    }
}
