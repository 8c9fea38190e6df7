/*
 * Plain data holders for four challenge modes, with no methods. Each Info class carries the
 * attempts used, the attempts bought and the last entry time, plus a list of per-copy Item rows
 * identified by copy_id. Three of the Info classes also carry max_battle_times. The row lists have
 * no initializer, so they are null until assigned and readers must check before iterating.
 */
using System.Collections.Generic;

namespace GameModel
{
    /// <summary>
    /// Client copies of the challenge copies' state (ChallengeModuleData): attempts used and
    /// bought, last entry, and one row per copy.
    /// </summary>
    public class Challenge_StruggleInfo
    {
        public int battle_times;
        public int buy_times;
        public long last_enter_time;
        public int max_battle_times;
        public List<Challenge_StruggleItem> struggle_list;
    }

    public class Challenge_StruggleItem
    {
        public int copy_id;
        public int max_group;
        public int perfectRewards;
        public int nLevelStar;
    }

    /// <summary>
    /// Unlike the other three Info classes, this one has no max_battle_times field.
    /// </summary>
    public class Challenge_MysticCanyonInfo
    {
        public int battle_times;
        public int buy_times;
        public long last_enter_time;
        public List<Challenge_MysticCanyonItem> mysticCanyon_list;
    }

    public class Challenge_MysticCanyonItem
    {
        public int copy_id;
        public int nLevelStar;
    }

    public class Challenge_TreasureInfo
    {
        public int battle_times;
        public int buy_times;
        public long last_enter_time;
        public int max_battle_times;
        public List<Challenge_TreasureItem> treasure_list;
    }

    public class Challenge_TreasureItem
    {
        public int copy_id;
        public int best_speed;
        public int perfectRewards;
        public int nLevelStar;
    }

    public class Challenge_FairylandInfo
    {
        public int battle_times;
        public int buy_times;
        public long last_enter_time;
        public int max_battle_times;
        public List<Challenge_FairylandItem> fairy_list;
    }

    public class Challenge_FairylandItem
    {
        public int copy_id;
        /// <summary>
        /// Fairyland rows keep hp_percent where the other row types keep a star count.
        /// </summary>
        public int hp_percent;
        public int perfectRewards;
    }
}
