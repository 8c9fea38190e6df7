namespace GameData
{
    /// <summary>
    /// The kind of attack the AI prepares: the prime attack (its main skill, cast in range), the
    /// opportunity attack (tried while approaching, standing or charging) or any skill. The other
    /// names the AI states and the behaviour director use are the same kinds.
    /// </summary>
    public enum BehaviorActionType
    {
        AT_PRIME = 0,
        AT_OPPOR,
        AT_SKILL,
        SkillCast = AT_PRIME,
        e_Prime = AT_PRIME,
        Approach = AT_OPPOR,
        SKILL = AT_OPPOR,
        e_Oppo = AT_OPPOR,
    }
}
