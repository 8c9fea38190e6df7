// Protocol (protobuf-net contracts): messages of the Battle service and the data types they carry.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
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
        [ProtoMember(22)]
        public List<PlayerSeedData> players { get; set; } = new List<PlayerSeedData>();
        [ProtoMember(23)]
        public int random_seed { get; set; }
        [ProtoMember(24)]
        public ulong room_id { get; set; }
        [ProtoMember(25)]
        public List<int> scene_bufflist { get; set; } = new List<int>();
        [ProtoMember(26)]
        public int self_seat_id { get; set; }
        [ProtoMember(27)]
        public int type { get; set; }
    }

    [ProtoContract]
    public class C2GCanReconnectRequest : Extensible
    {
    }

    [ProtoContract]
    public class C2GCanReconnectResponse : Extensible
    {
        [ProtoMember(1)]
        public bool result { get; set; }
    }

    [ProtoContract]
    public class C2GEnterAsyncBattleRequest : Extensible
    {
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
        [ProtoMember(2)]
        public string scene_key { get; set; }
        [ProtoMember(3)]
        public long user_id { get; set; }
    }

    [ProtoContract]
    public class C2GEnterDynamicBattleResponse : Extensible
    {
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

    [ProtoContract]
    public class C2SBattleGetScoreRequest : Extensible
    {
        [ProtoMember(1)]
        public int allcopy { get; set; }
        [ProtoMember(2)]
        public long battle_room_id { get; set; }
        [ProtoMember(3)]
        public long boss_cur_hp { get; set; }
        [ProtoMember(4)]
        public int boss_cur_hp_per { get; set; }
        [ProtoMember(5)]
        public int boss_sum_damage { get; set; }
        [ProtoMember(6)]
        public int boss_sum_hp { get; set; }
        [ProtoMember(7)]
        public int change_buddy_cnt { get; set; }
        [ProtoMember(8)]
        public long controlled_time { get; set; }
        [ProtoMember(9)]
        public int dead_buddy_count { get; set; }
        [ProtoMember(10)]
        public int hp_per { get; set; }
        [ProtoMember(11)]
        public bool is_perfect_win { get; set; }
        [ProtoMember(12)]
        public int is_winner { get; set; }
        [ProtoMember(13)]
        public List<CopyDropItem> items { get; set; } = new List<CopyDropItem>();
        [ProtoMember(14)]
        public int killed_unit_cnt { get; set; }
        [ProtoMember(15)]
        public int min_life_percent { get; set; }
        [ProtoMember(16)]
        public int monster_groups { get; set; }
        [ProtoMember(17)]
        public int score_effect { get; set; }
        [ProtoMember(18)]
        public int shield_break { get; set; }
        [ProtoMember(19)]
        public string signature { get; set; }
        [ProtoMember(20)]
        public List<TeamHpInfo> team_hp { get; set; } = new List<TeamHpInfo>();
        [ProtoMember(21)]
        public long time { get; set; }
        [ProtoMember(22)]
        public List<long> total_damage { get; set; } = new List<long>();
    }

    [ProtoContract]
    public class C2SBattleGetScoreResponse : Extensible
    {
        [ProtoMember(1)]
        public List<PlayerCopyInfo> copyallinfo { get; set; } = new List<PlayerCopyInfo>();
        [ProtoMember(2)]
        public List<PlayerCopyInfo> copyinfo { get; set; } = new List<PlayerCopyInfo>();
        [ProtoMember(3)]
        public EliteTeamInfo elite_team { get; set; }
        [ProtoMember(4)]
        public List<ConvertItem> prize_convert_item { get; set; } = new List<ConvertItem>();
        [ProtoMember(5)]
        public PlayerProfile profile { get; set; }
        [ProtoMember(6)]
        public BattleScoreInfo response { get; set; }
        [ProtoMember(7)]
        public List<SkillDetailInfo> skilllist { get; set; } = new List<SkillDetailInfo>();
    }

    [ProtoContract]
    public class C2SBattleGiveUpRequest : Extensible
    {
        [ProtoMember(1)]
        public long battle_room_id { get; set; }
    }

    [ProtoContract]
    public class C2SBattleGiveUpResponse : Extensible
    {
    }

    [ProtoContract]
    public class C2SRefreshAsyncBattleCDResponse : Extensible
    {
    }

    [ProtoContract]
    public class G2CArtifactSelectNtf : Extensible
    {
    }

    [ProtoContract]
    public class G2CAttackHurtNtf : Extensible
    {
        [ProtoMember(1)]
        public long attacker_buddy_guid { get; set; }
        [ProtoMember(2)]
        public long buddy_guid { get; set; }
        [ProtoMember(3)]
        public int cur_hp { get; set; }
        [ProtoMember(4)]
        public int hurt_hp { get; set; }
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
        [ProtoMember(1)]
        public float cur_select_second { get; set; }
        [ProtoMember(2)]
        public List<int> free_buddys { get; set; } = new List<int>();
        [ProtoMember(3)]
        public int matchmaking_id { get; set; }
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
    public class PKInfo : Extensible
    {
        [ProtoMember(1)]
        public int braveryIncreate { get; set; }
        [ProtoMember(2)]
        public List<ScoreComposeInfo> braveryScoreInfo { get; set; } = new List<ScoreComposeInfo>();
        [ProtoMember(3)]
        public int currBravery { get; set; }
        [ProtoMember(4)]
        public int currStar { get; set; }
        [ProtoMember(5)]
        public int king_times { get; set; }
        [ProtoMember(6)]
        public KofInfo kof_info { get; set; }
        [ProtoMember(7)]
        public int max_win_streak { get; set; }
        [ProtoMember(8)]
        public int new_season { get; set; }
        [ProtoMember(9)]
        public int perfect_win_times { get; set; }
        [ProtoMember(10)]
        public int pre_season_section { get; set; }
        [ProtoMember(11)]
        public int season_end_left_time { get; set; }
        [ProtoMember(12)]
        public int season_pk_times { get; set; }
        [ProtoMember(13)]
        public int season_pk_win_times { get; set; }
        [ProtoMember(14)]
        public int season_tag_show { get; set; }
        [ProtoMember(15)]
        public int section { get; set; }
        [ProtoMember(16)]
        public List<int> section_rewards { get; set; } = new List<int>();
        [ProtoMember(17)]
        public int sectionInRecord { get; set; }
        [ProtoMember(18)]
        public int starChange { get; set; }
        [ProtoMember(19)]
        public int starInRecord { get; set; }
        [ProtoMember(20)]
        public int starStatus { get; set; }
        [ProtoMember(21)]
        public int today_pk_times { get; set; }
        [ProtoMember(22)]
        public List<WinStreak> win_info { get; set; } = new List<WinStreak>();
    }

    [ProtoContract]
    public class PKScoreInfo : Extensible
    {

        [ProtoContract]
        public class BuddyInfo : Extensible
        {
        }
    }

    [ProtoContract]
    public class PlayerBattleProp : Extensible
    {
        [ProtoMember(1)]
        public List<BattlePropItem> prop_list { get; set; } = new List<BattlePropItem>();
    }

    [ProtoContract]
    public class BuffItem : Extensible
    {
        [ProtoMember(1)]
        public List<int> buff { get; set; } = new List<int>();
        [ProtoMember(2)]
        public int type { get; set; }
    }

    [ProtoContract]
    public class MythicWordItm : Extensible
    {
        [ProtoMember(1)]
        public int index { get; set; }
        [ProtoMember(2)]
        public int word { get; set; }
    }

    [ProtoContract]
    public class CopyDropItem : Extensible
    {
        [ProtoMember(1)]
        public long count { get; set; }
        [ProtoMember(2)]
        public int template_id { get; set; }
    }

    [ProtoContract]
    public class TeamHpInfo : Extensible
    {
        [ProtoMember(1)]
        public int gid { get; set; }
        [ProtoMember(2)]
        public int life { get; set; }
    }

    [ProtoContract]
    public class ControlData : Extensible
    {
        [ProtoMember(1)]
        public long control_user { get; set; }
        [ProtoMember(2)]
        public long offline_user { get; set; }
    }

    [ProtoContract]
    public class BattlePropItem : Extensible
    {
        [ProtoMember(1)]
        public int id { get; set; }
        [ProtoMember(2)]
        public int value { get; set; }
    }

    [ProtoContract]
    public class SkillSeed : Extensible
    {
        [ProtoMember(1)]
        public int cd { get; set; }
        [ProtoMember(2)]
        public int id { get; set; }
        [ProtoMember(3)]
        public int level { get; set; }
    }

    [ProtoContract]
    public class EntityItem : Extensible
    {
        [ProtoMember(1)]
        public int batch { get; set; }
        [ProtoMember(2)]
        public bool is_remote { get; set; }
        [ProtoMember(3)]
        public int part { get; set; }
        [ProtoMember(4)]
        public int pid { get; set; }
    }

    [ProtoContract]
    public class PrizeInfo : Extensible
    {
        [ProtoMember(1)]
        public List<PrizeShowItem> prize_show_item { get; set; } = new List<PrizeShowItem>();
    }

    [ProtoContract]
    public class TeamScoreInfo : Extensible
    {
    }

    [ProtoContract]
    public class WinStreak : Extensible
    {
        [ProtoMember(1)]
        public int times { get; set; }
        [ProtoMember(2)]
        public int type { get; set; }
    }

    [ProtoContract]
    public class AsyncReport : Extensible
    {
    }

    [ProtoContract]
    public class AsyncPlayerInfo : Extensible
    {
    }
}
