/*
 * Battle trigger kinds, consecutive values counting up from TRI_NULL at zero.
 */
namespace GameData
{
    public enum BatTriType
    {
        TRI_NULL = 0,
        TRI_POS,
        TRI_TIME,
        TRI_KILL,
        TRI_REMAIN,
        TRI_DOOR,
    }
}
