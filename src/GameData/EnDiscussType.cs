/*
 * Discussion types; Type_Gold is the only member, value 0.
 */
namespace GameData
{
    public enum EnDiscussType
    {
        Type_Gold = 0,
    }
}
