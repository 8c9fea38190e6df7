using System;
using System.Collections.Generic;
using System.IO;
using Tableload;

namespace GameData
{
    /// <summary>
    /// An item: its template id and count, with the display data read from the Item table.
    /// Reward strings list items as "itemId;count", separated by '|'. An item is a message pipe, so
    /// gear can tell its owner when its attributes change.
    /// </summary>
    public class ItemData : IMsgPipe, IComparable, ICloneable
    {
        public const char ItemSeparator = '|';
        public const char CountSeparator = ';';

        public long guid;
        public int m_nItemID;
        public long count;
        public int m_nCopyItemID;
        public int m_nNeedCount;
        public int m_nType;
        public int m_nQuality;
        public string m_strName;
        public string m_strIcon;
        public string atlas;
        public string m_strItemDesc;
        public bool m_bisRemind;
        public int nActiveBuddy;
        public long m_endTimeStamp;
        public int starNum;

        /// <summary>
        /// Fills name, icon, quality, type and description from the Item table.
        /// </summary>
        public virtual void UpdateItemData(bool isPvp = false)
        {
            StrucCTblItem row = tablemgr.Instance.g_oTblItem.Get(m_nItemID);
            if (row == null)
            {
                return;
            }
            m_strName = row.m_strName;
            m_strIcon = row.m_strIcon;
            atlas = row.m_strAtlas;
            m_nQuality = row.m_nQuality;
            m_nType = row.m_nType;
            m_strItemDesc = row.m_strDescription;
        }

        /// <summary>
        /// Higher quality first, then lower item id.
        /// </summary>
        public virtual int CompareTo(object data)
        {
            ItemData other = data as ItemData;
            if (other == null)
            {
                return -1;
            }
            if (m_nQuality != other.m_nQuality)
            {
                return other.m_nQuality.CompareTo(m_nQuality);
            }
            return m_nItemID.CompareTo(other.m_nItemID);
        }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// The attribute table (names and ratios of attribute ids).
        /// </summary>
        protected AttrExchangeData attrData
        {
            get { return DataLayer.Instance.attrExchangeData; }
        }

        /// <summary>
        /// Attribute name to value text, for item tips. Plain items have none.
        /// </summary>
        public virtual Dictionary<string, string> GetAttrDesc()
        {
            return new Dictionary<string, string>();
        }

        public static ItemData GetItemData(ItemDataClass data)
        {
            if (data == null)
            {
                return null;
            }
            ItemData item = new ItemData();
            item.m_nItemID = data.nItemID;
            item.count = data.nCount;
            item.UpdateItemData();
            return item;
        }

        public static List<ItemData> GetItemDatas(List<ItemDataClass> datas)
        {
            List<ItemData> items = new List<ItemData>();
            if (datas == null)
            {
                return items;
            }
            for (int i = 0; i < datas.Count; i++)
            {
                ItemData item = GetItemData(datas[i]);
                if (item != null)
                {
                    items.Add(item);
                }
            }
            return items;
        }

        /// <summary>
        /// Items of a reward string ("itemId;count|itemId;count").
        /// </summary>
        public static List<ItemData> UnpackItemDatas(string strItems)
        {
            List<ItemData> items = new List<ItemData>();
            if (string.IsNullOrEmpty(strItems))
            {
                return items;
            }
            string[] parts = strItems.Split(ItemSeparator);
            for (int i = 0; i < parts.Length; i++)
            {
                ItemData item = UnpackItemData(parts[i]);
                if (item != null)
                {
                    items.Add(item);
                }
            }
            return items;
        }

        /// <summary>
        /// One "itemId;count" entry; null when it is not one.
        /// </summary>
        public static ItemData UnpackItemData(string strItem)
        {
            if (string.IsNullOrEmpty(strItem))
            {
                return null;
            }
            string[] values = strItem.Split(CountSeparator);
            int nID;
            if (!int.TryParse(values[0].Trim(), out nID))
            {
                return null;
            }
            ItemData item = new ItemData();
            item.m_nItemID = nID;
            long lCount = 1;
            if (values.Length > 1)
            {
                long.TryParse(values[1].Trim(), out lCount);
            }
            item.count = lCount;
            item.UpdateItemData();
            return item;
        }
    }

    /// <summary>
    /// An item id and count from a server reward, before display data is attached.
    /// </summary>
    public class ItemDataClass
    {
        public int nItemID;
        public int nCount;
        public bool bSpecial;

        public void SetSpecial(bool special)
        {
            bSpecial = special;
        }

        public static List<ItemDataClass> ParseReward(string strReward)
        {
            List<ItemDataClass> list = new List<ItemDataClass>();
            foreach (ItemDataStruct one in ItemDataStruct.ParseReward(strReward))
            {
                ItemDataClass data = new ItemDataClass();
                data.nItemID = one.nItemID;
                data.nCount = one.nCount;
                list.Add(data);
            }
            return list;
        }
    }

    public struct ItemDataStruct
    {
        public int nItemID;
        public int nCount;

        /// <summary>
        /// The first item of a reward string.
        /// </summary>
        public ItemDataStruct(string strReward)
        {
            List<ItemDataStruct> list = ParseReward(strReward);
            nItemID = list.Count > 0 ? list[0].nItemID : 0;
            nCount = list.Count > 0 ? list[0].nCount : 0;
        }

        public static List<ItemDataStruct> ParseReward(string strReward)
        {
            List<ItemDataStruct> list = new List<ItemDataStruct>();
            if (string.IsNullOrEmpty(strReward))
            {
                return list;
            }
            string[] parts = strReward.Split(ItemData.ItemSeparator);
            for (int i = 0; i < parts.Length; i++)
            {
                string[] values = parts[i].Split(ItemData.CountSeparator);
                int nID;
                if (values.Length == 0 || !int.TryParse(values[0].Trim(), out nID))
                {
                    continue;
                }
                ItemDataStruct one = new ItemDataStruct();
                one.nItemID = nID;
                one.nCount = 1;
                if (values.Length > 1)
                {
                    int.TryParse(values[1].Trim(), out one.nCount);
                }
                list.Add(one);
            }
            return list;
        }
    }

    /// <summary>
    /// Base of item templates kept in binary data packs.
    /// </summary>
    public class BaseItem
    {
        public int nID;

        public virtual void Clear()
        {
            nID = 0;
        }

        public virtual void Serialize(BinaryWriter bw)
        {
            bw.Write(nID);
        }

        public virtual void Deserialize(BinaryReader br)
        {
            nID = br.ReadInt32();
        }
    }

    /// <summary>
    /// A piece of equipment by item id.
    /// </summary>
    public class EquipData : ItemData
    {
    }
}
