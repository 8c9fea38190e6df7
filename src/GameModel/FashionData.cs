using GameData;

namespace GameModel
{
    /// <summary>
    /// A fashion (costume) in the bag, owned for good or until its end time.
    /// </summary>
    public class FashionData : ItemData
    {
        public bool bForever = false;

        public static void AddData(protocol.FashionInfo info, out FashionData data)
        {
            FashionData fashion = new FashionData();
            fashion.m_nItemID = info.template_id;
            fashion.UpdateData(info);
            fashion.UpdateItemData();
            data = fashion;
        }

        public void UpdateData(protocol.FashionInfo info)
        {
            guid = info.item_guid;
            count = info.count;
            bForever = info.is_forever;
            m_endTimeStamp = info.end_timestamp;
        }

        public bool IsHas()
        {
            return count > 0;
        }
    }
}
