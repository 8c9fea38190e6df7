/*
 * Loads game-wide parameters from the Misc table and holds the colour and data types used with
 * them. LoadGameData copies the table's rows into a static dictionary. For each named row it then
 * sets the public instance field of that name by reflection, converting the text by the field's
 * type. Fields with no matching row keep their initial values. GetString reads raw values from the
 * static copy, so it returns "" until a load has run, and each load replaces the copy for every
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Tableload;

namespace GameData
{
    /// <summary>
    /// Ids of Misc table rows read by id.
    /// </summary>
    public enum eMiscParamID
    {
        NewbieScene = 1,
    }

    /// <summary>
    /// An item id and count of a Misc reward value.
    /// </summary>
    public class TotalReward
    {
        public int m_totalRewardID;
        public int m_totalReawardNumber;
    }

    /// <summary>
    /// Holds a parameter id, its description and a reward list; m_nValue starts empty, not null.
    /// </summary>
    public class MiscDataInfo
    {
        public int m_nParamID;
        public string m_nDesc;
        public List<TotalReward> m_nValue = new List<TotalReward>();
    }

    /// <summary>
    /// Defaults are opaque white with zero outline; MiscData's SetField leaves a field of this type
    /// untouched, so table rows never change it.
    /// </summary>
    public class SteadyShieldRenderData
    {
        public LColor bodyColor = new LColor(1f, 1f, 1f, 1f);
        public float bodyColorPower = 1f;
        public LColor outLineColor = new LColor(1f, 1f, 1f, 1f);
        public float outLine = 0f;
    }

    /// <summary>
    /// Colours used in text and on entities.
    /// </summary>
    public static class UseColor
    {
        public static readonly LColor white = new LColor(1f, 1f, 1f, 1f);
        public static readonly LColor black = new LColor(0f, 0f, 0f, 1f);
        public static readonly LColor yellow = new LColor(1f, 0.92f, 0.016f, 1f);
        public static readonly LColor green = new LColor(0f, 1f, 0f, 1f);
        public static readonly LColor NpcClickWhite = new LColor(0.9f, 0.9f, 0.9f, 1f);

        /// <summary>
        /// Rich text colour tags by rank.
        /// </summary>
        public static readonly string[] ColorRankArrayStr =
        {
            "<color=#ffffff>", "<color=#5ee05e>", "<color=#46b4ff>", "<color=#d35eff>", "<color=#ffb400>", "</color>",
        };
    }

    /// <summary>
    /// Game-wide parameters from the Misc table. A row whose m_strName names a field of this class
    /// sets that field from m_strValue; every row can also be read by id.
    /// </summary>
    public class MiscData : DataBase
    {
        /// <summary>
        /// Static, so every MiscData instance and the static GetString share the rows of the latest
        /// load; it is empty before any load.
        /// </summary>
        private static Dictionary<int, StrucCTblMisc> s_dictRow = new Dictionary<int, StrucCTblMisc>();

        /// <summary>
        /// These initial values stand until a Misc row whose m_strName equals the field name
        /// replaces them.
        /// </summary>
        public int player_Max_Level = 100;
        public int NetworkPoorValue = 200;
        public float PingSocialGapTime = 5f;
        public int UnreceivedPingFillValue = 999;
        public int MaxVideoStoreTimeLimit = 7;
        public int MinimumCPUFrequencyRequired = 0;
        public int AccessoryDailyRefineLimit = 0;
        public string VideoPlayBackMinimumVersionRequired = "";
        public float skill_ShrinkCreateSpeed = 0.05f;
        public float skill_ShrinkFadeTime = 0.3f;
        public LColor skill_ShrinkShadowColor = new LColor(0f, 0f, 0f, 0.5f);
        public SteadyShieldRenderData mSteadyShieldRenderData = new SteadyShieldRenderData();
        /// <summary>
        /// Filled from a reward-list value as item id to count; a repeated id keeps its last count.
        /// </summary>
        public Dictionary<int, int> MasterInitProperty = new Dictionary<int, int>();

        /// <summary>
        /// Set only by rows whose name matches exactly, leading underscore included; without one
        /// they stay 0 or "".
        /// </summary>
        public int _nAsyncPk_DefendCheat;
        public int _nGuildDayDiscussLimit;
        public int _nGuildPrelim_NeedGuildLevel;
        public int _GuildPrelimOpenWeekLimit;
        public int _GuildPrelim_PreviewEndWeekLimit;
        public int _nGuildPromotion_OpenWeekLimit;
        public int _nInviteBindCloseLv;
        public int _nKof_OpenTime;
        public int _nKof_EndTime;
        public float _wingStarRecyclePrecent;
        public int _wingImproveRecyclePrent;
        public string _sGuildPrelim_OpenTime = "";
        public string _sGuildPrelim_EndTime = "";
        public string _sGuildPrelim_MatchOpenTime = "";
        public string _sGuildPrelim_PreviewEndTime = "";
        public string _sGuildPromotion_Eight_OpenTimeLimit = "";
        public string _sGuildPromotion_Eight_EndTimeLimit = "";
        public string _sGuildPromotion_Four_OpenTimeLimit = "";
        public string _sGuildPromotion_Four_EndTimeLimit = "";
        public string _sGuildPromotion_Final_OpenTimeLimit = "";
        public string _sGuildPromotion_Final_EndTimeLimit = "";

        public override void LoadGameData()
        {
            Dictionary<int, StrucCTblMisc> rows = tablemgr.Instance.g_oTblMisc.m_hTblMisc;
            // The copy means adding or removing table rows later does not change s_dictRow; a
            // missing table leaves it empty rather than null.
            s_dictRow = rows != null ? new Dictionary<int, StrucCTblMisc>(rows) : new Dictionary<int, StrucCTblMisc>();
            foreach (StrucCTblMisc row in s_dictRow.Values)
            {
                // Nameless rows set no field but stay readable by id through GetString; a null
                // value is passed on as "".
                if (!string.IsNullOrEmpty(row.m_strName))
                {
                    SetField(row.m_strName, row.m_strValue ?? "");
                }
            }
        }

        void SetField(string strName, string strValue)
        {
            // Only public instance fields match, so static or private members cannot be set from
            // the table; an unknown name is ignored.
            FieldInfo field = GetType().GetField(strName, BindingFlags.Public | BindingFlags.Instance);
            if (field == null)
            {
                return;
            }
            if (field.FieldType == typeof(Dictionary<int, int>))
            {
                Dictionary<int, int> dict = new Dictionary<int, int>();
                foreach (ItemDataStruct pair in ItemDataStruct.ParseReward(strValue))
                {
                    dict[pair.nItemID] = pair.nCount;
                }
                field.SetValue(this, dict);
            }
            else if (field.FieldType == typeof(LColor))
            {
                // Colour text is "r;g;b;a" in invariant-culture floats: "1;0.5;0" gives (1, 0.5,
                // 0, 1), the missing alpha keeping 1. Parts past the fourth are ignored, and an
                // unparsable part becomes 0 because TryParse zeroes its output.
                string[] parts = strValue.Split(';');
                float[] c = { 0f, 0f, 0f, 1f };
                for (int i = 0; i < parts.Length && i < 4; i++)
                {
                    float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out c[i]);
                }
                field.SetValue(this, new LColor(c[0], c[1], c[2], c[3]));
            }
            else if (field.FieldType != typeof(SteadyShieldRenderData))
            {
                field.SetValue(this, TableReader.ParseValue(field.FieldType, strValue));
            }
        }

        /// <summary>
        /// The value of a Misc row, or "" when there is none.
        /// </summary>
        public static string GetString(eMiscParamID eID)
        {
            StrucCTblMisc row;
            if (s_dictRow.TryGetValue((int)eID, out row) && row.m_strValue != null)
            {
                return row.m_strValue;
            }
            return "";
        }
    }
}
