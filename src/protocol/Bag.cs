// Protocol (protobuf-net contracts): messages of the Bag service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class C2SAllBagInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SAllBagInfoResponse : Extensible
    {
    }

    [ProtoContract]
    public class ItemChange : Extensible
    {
        [ProtoMember(1)]
        public Item item { get; set; }
    }

    [ProtoContract]
    public class ItemsChangeNtf : Extensible
    {
        /// <summary>
        /// The list is initialised so it is never null after construction, and protobuf-net appends
        /// decoded entries to it. An empty list writes nothing, so it decodes back as an empty list
        /// rather than as null.
        /// </summary>
        [ProtoMember(1)]
        public List<ItemChange> items_change { get; set; } = new List<ItemChange>();
    }

    [ProtoContract]
    public class S2CBagItemsChangesNtf : Extensible
    {
        /// <summary>
        /// Left null when tag 1 is absent from the payload.
        /// </summary>
        [ProtoMember(1)]
        public ItemsChangeNtf items_change_ntf { get; set; }
    }
}
