using System.Collections.Generic;

namespace GameModel
{
    /// <summary>
    /// The free reward of a level gift: item and amount.
    /// </summary>
    public struct LevelRewardForFree
    {
        public int rewardID;
        public int RewardAmount;
    }

    /// <summary>
    /// A bought reward of a level gift: item and amount, and what it costs (cost type, amount,
    /// discount).
    /// </summary>
    public struct LevelRewardNotFree
    {
        public int rewardID;
        public int rewardAmount;
        public int rewardCostID;
        public int rewardCostAmount;
        public int diccount;
    }

    /// <summary>
    /// A level gift: the level it needs and the level from which it shows, its free reward, its
    /// two bought rewards, and which of them the player took.
    /// </summary>
    public class LevelRewardData
    {
        public int m_nID;
        public int m_rewardLevel;
        public int m_canSeeLevel;
        public LevelRewardForFree m_freeReward;
        public LevelRewardNotFree m_levelReward1;
        public LevelRewardNotFree m_levelReward2;
        public bool bHasDrawFreeReward;
        public bool bHasBuyLevelReward1;
        public bool bHasBuyLevelReward2;
    }

    /// <summary>
    /// The reward of one login day.
    /// </summary>
    public class LoginDayRewardData
    {
        public int dayId;
        public int m_rewardID;
        public int m_rewardAmount;
        public bool bIsUseSprite;
        public string desc;
    }

    /// <summary>
    /// An online-time reward: the seconds online it needs and its rewards.
    /// </summary>
    public class LoginTimeRewardData
    {
        public int m_nID;
        public int m_nTargetTime;
        public List<TimeReward> listTimeReward = new List<TimeReward>();
    }
}
