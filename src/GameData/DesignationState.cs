/*
 * Designation states; Activated is the only member, value 0.
 */
namespace GameData
{
    public enum DesignationState
    {
        Activated = 0,
    }
}
