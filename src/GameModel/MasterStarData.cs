/*
 * Computes the attribute bonuses a star level gives one master equipment slot, for the current
 * star and for the next one. AddData builds a new instance and UpdateOneStarAttr refreshes an
 * existing one. Both look up the templates for the level and for level + 1, store the slot, level
 * and experience, then run CaculateStarCurAttr and CaculateStarNextAttr. Each calculation takes
 * the slot's base and percentage tables, scales the percentages against the slot's master
 * equipment, and fills two dictionaries: the star's own bonus, and that bonus added onto the
 * equipment's attributes. The remaining methods read those dictionaries for the UI.
 */
using System.Collections.Generic;
using GameData;
using UnityEngine;

namespace GameModel
{
    /// <summary>
    /// Fresh instances start with empty dictionaries, so the getters return empty results until one
    /// of the two builders has run.
    /// </summary>
    public class MasterStarData
    {
        #region Fields & Properties再用变量数据
        //装备位置
		public int EquipPos;
        /// <summary>
        /// Cached master model. A null here is resolved through ModelLayer on the next read.
        /// </summary>
        private MasterModel m_masterModel = null;
		/// <summary>
		/// On the first read this fetches the player's master model and caches it. While that
		/// lookup still yields null, it is retried on every read. The setter lets a caller supply
		/// the model directly, which skips the lookup.
		/// </summary>
		public MasterModel masterModel
		{
			get
			{
				if (m_masterModel == null)
				{
					{
						m_masterModel = ModelLayer.Instance.playerModel.m_MasterModel;
					}
				}
				
				return m_masterModel;
			}
			set
			{
				m_masterModel = value;
			}
		}
		
        private BagModelData m_dataBagModel = null;
        /// <summary>
        /// Caches ModelLayer's bag model after the first non-null read.
        /// </summary>
        private BagModelData bagModel
        {
            get
            {
                if (m_dataBagModel != null)
                    return m_dataBagModel;
                return m_dataBagModel = ModelLayer.Instance.bagModel;
            }
        }
        /// <summary>
        /// Read from DataLayer on every access. In this class it is used only to turn attribute ids
        /// into display names.
        /// </summary>
        private GameData.AttrExchangeData attrData
        {
            get { return DataLayer.Instance.attrExchangeData; }
        }

        //当前星级
        public int starLevel;
        
        //当前经验值
        public int exp;

        //当前星级表格数据
        public MasterEquipStarTemplate m_Template;

        //下一星级
        public int nextStarLevel;

        //下一星级表格数据
        public MasterEquipStarTemplate m_NextLevelTemplate;
       
        /// <summary>
        /// 表格中基础一星属性
        /// </summary>
        public Dictionary<int, int> m_DicBaseAttr = new Dictionary<int, int>();
        /// <summary>
        /// 表格中比例的一星属性
        /// </summary>
        public Dictionary<int, int> m_DicPercentAttr = new Dictionary<int, int>();
        /// <summary>
        /// 表格中总属性一星属性
        /// </summary>
        public Dictionary<int, int> m_DicAttr = new Dictionary<int, int>();
        /// <summary>
        /// 总计不含圣灵共享属性值
        /// </summary>
        public Dictionary<int, int> m_DicStarAllAttr = new Dictionary<int, int>();
        /// <summary>
        /// 表格中基础下一星属性
        /// </summary>
        public Dictionary<int, int> m_DicBaseAttrNextLevel = new Dictionary<int, int>();
        /// <summary>
        /// 表格中比例的下一星属性
        /// </summary>
        public Dictionary<int, int> m_DicPercentAttrNextLevel = new Dictionary<int, int>();
        /// <summary>
        /// 表格中总属性下一星属性
        /// </summary>
        public Dictionary<int, int> m_DicAttrNextLevel = new Dictionary<int, int>();
        /// <summary>
        /// 总计不含圣灵共享属性值
        /// </summary>
        public Dictionary<int, int> m_DicStarAllAttrNextLevel = new Dictionary<int, int>();
        #endregion

