/*
 * Gamepad keys numbered 0 to 20 in declared order, with max after them.
 */
namespace JalreRia
{
    public enum PaddleKey
    {
        back,
        dpad_up,
        dpad_down,
        dpad_left,
        dpad_right,
        btn_a,
        btn_b,
        btn_x,
        btn_y,
        btn_l1,
        btn_r1,
        btn_l2,
        btn_r2,
        leftjoy_up,
        leftjoy_down,
        leftjoy_left,
        leftjoy_right,
        rightjoy_up,
        rightjoy_down,
        rightjoy_left,
        rightjoy_right,
        /// <summary>
        /// max equals 21, the count of keys before it; adding keys above it keeps that true.
        /// </summary>
        max,
    }
}
