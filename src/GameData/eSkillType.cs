/*
 * Skill types; skill is 0 and the default, SkillType_Passive is 1.
 */
namespace GameData
{
    public enum eSkillType
    {
        skill = 0,
        SkillType_Passive,
    }
}
