// Protocol (protobuf-net contracts): messages of the Copy service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class C2SCopyAllInfoRequest : Extensible
    {
    }

    /// <summary>
    /// copyallinfo is preset to an empty list. elite_team stays null if the sender omits tag 2.
    /// </summary>
    [ProtoContract]
    public class C2SCopyAllInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public List<PlayerCopyInfo> copyallinfo { get; set; } = new List<PlayerCopyInfo>();
        [ProtoMember(2)]
        public EliteTeamInfo elite_team { get; set; }
    }

    /// <summary>
    /// Three int values, tagged 1 to 3. An unsent int decodes as 0, so a zero and an absent field
    /// cannot be told apart.
    /// </summary>
    [ProtoContract]
    public class C2SCopyBattleRequest : Extensible
    {
        [ProtoMember(1)]
        public int copyid { get; set; }
        [ProtoMember(2)]
        public int copylevel { get; set; }
        [ProtoMember(3)]
        public int groupid { get; set; }
    }

    [ProtoContract]
    public class C2SCopyBattleResponse : Extensible
    {
        [ProtoMember(1)]
        public PlayerProfile profile { get; set; }
        [ProtoMember(2)]
        public BattleAddrInfo response { get; set; }
    }

    /// <summary>
    /// Five int counters that go out with the request. The matching C2SCopyScoreResponse declares
    /// no fields at all.
    /// </summary>
    [ProtoContract]
    public class C2SCopyScoreRequest : Extensible
    {
        [ProtoMember(1)]
        public int allcopy { get; set; }
        [ProtoMember(2)]
        public int dead_buddy_count { get; set; }
        [ProtoMember(3)]
        public int min_life_percent { get; set; }
        [ProtoMember(4)]
        public int monster_groups { get; set; }
        [ProtoMember(5)]
        public int time { get; set; }
    }

    [ProtoContract]
    public class C2SCopyScoreResponse : Extensible
    {
    }

    /// <summary>
    /// Pairs a copy_id with a times count, both 32-bit ints.
    /// </summary>
    [ProtoContract]
    public class LevelTeamCopy : Extensible
    {
        [ProtoMember(1)]
        public int copy_id { get; set; }
        [ProtoMember(2)]
        public int times { get; set; }
    }
}
