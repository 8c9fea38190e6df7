// Protocol (protobuf-net contracts): messages of the Collection service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CollectionBuddyInfo : Extensible
    {
        [ProtoMember(1)]
        public List<int> buddies { get; set; } = new List<int>();
    }

    [ProtoContract]
    public class CollectionRelic : Extensible
    {
        [ProtoMember(1)]
        public int id { get; set; }
    }

    [ProtoContract]
    public class CollectionRelicInfo : Extensible
    {
        [ProtoMember(1)]
        public List<CollectionRelic> relics { get; set; } = new List<CollectionRelic>();
    }
}
