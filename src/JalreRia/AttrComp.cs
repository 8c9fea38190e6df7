/*
 * Stores an entity's attributes in per-type dictionaries keyed by the int value of AttrID. There
 * are tables for numbers, strings and booleans, plus an alternate peak number table selected by
 * bIsUsePeak. Init takes the entity and construction parameters, creates the string and boolean
 * tables, and stores the default skill list and recovery values from the template data. Getters
 * return a neutral value (0, false, null or -1) for missing entries, and setters insert or
 * overwrite. The numeric block size attributes are also read to add the entity to, or remove it
 * from, the ground pick manager as a blocker.
 */
using System;
using System.Collections.Generic;
using GameData;

namespace JalreRia
{
    /// <summary>
    /// 角色属性通用页卡
    /// </summary>
    public class AttrComp : GameComponent
    {
        public static readonly int MaxAttrPre = 500;

        /// <summary>
        /// 初始化属性
        /// </summary>
        public override void Init(object obj)
        {
            // Only the string and boolean tables are created here. The numeric and peak tables
            // start null, and GetAttrDouble reads 0 while they are unset.
            m_dictAttrStr = new Dictionary<int, string>();
            m_dictAttrBool = new Dictionary<int, bool>();

            // m_Parent must be an EntityBase and obj must be a sEntityConstructionParam; otherwise
            // the cast throws.
            m_trunk = (EntityBase)m_Parent;
            sEntityConstructionParam param = (sEntityConstructionParam)obj;
            ParseSkill(ref param);
            ParseRecoverValue(ref param);
        }

        /// <summary>
        ///  清理属性
        /// </summary>
        public override void Destroy()
        {
            // After Destroy every table is null, so the string, boolean and set calls would throw
            // if called again.
            base.Destroy();
            m_dictAttrDouble = null;
            m_dictAttrStr = null;
            m_dictAttrBool = null;
            m_dictPeakAttrDouble = null;
            m_trunk = null;
            m_BaseAddAttr = null;
            dictRecoverValue = null;
        }

        /// <summary>
        /// 解析属性
        /// </summary>
        protected virtual void ParseAttr(ref sEntityConstructionParam param)
        {

        }
        #region 字符串类型
        public string GetAttrStr(GameData.AttrID id)
        {
            if (m_dictAttrStr.ContainsKey((int)id))
            {
                return m_dictAttrStr[(int)id];
            }
            // A missing id reads as null, so callers cannot tell a missing string from one stored
            // as null.
            return null;
        }

        /// <summary>
        /// Upsert: an existing id is overwritten, and a new one is added.
        /// </summary>
        public void SetAttrStr(GameData.AttrID id, string value)
        {
            if (m_dictAttrStr.ContainsKey((int)id))
            {
                m_dictAttrStr[(int)id] = value;
            }
            else
            {
                m_dictAttrStr.Add((int)id, value);
            }
        }
        #endregion
        #region 布尔类型
        public Boolean GetAttrBool(GameData.AttrID id)
        {
            if (m_dictAttrBool.ContainsKey((int)id))
            {
                return m_dictAttrBool[(int)id];
            }
            // A missing id reads as false.
            return false;
        }

        public void SetAttrBool(GameData.AttrID id, Boolean value)
        {
            if (m_dictAttrBool.ContainsKey((int)id))
            {
                m_dictAttrBool[(int)id] = value;
            }
            else
            {
                m_dictAttrBool.Add((int)id, value);
            }
        }
        #endregion

        public int GetSkillIDByIndex(int nIndex)
        {
            // Out-of-range indexes, including negative ones, return -1 instead of throwing.
            if (nIndex < 0 || nIndex >= m_skillList.Count)
                return -1;

            return m_skillList[nIndex];
        }

        #region 数字类型

        public double GetAttrBySortAndType(eAttrSkillUseType type, int nSort)
        {
            double val = 0.0f;

            return val;
        }

