/*
 * Designation time types; Infinite is the only member, value 0.
 */
namespace GameData
{
    public enum DesignationTimeType
    {
        Infinite = 0,
    }
}
