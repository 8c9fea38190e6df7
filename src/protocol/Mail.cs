// Protocol (protobuf-net contracts): messages of the Mail service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// begin and expired are 32-bit ints while guid is a long. already_get and already_read decode
    /// as false when absent. mail_prize starts empty, so a mail with no prizes needs no null check.
    /// </summary>
    [ProtoContract]
    public class MailInfo : Extensible
    {
        [ProtoMember(1)]
        public bool already_get { get; set; }
        [ProtoMember(2)]
        public bool already_read { get; set; }
        [ProtoMember(3)]
        public int begin { get; set; }
        [ProtoMember(4)]
        public int expired { get; set; }
        [ProtoMember(5)]
        public long guid { get; set; }
        [ProtoMember(6)]
        public List<PrizeShowItem> mail_prize { get; set; } = new List<PrizeShowItem>();
        [ProtoMember(7)]
        public string msg { get; set; }
        [ProtoMember(8)]
        public int mtype { get; set; }
        [ProtoMember(9)]
        public string title { get; set; }
    }
}
