/*
 * Holds one master equipment item: its template, strengthening level and computed attribute
 * values. UpdateItemData looks up the template by m_nItemID, copies display fields from it, then
 * computes attributes and fight power; fight power is stored in m_DicAttr under the
 * ATTR_FIGHT_POWER key. AddData, Clone and the two target-equipment helpers build a fresh instance
 * by setting the item id and qhLevel first and then calling UpdateItemData, so the level must be
 * set before that call. IsOpen and IsJinjie use the template with the system-open, player and bag
 * models for unlock checks and red dots.
 */
using UnityEngine;
using System.Collections.Generic;
using protocol;
using GameData;


namespace GameModel
{
    /// <summary>
    /// 神装数据
    /// </summary>
    public class MasterEquipData : ItemData
    {
        public MasterEquipTemplate m_Template = null;
        public int qhLevel = 0;//强化等级
     
        private int qhMaxLv = 0;//强化表格最大强化等级 
        /// <summary>
        /// Maps attribute type to computed value, plus the fight power entry; entries are added or
        /// overwritten but never removed.
        /// </summary>
        public Dictionary<int, int> m_DicAttr = new Dictionary<int, int>() ;//属性Type
        public List<MasterStoneData> m_DicStone = new List<MasterStoneData>();
        public MasterStarData m_starData;//星级属性 
        public Dictionary<int, double> m_DicAddStarAllAttr = new Dictionary<int, double>();

        public bool IsLock = false;//在背包界面是否锁定了不能选择
        public void UpdateData(MasterEquipInfo arg)
        {
             // Only the level changes here; m_Template must already have been loaded by
             // UpdateItemData.
             qhLevel = arg.intensify_level;

            CalucateEquipTotalAttr();
            CalucateEquipTotalFight();
        }

       

        //获得强化低级的目标装备
        public MasterEquipData GetQHTargetEquip(int targetLevel )
        {
            // A separate preview object at another strengthening level; this item is not changed.
            MasterEquipData data = new MasterEquipData() ;
            data.m_nItemID = m_nItemID;
            data.qhLevel = targetLevel;
            data.UpdateItemData();
            return data;
        }

        //获得下一品阶的目标装备
        public MasterEquipData GetNextPJTargetEquip()
        {
            MasterEquipData data = new MasterEquipData();
            data.m_nItemID = m_Template.NewEquipID;
            // The next-tier item starts at MaxLevel minus DownLevel, e.g. 40 and 10 give level 30.
            data.qhLevel = m_Template.MaxLevel-m_Template.DownLevel;
            data.UpdateItemData();
            return data;
        }

        //该部位的神装系统是否开放
        public bool IsOpen()
        {
            int sysId = 0;
            // Positions 1 to 6 map to system ids 62 to 67; any other position leaves sysId at 0.
            switch (m_Template.EquipPos)
            {
                case 1:
                    sysId = 62;
                    break;
                case 2:
                    sysId = 63;
                    break;
                case 3:
                    sysId = 64;
                    break;
                case 4:
                    sysId = 65;
                    break;
                case 5:
                    sysId = 66;
                    break;
                case 6:
                    sysId = 67;
                    break;
            }
            return SysOpenModel.IsSystemOpen(sysId);
        }

        //是否可以进阶,,用于红点检查
        public bool IsJinjie()
        {
            // Checks run in order and any failure returns false: the position system (EquipPos
            // plus SOID_EQUIP_WUQI plus 3) and the advance system must be open, qhLevel must be
            // below the player max level and at least the template MaxLevel, every material must
            // be held in the required amount, and qhLevel must not exceed the player's level.
            bool bCanJinjie = false;
            bool berJinjie = false;
            //等级
            if (!SysOpenModel.IsSystemOpen((int)m_Template.EquipPos + (int)SystemOpenID.SOID_EQUIP_WUQI + 3)
                || !SysOpenModel.IsSystemOpen((int)SystemOpenID.SOID_SHENZHUANGJINJIE))
                return false;
            //已经达到玩家最大等级不能进阶了
            if (qhLevel >= miscData.player_Max_Level)
                return false;
            //已经达到神装系统最大不能进阶了，一级几阶
            if (qhLevel >=m_Template.MaxLevel)
            {
                bCanJinjie = true;
            }
            else
            {
                return false;
            }

            //进阶材料
            List<int> lstId = GetMakingIDList();
            // Equipment with no advance materials is never reported as advanceable.
            if (lstId.Count == 0) return false;
            for (int i = 0; i < lstId.Count; i++)
            {
                // A missing bag item counts as 0; e.g. needing 5 of a material while holding 3
                // returns false.
                long itemCount =  bagModel.GetItemDataByItemId(lstId[i]) == null ? 0 : bagModel.GetItemDataByItemId(lstId[i]).count;
                if (itemCount == 0 || itemCount < m_Template.consumeMataril[lstId[i]])
                {
                    return false;
                }
                berJinjie = true;
            }

            //玩家等级
            bool bIsHierarchyMaxLv = qhLevel <= playerData.GetPlayerAttrInt(PlayerAttrID.PLAYER_ATTR_LEVEL);
            if (bCanJinjie && berJinjie && bIsHierarchyMaxLv )
            {
                return true;
            }
            return false;
           
        }

