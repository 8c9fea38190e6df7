/*
 * Declares no members, so only the default value 0 exists.
 */
namespace GameData
{
    public enum EnGuildTechType
    {
    }
}
