/*
 * Holds one jewelry item's refine level, status and extra-attribute activation mask, and turns
 * them into per-attribute totals and a fight value. Instances come from either AddData overload,
 * or are refreshed by UpdateJewelryData. Each path sets nYf, which rebuilds the activation flags,
 * before calling UpdateJewelryAttrAndFight. That method sums base, refine and activated extra
 * attributes into m_DicAttr, then derives a fight value from those sums and writes it back into
 * the same dictionary. IsRefine separately checks the bag against the refine cost row for the
 * current quality and refine level.
 */
using System.Collections.Generic;
using System.Collections;
using GameData;
using System;

namespace GameModel
{
    public class MasterJewelryData:ItemData
    {
        public MasterJewelryTemplate m_Template;                //师徒饰品道具配置
        public int nRefineLevel = 0;                            //师徒饰品精炼等级
        public int nStatus = 0; // 装备状态
        /// <summary>
        /// Keyed by attribute id; after CalucateJewelryTotalFight it also holds the fight total
        /// under eAID_ALLSYSTEM_FIGHT.
        /// </summary>
        public Dictionary<int, double> m_DicAttr = new Dictionary<int, double>(); // 师徒饰品四大属性列表
        public MasterJewelryYFData m_JewelryYFData = null;      //CSV表中饰品的基础属性以及 额外属性
        /// <summary>
        /// Always rebuilt with five entries by the nYf setter; entry i gates jewelryList[i] in the
        /// extra-attribute pass.
        /// </summary>
        public List<bool> bYfActiveList = new List<bool>();     //激活的额外属性列表

        /// <summary>
        /// Number of true entries in bYfActiveList, recomputed on every nYf assignment.
        /// </summary>
        public int nYFActiveCount = 0;                          // 激活的额外属性计数
        int m_nYf = 0;


        /// <summary>
        /// Setting this clears and refills bYfActiveList and nYFActiveCount. Zero gives five false
        /// flags with no conversion. Otherwise BitArray indices 1 through 5 of the converted bytes
        /// are read, and index 0 is skipped.
        /// </summary>
        public int nYf
        { // 格式为 二进制从末尾算起 第一位 表示第一条是否 激活
            get { return m_nYf; }
            set
            {
                m_nYf = value;
                bYfActiveList.Clear();
                nYFActiveCount = 0;
                if (m_nYf == 0)
                {
                    for (int i = 1; i <= 5; i++)
                    {
                        bYfActiveList.Add(false);
                    }
                }
                else
                {
                    // 是否激活 数值从最右算起 
                    BitArray tmpBytes = new BitArray(UseMethod.intToBytes(m_nYf, true));
                    for (int i = 1; i <= 5; i++)
                    {                       
                        bYfActiveList.Add(tmpBytes.Get(i));
                        if (tmpBytes.Get(i)) nYFActiveCount++;
                    }
                }
            }
        }

        //饰品属性缓存
        private List<int> m_changedAttr = new List<int>();

        private PlayerModel m_dataPlayer = null;
        private PlayerModel playerData
        {
            get
            {
                if (m_dataPlayer != null)
                    return m_dataPlayer;
                m_dataPlayer = ModelLayer.Instance.playerModel;
                return m_dataPlayer;
            }
        }

        private BagModelData m_dataBagModel = null;
        /// <summary>
        /// Fetched from ModelLayer on first access and cached, so later reads reuse the same
        /// reference.
        /// </summary>
        private BagModelData bagModel
        {
            get
            {
                if (m_dataBagModel != null)
                    return m_dataBagModel;
                m_dataBagModel = ModelLayer.Instance.bagModel;
                return m_dataBagModel;
            }
        }

        //饰品数据
        private AttrExchangeData attrData
        {
            // Not cached; read from DataLayer on every access.
            get { return DataLayer.Instance.attrExchangeData; }
        }

