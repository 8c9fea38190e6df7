/*
 * Lobby back targets and level-team statuses, both numbered from 0 in declared order.
 */
namespace JalreRia
{
    public enum LobbyBackType
    {
        /// <summary>
        /// BT_None is 0, the default of an unset LobbyBackType.
        /// </summary>
        BT_None,
        BT_FFRoomList,
        BT_FFMainRoom,
        BT_ArcadeRoomList,
        BT_ArcadeTeamRoom,
        BT_FriendPanel,
        BT_PKPanel,
        BT_PeaknessPanel,
        BT_GroupMap,
        BT_BarrierDetail,
        BT_WatchList,
        BT_ArcadeVideoList,
        BT_FreefightVideoList,
        BT_HeroDevelop,
        BT_Recruit,
        BT_PeakSpirit,
        BT_Equip,
        BT_DailyGold,
        BT_DailyExp,
        BT_DailyStruggle,
        BT_Guild,
        BT_GuildCopy,
    }

    public enum LevelTeamStatus
    {
        /// <summary>
        /// OffLine is 0, so an unset LevelTeamStatus reads as OffLine.
        /// </summary>
        OffLine,
        TimesNoEnough,
        Fighting,
        Invite,
        HasInvite,
        KfInvite,
        HasKfInvite,
        AsseptInvite,
    }
}
