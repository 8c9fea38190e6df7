// Protocol (protobuf-net contracts): messages of the Friend service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// Holds a single user id as field 1. protobuf-net writes a long as a plain varint, so a small
    /// positive id takes one or two bytes and a negative one takes ten.
    /// </summary>
    [ProtoContract]
    public class BlackInfo : Extensible
    {
        [ProtoMember(1)]
        public long user_id { get; set; }
    }

    [ProtoContract]
    public class C2SFriendListRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SFriendListResponse : Extensible
    {
        /// <summary>
        /// The list starts empty rather than null, so callers can iterate it even when the peer
        /// sent no entries. On decode, protobuf-net appends each element it reads to this existing
        /// list.
        /// </summary>
        [ProtoMember(1)]
        public List<BlackInfo> black_infos { get; set; } = new List<BlackInfo>();
    }

    /// <summary>
    /// Fields are numbered 1 to 13, so every tag fits in one byte. Any int left at zero and a null
    /// nickname are not written, and a decoder reads them back as 0 and null.
    /// </summary>
    [ProtoContract]
    public class LevelTeamFriendInfo : Extensible
    {
        [ProtoMember(1)]
        public int breakthrough { get; set; }
        [ProtoMember(2)]
        public int check_can_battle { get; set; }
        [ProtoMember(3)]
        public int cur_entity { get; set; }
        [ProtoMember(4)]
        public int fight_pvp { get; set; }
        [ProtoMember(5)]
        public int fight_score { get; set; }
        [ProtoMember(6)]
        public int head_icon { get; set; }
        [ProtoMember(7)]
        public long last_logout_time { get; set; }
        [ProtoMember(8)]
        public int level { get; set; }
        [ProtoMember(9)]
        public string nickname { get; set; }
        [ProtoMember(10)]
        public int rouse { get; set; }
        [ProtoMember(11)]
        public int star { get; set; }
        [ProtoMember(12)]
        public int status { get; set; }
        [ProtoMember(13)]
        public long user_id { get; set; }
    }
}
