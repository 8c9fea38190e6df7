/*
 * System ids numbered implicitly 0 to 12 in declaration order; adding a member anywhere but the
 * end shifts every number after it.
 */
namespace GameData
{
    public enum ENSystemID
    {
        GuildPk = 0,
        em_SystemID_Addict_Friend_Rewards,
        em_SystemID_Addict_Friend,
        ENSYSTEMID_8,
        EN_System_1507_Guild_Copy_2,
        EN_System_1505_Guild_Copy,
        EN_System_101_Section,
        EN_System_305_Nightmare,
        RESOURCE_KEEP,
        activity_type20,
        Copy,
        neigong,
        EN_SYSTEM_Guild_BattleChapter,
    }
}
