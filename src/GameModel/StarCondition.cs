namespace GameModel
{
    /// <summary>
    /// One star condition of a copy as shown: its title and description.
    /// </summary>
    public class StarCondition
    {
        public string title;
        public string description;
    }

    /// <summary>
    /// Kinds of star conditions (copy table).
    /// </summary>
    public enum StarGrade
    {
        PASS_TIME = 1,
        KEEP_OVER,
        BUDDLE_HP,
        ASSIGN_SCORE,
        ASSIGN_SKILL,
        ASSIGN_BUDDY,
        ASSIGN_BUFFER,
        ASSIGN_ITEM,
        ALIVE_PASS,
        ALL_KILL,
        BOSS_KILL,
        POWERFULSKILL,
        BATTLE_SCORE,
    }
}
