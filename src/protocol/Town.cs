// Protocol (protobuf-net contracts): messages of the Town service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class C2SEnterTownRequest : Extensible
    {
        /// <summary>
        /// x and y are ints; a negative coordinate is sign-extended and takes ten bytes on the
        /// wire.
        /// </summary>
        [ProtoMember(1)]
        public int stageId { get; set; }
        [ProtoMember(2)]
        public int switch_type { get; set; }
        [ProtoMember(3)]
        public int x { get; set; }
        [ProtoMember(4)]
        public int y { get; set; }
    }

    /// <summary>
    /// This response has no members and serializes to zero bytes.
    /// </summary>
    [ProtoContract]
    public class C2SEnterTownResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SGetTownInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SGetTownInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public int stageId { get; set; }
        /// <summary>
        /// visited_towns starts empty and gains one entry per tag-2 value read. Duplicates are kept
        /// as sent, since it is a List.
        /// </summary>
        [ProtoMember(2)]
        public List<int> visited_towns { get; set; } = new List<int>();
        [ProtoMember(3)]
        public int x { get; set; }
        [ProtoMember(4)]
        public int y { get; set; }
    }

    [ProtoContract]
    public class S2CNewVisitedTownNtf : Extensible
    {
        [ProtoMember(1)]
        public int town_id { get; set; }
    }
}
