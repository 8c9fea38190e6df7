// Protocol (protobuf-net contracts): messages of the BattleGate service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// Each instance pairs one buddy_guid with its own prop list. PlayerData.buddy_props holds a
    /// list of these, with one nested message per element.
    /// </summary>
    [ProtoContract]
    public class BuddyBattleProp : Extensible
    {
        [ProtoMember(1)]
        public long buddy_guid { get; set; }
        [ProtoMember(2)]
        public List<BattlePropItem> prop_list { get; set; } = new List<BattlePropItem>();
    }

    [ProtoContract]
    public class BuddySelectData : Extensible
    {
        [ProtoMember(1)]
        public int camp { get; set; }
        /// <summary>
        /// A List keeps duplicates and send order. Without IsPacked, each id is written with its
        /// own tag-2 key.
        /// </summary>
        [ProtoMember(2)]
        public List<int> can_select_buddy_ids { get; set; } = new List<int>();
        [ProtoMember(3)]
        public long player_id { get; set; }
        /// <summary>
        /// Left null when tag 4 is absent.
        /// </summary>
        [ProtoMember(4)]
        public PlayerProfile profile { get; set; }
    }

    [ProtoContract]
    public class C2GCanReconnectRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2GCanReconnectResponse : Extensible
    {
        /// <summary>
        /// Reads as false both when the sender wrote false and when field 1 is missing.
        /// </summary>
        [ProtoMember(1)]
        public bool result { get; set; }
    }

    [ProtoContract]
    public class C2GEnterAsyncBattleRequest : Extensible
    {
        /// <summary>
        /// This request and C2GEnterHeroesWarBattleRequest put room_key at tag 1, pushing scene_id
        /// and user_id to tags 2 and 3. C2GEnterBattleRequest uses tags 1 and 2 for those same
        /// names. Each payload therefore decodes correctly only with its own contract.
        /// </summary>
        [ProtoMember(1)]
        public string room_key { get; set; }
        [ProtoMember(2)]
        public int scene_id { get; set; }
        [ProtoMember(3)]
        public long user_id { get; set; }
    }

    [ProtoContract]
    public class C2GEnterAsyncBattleResponse : Extensible
    {
        [ProtoMember(1)]
        public BattleSeedData battle_seed { get; set; }
        [ProtoMember(2)]
        public List<PlayerData> player_list { get; set; } = new List<PlayerData>();
    }

    [ProtoContract]
    public class C2GEnterBattleRequest : Extensible
    {
        [ProtoMember(1)]
        public int scene_id { get; set; }
        [ProtoMember(2)]
        public long user_id { get; set; }
    }

    [ProtoContract]
    public class C2GEnterBattleResponse : Extensible
    {
        [ProtoMember(1)]
        public BattleSeedData battle_seed { get; set; }
    }

    [ProtoContract]
    public class C2GEnterDynamicBattleRequest : Extensible
    {
        [ProtoMember(1)]
        public int scene_id { get; set; }
        /// <summary>
        /// scene_key sits between scene_id and user_id here, so user_id is tag 3 as in the room-key
        /// requests but not as in C2GEnterBattleRequest.
        /// </summary>
        [ProtoMember(2)]
        public string scene_key { get; set; }
        [ProtoMember(3)]
        public long user_id { get; set; }
    }

    [ProtoContract]
    public class C2GEnterDynamicBattleResponse : Extensible
    {
        /// <summary>
        /// Null when the payload lacks tag 1; the int fields that follow decode as 0 when absent.
        /// </summary>
        [ProtoMember(1)]
        public BattleSeedData battle_seed { get; set; }
        [ProtoMember(2)]
        public int camp { get; set; }
        [ProtoMember(3)]
        public int copy_id { get; set; }
        [ProtoMember(4)]
        public int group_id { get; set; }
        [ProtoMember(5)]
        public int matchmaking_id { get; set; }
        [ProtoMember(6)]
        public List<PlayerData> player_list { get; set; } = new List<PlayerData>();
        [ProtoMember(7)]
        public int pos_index { get; set; }
        [ProtoMember(8)]
        public int scene_state { get; set; }
        [ProtoMember(9)]
        public int title { get; set; }
    }

    [ProtoContract]
    public class C2GEnterHeroesWarBattleRequest : Extensible
    {
        [ProtoMember(1)]
        public string room_key { get; set; }
        [ProtoMember(2)]
        public int scene_id { get; set; }
        [ProtoMember(3)]
        public long user_id { get; set; }
    }

    [ProtoContract]
    public class C2GEnterHeroesWarBattleResponse : Extensible
    {
        [ProtoMember(1)]
        public BattleSeedData battle_seed { get; set; }
        [ProtoMember(2)]
        public List<PlayerData> player_list { get; set; } = new List<PlayerData>();
    }

    [ProtoContract]
    public class C2GReconnectRequest : Extensible
    {
        [ProtoMember(1)]
        public long user_id { get; set; }
    }

    [ProtoContract]
    public class C2GReconnectResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2GStartGameRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2GStartGameResponse : Extensible
    {
        /// <summary>
        /// A float is always written as four fixed bytes (wire type 5), whatever its value, unlike
        /// the varint ints elsewhere.
        /// </summary>
        [ProtoMember(1)]
        public float used_time { get; set; }
    }

    [ProtoContract]
    public class C2GStopGameRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2GStopGameResponse : Extensible
    {
    }

    /// <summary>
    /// Lists of ControlData make up both the online and the offline notices below.
    /// </summary>
    [ProtoContract]
    public class ControlData : Extensible
    {
        [ProtoMember(1)]
        public long control_user { get; set; }
        [ProtoMember(2)]
        public long offline_user { get; set; }
    }

    [ProtoContract]
    public class G2CArtifactSelectNtf : Extensible
    {
    }

    [ProtoContract]
    public class G2CBuddySelectAllConfirmNtf : Extensible
    {
        [ProtoMember(1)]
        public BattleSeedData battle_seed { get; set; }
        [ProtoMember(2)]
        public int camp { get; set; }
        [ProtoMember(3)]
        public int pos_index { get; set; }
    }

    [ProtoContract]
    public class G2CBuddySelectFocusPosNtf : Extensible
    {
    }

    [ProtoContract]
    public class G2CBuddySelectNtf : Extensible
    {
    }

    [ProtoContract]
    public class G2CBuddySelectWaitFinalyNtf : Extensible
    {
        [ProtoMember(1)]
        public int matchmaking_id { get; set; }
    }

    [ProtoContract]
    public class G2CBuddySelectingNtf : Extensible
    {
        /// <summary>
        /// Like used_time, this float takes four fixed bytes.
        /// </summary>
        [ProtoMember(1)]
        public float cur_select_second { get; set; }
        [ProtoMember(2)]
        public List<int> free_buddys { get; set; } = new List<int>();
        [ProtoMember(3)]
        public int matchmaking_id { get; set; }
        /// <summary>
        /// Each entry is a nested message, so the PlayerProfile inside it sits two levels below
        /// this notice.
        /// </summary>
        [ProtoMember(4)]
        public List<BuddySelectData> select_infos { get; set; } = new List<BuddySelectData>();
    }

    [ProtoContract]
    public class G2CKickOutPlayerNtf : Extensible
    {
    }

    [ProtoContract]
    public class G2CMapSelectFocusPosNtf : Extensible
    {
    }

    [ProtoContract]
    public class G2CMapSelectNtf : Extensible
    {
    }

    [ProtoContract]
    public class G2CMapSelectWaitFinalyNtf : Extensible
    {
    }

    [ProtoContract]
    public class G2CMapSelectingNtf : Extensible
    {
        [ProtoMember(1)]
        public int matchmaking_id { get; set; }
    }

    /// <summary>
    /// G2CPlayerOffLineNtf and G2CPlayerOnLineNtf have an identical layout: a tag-1 list of
    /// ControlData. The bytes of one decode cleanly as the other, so the notice type has to be
    /// known from outside the payload.
    /// </summary>
    [ProtoContract]
    public class G2CPlayerOffLineNtf : Extensible
    {
        [ProtoMember(1)]
        public List<ControlData> controls { get; set; } = new List<ControlData>();
    }

    [ProtoContract]
    public class G2CPlayerOnLineNtf : Extensible
    {
        [ProtoMember(1)]
        public List<ControlData> controls { get; set; } = new List<ControlData>();
    }

    [ProtoContract]
    public class PlayerBattleProp : Extensible
    {
        [ProtoMember(1)]
        public List<BattlePropItem> prop_list { get; set; } = new List<BattlePropItem>();
    }

    [ProtoContract]
    public class PlayerData : Extensible
    {
        /// <summary>
        /// Encoded as four fixed bytes, like the other floats.
        /// </summary>
        [ProtoMember(1)]
        public float attr_range { get; set; }
        [ProtoMember(2)]
        public List<BuddyBattleProp> buddy_props { get; set; } = new List<BuddyBattleProp>();
        [ProtoMember(3)]
        public List<BuddyAttribute> buddyattr { get; set; } = new List<BuddyAttribute>();
        [ProtoMember(4)]
        public int camp { get; set; }
        [ProtoMember(5)]
        public bool is_robot { get; set; }
        /// <summary>
        /// matrix, player_prop and profile are nested messages and stay null when their tags are
        /// absent.
        /// </summary>
        [ProtoMember(6)]
        public MatrixInfo matrix { get; set; }
        /// <summary>
        /// Null when absent, since strings are skipped rather than written as empty.
        /// </summary>
        [ProtoMember(7)]
        public string platform_name { get; set; }
        [ProtoMember(8)]
        public PlayerBattleProp player_prop { get; set; }
        [ProtoMember(9)]
        public int pos_index { get; set; }
        [ProtoMember(10)]
        public PlayerProfile profile { get; set; }
        [ProtoMember(11)]
        public int server_id { get; set; }
        [ProtoMember(12)]
        public List<SkillDetailInfo> skilllist { get; set; } = new List<SkillDetailInfo>();
        /// <summary>
        /// title is a string here, while C2GEnterDynamicBattleResponse.title is an int at tag 9.
        /// These are separate contracts, so nothing converts one to the other.
        /// </summary>
        [ProtoMember(13)]
        public string title { get; set; }
    }
}
