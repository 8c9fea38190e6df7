/*
 * Eleven elements numbered 0 to 10; the upper-case FIVE_ELEMENT names are separate values 5 to 10,
 * not aliases of the first five.
 */
namespace GameData
{
    public enum FiveElements
    {
        Wood = 0,
        Water,
        Fire,
        Earth,
        Golden,
        FIVE_ELEMENT_JIN,
        FIVE_ELEMENT_MU,
        FIVE_ELEMENT_SHUI,
        FIVE_ELEMENT_HUO,
        FIVE_ELEMENT_TU,
        FIVE_ELEMENT_WU,
    }
}
