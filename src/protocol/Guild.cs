// Protocol (protobuf-net contracts): messages of the Guild service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// The single member OP_TYPE_APPLY has the implicit value 0. That is also the default
    /// protobuf-net leaves off the wire, so a request carrying it sends no op_type field at all.
    /// </summary>
    [ProtoContract]
    public enum OpType
    {
        OP_TYPE_APPLY,
    }

    /// <summary>
    /// Both values are longs encoded as varints. A timestamp of 0 is omitted and reads back as 0.
    /// </summary>
    [ProtoContract]
    public class ApplyInfo : Extensible
    {
        [ProtoMember(1)]
        public long apply_timestamp { get; set; }
        [ProtoMember(2)]
        public long guild_id { get; set; }
    }

    [ProtoContract]
    public class C2SGuildApplyGuildRequest : Extensible
    {
        /// <summary>
        /// op_type is declared int rather than OpType, so it travels as a plain varint. Any number
        /// the peer sends is accepted here without being checked against the enum.
        /// </summary>
        [ProtoMember(1)]
        public long guild_id { get; set; }
        [ProtoMember(2)]
        public int op_type { get; set; }
    }

    [ProtoContract]
    public class C2SGuildApplyGuildResponse : Extensible
    {
        /// <summary>
        /// Starts as an empty list, so an answer with no applications decodes to an empty list
        /// rather than null.
        /// </summary>
        [ProtoMember(1)]
        public List<ApplyInfo> apply_list { get; set; } = new List<ApplyInfo>();
    }

    [ProtoContract]
    public class C2SGuildChallengeInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public List<GuildChallengeInfo> challenge_list { get; set; } = new List<GuildChallengeInfo>();
    }

    [ProtoContract]
    public class C2SGuildCopyAllInfoResponse : Extensible
    {
        /// <summary>
        /// The trailing underscore is part of the property name only; the field is identified on
        /// the wire by number 1.
        /// </summary>
        [ProtoMember(1)]
        public long battle_end_at_ { get; set; }
        [ProtoMember(2)]
        public List<GuildGroupInfo> group_list { get; set; } = new List<GuildGroupInfo>();
        /// <summary>
        /// Nested messages default to null and are not written while null. Unlike the lists, they
        /// stay null after decoding when the peer omitted them.
        /// </summary>
        [ProtoMember(3)]
        public GuildCopyTimesInfo info { get; set; }
        [ProtoMember(4)]
        public GuildCopyThumbsUpInfo thumbs_up_info { get; set; }
    }

    [ProtoContract]
    public class C2SGuildCopyInfoResponse : Extensible
    {
        /// <summary>
        /// Carries one GuildGroupInfo as field 1, where the all-info response carries a list of
        /// them as field 2. The two responses therefore do not share a layout.
        /// </summary>
        [ProtoMember(1)]
        public GuildGroupInfo group_info { get; set; }
        [ProtoMember(2)]
        public GuildCopyTimesInfo info { get; set; }
    }

    [ProtoContract]
    public class C2SGuildDonateInfoResponse : Extensible
    {
        /// <summary>
        /// Repeated ints are written unpacked by default, one tag per element, so three claimed
        /// rewards appear as three tag-value pairs. A decoder also accepts the packed form.
        /// </summary>
        [ProtoMember(1)]
        public List<int> claimed_count_rewards { get; set; } = new List<int>();
        [ProtoMember(2)]
        public int donate_times { get; set; }
        [ProtoMember(3)]
        public int guild_donate_player_count { get; set; }
        [ProtoMember(4)]
        public int guild_donate_times { get; set; }
    }

    [ProtoContract]
    public class C2SGuildDonateResponse : Extensible
    {
        [ProtoMember(1)]
        public int donate_times { get; set; }
        [ProtoMember(2)]
        public int guild_donate_times { get; set; }
        /// <summary>
        /// Returns the updated guild and player state as nested messages next to the two counters.
        /// Either one is null when the peer omits it.
        /// </summary>
        [ProtoMember(3)]
        public GuildInfo info { get; set; }
        [ProtoMember(4)]
        public PlayerProfile profile { get; set; }
    }

    [ProtoContract]
    public class C2SGuildExerciseSkillInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SGuildExerciseSkillInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public List<ExerciseSkillInfo> info { get; set; } = new List<ExerciseSkillInfo>();
    }

    [ProtoContract]
    public class C2SGuildGuildListResponse : Extensible
    {
        /// <summary>
        /// all_guild_count is an independent field; nothing in the encoding ties it to the number
        /// of entries in guild_list.
        /// </summary>
        [ProtoMember(1)]
        public int all_guild_count { get; set; }
        [ProtoMember(2)]
        public List<GuildInfo> guild_list { get; set; } = new List<GuildInfo>();
    }

    [ProtoContract]
    public class C2SGuildTreasureResponse : Extensible
    {
    }

    [ProtoContract]
    public class CopyThumbsUp : Extensible
    {
        [ProtoMember(1)]
        public int copy_id { get; set; }
    }

    /// <summary>
    /// Holds a single string as field 1. A null value is not written.
    /// </summary>
    [ProtoContract]
    public class EventParam : Extensible
    {
        [ProtoMember(1)]
        public string value { get; set; }
    }

    [ProtoContract]
    public class ExerciseSkillInfo : Extensible
    {
        /// <summary>
        /// Three int fields numbered 1 to 3; any that are zero are omitted on the wire.
        /// </summary>
        [ProtoMember(1)]
        public int id { get; set; }
        [ProtoMember(2)]
        public int level { get; set; }
        [ProtoMember(3)]
        public int training_level { get; set; }
    }

    [ProtoContract]
    public class G2CGuildPkResult2ObserverNtf : Extensible
    {
    }

    [ProtoContract]
    public class GuildChallengeInfo : Extensible
    {
        /// <summary>
        /// Seven int fields numbered 1 to 7. For example, a challenge with use_times 0 carries no
        /// field 7 on the wire and decodes with use_times 0.
        /// </summary>
        [ProtoMember(1)]
        public int buy_times { get; set; }
        [ProtoMember(2)]
        public int challenge_id { get; set; }
        [ProtoMember(3)]
        public int copy_id { get; set; }
        [ProtoMember(4)]
        public int end_sec { get; set; }
        [ProtoMember(5)]
        public int high_hp { get; set; }
        [ProtoMember(6)]
        public int high_lv { get; set; }
        [ProtoMember(7)]
        public int use_times { get; set; }
    }

    [ProtoContract]
    public class GuildCopyItem : Extensible
    {
        [ProtoMember(1)]
        public int copy_id { get; set; }
        [ProtoMember(2)]
        public int day_progress { get; set; }
        /// <summary>
        /// A bool is written as varint 0 or 1, and false is omitted as the default.
        /// </summary>
        [ProtoMember(3)]
        public bool is_loop { get; set; }
        [ProtoMember(4)]
        public int progress { get; set; }
        /// <summary>
        /// Starts empty, so a copy with no rewards decodes to an empty list, not null.
        /// </summary>
        [ProtoMember(5)]
        public List<int> rewards { get; set; } = new List<int>();
    }

    [ProtoContract]
    public class GuildCopyThumbsUpInfo : Extensible
    {
        [ProtoMember(1)]
        public List<CopyThumbsUp> copy_thumbs_up { get; set; } = new List<CopyThumbsUp>();
    }

    [ProtoContract]
    public class GuildCopyTimesInfo : Extensible
    {
        /// <summary>
        /// battle_times and buy_times are ints, while last_times_recover_time is a long varint in
        /// field 4.
        /// </summary>
        [ProtoMember(1)]
        public int battle_times { get; set; }
        [ProtoMember(2)]
        public int buy_times { get; set; }
        [ProtoMember(3)]
        public List<int> forbidden_copy { get; set; } = new List<int>();
        [ProtoMember(4)]
        public long last_times_recover_time { get; set; }
    }

    /// <summary>
    /// Pairs the guild summary with its member list. GuildInfo also carries a leaders list of
    /// MemberInfo, so MemberInfo appears at two levels.
    /// </summary>
    [ProtoContract]
    public class GuildDetailInfo : Extensible
    {
        [ProtoMember(1)]
        public GuildInfo main_info { get; set; }
        [ProtoMember(2)]
        public List<MemberInfo> member_list { get; set; } = new List<MemberInfo>();
    }

    [ProtoContract]
    public class GuildGroupInfo : Extensible
    {
        [ProtoMember(1)]
        public List<GuildCopyItem> copy_list { get; set; } = new List<GuildCopyItem>();
        [ProtoMember(2)]
        public int id { get; set; }
    }

    /// <summary>
    /// Once a field number reaches 16, its tag needs two bytes, because a tag is (field &lt;&lt; 3)
    /// | wire type and exceeds 127. For example, member_count in field 16 has tag 128, written as
    /// 0x80 0x01.
    /// </summary>
    [ProtoContract]
    public class GuildInfo : Extensible
    {
        [ProtoMember(1)]
        public int activation { get; set; }
        [ProtoMember(2)]
        public string announcement { get; set; }
        [ProtoMember(3)]
        public int check_param { get; set; }
        [ProtoMember(4)]
        public int check_type { get; set; }
        [ProtoMember(5)]
        public int donate_player_count { get; set; }
        [ProtoMember(6)]
        public int exp { get; set; }
        [ProtoMember(7)]
        public int fight_score { get; set; }
        [ProtoMember(8)]
        public int gold { get; set; }
        [ProtoMember(9)]
        public long guild_id { get; set; }
        [ProtoMember(10)]
        public int guild_sort_id { get; set; }
        [ProtoMember(11)]
        public int icon_index { get; set; }
        [ProtoMember(12)]
        public string leader_name { get; set; }
        [ProtoMember(13)]
        public List<MemberInfo> leaders { get; set; } = new List<MemberInfo>();
        [ProtoMember(14)]
        public int level { get; set; }
        [ProtoMember(15)]
        public int max_copy { get; set; }
        [ProtoMember(16)]
        public int member_count { get; set; }
        [ProtoMember(17)]
        public string nick_name { get; set; }
        [ProtoMember(18)]
        public int pk_score { get; set; }
        /// <summary>
        /// A string in field 19 gets tag (19 &lt;&lt; 3) | 2 = 154, which also takes two bytes.
        /// </summary>
        [ProtoMember(19)]
        public string qq { get; set; }
        [ProtoMember(20)]
        public int rank_num { get; set; }
        [ProtoMember(21)]
        public int reject_apply { get; set; }
    }

    [ProtoContract]
    public class GuildMemberPosInfo : Extensible
    {
        [ProtoMember(1)]
        public long user_id { get; set; }
    }

    /// <summary>
    /// Has no members, so it encodes to nothing apart from any extension data kept by Extensible.
    /// </summary>
    [ProtoContract]
    public class GuildPkAginstUnit : Extensible
    {
    }

    [ProtoContract]
    public class GuildPkPlayerAginstUnit : Extensible
    {
        /// <summary>
        /// Both ids are longs in fields 1 and 2. An id of 0 is not sent and decodes as 0.
        /// </summary>
        [ProtoMember(1)]
        public long first_player { get; set; }
        [ProtoMember(2)]
        public long second_player { get; set; }
    }

    /// <summary>
    /// Has no members, so it encodes to nothing apart from extension data.
    /// </summary>
    [ProtoContract]
    public class GuildPkWinUnit : Extensible
    {
    }

    [ProtoContract]
    public class GuildSkillInfo : Extensible
    {
        /// <summary>
        /// Holds an id and a level as ints in fields 1 and 2.
        /// </summary>
        [ProtoMember(1)]
        public int id { get; set; }
        [ProtoMember(2)]
        public int level { get; set; }
    }

    [ProtoContract]
    public class GuildTeamInfo : Extensible
    {
        /// <summary>
        /// Has the same member types as C2SGuildCopyAllInfoResponse's group_list and info, but
        /// numbered 1 and 2 instead of 2 and 3. Bytes from one message therefore do not decode
        /// correctly as the other.
        /// </summary>
        [ProtoMember(1)]
        public List<GuildGroupInfo> group_list { get; set; } = new List<GuildGroupInfo>();
        [ProtoMember(2)]
        public GuildCopyTimesInfo info { get; set; }
    }

    /// <summary>
    /// Has 24 fields; numbers 16 to 24 take two-byte tags. The identity is player_id in field 18,
    /// unlike LevelTeamFriendInfo, which uses user_id.
    /// </summary>
    [ProtoContract]
    public class MemberInfo : Extensible
    {
        [ProtoMember(1)]
        public int breakthrough { get; set; }
        [ProtoMember(2)]
        public int check_can_battle { get; set; }
        [ProtoMember(3)]
        public int cur_entity { get; set; }
        [ProtoMember(4)]
        public int cur_entity_rouse { get; set; }
        /// <summary>
        /// damage is a long while the other counters are ints. Both encode as varints, so a value
        /// that fits in an int takes the same bytes in either type.
        /// </summary>
        [ProtoMember(5)]
        public long damage { get; set; }
        [ProtoMember(6)]
        public int day_contribute { get; set; }
        [ProtoMember(7)]
        public int day_contribute_exp { get; set; }
        [ProtoMember(8)]
        public int fight_pvp { get; set; }
        [ProtoMember(9)]
        public int fight_score { get; set; }
        [ProtoMember(10)]
        public int guild_battle_inspire_times { get; set; }
        [ProtoMember(11)]
        public int guild_battle_pk_times { get; set; }
        [ProtoMember(12)]
        public int guild_battle_score { get; set; }
        [ProtoMember(13)]
        public int head_icon { get; set; }
        [ProtoMember(14)]
        public long last_logout_time { get; set; }
        [ProtoMember(15)]
        public int level { get; set; }
        [ProtoMember(16)]
        public string nick_name { get; set; }
        [ProtoMember(17)]
        public int online { get; set; }
        [ProtoMember(18)]
        public long player_id { get; set; }
        /// <summary>
        /// A nested message that is null by default and omitted while null.
        /// </summary>
        [ProtoMember(19)]
        public MasterShowInfo show_info { get; set; }
        [ProtoMember(20)]
        public int star { get; set; }
        [ProtoMember(21)]
        public int status { get; set; }
        [ProtoMember(22)]
        public int title { get; set; }
        [ProtoMember(23)]
        public int total_contribute_exp { get; set; }
        [ProtoMember(24)]
        public int week_contribute_exp { get; set; }
    }

    [ProtoContract]
    public class S2CCopyProgressNtf : Extensible
    {
        /// <summary>
        /// Shares names with GuildCopyItem, but the numbering differs: is_loop and progress are 2
        /// and 3 here versus 3 and 4 there. The two messages are not interchangeable on the wire.
        /// </summary>
        [ProtoMember(1)]
        public int copy_id { get; set; }
        [ProtoMember(2)]
        public bool is_loop { get; set; }
        [ProtoMember(3)]
        public int progress { get; set; }
    }
}
