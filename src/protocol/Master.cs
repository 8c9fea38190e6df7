// Protocol (protobuf-net contracts): messages of the Master service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// Both fields are ints, and a 0 in either is omitted from the wire, so 0 and absent decode
    /// alike.
    /// </summary>
    [ProtoContract]
    public class C2SMasterDesignationActiveRequest : Extensible
    {
        [ProtoMember(1)]
        public int active_type { get; set; }
        [ProtoMember(2)]
        public int id { get; set; }
    }

    [ProtoContract]
    public class C2SMasterDesignationActiveResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SMasterDesignationQueryRequest : Extensible
    {
        [ProtoMember(1)]
        public int designation_id { get; set; }
    }

    /// <summary>
    /// charm_level is an int but charm_total is a long. charm_level is tag 1 in both this type and
    /// S2CMasterDesignationNtf, but designation is tag 3 here and tag 2 there, so the two types
    /// cannot share bytes.
    /// </summary>
    [ProtoContract]
    public class C2SMasterDesignationQueryResponse : Extensible
    {
        [ProtoMember(1)]
        public int charm_level { get; set; }
        [ProtoMember(2)]
        public long charm_total { get; set; }
        [ProtoMember(3)]
        public List<DesignationInfo> designation { get; set; } = new List<DesignationInfo>();
        [ProtoMember(4)]
        public PlayerProfile profile { get; set; }
    }

    [ProtoContract]
    public class C2SMasterGetAllRequest : Extensible
    {
    }

    /// <summary>
    /// Each single-message property here is null when absent, while master_equip_star_info starts
    /// as an empty list. Tags 1 to 7 follow name order.
    /// </summary>
    [ProtoContract]
    public class C2SMasterGetAllResponse : Extensible
    {
        [ProtoMember(1)]
        public MasterEquipsInfo equips_info { get; set; }
        [ProtoMember(2)]
        public MasterFightSoulsInfo fight_souls_info { get; set; }
        [ProtoMember(3)]
        public MasterHalidomsInfo halidoms_info { get; set; }
        [ProtoMember(4)]
        public List<MasterEquipStarInfo> master_equip_star_info { get; set; } = new List<MasterEquipStarInfo>();
        [ProtoMember(5)]
        public MasterShowInfo show_info { get; set; }
        [ProtoMember(6)]
        public MasterStoneInfo stonelist { get; set; }
        [ProtoMember(7)]
        public MasterWuXingLusInfo wuxinglus_info { get; set; }
    }

    [ProtoContract]
    public class C2SUpgradeExpertInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SUpgradeExpertInfoResponse : Extensible
    {
        /// <summary>
        /// upgrade_expert_info is null when tag 1 is absent.
        /// </summary>
        [ProtoMember(1)]
        public UpgradeExpertInfo upgrade_expert_info { get; set; }
    }

    /// <summary>
    /// With no members, a list of these keeps only how many entries arrived, each an empty embedded
    /// message, plus any unknown fields Extensible holds per entry.
    /// </summary>
    [ProtoContract]
    public class DesignationInfo : Extensible
    {
    }

    [ProtoContract]
    public class FightSoulHole : Extensible
    {
        [ProtoMember(1)]
        public int guid { get; set; }
    }

    /// <summary>
    /// Each scheme is just an ordered list of holes, and each hole carries only an int guid.
    /// </summary>
    [ProtoContract]
    public class FightSoulScheme : Extensible
    {
        [ProtoMember(1)]
        public List<FightSoulHole> scheme_holes_info { get; set; } = new List<FightSoulHole>();
    }

    [ProtoContract]
    public class MasterEquipsInfo : Extensible
    {
        /// <summary>
        /// equip_list is a single MasterEquipInfo, not a list, whatever its name suggests.
        /// </summary>
        [ProtoMember(1)]
        public MasterEquipInfo equip_list { get; set; }
        [ProtoMember(2)]
        public int intensify_master_level { get; set; }
    }

    [ProtoContract]
    public class MasterFightSoulsInfo : Extensible
    {
        /// <summary>
        /// Nothing here ties enable_scheme_index to the length of fight_soul_schemes, so check
        /// bounds before indexing with it.
        /// </summary>
        [ProtoMember(1)]
        public int enable_scheme_index { get; set; }
        [ProtoMember(2)]
        public List<FightSoulScheme> fight_soul_schemes { get; set; } = new List<FightSoulScheme>();
    }

    [ProtoContract]
    public class MasterHalidomInfo : Extensible
    {
        [ProtoMember(1)]
        public int template_id { get; set; }
    }

    [ProtoContract]
    public class MasterHalidomsInfo : Extensible
    {
        [ProtoMember(1)]
        public List<MasterHalidomInfo> halidom_list { get; set; } = new List<MasterHalidomInfo>();
    }

    [ProtoContract]
    public class MasterInfo : Extensible
    {
        /// <summary>
        /// master_show is null when absent, while name and user_id travel as plain fields beside
        /// it.
        /// </summary>
        [ProtoMember(1)]
        public MasterShowInfo master_show { get; set; }
        [ProtoMember(2)]
        public string name { get; set; }
        [ProtoMember(3)]
        public long user_id { get; set; }
    }

    /// <summary>
    /// Tags here are not in name order (head_frame 1, title_id 2, head_icon 3, image 4). The wire
    /// depends only on these numbers, so keep them when reordering or adding properties.
    /// </summary>
    [ProtoContract]
    public class MasterShowInfo : Extensible
    {
        [ProtoMember(1)]
        public int head_frame { get; set; }
        [ProtoMember(2)]
        public int title_id { get; set; }
        [ProtoMember(3)]
        public int head_icon { get; set; }
        [ProtoMember(4)]
        public int image { get; set; }
    }

    [ProtoContract]
    public class MasterWuXingLuInfo : Extensible
    {
        [ProtoMember(1)]
        public int template_id { get; set; }
    }

    [ProtoContract]
    public class MasterWuXingLusInfo : Extensible
    {
        /// <summary>
        /// study_level is a separate int, and each wu_xing_lu_list entry carries only a
        /// template_id.
        /// </summary>
        [ProtoMember(1)]
        public int study_level { get; set; }
        [ProtoMember(2)]
        public List<MasterWuXingLuInfo> wu_xing_lu_list { get; set; } = new List<MasterWuXingLuInfo>();
    }

    [ProtoContract]
    public class S2CMasterDesignationNtf : Extensible
    {
        [ProtoMember(1)]
        public int charm_level { get; set; }
        [ProtoMember(2)]
        public List<DesignationInfo> designation { get; set; } = new List<DesignationInfo>();
    }
}
