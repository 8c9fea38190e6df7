// Protocol (protobuf-net contracts): messages of the Lobby service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// Members have no explicit values, so C# numbers them from zero in declaration order: Fight is
    /// 0, First is 1, and so on up to WATCH_VIEW at 9. protobuf-net writes enums as those integers.
    /// Inserting, removing or reordering a member therefore shifts every later value and changes
    /// what encoded data means.
    /// </summary>
    [ProtoContract]
    public enum RoomAngleOfView
    {
        Fight,
        First,
        Observer,
        Prepare,
        RAOF_Audience,
        RoomAngleOfView_Closer,
        SCREENING_VIEW,
        Third,
        Watch,
        WATCH_VIEW,
    }

    /// <summary>
    /// Its single member gets the value 0. Every room_type field in this file is a plain int rather
    /// than this enum, so nothing here checks those fields against it and any integer passes
    /// through.
    /// </summary>
    [ProtoContract]
    public enum RoomType
    {
        RoomType_SecretArea,
    }

    /// <summary>
    /// Every class in this file extends Extensible, so protobuf-net keeps fields with unknown tags
    /// when it decodes and writes them back when it re-encodes. The room_id (long, tag 1) and
    /// room_type (int, tag 2) pair recurs with the same tags in the heat, room info and leave
    /// requests.
    /// </summary>
    [ProtoContract]
    public class C2SLobbyBattleStatusRequest : Extensible
    {
        [ProtoMember(1)]
        public long room_id { get; set; }
        [ProtoMember(2)]
        public int room_type { get; set; }
    }

    /// <summary>
    /// Each message-typed property is null when its tag is absent, so a reader must null-check
    /// battle_seed and the four selection messages one by one. battle_status instead decodes as 0
    /// when missing, because protobuf-net leaves zero ints off the wire by default.
    /// </summary>
    [ProtoContract]
    public class C2SLobbyBattleStatusResponse : Extensible
    {
        [ProtoMember(1)]
        public BattleSeedData battle_seed { get; set; }
        [ProtoMember(2)]
        public int battle_status { get; set; }
        [ProtoMember(3)]
        public G2CBuddySelectWaitFinalyNtf buddy_select_wait_finally_ntf { get; set; }
        [ProtoMember(4)]
        public G2CBuddySelectingNtf buddy_selecting_ntf { get; set; }
        [ProtoMember(5)]
        public G2CMapSelectWaitFinalyNtf map_select_wait_finally_ntf { get; set; }
        [ProtoMember(6)]
        public G2CMapSelectingNtf map_selecting_ntf { get; set; }
    }

    [ProtoContract]
    public class C2SLobbyCheckRoomRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SLobbyCheckRoomResponse : Extensible
    {
        [ProtoMember(1)]
        public LobbyRoomUnitInfo info { get; set; }
    }

    [ProtoContract]
    public class C2SLobbyCreateLobbyRoomRequest : Extensible
    {
        [ProtoMember(1)]
        public int matchmaking_id { get; set; }
        [ProtoMember(2)]
        public int room_type { get; set; }
    }

    [ProtoContract]
    public class C2SLobbyCreateLobbyRoomResponse : Extensible
    {
        [ProtoMember(1)]
        public int matchmaking_id { get; set; }
    }

    [ProtoContract]
    public class C2SLobbyGetRoomHeatInfoRequest : Extensible
    {
        [ProtoMember(1)]
        public long room_id { get; set; }
        [ProtoMember(2)]
        public int room_type { get; set; }
    }

    /// <summary>
    /// heat_nubmer, rank and watcher_nubmer all decode as 0 when absent, since zero ints are not
    /// written. A real 0 and a missing value therefore cannot be told apart.
    /// </summary>
    [ProtoContract]
    public class C2SLobbyGetRoomHeatInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public int heat_nubmer { get; set; }
        [ProtoMember(2)]
        public int rank { get; set; }
        [ProtoMember(3)]
        public int watcher_nubmer { get; set; }
    }

    [ProtoContract]
    public class C2SLobbyGetRoomInfoRequest : Extensible
    {
        [ProtoMember(1)]
        public long room_id { get; set; }
        [ProtoMember(2)]
        public int room_type { get; set; }
    }

    /// <summary>
    /// Unlike C2SLobbyCheckRoomResponse, which carries one LobbyRoomUnitInfo, this response wraps
    /// its units in LobbyRoomUnitInfoList. The list sits one level deeper, and the wrapper itself
    /// is null when tag 1 is missing.
    /// </summary>
    [ProtoContract]
    public class C2SLobbyGetRoomInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public LobbyRoomUnitInfoList info { get; set; }
    }

    /// <summary>
    /// The room is named by both matchmaking_id (int, tag 1) and room_id (long, tag 3), with
    /// password between them at tag 2. A null password string is simply not written.
    /// </summary>
    [ProtoContract]
    public class C2SLobbyJoinLobbyRoomRequest : Extensible
    {
        [ProtoMember(1)]
        public int matchmaking_id { get; set; }
        [ProtoMember(2)]
        public string password { get; set; }
        [ProtoMember(3)]
        public long room_id { get; set; }
    }

    [ProtoContract]
    public class C2SLobbyJoinLobbyRoomResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SLobbyLeaveLobbyRoomRequest : Extensible
    {
        [ProtoMember(1)]
        public long room_id { get; set; }
        [ProtoMember(2)]
        public int room_type { get; set; }
    }

    [ProtoContract]
    public class C2SLobbyLeaveLobbyRoomResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SLobbyReadyResponse : Extensible
    {
    }

    /// <summary>
    /// Tags 1 to 4 match C2SMatchmakingReplyInviteRequest field for field, and this type adds
    /// room_id at tag 5. Bytes of that type decode into this one with room_id left at 0. The
    /// reverse keeps room_id in the Extensible store instead of dropping it.
    /// </summary>
    [ProtoContract]
    public class C2SLobbyReplyInviteRequest : Extensible
    {
        [ProtoMember(1)]
        public bool agree { get; set; }
        [ProtoMember(2)]
        public long inviter_user_id { get; set; }
        [ProtoMember(3)]
        public int matchmaking_id { get; set; }
        [ProtoMember(4)]
        public int refuse_id { get; set; }
        [ProtoMember(5)]
        public long room_id { get; set; }
    }

    [ProtoContract]
    public class C2SLobbyReplyInviteResponse : Extensible
    {
    }

    /// <summary>
    /// room_list groups ids by type: each LobbyRoomIdInfo pairs a list of long ids with one
    /// room_type. A separate top-level room_type sits at tag 3. For example, one request can ask
    /// for ids 11 and 12 of one type and id 40 of another.
    /// </summary>
    [ProtoContract]
    public class C2SLobbyRoomInfoListRequest : Extensible
    {
        [ProtoMember(1)]
        public int matchmaking_id { get; set; }
        /// <summary>
        /// Because this starts as an empty list, a freshly built message does not hand out null
        /// here. protobuf-net adds decoded entries to this instance, and an empty list writes
        /// nothing, so empty and omitted lists decode alike.
        /// </summary>
        [ProtoMember(2)]
        public List<LobbyRoomIdInfo> room_list { get; set; } = new List<LobbyRoomIdInfo>();
        [ProtoMember(3)]
        public int room_type { get; set; }
    }

    [ProtoContract]
    public class C2SLobbyRoomInfoListResponse : Extensible
    {
        [ProtoMember(1)]
        public List<LobbyRoomInfo> room_list { get; set; } = new List<LobbyRoomInfo>();
    }

    [ProtoContract]
    public class C2SLobbyRoomInfoResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SLobbyStartFightRequest : Extensible
    {
        [ProtoMember(1)]
        public int matchmaking_id { get; set; }
        [ProtoMember(2)]
        public long room_id { get; set; }
        [ProtoMember(3)]
        public int room_type { get; set; }
    }

    [ProtoContract]
    public class C2SLobbyStartFightResponse : Extensible
    {
    }

    [ProtoContract]
    public class LobbyRoomIdInfo : Extensible
    {
        /// <summary>
        /// Without IsPacked, protobuf-net writes each id with its own tag 1 key rather than as one
        /// packed block. On decode it accepts either form.
        /// </summary>
        [ProtoMember(1)]
        public List<long> room_ids { get; set; } = new List<long>();
        [ProtoMember(2)]
        public int room_type { get; set; }
    }

    [ProtoContract]
    public class LobbyRoomInfo : Extensible
    {
        [ProtoMember(1)]
        public List<LobbyRoomUnitInfo> info { get; set; } = new List<LobbyRoomUnitInfo>();
        [ProtoMember(2)]
        public int room_type { get; set; }
    }

    [ProtoContract]
    public class LobbyRoomUnitInfoList : Extensible
    {
        [ProtoMember(1)]
        public List<LobbyRoomUnitInfo> info { get; set; } = new List<LobbyRoomUnitInfo>();
    }

    [ProtoContract]
    public class ReplayPlayer : Extensible
    {
        [ProtoMember(1)]
        public int camp { get; set; }
        [ProtoMember(2)]
        public int pos_index { get; set; }
    }

    [ProtoContract]
    public class S2CLobbyAddWatcherNtf : Extensible
    {
        [ProtoMember(1)]
        public WatcherInfo watcher_info { get; set; }
    }

    /// <summary>
    /// Tags 1 and 2 match C2SLobbyBattleStatusResponse, so this notification's bytes decode into
    /// that response with its four selection messages left null.
    /// </summary>
    [ProtoContract]
    public class S2CLobbyBattleStatusNtf : Extensible
    {
        [ProtoMember(1)]
        public BattleSeedData battle_seed { get; set; }
        [ProtoMember(2)]
        public int battle_status { get; set; }
    }

    [ProtoContract]
    public class S2CLobbyBuddySelectAllConfirmNtf : Extensible
    {
        [ProtoMember(1)]
        public G2CBuddySelectAllConfirmNtf ntf { get; set; }
    }

    [ProtoContract]
    public class S2CLobbyBuddyUpNtf : Extensible
    {
        [ProtoMember(1)]
        public int buddy_id { get; set; }
        [ProtoMember(2)]
        public int fashion_id { get; set; }
        [ProtoMember(3)]
        public int star { get; set; }
        [ProtoMember(4)]
        public long user_id { get; set; }
    }

    [ProtoContract]
    public class S2CLobbyChangeFightScoreLimitNtf : Extensible
    {
        /// <summary>
        /// Both fields are ints. force_limit_on is not a bool, so any integer reaches the reader,
        /// and a 0 in either field is omitted from the wire.
        /// </summary>
        [ProtoMember(1)]
        public int fight_score_limit { get; set; }
        [ProtoMember(2)]
        public int force_limit_on { get; set; }
    }

    [ProtoContract]
    public class S2CLobbyChangeLeaderNtf : Extensible
    {
        [ProtoMember(1)]
        public long new_leader_id { get; set; }
    }

    [ProtoContract]
    public class S2CLobbyChangeLevelNtf : Extensible
    {
        [ProtoMember(1)]
        public int level { get; set; }
    }

    [ProtoContract]
    public class S2CLobbyEnterLobbyRoomNtf : Extensible
    {
        [ProtoMember(1)]
        public string channel { get; set; }
        [ProtoMember(2)]
        public long passport { get; set; }
        [ProtoMember(3)]
        public long passport_ex { get; set; }
        [ProtoMember(4)]
        public LobbyRoomUnitInfo room_info { get; set; }
        [ProtoMember(5)]
        public string voice_id { get; set; }
    }

    [ProtoContract]
    public class S2CLobbyInvitedNtf : Extensible
    {
        [ProtoMember(1)]
        public long inviter_user_id { get; set; }
        [ProtoMember(2)]
        public int matchmaking_id { get; set; }
    }

    [ProtoContract]
    public class S2CLobbyKickedNtf : Extensible
    {
        [ProtoMember(1)]
        public int matchmaking_id { get; set; }
    }

    [ProtoContract]
    public class S2CLobbyLobbyRoomAddMemberNtf : Extensible
    {
        [ProtoMember(1)]
        public MatchmakingMemberInfo member_info { get; set; }
    }

    [ProtoContract]
    public class S2CLobbyLobbyRoomRemoveMemberNtf : Extensible
    {
        [ProtoMember(1)]
        public long user_id { get; set; }
    }

    /// <summary>
    /// ready is an int, not a bool, and target_member_id says which member it applies to.
    /// MatchmakingMemberInfo also has an int ready, at tag 42.
    /// </summary>
    [ProtoContract]
    public class S2CLobbyReadyNtf : Extensible
    {
        [ProtoMember(1)]
        public int ready { get; set; }
        [ProtoMember(2)]
        public long target_member_id { get; set; }
    }

    [ProtoContract]
    public class S2CLobbyRefuseInviteNtf : Extensible
    {
        [ProtoMember(1)]
        public long invitee_user_id { get; set; }
        [ProtoMember(2)]
        public int matchmaking_id { get; set; }
        [ProtoMember(3)]
        public int reason { get; set; }
    }

    [ProtoContract]
    public class S2CLobbyRemoveWatcherNtf : Extensible
    {
        [ProtoMember(1)]
        public long watcher_id { get; set; }
    }

    [ProtoContract]
    public class S2CLobbyRoomInfoNtf : Extensible
    {
        [ProtoMember(1)]
        public LobbyRoomUnitInfo info { get; set; }
    }

    [ProtoContract]
    public class S2CLobbySetLockNtf : Extensible
    {
        [ProtoMember(1)]
        public int is_locked { get; set; }
    }

    /// <summary>
    /// Tags run 1 to 9 in name order. S2CMatchmakingMatchResultNtf uses the same names but adds
    /// battle_server_room_unique_id at tag 5, so from frame_rate on its tags are higher (frame_rate
    /// is 5 here and 6 there). Decoding one type's bytes as the other would put values in the wrong
    /// fields.
    /// </summary>
    [ProtoContract]
    public class S2CLobbyStartFightNtf : Extensible
    {
        [ProtoMember(1)]
        public string battle_server_host { get; set; }
        [ProtoMember(2)]
        public int battle_server_id { get; set; }
        [ProtoMember(3)]
        public int battle_server_port { get; set; }
        [ProtoMember(4)]
        public string battle_server_room_key { get; set; }
        [ProtoMember(5)]
        public int frame_rate { get; set; }
        [ProtoMember(6)]
        public int matchmaking_id { get; set; }
        [ProtoMember(7)]
        public int sync_server_area { get; set; }
        [ProtoMember(8)]
        public string sync_server_host { get; set; }
        [ProtoMember(9)]
        public int sync_server_port { get; set; }
    }

    /// <summary>
    /// A swap is sent as two parallel sets: user1_camp, user1_id and user1_pos at tags 1 to 3, and
    /// the user2 fields at tags 4 to 6. Each camp and pos belongs with the id of the same prefix.
    /// </summary>
    [ProtoContract]
    public class S2CLobbySwitchCampNtf : Extensible
    {
        [ProtoMember(1)]
        public int user1_camp { get; set; }
        [ProtoMember(2)]
        public long user1_id { get; set; }
        [ProtoMember(3)]
        public int user1_pos { get; set; }
        [ProtoMember(4)]
        public int user2_camp { get; set; }
        [ProtoMember(5)]
        public long user2_id { get; set; }
        [ProtoMember(6)]
        public int user2_pos { get; set; }
    }

    [ProtoContract]
    public class S2CLobbySwitchWatchNtf : Extensible
    {
        [ProtoMember(1)]
        public int can_watch { get; set; }
    }

    [ProtoContract]
    public class WatcherInfo : Extensible
    {
        [ProtoMember(1)]
        public long user_id { get; set; }
    }
}
