/*
 * Wraps one skill of one entity: its id and level, plus the template and level-table row looked up
 * from DataLayer when the object is built. Three factories (server item, JSON, local id) create
 * instances. The level row is fetched for the match type ModelLayer holds at creation time.
 * Display helpers resolve a level (by default the stored one) and fetch a DynamicSkillDataByLevel
 * through a one-entry cache. They then fill {n} placeholders in the configured description with
 * damage or attribute values. Helpers that read levelBaseData.configData need levelBaseData to
 * have been found.
 */
using System;
using GameData;

namespace GameModel
{
    public class SkillData
    {
        public long hero_guid = 0;
        public int skill_id = 0; //技能id
        public int level = 1; //等级
        public bool isActive = true; //是否激活

        /// <summary>
        /// Set by the factories from the level table for the match type current at creation. It is
        /// null when the table or row is missing; IsShow and GetSkillType handle that, but the
        /// description helpers require it non-null.
        /// </summary>
        public SkillLevelBaseData levelBaseData; //技能基础表
        /// <summary>
        /// Assigned only when the template table returns a row for this id at level 1; otherwise
        /// left unset.
        /// </summary>
        public XplSkillTemplateNew.StructSkillTemplateNew skillTemplateNew;

        public const int passiveAttrMax = 3;//被动技能属性最大值

        /// <summary>
        /// Holds one level's computed data; requesting a different level replaces it, so
        /// alternating between two levels recomputes each time.
        /// </summary>
        private DynamicSkillDataByLevel recordSkillDataByLevel = null; //计算好缓存（因为有些实时计算）

        public SkillLevelTempData skillLevelTpData
        {
            get
            {
                return DataLayer.Instance.skillLevelTplata;
            }
        }

