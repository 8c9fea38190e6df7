/*
 * Holds one accessory item's state and derives its attribute and fight totals from template
 * tables. Instances come from the static AddData factories. Each factory sets the item id and
 * loads the accessory template through UpdateItemData, then either copies a server AccessoryInfo
 * (levels, refine-lock bits, indexed attribute entries) or computes at the default level 1.
 * CalculateAttrAndFinght rebuilds m_DicAttr from the template's base, refine-growth and
 * refine-activation attributes, then stores a summed fight value in it under key 3999. The indexed
 * attribute list is sliced by index ranges, and TranslateAccessoryAttr converts values between
 * attribute ids through fight ratios for totals and scores. Static helpers add up enhancement
 * costs across levels to find how far one accessory's invested cost can raise another.
 */
using GameData;
using protocol;
using System;
using System.Collections.Generic;
using Tableload;
using UnityEngine;

namespace GameModel
{
    /// <summary>
    /// 装备数据
    /// </summary>
    public class MasterAccessoryData : ItemData
    {
        /// <summary>
        /// Set by UpdateItemData from the item id. It stays null when no template matches, and
        /// every attribute, fight and cost method below reads it.
        /// </summary>
        private AccessorySingleTemplate m_singleTemplateData;
        public AccessorySingleTemplate singleTemplateData { get { return m_singleTemplateData; } }

        /// <summary>
        /// Bit mask of locked refine slots: bit i set means slot i is locked. UpdateAccessoryData
        /// clamps negative server values to 0.
        /// </summary>
        public int m_refineLock;
        /// <summary>
        /// A Status of -1 is the value that IsCanEquip and IsCanReplace require.
        /// </summary>
        public int Status { get { return m_Status; } }
        public int nEnhanceLV { get { return m_enhanceLv; } }
        public int nRefineLV { get { return m_refineLv; } }
        /// <summary>
        /// Fight value copied straight from the server info. It is separate from the computed total
        /// that GetJewelryTotalFight reads from m_DicAttr.
        /// </summary>
        public int fight;

        private int m_Status = 0;
        /// <summary>
        /// Levels start at 1 because CalculateEnhanceDevAttr reads the fight-soul table at
        /// enhanceLevel - 1, so level 1 maps to the first row.
        /// </summary>
        private int m_enhanceLv = 1;
        private int m_refineLv = 1;
        /// <summary>
        /// Summed attributes by attribute id, rebuilt by CalculateTotalAttr. Key 3999 is reserved
        /// for the total written by CalculateTotalFight.
        /// </summary>
        private Dictionary<int, double> m_DicAttr = new Dictionary<int, double>();
        /// <summary>
        /// Server attribute entries. Their index field groups them into the ranges that the
        /// GetAccessoryDataAttr overloads filter on.
        /// </summary>
        private List<MasterAccessoryDataAttr> m_AttrDataList = new List<MasterAccessoryDataAttr>();

        public Dictionary<int, double> dictAttr { get { return m_DicAttr; } }
        public List<MasterAccessoryDataAttr> attrDataList { get { return m_AttrDataList; } }

        /// <summary>
        /// Returns false when no template was found, and otherwise true for any non-zero suit id.
        /// </summary>
        public bool IsSuit()
        {
            if (m_singleTemplateData != null)
            {
                return m_singleTemplateData.nSuitID != 0;
            }
            return false;
        }

        /// <summary>
        /// Order matters: the item id must be set before UpdateItemData loads the template, and
        /// UpdateAccessoryData needs that template when it recalculates totals.
        /// </summary>
        public static void AddData(AccessoryInfo info ,out MasterAccessoryData outData)
        {
            MasterAccessoryData data = new MasterAccessoryData();
            data.m_nItemID = info.template_id;
            data.UpdateItemData();
            data.UpdateAccessoryData(info);
            outData = data;
        }

        /// <summary>
        /// Builds an accessory with no server data, so totals are computed at the default enhance
        /// and refine level of 1 with an empty attribute list.
        /// </summary>
        public static void AddData(int itemID, out MasterAccessoryData outData)
        {
            MasterAccessoryData data = new MasterAccessoryData();
            data.m_nItemID = itemID;
            data.UpdateItemData();
            data.CalculateAttrAndFinght();
            outData = data;
        }

        public override void UpdateItemData(bool isPvp = false)
        {
            // Always passes false to the base, whatever isPvp is. When the template lookup fails
            // it only logs, leaving m_singleTemplateData null.
            base.UpdateItemData(false);
            m_singleTemplateData = AccessoryTplData.GetAccessorySingleTemplateByItemID(m_nItemID);
            if (m_singleTemplateData == null)
            {
                LSLog.LogError("not find accessory data by itemid:" + m_nItemID);
            }
        }

        public void UpdateAccessoryData(AccessoryInfo info)
        {
            guid = info.accessory_guid;
            count = info.count;
            this.m_Status = info.status;
            this.m_refineLv = info.refine_level;
            this.m_enhanceLv = info.intensify_level;
            this.m_refineLock = info.refine_lock;
            this.fight = info.fight;
            if (m_refineLock < 0)
                m_refineLock = 0;
            // Attribute entries are replaced before CalculateAttrAndFinght runs, so totals reflect
            // the levels copied just above.
            UpdateAccessoryDataAttr(info.attr_data);
            CalculateAttrAndFinght();
        }

