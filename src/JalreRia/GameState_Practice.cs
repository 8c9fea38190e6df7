/*
 * Builds a practice battle locally instead of receiving a seed from a server. OnStateBegin takes a
 * List<int> of hero template ids from parameter[0]. It fills a BattleSeedData with fixed values
 * and one player, made from the local guid and nickname, whose buddies come from those templates.
 * It converts the result with ConstructBattleSeed and starts the base battle state with that
 * converted seed as its only parameter. Ending the state broadcasts UI-restore messages, lets the
 * base end, destroys the battle framework and removes the scene objects that were created at
 * begin.
 */
namespace JalreRia
{
    using CityGameView;
    using GameData;
    using GameModel;
    using protocol;
    using System;
    using System.Collections.Generic;

    public class GameState_Practice : GameStateLSBattle
    {
        public GameState_Practice(int stateid, State parent) : base(stateid, parent, GameData.FrameworkType.FT_Practice)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            // parameter[0] must be a List<int>, or the cast throws. An empty list produces a
            // player with no buddies.
            List<int> intList = (List<int>) parameter[0];
            BattleSeedData data = this.ConstructSeed(intList);
            LSBattleSeedData andUpInitBattleSeed = BattleLogic.LSBattleHelper.ConstructBattleSeed(data);
            // The base state receives only the converted seed, not the caller's original
            // parameters.
            base.OnStateBegin(new object[] { andUpInitBattleSeed });
            // Scene objects are initialised after the base battle state has begun, and they are
            // deleted again at the end of OnStateEnd.
            RuntimeRoleMatCheck.InitSceneObj();
        }

        /// <summary>
        /// All seed fields except the player, the random seed and the buddy fashion ids are fixed
        /// constants.
        /// </summary>
        public BattleSeedData ConstructSeed(List<int> heroList)
        {
            BattleSeedData data = new BattleSeedData();
            data.boss_cur_bedamage = 0;
            data.copy_elapse_time = 0;
            data.copy_id = 0xc351;
            data.copy_scene_type = 30;
            data.diff = 1;
            data.first_stage_id = 0x7a12b;
            data.frame_num = 0;
            data.group_id = 500;
            data.is_reconnect = 0;
            data.last_scene_id = 0;
            data.level_id = 0;
            data.mythic_level = 1;
            data.next_door_id = 1;
            data.peak_hp = 450000;
            data.peak_normal_attach = 1;
            data.peak_normal_defense = 0x20d0;
            data.peak_skill_attach = 1;
            data.peak_skill_defense = 0x20d0;
            // The local player's guid and nickname come from the player model.
            long playerAttrInt = ModelLayer.Instance.playerModel.GetPlayerAttrInt64(PlayerAttrID.ePA_Guid);
            string playerAttrString = ModelLayer.Instance.playerModel.GetPlayerAttrString(PlayerAttrID.ePA_NickName);
            // The player is added with camp 1 and seat 0, which matches self_seat_id 0 set below.
            data.players.Add(this.ParsePlayerSeedData(playerAttrInt, playerAttrString, 1, 0, heroList));
            // The client timestamp is divided by 100 before the cast to int. For example, 1234567
            // becomes 12345. A quotient beyond int range is truncated by the unchecked cast.
            data.random_seed = (int) (TimeUtil.ClientTimeStamp / ((long) 100));
            data.room_id = 20011001370000008UL;
            data.self_seat_id = 0;
            data.type = 30;
            // Fashion ids are filled in after the buddies are built, by looking up each buddy's
            // template_id in the hero model.
            List<BuddySeedData> buddys = data.players[0].buddys;
            foreach (BuddySeedData data2 in buddys)
            {
                int attrValueInt = ModelLayer.Instance.heroModel.GetAttrValueInt(data2.template_id, AttrID.eAT_Fashion_id);
                data2.fashion_id = attrValueInt;
            }
            return data;
        }

