namespace GameModel
{
    public enum eNewbieTaskType
    {
        /// <summary>
        /// Numbers 1 to 31 are explicit with no gaps. The trailing comment on each member gives how
        /// many parameters that type takes.
        /// </summary>
        SEND_FRIEND_GIFT = 1, // 发送好友礼物（参数个数：1个参数）
        PLAYER_LEVEL = 2, // 当有玩家升级到指定级数后（参数个数：1个参数）
        TOTAL_LOGIN = 3, // 累计登陆天数（参数个数：1个参数）
        ENTER_GUILD = 4, // 加入仙盟（参数个数：1个参数）
        GUILD_DONATE = 5, // 仙盟捐献（参数个数：1个参数）
        GUILD_COPY = 6, // 仙盟副本通过一层（参数个数：1个参数）
        GUILD_SKILL_UP = 7, // 仙盟技能升级（参数个数：1个参数）
        COPY_PT_FINISHED = 8, // 一英雄指定关卡完成（参数个数: 1个参数 ）
        COPY_JY_FINISHED = 9, // 三英雄指定关卡完成（参数个数: 1个参数 ）
        COPY_EM_FINISHED = 10, // 五英雄指定关卡完成（参数个数: 1个参数 ）
        DAY_LJC_TIMES = 11, // 指定日次数论剑场战斗完成（参数个数：1个参数）
        DAY_LBY_TIMES = 12, // 指定日次数炼爆阵战斗完成（参数个数：1个参数）
        DAY_CBG_TIMES = 13, // 指定日次数藏宝阁战斗完成（参数个数：1个参数）
        RUNNING_HERO_TIMES = 14, // 指定次数奔跑英雄战斗完成（参数个数：1个参数）
        LEVEL_TEAM_COPY = 15, // 指定次数其怨最毒战斗完成（参数个数：1个参数）
        MYSHTIC_LEVEL = 16, // 神话关卡完成（参数个数：1个参数）
        PVP_WIN_TIMES = 17, // 指定次数PVP胜利（参数个数：1个参数）
        AYSNC_COPY_TIMES = 18, // 指定次数异步竞技场参加PK（参数个数：1个参数）
        AYSNC_COPY_WIN_TIMES = 19, // 指定次数异步竞技场胜利（参数个数：1个参数）
        /// <summary>
        /// Types 20 to 26 and 28 to 30 take no parameter. Every other type takes one.
        /// </summary>
        BUY_CARD = 20, // 完成购买任意月（时）卡（参数个数：0个参数）
        LEVEL_EQUIP_COUNT = 21, // 完成完成任意强化装备（参数个数：0个参数）
        LEVEL_DIAMOND_COUNT = 22, // 完成任意装备宝石制作（参数个数：0个参数）
        STAR_EQUIP_COUNT = 23,  // 完成装备升星（参数个数：0个参数）
        LEVEL_SOUL_COUNT = 24, // 完成战魂进阶（参数个数：0个参数）
        LEVEL_ACCESSORY_COUNT = 25, // 完成配件强化（参数个数：0个参数）
        STAR_ACCESSORY_COUNT = 26, // 完成配件精通（参数个数：0个参数）
        /// <summary>
        /// Unlike its neighbours, this type takes one parameter: the number of skill upgrades.
        /// </summary>
        BUDDY_SKILL_UP_TIMES = 27, // 完成伙伴技能任意升级次数（参数个数：1个参数）
        BUDDY_BREAK_LEVEL = 28, // 完成伙伴突破（参数个数：0个参数）
        BUDDY_JUEXING_LEVEL = 29, // 完成伙伴觉醒（参数个数：0个参数）
        STAR_BUDDY_COUNT = 30, // 完成伙伴升星（参数个数：0个参数）
        PVP_TIMES = 31, // 指定次数PVP参数(参数个数：1个参数)
    }
}
