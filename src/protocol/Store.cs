// Protocol (protobuf-net contracts): messages of the Store service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// is_show_btn and is_show_refresh_time are ints, not bools, so any value passes through
    /// unchecked. A zero is omitted on the wire.
    /// </summary>
    [ProtoContract]
    public class CampaignSecStoreInfo : Extensible
    {
        [ProtoMember(1)]
        public int is_show_btn { get; set; }
        [ProtoMember(2)]
        public int is_show_refresh_time { get; set; }
        /// <summary>
        /// Each CampaignStoreItem is written as its own length-delimited record under tag 3. When
        /// none are sent, the list stays empty.
        /// </summary>
        [ProtoMember(3)]
        public List<CampaignStoreItem> item_infos { get; set; } = new List<CampaignStoreItem>();
        [ProtoMember(4)]
        public string money { get; set; }
        [ProtoMember(5)]
        public int refresh_cost { get; set; }
        [ProtoMember(6)]
        public int refresh_max { get; set; }
        [ProtoMember(7)]
        public int sec_store_id { get; set; }
        [ProtoMember(8)]
        public int system_id { get; set; }
    }

    [ProtoContract]
    public class CampaignStoreConf : Extensible
    {
        /// <summary>
        /// CampaignStoreConf holds CampaignSecStoreInfo lists, which in turn hold CampaignStoreItem
        /// lists. At all three levels an absent list reads back empty, not null.
        /// </summary>
        [ProtoMember(1)]
        public List<CampaignSecStoreInfo> sec_store_infos { get; set; } = new List<CampaignSecStoreInfo>();
        [ProtoMember(2)]
        public int store_id { get; set; }
        [ProtoMember(3)]
        public string store_name { get; set; }
        [ProtoMember(4)]
        public int system_id { get; set; }
    }

    [ProtoContract]
    public class CampaignStoreItem : Extensible
    {
        /// <summary>
        /// buy_limit and grid_id are strings among numeric fields, so the serializer treats their
        /// content as free text with no format check.
        /// </summary>
        [ProtoMember(1)]
        public string buy_limit { get; set; }
        [ProtoMember(2)]
        public int buy_price { get; set; }
        [ProtoMember(3)]
        public int buy_type { get; set; }
        [ProtoMember(4)]
        public string desc { get; set; }
        [ProtoMember(5)]
        public int discount { get; set; }
        [ProtoMember(6)]
        public string grid_id { get; set; }
        [ProtoMember(7)]
        public int item_count { get; set; }
        [ProtoMember(8)]
        public int item_id { get; set; }
        [ProtoMember(9)]
        public int max_buy_count { get; set; }
        [ProtoMember(10)]
        public int max_level { get; set; }
        [ProtoMember(11)]
        public int max_rouse { get; set; }
        [ProtoMember(12)]
        public int min_level { get; set; }
        [ProtoMember(13)]
        public int min_rouse { get; set; }
        [ProtoMember(14)]
        public int origin_price { get; set; }
        /// <summary>
        /// Tag 15 is the last whose key fits one byte (15&lt;&lt;3 = 120, below 128). A sixteenth
        /// member would take a two-byte key.
        /// </summary>
        [ProtoMember(15)]
        public int prop { get; set; }
    }

    [ProtoContract]
    public class StoreInfo : Extensible
    {
        [ProtoMember(1)]
        public int store_id { get; set; }
        /// <summary>
        /// store_item_list keeps entries in the order sent; nothing here dedupes or sorts them by
        /// filter_id.
        /// </summary>
        [ProtoMember(2)]
        public List<StoreItem> store_item_list { get; set; } = new List<StoreItem>();
    }

    [ProtoContract]
    public class StoreItem : Extensible
    {
        [ProtoMember(1)]
        public int filter_id { get; set; }
    }
}
