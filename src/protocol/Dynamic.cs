// Protocol (protobuf-net contracts): messages of the Dynamic service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// Both this request and C2SEliteTeamInfoResponse are empty contracts. Anything exchanged
    /// through them lives only in the Extensible base's retained fields.
    /// </summary>
    [ProtoContract]
    public class C2SEliteTeamInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SEliteTeamInfoResponse : Extensible
    {
    }

    /// <summary>
    /// boss_sum_hp is the only 64-bit value, so a total beyond int range fits only there. The other
    /// four inputs are 32-bit ints.
    /// </summary>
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

    /// <summary>
    /// pkinfo, profile and team stay null when their tags are absent. skilllist is preset to an
    /// empty list and only gains the items that arrive.
    /// </summary>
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

    /// <summary>
    /// player_id, playTime and totalTime are 64-bit, while exitType and recordType are 32-bit.
    /// roomName is a string that remains null if tag 5 is not sent.
    /// </summary>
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

    /// <summary>
    /// Empty request paired with this response, whose single field is a MythicInfo under tag 1 and
    /// is null when omitted.
    /// </summary>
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

    /// <summary>
    /// Wraps the same MythicWordsInfo type that S2CMythicWordNtf carries, so word lists reach the
    /// client in one shape whether requested or pushed.
    /// </summary>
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

    /// <summary>
    /// Bundles three optional sub-messages under tags 1 to 3. Any of them can be null after
    /// decoding if the sender left it out.
    /// </summary>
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

    /// <summary>
    /// day_act_open_time travels as a string, whereas endTime is a 64-bit number. The other
    /// counters are ints and is_final_open is a bool, with tags 1 to 9 following alphabetical order
    /// of the property names.
    /// </summary>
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

    /// <summary>
    /// Has the same field types and tag numbers as NightmareTeamInfo, so bytes written from either
    /// type decode cleanly as the other. Changing a tag in only one of them ends that interchange.
    /// </summary>
    [ProtoContract]
    public class EliteTeamInfo : Extensible
    {
        [ProtoMember(1)]
        public List<CopyLevelItem> copy_list { get; set; } = new List<CopyLevelItem>();
        [ProtoMember(2)]
        public int group_id { get; set; }
        [ProtoMember(3)]
        public List<GroupReward> rewardchest { get; set; } = new List<GroupReward>();
    }

    /// <summary>
    /// FreeFight1V1Info and FreeFight2V2Info each hold only an open_time string under tag 1. Both
    /// are nested in C2SPKAllInfoResponse.
    /// </summary>
    [ProtoContract]
    public class FreeFight1V1Info : Extensible
    {
        [ProtoMember(1)]
        public string open_time { get; set; }
    }

    [ProtoContract]
    public class FreeFight2V2Info : Extensible
    {
        [ProtoMember(1)]
        public string open_time { get; set; }
    }

    /// <summary>
    /// Three int counters, carried inside PKInfo under tag 6.
    /// </summary>
    [ProtoContract]
    public class KofInfo : Extensible
    {
        [ProtoMember(1)]
        public int today_kof_lose_times { get; set; }
        [ProtoMember(2)]
        public int today_kof_score { get; set; }
        [ProtoMember(3)]
        public int today_kof_win_times { get; set; }
    }

    /// <summary>
    /// copy_list holds plain ints, while cur_copy is a single int, and week_draw_reward is the only
    /// bool. False and 0 are what an unsent field decodes to, so a reader cannot distinguish them
    /// from absence.
    /// </summary>
    [ProtoContract]
    public class MythicInfo : Extensible
    {
        [ProtoMember(1)]
        public int buy_times { get; set; }
        [ProtoMember(2)]
        public List<int> copy_list { get; set; } = new List<int>();
        [ProtoMember(3)]
        public int cur_copy { get; set; }
        [ProtoMember(4)]
        public int last_week_level_record { get; set; }
        [ProtoMember(5)]
        public int score_times { get; set; }
        [ProtoMember(6)]
        public bool week_draw_reward { get; set; }
        [ProtoMember(7)]
        public int week_level_record { get; set; }
        [ProtoMember(8)]
        public int week_pass_level { get; set; }
    }

    /// <summary>
    /// Pairs an int index with an int word. Repeated fields keep wire order, so items in
    /// MythicWordsInfo arrive in the order they were written.
    /// </summary>
    [ProtoContract]
    public class MythicWordItem : Extensible
    {
        [ProtoMember(1)]
        public int index { get; set; }
        [ProtoMember(2)]
        public int word { get; set; }
    }

    [ProtoContract]
    public class MythicWordsInfo : Extensible
    {
        [ProtoMember(1)]
        public List<MythicWordItem> mythic_word_infos { get; set; } = new List<MythicWordItem>();
    }

    [ProtoContract]
    public class NightmareTeamInfo : Extensible
    {
        [ProtoMember(1)]
        public List<CopyLevelItem> copy_list { get; set; } = new List<CopyLevelItem>();
        [ProtoMember(2)]
        public int group_id { get; set; }
        [ProtoMember(3)]
        public List<GroupReward> rewardchest { get; set; } = new List<GroupReward>();
    }

    /// <summary>
    /// Tags 1 to 22 are assigned in alphabetical order of the property names. A new property must
    /// take an unused tag rather than shifting existing ones, or current peers will read values
    /// into the wrong fields.
    /// </summary>
    [ProtoContract]
    public class PKInfo : Extensible
    {
        [ProtoMember(1)]
        public int braveryIncreate { get; set; }
        /// <summary>
        /// Items are ScoreComposeInfo, which declares no members, so each entry carries only what
        /// its Extensible base retained.
        /// </summary>
        [ProtoMember(2)]
        public List<ScoreComposeInfo> braveryScoreInfo { get; set; } = new List<ScoreComposeInfo>();
        [ProtoMember(3)]
        public int currBravery { get; set; }
        [ProtoMember(4)]
        public int currStar { get; set; }
        [ProtoMember(5)]
        public int king_times { get; set; }
        /// <summary>
        /// Nested KofInfo message, which is null when tag 6 is absent.
        /// </summary>
        [ProtoMember(6)]
        public KofInfo kof_info { get; set; }
        [ProtoMember(7)]
        public int max_win_streak { get; set; }
        [ProtoMember(8)]
        public int new_season { get; set; }
        [ProtoMember(9)]
        public int perfect_win_times { get; set; }
        [ProtoMember(10)]
        public int pre_season_section { get; set; }
        [ProtoMember(11)]
        public int season_end_left_time { get; set; }
        [ProtoMember(12)]
        public int season_pk_times { get; set; }
        [ProtoMember(13)]
        public int season_pk_win_times { get; set; }
        [ProtoMember(14)]
        public int season_tag_show { get; set; }
        [ProtoMember(15)]
        public int section { get; set; }
        /// <summary>
        /// Repeated int field. The initializer guarantees a non-null list even when no values are
        /// sent.
        /// </summary>
        [ProtoMember(16)]
        public List<int> section_rewards { get; set; } = new List<int>();
        [ProtoMember(17)]
        public int sectionInRecord { get; set; }
        [ProtoMember(18)]
        public int starChange { get; set; }
        [ProtoMember(19)]
        public int starInRecord { get; set; }
        [ProtoMember(20)]
        public int starStatus { get; set; }
        [ProtoMember(21)]
        public int today_pk_times { get; set; }
        /// <summary>
        /// Each WinStreak pairs a times count with an int type, and several may be present at once.
        /// </summary>
        [ProtoMember(22)]
        public List<WinStreak> win_info { get; set; } = new List<WinStreak>();
    }

    [ProtoContract]
    public class S2CMythicWordNtf : Extensible
    {
        [ProtoMember(1)]
        public MythicWordsInfo mythic_words { get; set; }
    }

    /// <summary>
    /// Carries an int count and a PlayerProfile. The profile is null if tag 2 is not sent.
    /// </summary>
    [ProtoContract]
    public class S2CTeamCopyCountNtf : Extensible
    {
        [ProtoMember(1)]
        public int level_team_count { get; set; }
        [ProtoMember(2)]
        public PlayerProfile profile { get; set; }
    }

    /// <summary>
    /// Marked as a contract but declares no members. Its instances exist only as items of
    /// PKInfo.braveryScoreInfo.
    /// </summary>
    [ProtoContract]
    public class ScoreComposeInfo : Extensible
    {
    }

    /// <summary>
    /// Returned inside C2SGetDynamicScoreResponse under tag 4, as a list of TeamMemberInfo.
    /// </summary>
    [ProtoContract]
    public class TeamInfo : Extensible
    {
        [ProtoMember(1)]
        public List<TeamMemberInfo> members { get; set; } = new List<TeamMemberInfo>();
    }

    /// <summary>
    /// Each member holds an int life and a 64-bit user_id.
    /// </summary>
    [ProtoContract]
    public class TeamMemberInfo : Extensible
    {
        [ProtoMember(1)]
        public int life { get; set; }
        [ProtoMember(2)]
        public long user_id { get; set; }
    }

    [ProtoContract]
    public class WinStreak : Extensible
    {
        [ProtoMember(1)]
        public int times { get; set; }
        [ProtoMember(2)]
        public int type { get; set; }
    }
}
