// Protocol (protobuf-net contracts): messages of the WatchCenter service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class C2WGetWatchGateRequest : Extensible
    {
        [ProtoMember(1)]
        public long room_id { get; set; }
    }

    [ProtoContract]
    public class C2WGetWatchGateResponse : Extensible
    {
        [ProtoMember(1)]
        public BattleSeedData battle_seed { get; set; }
        [ProtoMember(2)]
        public string gate_host { get; set; }
        [ProtoMember(3)]
        public int gate_port { get; set; }
        [ProtoMember(4)]
        public int gate_svr_id { get; set; }
    }
}
