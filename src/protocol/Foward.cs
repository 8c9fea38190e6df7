// Protocol (protobuf-net contracts): messages of the Foward service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class S2CInRoomChgGateItemNtf : Extensible
    {
        [ProtoMember(1)]
        public GateItemFowardInfo info { get; set; }
    }

    [ProtoContract]
    public class S2CInRoomPutBuddyNtf : Extensible
    {
        [ProtoMember(1)]
        public RoomBuddyFowardInfo info { get; set; }
    }
}