        //刷新洗炼发放预览
        public List<int> GetRefineAddCount(bool isAddStone , int defaultLockNum = 0)
        {
            // Returns a two-element list read from the refine-lock table row for the item's
            // quality. The lock count (1 to 4) picks the column, and the column text has the form
            // "a;b|c;d": the part before '|' is used when isAddStone is true and the part after
            // when false. Example: with two locked slots and m_strLockNum2 = "10;200|5;3",
            // isAddStone true gives [10, 200] and false gives [5, 3].
            int  AddStone = 0;
            int  AddStone200 = 0;
            string StrValue ="";
            int lockNum = 0;
            int quality = tablemgr.Instance.g_oTblItem.Get(m_nItemID).m_nQuality;
            var TblMasterAccessoryRefineLock = tablemgr.Instance.g_oTblMasterAccessoryRefineLock;
            var StruDate = TblMasterAccessoryRefineLock.Get(quality);
            
            // A non-zero defaultLockNum replaces the real lock count, which lets callers price a
            // specific lock count rather than the current one.
            lockNum = GetRefineLockCount();
            if (defaultLockNum != 0)
            {
                lockNum = defaultLockNum;
            }
            
            // A lock count of 0, or one above 4, matches no case, so StrValue stays empty and the
            // method returns [0, 0].
            switch (lockNum)
            {
                case 1:
                    StrValue = StruDate.m_strLockNum1 ;
                    break;
                case 2:
                    StrValue = StruDate.m_strLockNum2;
                    break;
                case 3:
                    StrValue = StruDate.m_strLockNum3;
                    break;
                case 4:
                    StrValue = StruDate.m_strLockNum4;
                    break;
            }

            if (!string.IsNullOrEmpty(StrValue))
            {
                string[] StrArr0 = StrValue.Split('|');
            
                if (isAddStone) // 洗练石 - 200_200
                {
                    string[] StrArr2 = StrArr0[0].Split(';');
                    AddStone = int.Parse( StrArr2[0]);
                    AddStone200 = int.Parse(StrArr2[1]);
                }
                else  // 洗练卷轴 - 0_0
                {
                    string[] StrArr3 = StrArr0[1].Split(';');
                    AddStone = int.Parse(StrArr3[0]);
                    AddStone200 = int.Parse(StrArr3[1]);
                }
            }
            
            return new List<int>() { AddStone, AddStone200 };
        }


        public void UpdateAccessoryDataAttr(List<AccessoryInfo.AttrData> attrDatas)
        {
            // Clears before refilling, so the list always mirrors the latest server data. maxValue
            // and maxQuality are kept here but are not copied by the enhance-level overload of
            // GetAccessoryDataAttr.
            m_AttrDataList.Clear();
            foreach (AccessoryInfo.AttrData attrData in attrDatas)
            {
                MasterAccessoryDataAttr dataAttr = new MasterAccessoryDataAttr();
                dataAttr.index = attrData.index;
                dataAttr.attrId = attrData.attr_id;
                dataAttr.value = attrData.value;
                dataAttr.maxValue = attrData.max_value;
                dataAttr.maxQuality = attrData.max_quality;
                dataAttr.quality = attrData.quality;
                m_AttrDataList.Add(dataAttr);
            }
        }

        public bool GetRefineLock(int index)
        {
            // Example: with m_refineLock = 5 (binary 101), indices 0 and 2 report locked and index
            // 1 does not.
            return (m_refineLock & 1<<index) > 0;
        }
        public void SetRefineLock(int index,bool isLock)
        {
            if (isLock)
                m_refineLock = m_refineLock | 1<<index;
            else
                m_refineLock = m_refineLock &~(1<<index);            
        }

        /// <summary>
        /// Counts only bits 0 to 3, so any higher bits never affect the lock count used by
        /// GetRefineAddCount.
        /// </summary>
        public int GetRefineLockCount()
        {
            int r = 0;
            for (int i = 0; i < 4; i++)
            {
                if(GetRefineLock(i)) r += 1;
            }
            return r;
        }

        /// <summary>
        /// 获取指定强化等级属性列表
        /// </summary>
        /// <param name="enhanceLv"></param>
        /// <returns></returns>
        public List<MasterAccessoryDataAttr> GetAccessoryDataBaseAttr(int enhanceLv = -1)
        {
            // -1 stands for "use the current enhance level". The same convention holds in the
            // other getters that take enhanceLv.
            if(enhanceLv == -1)
                enhanceLv = nEnhanceLV;
            // Entries with index 1 to 2 are taken and their values recomputed for the requested
            // enhance level.
            List<MasterAccessoryDataAttr> attrs = GetAccessoryDataAttr(1, 2);
            return GetAccessoryDataAttr(attrs, enhanceLv);
        }

