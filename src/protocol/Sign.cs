// Protocol (protobuf-net contracts): messages of the Sign service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// This request has no members and serializes to zero bytes.
    /// </summary>
    [ProtoContract]
    public class C2SSignInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SSignInfoResponse : Extensible
    {
        /// <summary>
        /// The whole result sits inside a nested SignInfo. If tag 1 is missing, response is null
        /// rather than a SignInfo of zeros.
        /// </summary>
        [ProtoMember(1)]
        public SignInfo response { get; set; }
    }

    [ProtoContract]
    public class DaysInfo : Extensible
    {
        [ProtoMember(1)]
        public int rewards_times { get; set; }
        /// <summary>
        /// server_timer_stamp is a 64-bit varint, so values beyond int range are carried whole.
        /// </summary>
        [ProtoMember(2)]
        public long server_timer_stamp { get; set; }
        [ProtoMember(3)]
        public bool today_reward { get; set; }
    }

    [ProtoContract]
    public class SignInfo : Extensible
    {
        [ProtoMember(1)]
        public int resign_times { get; set; }
        [ProtoMember(2)]
        public int sign_reward_index { get; set; }
        [ProtoMember(3)]
        public int sign_times { get; set; }
        [ProtoMember(4)]
        public bool today_signed { get; set; }
    }

    [ProtoContract]
    public class TimeInfo : Extensible
    {
        [ProtoMember(1)]
        public int online_time { get; set; }
        [ProtoMember(2)]
        public long online_timestamp { get; set; }
        [ProtoMember(3)]
        public long passtime_nextday { get; set; }
        /// <summary>
        /// rewards starts empty. Each tag-4 value read is appended, one key per element, in the
        /// order sent.
        /// </summary>
        [ProtoMember(4)]
        public List<int> rewards { get; set; } = new List<int>();
    }
}