        /// <summary>
        /// Reads the value stored by CalucateJewelryTotalFight, truncated to int; returns 0 before
        /// any calculation has run.
        /// </summary>
        public int GetJewelryTotalFight()
        {
            if (m_DicAttr.ContainsKey((int)AttrID.eAID_ALLSYSTEM_FIGHT))
                return (int)m_DicAttr[(int)AttrID.eAID_ALLSYSTEM_FIGHT];
            return 0;
        }

        public double GetJewelryTotalAttr(int propertyId)
        {
            if (m_DicAttr.ContainsKey(propertyId))
                return m_DicAttr[propertyId];
            return 0;
        }

        /// <summary>
        /// 判断 饰品精炼消耗 是否足够
        /// </summary>
        /// <returns></returns>
        public bool IsRefine()
        {
            // Checks run in order, and the first shortfall returns false. A missing refine row for
            // this quality and refine level also means false.
            EquipTemplateData equipTplData = DataLayer.Instance.equipTplData;
            //干钱 或 绑定水晶 
            JewelryRefine jewelryRefine = equipTplData.GetJewelryRefine(m_nQuality, nRefineLevel);
            if (jewelryRefine == null) return false;
            //精炼需要的钱币
            if (jewelryRefine.nConsumeCCYValue > 0)
            {
                // A temporary ItemData is built only so the bag can count the currency by id.
                ItemData tmpItem = new ItemData();
                tmpItem.m_nItemID = jewelryRefine.nConsumeCCYID;
                tmpItem.UpdateItemData();

                if (bagModel.GetDyItemNum(tmpItem) < jewelryRefine.nConsumeCCYValue)
                {
                    return false;
                }
            }
            //精炼需要精炼石
            if (jewelryRefine.nConsumJLStone > 0)
            {
                ItemData tmpItem = new ItemData();
                tmpItem.m_nItemID = 10;
                tmpItem.UpdateItemData();
                if (bagModel.GetDyItemNum(tmpItem) < jewelryRefine.nConsumJLStone)
                {
                    return false;
                }
            }
            //精炼需要饰品
            if (jewelryRefine.nConsumJewelry > 0 || jewelryRefine.nConsumItemID > 0)
            {
                //精炼需要配饰本身
                if (jewelryRefine.nConsumJewelry >= 1)
                {
                    ItemData tmpItem = new ItemData();
                    tmpItem.m_nItemID = m_nItemID;
                    tmpItem.UpdateItemData();
                    int idCount = bagModel.GetJewelryCountByItemID(m_nItemID);
                    if (idCount < 1)
                    {
                        return false;
                    }
                }
                // 精炼需要其他  
                else if (jewelryRefine.nConsumItemID > 0)
                {
                    ItemData tmpItem = new ItemData();
                    tmpItem.m_nItemID = jewelryRefine.nConsumItemID;
                    tmpItem.UpdateItemData();
                    long nCount = 0;
                    // An item absent from the bag counts as 0.
                    nCount = bagModel.GetItemDataByItemId(jewelryRefine.nConsumItemID) == null ? 0 : bagModel.GetItemDataByItemId(jewelryRefine.nConsumItemID).count;
                    if (nCount < jewelryRefine.nConsumItemCount)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Base data and the extra-attribute table load only when a template is found; otherwise
        /// both keep their previous values. The base call uses its default argument.
        /// </summary>
        public override void UpdateItemData(bool isPvp = false)
        {
            EquipTemplateData equipTplData = DataLayer.Instance.equipTplData;
            m_Template = equipTplData.GetMasterJewelryTemplateByItemID(m_nItemID);
            if (m_Template == null)
            {
                LSLog.LogError("not find jewelry data by itemid:" + m_nItemID);
            }
            else
            {
                base.UpdateItemData();
                m_JewelryYFData = equipTplData.GetMasterJewelryYFData(m_nItemID);
            }
        }

        /// <summary>
        /// The order matters: the item id must be set before UpdateItemData loads the templates.
        /// Refine level and nYf must be in place before the attribute calculation, which runs last.
        /// </summary>
        public static void AddData(protocol.JewelryInfo info, out MasterJewelryData outData)
        {
            MasterJewelryData data = new MasterJewelryData();
            data.m_nItemID = info.template_id;
            data.UpdateItemData();
            data.guid = info.jewelry_guid;
            data.nRefineLevel = info.refine_level;
            data.nStatus = info.status;
            data.nYf = info.yf_data;
            data.count = info.count;
            outData = data;
            data.UpdateJewelryAttrAndFight();
        }


        /// <summary>
        /// Builds a fresh jewelry with refine level 0 and no active extras; guid, count and status
        /// keep their defaults.
        /// </summary>
        public static void AddData(int itemID, out MasterJewelryData outData)
        {
            MasterJewelryData data = new MasterJewelryData();
            data.m_nItemID = itemID;
            data.UpdateItemData();
            data.nRefineLevel = 0;
            data.nYf = 0;
            outData = data;
            data.UpdateJewelryAttrAndFight();
        }

        /// <summary>
        /// Does not reload templates, so m_Template and m_JewelryYFData must already be loaded for
        /// this item.
        /// </summary>
        public void UpdateJewelryData(protocol.JewelryInfo info)
        {
            nRefineLevel = info.refine_level;
            nStatus = info.status;
            nYf = info.yf_data;
            UpdateJewelryAttrAndFight();
        }

        public void UpdateJewelryAttrAndFight()
        {
            CalucateJewelryTotalAttr();
            CalucateJewelryTotalFight();
        }

        /// <summary>
        /// 计算饰品属性 激活的额外属性 和 精炼属性
        /// </summary>
        public void CalucateJewelryTotalAttr()
        {
            // Both collections are cleared, so the fight entry is gone until
            // CalucateJewelryTotalFight runs again.
            m_DicAttr.Clear();
            m_changedAttr.Clear();
            int propertyId = 0;
            // Base values are truncated into this int, for example a converted 12.7 becomes 12.
            int totalValue = 0;
            double RealtotalValue;

            //基础
            foreach (var d in m_Template.baseAttr)
            {
                propertyId = d.Key;
                // 排除老数据
                if (propertyId == (int)AttrID.eAID_ALLSYSTEM_FIGHT)
                {
                    continue;
                }
                totalValue = (int)CalucateJewelryBaseAttr(propertyId, nRefineLevel);

                // Every base id is recorded in the changed list even when its total is zero, so
                // ids that dropped to zero still appear in the dispatched list.
                if (!m_DicAttr.ContainsKey(propertyId))
                    m_changedAttr.Add(propertyId);

                if (totalValue == 0)
                    continue;

                if (m_DicAttr.ContainsKey(propertyId))
                {
                    m_DicAttr[propertyId] += totalValue;
                }
                else
                {
                    m_DicAttr[propertyId] = totalValue;
                }
            }

            // 精炼属性
            for (int i = 0; i < m_Template.refineList.Count; i++)
            {
                propertyId = m_Template.refineList[i].attrID;
                // 排除老数据
                if (propertyId == (int)AttrID.eAID_ALLSYSTEM_FIGHT)
                {
                    continue;
                }

                RealtotalValue = 0;
                // A refine entry counts only once the refine level reaches its activeLevel. With
                // activeLevel 3 at refine level 2 it adds nothing, but its id is still recorded as
                // changed.
                if (m_Template.refineList[i].activeLevel <= nRefineLevel)
                {
                    RealtotalValue = attrData.GetRealValueByAttrID(propertyId, m_Template.refineList[i].attrValue);
                }

                if (!m_changedAttr.Contains(propertyId))
                {
                    m_changedAttr.Add(propertyId);
                }

                if (RealtotalValue == 0)
                    continue;

                if (m_DicAttr.ContainsKey(propertyId))
                {
                    m_DicAttr[propertyId] += RealtotalValue;
                }
                else
                {
                    m_DicAttr[propertyId] = RealtotalValue;
                }
            }

            // 激活的额外属性
            for (int i = 0; i < m_JewelryYFData.jewelryList.Count; i++)
            {
                // Entry i is paired with activation flag i. Unlike the refine pass, inactive
                // entries are not added to the changed list.
                propertyId = m_JewelryYFData.jewelryList[i].nAttrID;
                // 排除老数据
                if (propertyId == (int)AttrID.eAID_ALLSYSTEM_FIGHT)
                {
                    continue;
                }

                RealtotalValue = 0;
                bool istrue = bYfActiveList[i];
                if (istrue)
                {
                    RealtotalValue = attrData.GetRealValueByAttrID(propertyId, m_JewelryYFData.jewelryList[i].nAttrValue);

                    if (!m_changedAttr.Contains(propertyId))
                    {
                        m_changedAttr.Add(propertyId);
                    }

                    if (RealtotalValue == 0)
                        continue;

                    if (m_DicAttr.ContainsKey(propertyId))
                    {
                        m_DicAttr[propertyId] += RealtotalValue;
                    }
                    else
                    {
                        m_DicAttr[propertyId] = RealtotalValue;
                    }
                }
            }

            //触发飞装备模型
            this.DispatchMsg_Up(MsgConst.FLYEQUIP_CHANGED, m_changedAttr);
        }

        /// <summary>
        /// 计算基础属性
        /// </summary>
        /// <param name="propertyId"></param>
        /// <param name="refineLevel"></param>
        /// <returns></returns>
        double CalucateJewelryBaseAttr(int propertyId, int refineLevel)
        {
            double baseValue = 0;
            // propertyId must exist in both baseAttr and addAttr; the dictionary indexers throw on
            // a missing key.
            baseValue = m_Template.baseAttr[propertyId];
            double addAttr = m_Template.addAttr[propertyId];
            // addAttr is a percentage per refine level added to the raw base before conversion.
            // For example, base 100, addAttr 5 and level 3 give 100 + 5*0.01*3 = 100.15.
            double RealBaseValue = attrData.GetRealValueByAttrID(propertyId, baseValue + (addAttr * 0.01 * refineLevel));
            return RealBaseValue;
        }

        /// <summary>
        /// 计算精炼属性         
        /// </summary>
        /// <param name="propertyId"></param>
        /// <param name="refineLevel"></param>
        /// <returns></returns>
        double CalucateJewelryRefineAttr(int propertyId, int refineLevel)
        {
            double attrValue = 0;
            for (int i = 0; i < m_Template.refineList.Count; i++)
            {
                if (m_Template.refineList[i].attrID == propertyId)
                {
                    if (m_Template.refineList[i].activeLevel >= refineLevel)
                    {
                        attrValue += m_Template.refineList[i].attrValue;
                    }
                }
            }
            return attrData.GetRealValueByAttrID(propertyId, attrValue);
        }

        /// <summary>
        /// 基础属性：
        /// </summary>
        /// <param name="propertyID"></param>
        /// <param name="refineLevel"></param>
        /// <returns></returns>
        public double CalucateJewelryBaseAndRefineAttr(int propertyID, int refineLevel)
        {
            // Returns only the base value scaled to the given refine level; no refine-list entries
            // are added here.
            double baseValue = CalucateJewelryBaseAttr(propertyID, refineLevel);
            return baseValue;
        }

        /// <summary>
        /// 计算装备战力值
        /// </summary>
        void CalucateJewelryTotalFight()
        {
            double value;
            double ratio;
            // Each term truncates twice: the attribute value to int, then the product. For
            // example, value 10.8 with ratio 1.5 gives (int)(10 * 1.5) = 15.
            int total = 0;
            foreach (var d in m_DicAttr)
            {
                AttrID propertyId = (AttrID)d.Key;
                // 排除老数据
                if ((int)propertyId < (int)AttrID.eAID_POWER ||
                   (int)propertyId > (int)AttrID.eAID_MINPHARM)
                {
                    continue;
                }

                value = d.Value;
                if (value <= 0)
                    continue;
                ratio = attrData.GetEquipFightRatio(propertyId);
                if (ratio <= 0)
                    continue;
                total += (int)(((int)value) * ratio);
            }
            // Stored back into m_DicAttr, where GetJewelryTotalFight reads it.
            m_DicAttr[(int)AttrID.eAID_ALLSYSTEM_FIGHT] = total;
        }

    }
}