        /// <summary>
        /// 获取指定强化等级属性列表
        /// </summary>
        /// <param name="enhanceLv"></param>
        /// <returns></returns>
        public List<MasterAccessoryDataAttr> GetAccessoryDataRefineAttr(int enhanceLv = -1)
        {
            if(enhanceLv == -1)
                enhanceLv = nEnhanceLV;
            // Takes index 3 to 6. GetAccessoryDataRefineAttr(list, level) returns the list it is
            // given, so enhanceLv has no effect on these values.
            List<MasterAccessoryDataAttr> attrs = GetAccessoryDataAttr(3, 6);
            return GetAccessoryDataRefineAttr(attrs, enhanceLv);
        }

        /// <summary>
        /// 获取当前洗练属性列表
        /// </summary>
        /// <returns></returns>
        public List<MasterAccessoryDataAttr> GetAccessoryDataRefineNoSaveAttr(int enhanceLv = -1)
        {
            if(enhanceLv == -1)
                enhanceLv = nEnhanceLV;
            // Same path as above over index 300 to 600, a range separate from the 3 to 6 entries.
            List<MasterAccessoryDataAttr> attrs = GetAccessoryDataAttr(300, 600);
            return GetAccessoryDataRefineAttr(attrs, enhanceLv);
        }

        public List<MasterAccessoryDataAttr> GetAccessoryDataRefineSkillAttr()
        {
            // Returns index 7 to 8 entries as stored, with no level adjustment.
            return GetAccessoryDataAttr(7, 8);
        }

        /// <summary>
        /// 获取当前洗练属性列表
        /// </summary>
        /// <returns></returns>
        public List<MasterAccessoryDataAttr> GetAccessoryDataRefineSkillNoSaveAttr()
        {
            // Returns index 700 to 800 entries as stored.
            return GetAccessoryDataAttr(700, 800);
        }

        /// <summary>
        /// Both bounds are inclusive. The result is a new list holding the same entry objects, so
        /// edits to its entries change m_AttrDataList.
        /// </summary>
        public List<MasterAccessoryDataAttr> GetAccessoryDataAttr(int startIndex, int endIndex)
        {
            List<MasterAccessoryDataAttr> attrs = new List<MasterAccessoryDataAttr>();
            foreach (MasterAccessoryDataAttr attr in m_AttrDataList)
            {
                if (attr.index >= startIndex && attr.index <= endIndex)
                {
                    attrs.Add(attr);
                }
            }
            return attrs;
        }

        /// <summary>
        /// Returns new entry objects, leaving the stored entries untouched. Each value is
        /// recomputed by CalculateEnhanceDevAttr for the given level; index and quality are copied,
        /// maxValue and maxQuality are not.
        /// </summary>
        public List<MasterAccessoryDataAttr> GetAccessoryDataAttr(List<MasterAccessoryDataAttr> attrs, int enhanceLv)
        {
            List<MasterAccessoryDataAttr> dataAttrs = new List<MasterAccessoryDataAttr>();
            foreach (MasterAccessoryDataAttr attr in attrs)
            {
                MasterAccessoryDataAttr dataAttr = new MasterAccessoryDataAttr();
                dataAttrs.Add(dataAttr);

                dataAttr.attrId = attr.attrId;
                dataAttr.value = CalculateEnhanceDevAttr(dataAttr.attrId, attr.value, enhanceLv);
                dataAttr.quality = attr.quality;
                dataAttr.index = attr.index;
            }
            return dataAttrs;
        }

        public List<MasterAccessoryDataAttr> GetAccessoryDataRefineAttr(List<MasterAccessoryDataAttr> attrs, int enhanceLv)
        {
            // Returns the given list object itself, without copying or level adjustment.
            return attrs;
        }

        public bool IsRefineAccessoryDataSkillAttr()
        {
            // True when any entry with index 700 to 800 exists.
            List<MasterAccessoryDataAttr> attrs = GetAccessoryDataRefineSkillNoSaveAttr();
            if(attrs != null && attrs.Count > 0) return true;
            return false;
        }

        public bool IsRefineAccessoryDataNoneSaveAttr()
        {
            // True when any entry with index 300 to 600 exists.
            List<MasterAccessoryDataAttr> attrs = GetAccessoryDataRefineNoSaveAttr(); 
            if(attrs != null && attrs.Count > 0) return true;
            return false;
        }

        public bool IsRefineAccessoryDataSaveAttr()
        {
            // True when any entry with index 3 to 6 exists.
            List<MasterAccessoryDataAttr> attrs = GetAccessoryDataRefineAttr();
            if(attrs != null && attrs.Count > 0) return true;
            return false;
        }

        public List<MasterAccessoryDataAttr> GetAccessoryDataBaseTotalAttr(int enhanceLv = -1)
        {
            if(enhanceLv == -1)
                enhanceLv = nEnhanceLV;
            // Combines the level-adjusted 1 to 2 entries with the 3 to 6 entries.
            return GetAccessoryDataBaseTotalAttr(GetAccessoryDataBaseAttr(enhanceLv),GetAccessoryDataRefineAttr(enhanceLv));
        }

        public List<MasterAccessoryDataAttr> GetAccessoryDataRefineTotalAttr(int enhanceLv = -1)
        { 
            if(enhanceLv == -1)
                enhanceLv = nEnhanceLV;
            // Same combination, but with the 300 to 600 entries in place of 3 to 6.
            return GetAccessoryDataBaseTotalAttr(GetAccessoryDataBaseAttr(enhanceLv) , GetAccessoryDataRefineNoSaveAttr(enhanceLv));
        }

