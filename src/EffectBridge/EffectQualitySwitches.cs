namespace EffectBridge
{
    /// <summary>
    /// Quality level effects are shown at (2 high, 1 middle, 0 low), set from the graphics
    /// settings; effects leave out the parts above it.
    /// </summary>
    public static class EffectQualityLevel
    {
        public static int globalQualityLevel = 2;
    }

    /// <summary>
    /// Whether scene planar reflections are drawn; the graphics settings switch it with the battle
    /// full-screen effect level.
    /// </summary>
    public static class PlanarReflect
    {
        public static bool isPlanarReflectEnable = true;
    }
}