        /// <summary>
        /// Refreshes this instance for a new level. The template for _starLevel must exist; if it
        /// is missing, an error is logged and every field, dictionaries included, keeps its old
        /// value. The template for _starLevel + 1 may be missing, for example at the top level. In
        /// that case m_NextLevelTemplate becomes null and the next-level calculation changes
        /// nothing.
        /// </summary>
        public void UpdateOneStarAttr(int _equipPos, int _starLevel, int _exp)
        {
            EquipTemplateData equipTemplateData = DataLayer.Instance.equipTplData;
            MasterEquipStarTemplate slevelInfo = equipTemplateData.GetCurStarLevelEquipInfo(_starLevel);
            MasterEquipStarTemplate snextlevelInfo = equipTemplateData.GetCurStarLevelEquipInfo(_starLevel + 1);
            if (slevelInfo == null)
            {
                LSLog.LogError("not find stone data by itemid:" + starLevel);
            }
            else
            {
                // EquipPos and both templates must be assigned before the two calculations,
                // because they switch on the slot and read the templates.
                EquipPos = _equipPos;
                starLevel = _starLevel;
                exp = _exp;
                m_Template = slevelInfo;
                m_NextLevelTemplate = snextlevelInfo;
                CaculateStarCurAttr();
                CaculateStarNextAttr();
            }
        }

        /// <summary>
        /// Factory form of UpdateOneStarAttr. outData stays null when the current-level template is
        /// missing, so callers must check it. Otherwise it receives a new instance with both levels
        /// already calculated.
        /// </summary>
        public static void AddData(int _equipPos, int _starLevel, int _exp, out MasterStarData outData)
        {
            outData = null;
            EquipTemplateData equipTemplateData = DataLayer.Instance.equipTplData;
            MasterEquipStarTemplate slevelInfo = equipTemplateData.GetCurStarLevelEquipInfo(_starLevel);
            MasterEquipStarTemplate snextlevelInfo = equipTemplateData.GetCurStarLevelEquipInfo(_starLevel + 1);
            if (slevelInfo == null)
            {
                LSLog.LogError("not find stone data by itemid:" + _starLevel);
                return;
            }

            MasterStarData data = new MasterStarData();
            data.EquipPos = _equipPos;
            data.starLevel = _starLevel;
            data.exp = _exp;
            data.m_Template = slevelInfo;
            data.m_NextLevelTemplate = snextlevelInfo;
            data.CaculateStarCurAttr();
            data.CaculateStarNextAttr();
            outData = data;
        }


