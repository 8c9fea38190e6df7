/*
 * Three daily war kinds, numbered 0 to 2 in declaration order.
 */
namespace GameData
{
    public enum DailyWarType
    {
        DAILYWAR_EXP = 0,
        DAILYWAR_GOLD,
        ESCORT_ROBOT,
    }
}
