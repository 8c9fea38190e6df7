// Protocol (protobuf-net contracts): messages of the Challenge service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class C2SChallengeBattleRequest : Extensible
    {
        [ProtoMember(1)]
        public int abyss_id { get; set; }
        [ProtoMember(2)]
        public int challenge_type { get; set; }
        [ProtoMember(3)]
        public int copyid { get; set; }
        [ProtoMember(4)]
        public int trialid { get; set; }
    }

    [ProtoContract]
    public class C2SChallengeBattleResponse : Extensible
    {
        [ProtoMember(1)]
        public PlayerProfile profile { get; set; }
        [ProtoMember(2)]
        public BattleAddrInfo response { get; set; }
    }

    [ProtoContract]
    public class C2SChallengeScoreRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SChallengeScoreResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SContestAllInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SContestAllInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public ContestInfo info { get; set; }
    }

    [ProtoContract]
    public class C2SFairylandAllInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SFairylandAllInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public FairylandInfo info { get; set; }
    }

    [ProtoContract]
    public class C2STreasureAllInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2STreasureAllInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public TreasureInfo info { get; set; }
    }
}
