/*
 * An enum with no named members; its default value is 0.
 */
namespace GameData
{
    public enum eAttrSkillUseType
    {
    }
}