        public List<int> GetMakingIDList()
        {
            // Material ids are the keys of consumeMataril, in its enumeration order.
            List<int> lstId = new List<int>();
            var em = m_Template.consumeMataril.GetEnumerator();
            while(em.MoveNext())
            {
                lstId.Add(em.Current.Key);
            }
            return lstId;
        }
        /// <summary>
        /// 计算装备总的属性 
        /// </summary>
        public void CalucateEquipTotalAttr()
        {
            // m_changedAttr is reused, and the dispatched message carries that same list, so its
            // contents are cleared on the next computation.
            m_changedAttr.Clear();
            foreach (int Type in m_Template.baseAttr.Keys)
            {
                if (Type == (int)AttrID.ATTR_FIGHT_POWER)
                    continue;
                // Values are truncated to int; a result of 0 is skipped, which leaves any earlier
                // entry for that type in m_DicAttr.
                int value = (int)CalucateEquipTotalAttr(Type);
                if(value == 0)
                {
                    continue;
                }
                if (!m_DicAttr.ContainsKey(Type) || m_DicAttr[Type] != value)
                    m_changedAttr.Add(Type);
                m_DicAttr[Type] = value;
            }
            DispatchMsg_Up<object>((int)MessageID.ID_D2M_MASTEREQUIPFILGHTVALUE, m_changedAttr, MsgDispatchDir.Up);
        }

        /// <summary>
        /// 计算战力
        /// </summary>
        void CalucateEquipTotalFight()
        {
            //计算属性战力
            AttrID at;
            double value;
            double pro = 0;
            int fight = 0;
            var em = m_DicAttr.GetEnumerator();
            while (em.MoveNext())
            {
                at = (AttrID)em.Current.Key;
                // Only attribute ids in [ATTR_Base, AttrCount_Exchange) with a positive value and
                // a positive fight ratio count; each adds value times ratio truncated to int, e.g.
                // 105 at ratio 2.5 adds 262.
                if ((int)at < (int)AttrID.ATTR_Base || (int)at >= (int)AttrID.AttrCount_Exchange)
                    continue;
                value = em.Current.Value;
                if (value <= 0)
                    continue;
                pro = attrData.GetEquipFightRatio(at);
                if (pro <= 0)
                    continue;
                fight += (int)((int)value * pro);
            }

            // Written back into the attribute dictionary so GetEquipTotalFight can read it.
            m_DicAttr[(int)AttrID.ATTR_FIGHT_POWER] = fight;
        }

        public int GetEquipTotalFight()
        {
            
            if (m_DicAttr.ContainsKey((int)AttrID.ATTR_FIGHT_POWER))
                return m_DicAttr[(int)AttrID.ATTR_FIGHT_POWER];
            return 0;
        }