        /// <summary>
        /// 获取饰品总属性(把计算后的洗炼属性加到基础属性里)
        /// </summary>
        /// <param name="baseAttr">基础属性列表</param>
        /// <param name="refineAttr">洗炼属性列表</param>
        /// <returns></returns>
        public List<MasterAccessoryDataAttr> GetAccessoryDataBaseTotalAttr(List<MasterAccessoryDataAttr> baseAttr ,List<MasterAccessoryDataAttr> refineAttr)
        {
            // When one side is empty the other list is returned as the same object, not a copy. If
            // both are null, null is returned.
            if(refineAttr == null || refineAttr.Count == 0)
                return baseAttr;
            if (baseAttr == null || baseAttr.Count == 0)
                return refineAttr;

            List<MasterAccessoryDataAttr> dataAttrs = new List<MasterAccessoryDataAttr>();
            int nNumBaseAttr = baseAttr.Count;
            int nNumRefineAttr = refineAttr.Count;
            //数量不一致说明强化等基础属性变化
            if (nNumBaseAttr == nNumRefineAttr)
            {
                int index = 0;
                foreach (MasterAccessoryDataAttr attr in refineAttr)
                {
                    // Entry i of the base list is converted into the attribute id of refine entry
                    // i, then the refine value is added. The result takes the refine entry's id
                    // and quality and leaves index unset.
                    int sourceAttrId = baseAttr[index].attrId;
                    double sourceValue = baseAttr[index].value;
                    MasterAccessoryDataAttr dataAttr = new MasterAccessoryDataAttr();
                    dataAttrs.Add(dataAttr);
                    dataAttr.attrId = attr.attrId;
                    dataAttr.quality = attr.quality;
                    dataAttr.value = TranslateAccessoryAttr(sourceAttrId, sourceValue, attr.attrId) + attr.value;
                    index++;
                }
            }
            return dataAttrs;
        }

        /// <summary>
        /// Converts a value between attribute ids in proportion to their fight ratios: target =
        /// sourceRatio / targetRatio * value. Example: ratios 2 and 0.5 with value 10 give 40. Both
        /// ids must be keys in m_dictAttrChange, otherwise the dictionary indexer throws.
        /// </summary>
        public double TranslateAccessoryAttr(int sourceAttrId,double sourceValue, int targetAttrId)
        {
            double targetValue = 0;

            //属性类型和战力比例
            float sourceFightRatio = attrData.m_dictAttrChange[sourceAttrId].fFightRatio;
            // A zero ratio falls back to the id formed by id % 1000 + 3000. Example: 1005 falls
            // back to 3005. That id must also exist in the dictionary.
            if (sourceFightRatio == 0) 
                sourceFightRatio = attrData.m_dictAttrChange[sourceAttrId % 1000 + 3000].fFightRatio;
            float targetFightRatio = attrData.m_dictAttrChange[targetAttrId].fFightRatio;
            if (targetFightRatio == 0)
                targetFightRatio = attrData.m_dictAttrChange[targetAttrId % 1000 + 3000].fFightRatio;

            //计算属性转换值
            if (targetFightRatio > 0 && sourceFightRatio > 0)
            {
                targetValue = sourceFightRatio / targetFightRatio * sourceValue;
            }
            else LSLog.LogError("GetAccessoryDataTotalAttr fFightRatio or fFightRatio is 0 in " + sourceAttrId + " or " + targetAttrId);
            return targetValue;
        }

        public int GetScore(List<MasterAccessoryDataAttr> attrs,bool isRefine)
        {
            // Looks up the item's quality from the item table and scores with it.
            int quality = tablemgr.Instance.g_oTblItem.Get(m_nItemID).m_nQuality;
            return GetScoreByQuality(attrs, quality, isRefine);
        }

        public int GetScoreByQuality(List<MasterAccessoryDataAttr> attrs , int quality, bool isRefine)
        {
            // Quality 0 short-circuits to a score of 0 before any table lookup.
            if(quality == 0)
                return 0;
            var tbl = tablemgr.Instance.g_oTblMasterAccessoryRefineLock;
            var data = tbl.Get(quality);
            // The table holds percentages. Example: a refine score rate of 150 gives a multiplier
            // of 1.5, and isRefine chooses between the refine rate and the cast rate.
            float rate = isRefine ? data.m_nRefineScoreRate*0.01f : data.m_nCastScoreRate*0.01f;
            return GetScore(attrs,rate);
        }

        /// <summary>
        /// 计算属性分数
        /// </summary>
        /// <param name="attrs"></param>
        /// <param name="rate"></param>
        /// <returns></returns>
        public int GetScore(List<MasterAccessoryDataAttr> attrs , float rate)
        {
            // A zero rate returns 0 without reading any attributes.
            if (rate == 0)
                return 0;

            double totoalValue = 0;
            if (attrs != null && attrs.Count > 0)
            {
                foreach (MasterAccessoryDataAttr attr in attrs)
                {
                    // Every attribute is converted into attribute id 3001 through fight ratios, so
                    // values of different ids can be summed on one scale.
                    totoalValue += TranslateAccessoryAttr(attr.attrId,attr.value,3001);
                }
            }


            // The truncation toward zero happens once on the weighted sum. Example: a total of
            // 200.4 with rate 1.5 gives 300.
            return (int)(totoalValue * rate);            
        }

