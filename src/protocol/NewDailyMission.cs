// Protocol (protobuf-net contracts): messages of the NewDailyMission service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class C2SGetCommonMissionListResponse : Extensible
    {
        [ProtoMember(1)]
        public List<MissionInfo> missions { get; set; } = new List<MissionInfo>();
    }
}
