/*
 * Item change sources; seniorRecruit is 0 and the default, None is 1.
 */
namespace GameData
{
    public enum eItemChangeSource
    {
        seniorRecruit = 0,
        None,
    }
}
