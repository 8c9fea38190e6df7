// Protocol (protobuf-net contracts): messages of the RedPoint service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public enum MainRedPoint
    {
        EM_RP_GuildCut,
        EM_RP_GuildFshAllGift,
        EM_RP_GuildFshTask,
        EM_RP_GuildOSelfHead,
        EM_RP_GuildStore,
        EM_RP_GuildStudy,
        GuildApply,
    }

    [ProtoContract]
    public class RedPoint : Extensible
    {
        [ProtoMember(1)]
        public long id { get; set; }
    }
}
