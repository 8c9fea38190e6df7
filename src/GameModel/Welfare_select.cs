/*
 * Welfare tab selectors with pinned values; 1, 4 and 7 name no member.
 */
namespace GameModel
{
    public enum Welfare_select
    {
        None,
        welfare_signin = 2,
        welfare_levelreward,
        welfare_vipPrivilege = 5,
        welfare_resourceKeep,
        welfare_vipTreasure = 8,
        welfare_loopLoginReward,
        welfare_inviteFriend,
        welfare_SevenDaysInARow,
        welfare_helpBattle,
    }
}
