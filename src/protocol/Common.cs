// Protocol (protobuf-net contracts): data types shared by several services.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class AccessoryInfo : Extensible
    {
        [ProtoMember(1)]
        public long accessory_guid { get; set; }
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
        [ProtoMember(7)]
        public int refine_lock { get; set; }
        [ProtoMember(8)]
        public int status { get; set; }
        [ProtoMember(9)]
        public int template_id { get; set; }

        [ProtoContract]
        public class AttrData : Extensible
        {
            [ProtoMember(1)]
            public int attr_id { get; set; }
            [ProtoMember(2)]
            public int index { get; set; }
            [ProtoMember(3)]
            public int max_quality { get; set; }
            [ProtoMember(4)]
            public double max_value { get; set; }
            [ProtoMember(5)]
            public int quality { get; set; }
            [ProtoMember(6)]
            public double value { get; set; }
        }
    }

    [ProtoContract]
    public class ApplyInfo : Extensible
    {
        [ProtoMember(1)]
        public long apply_timestamp { get; set; }
        [ProtoMember(2)]
        public long guild_id { get; set; }
    }

    [ProtoContract]
    public class ArtifactFowardInfo : Extensible
    {
        [ProtoMember(1)]
        public List<ArtifactInfo> artifacts { get; set; } = new List<ArtifactInfo>();
        [ProtoMember(2)]
        public long player_id { get; set; }
    }

    [ProtoContract]
    public class ArtifactInfo : Extensible
    {
        [ProtoMember(1)]
        public int id { get; set; }
    }

    [ProtoContract]
    public class AssistanceInfo : Extensible
    {
        [ProtoMember(1)]
        public long id { get; set; }
        [ProtoMember(2)]
        public int pos { get; set; }
    }

    [ProtoContract]
    public class AsyncInfo : Extensible
    {
        [ProtoMember(1)]
        public int rank { get; set; }
    }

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

    [ProtoContract]
    public class BindInviteRewardInfo : Extensible
    {
        [ProtoMember(1)]
        public int achievement_id { get; set; }
        [ProtoMember(2)]
        public int can_draw_count { get; set; }
        [ProtoMember(3)]
        public int draw_count { get; set; }
    }

    [ProtoContract]
    public class BlackInfo : Extensible
    {
    }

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
        [ProtoMember(5)]
        public List<int> visited_challenges { get; set; } = new List<int>();
    }

    [ProtoContract]
    public class C2SClientActionLogRequest : Extensible
    {
        [ProtoMember(1)]
        public string content { get; set; }
    }

    [ProtoContract]
    public class C2SClientActionLogResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SDailyTaskHubResponse : Extensible
    {

        [ProtoContract]
        public class DailyThew : Extensible
        {
            [ProtoMember(1)]
            public List<Item> item_list { get; set; } = new List<Item>();

            [ProtoContract]
            public class Item : Extensible
            {
                [ProtoMember(1)]
                public int end_time { get; set; }
                [ProtoMember(2)]
                public int start_time { get; set; }
                [ProtoMember(3)]
                public int status { get; set; }
            }
        }

        [ProtoContract]
        public class PeriodMission : Extensible
        {
            [ProtoMember(1)]
            public MissionActivationInfo activationInfo { get; set; }
            [ProtoMember(2)]
            public List<MissionInfo> missions { get; set; } = new List<MissionInfo>();
        }

        [ProtoContract]
        public class AchievementMission : Extensible
        {
            [ProtoMember(1)]
            public List<MissionInfo> missions { get; set; } = new List<MissionInfo>();
        }

        [ProtoContract]
        public class GuildMission : Extensible
        {
            [ProtoMember(1)]
            public List<int> done_mission_ids { get; set; } = new List<int>();
            [ProtoMember(2)]
            public int guild_coin { get; set; }
            [ProtoMember(3)]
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
        [ProtoMember(1)]
        public int account_total_pay { get; set; }
        [ProtoMember(2)]
        public bool is_child { get; set; }
        [ProtoMember(3)]
        public long today_left_sec { get; set; }
    }

    [ProtoContract]
    public class C2SNotifyInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public bool is_service_activity_open { get; set; }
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
        [ProtoMember(2)]
        public string ip_list { get; set; }
        [ProtoMember(3)]
        public string public_key { get; set; }
    }

    [ProtoContract]
    public class C2TEnterLineRequest : Extensible
    {
        [ProtoMember(1)]
        public long user_id { get; set; }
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
    public class ContestInfo : Extensible
    {
        [ProtoMember(1)]
        public int battle_times { get; set; }
        [ProtoMember(2)]
        public int buy_times { get; set; }
        [ProtoMember(3)]
        public List<ContestItem> contest_list { get; set; } = new List<ContestItem>();
        [ProtoMember(4)]
        public long last_enter_time { get; set; }
        [ProtoMember(5)]
        public int max_battle_times { get; set; }
    }

    [ProtoContract]
    public class DaysInfo : Extensible
    {
        [ProtoMember(1)]
        public int rewards_times { get; set; }
        [ProtoMember(2)]
        public long server_timer_stamp { get; set; }
        [ProtoMember(3)]
        public bool today_reward { get; set; }
    }

    [ProtoContract]
    public class DesignationInfo : Extensible
    {
    }

    [ProtoContract]
    public class DoorState : Extensible
    {
        [ProtoMember(1)]
        public int doorid { get; set; }
        [ProtoMember(2)]
        public int doorstate { get; set; }
    }

    [ProtoContract]
    public class EliteTeamInfo : Extensible
    {
        [ProtoMember(1)]
        public List<CopyLevelItem> copy_list { get; set; } = new List<CopyLevelItem>();
        [ProtoMember(2)]
        public int group_id { get; set; }
        [ProtoMember(3)]
        public List<GroupReward> rewardchest { get; set; } = new List<GroupReward>();
    }

    [ProtoContract]
    public class EntityListInfo : Extensible
    {
        [ProtoMember(1)]
        public List<EntityItem> entity_list { get; set; } = new List<EntityItem>();
    }

    [ProtoContract]
    public class EquipInfo : Extensible
    {
        [ProtoMember(1)]
        public long guid { get; set; }
    }

    [ProtoContract]
    public class Error : Extensible
    {
        [ProtoMember(1)]
        public int code { get; set; }
        [ProtoMember(2)]
        public string info { get; set; }
    }

    [ProtoContract]
    public enum ErrorCode
    {
        Success = 0,
        eEngineBusy,
        eLevelNotOpened,
        eNotEnoughGuildMemberInviteeNotOnline,
        SubSystemNotOpened,
    }

    [ProtoContract]
    public class EventInfo : Extensible
    {
        [ProtoMember(1)]
        public List<EventParam> @params { get; set; } = new List<EventParam>();
        [ProtoMember(2)]
        public long timestamp { get; set; }
        [ProtoMember(3)]
        public int type { get; set; }
    }

    [ProtoContract]
    public class ExerciseSkillInfo : Extensible
    {
        [ProtoMember(1)]
        public int id { get; set; }
        [ProtoMember(2)]
        public int level { get; set; }
        [ProtoMember(3)]
        public int training_level { get; set; }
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
    public class FashionInfo : Extensible
    {
        [ProtoMember(1)]
        public int count { get; set; }
        [ProtoMember(2)]
        public long end_timestamp { get; set; }
        [ProtoMember(3)]
        public bool is_forever { get; set; }
        [ProtoMember(4)]
        public long item_guid { get; set; }
        [ProtoMember(5)]
        public int template_id { get; set; }
    }

    [ProtoContract]
    public class FightSoulScheme : Extensible
    {
        [ProtoMember(1)]
        public List<FightSoulHole> scheme_holes_info { get; set; } = new List<FightSoulHole>();
    }

    [ProtoContract]
    public class ForgeSlotInfo : Extensible
    {
        [ProtoMember(1)]
        public int pos { get; set; }
    }

    [ProtoContract]
    public class FreeFight1V1Info : Extensible
    {
        [ProtoMember(1)]
        public string open_time { get; set; }
    }

    [ProtoContract]
    public class FreeFight2V2Info : Extensible
    {
        [ProtoMember(1)]
        public string open_time { get; set; }
    }

    [ProtoContract]
    public class GiftPackInfo : Extensible
    {
        [ProtoMember(1)]
        public int buytimes { get; set; }
        [ProtoMember(2)]
        public int direct_buy_id { get; set; }
        [ProtoMember(3)]
        public long endtime { get; set; }
        [ProtoMember(4)]
        public int giftid { get; set; }
        [ProtoMember(5)]
        public string name { get; set; }
        [ProtoMember(6)]
        public int refresh { get; set; }
        [ProtoMember(7)]
        public int reward { get; set; }
        [ProtoMember(8)]
        public int sortid { get; set; }
        [ProtoMember(9)]
        public int type { get; set; }
        [ProtoMember(10)]
        public int usetimes { get; set; }
    }

    [ProtoContract]
    public class GiftSpecInfo : Extensible
    {
        [ProtoMember(1)]
        public int direct_buy_id { get; set; }
        [ProtoMember(2)]
        public int endtime { get; set; }
        [ProtoMember(3)]
        public int giftid { get; set; }
        [ProtoMember(4)]
        public string name { get; set; }
        [ProtoMember(5)]
        public int refresh { get; set; }
        [ProtoMember(6)]
        public int reward { get; set; }
        [ProtoMember(7)]
        public int sortid { get; set; }
        [ProtoMember(8)]
        public int type { get; set; }
        [ProtoMember(9)]
        public int usetimes { get; set; }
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
    public class KofInfo : Extensible
    {
        [ProtoMember(1)]
        public int today_kof_lose_times { get; set; }
        [ProtoMember(2)]
        public int today_kof_score { get; set; }
        [ProtoMember(3)]
        public int today_kof_win_times { get; set; }
    }

    [ProtoContract]
    public class LevelGiftInfo : Extensible
    {
        [ProtoMember(1)]
        public int gift_id { get; set; }
        [ProtoMember(2)]
        public bool has_buy_1 { get; set; }
        [ProtoMember(3)]
        public bool has_buy_2 { get; set; }
        [ProtoMember(4)]
        public bool has_draw { get; set; }
    }

    [ProtoContract]
    public class LevelTeamInfo : Extensible
    {
        [ProtoMember(1)]
        public List<LevelTeamCopy> copy_list { get; set; } = new List<LevelTeamCopy>();
    }

    [ProtoContract]
    public class MemberInfo : Extensible
    {
        [ProtoMember(1)]
        public int breakthrough { get; set; }
        [ProtoMember(2)]
        public int check_can_battle { get; set; }
        [ProtoMember(3)]
        public int cur_entity { get; set; }
        [ProtoMember(4)]
        public int cur_entity_rouse { get; set; }
        [ProtoMember(5)]
        public long damage { get; set; }
        [ProtoMember(6)]
        public int day_contribute { get; set; }
        [ProtoMember(7)]
        public int day_contribute_exp { get; set; }
        [ProtoMember(8)]
        public int fight_pvp { get; set; }
        [ProtoMember(9)]
        public int fight_score { get; set; }
        [ProtoMember(10)]
        public int guild_battle_inspire_times { get; set; }
        [ProtoMember(11)]
        public int guild_battle_pk_times { get; set; }
        [ProtoMember(12)]
        public int guild_battle_score { get; set; }
        [ProtoMember(13)]
        public int head_icon { get; set; }
        [ProtoMember(14)]
        public long last_logout_time { get; set; }
        [ProtoMember(15)]
        public int level { get; set; }
        [ProtoMember(16)]
        public string nick_name { get; set; }
        [ProtoMember(17)]
        public int online { get; set; }
        [ProtoMember(18)]
        public long player_id { get; set; }
        [ProtoMember(19)]
        public MasterShowInfo show_info { get; set; }
        [ProtoMember(20)]
        public int star { get; set; }
        [ProtoMember(21)]
        public int status { get; set; }
        [ProtoMember(22)]
        public int title { get; set; }
        [ProtoMember(23)]
        public int total_contribute_exp { get; set; }
        [ProtoMember(24)]
        public int week_contribute_exp { get; set; }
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
        [ProtoMember(4)]
        public List<MysticCanyonItem> mystic_list { get; set; } = new List<MysticCanyonItem>();
    }

    [ProtoContract]
    public class MythicInfo : Extensible
    {
        [ProtoMember(1)]
        public int buy_times { get; set; }
        [ProtoMember(2)]
        public List<int> copy_list { get; set; } = new List<int>();
        [ProtoMember(3)]
        public int cur_copy { get; set; }
        [ProtoMember(4)]
        public int last_week_level_record { get; set; }
        [ProtoMember(5)]
        public int score_times { get; set; }
        [ProtoMember(6)]
        public bool week_draw_reward { get; set; }
        [ProtoMember(7)]
        public int week_level_record { get; set; }
        [ProtoMember(8)]
        public int week_pass_level { get; set; }
    }

    [ProtoContract]
    public class NightmareTeamInfo : Extensible
    {
        [ProtoMember(1)]
        public List<CopyLevelItem> copy_list { get; set; } = new List<CopyLevelItem>();
        [ProtoMember(2)]
        public int group_id { get; set; }
        [ProtoMember(3)]
        public List<GroupReward> rewardchest { get; set; } = new List<GroupReward>();
    }

    [ProtoContract]
    public class OpenServerFundInfo : Extensible
    {
    }

    [ProtoContract]
    public class OtherPlayerHonorInfo : Extensible
    {
    }

    [ProtoContract]
    public class PingInfo : Extensible
    {
        [ProtoMember(1)]
        public int client_net_type { get; set; }
        [ProtoMember(2)]
        public int ping { get; set; }
        [ProtoMember(3)]
        public long user_id { get; set; }
    }

    [ProtoContract]
    public class PlayerData : Extensible
    {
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
        [ProtoMember(6)]
        public MatrixInfo matrix { get; set; }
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
        [ProtoMember(13)]
        public string title { get; set; }
    }

    [ProtoContract]
    public class PlayerProfile : Extensible
    {
        [ProtoMember(1)]
        public List<ProfileItem> profile_items { get; set; } = new List<ProfileItem>();
        [ProtoMember(2)]
        public long user_id { get; set; }
    }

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
        [ProtoMember(9)]
        public int guid { get; set; }
        [ProtoMember(10)]
        public int is_robot { get; set; }
        [ProtoMember(11)]
        public int level { get; set; }
        [ProtoMember(12)]
        public MasterShowInfo master_show_info { get; set; }
        [ProtoMember(13)]
        public string name { get; set; }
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
        [ProtoMember(21)]
        public int seat_id { get; set; }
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
        [ProtoMember(3)]
        public int seat_id { get; set; }
    }

    [ProtoContract]
    public class ProductInfo : Extensible
    {
        [ProtoMember(1)]
        public string _currencyCode { get; set; }
        [ProtoMember(2)]
        public string _currencySymbol { get; set; }
        [ProtoMember(3)]
        public string _localizedDescription { get; set; }
        [ProtoMember(4)]
        public string _localizedTitle { get; set; }
        [ProtoMember(5)]
        public string _price { get; set; }
        [ProtoMember(6)]
        public string _productIdentifier { get; set; }
    }

    [ProtoContract]
    public class QuestionInfo : Extensible
    {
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
        [ProtoMember(2)]
        public int create_timestamp { get; set; }
        [ProtoMember(3)]
        public int matchmaking_id { get; set; }
        [ProtoMember(4)]
        public int mythic_level { get; set; }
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
    public class ResourceKeepInfo : Extensible
    {
        [ProtoMember(1)]
        public int cur_id { get; set; }
        [ProtoMember(2)]
        public int exp_diamond_get { get; set; }
        [ProtoMember(3)]
        public int exp_free_get { get; set; }
        [ProtoMember(4)]
        public int gold_diamond_get { get; set; }
        [ProtoMember(5)]
        public int gold_free_get { get; set; }
        [ProtoMember(6)]
        public int offline_days { get; set; }
    }

    [ProtoContract]
    public class RuneDetailInfo : Extensible
    {
        [ProtoMember(1)]
        public int rune_id { get; set; }
        [ProtoMember(2)]
        public int rune_pos { get; set; }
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
        [ProtoMember(3)]
        public uint verify_code { get; set; }
    }

    [ProtoContract]
    public class S2CEnterLineSuccessNtf : Extensible
    {
    }

    [ProtoContract]
    public class ScoreComposeInfo : Extensible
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
        [ProtoMember(2)]
        public List<SkillItem> skill_items { get; set; } = new List<SkillItem>();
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
        [ProtoMember(4)]
        public float fSlidPower { get; set; }
        [ProtoMember(5)]
        public byte[] param { get; set; }
        [ProtoMember(6)]
        public string pos { get; set; }
        [ProtoMember(7)]
        public int state_id { get; set; }
        [ProtoMember(8)]
        public string vel { get; set; }
    }

    [ProtoContract]
    public class TeamInfo : Extensible
    {
        [ProtoMember(1)]
        public List<TeamMemberInfo> members { get; set; } = new List<TeamMemberInfo>();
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
    public class TimeInfo : Extensible
    {
        [ProtoMember(1)]
        public int online_time { get; set; }
        [ProtoMember(2)]
        public long online_timestamp { get; set; }
        [ProtoMember(3)]
        public long passtime_nextday { get; set; }
        [ProtoMember(4)]
        public List<int> rewards { get; set; } = new List<int>();
    }

    [ProtoContract]
    public class TimeRewardInfo : Extensible
    {
        [ProtoMember(1)]
        public int id { get; set; }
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
        [ProtoMember(5)]
        public List<TreasureItem> treasure_list { get; set; } = new List<TreasureItem>();
    }

    [ProtoContract]
    public class UpgradeExpertInfo : Extensible
    {
        [ProtoMember(1)]
        public int accessory_intensify_expert { get; set; }
        [ProtoMember(2)]
        public int accessory_refine_expert { get; set; }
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
    public class WatcherInfo : Extensible
    {
        [ProtoMember(1)]
        public long user_id { get; set; }
    }

    [ProtoContract]
    public class WingInfo : Extensible
    {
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

    [ProtoContract]
    public class sweepingOneLineRewardInfo : Extensible
    {
    }

    [ProtoContract]
    public class AbyssInfo : Extensible
    {
        [ProtoMember(1)]
        public List<AbyssItem> Abyss_list { get; set; } = new List<AbyssItem>();
        [ProtoMember(2)]
        public int battle_times { get; set; }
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
    public class PlayerBattleAddrInfo : Extensible
    {
        [ProtoMember(1)]
        public long battle_room_id { get; set; }
        [ProtoMember(2)]
        public int frame_rate { get; set; }
        [ProtoMember(3)]
        public string ip { get; set; }
        [ProtoMember(4)]
        public string key { get; set; }
        [ProtoMember(5)]
        public int matchmaking_id { get; set; }
        [ProtoMember(6)]
        public int port { get; set; }
        [ProtoMember(7)]
        public int server_id { get; set; }
        [ProtoMember(8)]
        public int sync_area { get; set; }
        [ProtoMember(9)]
        public string sync_ip { get; set; }
        [ProtoMember(10)]
        public int sync_port { get; set; }
    }

    [ProtoContract]
    public class BattleScoreInfo : Extensible
    {
        [ProtoMember(1)]
        public int copyid { get; set; }
        [ProtoMember(2)]
        public int grade { get; set; }
        [ProtoMember(3)]
        public int prize_show_item { get; set; }
        [ProtoMember(4)]
        public int prize_show_profile { get; set; }
        [ProtoMember(5)]
        public int score { get; set; }
        [ProtoMember(6)]
        public int scroe_boss { get; set; }
        [ProtoMember(7)]
        public int scroe_effect { get; set; }
        [ProtoMember(8)]
        public int scroe_hp { get; set; }
        [ProtoMember(9)]
        public long scroe_time { get; set; }
        [ProtoMember(10)]
        public int star { get; set; }
        [ProtoMember(11)]
        public long time { get; set; }
        [ProtoMember(12)]
        public int time_best { get; set; }
    }

    [ProtoContract]
    public class OneActOpenTimeItem : Extensible
    {
        [ProtoMember(1)]
        public int actId { get; set; }
        [ProtoMember(2)]
        public string openTime { get; set; }
    }

    [ProtoContract]
    public class PlayerLevelChange : Extensible
    {
        [ProtoMember(1)]
        public PlayerProfile profile { get; set; }
    }

    [ProtoContract]
    public class LobbyRoomUnitInfoList : Extensible
    {
        [ProtoMember(1)]
        public List<LobbyRoomUnitInfo> info { get; set; } = new List<LobbyRoomUnitInfo>();
    }

    [ProtoContract]
    public class MasterEquipsInfo : Extensible
    {
        [ProtoMember(1)]
        public MasterEquipInfo equip_list { get; set; }
        [ProtoMember(2)]
        public int intensify_master_level { get; set; }
    }

    [ProtoContract]
    public class MasterHalidomsInfo : Extensible
    {
        [ProtoMember(1)]
        public List<MasterHalidomInfo> halidom_list { get; set; } = new List<MasterHalidomInfo>();
    }

    [ProtoContract]
    public class MythicWordsInfo : Extensible
    {
        [ProtoMember(1)]
        public List<MythicWordItem> mythic_word_infos { get; set; } = new List<MythicWordItem>();
    }

    [ProtoContract]
    public class ChatPlayerInfo : Extensible
    {
        [ProtoMember(1)]
        public MasterShowInfo master_show_info { get; set; }
        [ProtoMember(2)]
        public string nickName { get; set; }
        [ProtoMember(3)]
        public long user_id { get; set; }
    }

    [ProtoContract]
    public class ItemsChangeNtf : Extensible
    {
        [ProtoMember(1)]
        public List<ItemChange> items_change { get; set; } = new List<ItemChange>();
    }

    [ProtoContract]
    public class BattlePassTask : Extensible
    {
        [ProtoMember(1)]
        public MissionInfo mission { get; set; }
    }

    [ProtoContract]
    public class VipPayInfo : Extensible
    {
        [ProtoMember(1)]
        public int direct_buy_id { get; set; }
        [ProtoMember(2)]
        public int pay_id { get; set; }
        [ProtoMember(3)]
        public int pay_times { get; set; }
    }
}