        /// <summary>
        /// 获取指定强化等级强化养成属性列表
        /// </summary>
        /// <param name="enhanceLv"></param>
        /// <returns></returns>
        public List<DoubleIntClass> GetEnhanceDevAttrList(int enhanceLv)
        {
            List<DoubleIntClass> r = new List<DoubleIntClass>();
            // Uses the index 1 to 2 entries at the requested level. Values are truncated to int,
            // so fractional parts left by CalculateEnhanceDevAttr's two-decimal rounding are
            // dropped.
            foreach (MasterAccessoryDataAttr attr in GetAccessoryDataBaseAttr(enhanceLv))
            {
                DoubleIntClass ic = new DoubleIntClass();
                ic.nKey = attr.attrId;
                ic.nValue = (int)attr.value;
                r.Add(ic);
            }
            return r;
        }

        /// <summary>
        /// 获取饰品总战力
        /// </summary>
        /// <returns></returns>
        public int GetJewelryTotalFight()
        {
            // Key 3999 is filled only by CalculateTotalFight. Before the first calculation this
            // returns 0.
            if (m_DicAttr.ContainsKey(3999))
            {
                return ((int)m_DicAttr[3999]);
            }
            return 0;
        }

        /// <summary>
        /// 获取总属性(显示在下方 红色)
        /// </summary>
        /// <param name="propertyId"></param>
        /// <returns></returns>
        public double GetJewelryTotalAttr(int propertyId)
        {
            // Missing ids read as 0. This includes ids that CalculateTotalAttr skipped because
            // their value came out as 0.
            if (m_DicAttr.ContainsKey(propertyId))
            {
                return m_DicAttr[propertyId];
            }
            return 0;
        }

        /// <summary>
        /// 计算属性
        /// </summary>
        public void CalculateAttrAndFinght()
        {
            // Attributes must be rebuilt first: CalculateTotalFight reads m_DicAttr, and
            // CalculateTotalAttr clears it, including key 3999.
            CalculateTotalAttr();
            CalculateTotalFight();
        }

        /// <summary>  计算总属性
        /// 计算饰品总的属性(项饰)
        /// </summary>
        /// <returns></returns>
        private void CalculateTotalAttr()
        {
            #region 计算基础属性和强化养成属性
            // Needs a non-null template; with a missing template the loop below throws
            // NullReferenceException.
            m_DicAttr.Clear();
            int nProId = 0;
            int nValue = 0;
            //计算基础属性和强化养成属性
            foreach (KeyValuePair<int, int> item in m_singleTemplateData.baseAttrDic)
            {
                nProId = item.Key;
                if (nProId == 3999)
                {
                    continue;
                }
                nValue = (int)CalculateEnhanceDevAttr(nProId, item.Value, nEnhanceLV);
                if (nValue == 0)
                {
                    continue;
                }

                if (m_DicAttr.ContainsKey(nProId))
                {
                    m_DicAttr[nProId] += nValue;
                }
                else
                {
                    m_DicAttr[nProId] = nValue;
                }
            }
            #endregion

            #region 计算洗练养成属性
            // Refine-growth pass: values from CalculateRefineDevAttr at the current refine level
            // are truncated to int and added onto any base value for the same id.
            foreach (KeyValuePair<int, int> item in m_singleTemplateData.refineDevAttrDic)
            {
                nProId = item.Key;
                if (nProId == 3999)
                {
                    continue;
                }
                nValue = (int)CalculateRefineDevAttr(nProId, nRefineLV);
                if (nValue == 0)
                {
                    continue;
                }

                if (m_DicAttr.ContainsKey(nProId))
                {
                    m_DicAttr[nProId] += nValue;
                }
                else
                {
                    m_DicAttr[nProId] = nValue;
                }
            }
            #endregion

            #region 计算洗练激活属性
            // Activation pass: an entry counts only once nRefineLV reaches its attrLevel, and its
            // value goes through GetRealValueByAttrID without int truncation.
            for(int i = 0; i < m_singleTemplateData.refineActiveAttrList.Count; ++i)
            {
                nProId = m_singleTemplateData.refineActiveAttrList[i].attrID;
                if (nProId == 3999)
                {
                    continue;
                }
                double value = 0f;
                if (m_singleTemplateData.refineActiveAttrList[i].attrLevel <= nRefineLV)
                {
                    value = attrData.GetRealValueByAttrID(nProId, m_singleTemplateData.refineActiveAttrList[i].attrValue);
                }
                if (value == 0)
                {
                    continue;
                }
                if (m_DicAttr.ContainsKey(nProId))
                {
                    m_DicAttr[nProId] += value;
                }
                else
                {
                    m_DicAttr[nProId] = value;
                }
            }
            #endregion
        }