        /// <summary>
        /// Fills m_DicAttr with the star's own bonus and m_DicStarAllAttr with that bonus plus the
        /// matched equipment's attributes. Nothing happens when m_Template is null. The method
        /// reads masterModel, so the master equipment data must already be loaded.
        /// </summary>
        public void CaculateStarCurAttr()
        {
            if (m_Template != null)
            {
                // EquipPos is expected to be 1 to 6. There is no default branch, so any other slot
                // keeps the base and percentage tables assigned before, which are empty on a new
                // instance.
                switch (EquipPos)
                { 
                    case 1:
                        m_DicBaseAttr = m_Template.Slot1BaseAttrDic;
                        m_DicPercentAttr = m_Template.Slot1PercentAttrDic;
                        break;
                    case 2:
                        m_DicBaseAttr = m_Template.Slot2BaseAttrDic;
                        m_DicPercentAttr = m_Template.Slot2PercentAttrDic;
                        break;
                    case 3:
                        m_DicBaseAttr = m_Template.Slot3BaseAttrDic;
                        m_DicPercentAttr = m_Template.Slot3PercentAttrDic;
                        break;
                    case 4:
                        m_DicBaseAttr = m_Template.Slot4BaseAttrDic;
                        m_DicPercentAttr = m_Template.Slot4PercentAttrDic;
                        break;
                    case 5:
                        m_DicBaseAttr = m_Template.Slot5BaseAttrDic;
                        m_DicPercentAttr = m_Template.Slot5PercentAttrDic;
                        break;
                    case 6:
                        m_DicBaseAttr = m_Template.Slot6BaseAttrDic;
                        m_DicPercentAttr = m_Template.Slot6PercentAttrDic;
                        break;
                }
                // Both result dictionaries are cleared first, so calling this repeatedly replaces
                // the values instead of adding to them.
                m_DicAttr.Clear();
                m_DicStarAllAttr.Clear();
                //各基础属性赋值
                foreach (int infoAttrKey in m_DicBaseAttr.Keys)
                {
                    // Base values are copied unchanged; the percentage part is added to them
                    // below.
                    m_DicAttr[infoAttrKey] = m_DicBaseAttr[infoAttrKey];
                }
                //各百分比属性赋值
                Dictionary<int, MasterEquipData> dicMasterEquips = masterModel.m_DicMasterEquips;
                // Only the first master equipment whose template slot equals EquipPos is used. If
                // none matches, no percentage bonus is applied, and the totals equal the base
                // bonus alone.
                MasterEquipData masterEquipDataByEquipPos = null;
                foreach (int i in dicMasterEquips.Keys)
                {
                    if (dicMasterEquips[i].m_Template.EquipPos == EquipPos)
                    {
                        masterEquipDataByEquipPos = dicMasterEquips[i];
                        break;
                    }
                }
                if (masterEquipDataByEquipPos != null && masterEquipDataByEquipPos.m_DicAttr != null)
                {
                    foreach (int percentKey in m_DicPercentAttr.Keys)
                    {
                        int percentValue = m_DicPercentAttr[percentKey];
                        // Linear scan for the equipment attribute with the same id. A percentage
                        // entry whose id the equipment lacks adds nothing.
                        var it = masterEquipDataByEquipPos.m_DicAttr.GetEnumerator();
                        while (it.MoveNext())
                        {
                            if (percentKey == it.Current.Key)
                            {
                                double currValue = it.Current.Value;
                                if (m_DicBaseAttr.ContainsKey(percentKey))
                                {
                                    currValue += m_DicBaseAttr[percentKey];
                                }
                                // Percentages are in ten-thousandths and apply to the equipment
                                // value plus the star's base value; the cast truncates toward
                                // zero. Example: equipment 500, base 100 and percent 1500 give 600
                                // × 1500 × 0.0001 = 90, so m_DicAttr ends up with 100 + 90 = 190
                                // for that id.
                                int resultValue = (int)(currValue * percentValue * 0.0001);
                                if (m_DicAttr.ContainsKey(percentKey))
                                {
                                    m_DicAttr[percentKey] += resultValue;
                                }
                                else
                                {
                                    m_DicAttr[percentKey] = resultValue;
                                }
                                break;
                            }
                        }

                    }
                }

                //计算星级总天赋属性
                //不含生面共享属性值
                if (masterEquipDataByEquipPos != null && masterEquipDataByEquipPos.m_DicAttr != null)
                {
                    // Seeds the totals with the equipment's own attribute values, keyed by
                    // attribute id.
                    var iteratorMasterStarAllAttr = masterEquipDataByEquipPos.m_DicAttr.GetEnumerator();
                    while (iteratorMasterStarAllAttr.MoveNext())
                    {
                        m_DicStarAllAttr[iteratorMasterStarAllAttr.Current.Key] = iteratorMasterStarAllAttr.Current.Value;
                    }
                }

                // Adds the star bonus onto the seeded totals. Continuing the example, 500 + 190 =
                // 690. Ids that appear only in the star bonus are inserted as they are.
                var iterator = m_DicAttr.GetEnumerator();
                while (iterator.MoveNext())
                {
                    if (m_DicStarAllAttr.ContainsKey(iterator.Current.Key))
                    {
                        m_DicStarAllAttr[iterator.Current.Key] += iterator.Current.Value;
                    }
                    else
                    {
                        m_DicStarAllAttr[iterator.Current.Key] = iterator.Current.Value;
                    }
                }
             }

        }

