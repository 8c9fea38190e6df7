/// <summary>Constants and unit conversions of the lockstep logic.</summary>
public static class LSDefine
{
    /// <summary>Logic frames per second.</summary>
    public const int LS_FRAME_RATE = 30;
    /// <summary>Ratio base of most logic values (1000 = 1.0).</summary>
    public const int LS_THOUSAND_RATE = 1000;
    /// <summary>Gravity in logic units per second squared (9.8 m/s^2, scaled by 10000 ratios at use).</summary>
    public const int PhysicsGravity = 98000;
    /// <summary>Default gravity ratio (10000 = normal gravity).</summary>
    public const int GravityDef = 10000;

    /// <summary>Seconds that the given number of logic frames last.</summary>
    public static float FrameToTime(int frames)
    {
        return (float)frames / LS_FRAME_RATE;
    }

    /// <summary>Seconds that a (table-scaled, possibly fractional) number of logic frames last.</summary>
    public static float FrameToTime(float frames)
    {
        return frames / LS_FRAME_RATE;
    }

    /// <summary>Whole logic frames in the given seconds (rounded down).</summary>
    public static int TimeToFrame(float seconds)
    {
        return (int)(seconds * LS_FRAME_RATE);
    }
}
