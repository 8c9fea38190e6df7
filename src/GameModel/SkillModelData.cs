/*
 * Keeps every entity's skills in skillDic, keyed by guid with 0 for the main character, filled
 * from server skill lists, player data or local skill-id lists. Server data either merges into an
 * existing EntitySkillData or builds a new one. UpdateData also records the highest level seen per
 * skill sort 1 to 4, which SkillData.SkillLevel reads back. Lookups go through GetEntitySkillData,
 * which refuses key 0, so the display helpers build local data under the template id when no guid
 * is given. Initialize creates the dictionaries and must run before any other call.
 */
using System;
using System.Collections.Generic;
using GameData;
using UnityEngine;

namespace GameModel
{
    public class SkillModelData : ModelData
    {
        public List<SkillData> baseSkillList = new List<SkillData>();
        public List<SkillData> middleSkillList = new List<SkillData>();
        public List<SkillData> advanceSkillList = new List<SkillData>();

        public Dictionary<long, EntitySkillData> skillDic; //服务器发的值和本地的值，主角KEY为0
        private Dictionary<int, int> buddyRuneDetailDic;//0->RUNEPOS_TYPE.RUNEPOS_TYPE_COUNT, rune_id
        private Dictionary<int, int> skillLevelDict;//技能等级分类相同只记录最高等级 0->技能分类

        #region ModelData 的接口方法
        public override bool Initialize()
        {
            skillDic = new Dictionary<long, EntitySkillData>();
            buddyRuneDetailDic = new Dictionary<int, int>();
            skillLevelDict = new Dictionary<int, int>();
            return true;
        }
        #endregion

        /// <summary>
        /// Empties the dictionaries but keeps the instances, so the model stays usable without
        /// another Initialize.
        /// </summary>
        public void ClearModelData()
        {
            if (skillDic != null)
                skillDic.Clear();
            if (buddyRuneDetailDic != null)
                buddyRuneDetailDic.Clear();
            if (skillLevelDict != null)
                skillLevelDict.Clear();
        }

        /// <summary>
        /// 初始化本地数据，以备切磋等需要用到
        /// </summary>
        public void InitLocalData(long heroId, List<int> skills)
        {
            EntitySkillData tempEntitySkillData = null;
            EntitySkillData.InitLocalData(heroId, skills, out tempEntitySkillData);
            // Any existing entry for heroId, including one built from server data, is replaced by
            // the locally built one at level 1.
            if (skillDic.ContainsKey(heroId))
                skillDic[heroId] = tempEntitySkillData;
            else
                skillDic.Add(heroId, tempEntitySkillData);
        }

        /// <summary>
        /// 更新技能数据,单条数据
        /// </summary> 
        public void UpdateOneData(protocol.SkillDetailInfo data)
        {
            if (data == null)
                return;
            long heroIdKey = 0; 
            // The guid becomes the key directly, so main-character data (guid 0) lands under key
            // 0, which GetEntitySkillData does not return.
            heroIdKey = (long)data.guid;

            EntitySkillData entitySkillData;
            if (skillDic.ContainsKey(heroIdKey))
            {
                entitySkillData = skillDic[heroIdKey];
                // Merging keeps existing SkillData objects and only adds or updates the skills in
                // data; skills absent from data remain.
                entitySkillData.ParseData(data);
            }
            else
            {
                EntitySkillData.AddData(data, out entitySkillData);
                skillDic.Add(heroIdKey, entitySkillData);
            }
            // Listeners are notified after every single update, merge or new entry. UpdateData and
            // ParseData do not broadcast.
            Global.Messenger.Broadcast<bool>(DgMsgID.DgMsgBuddySkillChg, true);
        }

        public void UpdateRuneDetailInfoList(List<protocol.RuneDetailInfo> infoList)
        {
            if (infoList == null)
                return;
            for (int index = 0; index < infoList.Count; index++)
            {
                // Indexer assignment, so a later entry for the same rune_pos overwrites an earlier
                // one; positions not in the list keep their previous rune.
                buddyRuneDetailDic[infoList[index].rune_pos] = infoList[index].rune_id;
            }
        }

        public int GetBuddyRuneID(int runePos)
        {
            int runeID = 0;
            // A position never received yields 0 from TryGetValue.
            buddyRuneDetailDic.TryGetValue(runePos, out runeID);

            return runeID;
        }

