using GameData;

namespace GameModel
{
    /// <summary>
    /// Base of the gate (copy) items in the bag: builds a UICopyItem from the server's gate item.
    /// </summary>
    public class CopyItemData : ItemData
    {
        /// <summary>
        /// Creates the bag entry for a gate item; bTryout marks a trial copy of the item.
        /// </summary>
        public static void AddData(protocol.GateItemInfo info, ref UICopyItem data, bool bTryout)
        {
            UICopyItem item = new UICopyItem();
            item.guid = info.item_guid;
            item.m_nItemID = info.item_id;
            item.m_bTryout = bTryout;
            item.UpdateData(info);
            item.UpdateItemData();
            data = item;
        }
    }
}
