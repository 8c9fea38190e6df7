// Protocol (protobuf-net contracts): messages of the Matchmaking service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// The cancel request and response carry no fields. Each encodes to zero bytes unless
    /// Extensible holds unknown fields.
    /// </summary>
    [ProtoContract]
    public class C2SMatchmakingCancelMatchRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SMatchmakingCancelMatchResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SMatchmakingCreateWaitingRoomRequest : Extensible
    {
        /// <summary>
        /// anyone_can_enter is written only when true, so a room created without it decodes as
        /// false.
        /// </summary>
        [ProtoMember(1)]
        public bool anyone_can_enter { get; set; }
        [ProtoMember(2)]
        public int matchmaking_id { get; set; }
    }

    [ProtoContract]
    public class C2SMatchmakingCreateWaitingRoomResponse : Extensible
    {
        [ProtoMember(1)]
        public int matchmaking_id { get; set; }
    }

    [ProtoContract]
    public class C2SMatchmakingInviteRequest : Extensible
    {
        /// <summary>
        /// Only invitee_user_id is sent. Unlike the reply, the invite request has no matchmaking_id
        /// field.
        /// </summary>
        [ProtoMember(1)]
        public long invitee_user_id { get; set; }
    }

    [ProtoContract]
    public class C2SMatchmakingInviteResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SMatchmakingLeaveWaitingRoomRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SMatchmakingLeaveWaitingRoomResponse : Extensible
    {
    }

    /// <summary>
    /// The first four tags are the same as in C2SLobbyReplyInviteRequest, which adds room_id at tag
    /// 5. An absent agree reads the same as false.
    /// </summary>
    [ProtoContract]
    public class C2SMatchmakingReplyInviteRequest : Extensible
    {
        [ProtoMember(1)]
        public bool agree { get; set; }
        [ProtoMember(2)]
        public long inviter_user_id { get; set; }
        [ProtoMember(3)]
        public int matchmaking_id { get; set; }
        [ProtoMember(4)]
        public int refuse_id { get; set; }
    }

    [ProtoContract]
    public class C2SMatchmakingReplyInviteResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SMatchmakingStartMatchRequest : Extensible
    {
        /// <summary>
        /// start_now decodes as false when absent.
        /// </summary>
        [ProtoMember(1)]
        public bool start_now { get; set; }
    }

    [ProtoContract]
    public class C2SMatchmakingStartMatchResponse : Extensible
    {
    }

    /// <summary>
    /// Tags 1 to 57 follow the alphabetical order of the property names. The left_ and right_
    /// groups carry the same eleven suffixes, from entity to wing_template_id, including a long
    /// guid. The cur_ group uses a long cur_char where the others have guid, and it adds
    /// cur_jungong.
    /// </summary>
    [ProtoContract]
    public class MatchmakingMemberInfo : Extensible
    {
        [ProtoMember(1)]
        public List<ArtifactInfo> artifacts { get; set; } = new List<ArtifactInfo>();
        [ProtoMember(2)]
        public int buddy_up { get; set; }
        [ProtoMember(3)]
        public int buddy_up_fashion { get; set; }
        [ProtoMember(4)]
        public int buddy_up_star { get; set; }
        [ProtoMember(5)]
        public int camp { get; set; }
        [ProtoMember(6)]
        public long cur_char { get; set; }
        [ProtoMember(7)]
        public int cur_entity { get; set; }
        [ProtoMember(8)]
        public int cur_entity_fashion { get; set; }
        [ProtoMember(9)]
        public int cur_jungong { get; set; }
        [ProtoMember(10)]
        public int cur_life { get; set; }
        [ProtoMember(11)]
        public int cur_nu { get; set; }
        [ProtoMember(12)]
        public int cur_quality { get; set; }
        [ProtoMember(13)]
        public int cur_rouse { get; set; }
        [ProtoMember(14)]
        public int cur_star { get; set; }
        [ProtoMember(15)]
        public int cur_wing_hide { get; set; }
        [ProtoMember(16)]
        public int cur_wing_improve_level { get; set; }
        [ProtoMember(17)]
        public int cur_wing_template_id { get; set; }
        [ProtoMember(18)]
        public int designation { get; set; }
        [ProtoMember(19)]
        public int fight_pvp { get; set; }
        [ProtoMember(20)]
        public int fight_score { get; set; }
        /// <summary>
        /// gate_items and artifacts start as empty lists, while guild_info and master_show_info are
        /// null when absent.
        /// </summary>
        [ProtoMember(21)]
        public List<GateItemInfo> gate_items { get; set; } = new List<GateItemInfo>();
        [ProtoMember(22)]
        public int grade { get; set; }
        [ProtoMember(23)]
        public GuildInfo guild_info { get; set; }
        [ProtoMember(24)]
        public int head_icon { get; set; }
        [ProtoMember(25)]
        public int left_entity { get; set; }
        [ProtoMember(26)]
        public int left_entity_fashion { get; set; }
        [ProtoMember(27)]
        public long left_guid { get; set; }
        [ProtoMember(28)]
        public int left_life { get; set; }
        [ProtoMember(29)]
        public int left_nu { get; set; }
        [ProtoMember(30)]
        public int left_quality { get; set; }
        [ProtoMember(31)]
        public int left_rouse { get; set; }
        [ProtoMember(32)]
        public int left_star { get; set; }
        [ProtoMember(33)]
        public int left_wing_hide { get; set; }
        [ProtoMember(34)]
        public int left_wing_improve_level { get; set; }
        [ProtoMember(35)]
        public int left_wing_template_id { get; set; }
        [ProtoMember(36)]
        public int level { get; set; }
        [ProtoMember(37)]
        public int lobby_room_pos { get; set; }
        [ProtoMember(38)]
        public MasterShowInfo master_show_info { get; set; }
        [ProtoMember(39)]
        public int mythic_level { get; set; }
        [ProtoMember(40)]
        public string nickname { get; set; }
        [ProtoMember(41)]
        public int pk_kof_score { get; set; }
        [ProtoMember(42)]
        public int ready { get; set; }
        [ProtoMember(43)]
        public int right_entity { get; set; }
        [ProtoMember(44)]
        public int right_entity_fashion { get; set; }
        [ProtoMember(45)]
        public long right_guid { get; set; }
        [ProtoMember(46)]
        public int right_life { get; set; }
        [ProtoMember(47)]
        public int right_nu { get; set; }
        [ProtoMember(48)]
        public int right_quality { get; set; }
        [ProtoMember(49)]
        public int right_rouse { get; set; }
        [ProtoMember(50)]
        public int right_star { get; set; }
        [ProtoMember(51)]
        public int right_wing_hide { get; set; }
        [ProtoMember(52)]
        public int right_wing_improve_level { get; set; }
        [ProtoMember(53)]
        public int right_wing_template_id { get; set; }
        /// <summary>
        /// robot_id is an int while user_id and server_id are longs. A 0 robot_id is omitted and
        /// reads the same as absent.
        /// </summary>
        [ProtoMember(54)]
        public int robot_id { get; set; }
        [ProtoMember(55)]
        public long server_id { get; set; }
        [ProtoMember(56)]
        public long user_id { get; set; }
        /// <summary>
        /// A new field must take tag 58 or above. Slotting it in by name and renumbering would
        /// shift every later tag and break decoding against senders that use the old numbers.
        /// </summary>
        [ProtoMember(57)]
        public int vip { get; set; }
    }

    /// <summary>
    /// These are three independent bools, each false when absent. Nothing here makes them
    /// exclusive, so more than one can arrive true.
    /// </summary>
    [ProtoContract]
    public class S2CMatchmakingCancelMatchNtf : Extensible
    {
        [ProtoMember(1)]
        public bool abort { get; set; }
        [ProtoMember(2)]
        public bool cancel { get; set; }
        [ProtoMember(3)]
        public bool timeout { get; set; }
    }

    /// <summary>
    /// This carries the full member list. The add and remove notifications below carry one
    /// MatchmakingMemberInfo or a bare long user_id, each with the same int matchmaking_id at tag
    /// 1.
    /// </summary>
    [ProtoContract]
    public class S2CMatchmakingEnterWaitingRoomNtf : Extensible
    {
        [ProtoMember(1)]
        public int matchmaking_id { get; set; }
        [ProtoMember(2)]
        public List<MatchmakingMemberInfo> member_infos { get; set; } = new List<MatchmakingMemberInfo>();
    }

    /// <summary>
    /// Tags and types match S2CLobbyInvitedNtf, so either type decodes the other's bytes unchanged.
    /// </summary>
    [ProtoContract]
    public class S2CMatchmakingInvitedNtf : Extensible
    {
        [ProtoMember(1)]
        public long inviter_user_id { get; set; }
        [ProtoMember(2)]
        public int matchmaking_id { get; set; }
    }

    /// <summary>
    /// Carries no fields, unlike S2CLobbyKickedNtf, which names the matchmaking_id.
    /// </summary>
    [ProtoContract]
    public class S2CMatchmakingKickedNtf : Extensible
    {
    }

    /// <summary>
    /// Carries the battle and sync endpoints of S2CLobbyStartFightNtf, plus
    /// battle_server_room_unique_id at tag 5 and member_infos at tag 8. Every later tag therefore
    /// differs from that type; for example, sync_server_port is tag 11 here and tag 9 there.
    /// </summary>
    [ProtoContract]
    public class S2CMatchmakingMatchResultNtf : Extensible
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
        public int battle_server_room_unique_id { get; set; }
        [ProtoMember(6)]
        public int frame_rate { get; set; }
        [ProtoMember(7)]
        public int matchmaking_id { get; set; }
        /// <summary>
        /// member_infos starts empty and protobuf-net appends decoded members to it. Decoding into
        /// an existing instance therefore adds to what it already holds.
        /// </summary>
        [ProtoMember(8)]
        public List<MatchmakingMemberInfo> member_infos { get; set; } = new List<MatchmakingMemberInfo>();
        [ProtoMember(9)]
        public int sync_server_area { get; set; }
        [ProtoMember(10)]
        public string sync_server_host { get; set; }
        [ProtoMember(11)]
        public int sync_server_port { get; set; }
    }

    /// <summary>
    /// Field for field the same as S2CLobbyRefuseInviteNtf. reason is a bare int with no enum
    /// behind it.
    /// </summary>
    [ProtoContract]
    public class S2CMatchmakingRefuseInviteNtf : Extensible
    {
        [ProtoMember(1)]
        public long invitee_user_id { get; set; }
        [ProtoMember(2)]
        public int matchmaking_id { get; set; }
        [ProtoMember(3)]
        public int reason { get; set; }
    }

    [ProtoContract]
    public class S2CMatchmakingStartMatchNtf : Extensible
    {
        /// <summary>
        /// matchmaking_id decodes as 0 when absent, since zero ints are not written.
        /// </summary>
        [ProtoMember(1)]
        public int matchmaking_id { get; set; }
    }

    [ProtoContract]
    public class S2CMatchmakingWaitingRoomAddMemberNtf : Extensible
    {
        [ProtoMember(1)]
        public int matchmaking_id { get; set; }
        /// <summary>
        /// member_info is null when tag 2 is absent, leaving only the matchmaking_id.
        /// </summary>
        [ProtoMember(2)]
        public MatchmakingMemberInfo member_info { get; set; }
    }

    [ProtoContract]
    public class S2CMatchmakingWaitingRoomRemoveMemberNtf : Extensible
    {
        [ProtoMember(1)]
        public int matchmaking_id { get; set; }
        /// <summary>
        /// user_id is a long, matching MatchmakingMemberInfo.user_id, so a reader can find the
        /// member to drop by that value.
        /// </summary>
        [ProtoMember(2)]
        public long user_id { get; set; }
    }
}
