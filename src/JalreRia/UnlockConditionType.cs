/*
 * Unlock condition kinds; None is 0, the unset default.
 */
namespace JalreRia
{
    public enum UnlockConditionType
    {
        None,
        Time,
        Level,
        Copy,
        HasTask,
    }
}
