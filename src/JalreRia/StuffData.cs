/*
 * A bag item built from a server ItemInfo; UpdateData later refreshes only its count.
 */
using protocol;
using GameData;

namespace JalreRia
{
    /// <summary>
    /// 背包中的道具
    /// </summary>
    public class StuffData: ItemData
    {
        public void UpdateData(ItemInfo arg)
        {
            count = arg.count;
        }

        public int intensify = 0;


        /// <summary>
        /// All fields are copied first so that UpdateItemData runs with the guid, template id, end
        /// time and count already set.
        /// </summary>
        public static void AddData(ItemInfo arg, out StuffData data)
        {
            var stuff = new StuffData();
            {
                stuff.guid = arg.item_guid;
                stuff.m_nItemID = arg.template_id;
                stuff.m_endTimeStamp = arg.end_timestamp;
                stuff.count = arg.count;
            }

            stuff.UpdateItemData();
            data = stuff;
        }
    }
}
