/*
 * Caches the player's challenge-mode state from server messages and answers lookups about it. Each
 * Update method takes one mode's protocol message, creates that mode's info object the first time,
 * copies the counters, and rebuilds the copy list from the message. The Get methods and
 * IsCopyThreeStar then search those lists by copy id. SetChallengeInfo fills the remaining-times
 * counters and visited list from a combined response without touching the per-mode lists. Nothing
 * here fetches data, so every lookup only reflects the most recent Update or Set call.
 */
using System.Collections.Generic;
using GameData;

namespace GameModel
{
    public class ChallengeModuleData : ModelData
    {
        /// <summary>
        /// Each info object stays null until its Update method first receives data; after that the
        /// same object is reused and its list is cleared and refilled on every update.
        /// </summary>
        private Challenge_MysticCanyonInfo m_mysticCanyonInfo;
        private Challenge_TreasureInfo m_treasureInfo;
        private Challenge_FairylandInfo m_fairylandInfo;
        private Challenge_StruggleInfo m_struggleInfo;
        public Challenge_MysticCanyonInfo _mysticCanyonInfo { get { return m_mysticCanyonInfo; } }
        public Challenge_TreasureInfo _treasureInfo { get { return m_treasureInfo; } }
        public Challenge_FairylandInfo _fairylandInfo { get { return m_fairylandInfo; } }
        public Challenge_StruggleInfo _struggleInfo { get { return m_struggleInfo; } }
        /// <summary>
        /// Remaining attempts: the Update methods compute them as max_battle_times minus
        /// battle_times, and SetChallengeInfo copies them directly; mystic canyon has no such
        /// counter here.
        /// </summary>
        public int TreasureTimes { get; set; }
        public int FairyLandTimes { get; set; }
        public int ContestTimes { get; set; }
        public int HeroesWarTeamCount { get; set; }
        public bool towerRedPoint = false;
        public bool m_treasure = false;
        public bool m_fairyLand = false;
        public bool m_contest = false;
        public bool m_protectmonk = false;
        public bool m_herofarmCamp = false;
        public bool m_herofarmReward = false;
        public bool m_runningHero = false;
        public bool m_fiveTrial = false;
        public bool m_fiveTrialReward = false;
        /// <summary>
        /// SetChallengeInfo and SetChallengeVisist store the caller's list object rather than a
        /// copy, so later changes to that list show up here.
        /// </summary>
        public List<int> m_visited_challenge = new List<int>();

        public int _defaultCopy = 0;
        public eChallengeCopyType _defaultCopyType = eChallengeCopyType.Laylast;
        public override bool Initialize()
        {
            return true;
        }

        public override void Finalized()
        {
            
        }