        /// <summary>
        /// The UI broadcasts run first. The framework is destroyed only after base.OnStateEnd has
        /// run, and scene objects are removed last.
        /// </summary>
        protected override void OnStateEnd()
        {
            Global.Messenger.Broadcast<int, object[]>(DgMsgID.MSG_ESCAPE_MENU_BTN_SHOW, 0x305, new object[] { false });
            Global.Messenger.Broadcast<eUseEnvir>(DgMsgID.MSG_ENVIR_USE_SETTING, eUseEnvir.Update_Combat);
            Global.Messenger.Broadcast(DgMsgID.MSG_SHOW_ALLUI);
            Global.Messenger.Broadcast(DgMsgID.MSG_REMOVE_BLACK_FORCE_UI);
            Global.Messenger.Broadcast(DgMsgID.MSG_REMOVE_SETTING_FORCE_PANEL);
            Global.Messenger.Broadcast(DgMsgID.MSG_REMOVE_LOCK_STATE_FORCE_OBJ);
            base.OnStateEnd();
            // The field is nulled after Destroy, so a second end does not destroy the framework
            // again.
            if (base.lsFramework != null)
            {
                base.lsFramework.Destroy();
                base.lsFramework = null;
            }
            RuntimeRoleMatCheck.DeleteSceneObj();
        }

        protected override void OnStateInit()
        {
            base.OnStateInit();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        /// Builds one buddy from template data. The guid is 20011001100000 plus the template id;
        /// for example, id 1001 gives 20011001101001. If GetBuddyJhByTplID returns null, or the
        /// entity template is not a HeroTplData (so 'as' yields null), the member access that
        /// follows throws NullReferenceException.
        /// </summary>
        private BuddySeedData ParseBuddySeedData(int id)
        {
            DataLayer instance = DataLayer.Instance;
            BuddySeedData t = new BuddySeedData();
            t.artifact_gongji_ratio = 0;
            t.artifact_grade = 0;
            t.artifact_level = 0;
            t.artifact_quality = 0;
            t.artifact_template_id = 0;
            t.buddy_cur_energy = 0;
            t.buddy_cur_life = 0L;
            t.buddy_cur_rage = 0x3e8;
            t.buddy_guid = 20011001100000L + id;
            t.buddy_talent = new BuddyAttrTalent();
            t.hp_percent = 0x3e8;
            t.is_autofight = false;
            t.is_lost = false;
            GameData.BuddyJH buddyJhByTplID = instance.entityTempData.GetBuddyJhByTplID(id);
            int index = 0;
            // Each base attribute's key and value is copied in order into a battle property.
            while (index < buddyJhByTplID.baseAttrList.Count)
            {
                BattlePropItem item = new BattlePropItem();
                item.id = buddyJhByTplID.baseAttrList[index].nKey;
                item.value = buddyJhByTplID.baseAttrList[index].nValue;
                t.props.Add(item);
                index++;
            }
            SkillLevelTempData skillLevelTplata = DataLayer.Instance.skillLevelTplata;
            HeroTplData entityTempByID = instance.entityTempData.GetEntityTempByID(id) as HeroTplData;
            // Only the skill list stored under key 0 is used for the buddy's skills.
            List<int> list = entityTempByID.dicListSkill[0];
            for (int i = 0; i < list.Count; i++)
            {
                SkillLevelBaseData skillLevelData = skillLevelTplata.GetSkillLevelData(list[i]);
                // Skill ids that have no level data are skipped. Every skill added starts at level
                // 0 with the cooldown from its config.
                if (skillLevelData != null)
                {
                    SkillSeed item = new SkillSeed();
                    item.id = list[i];
                    item.cd = skillLevelData.configData.m_nCD;
                    item.level = 0;
                    t.skills.Add(item);
                }
            }
            t.swop_cd = 5;
            t.swop_round = 0;
            t.template_id = id;
            return t;
        }

        /// <summary>
        /// Adds one buddy per hero id, in list order. A repeated id produces a repeated buddy with
        /// the same guid.
        /// </summary>
        private PlayerSeedData ParsePlayerSeedData(long player_guid, string name, int camp, int seatIndex, List<int> heroId)
        {
            PlayerSeedData t = new PlayerSeedData();
            t.break_through = 90;
            for (int i = 0; i < heroId.Count; i++)
            {
                t.buddys.Add(this.ParseBuddySeedData(heroId[i]));
            }
            t.camp = camp;
            t.cur_left_star = 1;
            t.cur_right_star = 1;
            t.cur_star = 1;
            t.fight_score = 0;
            t.is_robot = 0;
            t.level = 100;
            t.nick_name = name;
            t.player_guid = player_guid;
            t.pos_index = 1;
            t.robot_attach_percent = 0;
            t.robot_defense_percent = 0;
            t.robot_hp_percent = 0;
            t.rouse = 70;
            t.seat_index = seatIndex;
            t.section_exp = 0;
            t.master_show_info = null;
            return t;
        }
    }
}
