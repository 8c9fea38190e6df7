/*
 * Tip kinds: NONE is 0, TABLE_ERROR is 1.
 */
namespace JalreRia
{
    public enum TIP_TYPE
    {
        NONE,
        TABLE_ERROR,
    }
}
