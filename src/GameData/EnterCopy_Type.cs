/*
 * Copy entry types: None is 0 and GroupMap is 1.
 */
namespace GameData
{
    public enum EnterCopy_Type
    {
        None = 0,
        GroupMap,
    }
}