        /// <summary>
        /// Returns true when the copy has at least three stars. The Treasure, MysticCanyon and
        /// Struggle cases read the info objects without a null check, so the matching Update method
        /// must have run first; HeroesWar and any other group type return false.
        /// </summary>
        public bool IsCopyThreeStar(eGroupType copyType, int copyId)
        {
            bool result = false;
            switch (copyType)
            {
                case eGroupType.ChallengeCopy_CopyType_Treasure:
                    foreach (var c in _treasureInfo.treasure_list)
                    {
                        if ((c.copy_id == copyId) && (c.nLevelStar >= 3))
                        {
                            result = true;
                            break;
                        }
                    }
                    break;
                // Fairyland has no star value: a copy counts as soon as it appears in the
                // level-exp copy model's fairy list, and this model's own m_fairylandInfo is not
                // consulted.
                case eGroupType.ChallengeCopy_CopyType_FariLand:
                    if (ModelLayer.Instance.levelExpCopyModel.FairyAllInfo != null)
                    {
                        foreach (var c in ModelLayer.Instance.levelExpCopyModel.FairyAllInfo.fairy_list)
                        {
                            if (c.copy_id == copyId)
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                    break;
                case eGroupType.ChallengeCopy_CopyType_MysticCanyon:
                    foreach (var c in _mysticCanyonInfo.mysticCanyon_list)
                    {
                        if ((c.copy_id == copyId) && (c.nLevelStar >= 3))
                        {
                            result = true;
                            break;
                        }
                    }
                    break;
                case eGroupType.ChallengeCopy_CopyType_Struggle:
                    foreach (var c in _struggleInfo.struggle_list)
                    {
                        if ((c.copy_id == copyId) && (c.nLevelStar >= 3))
                        {
                            result = true;
                            break;
                        }
                    }
                    break;
                case eGroupType.ChallengeCopy_CopyType_HeroesWar:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Linear search by copy id. It returns null if no struggle data has arrived, the list is
        /// missing, or nothing matches; the returned item is the stored object, so edits to it
        /// change this model.
        /// </summary>
        public Challenge_StruggleItem GetStruggleItem(int copyid)
        {
            if (m_struggleInfo == null)
                return null;
            if (m_struggleInfo.struggle_list == null)
                return null;
            for (int i = 0; i < m_struggleInfo.struggle_list.Count; ++i)
            {
                if (m_struggleInfo.struggle_list[i].copy_id == copyid)
                    return m_struggleInfo.struggle_list[i];
            }

            return null;
        }

        /// <summary>
        /// Overwrites struggle state from a server ContestInfo; a null message leaves everything
        /// unchanged.
        /// </summary>
        public void UpdateStruggleData(protocol.ContestInfo data)
        {
            if (data == null)
                return;

            if (m_struggleInfo == null)
                m_struggleInfo = new Challenge_StruggleInfo();

            // Example: max_battle_times 5 and battle_times 2 give ContestTimes 3. The value goes
            // negative if battle_times exceeds the maximum.
            ContestTimes = data.max_battle_times - data.battle_times;

            m_struggleInfo.battle_times = data.battle_times;
            m_struggleInfo.buy_times = data.buy_times;
            m_struggleInfo.last_enter_time = data.last_enter_time;
            m_struggleInfo.max_battle_times = data.max_battle_times;
            
            if (m_struggleInfo.struggle_list == null)
            { m_struggleInfo.struggle_list = new List<Challenge_StruggleItem>(); }
            // The list is rebuilt in full, so copies absent from this message disappear; a null
            // contest_list leaves it empty.
            m_struggleInfo.struggle_list.Clear();
            if (data.contest_list != null)
            {
                protocol.ContestItem serverInfo = null;
                int count = data.contest_list.Count;
                for (int i = 0; i < count;++i )
                {
                    serverInfo = data.contest_list[i];
                    var copyInfo = new Challenge_StruggleItem();
                    copyInfo.copy_id = serverInfo.copy_id;
                    copyInfo.max_group = serverInfo.max_groups;
                    copyInfo.perfectRewards = serverInfo.perfect_reward;
                    copyInfo.nLevelStar = serverInfo.star;
                    m_struggleInfo.struggle_list.Add(copyInfo);
                }
            }
        }

        /// <summary>
        /// Follows the same rebuild pattern as UpdateStruggleData but keeps only the counters plus
        /// copy id and star per entry; max_battle_times is not copied and no remaining-times
        /// property is updated.
        /// </summary>
        public void UpdateMysticCanyonData(protocol.MysticCanyonInfo data)
        {
            if (data == null)
                return;

            if (m_mysticCanyonInfo == null)
                m_mysticCanyonInfo = new Challenge_MysticCanyonInfo();

            m_mysticCanyonInfo.battle_times = data.battle_times;
            m_mysticCanyonInfo.buy_times = data.buy_times;
            m_mysticCanyonInfo.last_enter_time = data.last_enter_time;
            if (m_mysticCanyonInfo.mysticCanyon_list == null)
            { m_mysticCanyonInfo.mysticCanyon_list = new List<Challenge_MysticCanyonItem>(); }
            m_mysticCanyonInfo.mysticCanyon_list.Clear();
            if (data.mystic_list != null)
            {
                protocol.MysticCanyonItem serverInfo = null;
                int count = data.mystic_list.Count;
                for(int i = 0; i < count;++i )
                {
                    serverInfo = data.mystic_list[i];
                    var copyInfo = new Challenge_MysticCanyonItem();
                    copyInfo.copy_id = serverInfo.copy_id;
                    copyInfo.nLevelStar = serverInfo.star;
                    m_mysticCanyonInfo.mysticCanyon_list.Add(copyInfo);
                }
            }
        }

        /// <summary>
        /// Returns the stored treasure entry for copyID, or null when treasure data is absent or
        /// nothing matches; if ids repeat, the first match wins.
        /// </summary>
        public Challenge_TreasureItem GetTreasureItem(int copyID)
        {
            if (m_treasureInfo == null)
                return null;
            if (m_treasureInfo.treasure_list == null)
                return null;

            for (int i = 0; i < m_treasureInfo.treasure_list.Count; ++i )
            {
                if (m_treasureInfo.treasure_list[i].copy_id == copyID)
                    return m_treasureInfo.treasure_list[i];
            }

            return null;
        }

        public void UpdateTreasureData(protocol.TreasureInfo data)
        {
            if (data == null)
                return;

            if (m_treasureInfo == null)
                m_treasureInfo = new Challenge_TreasureInfo();

            // Computed from the incoming message before the stored counters are overwritten.
            TreasureTimes = data.max_battle_times - data.battle_times;

            m_treasureInfo.battle_times = data.battle_times;
            m_treasureInfo.buy_times = data.buy_times;
            m_treasureInfo.last_enter_time = data.last_enter_time;
            m_treasureInfo.max_battle_times = data.max_battle_times;
        
            if(m_treasureInfo.treasure_list == null)
            { m_treasureInfo.treasure_list = new List<Challenge_TreasureItem>(); }

            // Cleared rather than replaced, so a caller holding this list sees it refilled.
            m_treasureInfo.treasure_list.Clear();
            if (data.treasure_list != null)
            {
                int count = data.treasure_list.Count;
                for (int i = 0; i < count; i++)
                {
                    protocol.TreasureItem curItem = data.treasure_list[i];
                    Challenge_TreasureItem item = new Challenge_TreasureItem();
                    item.best_speed = curItem.best_speed;
                    item.copy_id = curItem.copy_id;
                    item.perfectRewards = curItem.perfect_reward; 
                    item.nLevelStar = curItem.star;
                    m_treasureInfo.treasure_list.Add(item);
                }
            }
        }

        public Challenge_FairylandItem GetFairyLandItem(int copyid)
        {
            if (m_fairylandInfo == null)
                return null;
            if (m_fairylandInfo.fairy_list == null)
                return null;


            for (int i = 0; i < m_fairylandInfo.fairy_list.Count; ++i )
            {
                if(copyid == m_fairylandInfo.fairy_list[i].copy_id)
                    return m_fairylandInfo.fairy_list[i];
            }

            return null;
        }

        /// <summary>
        /// Rebuilds fairyland state from the server. Each entry keeps hp_percent and perfect
        /// rewards but no star count.
        /// </summary>
        public void UpdateFairylandData(protocol.FairylandInfo data)
        {
            if (data == null)
                return;

            if (data == null)
                return;

            if (m_fairylandInfo == null)
                m_fairylandInfo = new Challenge_FairylandInfo();

            FairyLandTimes = data.max_battle_times - data.battle_times;
            m_fairylandInfo.battle_times = data.battle_times;
            m_fairylandInfo.buy_times = data.buy_times;
            m_fairylandInfo.last_enter_time = data.last_enter_time;
            m_fairylandInfo.max_battle_times = data.max_battle_times;
            if (m_fairylandInfo.fairy_list == null)
            { m_fairylandInfo.fairy_list = new List<Challenge_FairylandItem>(); }
            m_fairylandInfo.fairy_list.Clear();
            if (data.fairy_list != null)
            {
                int count = data.fairy_list.Count;
                for (int i = 0; i < count; i++)
                {
                    protocol.FairylandItem curitem = data.fairy_list[i];
                    Challenge_FairylandItem fairyitem = new Challenge_FairylandItem();
                    fairyitem.copy_id = curitem.copy_id;
                    fairyitem.hp_percent = curitem.hp_per;
                    fairyitem.perfectRewards = curitem.perfect_reward;
                    m_fairylandInfo.fairy_list.Add(fairyitem);
                }
            }
        }

        /// <summary>
        /// Copies the remaining times straight from the response instead of deriving them and
        /// leaves the per-mode info objects as the last Update call left them. info must not be
        /// null.
        /// </summary>
        public void SetChallengeInfo(protocol.C2SChallengeAllInfoResponse info)
        {
            TreasureTimes = info.treasure_times;
            FairyLandTimes = info.fairyland_times;
            ContestTimes = info.contest_times;
            m_visited_challenge = info.visited_challenges;
            HeroesWarTeamCount = info.heroes_war_can_deploy_count;
        }
        public void SetChallengeVisist(List<int> visitlist)
        {
            m_visited_challenge = visitlist;
        }
    }
}
