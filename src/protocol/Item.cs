// Protocol (protobuf-net contracts): messages of the Item service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class AbyssItem : Extensible
    {
        /// <summary>
        /// Four fields: three ints and a repeated int list. The words list starts empty and is
        /// written unpacked, one tag per entry.
        /// </summary>
        [ProtoMember(1)]
        public int copy_id { get; set; }
        [ProtoMember(2)]
        public int copy_level { get; set; }
        [ProtoMember(3)]
        public int id { get; set; }
        [ProtoMember(4)]
        public List<int> words { get; set; } = new List<int>();
    }

    [ProtoContract]
    public class ActivityCommunityItem : Extensible
    {
        /// <summary>
        /// Holds an id and a status as ints. A status of 0 is omitted and reads back as 0.
        /// </summary>
        [ProtoMember(1)]
        public int id { get; set; }
        [ProtoMember(2)]
        public int status { get; set; }
    }

    [ProtoContract]
    public class C2SDemonGetRequest : Extensible
    {
        /// <summary>
        /// The request names one id as field 1; the matching response has no members.
        /// </summary>
        [ProtoMember(1)]
        public int ele_id { get; set; }
    }

    [ProtoContract]
    public class C2SDemonGetResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SFashionCardRequest : Extensible
    {
        /// <summary>
        /// count and template_id are ints in fields 1 and 2. A count of 0 is not sent, so the
        /// receiver sees 0.
        /// </summary>
        [ProtoMember(1)]
        public int count { get; set; }
        [ProtoMember(2)]
        public int template_id { get; set; }
    }

    [ProtoContract]
    public class C2SFashionCardResponse : Extensible
    {
        /// <summary>
        /// The shown prizes start as an empty list. The updated profile is a nested message that
        /// stays null when omitted.
        /// </summary>
        [ProtoMember(1)]
        public List<PrizeShowItem> prize_show_item { get; set; } = new List<PrizeShowItem>();
        [ProtoMember(2)]
        public PlayerProfile profile { get; set; }
    }

    [ProtoContract]
    public class C2SGateItemActRequest : Extensible
    {
        [ProtoMember(1)]
        public int template_id { get; set; }
    }

    [ProtoContract]
    public class C2SGateItemActResponse : Extensible
    {
        [ProtoMember(1)]
        public GateItemInfo gate_info { get; set; }
        /// <summary>
        /// is_all_convert is an int, not a bool, so values other than 0 and 1 pass through
        /// unchanged.
        /// </summary>
        [ProtoMember(2)]
        public int is_all_convert { get; set; }
        [ProtoMember(3)]
        public PlayerProfile profile { get; set; }
    }

    [ProtoContract]
    public class C2SGateItemActiveRequest : Extensible
    {
        /// <summary>
        /// Carries the item template id as field 1. S2CGateItemActiveResponse returns an
        /// item_template_id as field 2.
        /// </summary>
        [ProtoMember(1)]
        public int item_template_id { get; set; }
    }

    [ProtoContract]
    public class C2SGateItemEffLevelUpRequest : Extensible
    {
        /// <summary>
        /// The effect id is field 1 and the item id is field 2. S2CGateItemEffLevelUpResponse uses
        /// the same two numbers for these ids.
        /// </summary>
        [ProtoMember(1)]
        public int eff_template_id { get; set; }
        [ProtoMember(2)]
        public int item_template_id { get; set; }
    }

    /// <summary>
    /// Has no members; S2CGateItemLevelUpResponse carries new_lvl and profile.
    /// </summary>
    [ProtoContract]
    public class C2SGateItemLevelUpRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SGateItemStarUpRequest : Extensible
    {
        [ProtoMember(1)]
        public int item_template_id { get; set; }
    }

    [ProtoContract]
    public class C2SGetAccessoryInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SGetAccessoryInfoResponse : Extensible
    {
        /// <summary>
        /// Starts empty, so an empty bag decodes to an empty list. The two daily counters are
        /// separate int fields.
        /// </summary>
        [ProtoMember(1)]
        public List<AccessoryInfo> accessorylist { get; set; } = new List<AccessoryInfo>();
        [ProtoMember(2)]
        public int today_refines { get; set; }
        [ProtoMember(3)]
        public int today_smelts { get; set; }
    }

    [ProtoContract]
    public class C2SGetFashionInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SGetFashionInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public List<FashionInfo> fashionlist { get; set; } = new List<FashionInfo>();
    }

    [ProtoContract]
    public class C2SGetGateInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SGetGateInfoResponse : Extensible
    {
        /// <summary>
        /// exp is a long, while level is an int.
        /// </summary>
        [ProtoMember(1)]
        public long exp { get; set; }
        [ProtoMember(2)]
        public List<GateItemInfo> gatelist { get; set; } = new List<GateItemInfo>();
        [ProtoMember(3)]
        public int level { get; set; }
    }

    [ProtoContract]
    public class C2SGetJewelryInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SGetJewelryInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public List<JewelryInfo> jewelrylist { get; set; } = new List<JewelryInfo>();
    }

    [ProtoContract]
    public class C2SGetPropInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SGetPropInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public List<ItemInfo> proplist { get; set; } = new List<ItemInfo>();
    }

    [ProtoContract]
    public class C2SGetWingInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SGetWingInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public List<WingInfo> winglist { get; set; } = new List<WingInfo>();
    }

    [ProtoContract]
    public class C2SItemCombieRequest : Extensible
    {
        /// <summary>
        /// All three members are ints; a cost_diamond of 0 is not written and reads back as 0.
        /// </summary>
        [ProtoMember(1)]
        public int cost_diamond { get; set; }
        [ProtoMember(2)]
        public int count { get; set; }
        [ProtoMember(3)]
        public int template_id { get; set; }
    }

    [ProtoContract]
    public class C2SItemCombieResponse : Extensible
    {
        /// <summary>
        /// exp is a long in field 1, and the profile is a nested message in field 2.
        /// </summary>
        [ProtoMember(1)]
        public long exp { get; set; }
        [ProtoMember(2)]
        public PlayerProfile profile { get; set; }
    }

    [ProtoContract]
    public class C2SItemPutGateOnBattleRequest : Extensible
    {
        /// <summary>
        /// A list of long ids written unpacked. For example, two ids produce two pairs, each a
        /// one-byte tag of 8 followed by a varint value.
        /// </summary>
        [ProtoMember(1)]
        public List<long> gate_list { get; set; } = new List<long>();
        [ProtoMember(2)]
        public int matrix_type { get; set; }
    }

    [ProtoContract]
    public class C2SItemPutGateOnBattleResponse : Extensible
    {
        [ProtoMember(1)]
        public MatrixInfo matrix { get; set; }
        [ProtoMember(2)]
        public PlayerProfile profile { get; set; }
    }

    [ProtoContract]
    public class C2SItemUseRequest : Extensible
    {
        [ProtoMember(1)]
        public int count { get; set; }
        /// <summary>
        /// guid is an unsigned ulong in field 2, and item_guid is a signed long in field 3. These
        /// are two separate fields, with different types.
        /// </summary>
        [ProtoMember(2)]
        public ulong guid { get; set; }
        [ProtoMember(3)]
        public long item_guid { get; set; }
        [ProtoMember(4)]
        public int template_id { get; set; }
    }

    [ProtoContract]
    public class C2SItemUseResponse : Extensible
    {
        /// <summary>
        /// The level change is a nested message that stays null when omitted. Both prize lists
        /// start empty.
        /// </summary>
        [ProtoMember(1)]
        public PlayerLevelChange playerlevelchange { get; set; }
        [ProtoMember(2)]
        public List<ConvertItem> prize_convert_item { get; set; } = new List<ConvertItem>();
        [ProtoMember(3)]
        public List<PrizeShowItem> prize_show_item { get; set; } = new List<PrizeShowItem>();
    }

    [ProtoContract]
    public class DropItem : Extensible
    {
        /// <summary>
        /// pid is a long in field 1, and count and template_id are ints.
        /// </summary>
        [ProtoMember(1)]
        public long pid { get; set; }
        [ProtoMember(2)]
        public int count { get; set; }
        [ProtoMember(3)]
        public int template_id { get; set; }
    }

    [ProtoContract]
    public class EquipInfo : Extensible
    {
        /// <summary>
        /// Holds a single long id as field 1.
        /// </summary>
        [ProtoMember(1)]
        public long guid { get; set; }
    }

    [ProtoContract]
    public class ExchangeActivityInfoItem : Extensible
    {
        /// <summary>
        /// Both members are ints in fields 1 and 2.
        /// </summary>
        [ProtoMember(1)]
        public int consume_item_total_cnt { get; set; }
        [ProtoMember(2)]
        public int sub_id { get; set; }
    }

    /// <summary>
    /// Used as field 1 of S2CInRoomChgGateItemNtf. It bundles a list of gate items with the id of
    /// the player they belong to.
    /// </summary>
    [ProtoContract]
    public class GateItemFowardInfo : Extensible
    {
        [ProtoMember(1)]
        public List<GateItemInfo> gate_items { get; set; } = new List<GateItemInfo>();
        [ProtoMember(2)]
        public long player_id { get; set; }
    }

    /// <summary>
    /// Has 12 fields numbered 1 to 12, so every tag is one byte. is_forever is a bool, while is_new
    /// is an int.
    /// </summary>
    [ProtoContract]
    public class GateItemInfo : Extensible
    {
        [ProtoMember(1)]
        public int count { get; set; }
        [ProtoMember(2)]
        public List<ItemEffInfo> effs { get; set; } = new List<ItemEffInfo>();
        [ProtoMember(3)]
        public bool is_forever { get; set; }
        [ProtoMember(4)]
        public int is_new { get; set; }
        [ProtoMember(5)]
        public long item_guid { get; set; }
        [ProtoMember(6)]
        public int item_id { get; set; }
        [ProtoMember(7)]
        public int level { get; set; }
        [ProtoMember(8)]
        public int pcount { get; set; }
        [ProtoMember(9)]
        public int pos_index { get; set; }
        [ProtoMember(10)]
        public int star_level { get; set; }
        [ProtoMember(11)]
        public int status { get; set; }
        [ProtoMember(12)]
        public long time_limit { get; set; }
    }

    /// <summary>
    /// Keeps one list per item kind, each starting empty. A change that touches only props still
    /// decodes with the other five lists empty rather than null.
    /// </summary>
    [ProtoContract]
    public class ItemChangeInfo : Extensible
    {
        [ProtoMember(1)]
        public List<AccessoryInfo> accessoryitem { get; set; } = new List<AccessoryInfo>();
        [ProtoMember(2)]
        public List<FashionInfo> fashionitem { get; set; } = new List<FashionInfo>();
        [ProtoMember(3)]
        public List<GateItemInfo> gateitem { get; set; } = new List<GateItemInfo>();
        [ProtoMember(4)]
        public List<JewelryInfo> jewelryitem { get; set; } = new List<JewelryInfo>();
        [ProtoMember(5)]
        public List<ItemInfo> propitem { get; set; } = new List<ItemInfo>();
        [ProtoMember(6)]
        public List<WingInfo> wingitem { get; set; } = new List<WingInfo>();
    }

    [ProtoContract]
    public class ItemEffInfo : Extensible
    {
        [ProtoMember(1)]
        public int item_eff_id { get; set; }
        [ProtoMember(2)]
        public int item_lvl { get; set; }
    }

    [ProtoContract]
    public class ItemInfo : Extensible
    {
        /// <summary>
        /// count is a long here but an int in GateItemInfo. Because int and long share the varint
        /// encoding, a value that fits in an int is written with the same bytes.
        /// </summary>
        [ProtoMember(1)]
        public long count { get; set; }
        [ProtoMember(2)]
        public long end_timestamp { get; set; }
        [ProtoMember(3)]
        public long item_guid { get; set; }
        [ProtoMember(4)]
        public int template_id { get; set; }
    }

    [ProtoContract]
    public class LimitingTableRankItem : Extensible
    {
        /// <summary>
        /// nickname is field 1 here, while SlotMachineRankItem and TurnTableRankItem put cur_entity
        /// first. The layouts differ.
        /// </summary>
        [ProtoMember(1)]
        public string nickname { get; set; }
        [ProtoMember(2)]
        public long player_id { get; set; }
        [ProtoMember(3)]
        public int rank { get; set; }
        [ProtoMember(4)]
        public int score { get; set; }
        [ProtoMember(5)]
        public int server_id { get; set; }
    }

    [ProtoContract]
    public class LotteryItem : Extensible
    {
        /// <summary>
        /// prize is a string in field 1, and type is an int in field 2.
        /// </summary>
        [ProtoMember(1)]
        public string prize { get; set; }
        [ProtoMember(2)]
        public int type { get; set; }
    }

    [ProtoContract]
    public class MysticCanyonItem : Extensible
    {
        /// <summary>
        /// Holds copy_id and star as ints in fields 1 and 2.
        /// </summary>
        [ProtoMember(1)]
        public int copy_id { get; set; }
        [ProtoMember(2)]
        public int star { get; set; }
    }

    [ProtoContract]
    public class PlayerLevelChange : Extensible
    {
        /// <summary>
        /// Wraps a single profile, which stays null when omitted.
        /// </summary>
        [ProtoMember(1)]
        public PlayerProfile profile { get; set; }
    }

    [ProtoContract]
    public class PrizeShowItem : Extensible
    {
        /// <summary>
        /// Holds count and item_id as ints. Entries in prize lists decode to 0 for any field the
        /// peer left out.
        /// </summary>
        [ProtoMember(1)]
        public int count { get; set; }
        [ProtoMember(2)]
        public int item_id { get; set; }
    }

    [ProtoContract]
    public class ProductItem : Extensible
    {
        /// <summary>
        /// Four int fields numbered 1 to 4; any left at zero are not written.
        /// </summary>
        [ProtoMember(1)]
        public int group_index { get; set; }
        [ProtoMember(2)]
        public int mall_id { get; set; }
        [ProtoMember(3)]
        public int product_id { get; set; }
        [ProtoMember(4)]
        public int seat_id { get; set; }
    }

    [ProtoContract]
    public class S2CGateItemActiveResponse : Extensible
    {
        /// <summary>
        /// Echoes item_template_id as field 2, next to the long exp and the profile.
        /// </summary>
        [ProtoMember(1)]
        public long exp { get; set; }
        [ProtoMember(2)]
        public int item_template_id { get; set; }
        [ProtoMember(3)]
        public PlayerProfile profile { get; set; }
    }

    [ProtoContract]
    public class S2CGateItemEffLevelUpResponse : Extensible
    {
        /// <summary>
        /// Keeps the eff and item template ids at fields 1 and 2, as in
        /// C2SGateItemEffLevelUpRequest. The new level is field 3 and the profile is field 4.
        /// </summary>
        [ProtoMember(1)]
        public int eff_template_id { get; set; }
        [ProtoMember(2)]
        public int item_template_id { get; set; }
        [ProtoMember(3)]
        public int new_lvl { get; set; }
        [ProtoMember(4)]
        public PlayerProfile profile { get; set; }
    }

    [ProtoContract]
    public class S2CGateItemLevelUpResponse : Extensible
    {
        /// <summary>
        /// new_lvl is field 1 and profile is field 2.
        /// </summary>
        [ProtoMember(1)]
        public int new_lvl { get; set; }
        [ProtoMember(2)]
        public PlayerProfile profile { get; set; }
    }

    [ProtoContract]
    public class S2CGateItemStarUpResponse : Extensible
    {
        /// <summary>
        /// Same layout as S2CGateItemActiveResponse for fields 1 to 3, with new_star inserted as
        /// field 3. The profile moves to field 4.
        /// </summary>
        [ProtoMember(1)]
        public long exp { get; set; }
        [ProtoMember(2)]
        public int item_template_id { get; set; }
        [ProtoMember(3)]
        public int new_star { get; set; }
        [ProtoMember(4)]
        public PlayerProfile profile { get; set; }
    }

    [ProtoContract]
    public class SlotMachineRankItem : Extensible
    {
        /// <summary>
        /// Has the same six fields with the same numbers and types as TurnTableRankItem, so bytes
        /// written by one decode as the other.
        /// </summary>
        [ProtoMember(1)]
        public int cur_entity { get; set; }
        [ProtoMember(2)]
        public string nickname { get; set; }
        [ProtoMember(3)]
        public long player_id { get; set; }
        [ProtoMember(4)]
        public int rank { get; set; }
        [ProtoMember(5)]
        public int score { get; set; }
        [ProtoMember(6)]
        public int server_id { get; set; }
    }

    /// <summary>
    /// Has no members and encodes to nothing apart from extension data.
    /// </summary>
    [ProtoContract]
    public class TurnTableItem : Extensible
    {
    }

    [ProtoContract]
    public class TurnTableRankItem : Extensible
    {
        /// <summary>
        /// Mirrors SlotMachineRankItem field for field. Keep both in step if their bytes are to
        /// stay interchangeable.
        /// </summary>
        [ProtoMember(1)]
        public int cur_entity { get; set; }
        [ProtoMember(2)]
        public string nickname { get; set; }
        [ProtoMember(3)]
        public long player_id { get; set; }
        [ProtoMember(4)]
        public int rank { get; set; }
        [ProtoMember(5)]
        public int score { get; set; }
        [ProtoMember(6)]
        public int server_id { get; set; }
    }
}
