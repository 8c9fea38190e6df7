// Protocol (protobuf-net contracts): messages of the Guide service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class C2SGuideChangeSettingsRequest : Extensible
    {
        [ProtoMember(1)]
        public int settings_id { get; set; }
        [ProtoMember(2)]
        public long value { get; set; }
    }

    [ProtoContract]
    public class C2SGuideChangeSettingsResponse : Extensible
    {
    }
}
