// Protocol (protobuf-net contracts): messages of the Buddy service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// Defines the buddy contracts. BuddyInfo bundles one buddy's breakthrough task ids, attribute
    /// list, prop list and skill detail; each of those parts carries its own guid field. BuddyTask
    /// describes task grids, running tasks and refresh counters. RoomBuddyFowardInfo flattens the
    /// current, left and right slots of one player into numbered scalar fields. The remaining
    /// messages are assistance positions, a running-hero hp record, and notifications that push a
    /// single BuddyInfo or carry nothing. BuddyAttribute, SkillDetailInfo and several small records
    /// come from Common.cs. Every class derives from Extensible, so fields with numbers not
    /// declared here survive a decode-encode round trip.
    /// </summary>
    [ProtoContract]
    public class AssistanceInfo : Extensible
    {
        [ProtoMember(1)]
        public long id { get; set; }
        /// <summary>
        /// A plain int paired with the long id. A message that omits it decodes to 0.
        /// </summary>
        [ProtoMember(2)]
        public int pos { get; set; }
    }

    [ProtoContract]
    public class Breakthrough : Extensible
    {
        /// <summary>
        /// Starts as an empty list, and decoded ids are appended to it. Duplicates are kept exactly
        /// as sent.
        /// </summary>
        [ProtoMember(1)]
        public List<int> task_ids { get; set; } = new List<int>();
    }

    [ProtoContract]
    public class BuddyFight : Extensible
    {
        [ProtoMember(1)]
        public int fight { get; set; }
        [ProtoMember(2)]
        public long guid { get; set; }
    }

    [ProtoContract]
    public class BuddyInfo : Extensible
    {
        /// <summary>
        /// Each nested part is null when its field is absent. A BuddyInfo update without
        /// breakthrough data therefore reads as null here, not as an empty Breakthrough.
        /// </summary>
        [ProtoMember(1)]
        public Breakthrough breakthrough { get; set; }
        [ProtoMember(2)]
        public BuddyAttribute buddy_attrs { get; set; }
        /// <summary>
        /// This field is a bare int. It is not the BuddyFight message above, which pairs a fight
        /// value with a guid.
        /// </summary>
        [ProtoMember(3)]
        public int buddy_fight { get; set; }
        [ProtoMember(4)]
        public BuddyProp buddy_props { get; set; }
        [ProtoMember(5)]
        public SkillDetailInfo buddy_skills { get; set; }
        /// <summary>
        /// This guid is a separate field from the guid inside buddy_attrs, buddy_props and
        /// buddy_skills. Nothing in these contracts forces them to match.
        /// </summary>
        [ProtoMember(6)]
        public long guid { get; set; }
        /// <summary>
        /// A missing field reads as false, the same as an explicit false.
        /// </summary>
        [ProtoMember(7)]
        public bool is_new { get; set; }
        [ProtoMember(8)]
        public int template_id { get; set; }
    }

    [ProtoContract]
    public class BuddyProp : Extensible
    {
        [ProtoMember(1)]
        public long guid { get; set; }
        [ProtoMember(2)]
        public List<BuddyPropItem> props { get; set; } = new List<BuddyPropItem>();
    }

    [ProtoContract]
    public class BuddyPropItem : Extensible
    {
        [ProtoMember(1)]
        public int id { get; set; }
        [ProtoMember(2)]
        public int value { get; set; }
    }

    [ProtoContract]
    public class BuddyTask : Extensible
    {
        /// <summary>
        /// task_count and task_refresh_count are independent ints. The message does not relate
        /// either one to the length of task_list or task_on_list.
        /// </summary>
        [ProtoMember(1)]
        public int task_count { get; set; }
        [ProtoMember(2)]
        public List<BuddyTaskGrid> task_list { get; set; } = new List<BuddyTaskGrid>();
        /// <summary>
        /// A 64-bit value, while BuddyTaskOn.task_start_time is also long. Both use the same width.
        /// </summary>
        [ProtoMember(3)]
        public long task_next_refresh_time { get; set; }
        [ProtoMember(4)]
        public List<BuddyTaskOn> task_on_list { get; set; } = new List<BuddyTaskOn>();
        [ProtoMember(5)]
        public int task_refresh_count { get; set; }
    }

    [ProtoContract]
    public class BuddyTaskGrid : Extensible
    {
        [ProtoMember(1)]
        public int grid_id { get; set; }
        [ProtoMember(2)]
        public int task_id { get; set; }
    }

    [ProtoContract]
    public class BuddyTaskOn : Extensible
    {
        /// <summary>
        /// Holds buddy identifiers as longs, in the order sent. An empty list is valid and decodes
        /// to an empty list, not null.
        /// </summary>
        [ProtoMember(1)]
        public List<long> buddy_list { get; set; } = new List<long>();
        [ProtoMember(2)]
        public int task_id { get; set; }
        /// <summary>
        /// task_index and task_id are separate fields, so a running task records both which task it
        /// is and a position number.
        /// </summary>
        [ProtoMember(3)]
        public int task_index { get; set; }
        [ProtoMember(4)]
        public long task_start_time { get; set; }
    }

    [ProtoContract]
    public class C2SBuddyAssistanceInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SBuddyAssistanceInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public List<AssistanceInfo> info { get; set; } = new List<AssistanceInfo>();
    }

    /// <summary>
    /// Numbers 1 to 36 follow the alphabetical order of the names: cur_* first, then fight_score,
    /// left_*, player_id and right_*. A new field should take number 37 or higher, because
    /// re-sorting would renumber existing fields. Only the cur_ group has a wing star level field
    /// (11).
    /// </summary>
    [ProtoContract]
    public class RoomBuddyFowardInfo : Extensible
    {
        /// <summary>
        /// cur_char is a long, unlike the int cur_ fields that follow it.
        /// </summary>
        [ProtoMember(1)]
        public long cur_char { get; set; }
        [ProtoMember(2)]
        public int cur_entity { get; set; }
        [ProtoMember(3)]
        public int cur_entity_fashion { get; set; }
        [ProtoMember(4)]
        public int cur_life { get; set; }
        [ProtoMember(5)]
        public int cur_nu { get; set; }
        [ProtoMember(6)]
        public int cur_quality { get; set; }
        [ProtoMember(7)]
        public int cur_rouse { get; set; }
        [ProtoMember(8)]
        public int cur_star { get; set; }
        [ProtoMember(9)]
        public int cur_wing_hide { get; set; }
        [ProtoMember(10)]
        public int cur_wing_improve_level { get; set; }
        [ProtoMember(11)]
        public int cur_wing_star_level { get; set; }
        [ProtoMember(12)]
        public int cur_wing_template_id { get; set; }
        [ProtoMember(13)]
        public int fight_score { get; set; }
        [ProtoMember(14)]
        public int left_entity { get; set; }
        [ProtoMember(15)]
        public int left_entity_fashion { get; set; }
        /// <summary>
        /// left_guid and right_guid are longs that identify the side buddies. All other left_ and
        /// right_ values are ints.
        /// </summary>
        [ProtoMember(16)]
        public long left_guid { get; set; }
        [ProtoMember(17)]
        public int left_life { get; set; }
        [ProtoMember(18)]
        public int left_nu { get; set; }
        [ProtoMember(19)]
        public int left_quality { get; set; }
        [ProtoMember(20)]
        public int left_rouse { get; set; }
        [ProtoMember(21)]
        public int left_star { get; set; }
        [ProtoMember(22)]
        public int left_wing_hide { get; set; }
        [ProtoMember(23)]
        public int left_wing_improve_level { get; set; }
        [ProtoMember(24)]
        public int left_wing_template_id { get; set; }
        [ProtoMember(25)]
        public long player_id { get; set; }
        [ProtoMember(26)]
        public int right_entity { get; set; }
        [ProtoMember(27)]
        public int right_entity_fashion { get; set; }
        [ProtoMember(28)]
        public long right_guid { get; set; }
        [ProtoMember(29)]
        public int right_life { get; set; }
        [ProtoMember(30)]
        public int right_nu { get; set; }
        [ProtoMember(31)]
        public int right_quality { get; set; }
        [ProtoMember(32)]
        public int right_rouse { get; set; }
        [ProtoMember(33)]
        public int right_star { get; set; }
        [ProtoMember(34)]
        public int right_wing_hide { get; set; }
        [ProtoMember(35)]
        public int right_wing_improve_level { get; set; }
        [ProtoMember(36)]
        public int right_wing_template_id { get; set; }
    }

    [ProtoContract]
    public class RunningHeroBuddyInfo : Extensible
    {
        /// <summary>
        /// hp and template_id are both 32-bit ints. An absent hp reads as 0.
        /// </summary>
        [ProtoMember(1)]
        public int hp { get; set; }
        [ProtoMember(2)]
        public int template_id { get; set; }
    }

    [ProtoContract]
    public class S2CBuddyInfoNtf : Extensible
    {
        /// <summary>
        /// Null when the field is absent, so a handler checks it before reading buddy.guid.
        /// </summary>
        [ProtoMember(1)]
        public BuddyInfo buddy { get; set; }
    }

    /// <summary>
    /// Declares no members. Its payload, if any, is reachable only through the Extensible store.
    /// </summary>
    [ProtoContract]
    public class S2CCampBookNtf : Extensible
    {
    }
}