        private void CalculateTotalFight()
        {
            // Only ids from 1001 up to but not including 2252, with a positive value and a
            // positive equipment fight ratio, contribute. Each term truncates the value and then
            // the product. Example: 120.7 with ratio 1.5 adds (int)(120 * 1.5) = 180.
            int nFight = 0;
            foreach (KeyValuePair<int, double> item in m_DicAttr)
            {
                GameData.AttrID nProId = (GameData.AttrID)item.Key;
                if ((int)nProId < 1001 || (int)nProId >= 2252)
                {
                    continue;
                }
                double nValue = item.Value;
                if (nValue <= 0)
                {
                    continue;
                }
                double nRatio = attrData.GetEquipFightRatio(nProId);
                if (nRatio <= 0)
                {
                    continue;
                }
                nFight += (int)(((int)nValue) * nRatio);
            }
            // Written last into the same dictionary. The 3999 skips in CalculateTotalAttr and the
            // id range check above keep this total out of its own sum.
            m_DicAttr[3999] = nFight;
        }

        //计算强化养成属性
        private double CalculateEnhanceDevAttr(int attrId, double propertyValue, int enhanceLevel)
        {
            // Result = propertyValue + growth * 0.01 * percent * 0.0001, rounded to two decimals
            // through a string round trip. Example: growth 500 and percent 2000 add 500 * 0.01 *
            // 2000 * 0.0001 = 1, so 100 becomes 101.00.
            double nAttr = 0;
            int nDev;
            // An id with no growth entry leaves nDev at 0, so the base value comes back only
            // rounded.
            singleTemplateData.enhanceDevAttrDic.TryGetValue(attrId, out nDev);

            double nMax = 0;
            double nParam = 0;
            
            var FightSoulData = AccessoryTplData.GetMasterFightSoulExp(m_nQuality);
            // enhanceLevel must be at least 1 and within the fight-soul table for the item's
            // m_nQuality, or this index throws.
            nParam = FightSoulData[enhanceLevel - 1].attrPercent;
           
            nMax = nDev;
           
            double nAttrMax = 0;
            nAttrMax = nMax * 0.01f * nParam;
            nAttrMax = nAttrMax * 0.0001f;
            nAttr = propertyValue + nAttrMax;
            return double.Parse(nAttr.ToString("F2"));
        }

        private double CalculateRefineDevAttrVal(double value , int level)
        {
           
            // Uses a non-short-circuit OR, so both checks are evaluated. A zero level or zero
            // value returns 0.
            if (level == 0 | value == 0)
            {
                return 0L;
            }

            double nStep = 0;
           
            List<StrucCTblMasterAccessoryAttrCoefficient> coeffData = tablemgr.Instance.g_oTblMasterAccessoryAttrCoefficient.Get(singleTemplateData.nScore);
            if(coeffData != null)
            {
                int count = coeffData.Count;
                // Picks the coefficient of the row whose level band [m_nLevel of row i, m_nLevel
                // of row i+1) contains level. When no band matches, or the match has a zero
                // coefficient, the last row's coefficient is used.
                for(int i= 0; i < count - 1; ++i)
                {
                    if(level >= coeffData[i].m_nLevel && level < coeffData[i+1].m_nLevel)
                        nStep = coeffData[i].m_nIntensifyCoefficientForRefine;
                }
                if(nStep == 0)
                    nStep = coeffData[count-1].m_nIntensifyCoefficientForRefine;
            }
            else
            {
                LSLog.LogError(string.Format("none grade {0} in table lMasterAccessoryAttrCoefficient", singleTemplateData.nScore));
            }
            
            // Example: value 50, level 4 and coefficient 25 give floor(50 * 4 * 25 * 0.01) = 50.
            // When the coefficient table lookup returned null, nStep is 0 and the result is 0.
            return Math.Floor(value * level * nStep * 0.01);
        }

        //计算养成属性
        private double CalculateRefineDevAttr(int propertyID, int refineLevel)
        {
            //洗练养成属性总数
            double nValue = AccessoryTplData.GetAccessoryRatio(singleTemplateData.nScore, refineLevel, true) * 0.01f;
            // Template growth × refine level × table ratio percent × 0.01, rounded up before
            // conversion. Example: growth 200, level 5 and ratio 50 give 200 * 5 * 0.5 * 0.01 = 5.
            // propertyID must be a key of refineDevAttrDic, or the indexer throws.
            double nAttrMax = m_singleTemplateData.refineDevAttrDic[propertyID] * refineLevel * nValue * 0.0100f;
            return attrData.GetRealValueByAttrID(propertyID, Math.Ceiling(nAttrMax));
        }

