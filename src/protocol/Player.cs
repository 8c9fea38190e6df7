// Protocol (protobuf-net contracts): messages of the Player service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// This message has no members, so protobuf-net writes it as zero bytes. Because it derives
    /// from Extensible, any fields a sender adds are still kept on read and written back out on the
    /// next serialize.
    /// </summary>
    [ProtoContract]
    public class C2SPlayerBattleAddrRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SPlayerBattleAddrResponse : Extensible
    {
        /// <summary>
        /// This is a single sub-message. If tag 1 is absent on the wire, response stays null after
        /// reading, so readers must check it before use.
        /// </summary>
        [ProtoMember(1)]
        public PlayerBattleAddrInfo response { get; set; }
    }

    [ProtoContract]
    public class C2SPlayerClientParamRequest : Extensible
    {
        /// <summary>
        /// Strings are written length-delimited; with tag 1 the key byte is (1&lt;&lt;3)|2 = 10. A
        /// null string is not written and reads back as null, not as an empty string.
        /// </summary>
        [ProtoMember(1)]
        public string area_gps { get; set; }
        [ProtoMember(2)]
        public string area_ip { get; set; }
        [ProtoMember(3)]
        public string country_gps { get; set; }
        [ProtoMember(4)]
        public string country_ip { get; set; }
        [ProtoMember(5)]
        public string country_pay { get; set; }
        /// <summary>
        /// An int travels as a varint: frame_rate 60 takes key byte 48 ((6&lt;&lt;3)|0) plus one
        /// value byte. 0 is the implicit default and is not written at all.
        /// </summary>
        [ProtoMember(6)]
        public int frame_rate { get; set; }
    }

    [ProtoContract]
    public class C2SPlayerClientParamResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SPlayerReportDataRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SPlayerReportDataResponse : Extensible
    {
        /// <summary>
        /// A bool travels as varint 0 or 1. False is the default and is omitted, so an absent field
        /// and false read the same.
        /// </summary>
        [ProtoMember(1)]
        public bool activity_notify { get; set; }
        [ProtoMember(2)]
        public PlayerProfile profile { get; set; }
        [ProtoMember(3)]
        public int season { get; set; }
    }

    [ProtoContract]
    public class C2SPlayerReportPingRequest : Extensible
    {
        /// <summary>
        /// A negative int is sign-extended to 64 bits on the wire and takes ten bytes; non-negative
        /// values below 128 take one.
        /// </summary>
        [ProtoMember(1)]
        public int ping { get; set; }
    }

    [ProtoContract]
    public class C2SPlayerReportPingResponse : Extensible
    {
        [ProtoMember(1)]
        public int average_ping { get; set; }
    }

    [ProtoContract]
    public class C2SRegionRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SRegionResponse : Extensible
    {
        [ProtoMember(1)]
        public int region { get; set; }
    }

    [ProtoContract]
    public class PlayerBattleAddrInfo : Extensible
    {
        /// <summary>
        /// Long fields are 64-bit varints, so ids larger than int range are carried whole.
        /// </summary>
        [ProtoMember(1)]
        public long battle_room_id { get; set; }
        [ProtoMember(2)]
        public int frame_rate { get; set; }
        [ProtoMember(3)]
        public string ip { get; set; }
        [ProtoMember(4)]
        public string key { get; set; }
        [ProtoMember(5)]
        public int matchmaking_id { get; set; }
        [ProtoMember(6)]
        public int port { get; set; }
        [ProtoMember(7)]
        public int server_id { get; set; }
        [ProtoMember(8)]
        public int sync_area { get; set; }
        [ProtoMember(9)]
        public string sync_ip { get; set; }
        [ProtoMember(10)]
        public int sync_port { get; set; }
    }

    [ProtoContract]
    public class PlayerProfile : Extensible
    {
        /// <summary>
        /// The list starts empty rather than null. protobuf-net appends each tag-1 entry it reads
        /// to this list, so a message with no items reads back with Count 0.
        /// </summary>
        [ProtoMember(1)]
        public List<ProfileItem> profile_items { get; set; } = new List<ProfileItem>();
        [ProtoMember(2)]
        public long user_id { get; set; }
    }

    [ProtoContract]
    public class ProfileItem : Extensible
    {
        [ProtoMember(1)]
        public int ID { get; set; }
        [ProtoMember(2)]
        public long int_value { get; set; }
        [ProtoMember(3)]
        public string str_value { get; set; }
    }

    [ProtoContract]
    public class S2CSystemOpeIdsnNtf : Extensible
    {
        /// <summary>
        /// By default protobuf-net writes a List&lt;int&gt; with one key per element, not packed;
        /// marking it packed would change the wire form.
        /// </summary>
        [ProtoMember(1)]
        public List<int> system_ids { get; set; } = new List<int>();
    }
}
