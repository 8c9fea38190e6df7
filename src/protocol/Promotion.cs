// Protocol (protobuf-net contracts): messages of the Promotion service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// Fields are identified on the wire by tag number, not by property name. Renaming invite_id
    /// keeps old data readable; changing the number does not.
    /// </summary>
    [ProtoContract]
    public class C2SBindInviteIDRequest : Extensible
    {
        [ProtoMember(1)]
        public string invite_id { get; set; }
    }

    /// <summary>
    /// This response carries no data of its own, so its arrival is the only result a caller reads
    /// from it.
    /// </summary>
    [ProtoContract]
    public class C2SBindInviteIDResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SDrawBindInviteLevelUpRewardRequest : Extensible
    {
        [ProtoMember(1)]
        public int achievement_id { get; set; }
    }

    [ProtoContract]
    public class C2SDrawBindInviteLevelUpRewardResponse : Extensible
    {
        /// <summary>
        /// profile nests the PlayerProfile declared with the Player messages. It is null when the
        /// sender omits tag 1.
        /// </summary>
        [ProtoMember(1)]
        public PlayerProfile profile { get; set; }
    }

    [ProtoContract]
    public class C2SInviteIDInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SInviteIDInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public int invite_count { get; set; }
        [ProtoMember(2)]
        public string invite_id { get; set; }
        /// <summary>
        /// BindInviteRewardInfo entries are appended in wire order to this pre-built list. An
        /// absent field leaves it empty, never null.
        /// </summary>
        [ProtoMember(3)]
        public List<BindInviteRewardInfo> invite_info_list { get; set; } = new List<BindInviteRewardInfo>();
        [ProtoMember(4)]
        public int invite_state { get; set; }
    }

    [ProtoContract]
    public class C2SPlatformInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SPlatformInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public string platform_name { get; set; }
    }

    [ProtoContract]
    public class C2SShareInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SShareInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public int week_share { get; set; }
    }

    [ProtoContract]
    public class C2SShareRewardRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SShareRewardResponse : Extensible
    {
        /// <summary>
        /// Each PrizeShowItem is its own length-delimited record under tag 1; the list is empty
        /// when none are sent.
        /// </summary>
        [ProtoMember(1)]
        public List<PrizeShowItem> prize_show_item { get; set; } = new List<PrizeShowItem>();
        [ProtoMember(2)]
        public PlayerProfile profile { get; set; }
    }
}
