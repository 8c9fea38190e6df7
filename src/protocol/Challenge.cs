// Protocol (protobuf-net contracts): messages of the Challenge service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// Wire contracts for the five calls of C2SChallengeService. TreasureInfo, ContestInfo and
    /// FairylandInfo each send an empty request and get back one info object holding shared
    /// counters and a list of per-copy items. ChallengeBattle sends the battle choice and gets back
    /// a profile and a battle address. ChallengeScore exchanges empty messages. ProtoMember numbers
    /// are the field tags on the wire, so changing one breaks decoding against the server, while
    /// renaming a property does not.
    /// </summary>
    [ProtoContract]
    public class C2SChallengeBattleRequest : Extensible
    {
        /// <summary>
        /// protobuf-net leaves zero-valued ints off the wire, so the server cannot tell an unset
        /// field from one set to 0.
        /// </summary>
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
        /// <summary>
        /// Both fields are message types; if the reply omits either one, that property stays null,
        /// so check it before use.
        /// </summary>
        [ProtoMember(1)]
        public PlayerProfile profile { get; set; }
        [ProtoMember(2)]
        public BattleAddrInfo response { get; set; }
    }

    /// <summary>
    /// Neither ChallengeScore message carries any field; unknown fields the server adds are kept by
    /// Extensible instead of being dropped.
    /// </summary>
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
        /// <summary>
        /// Stays null when the reply leaves the info out.
        /// </summary>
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

    [ProtoContract]
    public class ContestInfo : Extensible
    {
        [ProtoMember(1)]
        public int battle_times { get; set; }
        [ProtoMember(2)]
        public int buy_times { get; set; }
        /// <summary>
        /// The list starts empty, so a reply with no items yields an empty list rather than null;
        /// decoded items are appended to it.
        /// </summary>
        [ProtoMember(3)]
        public List<ContestItem> contest_list { get; set; } = new List<ContestItem>();
        [ProtoMember(4)]
        public long last_enter_time { get; set; }
        [ProtoMember(5)]
        public int max_battle_times { get; set; }
    }

    [ProtoContract]
    public class ContestItem : Extensible
    {
        [ProtoMember(1)]
        public int copy_id { get; set; }
        [ProtoMember(2)]
        public int max_groups { get; set; }
        [ProtoMember(3)]
        public int perfect_reward { get; set; }
        [ProtoMember(4)]
        public int star { get; set; }
    }

    [ProtoContract]
    public class FairylandInfo : Extensible
    {
        [ProtoMember(1)]
        public int battle_times { get; set; }
        [ProtoMember(2)]
        public int buy_times { get; set; }
        [ProtoMember(3)]
        public List<FairylandItem> fairy_list { get; set; } = new List<FairylandItem>();
        [ProtoMember(4)]
        public long last_enter_time { get; set; }
        [ProtoMember(5)]
        public int max_battle_times { get; set; }
    }

    [ProtoContract]
    public class FairylandItem : Extensible
    {
        [ProtoMember(1)]
        public int copy_id { get; set; }
        [ProtoMember(2)]
        public int hp_per { get; set; }
        [ProtoMember(3)]
        public int perfect_reward { get; set; }
    }

    [ProtoContract]
    public class TreasureInfo : Extensible
    {
        [ProtoMember(1)]
        public int battle_times { get; set; }
        [ProtoMember(2)]
        public int buy_times { get; set; }
        [ProtoMember(3)]
        public long last_enter_time { get; set; }
        [ProtoMember(4)]
        public int max_battle_times { get; set; }
        /// <summary>
        /// Here tag 5 holds the list, while in ContestInfo and FairylandInfo tag 3 does; tags are
        /// per message, so match fields across these types by name.
        /// </summary>
        [ProtoMember(5)]
        public List<TreasureItem> treasure_list { get; set; } = new List<TreasureItem>();
    }

    [ProtoContract]
    public class TreasureItem : Extensible
    {
        [ProtoMember(1)]
        public int best_speed { get; set; }
        [ProtoMember(2)]
        public int copy_id { get; set; }
        [ProtoMember(3)]
        public int perfect_reward { get; set; }
        [ProtoMember(4)]
        public int star { get; set; }
    }
}
