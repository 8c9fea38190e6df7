using System.Collections.Generic;

namespace GameData
{
    /// <summary>
    /// A matchmaking entry: the copy it plays and its time limit.
    /// </summary>
    public class MatchInfo
    {
        public int m_nMatchId;
        public MatchType m_eType;
        public MatchSubType m_eSubType;
        public int m_nGroupId;
        public int m_nCopyId;
        public int m_nLevel;
        public int m_nLimitTime;
    }

    /// <summary>
    /// Matchmaking entries (Match table: m_nMatchId, m_eType, m_eSubType, m_nGroupId, m_nCopyId,
    /// m_nLevel, m_nLimitTime; the types by name).
    /// </summary>
    public class MatchModuleData : DataBase
    {
        private Dictionary<int, MatchInfo> m_dictMatch = new Dictionary<int, MatchInfo>();

        public override void LoadGameData()
        {
            m_dictMatch.Clear();
            foreach (MatchInfo info in CitySceneData.Rows<MatchInfo>("Match"))
            {
                m_dictMatch[info.m_nMatchId] = info;
            }
        }

        MatchInfo Get(int nMatchID)
        {
            MatchInfo info;
            m_dictMatch.TryGetValue(nMatchID, out info);
            return info;
        }

        public int GetTypeByMatchId(int nMatchID)
        {
            MatchInfo info = Get(nMatchID);
            return info != null ? (int)info.m_eType : (int)MatchType.MT_INVALID;
        }

        public int GetSubTypeByMatchId(int nMatchID)
        {
            MatchInfo info = Get(nMatchID);
            return info != null ? (int)info.m_eSubType : (int)MatchSubType.MST_NONE;
        }

        public int GetMatchLimitTime(int nMatchID)
        {
            MatchInfo info = Get(nMatchID);
            return info != null ? info.m_nLimitTime : 0;
        }

        public void GetCopyIDByMatchID(int nMatchID, ref int nGroupID, ref int nCopyID)
        {
            MatchInfo info = Get(nMatchID);
            if (info != null)
            {
                nGroupID = info.m_nGroupId;
                nCopyID = info.m_nCopyId;
            }
        }

        /// <summary>
        /// The match that plays a copy at a level for a match type; 0 when none does.
        /// </summary>
        public int CalculateMatchId(int nCopyID, int nLevel, int nMatchType)
        {
            foreach (MatchInfo info in m_dictMatch.Values)
            {
                if (info.m_nCopyId == nCopyID && (int)info.m_eType == nMatchType && (info.m_nLevel == 0 || info.m_nLevel == nLevel))
                {
                    return info.m_nMatchId;
                }
            }
            return 0;
        }

        /// <summary>
        /// The first match of a PvP match type; 0 when none.
        /// </summary>
        public int GetPVPMatchId(int nMatchType)
        {
            int nBest = 0;
            foreach (MatchInfo info in m_dictMatch.Values)
            {
                if ((int)info.m_eType == nMatchType && (nBest == 0 || info.m_nMatchId < nBest))
                {
                    nBest = info.m_nMatchId;
                }
            }
            return nBest;
        }

        public MatchInfo GetPracticeGameCopyInfo()
        {
            return Get(GetPVPMatchId((int)MatchType.MT_PRACTICE));
        }
    }
}
