/*
 * Holds battle and town tuning values. The field initializers are the defaults until LoadGameData
 * runs. LoadGameData then hands each table row to ParamTable.Apply with this object as the target.
 * Callers read values through getters: lookups into the parsed dictionaries return 0 for a missing
 * key, and each Get…Data method builds a new holder object on every call and copies the current
 * scalar fields into it. ComboNum and the score-list getters sort dictionary keys before use, so
 * their results follow key order rather than the order in which entries were stored. Getters
 * called before loading see only the defaults.
 */
using System.Collections.Generic;
using Tableload;

namespace GameData
{
    public class ArenaConfigData
    {
        public int nGuildPromotionMaxWarTime;
    }

    public class StoryCopyData
    {
        public float fHpLessGod;
    }

    public class SteadyConfig
    {
        public float fOutline;
        public LColor color;
    }

    public class ReConnectData
    {
        public float socialConnect_gap_time;
        public float socialConnect_max_time;
    }

    /// <summary>
    /// A score threshold: reaching value gives ratio.
    /// </summary>
    public class sScoreItem
    {
        public int value;
        public float ratio;
    }

    /// <summary>
    /// How a gauge that fills over time is filled.
    /// </summary>
    public class FloatData
    {
        public int nAddFloat;
        public float nAddRatio;
        public int nCriticalValue;
    }

    /// <summary>
    /// Battle and town settings from the GameConfig table: each row (m_strName, m_strValue) sets the
    /// field of that name. List values are "a|b|c", keyed values "key;value|key;value".
    /// </summary>
    public class GameConfigData : DataBase
    {
        public int m_nMaxRage = 100;
        public int m_nMaxEnergy = 100;
        public int m_nSwopCostEnergy = 30;
        public int m_nMaxBoxingTimes = 3;
        public float m_fBoxingDeltaClearTime = 1f;
        public TplNumber m_nComboOverTime = new TplNumber(20);
        public int m_nTriedBuffID;
        public int m_nMoveSpeed_Lv_Max = 200;
        public int m_nMoveSpeed_Lv_Min = 50;
        public int m_nFreeFightRoomCityID;
        public int m_nFreeFightMaxAllPlayerNum = 8;
        public int m_nGroundAttackCount = 3;
        public int m_nHitCrackEffectMax = 10;
        public int m_nHitCrackSoundMax = 5;
        public int m_nPkRatioA = 1;
        public int m_nPkRatioB = 1;
        public int m_nBasePkPoint;
        public int m_friendThewLimit = 10;
        public float m_fInvisiableDeltaTime = 0.1f;
        public float m_fPushMapLateTime = 1f;
        public float m_fReportDataTime = 1f;
        public float m_fRunDelayTime = 0.1f;
        public float m_fDeadSwopHeroDelayTime = 1f;
        public float g_fForceSyncWaitTime = 3f;
        public float _m_fQuickRunBossDamagePer = 0.1f;
        public string m_strBasicWeaponIcon = "";
        public List<int> m_listAnimalTplID = new List<int>();

        /// <summary>
        /// Cooldown per round, with the first entry for round 1; it is read only through
        /// GetSwopRoundCD, which clamps the round into the list.
        /// </summary>
        public List<float> m_listSwopRoundCD = new List<float>();
        /// <summary>
        /// The key is a combo count and the value is the energy it grants; ComboNum ranks the keys
        /// ascending.
        /// </summary>
        public Dictionary<int, int> m_dictComboEnergy = new Dictionary<int, int>();
        /// <summary>
        /// Maps an item id to a price; GetExpDropPrice turns a missing id into 0.
        /// </summary>
        public Dictionary<int, int> m_dictExpDropPrice = new Dictionary<int, int>();
        public Dictionary<int, int> m_dictEleDamageColorID = new Dictionary<int, int>();
        public Dictionary<int, int> m_dictEleDamageDuration = new Dictionary<int, int>();
        /// <summary>
        /// Each score dictionary maps a threshold to a ratio, and ToScoreItems turns it into a
        /// sorted sScoreItem list.
        /// </summary>
        public Dictionary<int, float> m_dictScoreLevel = new Dictionary<int, float>();
        public Dictionary<int, float> m_dictScoreComb = new Dictionary<int, float>();
        public Dictionary<int, float> m_dictScoreTime = new Dictionary<int, float>();

        /// <summary>
        /// Scalar settings that the getters below copy into the small holder classes; changing a
        /// holder afterwards leaves these fields as they are.
        /// </summary>
        public int nGuildPromotionMaxWarTime = 3;
        public float fHpLessGod = 0.1f;
        public float fSteadyOutline = 0.01f;
        public float socialConnect_gap_time = 4f;
        public float socialConnect_max_time = 30f;
        public int nAddFloat = 1;
        public float nAddRatio = 0f;
        public int nCriticalValue = 100;