        /// <summary>
        /// 更新技能数据,多条
        /// </summary> 
        public void UpdateData(List<protocol.SkillDetailInfo> data)
        {
            long guidKey = 0; 
            EntitySkillData guidEntitySkillData = null;
           
            if (data== null) return;

            for (int n = 0; n < data.Count; n++)
            {
                guidKey = (long)data[n].guid;

                // Any existing entry is removed first, so each listed entity is rebuilt through
                // AddData. Skills the server no longer lists disappear, unlike UpdateOneData,
                // which merges.
                if (skillDic.ContainsKey(guidKey)) skillDic.Remove(guidKey);
                if (skillDic.ContainsKey(guidKey))
                {  // 存在，则更新数据
                    guidEntitySkillData = skillDic[guidKey];
                    guidEntitySkillData.ParseData(data[n]);
                }
                else
                { //否则插入便于以后快速查阅
                    EntitySkillData.AddData(data[n], out guidEntitySkillData);
                    skillDic.Add(guidKey, guidEntitySkillData);
                }
            }

            // guidEntitySkillData holds the entity from the last list element, so only that
            // entity's skills feed the per-sort maxima. With an empty list it stays null and
            // nothing is recorded.
            if (guidEntitySkillData != null)
            {
                foreach (var tempSkillData in guidEntitySkillData.heroSkillDic.Values)
                {
                    if (tempSkillData.levelBaseData == null)
                    {
                        UnityEngine.Debug.LogError("tempSkillData.skill_id not find in heroSkillDic" + tempSkillData.skill_id);
                        continue;
                    }
                    int skillSort = tempSkillData.levelBaseData.configData.m_ntype;
                    // Only sorts 1 to 4 are tracked; 0 and anything above 4 are skipped.
                    if (skillSort < 1 || skillSort > 4)
                    {
                        //技能分类为0的共享技能只显示不划分等级
                        continue;
                    }
                    SetSkillLevelBySort(skillSort, tempSkillData.level);
                }
            }
        }

        /// <summary>
        /// 记录某个技能等级分类最大值
        /// 一般拿来区分前置技能等级，用于计算顿悟技能
        /// </summary> 
        public void SetSkillLevelBySort(int skillSort, int skillLevel)
        {         
            int currentLevel;
            // Keeps the maximum and never lowers it: sort 2 set to 3, then 5, then 4 ends at 5.
            // Only ClearModelData resets it.
            if (!skillLevelDict.TryGetValue(skillSort, out currentLevel) || skillLevel > currentLevel)
                skillLevelDict[skillSort] = skillLevel;
        }

        /// <summary>
        /// 获得某个技能分类最高等级
        /// </summary> 
        public int GetCommonSkillLevelBySort(int skillSort)
        {
            int skillLevel = 0;
            // Sorts never recorded give 0.
            skillLevelDict.TryGetValue(skillSort, out skillLevel);
            return skillLevel;
        }

        /// <summary>
        /// 技能数据,直接从别的地方解析出来的数据
        /// </summary>
        public void ParseData(protocol.PlayerData data)
        {
            // Merges the same way as UpdateOneData, but sends no broadcast and records no per-sort
            // levels.
            if (data == null || data.skilllist == null)
            {
                return;
            }

            List<protocol.SkillDetailInfo> heroSkillData = data.skilllist;

            EntitySkillData entitySkillData;
            int totalNum = heroSkillData.Count;
            protocol.SkillDetailInfo info = null;
            for (int i = 0; i < totalNum; i++)
            {
                info = heroSkillData[i];
                // Null entries in the list are skipped rather than failing the whole update.
                if (info == null)
                {
                    continue;
                }

                if (skillDic.ContainsKey((long)info.guid))
                {  // 存在，则更新数据
                    entitySkillData = skillDic[(long)info.guid];
                    entitySkillData.ParseData(info);
                }
                else
                { //否则插入便于以后快速查阅
                    EntitySkillData.AddData(info, out entitySkillData);
                    skillDic.Add((long)info.guid, entitySkillData);
                }
            }
        }

        /// <summary>
        /// 得到伙伴，副官的技能数据,
        /// 注意：主角（KEY为0）的技能，此方法是无效的。
        /// </summary>
        public void GetEntitySkillData(long hero_userid, out EntitySkillData data)
        {
            if (skillDic == null || skillDic.Count == 0)
            {
                data = null;
                return;
            }

            // Key 0 is rejected without logging even when an entry exists; only a missing non-zero
            // key is logged.
            if (hero_userid == 0)
            {
                data = null;
                return;
            }

            if (skillDic.ContainsKey(hero_userid))
            {
                data = skillDic[hero_userid];
            }
            else
            {
                data = null;
                LSLog.LogError("GetEntitySkillData is null ! hero_id=" + hero_userid);
            }

        }

