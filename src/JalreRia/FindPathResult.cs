/*
 * Pathfinding outcomes; Success is 0, the default value.
 */
namespace JalreRia
{
    public enum FindPathResult
    {
        Success,
        Break,
        UnReachable,
        NoWay,
    }
}
