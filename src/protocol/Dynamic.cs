// Protocol (protobuf-net contracts): messages of the Dynamic service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class C2SEliteTeamInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SEliteTeamInfoResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SGetDynamicScoreRequest : Extensible
    {
        [ProtoMember(1)]
        public long boss_sum_hp { get; set; }
        [ProtoMember(2)]
        public int change_buddy_cnt { get; set; }
        [ProtoMember(3)]
        public int killed_unit_cnt { get; set; }
        [ProtoMember(4)]
        public int min_life_percent { get; set; }
        [ProtoMember(5)]
        public int time { get; set; }
    }

    [ProtoContract]
    public class C2SGetDynamicScoreResponse : Extensible
    {
        [ProtoMember(1)]
        public PKInfo pkinfo { get; set; }
        [ProtoMember(2)]
        public PlayerProfile profile { get; set; }
        [ProtoMember(3)]
        public List<SkillDetailInfo> skilllist { get; set; } = new List<SkillDetailInfo>();
        [ProtoMember(4)]
        public TeamInfo team { get; set; }
    }

    [ProtoContract]
    public class C2SLogPlayBattleRecordRequest : Extensible
    {
        [ProtoMember(1)]
        public int exitType { get; set; }
        [ProtoMember(2)]
        public long player_id { get; set; }
        [ProtoMember(3)]
        public long playTime { get; set; }
        [ProtoMember(4)]
        public int recordType { get; set; }
        [ProtoMember(5)]
        public string roomName { get; set; }
        [ProtoMember(6)]
        public long totalTime { get; set; }
    }

    [ProtoContract]
    public class C2SLogPlayBattleRecordResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SMythicInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SMythicInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public MythicInfo mythic { get; set; }
    }

    [ProtoContract]
    public class C2SMythicWordRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SMythicWordResponse : Extensible
    {
        [ProtoMember(1)]
        public MythicWordsInfo mythic_words { get; set; }
    }

    [ProtoContract]
    public class C2SNightmareTeamInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SNightmareTeamInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public NightmareTeamInfo nightmare_team { get; set; }
    }

    [ProtoContract]
    public class C2SPKAllInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SPKAllInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public FreeFight1V1Info free_fight_1v1_info { get; set; }
        [ProtoMember(2)]
        public FreeFight2V2Info free_fight_2v2_info { get; set; }
        [ProtoMember(3)]
        public PKInfo pkinfo { get; set; }
    }

    [ProtoContract]
    public class C2STopSportsAllInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2STopSportsAllInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public string day_act_open_time { get; set; }
        [ProtoMember(2)]
        public long endTime { get; set; }
        [ProtoMember(3)]
        public bool is_final_open { get; set; }
        [ProtoMember(4)]
        public int max_day_top_sports_time { get; set; }
        [ProtoMember(5)]
        public int rank { get; set; }
        [ProtoMember(6)]
        public int today_top_sports_times { get; set; }
        [ProtoMember(7)]
        public int top_sports_score { get; set; }
        [ProtoMember(8)]
        public int total_match_count { get; set; }
        [ProtoMember(9)]
        public int total_win_count { get; set; }
    }

    [ProtoContract]
    public class S2CMythicWordNtf : Extensible
    {
        [ProtoMember(1)]
        public MythicWordsInfo mythic_words { get; set; }
    }

    [ProtoContract]
    public class S2CTeamCopyCountNtf : Extensible
    {
        [ProtoMember(1)]
        public int level_team_count { get; set; }
        [ProtoMember(2)]
        public PlayerProfile profile { get; set; }
    }
}
