/*
 * Plain public int fields with no methods or checks, so whatever loads or reads the table sets and
 * reads them directly. Most prices are split into two fields that belong together only by their
 * names: one holds the amount (the ...Cost or ...CostItemCount field) and the other the item it is
 * paid in (the ...CostItem or ...CostItemID field). Any field that is never assigned stays at 0,
 * the int default.
 */
namespace GameModel
{
    /// <summary>
    /// Prices of the buy and refresh actions at one purchase count, read from the times cost
    /// table: each price as cost item id and amount.
    /// </summary>
    public class TimesCostDataInfo
    {
        /// <summary>
        /// In this pair the count comes before the ID, the reverse of the m_ fields' order of Cost
        /// before CostItem.
        /// </summary>
        public int guildChallengeCostItemCount;
        public int guildChallengeCostItemID;
        public int m_arenaStoreRefreshCost;
        public int m_arenaStoreRefreshCostItem;
        public int m_buyAsyncTimesCost;
        public int m_buyAsyncTimesCostItem;
        public int m_buyBreakthroughStoneCost;
        public int m_buyBreakthroughStoneCostItem;
        public int m_buyEffectivePKCost;
        public int m_buyEffectivePKCostItem;
        public int m_buyFairylandCost;
        public int m_buyFairylandCostItem;
        public int m_buyFightSoulExpCost;
        public int m_buyFightSoulExpCostItem;
        /// <summary>
        /// A third field of the fight soul exp group, with no item field of its own.
        /// </summary>
        public int m_buyFightSoulExpGet;
        public int m_buyGoldCost;
        public int m_buyGoldCostItem;
        public int m_buyGuildTimesBuyCost;
        public int m_buyGuildTimesBuyCostItem;
        public int m_buyLevelTeamChanllengeCost;
        public int m_buyLevelTeamChanllengeCostItem;
        public int m_buyMobaTimesCost;
        public int m_buyMobaTimesCostItem;
        public int m_buyMysticCanyonCost;
        public int m_buyMysticCanyonCostItem;
        public int m_buyNightmareResetCost;
        public int m_buyNightmareResetCostItem;
        public int m_buyStruggleCost;
        public int m_buyStruggleCostItem;
        public int m_buyThewCost;
        public int m_buyThewCostItem;
        /// <summary>
        /// Spelled with a capital S, unlike m_buyTreasureCost below; code that pairs the two must
        /// use each name as it stands.
        /// </summary>
        public int m_buyTreaSureCostItem;
        public int m_buyTreasureCost;
        public int m_buyVigorCost;
        public int m_buyVigorCostItem;
        public int m_fightSoulStoreRefreshCost;
        public int m_fightSoulStoreRefreshCostItem;
        public int m_forgingBankStoreRefreshCost;
        public int m_forgingBankStoreRefreshCostItem;
        public int m_levelTeamStoreRefreshCost;
        public int m_levelTeamStoreRefreshCostItem;
        /// <summary>
        /// Has no matching item field, unlike the m_buyGoldCost pair above it.
        /// </summary>
        public int m_nBuyGoldLevelParam;
        /// <summary>
        /// Not part of any amount and item pair.
        /// </summary>
        public int m_nTimes;
        public int m_resignCost;
        public int m_resignCostItem;
        public int m_runningHeroStoreRefreshCost;
        public int m_runningHeroStoreRefreshCostItem;
        public int m_runningHero_ReviveCost;
        public int m_runningHero_ReviveCostItem;
        public int m_shenMiStoreRefeshCost;
        public int m_shenMiStoreRefeshCostItem;
        public int m_stoneStoreRefreshCost;
        public int m_stoneStoreRefreshCostItem;
        public int m_teamStoreRefreshCost;
        public int m_teamStoreRefreshCostItem;
        public int m_topStoneStoreRefreshCost;
        public int m_topStoneStoreRefreshCostItem;
        public int m_treasureStoreRefreshCost;
        public int m_treasureStoreRefreshCostItem;
        public int m_ybFightSoulRefineCost;
        public int m_ybFightSoulRefineCostItem;
        /// <summary>
        /// From here on the fields use an n prefix or no m_ prefix, and they name the item field
        /// ItemID rather than CostItem.
        /// </summary>
        public int nHeroesWarBattleCostCount;
        public int nHeroesWarBattleCostItemID;
        public int nMythicBuyCost;
        public int nMythicBuyCostItemID;
        public int nWorldBossBuyCostItemCount;
        public int nWorldBossBuyCostItemID;
        public int seasonActivityExpCostItemCount;
        public int seasonActivityExpCostItemID;
    }
}
