// Protocol (protobuf-net contracts): messages of the BattlePass service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    /// <summary>
    /// Defines the protobuf-net wire contracts for the battle pass. C2SBattlePassAllInfoResponse
    /// returns a list of BattlePassConf entries. C2SBattlePassInfoRequest names one pass by
    /// pass_id, and C2SBattlePassInfoResponse carries six nested sections: activity, level-buy,
    /// level-reward, shop and task configuration, plus the player's BattlePassInfo. Two server
    /// notifications push either a whole BattlePassInfo or a single BattlePassTask together with
    /// its pass_id. A task wraps the MissionInfo record defined in CardDraw.cs. Every class derives
    /// from Extensible, so a field whose number is not declared here is kept on decode and written
    /// back on encode.
    /// </summary>
    [ProtoContract]
    public class BattlePassActivityConf : Extensible
    {
        /// <summary>
        /// A signed 64-bit value. A message that omits it leaves the property at 0, the same as an
        /// explicit zero.
        /// </summary>
        [ProtoMember(1)]
        public long end_time { get; set; }
    }

    [ProtoContract]
    public class BattlePassConf : Extensible
    {
        /// <summary>
        /// The field number in ProtoMember, not the property name, identifies the value on the
        /// wire. Renaming a property keeps compatibility with peers; renumbering breaks it.
        /// </summary>
        [ProtoMember(1)]
        public int id { get; set; }
        [ProtoMember(2)]
        public int level_exp { get; set; }
        [ProtoMember(3)]
        public string name { get; set; }
        [ProtoMember(4)]
        public int show_sort_id { get; set; }
        [ProtoMember(5)]
        public int type { get; set; }
    }

    [ProtoContract]
    public class BattlePassInfo : Extensible
    {
        [ProtoMember(1)]
        public int exp { get; set; }
        [ProtoMember(2)]
        public int level { get; set; }
        /// <summary>
        /// The empty list created here means a message without liked ids still yields an empty
        /// list, never null. protobuf-net appends the decoded entries to it.
        /// </summary>
        [ProtoMember(3)]
        public List<long> like_player_ids { get; set; } = new List<long>();
        [ProtoMember(4)]
        public List<BattlePassTask> tasks { get; set; } = new List<BattlePassTask>();
        /// <summary>
        /// Field 5 is declared after the list fields. Declaration order has no effect on encoding;
        /// only the number does.
        /// </summary>
        [ProtoMember(5)]
        public int id { get; set; }
    }

    /// <summary>
    /// No members of its own. Any fields a sender includes stay only in the Extensible store and
    /// are not reachable through properties.
    /// </summary>
    [ProtoContract]
    public class BattlePassLevelBuyConf : Extensible
    {
    }

    [ProtoContract]
    public class BattlePassLevelRewardConf : Extensible
    {
    }

    [ProtoContract]
    public class BattlePassShopConf : Extensible
    {
    }

    [ProtoContract]
    public class BattlePassTask : Extensible
    {
        /// <summary>
        /// Holds a single MissionInfo with id, progress and status. A reader therefore goes one
        /// level deeper, as in task.mission.status, and must allow for mission being null when the
        /// field is absent.
        /// </summary>
        [ProtoMember(1)]
        public MissionInfo mission { get; set; }
    }

    [ProtoContract]
    public class BattlePassTaskConf : Extensible
    {
    }

    [ProtoContract]
    public class C2SBattlePassAllInfoRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2SBattlePassAllInfoResponse : Extensible
    {
        [ProtoMember(1)]
        public List<BattlePassConf> confs { get; set; } = new List<BattlePassConf>();
    }

    [ProtoContract]
    public class C2SBattlePassInfoRequest : Extensible
    {
        [ProtoMember(1)]
        public int pass_id { get; set; }
    }

    [ProtoContract]
    public class C2SBattlePassInfoResponse : Extensible
    {
        /// <summary>
        /// Each nested section is a reference property with no initializer. Any section missing
        /// from the message decodes as null, so a reader checks each one separately.
        /// </summary>
        [ProtoMember(1)]
        public BattlePassActivityConf activity_conf { get; set; }
        [ProtoMember(2)]
        public BattlePassLevelBuyConf level_buy_conf { get; set; }
        [ProtoMember(3)]
        public BattlePassLevelRewardConf level_reward_conf { get; set; }
        [ProtoMember(4)]
        public BattlePassInfo player_info { get; set; }
        [ProtoMember(5)]
        public BattlePassShopConf shop_conf { get; set; }
        [ProtoMember(6)]
        public BattlePassTaskConf task_conf { get; set; }
    }

    [ProtoContract]
    public class S2CBattlePassInfoNtf : Extensible
    {
        [ProtoMember(1)]
        public BattlePassInfo player_info { get; set; }
    }

    [ProtoContract]
    public class S2CBattlePassMissionStatusNtf : Extensible
    {
        /// <summary>
        /// Reached as ntf.mission.mission for the MissionInfo inside. pass_id tells which pass the
        /// single task belongs to.
        /// </summary>
        [ProtoMember(1)]
        public BattlePassTask mission { get; set; }
        [ProtoMember(2)]
        public int pass_id { get; set; }
    }
}
