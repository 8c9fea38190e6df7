/*
 * Camp kinds; None is 0 and each later member counts up by one, so CAMP_HERO is 15.
 */
namespace GameData
{
    public enum eCampKind
    {
        None = 0,
        Campkind_Ally2,
        Blue,
        Watch,
        CAMP_1V1_2,
        Camp_Neutral,
        Hero,
        Real,
        eCamp_2,
        eCamp_1,
        CampSof,
        ETEAM_TYPE_1,
        ETEAM_TYPE_2,
        Defend,
        Camp_Red,
        CAMP_HERO,
    }
}
