// Protocol (protobuf-net contracts): messages of the LuckPack service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class C2SLuckPackInfoNtf : Extensible
    {
        /// <summary>
        /// info is null when tag 1 is absent. The response below carries a list of LuckPackInfo
        /// instead, and that list starts empty.
        /// </summary>
        [ProtoMember(1)]
        public LuckPackInfo info { get; set; }
    }

    [ProtoContract]
    public class C2SLuckPackInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SLuckPackInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public List<LuckPackInfo> info { get; set; } = new List<LuckPackInfo>();
    }

    /// <summary>
    /// price is a string while discount is an int and endtime a long, so no numeric range or check
    /// applies to price on the wire.
    /// </summary>
    [ProtoContract]
    public class LuckPackInfo : Extensible
    {
        [ProtoMember(1)]
        public string bg { get; set; }
        [ProtoMember(2)]
        public string desc { get; set; }
        [ProtoMember(3)]
        public int discount { get; set; }
        [ProtoMember(4)]
        public long endtime { get; set; }
        /// <summary>
        /// items starts as an empty list, so a pack with no items decodes to an empty list rather
        /// than null.
        /// </summary>
        [ProtoMember(5)]
        public List<Item> items { get; set; } = new List<Item>();
        [ProtoMember(6)]
        public int luck_id { get; set; }
        [ProtoMember(7)]
        public string main_view_icon { get; set; }
        [ProtoMember(8)]
        public string sprite { get; set; }
        [ProtoMember(9)]
        public string title { get; set; }
        [ProtoMember(10)]
        public string title_img { get; set; }
        [ProtoMember(11)]
        public int type { get; set; }

        /// <summary>
        /// Nested inside LuckPackInfo, so other code names it LuckPackInfo.Item. status is a bool
        /// that protobuf-net leaves off the wire when false, so false and absent decode alike.
        /// </summary>
        [ProtoContract]
        public class Item : Extensible
        {
            [ProtoMember(1)]
            public int buy_type { get; set; }
            [ProtoMember(2)]
            public int directid { get; set; }
            [ProtoMember(3)]
            public string free_rewards { get; set; }
            [ProtoMember(4)]
            public int index { get; set; }
            [ProtoMember(5)]
            public string price { get; set; }
            [ProtoMember(6)]
            public bool status { get; set; }
        }
    }
}