        protected void ParseSkill(ref sEntityConstructionParam param)
        {
            // Only the list under key 0 of the template's skill lists is used.
            m_skillList = param.tpltData.dicListSkill[0];//父类读默认，子类修改
        }

        protected void ParseRecoverValue(ref sEntityConstructionParam param)
        {
            // The template's dictionary object itself is stored, not a copy, so GetRecoverValue
            // hands out that same instance.
            dictRecoverValue = param.tpltData.dictRecoverValue;
        }

        public Dictionary<GameData.AttrID, float> GetRecoverValue()
        {
            return dictRecoverValue;
        }

        /// <summary>
        /// 获取数值属性
        /// </summary>
        public double GetAttrDouble(GameData.AttrID id)
        {
            return GetAttrDouble((int)id);
        }

        public double GetAttrDouble(int id)
        {
            double value = 0;
            try
            {
                // bIsUsePeak switches every numeric read to the peak table. A null peak table logs
                // an error and reads 0.
                if (m_bIsUsePeak)
                {
                    if (m_dictPeakAttrDouble != null)
                    {
                        if (m_dictPeakAttrDouble.TryGetValue(id, out value))
                        {
                            return value;
                        }
                    }
                    else
                    {
                        LSLog.LogError("peak attr is null");
                    }

                }
                else
                {
                    // A missing id reads as 0. So does any lookup that throws, for example on a
                    // null table, and the catch logs it as warnings.
                    if (m_dictAttrDouble.TryGetValue(id, out value))
                    {
                        return value;
                    }
                }

                return 0;
            }
            catch (Exception ex)
            {
                LSLog.LogWarning(ex.Message);
                LSLog.LogWarning("the attrID:" + id + "not exist!");
                return 0;
            }
        }

        /// <summary>
        /// 设置数值属性
        /// </summary>
        public virtual void SetAttrDouble(GameData.AttrID id, double value)
        {
            // Writes always go to the working table and never to the peak one, even while
            // bIsUsePeak is set.
            if (m_dictAttrDouble.ContainsKey((int)id))
            {
                m_dictAttrDouble[(int)id] = value;
            }
            else
            {
                m_dictAttrDouble.Add((int)id, value);
            }
        }
        #endregion

        public int GetSkillCount()
        {
            return m_skillList.Count;
        }

        public void MakeBlockAttr()//添加阻挡孔
        {
            // Block sizes are stored as doubles and truncated to int, so 2.9 becomes 2.
            // RemoveBlockAttr makes the same call with false.
            WorldManager.Instance().pickManager.AddBlocker(m_trunk, (int)GetAttrDouble(AttrID.AttrID_blockr),
                (int)GetAttrDouble(AttrID.AttrID_blockz), true);
        }

        public void RemoveBlockAttr()//去除阻挡孔
        {
            WorldManager.Instance().pickManager.AddBlocker(m_trunk, (int)GetAttrDouble(AttrID.AttrID_blockr),
                (int)GetAttrDouble(AttrID.AttrID_blockz), false);
        }

        /// <summary>
        /// 实际生效属性列表
        /// </summary>
        protected Dictionary<int, double> m_dictAttrDouble = null;//数值

        protected Dictionary<int, string> m_dictAttrStr = null;//字符
        protected Dictionary<int, bool> m_dictAttrBool = null;//布尔


        /// <summary>
        /// 峰值属性列表
        /// </summary>
        protected Dictionary<int, double> m_dictPeakAttrDouble = null;

        public bool bIsUsePeak
        {
            get { return m_bIsUsePeak; }
            set { m_bIsUsePeak = value; }
        }
        /// <summary>
        /// 附加属性
        /// </summary>
        protected BaseItem m_BaseAddAttr = null;

        private float m_fLastSecondTime = 0.0f;
        private float m_fLastAddEnergyTime = 0.0f;
        protected Dictionary<GameData.AttrID, float> dictRecoverValue = null;
        protected List<int> m_skillList;
        protected EntityBase m_trunk;
        protected bool m_bIsUsePeak = false;
    }
}