        /// <summary>
        /// Same procedure as CaculateStarCurAttr, but it reads m_NextLevelTemplate and writes the
        /// NextLevel dictionaries, so the UI can compare two levels. When there is no next
        /// template, nothing is cleared or recomputed.
        /// </summary>
        public void CaculateStarNextAttr()
        {
            if (m_NextLevelTemplate != null)
            {
                // A slot outside 1 to 6 keeps the previous next-level tables, as in the
                // current-level switch.
                switch (EquipPos)
                { 
                    case 1:
                        m_DicBaseAttrNextLevel = m_NextLevelTemplate.Slot1BaseAttrDic;
                        m_DicPercentAttrNextLevel = m_NextLevelTemplate.Slot1PercentAttrDic;
                        break;
                    case 2:
                        m_DicBaseAttrNextLevel = m_NextLevelTemplate.Slot2BaseAttrDic;
                        m_DicPercentAttrNextLevel = m_NextLevelTemplate.Slot2PercentAttrDic;
                        break;
                    case 3:
                        m_DicBaseAttrNextLevel = m_NextLevelTemplate.Slot3BaseAttrDic;
                        m_DicPercentAttrNextLevel = m_NextLevelTemplate.Slot3PercentAttrDic;
                        break;
                    case 4:
                        m_DicBaseAttrNextLevel = m_NextLevelTemplate.Slot4BaseAttrDic;
                        m_DicPercentAttrNextLevel = m_NextLevelTemplate.Slot4PercentAttrDic;
                        break;
                    case 5:
                        m_DicBaseAttrNextLevel = m_NextLevelTemplate.Slot5BaseAttrDic;
                        m_DicPercentAttrNextLevel = m_NextLevelTemplate.Slot5PercentAttrDic;
                        break;
                    case 6:
                        m_DicBaseAttrNextLevel = m_NextLevelTemplate.Slot6BaseAttrDic;
                        m_DicPercentAttrNextLevel = m_NextLevelTemplate.Slot6PercentAttrDic;
                        break;
                }
                m_DicAttrNextLevel.Clear();
                m_DicStarAllAttrNextLevel.Clear();
                //各基础属性赋值
                foreach (int infoAttrKey in m_DicBaseAttrNextLevel.Keys)
                {
                    m_DicAttrNextLevel[infoAttrKey] = m_DicBaseAttrNextLevel[infoAttrKey];
                }
                //各百分比属性赋值
                Dictionary<int, MasterEquipData> dicMasterEquips = masterModel.m_DicMasterEquips;
                MasterEquipData masterEquipDataByEquipPos = null;
                foreach (int i in dicMasterEquips.Keys)
                {
                    if (dicMasterEquips[i].m_Template.EquipPos == EquipPos)
                    {
                        masterEquipDataByEquipPos = dicMasterEquips[i];
                        break;
                    }
                }
                if (masterEquipDataByEquipPos != null && masterEquipDataByEquipPos.m_DicAttr != null)
                {
                    foreach (int percentKey in m_DicPercentAttrNextLevel.Keys)
                    {
                        int percentValue = m_DicPercentAttrNextLevel[percentKey];
                        var it = masterEquipDataByEquipPos.m_DicAttr.GetEnumerator();
                        while (it.MoveNext())
                        {
                            if (percentKey == it.Current.Key)
                            {
                                double currValue = it.Current.Value;
                                if (m_DicBaseAttrNextLevel.ContainsKey(percentKey))
                                {
                                    currValue += m_DicBaseAttrNextLevel[percentKey];
                                }
                                // Same ten-thousandths scaling as for the current level, but the
                                // sum uses the next level's base value.
                                int resultValue = (int)(currValue * percentValue * 0.0001);
                                if (m_DicAttrNextLevel.ContainsKey(percentKey))
                                {
                                    m_DicAttrNextLevel[percentKey] += resultValue;
                                }
                                else
                                {
                                    m_DicAttrNextLevel[percentKey] = resultValue;
                                }
                                break;
                            }
                        }

                    }
                }

                //计算星级总天赋属性
                //不含生面共享属性值
                if (masterEquipDataByEquipPos != null && masterEquipDataByEquipPos.m_DicAttr != null)
                {
                    var iteratorMasterStarAllAttr = masterEquipDataByEquipPos.m_DicAttr.GetEnumerator();
                    while (iteratorMasterStarAllAttr.MoveNext())
                    {
                        m_DicStarAllAttrNextLevel[iteratorMasterStarAllAttr.Current.Key] = iteratorMasterStarAllAttr.Current.Value;
                    }
                }

                // Totals for the next level are the equipment's attributes plus the next star's
                // bonus.
                var iterator = m_DicAttrNextLevel.GetEnumerator();
                while (iterator.MoveNext())
                {
                    if (m_DicStarAllAttrNextLevel.ContainsKey(iterator.Current.Key))
                    {
                        m_DicStarAllAttrNextLevel[iterator.Current.Key] += iterator.Current.Value;
                    }
                    else
                    {
                        m_DicStarAllAttrNextLevel[iterator.Current.Key] = iterator.Current.Value;
                    }
                }
            }


        }

        //获得当前星级所有存储属性
        public List<int> GetCurStarLevelAttrIDList()
        {
            // Builds a new list of the ids in m_DicStarAllAttr, in the dictionary's enumeration
            // order. The list is empty before any calculation.
            List<int> attrIdList = new List<int>();
            var iterator = m_DicStarAllAttr.GetEnumerator();
            while (iterator.MoveNext())
            {
                attrIdList.Add(iterator.Current.Key);
            }
            return attrIdList;
        }
        //获得下一星级所有存储属性
        public List<int> GetNextStarLevelAttrIDList()
        {
            // Next-level counterpart, read from m_DicStarAllAttrNextLevel.
            List<int> attrIdList = new List<int>();
            var iterator = m_DicStarAllAttrNextLevel.GetEnumerator();
            while (iterator.MoveNext())
            {
                attrIdList.Add(iterator.Current.Key);
            }
            return attrIdList;
        }

