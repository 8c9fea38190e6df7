/*
 * Models a stone item whose data comes from a template found by item id. There are three AddData
 * overloads: by equip position and id, by id alone with count 1, or from a server ItemInfo with
 * guid, expiry and count. Each one logs an error and gives a null out value when no template
 * exists. UpdateItemData runs the base update and then copies the template's base attributes into
 * m_DicAttr. CompareTo sorts by template type first, then by level, and GetAttrDesc turns the
 * attributes into display name and value pairs.
 */
using System;
using System.Collections.Generic;
using Tableload;

using UnityEngine;
using UEGUI;
using GameData;
using Common.BaseData;

namespace GameModel
{
    /// <summary>
    /// 灵石数据模型
    /// </summary>
    public class MasterStoneData : ItemData
    {

        /// <summary>
        /// 装备展开
        /// </summary>
        public int EquipPos = 0;

        public bool bCompose = false;

        /// <summary>
        /// 【属性】<属性id, value....>
        /// </summary>
        public Dictionary<int, int> m_DicAttr = new Dictionary<int, int>();
        
        private List<int> m_changedAttr = new List<int>();                      //变化过的属性
        
        /// <summary> 灵石模板 </summary>
        public MasterStoneTemplate m_Template = null;

        private BagModelData m_dataBagModel = null;
        /// <summary>
        /// Looked up from ModelLayer on first use and cached.
        /// </summary>
        BagModelData bagModel
        {
            get
            {
                if (m_dataBagModel != null)
                    return m_dataBagModel;
                return m_dataBagModel = ModelLayer.Instance.bagModel;
            }
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        public void UpdateData(protocol.ItemInfo arg)
        {
            // Only the count is refreshed; the template and attributes stay unchanged.
            this.count = arg.count;
       

        }

        public static void AddData(int equipPos, int templateid, out MasterStoneData outData)
        {
            outData = null;

            EquipTemplateData tplData = DataLayer.Instance.equipTplData;
            MasterStoneTemplate stoneTemplate = tplData.GetMasterStoneTemplateByItemID(templateid);
            if (stoneTemplate == null)
            {
                LSLog.LogError("not find stone data by itemid:"+templateid);
                return;
            }
            MasterStoneData data = new MasterStoneData();
            data.m_nItemID = templateid;
            data.EquipPos = equipPos;
            data.m_Template = stoneTemplate;

            // Must come after m_Template is set, because CalucateStoneTotalAttr reads the
            // template's base attributes.
            data.UpdateItemData();

            outData = data;
        }

        public static void AddData(int id, out MasterStoneData outData)
        {
            outData = null;
            EquipTemplateData tplData = DataLayer.Instance.equipTplData;
            MasterStoneTemplate stoneTemplate = tplData.GetMasterStoneTemplateByItemID(id);
            if (stoneTemplate == null)
            {
                LSLog.LogError("not find stone data by itemid:" + id);
                return;
            }
            MasterStoneData data = new MasterStoneData();
            data.m_nItemID = id;
            // This overload always sets the count to 1.
            data.count = 1;
            data.EquipPos = 0;
            data.m_Template = stoneTemplate;

            data.UpdateItemData();

            outData = data;
        }

        public static void AddData(protocol.ItemInfo info, out MasterStoneData outData)
        {
            outData = null;

            EquipTemplateData tplData = DataLayer.Instance.equipTplData;
            MasterStoneTemplate stoneTemplate = tplData.GetMasterStoneTemplateByItemID(info.template_id);
            if (stoneTemplate == null)
            {
                LSLog.LogError("not find stone data by itemid:" + info.template_id);
                return;
            }

            MasterStoneData data = new MasterStoneData();
            data.guid = info.item_guid;
            data.m_nItemID = info.template_id;
            data.m_endTimeStamp = info.end_timestamp;
            data.count = info.count;
            data.EquipPos = 0;
            data.m_Template = stoneTemplate;

            data.UpdateItemData();

            outData = data;
        }

        /// <summary> 
        /// 更新灵石的信息 
        /// </summary>
        public override void UpdateItemData(bool isPvp = false)
        {
            base.UpdateItemData();
            
            CalucateStoneTotalAttr();
            
        }

        /// <summary> 计算灵石的每项属性 </summary>
        public void CalucateStoneTotalAttr()
        {
            m_changedAttr.Clear();

            // Values are written per key, so template keys overwrite, while keys already in
            // m_DicAttr that the template lacks are kept.
            foreach (int id in m_Template.baseAttr.Keys)
            {
                m_DicAttr[id] = m_Template.baseAttr[id];
            }
        }

        #region  Compare



        /// <summary>
        /// Type ascending, then level descending. For example, type 1 level 5 against type 1 level
        /// 3 gives -1, so the higher level sorts first. Any object that is not a stone falls back
        /// to the base comparison.
        /// </summary>
        public override int CompareTo(object data)
        {
            MasterStoneData stone = data as MasterStoneData;
            if (stone == null)
                return base.CompareTo(data);

            if (m_Template.nType < stone.m_Template.nType)
                return -1;
            else if (m_Template.nType > stone.m_Template.nType)
                return 1;

            if (m_Template.nLevel > stone.m_Template.nLevel)
                return -1;
            if (m_Template.nLevel < stone.m_Template.nLevel)
                return 1;

            return 0;
        }

        #endregion


        /// <summary> 获取装备详细信息  , 返回每项属性的属性值  eg:血值:2000 </summary>
        public override Dictionary<string, string> GetAttrDesc()
        {
            // Keys are display names, so two attribute ids with the same name overwrite each
            // other. Id 3999 is never listed.
            Dictionary<string, string> data = new Dictionary<string, string>();

            foreach (var v in m_DicAttr)
            {
                if (v.Key == 3999)
                    continue;
                data[attrData.GetAttrName(v.Key, true)] = v.Value.ToString();
            }

            return data;
        }


    }
}
