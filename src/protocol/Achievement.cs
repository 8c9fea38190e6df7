// Protocol (protobuf-net contracts): messages of the Achievement service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// The ProtoMember numbers, not the property names, decide where each value travels. Renaming a
    /// property is harmless, but renumbering a tag breaks reading against the other side. An absent
    /// field reads as 0.
    /// </summary>
    [ProtoContract]
    public class AchievementInfo : Extensible
    {
        [ProtoMember(1)]
        public int aid { get; set; }
        [ProtoMember(2)]
        public int count { get; set; }
        [ProtoMember(3)]
        public int sta { get; set; }
    }

    [ProtoContract]
    public class AchievementList : Extensible
    {
        /// <summary>
        /// Each of the five lists starts empty, so a category with no entries comes back as an
        /// empty list rather than null. Entries are appended in the order received.
        /// </summary>
        [ProtoMember(1)]
        public List<AchievementInfo> achievement_challenge_list { get; set; } = new List<AchievementInfo>();
        [ProtoMember(2)]
        public List<AchievementInfo> achievement_crusade_list { get; set; } = new List<AchievementInfo>();
        [ProtoMember(3)]
        public List<AchievementInfo> achievement_development_list { get; set; } = new List<AchievementInfo>();
        [ProtoMember(4)]
        public List<AchievementInfo> achievement_pk_list { get; set; } = new List<AchievementInfo>();
        [ProtoMember(5)]
        public List<AchievementInfo> achievement_schedule_list { get; set; } = new List<AchievementInfo>();
    }

    /// <summary>
    /// Has no fields, so it serializes to zero bytes, and TcpProtocol sends only its type name with
    /// an empty body.
    /// </summary>
    [ProtoContract]
    public class C2SAchievementActiveDegreeInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SAchievementActiveDegreeInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public List<int> active_degree_reward { get; set; } = new List<int>();
    }
}
