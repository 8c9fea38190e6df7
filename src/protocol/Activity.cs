// Protocol (protobuf-net contracts): messages of the Activity service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// Holds only a task list at tag 1 and no activity id. NewAdvanceRoutineActivityInfo puts an id
    /// at tag 1 and its tasks at tag 2, so neither layout can be read as the other.
    /// </summary>
    [ProtoContract]
    public class AdvanceRoutineActivityInfo : Extensible
    {
        [ProtoMember(1)]
        public List<AdvanceRoutineActivityTaskInfo> tasks { get; set; } = new List<AdvanceRoutineActivityTaskInfo>();
    }

    /// <summary>
    /// Element type of NewAdvanceRoutineActivitySubTab.tasks. task_condition stays null when the
    /// sender omits it, and the two ints read as 0.
    /// </summary>
    [ProtoContract]
    public class AdvanceRoutineActivityTaskConfig : Extensible
    {
        [ProtoMember(1)]
        public string task_condition { get; set; }
        [ProtoMember(2)]
        public int task_id { get; set; }
        [ProtoMember(3)]
        public int task_type { get; set; }
    }

    [ProtoContract]
    public class AdvanceRoutineActivityTaskInfo : Extensible
    {
        /// <summary>
        /// An absent finish_count reads as 0, which a reader cannot tell apart from an explicit 0.
        /// </summary>
        [ProtoMember(1)]
        public int finish_count { get; set; }
        [ProtoMember(2)]
        public int task_id { get; set; }
    }

    [ProtoContract]
    public class C2SActivityCommunityFollowConfigResponse : Extensible
    {
        /// <summary>
        /// Starts as an empty list, so a reply with no entries gives an empty list, never null.
        /// </summary>
        [ProtoMember(1)]
        public List<CommunityFollowConfig> config_list { get; set; } = new List<CommunityFollowConfig>();
    }

    [ProtoContract]
    public class C2SActivityCommunityFollowInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public List<ActivityCommunityItem> item_list { get; set; } = new List<ActivityCommunityItem>();
    }

    [ProtoContract]
    public class C2SActivityLevelGiftInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SActivityLevelGiftInfoResponse : Extensible
    {
        /// <summary>
        /// Elements are LevelGiftInfo, appended in the order received.
        /// </summary>
        [ProtoMember(1)]
        public List<LevelGiftInfo> gift_list { get; set; } = new List<LevelGiftInfo>();
    }

    /// <summary>
    /// Four separate lists at tags 1 to 4, any of which may be empty. Nothing in the contract ties
    /// their lengths together or pairs their elements by position.
    /// </summary>
    [ProtoContract]
    public class C2SActivityLimitingTableDataResponse : Extensible
    {
        [ProtoMember(1)]
        public List<LimitingTableActivityInfo> activity { get; set; } = new List<LimitingTableActivityInfo>();
        [ProtoMember(2)]
        public List<LimitingTableRewardPreview> preview { get; set; } = new List<LimitingTableRewardPreview>();
        [ProtoMember(3)]
        public List<LimitingTableDataRankReward> rank_reward { get; set; } = new List<LimitingTableDataRankReward>();
        [ProtoMember(4)]
        public List<LimitingTableScoreReward> score_reward { get; set; } = new List<LimitingTableScoreReward>();
    }

    [ProtoContract]
    public class C2SActivityLimitingTableInfoResponse : Extensible
    {
        /// <summary>
        /// An int rather than a bool, so any value can arrive, and an absent one reads as 0.
        /// </summary>
        [ProtoMember(1)]
        public int if_rule_viewed { get; set; }
        /// <summary>
        /// A single message, null when the sender leaves out tag 2, so check it before reading
        /// LimitingTableInfo fields.
        /// </summary>
        [ProtoMember(2)]
        public LimitingTableInfo info { get; set; }
    }

    /// <summary>
    /// Shares tag 1, if_rule_viewed, with C2SActivityLimitingTableInfoResponse, but tag 2 here is a
    /// repeated TurnTableInfo rather than a single message. The two layouts differ from tag 2 on.
    /// </summary>
    [ProtoContract]
    public class C2SActivityTurnTableInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public int if_rule_viewed { get; set; }
        [ProtoMember(2)]
        public List<TurnTableInfo> info { get; set; } = new List<TurnTableInfo>();
    }

    /// <summary>
    /// Declares no members, so whatever body is sent for it decodes to an object with nothing
    /// readable.
    /// </summary>
    [ProtoContract]
    public class C2SActivitysPreNoticeResponse : Extensible
    {
    }

    /// <summary>
    /// Its property has the same name and tag as the one in
    /// C2SNewAdvanceRoutineActivityInfoResponse, but its elements are AdvanceRoutineActivityInfo,
    /// not NewAdvanceRoutineActivityInfo.
    /// </summary>
    [ProtoContract]
    public class C2SAdvanceRoutineActivityInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public List<AdvanceRoutineActivityInfo> advance_routine_activity_infos { get; set; } = new List<AdvanceRoutineActivityInfo>();
    }

    [ProtoContract]
    public class C2SDailyThewActivityInfoRequest : Extensible
    {
    }

    /// <summary>
    /// Request and response both declare no members, so the request serializes to zero bytes and
    /// nothing in the reply can be read through this class.
    /// </summary>
    [ProtoContract]
    public class C2SDailyThewActivityInfoResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SDirectBuyTableInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SDirectBuyTableInfoResponse : Extensible
    {
        /// <summary>
        /// Each DirectBuyTableItem carries its own reward_list, which starts empty as well.
        /// </summary>
        [ProtoMember(1)]
        public List<DirectBuyTableItem> items { get; set; } = new List<DirectBuyTableItem>();
    }

    [ProtoContract]
    public class C2SFestivalActivityInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SFestivalActivityInfoResponse : Extensible
    {
        /// <summary>
        /// Configs and per-activity infos arrive as two independent lists. Nothing in the contract
        /// pairs their elements by position.
        /// </summary>
        [ProtoMember(1)]
        public List<FestivalActivityConfig> config { get; set; } = new List<FestivalActivityConfig>();
        [ProtoMember(2)]
        public List<FestivalActivityInfo> festival_activity_infos { get; set; } = new List<FestivalActivityInfo>();
    }

    [ProtoContract]
    public class C2SGiftPackInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SGiftPackInfoResponse : Extensible
    {
        /// <summary>
        /// Elements are GiftPackInfo. The gift-spec response at 739 uses the similar but
        /// differently numbered GiftSpecInfo.
        /// </summary>
        [ProtoMember(1)]
        public List<GiftPackInfo> gift_list { get; set; } = new List<GiftPackInfo>();
    }

    [ProtoContract]
    public class C2SGiftSpecInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SGiftSpecInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public List<GiftSpecInfo> gift_list { get; set; } = new List<GiftSpecInfo>();
    }

    /// <summary>
    /// Declares no members, so nothing in its body can be read through this class.
    /// </summary>
    [ProtoContract]
    public class C2SLimitShareActivityInfoResponse : Extensible
    {
    }

    /// <summary>
    /// Here sub_tab_id sits at tag 2, while the response has it at tag 1, so request and response
    /// bodies cannot be read as each other.
    /// </summary>
    [ProtoContract]
    public class C2SLimitShareActivityShareRequest : Extensible
    {
        [ProtoMember(1)]
        public int activity_id { get; set; }
        [ProtoMember(2)]
        public int sub_tab_id { get; set; }
    }

    [ProtoContract]
    public class C2SLimitShareActivityShareResponse : Extensible
    {
        [ProtoMember(1)]
        public int sub_tab_id { get; set; }
    }

    [ProtoContract]
    public class C2SMonthCardInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SMonthCardInfoResponse : Extensible
    {
        /// <summary>
        /// Elements are MonthCardInfo, in the order received.
        /// </summary>
        [ProtoMember(1)]
        public List<MonthCardInfo> card_list { get; set; } = new List<MonthCardInfo>();
    }

    [ProtoContract]
    public class C2SNewAdvanceRoutineActivityInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SNewAdvanceRoutineActivityInfoResponse : Extensible
    {
        /// <summary>
        /// Holds NewAdvanceRoutineActivityInfo entries at tag 1 and NewAdvanceRoutineActivityConfig
        /// entries at tag 2, each as its own list.
        /// </summary>
        [ProtoMember(1)]
        public List<NewAdvanceRoutineActivityInfo> advance_routine_activity_infos { get; set; } = new List<NewAdvanceRoutineActivityInfo>();
        [ProtoMember(2)]
        public List<NewAdvanceRoutineActivityConfig> config { get; set; } = new List<NewAdvanceRoutineActivityConfig>();
    }

    /// <summary>
    /// Declares no members, so nothing in its body can be read through this class.
    /// </summary>
    [ProtoContract]
    public class C2SOpenServerActivityInfoResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SOpenServerFundInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SOpenServerFundInfoResponse : Extensible
    {
        /// <summary>
        /// Null when absent. Even when present, OpenServerFundInfo declares no members, so whether
        /// it is null is all a reader can learn.
        /// </summary>
        [ProtoMember(1)]
        public OpenServerFundInfo info { get; set; }
    }

    [ProtoContract]
    public class C2SPlayPeriodActivityInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SPlayPeriodActivityInfoResponse : Extensible
    {
        /// <summary>
        /// Elements are PlayPeriodActivityInfo, each holding its own play_list.
        /// </summary>
        [ProtoMember(1)]
        public List<PlayPeriodActivityInfo> play_period_activity_infos { get; set; } = new List<PlayPeriodActivityInfo>();
    }

    [ProtoContract]
    public class C2SProductionActivityInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SProductionActivityInfoResponse : Extensible
    {
        /// <summary>
        /// ProductionActivityConfig declares no members, so only the number of elements is
        /// readable.
        /// </summary>
        [ProtoMember(1)]
        public List<ProductionActivityConfig> config { get; set; } = new List<ProductionActivityConfig>();
    }

    [ProtoContract]
    public class C2SResourceKeepInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SResourceKeepInfoResponse : Extensible
    {
        /// <summary>
        /// A single message, null when the sender omits it. When present, its six ints read as 0
        /// where absent.
        /// </summary>
        [ProtoMember(1)]
        public ResourceKeepInfo info { get; set; }
    }

    [ProtoContract]
    public class C2SSharePromotionActivityInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SSharePromotionActivityInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public List<SharePromotionActivityConfig> config { get; set; } = new List<SharePromotionActivityConfig>();
        /// <summary>
        /// Tag 2 here, while C2SSharePromotionActivityResponse carries the same list type at tag 1.
        /// </summary>
        [ProtoMember(2)]
        public List<SharePromotionActivityInfo> share_activity_infos { get; set; } = new List<SharePromotionActivityInfo>();
    }

    [ProtoContract]
    public class C2SSharePromotionActivityRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SSharePromotionActivityResponse : Extensible
    {
        /// <summary>
        /// Same element type as the info response at 851, but at tag 1 instead of 2.
        /// </summary>
        [ProtoMember(1)]
        public List<SharePromotionActivityInfo> share_activity_infos { get; set; } = new List<SharePromotionActivityInfo>();
    }

    [ProtoContract]
    public class C2SSharePromotionActivityRewardRequest : Extensible
    {
        /// <summary>
        /// Both ints read as 0 when not set, and an unset field is simply left out of the
        /// serialized body.
        /// </summary>
        [ProtoMember(1)]
        public int share_activity_id { get; set; }
        [ProtoMember(2)]
        public int task_id { get; set; }
    }

    [ProtoContract]
    public class C2SSharePromotionActivityRewardResponse : Extensible
    {
        /// <summary>
        /// The list starts empty. profile is a single message and is null when absent.
        /// </summary>
        [ProtoMember(1)]
        public List<PrizeShowItem> prize_show_item { get; set; } = new List<PrizeShowItem>();
        [ProtoMember(2)]
        public PlayerProfile profile { get; set; }
    }

    [ProtoContract]
    public class C2SSlotMachineActivityInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SSlotMachineActivityInfoResponse : Extensible
    {
        /// <summary>
        /// Two lists plus an int at tag 3. The list at tag 1 holds SlotMachineActivityInfo, and
        /// config holds SlotMachineActivityConfig.
        /// </summary>
        [ProtoMember(1)]
        public List<SlotMachineActivityInfo> activity_infos { get; set; } = new List<SlotMachineActivityInfo>();
        [ProtoMember(2)]
        public List<SlotMachineActivityConfig> config { get; set; } = new List<SlotMachineActivityConfig>();
        [ProtoMember(3)]
        public int if_rule_viewed { get; set; }
    }

    [ProtoContract]
    public class C2SSlotMachineRankResponse : Extensible
    {
        [ProtoMember(1)]
        public List<SlotMachineRankItem> rank_list { get; set; } = new List<SlotMachineRankItem>();
        /// <summary>
        /// A plain int, so an absent value reads as 0, just like an explicit 0.
        /// </summary>
        [ProtoMember(2)]
        public int rank_me { get; set; }
    }

    [ProtoContract]
    public class C2SVIPWealInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SVIPWealInfoResponse : Extensible
    {
        /// <summary>
        /// The only field, a VIPWealInfo. It is null when the sender omits tag 1.
        /// </summary>
        [ProtoMember(1)]
        public VIPWealInfo response { get; set; }
    }

    /// <summary>
    /// Declares no members, so nothing in its body can be read through this class.
    /// </summary>
    [ProtoContract]
    public class C2SWelcomePlayerActivityInfoResponse : Extensible
    {
    }

    /// <summary>
    /// Tags 1 to 9 follow the alphabetical order of the properties. id and act_id are separate
    /// ints, and reward, icon and url are plain strings whose format this contract does not check.
    /// </summary>
    [ProtoContract]
    public class CommunityFollowConfig : Extensible
    {
        [ProtoMember(1)]
        public int act_id { get; set; }
        [ProtoMember(2)]
        public string app_name { get; set; }
        [ProtoMember(3)]
        public string desc { get; set; }
        [ProtoMember(4)]
        public string icon { get; set; }
        [ProtoMember(5)]
        public int id { get; set; }
        [ProtoMember(6)]
        public string reward { get; set; }
        [ProtoMember(7)]
        public int sort_id { get; set; }
        [ProtoMember(8)]
        public string tab_name { get; set; }
        [ProtoMember(9)]
        public string url { get; set; }
    }

    [ProtoContract]
    public class DirectBuyTableItem : Extensible
    {
        [ProtoMember(1)]
        public int direct_buy_id { get; set; }
        [ProtoMember(2)]
        public int pay_id { get; set; }
        /// <summary>
        /// Each item owns its reward_list, which starts empty.
        /// </summary>
        [ProtoMember(3)]
        public List<RewardItem> reward_list { get; set; } = new List<RewardItem>();
    }

    [ProtoContract]
    public class ExchangeActivityInfo : Extensible
    {
        [ProtoMember(1)]
        public string atlas { get; set; }
        [ProtoMember(2)]
        public string desc { get; set; }
        /// <summary>
        /// start_time and end_time are longs (tags 8 and 3), while pre_show_time at tag 6 is a
        /// string, so the three times need different handling. The contract fixes no unit.
        /// </summary>
        [ProtoMember(3)]
        public long end_time { get; set; }
        [ProtoMember(4)]
        public int id { get; set; }
        [ProtoMember(5)]
        public List<ExchangeActivityInfoItem> items { get; set; } = new List<ExchangeActivityInfoItem>();
        [ProtoMember(6)]
        public string pre_show_time { get; set; }
        [ProtoMember(7)]
        public int sort_id { get; set; }
        [ProtoMember(8)]
        public long start_time { get; set; }
        [ProtoMember(9)]
        public string tab_name { get; set; }
    }

    /// <summary>
    /// Every time here is a string, unlike the long times of ExchangeActivityInfo. Tags 1 to 11
    /// follow alphabetical property order, and renumbering any of them breaks reading.
    /// </summary>
    [ProtoContract]
    public class FestivalActivityConfig : Extensible
    {
        [ProtoMember(1)]
        public string desc { get; set; }
        [ProtoMember(2)]
        public int end_level { get; set; }
        [ProtoMember(3)]
        public string end_time { get; set; }
        [ProtoMember(4)]
        public int id { get; set; }
        [ProtoMember(5)]
        public string pre_show_time { get; set; }
        [ProtoMember(6)]
        public int seq_id { get; set; }
        [ProtoMember(7)]
        public int start_level { get; set; }
        [ProtoMember(8)]
        public string start_time { get; set; }
        [ProtoMember(9)]
        public List<FestivalActivitySubTabConfig> sub_tabs { get; set; } = new List<FestivalActivitySubTabConfig>();
        [ProtoMember(10)]
        public string tab_name { get; set; }
        [ProtoMember(11)]
        public string task_end_time { get; set; }
    }

    [ProtoContract]
    public class FestivalActivityInfo : Extensible
    {
        /// <summary>
        /// Pairs festival_activity_id with a task list. MergeServerActivityInfo has the task list
        /// alone, at tag 1.
        /// </summary>
        [ProtoMember(1)]
        public int festival_activity_id { get; set; }
        [ProtoMember(2)]
        public List<FestivalActivityTaskInfo> tasks { get; set; } = new List<FestivalActivityTaskInfo>();
    }

    /// <summary>
    /// Tags 1 to 4 match MergeServerActivitySubTabConfig and NewAdvanceRoutineActivitySubTab. Only
    /// the element type of tasks at tag 5 differs.
    /// </summary>
    [ProtoContract]
    public class FestivalActivitySubTabConfig : Extensible
    {
        [ProtoMember(1)]
        public string atlas { get; set; }
        [ProtoMember(2)]
        public int sub_tab_id { get; set; }
        [ProtoMember(3)]
        public string sub_tab_name { get; set; }
        [ProtoMember(4)]
        public int sub_tab_type { get; set; }
        [ProtoMember(5)]
        public List<FestivalActivityTaskConfig> tasks { get; set; } = new List<FestivalActivityTaskConfig>();
    }

    [ProtoContract]
    public class FestivalActivityTaskConfig : Extensible
    {
        /// <summary>
        /// Reads as 0 when absent, the same as an explicit 0.
        /// </summary>
        [ProtoMember(1)]
        public int pre_task_id { get; set; }
        [ProtoMember(2)]
        public string task_condition { get; set; }
        [ProtoMember(3)]
        public int task_count { get; set; }
        [ProtoMember(4)]
        public string task_desc { get; set; }
        [ProtoMember(5)]
        public int task_id { get; set; }
        [ProtoMember(6)]
        public string task_reward { get; set; }
        [ProtoMember(7)]
        public string task_title { get; set; }
        [ProtoMember(8)]
        public int task_type { get; set; }
    }

    /// <summary>
    /// Same tags and types as MergeServerActivityTaskInfo and SharePromotionActivityTaskInfo (1
    /// finish_count, 2 progress, 3 task_id), so bytes of one read correctly as the others.
    /// </summary>
    [ProtoContract]
    public class FestivalActivityTaskInfo : Extensible
    {
        [ProtoMember(1)]
        public int finish_count { get; set; }
        [ProtoMember(2)]
        public int progress { get; set; }
        [ProtoMember(3)]
        public int task_id { get; set; }
    }

    [ProtoContract]
    public class GiftPackInfo : Extensible
    {
        /// <summary>
        /// buytimes takes tag 1, which pushes every later field one tag past its place in
        /// GiftSpecInfo, so the two layouts do not match.
        /// </summary>
        [ProtoMember(1)]
        public int buytimes { get; set; }
        [ProtoMember(2)]
        public int direct_buy_id { get; set; }
        /// <summary>
        /// A long here, while GiftSpecInfo.endtime is an int, so code copying between the two must
        /// convert.
        /// </summary>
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
        /// <summary>
        /// An int, while GiftPackInfo.endtime is a long.
        /// </summary>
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

    /// <summary>
    /// Has no desc field, unlike FestivalActivityConfig. Products and score rewards come as two
    /// separate lists, and its times are strings.
    /// </summary>
    [ProtoContract]
    public class GroupBuyingActivityConfig : Extensible
    {
        [ProtoMember(1)]
        public int end_level { get; set; }
        [ProtoMember(2)]
        public string end_time { get; set; }
        [ProtoMember(3)]
        public int id { get; set; }
        [ProtoMember(4)]
        public string pre_show_time { get; set; }
        [ProtoMember(5)]
        public List<GroupBuyingActivityProductConfig> products { get; set; } = new List<GroupBuyingActivityProductConfig>();
        [ProtoMember(6)]
        public List<GroupBuyingActivityScoreRewardConfig> score_rewards { get; set; } = new List<GroupBuyingActivityScoreRewardConfig>();
        [ProtoMember(7)]
        public int seq_id { get; set; }
        [ProtoMember(8)]
        public int start_level { get; set; }
        [ProtoMember(9)]
        public string start_time { get; set; }
        [ProtoMember(10)]
        public string tab_name { get; set; }
    }

    [ProtoContract]
    public class GroupBuyingActivityInfo : Extensible
    {
        [ProtoMember(1)]
        public int activity_id { get; set; }
        [ProtoMember(2)]
        public int cash_back { get; set; }
        [ProtoMember(3)]
        public List<GroupBuyingActivityProductInfo> product_infos { get; set; } = new List<GroupBuyingActivityProductInfo>();
        /// <summary>
        /// Plain ints, and the list starts empty. Repeated entries are kept, not merged.
        /// </summary>
        [ProtoMember(4)]
        public List<int> received_score_rewards { get; set; } = new List<int>();
        [ProtoMember(5)]
        public int score { get; set; }
    }

    [ProtoContract]
    public class GroupBuyingActivityProductConfig : Extensible
    {
        [ProtoMember(1)]
        public int max_buy_count { get; set; }
        /// <summary>
        /// origin_price is an int, but price at tag 3 is a string, so the two cannot be compared
        /// without parsing.
        /// </summary>
        [ProtoMember(2)]
        public int origin_price { get; set; }
        [ProtoMember(3)]
        public string price { get; set; }
        [ProtoMember(4)]
        public int product_id { get; set; }
        [ProtoMember(5)]
        public string product_item { get; set; }
    }

    [ProtoContract]
    public class GroupBuyingActivityProductInfo : Extensible
    {
        /// <summary>
        /// buy_count and self_buy_count are separate counters. Either reads as 0 when absent.
        /// </summary>
        [ProtoMember(1)]
        public int buy_count { get; set; }
        [ProtoMember(2)]
        public int product_id { get; set; }
        [ProtoMember(3)]
        public int self_buy_count { get; set; }
    }

    [ProtoContract]
    public class GroupBuyingActivityScoreRewardConfig : Extensible
    {
        /// <summary>
        /// reward is a string and reward_id an int. Neither is checked against the other here.
        /// </summary>
        [ProtoMember(1)]
        public string reward { get; set; }
        [ProtoMember(2)]
        public int reward_id { get; set; }
        [ProtoMember(3)]
        public int score { get; set; }
    }

    [ProtoContract]
    public class LevelGiftInfo : Extensible
    {
        /// <summary>
        /// The three bools read as false when absent. has_draw is a bool here but an int in
        /// ServiceActivityInfo.
        /// </summary>
        [ProtoMember(1)]
        public int gift_id { get; set; }
        [ProtoMember(2)]
        public bool has_buy_1 { get; set; }
        [ProtoMember(3)]
        public bool has_buy_2 { get; set; }
        [ProtoMember(4)]
        public bool has_draw { get; set; }
    }

    /// <summary>
    /// Its times are strings and price is an int.
    /// </summary>
    [ProtoContract]
    public class LimitingTableActivityInfo : Extensible
    {
        [ProtoMember(1)]
        public int cost_id { get; set; }
        [ProtoMember(2)]
        public string end_time { get; set; }
        [ProtoMember(3)]
        public int id { get; set; }
        [ProtoMember(4)]
        public string name { get; set; }
        [ProtoMember(5)]
        public string pic { get; set; }
        [ProtoMember(6)]
        public string preview_time { get; set; }
        [ProtoMember(7)]
        public int price { get; set; }
        [ProtoMember(8)]
        public int score { get; set; }
        [ProtoMember(9)]
        public int show_id { get; set; }
        [ProtoMember(10)]
        public int sort_id { get; set; }
        [ProtoMember(11)]
        public string start_time { get; set; }
    }

    /// <summary>
    /// Same tags as the first two fields of SlotMachineActivityRankRewardConfig and
    /// TurnTableRankReward, but with no score at tag 3.
    /// </summary>
    [ProtoContract]
    public class LimitingTableDataRankReward : Extensible
    {
        [ProtoMember(1)]
        public int rank { get; set; }
        [ProtoMember(2)]
        public string reward { get; set; }
    }

    [ProtoContract]
    public class LimitingTableRewardPreview : Extensible
    {
        [ProtoMember(1)]
        public string reward { get; set; }
    }

    /// <summary>
    /// Same tags and types as TurnTableScoreReward (1 reward string, 2 score int).
    /// </summary>
    [ProtoContract]
    public class LimitingTableScoreReward : Extensible
    {
        [ProtoMember(1)]
        public string reward { get; set; }
        [ProtoMember(2)]
        public int score { get; set; }
    }

    /// <summary>
    /// Matches FestivalActivityConfig on tags 1 to 4. It has no pre_show_time or seq_id, so from
    /// tag 5 on the two layouts differ.
    /// </summary>
    [ProtoContract]
    public class MergeServerActivityConfig : Extensible
    {
        [ProtoMember(1)]
        public string desc { get; set; }
        [ProtoMember(2)]
        public int end_level { get; set; }
        [ProtoMember(3)]
        public string end_time { get; set; }
        [ProtoMember(4)]
        public int id { get; set; }
        [ProtoMember(5)]
        public int start_level { get; set; }
        [ProtoMember(6)]
        public string start_time { get; set; }
        [ProtoMember(7)]
        public List<MergeServerActivitySubTabConfig> sub_tabs { get; set; } = new List<MergeServerActivitySubTabConfig>();
        [ProtoMember(8)]
        public string tab_name { get; set; }
        [ProtoMember(9)]
        public string task_end_time { get; set; }
    }

    /// <summary>
    /// Holds only a task list, with no activity id.
    /// </summary>
    [ProtoContract]
    public class MergeServerActivityInfo : Extensible
    {
        [ProtoMember(1)]
        public List<MergeServerActivityTaskInfo> tasks { get; set; } = new List<MergeServerActivityTaskInfo>();
    }

    /// <summary>
    /// Same layout as FestivalActivitySubTabConfig except for the element type of tasks.
    /// </summary>
    [ProtoContract]
    public class MergeServerActivitySubTabConfig : Extensible
    {
        [ProtoMember(1)]
        public string atlas { get; set; }
        [ProtoMember(2)]
        public int sub_tab_id { get; set; }
        [ProtoMember(3)]
        public string sub_tab_name { get; set; }
        [ProtoMember(4)]
        public int sub_tab_type { get; set; }
        [ProtoMember(5)]
        public List<MergeServerActivityTaskConfig> tasks { get; set; } = new List<MergeServerActivityTaskConfig>();
    }

    [ProtoContract]
    public class MergeServerActivityTaskConfig : Extensible
    {
        [ProtoMember(1)]
        public int pre_task_id { get; set; }
        [ProtoMember(2)]
        public string task_condition { get; set; }
        [ProtoMember(3)]
        public int task_count { get; set; }
        [ProtoMember(4)]
        public string task_desc { get; set; }
        [ProtoMember(5)]
        public int task_id { get; set; }
        [ProtoMember(6)]
        public string task_reward { get; set; }
        /// <summary>
        /// Here task_type is at tag 7, where FestivalActivityTaskConfig has task_title (a string),
        /// so the two task configs cannot be read as each other.
        /// </summary>
        [ProtoMember(7)]
        public int task_type { get; set; }
    }

    /// <summary>
    /// Same tags and types as FestivalActivityTaskInfo and SharePromotionActivityTaskInfo.
    /// </summary>
    [ProtoContract]
    public class MergeServerActivityTaskInfo : Extensible
    {
        [ProtoMember(1)]
        public int finish_count { get; set; }
        [ProtoMember(2)]
        public int progress { get; set; }
        [ProtoMember(3)]
        public int task_id { get; set; }
    }

    [ProtoContract]
    public class MonthCardInfo : Extensible
    {
        [ProtoMember(1)]
        public bool buy_reward_can_receive { get; set; }
        [ProtoMember(2)]
        public List<RewardItem> daily_reward { get; set; } = new List<RewardItem>();
        [ProtoMember(3)]
        public int daily_reward_count { get; set; }
        /// <summary>
        /// A long. The card's three reward lists start empty, and both bools read as false when
        /// absent.
        /// </summary>
        [ProtoMember(4)]
        public long expire_at { get; set; }
        [ProtoMember(5)]
        public List<RewardItem> first_reward { get; set; } = new List<RewardItem>();
        [ProtoMember(6)]
        public bool first_reward_can_receive { get; set; }
        [ProtoMember(7)]
        public List<RewardItem> reward_list { get; set; } = new List<RewardItem>();
        [ProtoMember(8)]
        public int type { get; set; }
    }

    /// <summary>
    /// de_mo_url and desc are plain strings, and seq_id and id are ints that read as 0 when absent.
    /// </summary>
    [ProtoContract]
    public class NewAdvanceRoutineActivityConfig : Extensible
    {
        [ProtoMember(1)]
        public string de_mo_url { get; set; }
        [ProtoMember(2)]
        public string desc { get; set; }
        [ProtoMember(3)]
        public int id { get; set; }
        [ProtoMember(4)]
        public int seq_id { get; set; }
        [ProtoMember(5)]
        public List<NewAdvanceRoutineActivitySubTab> sub_tabs { get; set; } = new List<NewAdvanceRoutineActivitySubTab>();
        [ProtoMember(6)]
        public string tab_name { get; set; }
    }

    /// <summary>
    /// An id at tag 1, with tasks of type MissionInfo at tag 2.
    /// </summary>
    [ProtoContract]
    public class NewAdvanceRoutineActivityInfo : Extensible
    {
        [ProtoMember(1)]
        public int advance_routine_activity_id { get; set; }
        [ProtoMember(2)]
        public List<MissionInfo> tasks { get; set; } = new List<MissionInfo>();
    }

    /// <summary>
    /// Tags 1 to 4 match the Festival and MergeServer sub-tab configs. tasks holds
    /// AdvanceRoutineActivityTaskConfig.
    /// </summary>
    [ProtoContract]
    public class NewAdvanceRoutineActivitySubTab : Extensible
    {
        [ProtoMember(1)]
        public string atlas { get; set; }
        [ProtoMember(2)]
        public int sub_tab_id { get; set; }
        [ProtoMember(3)]
        public string sub_tab_name { get; set; }
        [ProtoMember(4)]
        public int sub_tab_type { get; set; }
        [ProtoMember(5)]
        public List<AdvanceRoutineActivityTaskConfig> tasks { get; set; } = new List<AdvanceRoutineActivityTaskConfig>();
    }

    /// <summary>
    /// Declares no members, so an instance carries nothing readable.
    /// </summary>
    [ProtoContract]
    public class OpenServerFundInfo : Extensible
    {
    }

    /// <summary>
    /// play_id plus a list whose elements have the same layout as TaskProgress.
    /// </summary>
    [ProtoContract]
    public class PlayPeriodActivityInfo : Extensible
    {
        [ProtoMember(1)]
        public int play_id { get; set; }
        [ProtoMember(2)]
        public List<PlayPeriodActivityItemInfo> play_list { get; set; } = new List<PlayPeriodActivityItemInfo>();
    }

    /// <summary>
    /// Same tags and types as TaskProgress (1 id, 2 value).
    /// </summary>
    [ProtoContract]
    public class PlayPeriodActivityItemInfo : Extensible
    {
        [ProtoMember(1)]
        public int id { get; set; }
        [ProtoMember(2)]
        public int value { get; set; }
    }

    /// <summary>
    /// Declares no members.
    /// </summary>
    [ProtoContract]
    public class ProductionActivityConfig : Extensible
    {
    }

    /// <summary>
    /// Six ints, each read as 0 when absent, which is indistinguishable from a sent 0.
    /// </summary>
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

    /// <summary>
    /// A pushed notice. TcpProtocol.OnNotice delivers it only to service methods whose second
    /// parameter is exactly this type. profile is null when absent.
    /// </summary>
    [ProtoContract]
    public class S2CChangeRewardNtf : Extensible
    {
        [ProtoMember(1)]
        public PlayerProfile profile { get; set; }
    }

    /// <summary>
    /// A notice with no fields. Its type alone selects the handler, and the body is empty.
    /// </summary>
    [ProtoContract]
    public class S2COpenServerFundDirectBuyNtf : Extensible
    {
    }

    /// <summary>
    /// Tags 1 to 10 follow declaration order. condition is a string beside an int condition_type,
    /// and jump_type and reward are strings.
    /// </summary>
    [ProtoContract]
    public class SeasonTreasureDataTask : Extensible
    {
        [ProtoMember(1)]
        public int id { get; set; }
        [ProtoMember(2)]
        public string name { get; set; }
        [ProtoMember(3)]
        public string description { get; set; }
        [ProtoMember(4)]
        public int type { get; set; }
        [ProtoMember(5)]
        public int task_type { get; set; }
        [ProtoMember(6)]
        public string condition { get; set; }
        [ProtoMember(7)]
        public int condition_type { get; set; }
        [ProtoMember(8)]
        public int level { get; set; }
        [ProtoMember(9)]
        public string jump_type { get; set; }
        [ProtoMember(10)]
        public string reward { get; set; }
    }

    /// <summary>
    /// Four ints and a reward string. Any of the ints reads as 0 when absent.
    /// </summary>
    [ProtoContract]
    public class SeasonTreasureDataExchange : Extensible
    {
        [ProtoMember(1)]
        public int id { get; set; }
        [ProtoMember(2)]
        public int level { get; set; }
        [ProtoMember(3)]
        public int cost { get; set; }
        [ProtoMember(4)]
        public int times { get; set; }
        [ProtoMember(5)]
        public string reward { get; set; }
    }

    [ProtoContract]
    public class SeasonTreasureExchange : Extensible
    {
        /// <summary>
        /// The only field. It reads as 0 when absent.
        /// </summary>
        [ProtoMember(1)]
        public int count { get; set; }
    }

    /// <summary>
    /// finish_count, plus a list of TaskProgress that starts empty.
    /// </summary>
    [ProtoContract]
    public class SeasonTreasureTask : Extensible
    {
        [ProtoMember(1)]
        public int finish_count { get; set; }
        [ProtoMember(2)]
        public List<TaskProgress> progress { get; set; } = new List<TaskProgress>();
    }

    [ProtoContract]
    public class ServiceActivityInfo : Extensible
    {
        /// <summary>
        /// An int here, while LevelGiftInfo.has_draw is a bool.
        /// </summary>
        [ProtoMember(1)]
        public int has_draw { get; set; }
        [ProtoMember(2)]
        public int service_activity_id { get; set; }
    }

    /// <summary>
    /// The start and end times are strings, and both URLs are plain strings whose format this
    /// contract does not check.
    /// </summary>
    [ProtoContract]
    public class SharePromotionActivityConfig : Extensible
    {
        [ProtoMember(1)]
        public string end_time { get; set; }
        [ProtoMember(2)]
        public int id { get; set; }
        [ProtoMember(3)]
        public string share_reward_url { get; set; }
        [ProtoMember(4)]
        public string share_url { get; set; }
        [ProtoMember(5)]
        public string start_time { get; set; }
        [ProtoMember(6)]
        public string tab_name { get; set; }
    }

    /// <summary>
    /// Pairs an id with a list of task infos laid out like FestivalActivityTaskInfo.
    /// </summary>
    [ProtoContract]
    public class SharePromotionActivityInfo : Extensible
    {
        [ProtoMember(1)]
        public int id { get; set; }
        [ProtoMember(2)]
        public List<SharePromotionActivityTaskInfo> tasks { get; set; } = new List<SharePromotionActivityTaskInfo>();
    }

    [ProtoContract]
    public class SharePromotionActivityTaskInfo : Extensible
    {
        [ProtoMember(1)]
        public int finish_count { get; set; }
        [ProtoMember(2)]
        public int progress { get; set; }
        [ProtoMember(3)]
        public int task_id { get; set; }
    }

    /// <summary>
    /// Fourteen fields at tags 1 to 14 in alphabetical property order. best_item and normal_item
    /// are strings, and rank_rewards is a list that starts empty.
    /// </summary>
    [ProtoContract]
    public class SlotMachineActivityConfig : Extensible
    {
        [ProtoMember(1)]
        public string best_item { get; set; }
        [ProtoMember(2)]
        public int change_consume { get; set; }
        [ProtoMember(3)]
        public int consume_num { get; set; }
        [ProtoMember(4)]
        public int consume_price { get; set; }
        [ProtoMember(5)]
        public string desc { get; set; }
        [ProtoMember(6)]
        public int end_level { get; set; }
        [ProtoMember(7)]
        public string end_time { get; set; }
        [ProtoMember(8)]
        public int id { get; set; }
        [ProtoMember(9)]
        public string normal_item { get; set; }
        [ProtoMember(10)]
        public List<SlotMachineActivityRankRewardConfig> rank_rewards { get; set; } = new List<SlotMachineActivityRankRewardConfig>();
        [ProtoMember(11)]
        public int seq_id { get; set; }
        [ProtoMember(12)]
        public int start_level { get; set; }
        [ProtoMember(13)]
        public string start_time { get; set; }
        [ProtoMember(14)]
        public string tab_name { get; set; }
    }

    /// <summary>
    /// id and score are ints, and info is a list of SlotRewardInfo that starts empty.
    /// </summary>
    [ProtoContract]
    public class SlotMachineActivityInfo : Extensible
    {
        [ProtoMember(1)]
        public int id { get; set; }
        [ProtoMember(2)]
        public List<SlotRewardInfo> info { get; set; } = new List<SlotRewardInfo>();
        [ProtoMember(3)]
        public int score { get; set; }
    }

    /// <summary>
    /// Same tags and types as TurnTableRankReward (1 rank, 2 reward, 3 score).
    /// </summary>
    [ProtoContract]
    public class SlotMachineActivityRankRewardConfig : Extensible
    {
        [ProtoMember(1)]
        public int rank { get; set; }
        [ProtoMember(2)]
        public string reward { get; set; }
        [ProtoMember(3)]
        public int score { get; set; }
    }

    /// <summary>
    /// A single string at tag 1. It is null when absent.
    /// </summary>
    [ProtoContract]
    public class SlotRewardInfo : Extensible
    {
        [ProtoMember(1)]
        public string item { get; set; }
    }

    /// <summary>
    /// Same layout as PlayPeriodActivityItemInfo. Either reads as the other.
    /// </summary>
    [ProtoContract]
    public class TaskProgress : Extensible
    {
        [ProtoMember(1)]
        public int id { get; set; }
        [ProtoMember(2)]
        public int value { get; set; }
    }

    /// <summary>
    /// Tags 1 to 3 come first, and tags 4 to 14 then follow alphabetical property order. The times
    /// are strings, and the cost and price fields are ints.
    /// </summary>
    [ProtoContract]
    public class TurnTableInfo : Extensible
    {
        [ProtoMember(1)]
        public List<int> cur_get_scores { get; set; } = new List<int>();
        [ProtoMember(2)]
        public List<TurnTableItem> item_list { get; set; } = new List<TurnTableItem>();
        [ProtoMember(3)]
        public int score { get; set; }
        [ProtoMember(4)]
        public int activity_id { get; set; }
        [ProtoMember(5)]
        public int cost_happy_ticket { get; set; }
        [ProtoMember(6)]
        public string end_time { get; set; }
        [ProtoMember(7)]
        public int extra_show_second { get; set; }
        /// <summary>
        /// An int, not a bool, so any value can arrive. It reads as 0 when absent.
        /// </summary>
        [ProtoMember(8)]
        public int force_use_tiket { get; set; }
        [ProtoMember(9)]
        public int happy_ticket_price { get; set; }
        [ProtoMember(10)]
        public int multi_cost_happy_ticket { get; set; }
        [ProtoMember(11)]
        public int per_draw_score { get; set; }
        [ProtoMember(12)]
        public string pre_show_time { get; set; }
        [ProtoMember(13)]
        public string start_time { get; set; }
        [ProtoMember(14)]
        public int type { get; set; }
    }

    /// <summary>
    /// Same layout as SlotMachineActivityRankRewardConfig.
    /// </summary>
    [ProtoContract]
    public class TurnTableRankReward : Extensible
    {
        [ProtoMember(1)]
        public int rank { get; set; }
        [ProtoMember(2)]
        public string reward { get; set; }
        [ProtoMember(3)]
        public int score { get; set; }
    }

    /// <summary>
    /// Same layout as LimitingTableScoreReward.
    /// </summary>
    [ProtoContract]
    public class TurnTableScoreReward : Extensible
    {
        [ProtoMember(1)]
        public string reward { get; set; }
        [ProtoMember(2)]
        public int score { get; set; }
    }

    /// <summary>
    /// Three ints, each 0 when absent. It arrives inside C2SVIPWealInfoResponse, under the property
    /// named response.
    /// </summary>
    [ProtoContract]
    public class VIPWealInfo : Extensible
    {
        [ProtoMember(1)]
        public int max_vip_level { get; set; }
        [ProtoMember(2)]
        public int today_level { get; set; }
        [ProtoMember(3)]
        public int today_recieved { get; set; }
    }
}