        /// <summary>
        ///  计算装备属性
        /// </summary>
        private double CalucateEquipTotalAttr(int propertyId)
        {
            double total = 0;
            double Basevalue = m_Template.baseAttr[propertyId];
            double QHvalue = m_Template.qhAttr[propertyId];
            //强化数据是从1级开始的
            int minlv = 1;
            // The raw value is base plus qhAttr times 0.01 per level above the starting level,
            // e.g. base 100, qhAttr 50, qhLevel 11 and start level 1 give 105, which
            // GetRealValueByAttrID then converts. The starting level comes from the first row for
            // this quality, or 1 when there is none.
            List<Tableload.StrucCTblMasterEquipQuality> quanlitylist = tablemgr.Instance.g_oTblMasterEquipQuality.Get(m_Template.Quality);
            if (quanlitylist != null && quanlitylist.Count > 0)
                minlv = quanlitylist[0].m_nLevel;
            //只考虑了强化加成，星级加成在另外加
            total = attrData.GetRealValueByAttrID(propertyId, Basevalue + QHvalue * 0.01 * (qhLevel- minlv));
            return total;
        }

        public override void UpdateItemData(bool isPvp = false)
        {
            EquipTemplateData tmp = DataLayer.Instance.equipTplData;
            m_Template = tmp.GetMasterEquipTemplateByItemID(m_nItemID);
            // A failed lookup logs and returns, leaving m_Template null and the earlier display
            // fields and attributes unchanged; methods that read m_Template need a successful load
            // first.
            if (m_Template == null)
            {
                LSLog.LogError("not find equip data by itemid:" + m_nItemID);
                return;
            }
            m_strIcon = m_Template.Icon;
            m_strItemDesc = m_Template.Desc;
            m_strName = m_Template.Name;
            atlas = m_Template.Atals;
            m_nQuality = (int)m_Template.Quality;
            m_nType = (int)ItemType.ITEM_TYPE_MASTER_EQUIP;
            //计算装备总的属性
            CalucateEquipTotalAttr();
            CalucateEquipTotalFight();
        }
        /// <summary>
        /// 创建Items
        /// </summary>
        /// <param name="info"></param>
        public static void AddData(MasterEquipInfo info,out MasterEquipData outData)
        {
            // Builds a new item from a server record: template id and strengthening level, then a
            // full UpdateItemData.
            MasterEquipData data = new MasterEquipData();
            data.m_nItemID = info.template_id;
            data.qhLevel = info.intensify_level;
            data.UpdateItemData();
            outData = data;
        }

        public override object Clone()
        {
            // Copies only guid, item id, count and level and recomputes the rest; fields such as
            // IsLock and m_starData keep their defaults in the copy.
            MasterEquipData data = new MasterEquipData();
            data.guid = this.guid;
            data.m_nItemID = m_nItemID;
            data.count = this.count;
            data.qhLevel = this.qhLevel;
            data.UpdateItemData();
            return data;
        }
        /// <summary>
        /// 武将tips 中的计算值
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, string> GetAttrDesc()
        {
            Dictionary<string, string> bac = new  Dictionary<string, string>();
            
            // Keys are display names from attrData, so two attribute ids with the same name keep
            // only the later value.
            var em = m_DicAttr.GetEnumerator();
            while(em.MoveNext())
            {
                if (em.Current.Key == (int)AttrID.ATTR_FIGHT_POWER)
                    continue;
                bac[attrData.GetAttrName(em.Current.Key)] = em.Current.Value.ToString();
            }
            return bac;
        }

        #region model smartly
        private PlayerModel playerData
        {
            // Player, bag and system-open models are cached on first access; attrData and miscData
            // are read from DataLayer each time.
            get
            {
                if (m_dataPlayer != null)
                    return m_dataPlayer;
                else
                    return m_dataPlayer =ModelLayer.Instance.playerModel;
            }
        }
        private BagModelData bagModel
        {
            get
            {
                if (m_dataBagModel != null)
                    return m_dataBagModel;
                else
                    return m_dataBagModel = ModelLayer.Instance.bagModel;
            }
        }
        private AttrExchangeData attrData
        {
            get
            {
                return DataLayer.Instance.attrExchangeData;
            }
        }

        private SystemOpenModel SysOpenModel
        {
            get
            {
                if (m_SysOpenModel != null)
                    return m_SysOpenModel;
                else
                    return m_SysOpenModel = ModelLayer.Instance.systemOpenModel;
            }
        }
        private MiscData miscData
        {
            get
            {
                return DataLayer.Instance.miscData;
            }
        }
        #endregion


        #region
        private PlayerModel m_dataPlayer = null;
        private BagModelData m_dataBagModel = null;
        private SystemOpenModel m_SysOpenModel = null;
        private List<int> m_changedAttr = new List<int>();
        #endregion
    }
}
