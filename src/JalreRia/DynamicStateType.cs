/*
 * Dynamic model states with explicit values 0 to 14, grouped by motion.
 */
namespace JalreRia
{
    /// <summary>
    /// 动态模型状态
    /// </summary>
    public enum DynamicStateType
    {
        Dy_State_Init = 0,
        Dy_State_MoveDown = 1,
        Dy_State_MoveUp = 2,

        Dy_State_StopToMoveUp = 3,
        Dy_State_MoveUpToStop = 4,
        Dy_State_Stop = 5,

        Dy_State_Move = 6,
        Dy_State_MoveToStop = 7,
        Dy_State_StopToMove = 8,

        /// <summary>
        /// Fireball, Newbie and DingJunShan states take 9 to 14, two each.
        /// </summary>
        Fireball_MoveDown = 9,
        Fireball_Stop = 10,

        Newbie_Stop = 11,
        Newbie_MoveLeft = 12,

        DingJunShan_Stop = 13,
        DingJunShan_MoveLeft = 14,
    }
}
