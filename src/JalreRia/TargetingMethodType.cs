/*
 * Target selection rules by position, health, health ratio or last attacker, numbered 0 to 6.
 */
namespace JalreRia
{
    public enum TargetingMethodType
    {
        PositionClosest,
        PositionFarthest,
        HpLowest,
        HpHighest,
        HpRatioLowest,
        HpRatioHighest,
        LastAttacker,
    }
}
