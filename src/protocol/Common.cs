// Protocol (protobuf-net contracts): data types shared by several services.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// Collects the contracts shared across services. These include the ErrorCode enum and the
    /// Error message, login, ping and town-line messages, town movement, and battle setup data:
    /// BattleSeedData holds PlayerSeedData, each of which holds BuddySeedData with skills and
    /// props. It also covers item, equipment, accessory, fashion and wing records, lobby room and
    /// replay descriptions, and many small id-value records. A property typed as another contract
    /// nests that message on the wire, and a List property becomes a repeated field. Every class
    /// derives from Extensible, so undeclared field numbers survive a round trip.
    /// </summary>
    [ProtoContract]
    public enum ErrorCode
    {
        /// <summary>
        /// Zero is default(ErrorCode), so an absent enum value reads as Success.
        /// </summary>
        Success = 0,
        /// <summary>
        /// Implicitly 1. Each later member is one more than the member above it, so eLevelNotOpened
        /// is 2, eNotEnoughGuildMemberInviteeNotOnline is 3 and SubSystemNotOpened is 4.
        /// </summary>
        eEngineBusy,
        eLevelNotOpened,
        /// <summary>
        /// Inserting a member above this point renumbers every member after it and changes what
        /// peers decode. New members belong after SubSystemNotOpened or need explicit values.
        /// </summary>
        eNotEnoughGuildMemberInviteeNotOnline,
        SubSystemNotOpened,
    }

    [ProtoContract]
    public class AbyssInfo : Extensible
    {
        /// <summary>
        /// The capital A in Abyss_list only affects C# callers; the wire identifies the list by
        /// number 1.
        /// </summary>
        [ProtoMember(1)]
        public List<AbyssItem> Abyss_list { get; set; } = new List<AbyssItem>();
        [ProtoMember(2)]
        public int battle_times { get; set; }
    }

    [ProtoContract]
    public class AccessoryInfo : Extensible
    {
        [ProtoMember(1)]
        public long accessory_guid { get; set; }
        /// <summary>
        /// Holds the nested AccessoryInfo.AttrData type, starting empty and appended to on decode.
        /// </summary>
        [ProtoMember(2)]
        public List<AttrData> attr_data { get; set; } = new List<AttrData>();
        [ProtoMember(3)]
        public int count { get; set; }
        [ProtoMember(4)]
        public int fight { get; set; }
        [ProtoMember(5)]
        public int intensify_level { get; set; }
        [ProtoMember(6)]
        public int refine_level { get; set; }
        /// <summary>
        /// refine_lock is an int, not a bool or list, so any meaning beyond a number is up to the
        /// code that reads it.
        /// </summary>
        [ProtoMember(7)]
        public int refine_lock { get; set; }
        [ProtoMember(8)]
        public int status { get; set; }
        [ProtoMember(9)]
        public int template_id { get; set; }

        /// <summary>
        /// Nested inside AccessoryInfo, so code outside refers to it as AccessoryInfo.AttrData.
        /// </summary>
        [ProtoContract]
        public class AttrData : Extensible
        {
            [ProtoMember(1)]
            public int attr_id { get; set; }
            [ProtoMember(2)]
            public int index { get; set; }
            [ProtoMember(3)]
            public int max_quality { get; set; }
            /// <summary>
            /// max_value and value are doubles, written as fixed 8-byte fields rather than varints
            /// like the ints around them.
            /// </summary>
            [ProtoMember(4)]
            public double max_value { get; set; }
            [ProtoMember(5)]
            public int quality { get; set; }
            [ProtoMember(6)]
            public double value { get; set; }
        }
    }

    [ProtoContract]
    public class ArtifactInfo : Extensible
    {
        [ProtoMember(1)]
        public int id { get; set; }
    }

    /// <summary>
    /// Declares no members; anything sent for it stays in the Extensible store.
    /// </summary>
    [ProtoContract]
    public class AsyncPlayer : Extensible
    {
    }

    [ProtoContract]
    public class AuditInfo : Extensible
    {
        [ProtoMember(1)]
        public int cur_entity { get; set; }
        [ProtoMember(2)]
        public int fight_score { get; set; }
        [ProtoMember(3)]
        public int head_icon { get; set; }
        [ProtoMember(4)]
        public int level { get; set; }
        [ProtoMember(5)]
        public string nick_name { get; set; }
        [ProtoMember(6)]
        public long player_id { get; set; }
        [ProtoMember(7)]
        public MasterShowInfo show_info { get; set; }
    }

    /// <summary>
    /// The host goes in a string and the port in a signed int. The message does not join or check
    /// them.
    /// </summary>
    [ProtoContract]
    public class BattleAddrInfo : Extensible
    {
        [ProtoMember(1)]
        public int battle_server_id { get; set; }
        [ProtoMember(2)]
        public int copyid { get; set; }
        [ProtoMember(3)]
        public int groupid { get; set; }
        [ProtoMember(4)]
        public string ipaddr { get; set; }
        [ProtoMember(5)]
        public int port { get; set; }
        [ProtoMember(6)]
        public int sceneid { get; set; }
    }

    [ProtoContract]
    public class BattlePropItem : Extensible
    {
        [ProtoMember(1)]
        public int id { get; set; }
        [ProtoMember(2)]
        public int value { get; set; }
    }

    /// <summary>
    /// The setup data for one battle. It covers copy, level and scene identifiers, a random_seed,
    /// per-player seed data, buff lists, mythic words and boss and peak stat values. Numbers run 1
    /// to 27 with no gaps, in alphabetical name order.
    /// </summary>
    [ProtoContract]
    public class BattleSeedData : Extensible
    {
        [ProtoMember(1)]
        public int boss_cur_bedamage { get; set; }
        [ProtoMember(2)]
        public List<BuffItem> buff_list { get; set; } = new List<BuffItem>();
        [ProtoMember(3)]
        public int copy_elapse_time { get; set; }
        [ProtoMember(4)]
        public int copy_id { get; set; }
        [ProtoMember(5)]
        public int copy_scene_type { get; set; }
        [ProtoMember(6)]
        public int diff { get; set; }
        [ProtoMember(7)]
        public int first_stage_id { get; set; }
        [ProtoMember(8)]
        public int frame_num { get; set; }
        [ProtoMember(9)]
        public int group_id { get; set; }
        /// <summary>
        /// An int rather than a bool, so readers compare it with a number.
        /// </summary>
        [ProtoMember(10)]
        public int is_reconnect { get; set; }
        [ProtoMember(11)]
        public int last_scene_id { get; set; }
        [ProtoMember(12)]
        public int level_id { get; set; }
        [ProtoMember(13)]
        public int matchmaking_id { get; set; }
        [ProtoMember(14)]
        public int mythic_level { get; set; }
        [ProtoMember(15)]
        public List<MythicWordItm> mythic_words { get; set; } = new List<MythicWordItm>();
        [ProtoMember(16)]
        public int next_door_id { get; set; }
        [ProtoMember(17)]
        public int peak_hp { get; set; }
        [ProtoMember(18)]
        public int peak_normal_attach { get; set; }
        [ProtoMember(19)]
        public int peak_normal_defense { get; set; }
        [ProtoMember(20)]
        public int peak_skill_attach { get; set; }
        [ProtoMember(21)]
        public int peak_skill_defense { get; set; }
        /// <summary>
        /// Each entry is a PlayerSeedData holding that player's buddies. The list keeps the order
        /// sent.
        /// </summary>
        [ProtoMember(22)]
        public List<PlayerSeedData> players { get; set; } = new List<PlayerSeedData>();
        [ProtoMember(23)]
        public int random_seed { get; set; }
        /// <summary>
        /// Unsigned here, while LobbyRoomUnitInfo.room_id and ReplayInfo.room_id are signed longs.
        /// Values above long.MaxValue become negative when cast to long.
        /// </summary>
        [ProtoMember(24)]
        public ulong room_id { get; set; }
        /// <summary>
        /// A flat list of ints, unlike buff_list, where each BuffItem carries its own type and list
        /// of buff ids.
        /// </summary>
        [ProtoMember(25)]
        public List<int> scene_bufflist { get; set; } = new List<int>();
        [ProtoMember(26)]
        public int self_seat_id { get; set; }
        [ProtoMember(27)]
        public int type { get; set; }
    }

    [ProtoContract]
    public class BindInviteRewardInfo : Extensible
    {
        [ProtoMember(1)]
        public int achievement_id { get; set; }
        /// <summary>
        /// can_draw_count and draw_count are separate ints. The message does not enforce any
        /// relation between them.
        /// </summary>
        [ProtoMember(2)]
        public int can_draw_count { get; set; }
        [ProtoMember(3)]
        public int draw_count { get; set; }
    }

    /// <summary>
    /// Same shape as BattlePropItem and BuddyPropItem: int id at 1, int value at 2. The same bytes
    /// decode into any of the three.
    /// </summary>
    [ProtoContract]
    public class BuddyAttrItem : Extensible
    {
        [ProtoMember(1)]
        public int id { get; set; }
        [ProtoMember(2)]
        public int value { get; set; }
    }

    [ProtoContract]
    public class BuddyAttrTalent : Extensible
    {
        [ProtoMember(1)]
        public long guid { get; set; }
        /// <summary>
        /// A list of talent ids that keeps the order and duplicates exactly as sent.
        /// </summary>
        [ProtoMember(2)]
        public List<int> talentids { get; set; } = new List<int>();
    }

    [ProtoContract]
    public class BuddyAttribute : Extensible
    {
        [ProtoMember(1)]
        public List<BuddyAttrItem> attrs { get; set; } = new List<BuddyAttrItem>();
        [ProtoMember(2)]
        public long guid { get; set; }
    }

    /// <summary>
    /// Seed data for one buddy in a battle. It covers artifact stats, current energy, life and
    /// rage, talents, skills, props, swap timing and flags. Field numbers 1 to 22 follow
    /// alphabetical name order.
    /// </summary>
    [ProtoContract]
    public class BuddySeedData : Extensible
    {
        [ProtoMember(1)]
        public int artifact_gongji_ratio { get; set; }
        [ProtoMember(2)]
        public int artifact_grade { get; set; }
        [ProtoMember(3)]
        public int artifact_level { get; set; }
        [ProtoMember(4)]
        public int artifact_quality { get; set; }
        [ProtoMember(5)]
        public int artifact_template_id { get; set; }
        [ProtoMember(6)]
        public int buddy_cur_energy { get; set; }
        /// <summary>
        /// buddy_cur_life is a long while max_hp is an int. Comparing the two promotes max_hp to
        /// long.
        /// </summary>
        [ProtoMember(7)]
        public long buddy_cur_life { get; set; }
        [ProtoMember(8)]
        public int buddy_cur_rage { get; set; }
        [ProtoMember(9)]
        public long buddy_guid { get; set; }
        /// <summary>
        /// Null when absent, like passive_skill. Readers check both before use.
        /// </summary>
        [ProtoMember(10)]
        public BuddyAttrTalent buddy_talent { get; set; }
        [ProtoMember(11)]
        public int fashion_id { get; set; }
        [ProtoMember(12)]
        public int hp_percent { get; set; }
        [ProtoMember(13)]
        public bool is_autofight { get; set; }
        [ProtoMember(14)]
        public bool is_lost { get; set; }
        [ProtoMember(15)]
        public int level { get; set; }
        [ProtoMember(16)]
        public int max_hp { get; set; }
        /// <summary>
        /// A single skill, held apart from the skills list. A buddy with no passive has this field
        /// null rather than an entry in skills.
        /// </summary>
        [ProtoMember(17)]
        public SkillSeed passive_skill { get; set; }
        [ProtoMember(18)]
        public List<BattlePropItem> props { get; set; } = new List<BattlePropItem>();
        [ProtoMember(19)]
        public List<SkillSeed> skills { get; set; } = new List<SkillSeed>();
        [ProtoMember(20)]
        public int swop_cd { get; set; }
        [ProtoMember(21)]
        public int swop_round { get; set; }
        [ProtoMember(22)]
        public int template_id { get; set; }
    }

    [ProtoContract]
    public class BuffItem : Extensible
    {
        /// <summary>
        /// Starts empty. A BuffItem with no ids still carries its type.
        /// </summary>
        [ProtoMember(1)]
        public List<int> buff { get; set; } = new List<int>();
        [ProtoMember(2)]
        public int type { get; set; }
    }

    /// <summary>
    /// Has no fields, so it encodes to zero bytes unless the Extensible store holds something.
    /// </summary>
    [ProtoContract]
    public class C2GPingRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SAbyssAllInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public AbyssInfo info { get; set; }
    }

    [ProtoContract]
    public class C2SAnswerQuestionResponse : Extensible
    {
        [ProtoMember(1)]
        public int answer_num { get; set; }
        [ProtoMember(2)]
        public int answer_time { get; set; }
        /// <summary>
        /// Starts empty, and decoded QuestionInfo entries are appended in the order sent.
        /// </summary>
        [ProtoMember(3)]
        public List<QuestionInfo> questions { get; set; } = new List<QuestionInfo>();
    }

    [ProtoContract]
    public class C2SAntiAddictionOfflineRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SAntiAddictionOfflineResponse : Extensible
    {
        /// <summary>
        /// Absent reads as false, the same as an explicit false.
        /// </summary>
        [ProtoMember(1)]
        public bool result { get; set; }
    }

    [ProtoContract]
    public class C2SChallengeAllInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public int contest_times { get; set; }
        [ProtoMember(2)]
        public int fairyland_times { get; set; }
        [ProtoMember(3)]
        public int heroes_war_can_deploy_count { get; set; }
        [ProtoMember(4)]
        public int treasure_times { get; set; }
        /// <summary>
        /// A list of challenge ids, appended on decode, with duplicates kept as sent.
        /// </summary>
        [ProtoMember(5)]
        public List<int> visited_challenges { get; set; } = new List<int>();
    }

    [ProtoContract]
    public class C2SClientActionLogRequest : Extensible
    {
        /// <summary>
        /// A free-form string that is null when absent.
        /// </summary>
        [ProtoMember(1)]
        public string content { get; set; }
    }

    [ProtoContract]
    public class C2SClientActionLogResponse : Extensible
    {
    }

    /// <summary>
    /// Has no members of its own. The nested classes are separate contracts, named from outside as
    /// C2SDailyTaskHubResponse.AchievementMission, C2SDailyTaskHubResponse.GuildMission and so on.
    /// </summary>
    [ProtoContract]
    public class C2SDailyTaskHubResponse : Extensible
    {

        [ProtoContract]
        public class AchievementMission : Extensible
        {
            [ProtoMember(1)]
            public List<MissionInfo> missions { get; set; } = new List<MissionInfo>();
        }

        [ProtoContract]
        public class DailyThew : Extensible
        {
            /// <summary>
            /// Inside DailyThew the name Item resolves to the nested DailyThew.Item, which has
            /// start_time, end_time and status. It does not resolve to the top-level protocol.Item,
            /// which has count, guid and item_id.
            /// </summary>
            [ProtoMember(1)]
            public List<Item> item_list { get; set; } = new List<Item>();

            [ProtoContract]
            public class Item : Extensible
            {
                /// <summary>
                /// end_time is field 1 and start_time field 2. Both are 32-bit ints.
                /// </summary>
                [ProtoMember(1)]
                public int end_time { get; set; }
                [ProtoMember(2)]
                public int start_time { get; set; }
                [ProtoMember(3)]
                public int status { get; set; }
            }
        }

        [ProtoContract]
        public class GuildMission : Extensible
        {
            /// <summary>
            /// done_mission_ids holds plain ids, while missions holds full MissionInfo records.
            /// Nothing ties one list to the other.
            /// </summary>
            [ProtoMember(1)]
            public List<int> done_mission_ids { get; set; } = new List<int>();
            [ProtoMember(2)]
            public int guild_coin { get; set; }
            [ProtoMember(3)]
            public List<MissionInfo> missions { get; set; } = new List<MissionInfo>();
        }

        [ProtoContract]
        public class PeriodMission : Extensible
        {
            /// <summary>
            /// Null when absent; missions is still an empty list in that case.
            /// </summary>
            [ProtoMember(1)]
            public MissionActivationInfo activationInfo { get; set; }
            [ProtoMember(2)]
            public List<MissionInfo> missions { get; set; } = new List<MissionInfo>();
        }
    }

    [ProtoContract]
    public class C2SGeAccessoryInfoResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SGetAllActOpenTimeResponse : Extensible
    {
        [ProtoMember(1)]
        public List<OneActOpenTimeItem> info { get; set; } = new List<OneActOpenTimeItem>();
    }

    [ProtoContract]
    public class C2SGetProfilesRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SGetProfilesResponse : Extensible
    {
        [ProtoMember(1)]
        public List<PlayerProfile> profiles { get; set; } = new List<PlayerProfile>();
    }

    [ProtoContract]
    public class C2SGetRank2Response : Extensible
    {
        [ProtoMember(1)]
        public RankInfo2 rank_info { get; set; }
    }

    [ProtoContract]
    public class C2SLoginResponse : Extensible
    {
        /// <summary>
        /// An int total; the message does not give its unit.
        /// </summary>
        [ProtoMember(1)]
        public int account_total_pay { get; set; }
        [ProtoMember(2)]
        public bool is_child { get; set; }
        /// <summary>
        /// A long count of seconds, going by its name only; an absent field reads as 0.
        /// </summary>
        [ProtoMember(3)]
        public long today_left_sec { get; set; }
    }

    [ProtoContract]
    public class C2SNotifyInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SNotifyInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public bool is_service_activity_open { get; set; }
        /// <summary>
        /// Starts empty, and the ints are appended on decode.
        /// </summary>
        [ProtoMember(2)]
        public List<int> notify_list { get; set; } = new List<int>();
    }

    [ProtoContract]
    public class C2SOnlineListResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SPingTestListRequest : Extensible
    {
        [ProtoMember(1)]
        public string package_name { get; set; }
    }

    [ProtoContract]
    public class C2SPingTestListResponse : Extensible
    {
        [ProtoMember(1)]
        public string app_key { get; set; }
        /// <summary>
        /// A single string, not a repeated field, so any split into separate addresses happens in
        /// the code that reads it.
        /// </summary>
        [ProtoMember(2)]
        public string ip_list { get; set; }
        /// <summary>
        /// app_key and public_key are plain strings, each null when absent.
        /// </summary>
        [ProtoMember(3)]
        public string public_key { get; set; }
    }

    [ProtoContract]
    public class C2TEnterLineRequest : Extensible
    {
        [ProtoMember(1)]
        public long user_id { get; set; }
        /// <summary>
        /// Unsigned, matching S2CEnterLineNtf.verify_code, so that value can be passed back without
        /// a cast.
        /// </summary>
        [ProtoMember(2)]
        public uint verify_code { get; set; }
    }

    [ProtoContract]
    public class C2TEnterLineResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2TGetTownPlayerListRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2TGetTownPlayerListResponse : Extensible
    {
        [ProtoMember(1)]
        public List<TownPlayerItem> items { get; set; } = new List<TownPlayerItem>();
        /// <summary>
        /// stageId uses the same name and type as C2TLeaveTownRequest.stageId.
        /// </summary>
        [ProtoMember(2)]
        public int stageId { get; set; }
    }

    [ProtoContract]
    public class C2TLeaveTownRequest : Extensible
    {
        [ProtoMember(1)]
        public int stageId { get; set; }
    }

    [ProtoContract]
    public class C2TLeaveTownResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2TMovingRequest : Extensible
    {
        /// <summary>
        /// x and y are ints, the same types TownPlayerItem uses for a player's position.
        /// </summary>
        [ProtoMember(1)]
        public int x { get; set; }
        [ProtoMember(2)]
        public int y { get; set; }
    }

    [ProtoContract]
    public class C2TMovingResponse : Extensible
    {
    }

    [ProtoContract]
    public class ConvertItem : Extensible
    {
    }

    [ProtoContract]
    public class CopyLevelItem : Extensible
    {
        [ProtoMember(1)]
        public int copy_level { get; set; }
        [ProtoMember(2)]
        public int copyid { get; set; }
        [ProtoMember(3)]
        public int star { get; set; }
        /// <summary>
        /// A bool, so absence and false read the same.
        /// </summary>
        [ProtoMember(4)]
        public bool three_star_reward { get; set; }
        [ProtoMember(5)]
        public int times { get; set; }
    }

    [ProtoContract]
    public class DoorState : Extensible
    {
        [ProtoMember(1)]
        public int doorid { get; set; }
        /// <summary>
        /// doorid and doorstate are both ints. State values are not defined in these contracts.
        /// </summary>
        [ProtoMember(2)]
        public int doorstate { get; set; }
    }

    [ProtoContract]
    public class EntityListInfo : Extensible
    {
        [ProtoMember(1)]
        public List<EntityItem> entity_list { get; set; } = new List<EntityItem>();
    }

    /// <summary>
    /// code is a plain int, not an ErrorCode, so any int decodes, including values outside the
    /// enum. Compare it with (int)ErrorCode.Success and similar.
    /// </summary>
    [ProtoContract]
    public class Error : Extensible
    {
        [ProtoMember(1)]
        public int code { get; set; }
        /// <summary>
        /// Null when the sender gives no text.
        /// </summary>
        [ProtoMember(2)]
        public string info { get; set; }
    }

    [ProtoContract]
    public class EventInfo : Extensible
    {
        /// <summary>
        /// The @ lets the C# keyword params serve as a property name; the property is called
        /// params.
        /// </summary>
        [ProtoMember(1)]
        public List<EventParam> @params { get; set; } = new List<EventParam>();
        [ProtoMember(2)]
        public long timestamp { get; set; }
        [ProtoMember(3)]
        public int type { get; set; }
    }

    [ProtoContract]
    public class FashionInfo : Extensible
    {
        [ProtoMember(1)]
        public int count { get; set; }
        [ProtoMember(2)]
        public long end_timestamp { get; set; }
        /// <summary>
        /// is_forever is sent alongside end_timestamp. The contract does not say which one wins
        /// when both are set.
        /// </summary>
        [ProtoMember(3)]
        public bool is_forever { get; set; }
        [ProtoMember(4)]
        public long item_guid { get; set; }
        [ProtoMember(5)]
        public int template_id { get; set; }
    }

    [ProtoContract]
    public class ForgeSlotInfo : Extensible
    {
        [ProtoMember(1)]
        public int pos { get; set; }
    }

    [ProtoContract]
    public class GroupReward : Extensible
    {
        [ProtoMember(1)]
        public int index { get; set; }
        [ProtoMember(2)]
        public int level { get; set; }
    }

    [ProtoContract]
    public class GuideInfo : Extensible
    {
    }

    [ProtoContract]
    public class InspireAttrInfo : Extensible
    {
    }

    [ProtoContract]
    public class InvadeInfo : Extensible
    {
    }

    [ProtoContract]
    public class Item : Extensible
    {
        /// <summary>
        /// count is a long, wider than the int counts in FashionInfo, JewelryInfo and RewardItem.
        /// </summary>
        [ProtoMember(1)]
        public long count { get; set; }
        /// <summary>
        /// An unsigned guid, while most other guid and id fields here are signed longs.
        /// </summary>
        [ProtoMember(2)]
        public ulong guid { get; set; }
        [ProtoMember(3)]
        public int item_id { get; set; }
    }

    [ProtoContract]
    public class JewelryInfo : Extensible
    {
        [ProtoMember(1)]
        public int count { get; set; }
        [ProtoMember(2)]
        public long jewelry_guid { get; set; }
        [ProtoMember(3)]
        public int refine_level { get; set; }
        [ProtoMember(4)]
        public int status { get; set; }
        [ProtoMember(5)]
        public int template_id { get; set; }
        [ProtoMember(6)]
        public int yf_data { get; set; }
    }

    [ProtoContract]
    public class LevelTeamInfo : Extensible
    {
        [ProtoMember(1)]
        public List<LevelTeamCopy> copy_list { get; set; } = new List<LevelTeamCopy>();
    }

    [ProtoContract]
    public class LimitingTableInfo : Extensible
    {
        [ProtoMember(1)]
        public int activity_id { get; set; }
        [ProtoMember(2)]
        public List<int> reward_list { get; set; } = new List<int>();
        [ProtoMember(3)]
        public int score { get; set; }
    }

    /// <summary>
    /// Describes one lobby room. It holds flags and limits, the leader, member list, password,
    /// name, status and timing. Field numbers 1 to 18 follow alphabetical name order, so a new
    /// field takes 19 or above.
    /// </summary>
    [ProtoContract]
    public class LobbyRoomUnitInfo : Extensible
    {
        [ProtoMember(1)]
        public int can_watch { get; set; }
        [ProtoMember(2)]
        public long create_time { get; set; }
        [ProtoMember(3)]
        public int fight_score_limit { get; set; }
        [ProtoMember(4)]
        public int force_limit_on { get; set; }
        [ProtoMember(5)]
        public int heat_nubmer { get; set; }
        [ProtoMember(6)]
        public int is_locked { get; set; }
        [ProtoMember(7)]
        public long leader_id { get; set; }
        [ProtoMember(8)]
        public int level { get; set; }
        [ProtoMember(9)]
        public int match_id { get; set; }
        /// <summary>
        /// Starts empty, and decoded members are appended in the order sent.
        /// </summary>
        [ProtoMember(10)]
        public List<MatchmakingMemberInfo> members_info { get; set; } = new List<MatchmakingMemberInfo>();
        [ProtoMember(11)]
        public int only_invite { get; set; }
        /// <summary>
        /// A plain string, null when the room has none.
        /// </summary>
        [ProtoMember(12)]
        public string password { get; set; }
        [ProtoMember(13)]
        public int rank { get; set; }
        /// <summary>
        /// A signed long, unlike the unsigned room_id in BattleSeedData.
        /// </summary>
        [ProtoMember(14)]
        public long room_id { get; set; }
        [ProtoMember(15)]
        public string room_name { get; set; }
        [ProtoMember(16)]
        public long start_fight_at { get; set; }
        [ProtoMember(17)]
        public int status { get; set; }
        [ProtoMember(18)]
        public int watcher_nubmer { get; set; }
    }

    [ProtoContract]
    public class MasterEquipInfo : Extensible
    {
        [ProtoMember(1)]
        public int intensify_level { get; set; }
        [ProtoMember(2)]
        public int template_id { get; set; }
    }

    [ProtoContract]
    public class MasterEquipStarInfo : Extensible
    {
        [ProtoMember(1)]
        public int exp { get; set; }
        [ProtoMember(2)]
        public int level { get; set; }
        [ProtoMember(3)]
        public int pos { get; set; }
    }

    [ProtoContract]
    public class MasterStoneInfo : Extensible
    {
        [ProtoMember(1)]
        public bool can_upgrade { get; set; }
        [ProtoMember(2)]
        public int pos { get; set; }
        [ProtoMember(3)]
        public int stone { get; set; }
    }

    [ProtoContract]
    public class MysticCanyonInfo : Extensible
    {
        [ProtoMember(1)]
        public int battle_times { get; set; }
        [ProtoMember(2)]
        public int buy_times { get; set; }
        [ProtoMember(3)]
        public long last_enter_time { get; set; }
        /// <summary>
        /// Starts empty; battle_times and buy_times are counted separately from this list.
        /// </summary>
        [ProtoMember(4)]
        public List<MysticCanyonItem> mystic_list { get; set; } = new List<MysticCanyonItem>();
    }

    [ProtoContract]
    public class MythicWordItm : Extensible
    {
        /// <summary>
        /// index and word are both ints; a list of these gives each word a position.
        /// </summary>
        [ProtoMember(1)]
        public int index { get; set; }
        [ProtoMember(2)]
        public int word { get; set; }
    }

    [ProtoContract]
    public class OneActOpenTimeItem : Extensible
    {
        [ProtoMember(1)]
        public int actId { get; set; }
        /// <summary>
        /// The open time travels as a string, so parsing it is left to the code that reads it.
        /// </summary>
        [ProtoMember(2)]
        public string openTime { get; set; }
    }

    [ProtoContract]
    public class PingInfo : Extensible
    {
        /// <summary>
        /// client_net_type, ping and user_id are independent fields, each 0 when absent.
        /// </summary>
        [ProtoMember(1)]
        public int client_net_type { get; set; }
        [ProtoMember(2)]
        public int ping { get; set; }
        [ProtoMember(3)]
        public long user_id { get; set; }
    }

    [ProtoContract]
    public class PlayerCopyInfo : Extensible
    {
        [ProtoMember(1)]
        public List<CopyLevelItem> copy_list { get; set; } = new List<CopyLevelItem>();
        [ProtoMember(2)]
        public int groupid { get; set; }
        /// <summary>
        /// Holds GroupReward entries with index and level, separate from copy_list.
        /// </summary>
        [ProtoMember(3)]
        public List<GroupReward> rewardchest { get; set; } = new List<GroupReward>();
    }

    /// <summary>
    /// No member uses numbers 9, 13 or 21. A field with one of those numbers that arrives on the
    /// wire is kept in the Extensible store rather than dropped. Reusing those numbers would change
    /// how such data is read.
    /// </summary>
    [ProtoContract]
    public class PlayerSeedData : Extensible
    {
        [ProtoMember(1)]
        public int break_through { get; set; }
        [ProtoMember(2)]
        public List<BuddySeedData> buddys { get; set; } = new List<BuddySeedData>();
        [ProtoMember(3)]
        public int camp { get; set; }
        [ProtoMember(4)]
        public int cur_left_star { get; set; }
        [ProtoMember(5)]
        public int cur_right_star { get; set; }
        [ProtoMember(6)]
        public int cur_star { get; set; }
        [ProtoMember(7)]
        public int fight_score { get; set; }
        [ProtoMember(8)]
        public List<GateItemInfo> gate { get; set; } = new List<GateItemInfo>();
        /// <summary>
        /// is_robot is an int. The robot_*_percent fields are separate ints the contract does not
        /// tie to it.
        /// </summary>
        [ProtoMember(10)]
        public int is_robot { get; set; }
        [ProtoMember(11)]
        public int level { get; set; }
        [ProtoMember(12)]
        public MasterShowInfo master_show_info { get; set; }
        [ProtoMember(14)]
        public string nick_name { get; set; }
        [ProtoMember(15)]
        public long player_guid { get; set; }
        [ProtoMember(16)]
        public int pos_index { get; set; }
        [ProtoMember(17)]
        public int robot_attach_percent { get; set; }
        [ProtoMember(18)]
        public int robot_defense_percent { get; set; }
        [ProtoMember(19)]
        public int robot_hp_percent { get; set; }
        [ProtoMember(20)]
        public int rouse { get; set; }
        /// <summary>
        /// seat_index and pos_index are two fields; BattleSeedData.self_seat_id is a third,
        /// separate seat value.
        /// </summary>
        [ProtoMember(22)]
        public int seat_index { get; set; }
        [ProtoMember(23)]
        public int section_exp { get; set; }
    }

    [ProtoContract]
    public class ProductBuyInfo : Extensible
    {
        [ProtoMember(1)]
        public int group_index { get; set; }
        [ProtoMember(2)]
        public int product_id { get; set; }
        /// <summary>
        /// seat_id and group_index are ints alongside product_id; each reads 0 when absent.
        /// </summary>
        [ProtoMember(3)]
        public int seat_id { get; set; }
    }

    [ProtoContract]
    public class QuestionInfo : Extensible
    {
        /// <summary>
        /// answer is an int. The contract does not tie it to options or enforce any range on it.
        /// </summary>
        [ProtoMember(1)]
        public int answer { get; set; }
        [ProtoMember(2)]
        public int id { get; set; }
        [ProtoMember(3)]
        public List<string> options { get; set; } = new List<string>();
        [ProtoMember(4)]
        public string question { get; set; }
    }

    [ProtoContract]
    public class RankInfo2 : Extensible
    {
        [ProtoMember(1)]
        public List<RankItem2> rank_items { get; set; } = new List<RankItem2>();
    }

    [ProtoContract]
    public class RecentTeamer : Extensible
    {
        [ProtoMember(1)]
        public int cur_entity { get; set; }
        [ProtoMember(2)]
        public int fight { get; set; }
        /// <summary>
        /// fight and fight_pvp are separate scores sent side by side.
        /// </summary>
        [ProtoMember(3)]
        public int fight_pvp { get; set; }
        [ProtoMember(4)]
        public int head_icon { get; set; }
        [ProtoMember(5)]
        public bool is_online { get; set; }
        [ProtoMember(6)]
        public int level { get; set; }
        [ProtoMember(7)]
        public string nick_name { get; set; }
        [ProtoMember(8)]
        public long player_id { get; set; }
        [ProtoMember(9)]
        public int server_id { get; set; }
        [ProtoMember(10)]
        public long timestamp { get; set; }
    }

    [ProtoContract]
    public class ReplayInfo : Extensible
    {
        [ProtoMember(1)]
        public string client_version { get; set; }
        /// <summary>
        /// create_timestamp is a 32-bit int, while room_id and the times in other contracts are
        /// longs.
        /// </summary>
        [ProtoMember(2)]
        public int create_timestamp { get; set; }
        [ProtoMember(3)]
        public int matchmaking_id { get; set; }
        [ProtoMember(4)]
        public int mythic_level { get; set; }
        /// <summary>
        /// Starts empty; each entry describes one player in the replay.
        /// </summary>
        [ProtoMember(5)]
        public List<ReplayPlayer> players { get; set; } = new List<ReplayPlayer>();
        [ProtoMember(6)]
        public long room_id { get; set; }
        [ProtoMember(7)]
        public string room_name { get; set; }
        [ProtoMember(8)]
        public int thumbs_up { get; set; }
        [ProtoMember(9)]
        public int total_time { get; set; }
    }

    [ProtoContract]
    public class RewardItem : Extensible
    {
        /// <summary>
        /// count and template_id are both ints; BattlePass and shop payouts can use this pair.
        /// </summary>
        [ProtoMember(1)]
        public int count { get; set; }
        [ProtoMember(2)]
        public int template_id { get; set; }
    }

    [ProtoContract]
    public class RunningHeroInfo : Extensible
    {
    }

    [ProtoContract]
    public class S2CEnterLineNtf : Extensible
    {
        [ProtoMember(1)]
        public int line { get; set; }
        [ProtoMember(2)]
        public int town_server_id { get; set; }
        /// <summary>
        /// Unsigned, matching C2TEnterLineRequest.verify_code, so the value received here can be
        /// sent back as is.
        /// </summary>
        [ProtoMember(3)]
        public uint verify_code { get; set; }
    }

    [ProtoContract]
    public class S2CEnterLineSuccessNtf : Extensible
    {
    }

    [ProtoContract]
    public class SeasonTreasureDataReward : Extensible
    {
        [ProtoMember(1)]
        public int display { get; set; }
        [ProtoMember(2)]
        public int id { get; set; }
        [ProtoMember(3)]
        public int is_cost { get; set; }
        [ProtoMember(4)]
        public int level { get; set; }
        /// <summary>
        /// reward is one string; any structure inside it is decoded by the code that reads it.
        /// </summary>
        [ProtoMember(5)]
        public string reward { get; set; }
        [ProtoMember(6)]
        public int reward_level { get; set; }
    }

    [ProtoContract]
    public class SeasonTreasureDirectBuy : Extensible
    {
        [ProtoMember(1)]
        public int buy_type { get; set; }
        [ProtoMember(2)]
        public int direct_buy_id { get; set; }
        [ProtoMember(3)]
        public int level_up { get; set; }
        /// <summary>
        /// reward_gain and reward_show are separate strings, so what a buyer gets and what is
        /// displayed can differ.
        /// </summary>
        [ProtoMember(4)]
        public string reward_gain { get; set; }
        [ProtoMember(5)]
        public string reward_show { get; set; }
    }

    [ProtoContract]
    public class SkillDetailInfo : Extensible
    {
        [ProtoMember(1)]
        public long guid { get; set; }
        /// <summary>
        /// Starts empty; each SkillItem pairs a skill_id with a level.
        /// </summary>
        [ProtoMember(2)]
        public List<SkillItem> skill_items { get; set; } = new List<SkillItem>();
    }

    [ProtoContract]
    public class SkillItem : Extensible
    {
        [ProtoMember(1)]
        public int level { get; set; }
        [ProtoMember(2)]
        public int skill_id { get; set; }
    }

    [ProtoContract]
    public class SkillSeed : Extensible
    {
        /// <summary>
        /// cd, id and level are ints; a skill with an absent cd reads as 0.
        /// </summary>
        [ProtoMember(1)]
        public int cd { get; set; }
        [ProtoMember(2)]
        public int id { get; set; }
        [ProtoMember(3)]
        public int level { get; set; }
    }

    [ProtoContract]
    public class SyncCommonData : Extensible
    {
        [ProtoMember(1)]
        public string acc { get; set; }
        [ProtoMember(2)]
        public bool bFaceRight { get; set; }
        [ProtoMember(3)]
        public bool bSliding { get; set; }
        /// <summary>
        /// A float, written as a fixed 4-byte field rather than a varint.
        /// </summary>
        [ProtoMember(4)]
        public float fSlidPower { get; set; }
        /// <summary>
        /// Raw bytes written as a length-delimited field. The property is null when absent, not an
        /// empty array.
        /// </summary>
        [ProtoMember(5)]
        public byte[] param { get; set; }
        /// <summary>
        /// pos and vel travel as strings, so turning them into numbers is left to the reader.
        /// </summary>
        [ProtoMember(6)]
        public string pos { get; set; }
        [ProtoMember(7)]
        public int state_id { get; set; }
        [ProtoMember(8)]
        public string vel { get; set; }
    }

    [ProtoContract]
    public class TechInfo : Extensible
    {
        [ProtoMember(1)]
        public int level { get; set; }
        [ProtoMember(2)]
        public int type { get; set; }
    }

    [ProtoContract]
    public class TimeRewardInfo : Extensible
    {
        [ProtoMember(1)]
        public int id { get; set; }
        /// <summary>
        /// in_time is an int; the contract does not give its unit.
        /// </summary>
        [ProtoMember(2)]
        public int in_time { get; set; }
        [ProtoMember(3)]
        public int status { get; set; }
    }

    [ProtoContract]
    public class TopstonePosInfo : Extensible
    {
    }

    [ProtoContract]
    public class TownPlayerItem : Extensible
    {
        [ProtoMember(1)]
        public long user_id { get; set; }
        [ProtoMember(2)]
        public string nickname { get; set; }
        [ProtoMember(3)]
        public int buddy_up { get; set; }
        [ProtoMember(4)]
        public int fashion_id { get; set; }
        /// <summary>
        /// x and y are ints, matching C2TMovingRequest, so a move request and a listed position use
        /// the same coordinate types.
        /// </summary>
        [ProtoMember(5)]
        public int x { get; set; }
        [ProtoMember(6)]
        public int y { get; set; }
    }

    [ProtoContract]
    public class UpgradeExpertInfo : Extensible
    {
        [ProtoMember(1)]
        public int accessory_intensify_expert { get; set; }
        [ProtoMember(2)]
        public int accessory_refine_expert { get; set; }
        /// <summary>
        /// Each expert value is an independent int, 0 when absent.
        /// </summary>
        [ProtoMember(3)]
        public int equip_expert { get; set; }
        [ProtoMember(4)]
        public int equip_star_expert { get; set; }
        [ProtoMember(5)]
        public int equip_stone_expert { get; set; }
        [ProtoMember(6)]
        public int fightsoul_expert { get; set; }
    }

    [ProtoContract]
    public class WingInfo : Extensible
    {
        /// <summary>
        /// buddy_id and id are both longs; buddy_id names the buddy the wing is attached to, going
        /// by its name.
        /// </summary>
        [ProtoMember(1)]
        public long buddy_id { get; set; }
        [ProtoMember(2)]
        public int count { get; set; }
        [ProtoMember(3)]
        public int energy { get; set; }
        [ProtoMember(4)]
        public int hide { get; set; }
        [ProtoMember(5)]
        public long id { get; set; }
        [ProtoMember(6)]
        public int improve_level { get; set; }
        [ProtoMember(7)]
        public int star_level { get; set; }
        [ProtoMember(8)]
        public int template_id { get; set; }
    }

    /// <summary>
    /// Declares no members; any data sent for it is kept only in the Extensible store.
    /// </summary>
    [ProtoContract]
    public class sweepingOneLineRewardInfo : Extensible
    {
    }
}
