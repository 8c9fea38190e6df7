/*
 * Skill kinds; unknow is 0 and the last, SKILL_KIND_INVALID, is 7.
 */
namespace GameData
{
    public enum eSkillKind
    {
        unknow = 0,
        SpecialAttack,
        SpecialHit,
        Item,
        Right,
        Italy,
        RightAttribute,
        SKILL_KIND_INVALID,
    }
}
