// Protocol (protobuf-net contracts): messages of the C2S service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ArtifactFowardInfo : Extensible
    {
        [ProtoMember(1)]
        public List<ArtifactInfo> artifacts { get; set; } = new List<ArtifactInfo>();
        [ProtoMember(2)]
        public long player_id { get; set; }
    }

    [ProtoContract]
    public class S2CInRoomChgArtifactNtf : Extensible
    {
        [ProtoMember(1)]
        public ArtifactFowardInfo info { get; set; }
    }
}
