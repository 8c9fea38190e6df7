// Protocol (protobuf-net contracts): messages of the TopSportsFinal service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class C2STopSportsRankRewardsResponse : Extensible
    {
        /// <summary>
        /// rank_rewards keeps entries in wire order; nothing here sorts them by start_rank.
        /// </summary>
        [ProtoMember(1)]
        public List<TopSportsRankRewardCfgItem> rank_rewards { get; set; } = new List<TopSportsRankRewardCfgItem>();
    }

    [ProtoContract]
    public class RankItem2 : Extensible
    {
        [ProtoMember(1)]
        public long id { get; set; }
        /// <summary>
        /// profile is null when tag 2 is absent, while id, rank and score read back as 0.
        /// </summary>
        [ProtoMember(2)]
        public PlayerProfile profile { get; set; }
        [ProtoMember(3)]
        public int rank { get; set; }
        [ProtoMember(4)]
        public long score { get; set; }
    }

    [ProtoContract]
    public class S2CTopSportsFinalStartNtf : Extensible
    {
        [ProtoMember(1)]
        public int battle_server_id { get; set; }
        [ProtoMember(2)]
        public string battle_server_room_key { get; set; }
        [ProtoMember(3)]
        public int battle_server_room_unique_id { get; set; }
        [ProtoMember(4)]
        public int frame_rate { get; set; }
        [ProtoMember(5)]
        public int matchmaking_id { get; set; }
        /// <summary>
        /// Each MatchmakingMemberInfo is appended in wire order. The list is empty, not null, when
        /// no tag-6 entries arrive.
        /// </summary>
        [ProtoMember(6)]
        public List<MatchmakingMemberInfo> member_infos { get; set; } = new List<MatchmakingMemberInfo>();
        [ProtoMember(7)]
        public int sync_server_area { get; set; }
        [ProtoMember(8)]
        public string sync_server_host { get; set; }
        [ProtoMember(9)]
        public int sync_server_port { get; set; }
    }

    [ProtoContract]
    public class TopSportsFinalInfo : Extensible
    {
        [ProtoMember(1)]
        public List<TopSportsFinalScore> scores { get; set; } = new List<TopSportsFinalScore>();
        [ProtoMember(2)]
        public List<TopSportsFinalSeat> seats { get; set; } = new List<TopSportsFinalSeat>();
    }

    [ProtoContract]
    public class TopSportsFinalPlayer : Extensible
    {
        [ProtoMember(1)]
        public long player_id { get; set; }
        [ProtoMember(2)]
        public Role role { get; set; }

        /// <summary>
        /// protobuf-net writes this nested enum as its underlying int value.
        /// </summary>
        [ProtoContract]
        public enum Role
        {
            /// <summary>
            /// PLAYER is implicitly 0 and RESEFEREE is 1, so role defaults to PLAYER, and a PLAYER
            /// role, being zero, is not written. Reordering these members changes what the numbers
            /// on the wire mean.
            /// </summary>
            PLAYER,
            RESEFEREE,
        }
    }

    [ProtoContract]
    public class TopSportsFinalScore : Extensible
    {
        /// <summary>
        /// A score row pairs player1 with score1 and player2 with score2 by position only.
        /// </summary>
        [ProtoMember(1)]
        public long player1 { get; set; }
        [ProtoMember(2)]
        public long player2 { get; set; }
        [ProtoMember(3)]
        public int score1 { get; set; }
        [ProtoMember(4)]
        public int score2 { get; set; }
    }

    [ProtoContract]
    public class TopSportsFinalSeat : Extensible
    {
        /// <summary>
        /// member_info is null when tag 1 is absent, so an empty seat record reads back with no
        /// member.
        /// </summary>
        [ProtoMember(1)]
        public MatchmakingMemberInfo member_info { get; set; }
    }

    [ProtoContract]
    public class TopSportsRankRewardCfgItem : Extensible
    {
        /// <summary>
        /// end_randk and start_rank are plain ints, and no order between them is enforced here.
        /// </summary>
        [ProtoMember(1)]
        public int end_randk { get; set; }
        [ProtoMember(2)]
        public string rewards { get; set; }
        [ProtoMember(3)]
        public int start_rank { get; set; }
    }
}
