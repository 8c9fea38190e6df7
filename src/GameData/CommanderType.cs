/*
 * Two commander command kinds, numbered from zero in declaration order.
 */
namespace GameData
{
    public enum CommanderType
    {
        ct_Delete = 0,
        CMDTYPE_4_SKILLSUMMON,
    }
}
