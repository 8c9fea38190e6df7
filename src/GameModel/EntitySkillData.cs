/*
 * Holds one entity's skills keyed by skill id, built from a server SkillDetailInfo or from a local
 * list of skill ids. AddData and InitLocalData create the instance and its dictionary. ParseData
 * later merges more server items into it, so it needs an instance made by one of those two. Every
 * SkillData placed in the dictionary gets the owner's hero_guid copied onto it.
 */
using System.Collections.Generic;
using GameData;
using UnityEngine;
namespace GameModel
{
    public class EntitySkillData
    {
        public long hero_guid = 0; //隶属的OBJ对象，主角为0,只是起到索引的作用

        /// <summary>
        /// Stays null until AddData or InitLocalData assigns it; ParseData dereferences it without
        /// a check.
        /// </summary>
        public Dictionary<int, SkillData> heroSkillDic; //技能

        public void ParseData(protocol.SkillDetailInfo info)
        {
            if (info.skill_items == null)
            {
                return;
            }

            SkillData tempSkillData = null;
            protocol.SkillItem skillItem = null;
            int totalNum = info.skill_items.Count;
            for (int i = 0; i < totalNum; i++)
            {
                skillItem = info.skill_items[i];
                if (skillItem == null)
                {
                    continue;
                }

                // An id already present keeps its SkillData object and the table rows looked up
                // for it; only skill_id and level are overwritten. An unseen id gets a freshly
                // built SkillData.
                if (heroSkillDic.TryGetValue(skillItem.skill_id, out tempSkillData))
                {  // 存在，则更新数据
                    tempSkillData.UpdateData(skillItem);
                }
                else
                { //否则插入便于以后快速查阅
                    SkillData.AddData(skillItem, out tempSkillData);
                    tempSkillData.hero_guid = this.hero_guid;
                    heroSkillDic.Add(tempSkillData.skill_id, tempSkillData);
                }
            }
        }

        public static void AddData(protocol.SkillDetailInfo info, out EntitySkillData heroSkillData)
        {
            EntitySkillData tempData = new EntitySkillData();

            // A guid of 0 leaves the default in place, so the main character's entry keeps
            // hero_guid 0.
            long tempGuid = info.guid;
            if (tempGuid != 0)
            {
                tempData.hero_guid = (long)tempGuid;
            }

            tempData.heroSkillDic = new Dictionary<int, SkillData>();

            SkillData tempSkillData;
            foreach (protocol.SkillItem skillItem in info.skill_items)
            {
                SkillData.AddData(skillItem, out tempSkillData);
                tempSkillData.hero_guid = tempData.hero_guid;
                // Dictionary.Add throws ArgumentException if the same skill_id appears twice in
                // info.skill_items. InitLocalData instead logs the duplicate and keeps the first.
                tempData.heroSkillDic.Add(tempSkillData.skill_id, tempSkillData);
            }

            heroSkillData = tempData;
        }

        /// <summary>
        /// 初始化本地数据
        /// </summary>
        public static void InitLocalData(long guid, List<int> skills, out EntitySkillData heroSkillData)
        {
            EntitySkillData tempData = new EntitySkillData();
            tempData.hero_guid = guid;
            tempData.heroSkillDic = new Dictionary<int, SkillData>();

            SkillData tempSkillData;
            for (int i = 0; i < skills.Count; ++i)
            {
                // Locally built skills always start at level 1.
                SkillData.InitLocalSkillData(skills[i], 1, out tempSkillData);
                //本地构造的时候没有hero_guid 导致错误
                tempSkillData.hero_guid = tempData.hero_guid;
                if (!tempData.heroSkillDic.ContainsKey(tempSkillData.skill_id))
                    tempData.heroSkillDic.Add(tempSkillData.skill_id, tempSkillData);
                else
                {
                    //同一技能ID本地构造， 目前不知道是怎么导致的
                    UnityEngine.Debug.LogError("重复技能ID" + tempSkillData.skill_id);
                }
            }

            heroSkillData = tempData;
        }
    }
}
