/*
 * A rune item built from a server ItemInfo. AddData creates a new instance with guid, template id,
 * count and end timestamp, then lets UpdateItemData fill in the rest; UpdateData later refreshes
 * only the count. Neither method sets m_Template.
 */
using GameData;
using protocol;

namespace GameModel
{
    public class RuneData : ItemData
    {
        //符文模板
        public RuneTemplate m_Template;

        #region 数据获取

        public void UpdateData(ItemInfo arg)
        {
            count = arg.count;
        }

        public static void AddData(ItemInfo info, out RuneData data)
        {
            data = null;
            var tplManager = DataLayer.Instance.equipTplData;
            var item = new RuneData();
            item.guid = info.item_guid;
            item.m_nItemID = info.template_id;
            item.count = info.count;
            item.m_endTimeStamp = info.end_timestamp;
            item.UpdateItemData();
            data = item;
        }

        #endregion
    }
}