        public override void LoadGameData()
        {
            Dictionary<int, StrucCTblGameConfig> rows = tablemgr.Instance.g_oTblGameConfig.m_hTblGameConfig;
            // Without a loaded table the method returns early, and every field keeps its
            // initializer value.
            if (rows == null)
            {
                return;
            }
            foreach (StrucCTblGameConfig row in rows.Values)
            {
                ParamTable.Apply(this, row.m_strName, row.m_strValue);
            }
        }

        public int GetExpDropPrice(int nItemID)
        {
            int nPrice;
            // A missing id and a stored price of 0 both give 0.
            return m_dictExpDropPrice.TryGetValue(nItemID, out nPrice) ? nPrice : 0;
        }

        public ArenaConfigData GetArenaConfigData()
        {
            ArenaConfigData data = new ArenaConfigData();
            data.nGuildPromotionMaxWarTime = nGuildPromotionMaxWarTime;
            return data;
        }

        public int GetEleDamageColorID(int nElement)
        {
            int nID;
            return m_dictEleDamageColorID.TryGetValue(nElement, out nID) ? nID : 0;
        }

        public int GetEleDamageDuration(int nElement)
        {
            int nTime;
            return m_dictEleDamageDuration.TryGetValue(nElement, out nTime) ? nTime : 0;
        }

        /// <summary>
        /// Hero swap cool-down of a round (1 based); rounds past the list use its last value.
        /// </summary>
        public float GetSwopRoundCD(int nRound)
        {
            // No configured rounds means no cooldown.
            if (m_listSwopRoundCD.Count == 0)
            {
                return 0f;
            }
            // Rounds are 1 based, so round 1 reads index 0. With three entries, round 0 or below
            // clamps to index 0, and round 5 clamps to index 2, the last entry.
            int nIndex = nRound - 1;
            if (nIndex < 0)
            {
                nIndex = 0;
            }
            if (nIndex >= m_listSwopRoundCD.Count)
            {
                nIndex = m_listSwopRoundCD.Count - 1;
            }
            return m_listSwopRoundCD[nIndex];
        }

        public StoryCopyData GetStoryCopyData()
        {
            StoryCopyData data = new StoryCopyData();
            data.fHpLessGod = fHpLessGod;
            return data;
        }

        public SteadyConfig GetSteadyConfig()
        {
            SteadyConfig config = new SteadyConfig();
            config.fOutline = fSteadyOutline;
            // The colour is fixed with all four components at 1; only the outline width comes from
            // a field the table can set.
            config.color = new LColor(1f, 1f, 1f, 1f);
            return config;
        }

        public ReConnectData GetReConnectData()
        {
            ReConnectData data = new ReConnectData();
            data.socialConnect_gap_time = socialConnect_gap_time;
            data.socialConnect_max_time = socialConnect_max_time;
            return data;
        }

        public FloatData GetFloatData()
        {
            FloatData data = new FloatData();
            data.nAddFloat = nAddFloat;
            data.nAddRatio = nAddRatio;
            data.nCriticalValue = nCriticalValue;
            return data;
        }

        /// <summary>
        /// The nIndex-th combo threshold (by combo count) and the energy it gives; 0 when there
        /// are no more thresholds.
        /// </summary>
        public int ComboNum(int nIndex, ref int nAddEnergy)
        {
            // Keys are copied and sorted on every call, so nIndex is a rank in ascending combo
            // count. With {5:10, 10:20, 20:40}, index 1 returns 10 and sets nAddEnergy to 20;
            // index 3 or -1 returns 0 and sets it to 0.
            List<int> combos = new List<int>(m_dictComboEnergy.Keys);
            combos.Sort();
            if (nIndex < 0 || nIndex >= combos.Count)
            {
                nAddEnergy = 0;
                return 0;
            }
            nAddEnergy = m_dictComboEnergy[combos[nIndex]];
            return combos[nIndex];
        }

        public List<sScoreItem> GetScoreLevels()
        {
            // Level and combo thresholds come highest first; GetScoreTimes returns time thresholds
            // lowest first.
            return ToScoreItems(m_dictScoreLevel, true);
        }

        public List<sScoreItem> GetScoreCombs()
        {
            return ToScoreItems(m_dictScoreComb, true);
        }

        public List<sScoreItem> GetScoreTimes()
        {
            return ToScoreItems(m_dictScoreTime, false);
        }

        /// <summary>
        /// Thresholds (key = value, entry = ratio), ordered by value.
        /// </summary>
        static List<sScoreItem> ToScoreItems(Dictionary<int, float> dict, bool bDescending)
        {
            // An empty dictionary gives an empty list.
            List<sScoreItem> list = new List<sScoreItem>();
            foreach (KeyValuePair<int, float> pair in dict)
            {
                sScoreItem item = new sScoreItem();
                item.value = pair.Key;
                item.ratio = pair.Value;
                list.Add(item);
            }
            // Only value decides the order. For keys 30, 10, 20, descending gives 30, 20, 10 and
            // ascending gives 10, 20, 30; dictionary keys are unique, so no ties arise.
            list.Sort((a, b) => bDescending ? b.value.CompareTo(a.value) : a.value.CompareTo(b.value));
            return list;
        }
    }
}
