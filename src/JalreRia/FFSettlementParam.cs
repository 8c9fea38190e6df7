using System.Collections.Generic;
using GameData;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// What the free-fight settlement screen (UIFreeFightSettlementCtrl) shows: match kind, view
    /// angle, time, winning camp and the players of both teams.
    /// </summary>
    public class FFSettlementParam
    {
        public RoomAngleOfView angleView;
        public int battleTime;
        public MatchType type;
        public eCampKind winCamp;
        public List<FFSettlementPlayer> team_1 = new List<FFSettlementPlayer>();
        public List<FFSettlementPlayer> team_2 = new List<FFSettlementPlayer>();
    }

    /// <summary>
    /// One player's line on the free-fight settlement screen.
    /// </summary>
    public class FFSettlementPlayer
    {
        public long playerId;
        public eCampKind camp;
        public int camp_pos;
        public string sNickName;
        public int headIcon;
        public int max_combo_count;
        public int max_combo_count_history;
        public long max_combo_damage;
        public long max_combo_damage_history;
        public int remain_hp;
        public int remain_buddy_num;
        public int final_score;
        public bool isMvp;
    }
}
