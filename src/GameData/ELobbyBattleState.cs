/*
 * Lobby battle states numbered implicitly from Start (0) to GameEnd (13), so inserting a member
 * renumbers every later one.
 */
namespace GameData
{
    public enum ELobbyBattleState
    {
        Start = 0,
        ELBBS_Perapering,
        ELBBS_PickHero,
        ELBBS_MapSelect,
        ELBBS_MapSelect_WaitFinally,
        ELBBS_BuddySelect,
        ELBBS_BuddySelect_WaitFinally,
        BattlePreparing,
        WaitBattleSeed,
        LoadingComplete,
        EnterInterlude,
        RobotComing,
        ELBBS_Gaming,
        GameEnd,
    }
}
