/*
 * Avatar parts 0 to 2, the column index into the AvatarDefine bone name tables.
 */
namespace GameData
{
    public enum EM_PartID
    {
        HEAD = 0,
        CHEST,
        WEAPON,
    }
}
