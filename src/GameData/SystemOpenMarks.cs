/*
 * Enumerates system-open marks: SOM_None is zero and SOM_EarlyDaysEvent implicitly takes the value
 * one.
 */
namespace GameData
{
    public enum SystemOpenMarks
    {
        SOM_None = 0,
        SOM_EarlyDaysEvent,
    }
}
