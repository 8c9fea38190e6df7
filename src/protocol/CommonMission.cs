// Protocol (protobuf-net contracts): messages of the CommonMission service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// The missions list is created empty, so a decoded message that carries no entries still
    /// yields an empty list rather than null.
    /// </summary>
    [ProtoContract]
    public class C2SGetAchievementMissionListResponse : Extensible
    {
        [ProtoMember(1)]
        public List<MissionInfo> missions { get; set; } = new List<MissionInfo>();
    }

    /// <summary>
    /// Declares no fields. Any fields a peer does send are kept by the Extensible base and written
    /// back out if the object is serialized again.
    /// </summary>
    [ProtoContract]
    public class C2SGetCommonMissionListRequest : Extensible
    {
    }

    /// <summary>
    /// activationInfo is a reference field and stays null when tag 1 is absent. missions starts
    /// empty and only gains the entries that arrive.
    /// </summary>
    [ProtoContract]
    public class C2SGetPeriodMissionListResponse : Extensible
    {
        [ProtoMember(1)]
        public MissionActivationInfo activationInfo { get; set; }
        [ProtoMember(2)]
        public List<MissionInfo> missions { get; set; } = new List<MissionInfo>();
    }

    /// <summary>
    /// Day and week values sit side by side, each as one int counter plus a list of ints, under
    /// tags 1 to 4. Tags identify fields on the wire, so renumbering them breaks every peer.
    /// </summary>
    [ProtoContract]
    public class MissionActivationInfo : Extensible
    {
        [ProtoMember(1)]
        public int day_activation { get; set; }
        [ProtoMember(2)]
        public List<int> day_boxes { get; set; } = new List<int>();
        [ProtoMember(3)]
        public int week_activation { get; set; }
        [ProtoMember(4)]
        public List<int> week_boxes { get; set; } = new List<int>();
    }

    [ProtoContract]
    public class S2CCommonMissionStatusNtf : Extensible
    {
        [ProtoMember(1)]
        public List<MissionInfo> missions { get; set; } = new List<MissionInfo>();
    }
}
