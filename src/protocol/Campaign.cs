// Protocol (protobuf-net contracts): messages of the Campaign service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class C2SGetCampaignNumRequest : Extensible
    {
        [ProtoMember(1)]
        public List<int> groups { get; set; } = new List<int>();
    }

    [ProtoContract]
    public class C2SGetCampaignNumResponse : Extensible
    {
        [ProtoMember(1)]
        public List<CampaignNumInfo> num_infos { get; set; } = new List<CampaignNumInfo>();
    }

    [ProtoContract]
    public class CampaignNumInfo : Extensible
    {
    }
}
