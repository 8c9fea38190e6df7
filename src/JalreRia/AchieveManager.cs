/*
 * Declares two enums for achievements: eAchieveCopyConditionType lists condition kinds and
 * eAchieveType lists achievement categories. Every member of both has an explicit value, so the
 * numbers do not change if members are reordered. Neither type holds state or behavior.
 */
using Ngui;
using UnityEngine;

namespace JalreRia {
/// <summary>
/// Values are grouped by name prefix. COPY_ members take 1 through 11, DAY_PK_ members take 50
/// through 56, and PK_ members take 60 through 63. The unprefixed kinds run from 100 to 163 with
/// gaps, and the ITEM_ kinds sit at 300, 400, 500 and 600. Casting any integer outside these values
/// yields an unnamed member.
/// </summary>
public enum eAchieveCopyConditionType
{
	COPY_TIMES = 1,
	COPY_COMBO = 2,
	COPY_TIME = 3,
	COPY_LIFE = 4,
	COPY_BUDDY = 5,
	COPY_PICKITEM = 6,
	COPY_KILL = 7,
	COPY_BUDDYFREE = 8,
	COPY_BUDDYLOCK = 9,
	COPY_GRADE = 10,
	COPY_ANY = 11,
	DAY_PK_TIMES = 50,
	DAY_PK_WINTIMS = 51,
	DAY_PK_LOSETIMS = 52,
	DAY_PK_LIANSHENG = 53,
	DAY_PK_KILL_PlAYER = 54,
	DAY_PK_RELEASE_SKILL = 55,
	DAY_PK_SWITCH_BUDDY = 56,
	PK_TIMES = 60,
	PK_WINTIMS = 61,
	PK_LOSETIMS = 62,
	PK_LIANSHENG = 63,
	THEW = 100,
	LEVEL = 101,
	BUDDY = 102,
	BUDDY_TP = 103,
	CARD_TEN = 104,
	CARD_COUNT = 105,
	SKILL_LEVELUP = 106,
	BUDDY_SKILL = 107,
	QH_COUNT = 108,
	QH_LEVEL = 109,
	JINJIE_LEVEL = 110,
	BUDDY_STAR = 111,
	UPGRADE_STONE = 112,
	SECTION = 113,
	BUY_THEW = 115,
	BUY_GOLD = 116,
	PKTITLE = 117,
	TUFEILING = 118,
	TEAMCOPY = 120,
	PKTITLE_DAY_REWARD = 122,
	REFINE_COUNT = 123,
	REFINE_LEVEL = 124,
	LEVEL_TEAMCOPY_TIMES = 125,
	ASYNC_BATLLE = 126,
	TREASURE_COPY = 127,
	FAIRYLAND_COPY = 128,
	NORMAL_COPY = 129,
	ELITE_COPY = 130,
	LEVEL_TEAMCOPY = 131,
	RUNNING_HERO_TIMES = 132,
	NIGHT_MARE_TIMES = 133,
	MYSTIC_CANYON_TIMES = 134,
	SEND_THEW_TIMES = 135,
	FIGHT_SOUL_COUNT = 150,
	FIGHT_SOUL_LEVEL = 151,
	FIGHT_SOUL_QUALITY = 152,
	FIGHT_SOUL_REFINE_TIMES = 153,
	BUDDY_BREAKTHROUGH_TIMES = 154,
	BUDDY_RUNE_FRAG_TIMES = 155,
	BUDDY_ROUSE = 163,
	ITEM_GET = 300,
	ITEM_USE = 400,
	ITEM_CUR = 500,
	ITEM_ALL = 600,
}

/// <summary>
/// None is 0, so a default-initialized field of this type reads as None. The numbering skips 23, 42
/// and 50, so casting those integers gives a value with no name.
/// </summary>
public enum eAchieveType
{
	None = 0,
	TYPE_COPY = 1,//副本
	TYPE_ITEM = 2,//物品
	TYPE_PLAYER = 3,//玩家
	TYPE_ARENA = 4,//竞技场
	TYPE_ROBBERY = 5,//好友切磋
	TYPE_QH = 6,//强化
	TYPE_STONE_LEVEL = 7,
	TYPE_JINJIE = 8,//装备
	TYPE_SKILL = 9,//技能
	TYPE_SP = 10,
	TYPE_BUDDY = 11,//伙伴
	TYPE_LEVEL = 12,//挑战关卡
	TYPE_GUILD = 13,//工会
	TYPE_FRIEND = 14,//好友
	TYPE_EquipAddStar = 15,//装备附魔
	TYPE_THEW = 16,//体力
	TYPE_CARD = 17,//装备卡
	TYPE_STRENGTHEN = 18,//强化石之类
	TYPE_BUYTHEW = 19,//购买体力
	TYPE_BUYGOLD = 20,//购买金币
	TYPE_OFFICIALLEVEL = 21,//团队官职
	TYPE_USE_ANYCOPYITEM = 22,//使用有副本的物品
	TYPE_PASSTEAMCOPY = 24,//通关组队副本
	TYPE_BUDDYLEVEL = 25,//伙伴升级
	TYPE_OFFICIALLPRICE = 26,//团队官职价值
	TYPE_SECTION = 27,
	TYPE_TREASURE = 28, // 初级宝藏
	TYPE_FAIRYLAND = 29, // 仙侣奇缘
	TYPE_LEVELTEAM = 30, // 关卡组队
	TYPE_ASYNCPK = 31,// 异步竞技
	TYPE_ANY_PVM = 32,// 任意关卡
	TYPE_ELITE = 33,// 通关精英关卡
	Type_RunningHero = 34, // 英雄试炼 
	Type_NightMareCopy = 35, // 炼狱闯关
	Type_DanQi = 36, // 弹奇系统 
	Type_FightSoulAwake = 37, // 斗魂觉醒
	Type_SendPower = 38, // 赠送体力
	Type_BuddyTupo = 39, // 伙伴突破
	Type_BuddyAwakeRune = 40, // 伙伴觉醒符文
	Type_PassNightmareCopy = 41, // 通关炼狱 
	Type_AsyncPkRank = 43, // 协同竞技排名
	Type_SecretArea = 44, // 通关秘境
	Type_AccessoryQuilty = 45, // 佩饰品阶
	Type_WingQuilty = 46, // 神羽品阶
	Type_TreasureCount = 47, // 宝物个数
	Type_ELITE_TEAM = 48, // 精英组队
	Type_GuildDonate = 49, // 公会捐赠
	Type_GuildExpedition = 51, // 公会远征
	Type_AnySecretArea = 52, // 任意秘境
	Type_Moba3v3 = 53, // 3v3 MOBA玩法
	Type_HelpBattle = 54, // 援助战斗
}
}
