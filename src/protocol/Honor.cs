// Protocol (protobuf-net contracts): messages of the Honor service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class C2SAllHonorInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SAllHonorInfoResponse : Extensible
    {
    }
}