        /// <summary>
        /// 获取指定洗练等级强化养成属性列表
        /// </summary>
        /// <param name="refineLV"></param>
        /// <returns></returns>
        public List<DoubleIntClass> GetRefineDevAttrList(int refineLV)
        {
            List<DoubleIntClass> r = new List<DoubleIntClass>();
            // Mirrors the refine-growth pass of CalculateTotalAttr for an arbitrary level,
            // skipping key 3999 and zero results, and merging entries that share a key.
            foreach (KeyValuePair<int, int> item in m_singleTemplateData.refineDevAttrDic)
            {
                DoubleIntClass ic = new DoubleIntClass();
                ic.nKey = item.Key;
                if (ic.nKey == 3999)
                    continue;
                ic.nValue = (int)CalculateRefineDevAttr(ic.nKey, refineLV);

                if (ic.nValue == 0)
                    continue;

                bool bAdd = true;
                for (int i = 0; i < r.Count; ++i)
                {
                    if (r[i].nKey == ic.nKey)
                    {
                        r[i].nValue += ic.nValue;
                        bAdd = false;
                        break;
                    }
                }
                if (bAdd)
                {
                    r.Add(ic);
                }
            }
            return r;
        }

        #region 洗练激活属性

        /// <summary>
        /// 是否开启激活属性
        /// </summary>
        /// <returns></returns>
        public bool IsOpenActiveAttr()
        {
            // True only when the template has at least one activation entry.
            if (singleTemplateData.refineActiveAttrList != null && singleTemplateData.refineActiveAttrList.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取已激活的属性
        /// </summary>
        /// <returns></returns>
        public List<DoubleIntClass> GetActiveAttrList()
        {
            List<DoubleIntClass> attrList = new List<DoubleIntClass>();
            List<AccRefineActivateData> datas = singleTemplateData.refineActiveAttrList;
            if (datas == null || datas.Count == 0)
                return attrList;
            
            //按激活等级从低到高排序
            datas.Sort((AccRefineActivateData data0, AccRefineActivateData data1) =>
            {
                return data0.attrLevel - data1.attrLevel;
            });

            for (int i = 0; i < datas.Count; i++)
            {
                AccRefineActivateData data = datas[i];
                if (null != data)
                {
                    // Unlike CalculateTotalAttr, this returns the raw template attrValue without
                    // GetRealValueByAttrID.
                    if (nRefineLV >= data.attrLevel)
                    {
                        attrList.Add(new DoubleIntClass()
                        {
                            nKey = data.attrID,
                            nValue = data.attrValue,
                        });
                    }
                }
            }
            return attrList;
        }

        #endregion
        
        
        
        

        public bool IsCanEquip()
        {
            if (accModuleData.MasterAccessoryDataDic != null)
            {
                // Requires Status -1 and an empty wear slot for this template's nWearPos in the
                // module's equipped collection.
                if (Status == -1 && accModuleData.MasterAccessoryDataDic[m_singleTemplateData.nWearPos] == null)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsCanReplace()
        {
            if (accModuleData.MasterAccessoryDataDic != null)
            {
                MasterAccessoryData equiped = accModuleData.MasterAccessoryDataDic[m_singleTemplateData.nWearPos];
                if (Status == -1 && equiped != null)
                {
                    // Besides a strictly higher template nScore than the equipped item, the module
                    // flag bRefreshReplaceNotice must be set.
                    if (m_singleTemplateData.nScore > equiped.singleTemplateData.nScore && accModuleData.bRefreshReplaceNotice)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 是否可以强化或洗练
        /// </summary>
        /// <param name="bCheckRefine"></param>
        /// <returns></returns>
        public bool IsCanEnhanceOrRefine(bool bCheckRefine)
        {
            bool bResult = false;
            // Enhance needs the enhance level below both the template maximum and the player
            // level. Refine needs refine times not at the limit, and the refine level below both
            // the template maximum and twice the player level.
            if ((!bCheckRefine && nEnhanceLV < singleTemplateData.nEnhanceMaxLv && nEnhanceLV < playerData.GetPlayerAttrInt64((GameData.PlayerAttrID.PLAYER_ATTR_LEVEL))) ||
                (bCheckRefine && !accModuleData.IsMaxRefineTimes() && nRefineLV < singleTemplateData.nRefineMaxLv && nRefineLV < playerData.GetPlayerAttrInt64((GameData.PlayerAttrID.PLAYER_ATTR_LEVEL))*2))
            {
                bResult = true;
                List<GameData.DoubleIntClass> consumeItemList = bCheckRefine ? AccessoryTplData.GetAccessoryRefineConsumeItemList(m_nItemID) : AccessoryTplData.GetAccessoryDevConsumeItemList(m_nQuality, nEnhanceLV, bCheckRefine);
                // An empty cost list is treated as "cannot proceed".
                if (consumeItemList.Count <= 0)
                {
                    bResult = false;
                }
                //处理三叶草洗练消耗
                if (bCheckRefine && consumeItemList.Count > 0)
                {
                    GameData.DoubleIntClass refineUnlockItem = new GameData.DoubleIntClass();
                    // Appends an extra cost entry whose item key is the first number of the
                    // non-stone part for one lock (defaultLockNum 1).
                    refineUnlockItem.nKey = GetRefineAddCount(false,1)[0];
                    consumeItemList.Add(refineUnlockItem);

                    // Lock surcharges: position 1 gains the stone-part second number and position
                    // 2 the non-stone-part second number, both at the current lock count. Example:
                    // list [A, B] plus the appended C gives B += nItemNum200 and C += nItemNum3.
                    int nItemNum200 = GetRefineAddCount(true)[1];
                    int nItemNum3 = GetRefineAddCount(false)[1];

                    for (int i = 0; i < consumeItemList.Count; i++)
                    {
                        if (i < consumeItemList.Count)
                        {
                            if (i == 1) consumeItemList[i].nValue += nItemNum200;
                            if (i == 2) consumeItemList[i].nValue += nItemNum3;
                        }
                    }
                }


                // Every cost entry must be covered by the bag count of its item. The first
                // shortfall stops the check with false.
                for (int i = 0; i < consumeItemList.Count; i++)
                {
                    if (bagModel.GetBagItemNum(consumeItemList[i].nKey) < consumeItemList[i].nValue)
                    {
                        bResult = false;
                        break;
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// These accessors resolve the global model and data layers on every access instead of
        /// caching references.
        /// </summary>
        AccessoryModuleData accModuleData
        {
            get
            {
                return GameModel.ModelLayer.Instance.accessoryModuleData;
            }
        }

        PlayerModel playerData
        {
            get
            {
                return GameModel.ModelLayer.Instance.playerModel;
            }
        }

        GameData.AccessoryTemplateData AccessoryTplData
        {
            get
            {
                return GameData.DataLayer.Instance.accessoryTplata;
            }
        }

        BagModelData bagModel
        {
            get
            {
                return GameModel.ModelLayer.Instance.bagModel;
            }
        }

        GameData.AttrExchangeData attrData
        {
            get
            {
                return GameData.DataLayer.Instance.attrExchangeData;
            }
        }

        /// <summary>
        /// 获取指定强化等级的总消耗
        /// </summary>
        /// <param name="data">饰品道具</param>
        /// <param name="lv">强化等级</param>
        /// <returns></returns>
        public static List<GameData.DoubleIntClass> GetEnhanceTotalCost(MasterAccessoryData data, int lv)
        {
            // Adds per-level cost lists for levels 1 to lv position by position. The first
            // non-empty level's list becomes the accumulator and is added into. Later lists must
            // be at least as long and in the same order. Example: level 1 [10] and level 2 [15]
            // with lv 2 give [25]. Returns null when no level has a cost.
            List<GameData.DoubleIntClass> enhanceCost = null;
            GameData.AccessoryTemplateData accData = GameData.DataLayer.Instance.accessoryTplata;
            
            for (int i = 1; i <= lv; ++i)
            {
                List<GameData.DoubleIntClass> cost = accData.GetAccessoryDevConsumeItemList(data.m_nQuality, i, false);
                if (cost != null && cost.Count > 0)
                {
                    if (enhanceCost == null)
                        enhanceCost = cost;
                    else
                    {
                        for (int j = 0; j < enhanceCost.Count; j++)
                        {
                            enhanceCost[j].nValue += cost[j].nValue;
                        }
                    }
                }
            }
            return enhanceCost;
        }
        
        /// <summary>
        /// 使用装备data1的强化精华进化饰品
        /// </summary>
        /// <param name="data1"></param>
        /// <param name="data2"></param>
        /// <returns></returns>
        public static int GetEnhanceCostLv(MasterAccessoryData data1, MasterAccessoryData data2)
        {
            // With no data2 the result is 1, and with no data1 it is data2's own level. Otherwise
            // the costs already spent on both items are pooled, and data2's level is raised one
            // step at a time while the pooled amount covers every position of the total cost for
            // the next level.
            int lv = 1;
            if (data2 != null)
            {
                if (data1 != null)
                {
                    GameData.AccessoryTemplateData accData = GameData.DataLayer.Instance.accessoryTplata;
                    List<GameData.DoubleIntClass> costOfEquip = GetEnhanceTotalCost(data1, data1.nEnhanceLV);
                    List<GameData.DoubleIntClass> costOfJewelry = GetEnhanceTotalCost(data2, data2.nEnhanceLV);

                    int nLevel = 1;
                    while (true)
                    {
                        int next = data2.nEnhanceLV + nLevel;
                        var accSingleData = accData.GetAccessorySingleTemplateByItemID(data2.m_nItemID);
                        // Reaching the template maximum returns it directly, so the result never
                        // exceeds nEnhanceLV's cap.
                        if(next >= accSingleData.nEnhanceMaxLv)
                            return accSingleData.nEnhanceMaxLv;
                            
                        List<GameData.DoubleIntClass> costAfterRefine = GetEnhanceTotalCost(data2, next);
                        if (costAfterRefine == null || costAfterRefine.Count == 0)
                        {
                            // No cost data for the next level stops at the level before it.
                            lv = next - 1;
                            break;
                        }

                        bool bEffortMax = false;
                        for (int i = 0; i < costAfterRefine.Count; i++)
                        {
                            // Example: data2 at level 3 whose pooled cost covers level 5 but not
                            // level 6 checks next = 4 and 5 successfully, fails at 6, and returns
                            // 5.
                            if (costOfEquip[i].nValue + costOfJewelry[i].nValue < costAfterRefine[i].nValue)
                            {
                                lv = next - 1;
                                bEffortMax = true;
                                break;
                            }
                        }
                        if (bEffortMax)
                            break;
                        nLevel += 1;
                    }
                }
                else
                    lv = data2.nEnhanceLV;
            }
            return lv;
        }
    }
}
