/*
 * Lazily builds one shared lookup from the HotMisc table rows, keyed by the enum cast from each
 * row's id, and serves int, bool and string values from it. The first GetHotMiscInfo call triggers
 * Load; later calls reuse the dictionary, so a table loaded after that point is not read again. A
 * missing key yields null, 0, false or an empty string, depending on the getter.
 */
using System.Collections.Generic;
using Tableload;

namespace GameData
{
    /// <summary>
    /// Switches and values the operators change without a new build. Keys are GameHotMiscType;
    /// the values are the rows of the HotMisc table.
    /// </summary>
    public enum GameHotMiscType
    {
        /// <summary>
        /// These values must equal the row ids in the table, since Load casts each id straight to
        /// this enum.
        /// </summary>
        IsGuestLimit = 1,
        GuestUnLimitPay = 2,
        ChildUnLimitPay = 3,
        CHILD_OFFLINE_INTERVAL = 4,
        GOOGLE_REVIEW_SWITCH_RMB = 5,
        BOOL_LOBBY_UPLOAD_PROFILE = 6,
    }

    public class HotMiscInfo
    {
        public GameHotMiscType type;
        public int intValue;
        public string strValue;
    }

    public class GameHotMiscManager
    {
        private static GameHotMiscManager s_instance = null;

        private Dictionary<GameHotMiscType, HotMiscInfo> m_dictInfo = null;

        public static GameHotMiscManager Instance()
        {
            if (s_instance == null)
            {
                s_instance = new GameHotMiscManager();
            }
            return s_instance;
        }

        /// <summary>
        /// The entry for a key, or null when the table has none.
        /// </summary>
        public HotMiscInfo GetHotMiscInfo(GameHotMiscType eType)
        {
            if (m_dictInfo == null)
            {
                // Runs only while the dictionary is null. Load assigns the dictionary before
                // checking the table, so an absent table leaves an empty dictionary and no retry.
                Load();
            }
            HotMiscInfo info = null;
            m_dictInfo.TryGetValue(eType, out info);
            return info;
        }

        public int GetHotMiscIntValue(GameHotMiscType eType)
        {
            HotMiscInfo info = GetHotMiscInfo(eType);
            return info != null ? info.intValue : 0;
        }

        /// <summary>
        /// True when the int value is not 0.
        /// </summary>
        public bool GetHotMiscIntValueParseBool(GameHotMiscType eType)
        {
            return GetHotMiscIntValue(eType) != 0;
        }

        public string GetHotMiscStringValue(GameHotMiscType eType)
        {
            HotMiscInfo info = GetHotMiscInfo(eType);
            return info != null ? info.strValue : "";
        }

        void Load()
        {
            m_dictInfo = new Dictionary<GameHotMiscType, HotMiscInfo>();
            Dictionary<int, StrucCTblHotMisc> rows = tablemgr.Instance.g_oTblHotMisc.m_hTblHotMisc;
            if (rows == null)
            {
                return;
            }
            foreach (StrucCTblHotMisc row in rows.Values)
            {
                HotMiscInfo info = new HotMiscInfo();
                info.type = (GameHotMiscType)row.m_nID;
                info.intValue = row.m_nValue;
                info.strValue = row.m_strValue;
                // Assigning by indexer means a repeated id keeps the last row enumerated instead
                // of throwing.
                m_dictInfo[info.type] = info;
            }
        }
    }
}
