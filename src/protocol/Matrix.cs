// Protocol (protobuf-net contracts): messages of the Matrix service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// With no members, a list of these keeps only its entry count plus any unknown fields each
    /// entry holds through Extensible.
    /// </summary>
    [ProtoContract]
    public class BuddyScoreShowInfo : Extensible
    {
    }

    [ProtoContract]
    public class C2SMatrixGetRequest : Extensible
    {
        /// <summary>
        /// type is a bare int and decodes as 0 when absent.
        /// </summary>
        [ProtoMember(1)]
        public int type { get; set; }
    }

    /// <summary>
    /// A single matrix at tag 3 and a matrix_list at tag 4 travel together with base_matrix_id.
    /// copy_type_matrix holds memberless CopyTypeMatrix entries, so it conveys only a count.
    /// </summary>
    [ProtoContract]
    public class C2SMatrixGetResponse : Extensible
    {
        [ProtoMember(1)]
        public int base_matrix_id { get; set; }
        [ProtoMember(2)]
        public List<CopyTypeMatrix> copy_type_matrix { get; set; } = new List<CopyTypeMatrix>();
        [ProtoMember(3)]
        public MatrixInfo matrix { get; set; }
        [ProtoMember(4)]
        public List<MatrixInfo> matrix_list { get; set; } = new List<MatrixInfo>();
    }

    [ProtoContract]
    public class CopyTypeMatrix : Extensible
    {
    }

    /// <summary>
    /// Tags 1 to 19 follow name order. Lists start empty, while the seven single-message properties
    /// (equiplist, honor_info, jewelrylist, matrix, profile, stonelist and upgrade_expert_info) are
    /// null when absent.
    /// </summary>
    [ProtoContract]
    public class MatrixFightInfo : Extensible
    {
        [ProtoMember(1)]
        public List<AccessoryInfo> accessorylist { get; set; } = new List<AccessoryInfo>();
        [ProtoMember(2)]
        public List<BuddyAttribute> assistance_buddy { get; set; } = new List<BuddyAttribute>();
        [ProtoMember(3)]
        public List<BuddyScoreShowInfo> buddy_score_info { get; set; } = new List<BuddyScoreShowInfo>();
        [ProtoMember(4)]
        public List<BuddyAttribute> buddyattr { get; set; } = new List<BuddyAttribute>();
        [ProtoMember(5)]
        public MasterEquipInfo equiplist { get; set; }
        [ProtoMember(6)]
        public long guild_id { get; set; }
        [ProtoMember(7)]
        public string guild_nickname { get; set; }
        [ProtoMember(8)]
        public List<ExerciseSkillInfo> guild_skill_info { get; set; } = new List<ExerciseSkillInfo>();
        [ProtoMember(9)]
        public OtherPlayerHonorInfo honor_info { get; set; }
        [ProtoMember(10)]
        public bool is_freedom_pk_done { get; set; }
        [ProtoMember(11)]
        public List<JewelryInfo> jewelryfatelist { get; set; } = new List<JewelryInfo>();
        /// <summary>
        /// jewelrylist is one JewelryInfo, while jewelryfatelist beside it is a list of them.
        /// </summary>
        [ProtoMember(12)]
        public JewelryInfo jewelrylist { get; set; }
        [ProtoMember(13)]
        public List<MasterEquipStarInfo> master_equip_star_info { get; set; } = new List<MasterEquipStarInfo>();
        [ProtoMember(14)]
        public MatrixInfo matrix { get; set; }
        [ProtoMember(15)]
        public PlayerProfile profile { get; set; }
        [ProtoMember(16)]
        public List<RuneDetailInfo> runelist { get; set; } = new List<RuneDetailInfo>();
        [ProtoMember(17)]
        public List<SkillDetailInfo> skilllist { get; set; } = new List<SkillDetailInfo>();
        [ProtoMember(18)]
        public MasterStoneInfo stonelist { get; set; }
        [ProtoMember(19)]
        public UpgradeExpertInfo upgrade_expert_info { get; set; }
    }

    /// <summary>
    /// Three slots, matrix_left, matrix_main and matrix_right, are each a MatrixPosInfo that is
    /// null when its tag is absent. matrix_id is a plain int beside them.
    /// </summary>
    [ProtoContract]
    public class MatrixInfo : Extensible
    {
        [ProtoMember(1)]
        public MatrixPosInfo matrix_left { get; set; }
        [ProtoMember(2)]
        public MatrixPosInfo matrix_main { get; set; }
        [ProtoMember(3)]
        public MatrixPosInfo matrix_right { get; set; }
        [ProtoMember(4)]
        public int matrix_id { get; set; }
    }

    /// <summary>
    /// buddy_guid and gate_item_id are longs, while buddy_template_id is an int. Nothing here stops
    /// prop_list from holding the same PropItem id twice.
    /// </summary>
    [ProtoContract]
    public class MatrixPosInfo : Extensible
    {
        [ProtoMember(1)]
        public long buddy_guid { get; set; }
        [ProtoMember(2)]
        public int buddy_template_id { get; set; }
        [ProtoMember(3)]
        public long gate_item_id { get; set; }
        [ProtoMember(4)]
        public int matrix_pos { get; set; }
        [ProtoMember(5)]
        public List<PropItem> prop_list { get; set; } = new List<PropItem>();
    }

    [ProtoContract]
    public class OtherPlayerHonorInfo : Extensible
    {
    }

    /// <summary>
    /// An int id and value pair. A 0 in either is left off the wire and reads back as 0.
    /// </summary>
    [ProtoContract]
    public class PropItem : Extensible
    {
        [ProtoMember(1)]
        public int id { get; set; }
        [ProtoMember(2)]
        public int value { get; set; }
    }

    /// <summary>
    /// rune_id and rune_pos are ints, and rune_pos is not checked against any range here.
    /// </summary>
    [ProtoContract]
    public class RuneDetailInfo : Extensible
    {
        [ProtoMember(1)]
        public int rune_id { get; set; }
        [ProtoMember(2)]
        public int rune_pos { get; set; }
    }
}
