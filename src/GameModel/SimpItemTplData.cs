/*
 * Keeps a small copy of one row of the item table. UpdateSimpTplData uses nItemID to look up that
 * row and copy its fields in. Serialize and Deserialize write and read the same six fields in a
 * fixed order after the base class data, so the two methods must change together.
 */
using System.IO;
using GameData;
using Tableload;

namespace GameModel
{
    /// <summary>
    /// 简易的物品表数据类
    /// 内部仅带了部分物品表数据
    /// </summary>
    public class SimpItemTplData : BaseItem
    {
        public int nItemID;
        public int nType;
        public int nQuality;
        public string strItemName;
        public string strIcon;
        public string strAtlas;

        // 设置物品表数据
        public virtual void UpdateSimpTplData()
        {
            StrucCTblItem TItemData = tablemgr.Instance.g_oTblItem.Get(nItemID);
            // If no row exists for the ID, every field keeps its current value.
            if ((object)TItemData == null)
                return;

            nItemID = TItemData.m_nItemID;
            nType = TItemData.m_nType;
            nQuality = TItemData.m_nQuality;
            strItemName = TItemData.m_strName;
            strIcon = TItemData.m_strIcon;
            strAtlas = TItemData.m_strAtlas;
        }

        public override void Serialize(BinaryWriter bw)
        {
            base.Serialize(bw);
            bw.Write(nItemID);
            bw.Write(nType);
            bw.Write(nQuality);
            // Strings go through DataUtil, not bw.Write, so Deserialize must read them back with
            // DataUtil.ReadString.
            DataUtil.Write(bw, strItemName);
            DataUtil.Write(bw, strIcon);
            DataUtil.Write(bw, strAtlas);
        }
        public override void Deserialize(BinaryReader br)
        {
            base.Deserialize(br);
            nItemID = br.ReadInt32();
            nType = br.ReadInt32();
            nQuality = br.ReadInt32();
            strItemName = DataUtil.ReadString(br);
            strIcon = DataUtil.ReadString(br);
            strAtlas = DataUtil.ReadString(br);
        }
    }
}
