using System.Collections.Generic;
using LitJson;

namespace GameModel
{
    /// <summary>
    /// Life of one team-copy member, by user id.
    /// </summary>
    public class TeamCopyBuddy
    {
        public long user_id;
        public int life;
    }

    /// <summary>
    /// The team copy the player is in: each member's remaining life.
    /// </summary>
    public class TeamCopyInfo
    {
        public Dictionary<long, TeamCopyBuddy> dictTeamBuddy = new Dictionary<long, TeamCopyBuddy>();
    }

    /// <summary>
    /// Team copies: the current team's member lives (TeamInfo push or JSON), the best result per
    /// level-team copy, the unified battle times, and the per-member damage recount of the running
    /// team battle.
    /// </summary>
    public class TeamCopyModel : ModelData
    {
        private TeamCopyInfo m_teamCopyInfo = new TeamCopyInfo();
        private Dictionary<int, int> m_dictLevelTeamHistory = new Dictionary<int, int>();
        private Dictionary<long, long> m_dictTeamRecount = new Dictionary<long, long>();
        public int m_nUnifyBattleTimes = 0;

        public TeamCopyInfo GetTeamCopyInfo()
        {
            return m_teamCopyInfo;
        }

        public void UpdateData(protocol.TeamInfo data)
        {
            m_teamCopyInfo.dictTeamBuddy.Clear();
            if (data == null || data.members == null)
                return;
            foreach (var member in data.members)
            {
                SetBuddyLife(member.user_id, member.life);
            }
        }

        /// <summary>
        /// JSON form: an array of { "user_id", "life" }.
        /// </summary>
        public override void UpdateData(JsonData data)
        {
            m_teamCopyInfo.dictTeamBuddy.Clear();
            if (data == null || !data.IsArray)
                return;
            for (int i = 0; i < data.Count; i++)
            {
                JsonData item = data[i];
                long userID = item["user_id"].IsLong ? (long)item["user_id"] : (int)item["user_id"];
                SetBuddyLife(userID, (int)item["life"]);
            }
        }

        private void SetBuddyLife(long userID, int life)
        {
            TeamCopyBuddy buddy = new TeamCopyBuddy();
            buddy.user_id = userID;
            buddy.life = life;
            m_teamCopyInfo.dictTeamBuddy[userID] = buddy;
        }

        /// <summary>
        /// Best result the player reached in each level-team copy.
        /// </summary>
        public void UpdateLevelTeamData(protocol.LevelTeamInfo data)
        {
            if (data == null || data.copy_list == null)
                return;
            foreach (var copy in data.copy_list)
            {
                m_dictLevelTeamHistory[copy.copy_id] = copy.times;
            }
        }

        /// <summary>
        /// -1 when the player has no result for that copy.
        /// </summary>
        public int GetLevelTeamBattleHistoryTimesByCopyID(int copyID)
        {
            int times;
            if (m_dictLevelTeamHistory.TryGetValue(copyID, out times))
                return times;
            return -1;
        }

        public void SetUnifyBattleTimes(int times)
        {
            m_nUnifyBattleTimes = times;
        }

        /// <summary>
        /// A new team battle starts: the recount (damage per member) restarts at 0 for each member
        /// of the team in the match model.
        /// </summary>
        public void InitTeamRecountData()
        {
            m_dictTeamRecount.Clear();
            MatchModuleModel matchModel = ModelLayer.Instance.matchModuleModel;
            if (matchModel == null)
                return;
            for (int i = 0; i < matchModel.teamMemberIndex.Count; i++)
            {
                m_dictTeamRecount[matchModel.teamMemberIndex[i].lKey] = 0;
            }
        }

        public override void Clear()
        {
            m_teamCopyInfo.dictTeamBuddy.Clear();
            m_dictLevelTeamHistory.Clear();
            m_dictTeamRecount.Clear();
            m_nUnifyBattleTimes = 0;
        }
    }
}
