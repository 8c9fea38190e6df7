/*
 * Seven copy levels numbered 0 (COMMON) to 6 (ePT_NormalCopy) in order.
 */
namespace GameData
{
    public enum NewCopyLevel
    {
        COMMON = 0,
        ELIT,
        Easy,
        GENERAL,
        LV_Normal,
        ePT_Normal,
        ePT_NormalCopy,
    }
}