        /// <summary> 根据等级获取技能的数据 </summary>
        public void GetDynamicSkillDataByLevel(out DynamicSkillDataByLevel data, int _level = 0)
        {
            // 0 means the stored level: with level 5, calls passing 0 or 5 both reuse a cache
            // built for 5.
            _level = (_level == 0 ? level : _level);

            //如果已经计算过则直接使用缓存
            if (recordSkillDataByLevel == null || recordSkillDataByLevel.m_nSkilllevel != _level)
            {
                SkillLevelTempData skillData = DataLayer.Instance.skillLevelTplata;
                MatchType curMatchType = ModelLayer.Instance.matchModuleModel.m_curMatchType;
                // The match type is read only when rebuilding. A cached entry for the same level
                // therefore keeps the match type in effect when it was built, even if the match
                // type changes later.
                recordSkillDataByLevel = new DynamicSkillDataByLevel(skill_id, curMatchType, 0, _level);
            }
            data = recordSkillDataByLevel;
        }
        public bool IsHetiSkill()
        {
            if (this.skill_id == 0)
                return false;
            // Example: 31005 gives 31005/10000 = 3 and (31005 % 10000)/1000 = 1, so true. 32005
            // gives 2005/1000 = 2, so false. Ids of 40000 and up fail the first test.
            bool isHeti = (skill_id / 10000 == 3);
            int value = this.skill_id % 10000;
            bool isYinJi = value / 1000 == 1;
            if (isHeti && isYinJi)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 界面技能的显示
        /// </summary>
        /// <returns>是否需要显示</returns>
        public bool IsShow()
        {
            if (levelBaseData == null)
            {
                return false;
            }

            // Only the value 1 counts as shown; any other value hides the skill.
            if (levelBaseData.configData.m_nIsShow == 1)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// 表示技能是主动技还是被动技
        /// </summary>
        public eSkillType GetSkillType()
        {
            if (levelBaseData != null)
            {
                return (eSkillType)levelBaseData.configData.m_nskilltype;
            }
            // Without a level row the skill is reported as passive.
            return eSkillType.SkillType_Passive;
        }
        /// <summary>
        /// 解析技能被动属性
        /// </summary>
        public void ParsePassiveAttr(ref System.Collections.Generic.Dictionary<int, float> dictAttr, ref System.Collections.Generic.List<int> listBuffID)
        {
            //属性
            if (levelBaseData != null && levelBaseData.m_paAttr != null)
            {
                // Values accumulate into the caller's dictionary, so calling this for several
                // skills sums their bonuses per attribute. Each value is the converted base plus
                // nSection times the stored level field, not a requested level. For example, a
                // base converting to 10 with nSection 2 at level 5 contributes 20.
                foreach (System.Collections.Generic.KeyValuePair<AttrID, SectionAttrValue> valuePair in levelBaseData.m_paAttr.dictAttr)
                {
                    //屏蔽怒气
                    if (valuePair.Key == AttrID.ATTR_MAX_EP)
                        continue;

                    if (dictAttr.ContainsKey((int)valuePair.Key))
                    {
                        //属性求和
                        dictAttr[(int)valuePair.Key] += (float)attrData.GetRealValueByAttrID(valuePair.Key, (double)valuePair.Value.nValue) + valuePair.Value.nSection * level;
                    }
                    else
                    {
                        dictAttr.Add((int)valuePair.Key, (float)attrData.GetRealValueByAttrID(valuePair.Key, (double)valuePair.Value.nValue) + valuePair.Value.nSection * level);
                    }
                }
            }

            //BUFF功能
            if (levelBaseData != null)
            {
                int buffCount = levelBaseData.m_listBuffID.Count;
                for (int i = 0; i < buffCount; ++i)
                {
                    // Buff ids are appended without de-duplication, so an id carried by two skills
                    // appears twice in the caller's list.
                    listBuffID.Add(levelBaseData.m_listBuffID[i]);
                }
            }
        }

        /// <summary>
        /// Only id and level change; levelBaseData and skillTemplateNew are not looked up again for
        /// the new values.
        /// </summary>
        public void UpdateData(protocol.SkillItem item)
        {
            if (item == null)
                return;

            this.skill_id = item.skill_id;
            this.level = item.level;
        }

        public static void AddData(protocol.SkillItem item, out SkillData skillData)
        {
            SkillData tempData = new SkillData();

            tempData.skill_id = item.skill_id;
            tempData.level = item.level;

            // The template is requested at level 1 regardless of item.level.
            SkillTemplateData skillxlstemplate = DataLayer.Instance.skillTplata;
            XplSkillTemplateNew.StructSkillTemplateNew tempStructSkillTemplate = null;
            if (skillxlstemplate.GetSkillData(item.skill_id, 1, ref tempStructSkillTemplate))
            {
                tempData.skillTemplateNew = tempStructSkillTemplate;
            }

            MatchType curMatchType = ModelLayer.Instance.matchModuleModel.m_curMatchType;
            SkillLevelTempData skillLevelData = DataLayer.Instance.skillLevelTplata;
            if (skillLevelData != null)
                tempData.levelBaseData = skillLevelData.GetSkillLevelBaseData(tempData.skill_id, curMatchType);
            else
            {
                UnityEngine.Debug.LogError("skill level or skill level pvp not find skillid" + tempData.skill_id);
            }

            skillData = tempData;
        }

        /// <summary>
        /// Unlike the protocol factory, no template is looked up, so skillTemplateNew stays unset
        /// for skills built from JSON. No error is logged when the level table is absent.
        /// </summary>
        public static void AddData(LitJson.JsonData arg, out SkillData skillData)
        {
            SkillData tempData = new SkillData();
            tempData.skill_id = (Int32)arg["skill_id"];
            tempData.level = (Int32)arg["level"];

            MatchType curMatchType = ModelLayer.Instance.matchModuleModel.m_curMatchType;
            SkillLevelTempData skillLevelData = DataLayer.Instance.skillLevelTplata;
            if (skillLevelData != null)
                tempData.levelBaseData = skillLevelData.GetSkillLevelBaseData(tempData.skill_id, curMatchType);
            skillData = tempData;
        }

        /// <summary>
        /// 技能本地初始化
        /// </summary>
        public static void InitLocalSkillData(int skill_id, int level, out SkillData skillData)
        {
            SkillData tempData = new SkillData();
            tempData.skill_id = skill_id;
            tempData.level = level;

            MatchType curMatchType = ModelLayer.Instance.matchModuleModel.m_curMatchType;
            SkillLevelTempData skillLevelData = DataLayer.Instance.skillLevelTplata;
            SkillTemplateData skillxlstemplate = DataLayer.Instance.skillTplata;

            XplSkillTemplateNew.StructSkillTemplateNew tempStructSkillTemplate = null;

            // Same lookups as the protocol factory: template at level 1, level row for the current
            // match type.
            if (skillxlstemplate.GetSkillData(skill_id, 1, ref tempStructSkillTemplate))
            {
                tempData.skillTemplateNew = tempStructSkillTemplate;
            }

            if (skillLevelData != null)
                tempData.levelBaseData = skillLevelData.GetSkillLevelBaseData(tempData.skill_id, curMatchType);
            skillData = tempData;
        }

        /// <summary>
        /// 获得当前技能等级
        /// </summary>
        public int SkillLevel
        {
            get
            {
                // The level comes from the highest level SkillModelData has recorded for this
                // skill's template sort, not from the level field. Skills that
                // entityTempData.IsHetiSkill accepts use the player's PEA_HESHENG_LEVEL attribute
                // instead.
                int skillCommonLevel = skillModelData.GetCommonSkillLevelBySort(this.skillTemplateNew.m_nSort);
                if (DataLayer.Instance.entityTempData.IsHetiSkill(this.skill_id))
                {
                    skillCommonLevel = ModelLayer.Instance.playerModel.GetPlayerAttrInt(PlayerAttrID.PEA_HESHENG_LEVEL);
                }
                return skillCommonLevel;
            }
        }

        /// <summary>
        /// 获取技能的伤害文本(比百分比)
        /// </summary>
        public string GetSkillDamageDesc(int _level = -1)
        {
            // -1 selects the stored level; 0 would also fall back to it inside
            // GetDynamicSkillDataByLevel.
            if (_level == -1)
                _level = level;

            DynamicSkillDataByLevel data;
            GetDynamicSkillDataByLevel(out data, _level);
            //伤害比
            float percent = data.GetDamageAttrById((int)AttrID.ATTR_SKILL_PERCENT_DAMAGE);
            // The stored value is a ratio: 1.25 becomes 125, shown as "125%". The int cast
            // truncates, so 0.999 shows "99%".
            percent = 100.0f * (percent);
            string valuestr = ((int)percent) + "%";

            return valuestr;
        }

        /// <summary>
        /// 替换描述中{0}、{1}的模板
        /// </summary>
        public string GetSkillDesc(int _level = -1)
        {
            if (_level == -1)
                _level = level;

            DynamicSkillDataByLevel data;
            GetDynamicSkillDataByLevel(out data, _level);

            // levelBaseData must be non-null here, since the template text is read before any
            // check.
            string desc = levelBaseData.configData.m_strLanguageDescription;
            if (data == null)
                return desc.Replace("{0}", "0");

            // Each placeholder is replaced wherever it occurs. {0} takes the percent damage
            // formatted as in GetSkillDamageDesc, and {1} takes the fixed damage truncated to an
            // integer. Other placeholders are left as written.
            if (desc.IndexOf("{0}") != -1)
            {//{0}为伤害比
                float percent = data.GetDamageAttrById((int)AttrID.ATTR_SKILL_PERCENT_DAMAGE);
                percent = 100.0f * (percent);
                string valuestr = ((int)percent) + "%";
                desc = desc.Replace("{0}", valuestr);
            }
            if (desc.IndexOf("{1}") != -1)
            {//{1}为固定伤害值
                float value = data.GetDamageAttrById((int)AttrID.ATTR_SKILL_FIXED_DAMAGE);
                string valuestr = ((int)value) + "";
                desc = desc.Replace("{1}", valuestr);
            }

            return desc;
        }

        public float GetSkillDamagePercent(int _level = -1)
        {
            if (_level == -1)
                _level = level;
            DynamicSkillDataByLevel data;
            GetDynamicSkillDataByLevel(out data, _level);
            // Returns the raw ratio, not multiplied by 100.
            return data.GetDamageAttrById((int)AttrID.ATTR_SKILL_PERCENT_DAMAGE);
        }

        public float GetSkillDamageFixed(int _level = -1)
        {
            if (_level == -1)
                _level = level;
            DynamicSkillDataByLevel data;
            GetDynamicSkillDataByLevel(out data, _level);
            return data.GetDamageAttrById((int)AttrID.ATTR_SKILL_FIXED_DAMAGE);
        }

        /// <summary>
        /// 获得配置表的简洁描述
        /// </summary>
        public string GetSkillDescription(int _level = -1)
        {
            if (_level == -1)
                _level = level;

            // Returns the description template with its {n} placeholders untouched, so the chosen
            // level does not change the text.
            return levelBaseData.configData.m_strLanguageDescription;
        }

        /// <summary>
        /// 获取被动技能的属性描述文本
        /// </summary>
        public string GetPassiveSkillDesc(int _level = -1)
        {
            if (_level == -1)
                _level = level;

            DynamicSkillDataByLevel data;
            GetDynamicSkillDataByLevel(out data, _level);

            string desc = levelBaseData.configData.m_strLanguageDescription;
            if (data == null)
                return desc;
            if (data != null && levelBaseData.m_paAttr != null)
            {
                //被动技能最多有三个属性
                int count = 0; string key, value;
                // Placeholders are filled in the dictionary's enumeration order: the first non-EP
                // attribute whose index placeholder exists fills {0}, the next {1}, up to {2}.
                // count only advances on a match. So if the text lacks {0}, every attribute is
                // tried against {0} and nothing is replaced.
                foreach (var item in levelBaseData.m_paAttr.dictAttr)
                {
                    //屏蔽怒气
                    if (item.Key == AttrID.ATTR_MAX_EP)
                        continue;

                    if (count >= passiveAttrMax)
                        break;

                    key = "{" + count + "}";
                    if (desc.IndexOf(key) != -1)
                    {
                        float vale = (float)attrData.GetRealValueByAttrID(item.Key, (double)item.Value.nValue);
                        // Unlike ParsePassiveAttr this uses the requested level: base 10, nSection
                        // 2, _level 3 gives 16. The result is formatted by GetAttrValueView and
                        // prefixed with the attribute name and "+".
                        vale += item.Value.nSection * _level;
                        value = attrData.GetAttrValueView(item.Key, vale);
                        value = attrData.GetAttrName((int)item.Key) + "+" + value;
                        desc = desc.Replace(key, value);
                        ++count;
                    }
                }
            }

            return desc;
        }

        /// <summary>
        /// Looked up on each access, so it follows whatever instance ModelLayer currently holds.
        /// </summary>
        private SkillModelData skillModelData
        {
            get { return ModelLayer.Instance.skillModelData; }
        }

        private AttrExchangeData attrData
        {
            get { return DataLayer.Instance.attrExchangeData; }
        }
    }
}
