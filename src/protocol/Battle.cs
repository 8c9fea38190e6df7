// Protocol (protobuf-net contracts): messages of the Battle service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class AsyncPlayerInfo : Extensible
    {
    }

    [ProtoContract]
    public class AsyncReport : Extensible
    {
    }

    /// <summary>
    /// The scalar fields decode as 0 when absent, so a sender's explicit zero cannot be told apart
    /// from an omitted field.
    /// </summary>
    [ProtoContract]
    public class BattleScoreInfo : Extensible
    {
        [ProtoMember(1)]
        public int copyid { get; set; }
        [ProtoMember(2)]
        public int grade { get; set; }
        [ProtoMember(3)]
        public List<PrizeShowItem> prize_show_item { get; set; } = new List<PrizeShowItem>();
        [ProtoMember(4)]
        public List<PrizeShowItem> prize_show_profile { get; set; } = new List<PrizeShowItem>();
        [ProtoMember(5)]
        public int score { get; set; }
        /// <summary>
        /// Only the tag number identifies a field on the wire, so these properties can be renamed
        /// without affecting peers. Changing tags 6 to 9 would break the encoding.
        /// </summary>
        [ProtoMember(6)]
        public int scroe_boss { get; set; }
        [ProtoMember(7)]
        public int scroe_effect { get; set; }
        [ProtoMember(8)]
        public int scroe_hp { get; set; }
        /// <summary>
        /// This is a long where its neighbours are int. Both use varint encoding, so a value that
        /// fits in 32 bits costs the same number of bytes either way.
        /// </summary>
        [ProtoMember(9)]
        public long scroe_time { get; set; }
        [ProtoMember(10)]
        public int star { get; set; }
        [ProtoMember(11)]
        public long time { get; set; }
        [ProtoMember(12)]
        public int time_best { get; set; }
    }

    /// <summary>
    /// Tags here run to 22, and a field key is (tag &lt;&lt; 3) | wire type. Tag 1 as a varint
    /// gives key 0x08, one byte. Tag 19 as a string gives 154, which exceeds 127 and so needs two
    /// varint bytes. Every field from tag 16 up pays that extra byte.
    /// </summary>
    [ProtoContract]
    public class C2SBattleGetScoreRequest : Extensible
    {
        [ProtoMember(1)]
        public int allcopy { get; set; }
        [ProtoMember(2)]
        public long battle_room_id { get; set; }
        [ProtoMember(3)]
        public long boss_cur_hp { get; set; }
        /// <summary>
        /// Plain int fields use two's-complement varints. A small non-negative value takes one
        /// byte, but a negative one such as -1 takes ten.
        /// </summary>
        [ProtoMember(4)]
        public int boss_cur_hp_per { get; set; }
        [ProtoMember(5)]
        public int boss_sum_damage { get; set; }
        [ProtoMember(6)]
        public int boss_sum_hp { get; set; }
        [ProtoMember(7)]
        public int change_buddy_cnt { get; set; }
        [ProtoMember(8)]
        public long controlled_time { get; set; }
        [ProtoMember(9)]
        public int dead_buddy_count { get; set; }
        [ProtoMember(10)]
        public int hp_per { get; set; }
        [ProtoMember(11)]
        public bool is_perfect_win { get; set; }
        /// <summary>
        /// is_winner is an int while is_perfect_win above is a bool. Both are varints on the wire,
        /// and an absent field decodes as 0 or false.
        /// </summary>
        [ProtoMember(12)]
        public int is_winner { get; set; }
        [ProtoMember(13)]
        public List<CopyDropItem> items { get; set; } = new List<CopyDropItem>();
        [ProtoMember(14)]
        public int killed_unit_cnt { get; set; }
        [ProtoMember(15)]
        public int min_life_percent { get; set; }
        [ProtoMember(16)]
        public int monster_groups { get; set; }
        [ProtoMember(17)]
        public int score_effect { get; set; }
        [ProtoMember(18)]
        public int shield_break { get; set; }
        /// <summary>
        /// Written as a length-prefixed UTF-8 string; a null value is skipped entirely and decodes
        /// back as null.
        /// </summary>
        [ProtoMember(19)]
        public string signature { get; set; }
        [ProtoMember(20)]
        public List<TeamHpInfo> team_hp { get; set; } = new List<TeamHpInfo>();
        [ProtoMember(21)]
        public long time { get; set; }
        /// <summary>
        /// IsPacked is not set, so each element gets its own tag-22 key. Three values produce three
        /// separate key-plus-varint entries, appended in order on decode.
        /// </summary>
        [ProtoMember(22)]
        public List<long> total_damage { get; set; } = new List<long>();
    }

    [ProtoContract]
    public class C2SBattleGetScoreResponse : Extensible
    {
        /// <summary>
        /// These are two distinct tags with the same element type; entries keep the order in which
        /// they were sent.
        /// </summary>
        [ProtoMember(1)]
        public List<PlayerCopyInfo> copyallinfo { get; set; } = new List<PlayerCopyInfo>();
        [ProtoMember(2)]
        public List<PlayerCopyInfo> copyinfo { get; set; } = new List<PlayerCopyInfo>();
        [ProtoMember(3)]
        public EliteTeamInfo elite_team { get; set; }
        [ProtoMember(4)]
        public List<ConvertItem> prize_convert_item { get; set; } = new List<ConvertItem>();
        [ProtoMember(5)]
        public PlayerProfile profile { get; set; }
        /// <summary>
        /// Null unless the sender wrote tag 6.
        /// </summary>
        [ProtoMember(6)]
        public BattleScoreInfo response { get; set; }
        [ProtoMember(7)]
        public List<SkillDetailInfo> skilllist { get; set; } = new List<SkillDetailInfo>();
    }

    [ProtoContract]
    public class C2SBattleGiveUpRequest : Extensible
    {
        [ProtoMember(1)]
        public long battle_room_id { get; set; }
    }

    [ProtoContract]
    public class C2SBattleGiveUpResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SRefreshAsyncBattleCDResponse : Extensible
    {
    }

    [ProtoContract]
    public class CopyDropItem : Extensible
    {
        [ProtoMember(1)]
        public long count { get; set; }
        [ProtoMember(2)]
        public int template_id { get; set; }
    }

    [ProtoContract]
    public class EntityItem : Extensible
    {
        [ProtoMember(1)]
        public int batch { get; set; }
        [ProtoMember(2)]
        public bool is_remote { get; set; }
        [ProtoMember(3)]
        public int part { get; set; }
        [ProtoMember(4)]
        public int pid { get; set; }
    }

    [ProtoContract]
    public class G2CAttackHurtNtf : Extensible
    {
        [ProtoMember(1)]
        public long attacker_buddy_guid { get; set; }
        [ProtoMember(2)]
        public long buddy_guid { get; set; }
        [ProtoMember(3)]
        public int cur_hp { get; set; }
        [ProtoMember(4)]
        public int hurt_hp { get; set; }
    }

    [ProtoContract]
    public class PKScoreInfo : Extensible
    {

        /// <summary>
        /// The nesting only affects the C# name. PKScoreInfo declares no member of this type, so
        /// BuddyInfo is never carried inside a PKScoreInfo payload; it is encoded as its own
        /// message.
        /// </summary>
        [ProtoContract]
        public class BuddyInfo : Extensible
        {
        }
    }

    [ProtoContract]
    public class PrizeInfo : Extensible
    {
        [ProtoMember(1)]
        public List<PrizeShowItem> prize_show_item { get; set; } = new List<PrizeShowItem>();
    }

    /// <summary>
    /// These are the elements of C2SBattleGetScoreRequest.team_hp. Each element is written there as
    /// one length-delimited nested message under tag 20.
    /// </summary>
    [ProtoContract]
    public class TeamHpInfo : Extensible
    {
        [ProtoMember(1)]
        public int gid { get; set; }
        [ProtoMember(2)]
        public int life { get; set; }
    }

    [ProtoContract]
    public class TeamScoreInfo : Extensible
    {
    }

    [ProtoContract]
    public class PlayerScore : Extensible
    {
    }
}
