namespace GameModel
{
    // 活动任务类型
    public enum eActivityQuestType
    {
        /// <summary>
        /// Every member is numbered explicitly from 1 to 49 with no gaps. A new type has to take
        /// 50, because reusing a number makes two types equal.
        /// </summary>
        KILL_ITEM_OR_MONSTER = 1, // 杀死物种（CheckParam1 ：物种ID，Value : 杀死的数量）
        /// <summary>
        /// Value is the highest combo reached in the copy, so this tracks a maximum rather than a
        /// running sum.
        /// </summary>
        PVE_COMBO = 2, // 当前副本最大的连击数（CheckParam1 ：副本id，Value ：连击数）
        PVE_STAGE = 3, // 通关指定大关卡（CheckParam1 ：大关卡Id）
        WIPEOUT_KILL_COUNT = 4, // 扫荡的怪物数量（CheckParam1: 副本Id，Value: 扫荡的怪物数量）
        /// <summary>
        /// Value is the highest wave reached, so this also tracks a maximum rather than a count.
        /// </summary>
        FAIRYLAND_WAVE = 5, // 当前仙界的最大波数（CheckParam1 ：副本id，Value ：当前最大的波数）
        PASS_RUNNING_HERO_NO_DEAD = 6, // 奔跑英雄中无死亡通关（CheckParam1: reward , value ：1）
        PASS_MYTHIC = 7, // 神话剧情通关（CheckParam1: 副本Id , value：1）
        /// <summary>
        /// Here Value is a time in seconds, not a count.
        /// </summary>
        PASS_RUNNING_STAGE = 8, // 奔跑英雄中在指定时间完成（CheckParam1: 副本id， value: 时间（秒））
        PSSS_COPY_NO_WOUND = 9, // 通关指定副本时无伤亡（CheckParam1 : 副本ID， Value：1）
        /// <summary>
        /// This type uses two check parameters: CheckParam1 is the copy ID and checkParam2 is the
        /// species ID, with Value the kill count.
        /// </summary>
        USE_ITEM_KILL_MONSTER = 10, // 使用特定道具击杀指定物种（CheckParam1 : 副本ID，checkParam2 : 物种ID，value : 杀死的数量）
        /// <summary>
        /// Here the time limit sits in checkParam2, while the types that follow keep their time in
        /// CheckParam1.
        /// </summary>
        PASS_COPY_IN_TIME = 11, // 在指定时间通过副本（CheckParam1 : 副本ID， checkParam2 : 时间（s）， Value：1）
        /// <summary>
        /// From here through 49, each type carries only a time limit in seconds in CheckParam1, and
        /// Value is 1.
        /// </summary>
        PVP_ULTIMATE_KILL = 12, // 在指定时间完成一骑绝尘（CheckParam1 : 时间（s），Value : 1）
        PVP_WINS = 13, // 在指定时间完成纵横沙场（CheckParam1 : 时间（s），Value : 1）
        PVP_ESCAPE = 14, // 在指定时间完成未曾远离（CheckParam1 : 时间（s），Value : 1）
        PVP_PERFECT_WIN = 15, // 在指定时间完成完美胜利（CheckParam1 : 时间（s），Value : 1）
        PVP_HERO_WIN = 16, // 在指定时间完成伟人凯旋（CheckParam1 : 时间（s），Value : 1）
        ASYNC_WINS = 17, // 在指定时间完成神魔争霸（CheckParam1 : 时间（s），Value : 1）
        ASYNC_KILL = 18, // 在指定时间完成噬血主宰（CheckParam1 : 时间（s），Value : 1）
        MOBA3V3_KILL = 19, // 在指定时间完成三核齐进（CheckParam1 : 时间（s），Value : 1）
        MOBA3V3_TOWER = 20, // 在指定时间完成所向披靡（CheckParam1 : 时间（s），Value : 1）
        MOBA3V3_MVP = 21, // 在指定时间完成疾风飞足（CheckParam1 : 时间（s），Value : 1）
        MOBA3V3_GOD = 22, // 在指定时间完成至尊王者（CheckParam1 : 时间（s），Value : 1）
        FRINED_COPY = 23, // 在指定时间完成侠士之邀（CheckParam1 : 时间（s），Value : 1）
        FRIEND_PK = 24, // 在指定时间完成攀比之心（CheckParam1 : 时间（s），Value : 1）
        ITEM_LEVEL_UP = 25, // 在指定时间完成培植新秀（CheckParam1 : 时间（s），Value : 1）
        EQUIP_STAR = 26, // 在指定时间完成星无止境（CheckParam1 : 时间（s），Value : 1）
        FIGHT_SOUL = 27, //在指定时间完成万魂之力（CheckParam1 : 时间（s），Value : 1）
        ITEM_RECEIVE = 28, // 在指定时间完成更上层楼（CheckParam1 : 时间（s），Value : 1）
        ITEM_COST = 29, // 在指定时间完成奢华之巅（CheckParam1 : 时间（s），Value : 1）
        SHOPING = 30, // 在指定时间完成囤积高手（CheckParam1 : 时间（s），Value : 1）
        PASS_COPY_COUNT = 31, // 在指定时间完成锲而不舍（CheckParam1 : 时间（s），Value : 1）
        MONTH_ACTIVE_DEGREE = 32, // 在指定时间完成勤奋务实（CheckParam1 : 时间（s），Value : 1）
        GODWEAPON_STRENGTH = 33, // 在指定时间完成神兵强化（CheckParam1 : 时间（s），Value : 1）
        PVP_WINS_USE_GODWEAPON = 34, // 在指定时间完成神兵之刃PVP胜利场数（CheckParam1 : 时间（s），Value : 1）
        SHARE_COUNT = 35, // 在指定时间完成光辉战绩（CheckParam1 : 时间（s），Value : 1）
        ACCESSORY_INTENSIFY = 36, // 在指定时间完成兵锋锐利（CheckParam1 : 时间（s），Value : 1）
        ACCESSORY_REFINE = 37,// 在指定时间完成精通火候（CheckParam1 : 时间（s），Value : 1)
        EQUIP_INTENSIFY = 38, // 在指定时间完成身强体壮（CheckParam1 : 时间（s），Value : 1）
        EQUIP_EVALUTION = 39, // 在指定时间完成华贵之甲（CheckParam1 : 时间（s），Value : 1）
        TOWER_FLOOR = 40,// 在指定时间完成倚天之路（CheckParam1 : 时间（s），Value : 1)
        BUDDY_BREAKTHROUGH = 41, // 在指定时间完成明珠贯世（CheckParam1 : 时间（s），Value : 1）
        BUY_CARD = 42, // 在指定时间完成志得意满（CheckParam1 : 时间（s），Value : 1）
        ITEM_COMBINE = 43, // 在指定时间完成巧匠天工（CheckParam1 : 时间（s），Value : 1）
        BUDDY_ROUSE = 44,// 在指定时间完成万古长青（CheckParam1 : 时间（s），Value : 1)
        ITEM_BUY = 45, // 在指定时间完成挥手之间（CheckParam1 : 时间（s），Value : 1）
        PVP_SECTION = 46,// 在指定时间完成抽刀断水（CheckParam1 : 时间（s），Value : 1)
        MOBA3V3_WIN = 47, // 在指定时间完成五分龙门（CheckParam1 : 时间（s），Value : 1）
        ASYNC_RANK = 48,// 在指定时间完成四海扬名（CheckParam1 : 时间（s），Value : 1)
        MYTHIC_COPY_ENTER = 49, // 在指定时间完成初出茅庐（CheckParam1 : 时间（s），Value : 1）
    }
}
