namespace BattleLogic
{
    /// <summary>
    /// Static holder of the battle table helpers of another version of the code. HDLabel imports
    /// it with `using static` but takes no member from it; declaring it lets that directive
    /// resolve.
    /// </summary>
    public static class BattleTable
    {
    }
}
