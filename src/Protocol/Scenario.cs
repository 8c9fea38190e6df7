// Protocol (protobuf-net contracts): messages of the Scenario service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Protocol
{
    [ProtoContract]
    public class ScenarioPerform : Extensible
    {
        [ProtoMember(1)]
        public int id { get; set; }
        [ProtoMember(2)]
        public int times { get; set; }
    }
}
