/*
 * Two data holders with no methods: rewardPrize pairs a money type with an amount, and VIPDataInfo
 * keeps one VIP level's values as public fields that callers read and write directly. The
 * collections and rewardShowCost are created with the object, while rewardCost is left null until
 * something assigns it.
 */
using System.Collections.Generic;
using GameData;

namespace GameModel
{
    /// <summary>
    /// A price: the money type and the amount.
    /// </summary>
    public class rewardPrize
    {
        public int m_rewardMoneyType;
        public int m_rewardCost;
    }

    /// <summary>
    /// What one VIP level grants, read from the VIP table.
    /// </summary>
    public class VIPDataInfo
    {
        public int m_nLevel;
        public int m_nExp;
        public int m_nExpParam;
        public int m_nBuyThewTimes;
        public int m_nBuyThewAdd;
        public int m_nBuyVigorTimes;
        public int m_nBuyVigorAdd;
        public int m_nBuyGoldTimes;
        /// <summary>
        /// A Dictionary gives no defined key order, so the list below is the place an order can be
        /// kept. The two are not linked and must be filled together.
        /// </summary>
        public Dictionary<int, int> dictBuyGoldAdd = new Dictionary<int, int>();
        public List<int> dictBuyGoldAddKey = new List<int>();
        public int buyBreakthroughStoneTimes;
        public int buyBreakthroughAdd;
        public int buyFightSoulExpTimes;
        public int m_nResignTimes;
        public int m_nMaxSkillPoint;
        public int m_nBuySkillPointLimit;
        public int m_nBuyGoodsExtraTimes;
        public int effectivePKTimes;
        public int AsyncBuyTimes;
        public int AsyncRefreshTimes;
        public int AsyncChallengeTimes;
        public int MobaBuyTimes;
        public int MobaRewardTimes;
        public int m_nLevelTeamChallengeBuyTimes;
        public int m_nTreasureBuyTimes;
        public int m_nStruggleBuyTimes;
        public int m_nFairylandBuyTimes;
        public int m_nMysticCanyonBuyTimes;
        public int effectivePKBuyTimes;
        public int m_nTeamResetTimes;
        /// <summary>
        /// This field is a bool despite its m_n prefix, as is m_nCanCombineByYB further down.
        /// </summary>
        public bool m_nCanSingleWipeoutNightmare;
        public int m_nCanResetEliteCopy;
        public int m_nCanResetNightmareTimes;
        public string m_strVIPSpriteName;
        public string m_strVIPPictureName;
        public List<TotalReward> m_totalReward = new List<TotalReward>();
        /// <summary>
        /// Starts null, unlike rewardShowCost below, so code must check it for null before reading
        /// its fields.
        /// </summary>
        public rewardPrize rewardCost;
        public rewardPrize rewardShowCost = new rewardPrize();
        public int m_nLevelTeamChallengeTimes;
        public int m_nTreasureTimes;
        public int m_nStruggleTimes;
        public int m_nFairylandTimes;
        public int m_nMysticCanyonTimes;
        public bool m_nCanCombineByYB;
        public int runningHeroResetTimes;
        public int m_nLevelTeamBuyTimes;
        public int m_nYBFightSoulRefineTimes;
        public int m_nBlackStoreRate;
        public int m_nBuyGuildTimesLimit;
        public int m_nBuyGuildChallengeTimesLimit;
        public int m_nGuildPk_InspireTimesLimit;
        public int m_nTreasureAddRatio;
        public int m_nContestAddRatio;
        public int m_nFairylandAddRatio;
        public int m_nReduceLoseGrade;
        public int m_nKofLoseGrade;
        public string m_ChatColor;
        public int nMythicBuyTimes;
        public int seasonTreasureExpBuyTimes;
        /// <summary>
        /// The name is spelled seaeson; any reference to it must use that spelling.
        /// </summary>
        public int seaesonTreasureAddExp;
        public int herofarmAddTime;
        public int bossWarBattleMaxTimes;
        public int bossWarBuyMaxTimes;
    }
}