        /// <summary>
        /// 获取技能内所有元素属性
        /// </summary>
        public List<int> GetHeroSkillElementAttrIDList(long hero_userID)
        {
            List<int> list = new List<int>();
            EntitySkillData entitySkillData = null;
            GetEntitySkillData(hero_userID, out entitySkillData);
            if (entitySkillData != null)
            {
                foreach (var tempSkillData in entitySkillData.heroSkillDic.Values)
                {
                    if (tempSkillData.levelBaseData != null)
                    {
                        // Only skills flagged as shown whose template sort is 2 to 5 count.
                        // skillTemplateNew must be set for any skill that has a level row.
                        if (tempSkillData.levelBaseData.configData.m_nIsShow == 1 &&   //是否显示
                        tempSkillData.skillTemplateNew.m_nSort > 1 &&  //过滤掉1（普通攻击）
                        tempSkillData.skillTemplateNew.m_nSort <= 5) //过滤掉5以上
                        {
                            // Each element type is collected once, in first-seen order.
                            if(!list.Contains((int)tempSkillData.levelBaseData.souBaseDamage.eEleType))
                            {
                                list.Add((int)tempSkillData.levelBaseData.souBaseDamage.eEleType);
                            }
                        }
                    }
                    else
                    {
                        LSLog.LogError(tempSkillData.skill_id + "该技能ID无数据");
                    }
                }
            }

            //转换成属性表里面的ID
            List<int> newList = new List<int>();
            EntityTempData entityTempData = DataLayer.Instance.entityTempData;
            for (int i = 0; i < list.Count; i++)
            {
                int elementAttrID = entityTempData.GetElementAttrID(list[i]);
                // Element types mapping to attribute id 0 are dropped, so the result can be
                // shorter than the distinct type list.
                if (elementAttrID != 0)
                {
                    newList.Add(elementAttrID);
                }
            }
            return newList;
        }
        /// <summary>
        /// 得到指定的技能数据
        /// </summary>
        public void GetSkillData(long hero_userid, int skillId, out SkillData data)
        {
            EntitySkillData entitySkillData;
            GetEntitySkillData(hero_userid, out entitySkillData);

            if (entitySkillData == null)
            {
                data = null;
                return;
            }

            if (entitySkillData.heroSkillDic.TryGetValue(skillId, out data)) return;

            data = null;
            return;
        }

        /// <summary>
        /// 得到指定的技能数据
        /// </summary>
        public void GetSkillLevels(long hero_userid, int skillId, out SkillLevelBaseData data)
        {
            SkillData skillData;
            GetSkillData(hero_userid, skillId, out skillData);
            if (skillData == null)
            {
                data = null;
                return;
            }

            // Null when the entity, the skill or the skill's level row is missing.
            data = skillData.levelBaseData;
        }

        #region 获取技能列表
        public List<SkillData> GetBaseSkillByType(int tempID, long guid)
        {
            EntityTempData entityTempData = DataLayer.Instance.entityTempData;
            EntityTplData entityTplData = entityTempData.GetEntityTempByID(tempID);

            EntitySkillData entitySkillData;
            GetEntitySkillData(guid, out entitySkillData);
            if (entitySkillData == null)
            {
                // With guid 0 the local data is stored under the template id instead, because key
                // 0 is never returned. For example, tempID 1201 with guid 0 builds and reads entry
                // 1201. Local skills come from the template's dicListSkill[0] at level 1.
                long guid_ = 0;
                if (guid == 0)
                {
                    guid_ = tempID;
                }
                else
                {
                    guid_ = guid;
                }
                InitLocalData(guid_, entityTplData.dicListSkill[0]);
                GetEntitySkillData(guid_, out entitySkillData);
            }
            
            List<SkillData> baseSkillList = new List<SkillData>();
            if (entitySkillData != null)
            {
                SkillData tempSkillData = null;
                foreach (var item in entitySkillData.heroSkillDic.Values)
                {
                    tempSkillData = item;
                    // Skills without a level row or config are skipped silently.
                    if (tempSkillData.levelBaseData == null || tempSkillData.levelBaseData.configData == null)
                    {
                        continue;
                    }
                    int sortID = tempSkillData.levelBaseData.configData.m_ntype;
                    // Only sorts 1 to 4 are returned.
                    if (sortID >= 1 && sortID <= 4)
                    {
                        baseSkillList.Add(tempSkillData);
                    }
                }

                return baseSkillList;
            }
            else
            {
                //jh
                BuddyJHData entityJhData = new BuddyJHData();
                entityJhData.jhData = DataLayer.Instance.entityTempData.GetBuddyJhByTplID(tempID);

                List<SkillData> curJHData = new List<SkillData>();
                for (int j = 0; j < entityJhData.jhData.skillShowList.Count; j++)
                {
                    for (int i = 0; i < baseSkillList.Count; i++)
                    {
                        if (baseSkillList[i].skill_id == entityJhData.jhData.skillShowList[j])
                        {
                            curJHData.Add(baseSkillList[i]);
                        }
                    }
                }
                return curJHData;
            }

            
            
        }

        public List<SkillData> GetShowSkill(int tempID, long guid)
        {
            List<SkillData> baseSkillList = new List<SkillData>();
            // May create and store local entity data as a side effect when none exists for the
            // resolved key.
            List<SkillData> allSkillList= GetBaseSkillByType(tempID, guid);
            for (int i = 0; i < allSkillList.Count; i++)
            {
                SkillData tempSkillData = allSkillList[i];
                int sortID = tempSkillData.levelBaseData.configData.m_ntype;
                if (sortID >= 1 && sortID <= 4)
                {
                    baseSkillList.Add(tempSkillData);
                }
            }
            return baseSkillList;
        }
        #endregion
    }
}
