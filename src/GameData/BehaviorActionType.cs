namespace GameData
{
    public enum BehaviorActionType
    {
        AT_PRIME = 0,
        Approach,
        SkillCast,
        SKILL,
        AT_SKILL,
        AT_OPPOR,
        e_Oppo,
        e_Prime,
    }
}
