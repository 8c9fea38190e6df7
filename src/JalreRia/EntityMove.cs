/*
 * Parameterless delegate type returning a bool for a can-move-in-town check.
 */
namespace JalreRia
{
    public delegate bool CheckCanMoveInTown();
}
