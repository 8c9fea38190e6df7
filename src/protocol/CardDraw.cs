// Protocol (protobuf-net contracts): messages of the CardDraw service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// Defines the card-draw contracts. C2SCardDrawInfoResponse and S2CCardDrawInfoNtf have the
    /// same layout: field 1 is an activity configuration and field 2 is a list of CardDrawInfo. So
    /// the same bytes decode into either type, and one handler can process both. Each CardDrawInfo
    /// lists MissionInfo tasks. MissionInfo is the id, progress and status record that
    /// BattlePassTask and the daily-task types in Common.cs also use. CardInfo holds per-card-kind
    /// counters and times, and CardFlash holds one timed probability entry.
    /// </summary>
    [ProtoContract]
    public class C2SCardDrawInfoResponse : Extensible
    {
        /// <summary>
        /// Null when absent; CardDrawActivityConf itself declares no fields.
        /// </summary>
        [ProtoMember(1)]
        public CardDrawActivityConf activity_conf { get; set; }
        [ProtoMember(2)]
        public List<CardDrawInfo> draw_infos { get; set; } = new List<CardDrawInfo>();
    }

    [ProtoContract]
    public class CardDrawActivityConf : Extensible
    {
    }

    [ProtoContract]
    public class CardDrawInfo : Extensible
    {
        [ProtoMember(1)]
        public int draw_type { get; set; }
        [ProtoMember(2)]
        public bool ended { get; set; }
        /// <summary>
        /// Starts empty, and decoded missions are appended to it. An ended draw can still carry
        /// tasks, because nothing links the two fields.
        /// </summary>
        [ProtoMember(3)]
        public List<MissionInfo> tasks { get; set; } = new List<MissionInfo>();
    }

    [ProtoContract]
    public class CardFlash : Extensible
    {
        /// <summary>
        /// beg_time and end_time are longs, while prob is a 32-bit int.
        /// </summary>
        [ProtoMember(1)]
        public long beg_time { get; set; }
        [ProtoMember(2)]
        public int buddy_id { get; set; }
        [ProtoMember(3)]
        public long end_time { get; set; }
        [ProtoMember(4)]
        public int prob { get; set; }
    }

    [ProtoContract]
    public class CardInfo : Extensible
    {
        [ProtoMember(1)]
        public int diamond_card_count { get; set; }
        [ProtoMember(2)]
        public int diamond_card_reward { get; set; }
        [ProtoMember(3)]
        public int fellow_card_count { get; set; }
        [ProtoMember(4)]
        public int gold_card_count { get; set; }
        /// <summary>
        /// The last_*_card_time fields are 32-bit ints, unlike the long times in CardFlash, so they
        /// cannot be assigned from a long without a cast.
        /// </summary>
        [ProtoMember(5)]
        public int last_diamond_card_time { get; set; }
        [ProtoMember(6)]
        public int last_fellow_card_time { get; set; }
        [ProtoMember(7)]
        public int last_gold_card_time { get; set; }
        [ProtoMember(8)]
        public int last_limit_card_time { get; set; }
        [ProtoMember(9)]
        public int limit_card_count { get; set; }
        [ProtoMember(10)]
        public int limit_card_reward { get; set; }
        /// <summary>
        /// The today_* counters are separate fields from the lifetime *_card_count fields. Each is
        /// sent or omitted on its own, and an omitted one reads as 0.
        /// </summary>
        [ProtoMember(11)]
        public int today_diamond_card_count { get; set; }
        [ProtoMember(12)]
        public int today_fellow_card_count { get; set; }
        [ProtoMember(13)]
        public int today_gold_card_count { get; set; }
        [ProtoMember(14)]
        public int today_limit_card_count { get; set; }
    }

    [ProtoContract]
    public class MissionInfo : Extensible
    {
        /// <summary>
        /// A shared record: BattlePassTask, CardDrawInfo and the daily-task nested types all store
        /// progress through this shape, so changing a field number here affects each of them.
        /// </summary>
        [ProtoMember(1)]
        public int mission_id { get; set; }
        [ProtoMember(2)]
        public int progress { get; set; }
        [ProtoMember(3)]
        public int status { get; set; }
    }

    [ProtoContract]
    public class S2CCardDrawInfoNtf : Extensible
    {
        [ProtoMember(1)]
        public CardDrawActivityConf activity_conf { get; set; }
        [ProtoMember(2)]
        public List<CardDrawInfo> draw_infos { get; set; } = new List<CardDrawInfo>();
    }
}
