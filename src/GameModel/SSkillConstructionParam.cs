/*
 * Bundles the inputs used to build a skill: the caster, skill id, slot index, level and skill
 * type. The constructor defaults the level to 1 and the type to a normal skill.
 */
using GameData;
using Tableload;
using UnityEngine;
using JalreRia;

namespace GameModel
{
    /// <summary>
    /// 技能构造器提供的外部接口
    /// </summary>
    public class SSkillConstructionParam
    {
        /// <summary>/该技能使用者</summary>
        public EntityBase entity;

        /// <summary>技能ID </summary>
        public int nSkillID = 0;

        /// <summary>技能位置或者索引（1..N or FuJiID） </summary>
        public int nIndex = 0;

        /// <summary>技能等级 </summary>
        public int nLevel = 0;

        /// <summary>技能类型 </summary>
        public eSkillType type = eSkillType.skill;

        public SSkillConstructionParam(int nSkillID, int nIndex, IBase entity, int nLevel = 1, eSkillType type = eSkillType.skill)
        {
            this.nSkillID = nSkillID;
            this.nIndex = nIndex;
            this.nLevel = nLevel;
            // The cast throws InvalidCastException if entity is an IBase that is not an
            // EntityBase; null passes through unchanged.
            this.entity = (EntityBase)entity;
            this.type = type;
        }

    };

}
