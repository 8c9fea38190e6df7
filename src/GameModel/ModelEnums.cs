namespace GameModel
{
    /// <summary>
    /// Which buy or refresh price VIPData.GetCostItem looks up in the times cost table.
    /// </summary>
    public enum CostIndex
    {
        COST_THEW,
        COST_VIGOR,
        COST_GOLD,
        COST_GOLDSTONE,
        COST_EFFECTIVEPK,
        COST_FILEDWAR,
        RESIGN,
        BUY_TEAM_FIGHTSOUL_EXP,
        BUY_TREASURE_COUNT,
        BUY_MYSTICCANYON,
        BUY_LEVELTEAM_CHALLENGE_COUNT,
        BUY_RESET_NIGHTMARE_COUNT,
        BUY_GUILD_CONTRIBUTION_TIMES_LIMIT,
        COST_GUILD_CONTRIBUTION_INSPIRE,
        EXCHANGE_COIN1,
        EXCHANGE_COIN2,
        EXCHANGE_COIN3,
        MYTHIC_BUY,
        RUNNINGHERO_REVIVE,
        SEASON_TREASURE_EXP_BUY,
        YB_FIGHTSOUL_REFINE,
    }

    /// <summary>
    /// The panel that asked the bag to show item tips.
    /// </summary>
    public enum TipsSource
    {
        MasterPanel,
        OddJewelPanel,
    }

    /// <summary>
    /// Ids of systems the models check through SystemOpenModel.
    /// </summary>
    public enum SystemOpenID
    {
        SOID_LOGINWELFAREOPEN,
        SOID_LEVELGIFTOPEN,
        SOID_SHENZHUANGJINJIE,
        eSystemOpen_Saiji,
        SOID_EQUIP_WUQI,
    }

    /// <summary>
    /// Ids of systems opened by index (sign-in).
    /// </summary>
    public enum OpenIndex
    {
        eOI_Sign,
    }

    /// <summary>
    /// Notice types the server reports in its notify list (NoticeData.RefreshNoticeNotifyInfo).
    /// </summary>
    public enum eNoticeNotifyType
    {
        TURN_TABLE = 1,
    }

    /// <summary>
    /// Notice points asked for through NoticePointData.
    /// </summary>
    public enum NoticeTypeID
    {
    }

    /// <summary>
    /// Seat in a top sports room, by the camp value of the member: observer, player 1, player 2.
    /// </summary>
    public enum RoomPos
    {
        RP_Ob = 0,
        RP_P1 = 1,
        RP_P2 = 2,
        RP_Player1 = RP_P1,
        RP_Player2 = RP_P2,
    }

    /// <summary>
    /// Star grade reached in the current copy; UNKNOWN until the copy is scored.
    /// </summary>
    public enum StarDefine
    {
        UNKNOWN,
    }

    /// <summary>
    /// What the buy-gold-or-thew view sells.
    /// </summary>
    public enum BuyResourceType
    {
        BuyGoldType,
    }

    /// <summary>
    /// How the fashion show view presents a fashion: just activated or already active.
    /// </summary>
    public enum FashionActiveShowType
    {
        Active,
        HasActived,
    }

    /// <summary>
    /// Names of UI panels the models open.
    /// </summary>
    public static class UINameConst
    {
        public const string UGUI_Prompt_TipsCtrl = "UGUI_Prompt_TipsCtrl";
        public const string UGUI_battlePass_mainCtrl = "UGUI_battlePass_mainCtrl";
    }

    /// <summary>
    /// Names of the UI views the models open.
    /// </summary>
    public static class ViewName
    {
        public const string UIRecruitCtrl = "UIRecruitCtrl";
        public const string UIFashionShowCtrl = "UIFashionShowCtrl";
        public const string UE_Common_ItemDialogCtrl = "UE_Common_ItemDialogCtrl";
    }
}
