/*
 * Challenge copy kinds numbered by declared order from Laylast at 0; inserting a member renumbers
 * later ones, NEWBIE being 12.
 */
namespace GameData
{
    public enum eChallengeCopyType
    {
        Laylast = 0,
        THEMATICWAR_MOJIAN,
        DAILYWAR_GOLD,
        DAILYWAR_EXP,
        ESCORT_ROBOT,
        FRAGMENT_SERIES_BARRIER,
        UNFINISH_BUSINESS,
        PRECIOUS_TASK,
        SHORTEST_WAY_AN_EVENT,
        TOWER,
        FIVE_ELEMENT_TRIAL,
        THREE_V_THREE,
        NEWBIE,
    }
}