        /// <summary>
        /// 获得当前属性的值
        /// </summary>
        /// <param name="propertyId">属性id</param>
        /// <returns></returns>
        public double GetCurStarTotalAttrDic(int propertyId)
        {
            // A missing id reads as 0, so callers need not check the id list first. The stored int
            // is widened to double.
            if (m_DicStarAllAttr.ContainsKey(propertyId))
                return m_DicStarAllAttr[propertyId];

            return 0;
        }
        /// <summary>
        /// 获得下一级属性的值
        /// </summary>
        /// <param name="propertyId">属性id</param>
        /// <returns></returns>
        public double GetNextStarTotalAttrDic(int propertyId)
        {
            // Returns 0 for ids absent from the next-level totals.
            if (m_DicStarAllAttrNextLevel.ContainsKey(propertyId))
                return m_DicStarAllAttrNextLevel[propertyId];

            return 0;
        }
        /// <summary>
        /// 属性组装（字符串 - 属性名字, 属性值），方便界面调用
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetAttrDesc()
        {
            // Maps display name to total value for the current level, with names from GetAttrName
            // called with true. If two ids yield the same name, the later one in enumeration order
            // overwrites the earlier.
            Dictionary<string, string> attrDic = new Dictionary<string, string>();
            var iterator = m_DicStarAllAttr.GetEnumerator();
            while (iterator.MoveNext())
            {
                // Id 3999 never appears in the returned map.
                if (iterator.Current.Key == 3999)//拒拦数特殊处理
                {
                    continue;
                }
                attrDic[attrData.GetAttrName(iterator.Current.Key, true)] = iterator.Current.Value.ToString();
            }
            return attrDic;
        }

        //获得当前星级比例的所有存储属性
        public List<int> GetCurOnlyStarLevelAttrIDList()
        {
            // Lists only the star's own bonus ids from m_DicAttr, without the equipment's
            // attributes.
            List<int> attrIdList = new List<int>();
            var iterator = m_DicAttr.GetEnumerator();
            while (iterator.MoveNext())
            {
                attrIdList.Add(iterator.Current.Key);
            }
            return attrIdList;
        }       
        //获得下一星级比例的所有存储属性
        public List<int> GetNextOnlyStarLevelAttrIDList()
        {
            // Next-level counterpart, read from m_DicAttrNextLevel.
            List<int> attrIdList = new List<int>();
            var iterator = m_DicAttrNextLevel.GetEnumerator();
            while (iterator.MoveNext())
            {
                attrIdList.Add(iterator.Current.Key);
            }
            return attrIdList;
        }

        /// <summary>
        /// 获得当前属性的值
        /// </summary>
        /// <param name="propertyId">属性id</param>
        /// <returns></returns>
        public double GetCurOnlyStarTotalAttrDic(int propertyId)
        {
            // Star-only bonus value for the current level; 0 when the id is absent.
            if (m_DicAttr.ContainsKey(propertyId))
                return m_DicAttr[propertyId];

            return 0;
        }
        /// <summary>
        /// 获得下一级属性的值
        /// </summary>
        /// <param name="propertyId">属性id</param>
        /// <returns></returns>
        public double GetNextOnlyStarTotalAttrDic(int propertyId)
        {
            // Star-only bonus value for the next level; 0 when the id is absent.
            if (m_DicAttrNextLevel.ContainsKey(propertyId))
                return m_DicAttrNextLevel[propertyId];

            return 0;
        }
        /// <summary>
        /// 属性组装（字符串 - 属性名字, 属性值），方便界面调用
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetOnlyAttrDesc()
        {
            // Same as GetAttrDesc, but it covers only the star bonus and passes false instead of
            // true to GetAttrName. Id 3999 is skipped here as well.
            Dictionary<string, string> attrDic = new Dictionary<string, string>();
            var iterator = m_DicAttr.GetEnumerator();
            while (iterator.MoveNext())
            {
                if (iterator.Current.Key == 3999)//拒拦数特殊处理
                {
                    continue;
                }
                attrDic[attrData.GetAttrName(iterator.Current.Key, false)] = iterator.Current.Value.ToString();
            }
            return attrDic;
        }
    }


}
