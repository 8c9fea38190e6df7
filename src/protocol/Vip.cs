// Protocol (protobuf-net contracts): messages of the Vip service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// Both this request and its response declare no members and serialize to zero bytes.
    /// </summary>
    [ProtoContract]
    public class C2SDailyCostInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SDailyCostInfoResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SMallBuyResponse : Extensible
    {
        /// <summary>
        /// mall_id 0 is omitted on the wire and reads back as 0, so a zero id and a missing id look
        /// the same.
        /// </summary>
        [ProtoMember(1)]
        public int mall_id { get; set; }
        [ProtoMember(2)]
        public List<ProductBuyInfo> product_buy_info { get; set; } = new List<ProductBuyInfo>();
    }

    [ProtoContract]
    public class C2SMallInfoResponse : Extensible
    {
        /// <summary>
        /// mall_info is null when absent, while product_buy_info reads back empty rather than null.
        /// </summary>
        [ProtoMember(1)]
        public MallConfigInfo mall_info { get; set; }
        [ProtoMember(2)]
        public List<ProductBuyInfo> product_buy_info { get; set; } = new List<ProductBuyInfo>();
    }

    [ProtoContract]
    public class C2SMallListResponse : Extensible
    {
        [ProtoMember(1)]
        public List<MallConfigInfo> mall_list { get; set; } = new List<MallConfigInfo>();
    }

    [ProtoContract]
    public class C2SVipCardInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SVipCardInfoResponse : Extensible
    {
        /// <summary>
        /// card_list holds VipCardInfo entries in wire order; it is empty when none are sent.
        /// </summary>
        [ProtoMember(1)]
        public List<VipCardInfo> card_list { get; set; } = new List<VipCardInfo>();
    }

    [ProtoContract]
    public class C2SVipPayActivityInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SVipPayActivityInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public List<VipPayActivityConfig> config { get; set; } = new List<VipPayActivityConfig>();
        [ProtoMember(2)]
        public List<VipPayActivityInfo> pay_activity_infos { get; set; } = new List<VipPayActivityInfo>();
    }

    [ProtoContract]
    public class C2SZoneVipPayResponse : Extensible
    {
        [ProtoMember(1)]
        public List<ZoneVipPay> zone_vip_pay_list { get; set; } = new List<ZoneVipPay>();
    }

    [ProtoContract]
    public class MallConfigInfo : Extensible
    {
        [ProtoMember(1)]
        public int is_show { get; set; }
        [ProtoMember(2)]
        public int mall_id { get; set; }
        [ProtoMember(3)]
        public int show_sort_id { get; set; }
    }

    [ProtoContract]
    public class S2CVipCardInfoNtf : Extensible
    {
        [ProtoMember(1)]
        public List<VipCardInfo> card_list { get; set; } = new List<VipCardInfo>();
    }

    [ProtoContract]
    public class S2CVipPayProductNtf : Extensible
    {
        /// <summary>
        /// This card_list holds MonthCardInfo entries, not VipCardInfo as in S2CVipCardInfoNtf,
        /// despite the same property name.
        /// </summary>
        [ProtoMember(1)]
        public List<MonthCardInfo> card_list { get; set; } = new List<MonthCardInfo>();
        /// <summary>
        /// pay_info is null when tag 2 is absent; the three lists beside it read back empty.
        /// </summary>
        [ProtoMember(2)]
        public VipPayInfo pay_info { get; set; }
        [ProtoMember(3)]
        public List<ConvertItem> prize_convert_item { get; set; } = new List<ConvertItem>();
        [ProtoMember(4)]
        public List<PrizeShowItem> prize_show_item { get; set; } = new List<PrizeShowItem>();
    }

    [ProtoContract]
    public class S2CVipRandPayAskNtf : Extensible
    {
        /// <summary>
        /// draw_page_url reads back null, not empty, when the sender omits it.
        /// </summary>
        [ProtoMember(1)]
        public string draw_page_url { get; set; }
        [ProtoMember(2)]
        public List<VipRandPayNtfInfo> rand_pay_infos { get; set; } = new List<VipRandPayNtfInfo>();
    }

    [ProtoContract]
    public class VipCardInfo : Extensible
    {
        [ProtoMember(1)]
        public int direct_id { get; set; }
        /// <summary>
        /// expire_time is a 64-bit varint, so values beyond int range are carried whole.
        /// </summary>
        [ProtoMember(2)]
        public long expire_time { get; set; }
        [ProtoMember(3)]
        public int max_days { get; set; }
        [ProtoMember(4)]
        public string name { get; set; }
        /// <summary>
        /// Each RewardItem is its own record under tag 5; the list is empty, never null, when none
        /// are sent.
        /// </summary>
        [ProtoMember(5)]
        public List<RewardItem> rewards { get; set; } = new List<RewardItem>();
        [ProtoMember(6)]
        public string sort_list { get; set; }
        /// <summary>
        /// type is an int, not an enum, so any value passes through serialization unchecked.
        /// </summary>
        [ProtoMember(7)]
        public int type { get; set; }
    }

    [ProtoContract]
    public class VipInfo : Extensible
    {
        [ProtoMember(1)]
        public int buy_breakthrough_times { get; set; }
        [ProtoMember(2)]
        public int buy_fight_soul_exp_times { get; set; }
        [ProtoMember(3)]
        public int buy_gold_times { get; set; }
        [ProtoMember(4)]
        public int buy_thew_times { get; set; }
        [ProtoMember(5)]
        public int buy_vigor_times { get; set; }
        /// <summary>
        /// These bool flags are omitted when false, so a message that never carried them reads back
        /// as false.
        /// </summary>
        [ProtoMember(6)]
        public bool first_month_card_reward_received { get; set; }
        [ProtoMember(7)]
        public bool first_pay_reward_received { get; set; }
        /// <summary>
        /// level_reward_info is written one key per element (not packed); an absent field leaves
        /// the list empty.
        /// </summary>
        [ProtoMember(8)]
        public List<int> level_reward_info { get; set; } = new List<int>();
        [ProtoMember(9)]
        public int max_single_pay { get; set; }
        [ProtoMember(10)]
        public int max_total_pay { get; set; }
        /// <summary>
        /// month_card_expired_time is a long varint; month_card_left_times beside it is a 32-bit
        /// int.
        /// </summary>
        [ProtoMember(11)]
        public long month_card_expired_time { get; set; }
        [ProtoMember(12)]
        public int month_card_left_times { get; set; }
        [ProtoMember(13)]
        public bool month_card_reward_received { get; set; }
        /// <summary>
        /// pay_infos holds one record per VipPayInfo under tag 14, in the order sent.
        /// </summary>
        [ProtoMember(14)]
        public List<VipPayInfo> pay_infos { get; set; } = new List<VipPayInfo>();
    }

    /// <summary>
    /// VipPayActivityConfig and VipPayActivityInfo declare no members, so the lists in
    /// C2SVipPayActivityInfoResponse carry only entry counts. Any fields inside each entry are kept
    /// per entry by Extensible.
    /// </summary>
    [ProtoContract]
    public class VipPayActivityConfig : Extensible
    {
    }

    [ProtoContract]
    public class VipPayActivityInfo : Extensible
    {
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

    /// <summary>
    /// This type has no members either, so each rand_pay_infos entry holds only what Extensible
    /// keeps as unknown fields.
    /// </summary>
    [ProtoContract]
    public class VipRandPayNtfInfo : Extensible
    {
    }

    [ProtoContract]
    public class ZoneVipPay : Extensible
    {
        /// <summary>
        /// currency_code and currency_symbol are free strings and read back null when absent.
        /// </summary>
        [ProtoMember(1)]
        public string currency_code { get; set; }
        [ProtoMember(2)]
        public string currency_symbol { get; set; }
        [ProtoMember(3)]
        public int diamond { get; set; }
        [ProtoMember(4)]
        public int extra_diamond { get; set; }
        [ProtoMember(5)]
        public int pay_id { get; set; }
        /// <summary>
        /// price is an int, so no fractional amount can be carried in it. A zero price is omitted
        /// on the wire.
        /// </summary>
        [ProtoMember(6)]
        public int price { get; set; }
        [ProtoMember(7)]
        public string product_name { get; set; }
    }
}
