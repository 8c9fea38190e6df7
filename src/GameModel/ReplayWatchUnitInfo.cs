/*
 * One replay entry for the watch list. UpdateInfo copies a ReplayInfo's fields, records which list
 * type it came from and looks up matchType from the matchmaking id. GetPlayerByPos then finds a
 * player by camp and position in the stored player list.
 */
using System.Collections.Generic;
using protocol;
using GameData;

namespace GameModel
{
    public class ReplayWatchUnitInfo
    {
        public int create_timestamp;

        public long room_id;

        public string room_name;

        public int matchmaking_id;

        public MatchType matchType;

        public string client_version;
        /// <summary>
        /// 游戏总时间
        /// </summary>
        public int total_time;
        /// <summary>
        /// 点赞数
        /// </summary>
        public int thumbs_up;

        /// <summary>
        /// Starts empty, so GetPlayerByPos returns null until UpdateInfo stores info.players here.
        /// </summary>
        private List<ReplayPlayer> players = new List<ReplayPlayer>(4);

        public int level;

        public EVideoListType type = EVideoListType.EVLT_WorldCup;

        public bool watched = false;

        public void UpdateInfo(ReplayInfo info, EVideoListType _type)
        {
            type = _type;
            create_timestamp = info.create_timestamp;
            room_id = info.room_id;
            room_name = info.room_name;
            matchmaking_id = info.matchmaking_id;
            client_version = info.client_version;
            total_time = info.total_time;
            players = info.players;
            thumbs_up = info.thumbs_up;
            // level holds the replay's mythic_level.
            level = info.mythic_level;
            matchType = (MatchType)DataLayer.Instance.matchModuleData.GetTypeByMatchId(matchmaking_id);
        }

        public ReplayPlayer GetPlayerByPos(eCampKind camp, int pos)
        {
            // Returns the first player whose camp and pos_index both match, or null.
            foreach (var item in players)
            {
                if (item.camp == (int)camp && item.pos_index == pos)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
