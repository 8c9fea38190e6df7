/*
 * Hero attribute ids; eLevel, value 0, is the only member.
 */
namespace GameData
{
    public enum HeroAttrID
    {
        eLevel = 0,
    }
}
