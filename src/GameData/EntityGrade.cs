namespace GameData
{
    /// <summary>
    /// Rank a buddy stands in (BuddyJH.grade): the front rank or the flanking rank.
    /// </summary>
    public enum EntityGrade
    {
        Front = 1,
        CFront = 2,
    }
}
