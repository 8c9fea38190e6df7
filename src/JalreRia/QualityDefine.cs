namespace JalreRia
{
    /// <summary>
    /// In all four quality enums 0 is the highest setting, and Off, where present, comes last.
    /// </summary>
    public enum RenderingQuality
    {
        _HIGH_GRADING, // 高
        _MID_GRADING, // 中
        _LOW_GRADING, // 低
    }
    public enum EffectQuality
    {
        High, // 高
        Middle, // 中
        Low, // 低
    }
    public enum BattleFullScreenEffect
    {
        High, // 高
        Middle, // 中
        Low, // 低
        Off, // 关闭
    }
    public enum BloomQuality
    {
        High, // 高
        Low, // 低
        Off, // 关闭
    }
}
