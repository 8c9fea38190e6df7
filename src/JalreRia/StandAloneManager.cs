/*
 * Builds battle seed data from JSON so a battle can start without the normal entry flow.
 * ConstructSeed(JsonData) copies each known key into a BattleSeedData and hands players, buddies
 * and gate items to the Parse helpers. The parameterless overload first reads
 * Resources/battle_seed.json from the data path. PlayerPreLoad then prepares monster data for
 * buddies that are not characters, and LSBattleHelper converts the seed into the form the battle
 * state takes. EnterGame runs this whole chain and switches into the battle sub-state;
 * GetLSBattleSeedData does the same from given JSON and only returns the result.
 */
using Game.Login;
using protocol;
using GameData;
using BattleLogic;
using LitJson;
using System;
using System.IO;
using UnityEngine;

namespace JalreRia
{
	public class StandAloneManager
	{
		private static StandAloneManager m_tSingleton;

		/// <summary>
		/// Each call replaces the singleton with a fresh instance. Instance returns null until this
		/// has run, and again after ReleaseInstance.
		/// </summary>
		public static StandAloneManager CreateInstance()
		{
			if (null != m_tSingleton)
			{
				m_tSingleton = null;
			}
			m_tSingleton = new StandAloneManager();
			return m_tSingleton;
		}
		public static StandAloneManager Instance() { return m_tSingleton; }
		public static void ReleaseInstance()
		{
			if (null != m_tSingleton)
			{
				m_tSingleton = null;
			}

		}
		public bool Initialized()
		{
			return true;
		}

		//临时用来测试的接口
		public void EnterGame()
		{
            // Loading type and camp are set for battle before the seed is built. The battle
            // sub-state then receives the converted seed as its only argument, and the range tip
            // is broadcast last.
            CopyEntryCtrl copyEntryCtrl = new CopyEntryCtrl();
            copyEntryCtrl.CheckLoadingType((GameStateType)GameStateType.GSTYPE_BATTLE);
			//初始为防御阵营
			Global.Messenger.Broadcast<GameData.eCampKind,int>(DgMsgID.GMSG_PLAYER_CHANGE_CAMP,GameData.eCampKind.Defend,0);

			BattleSeedData battle_seed = ConstructSeed();
			PlayerPreLoad(battle_seed);
			LSBattleSeedData ls_seed = LSBattleHelper.ConstructBattleSeed(battle_seed);
			WorldManager.Instance().m_stateGameMain.GotoSubState((int)GameStateType.GSTYPE_BATTLE, new object[1] { ls_seed });
			
			Global.Messenger.Broadcast(DgMsgID.GMSG_RANGE_TIP);
		}
		public LSBattleSeedData GetLSBattleSeedData(JsonData battleSeedJson)
		{
			BattleSeedData battle_seed = ConstructSeed(battleSeedJson);
			PlayerPreLoad(battle_seed);
			LSBattleSeedData ls_seed = LSBattleHelper.ConstructBattleSeed(battle_seed);
			return ls_seed;
		}
		private BattleSeedData ConstructSeed()
		{
			// The file is opened by plain path under Application.dataPath, not through
			// Resources.Load, so it must exist at that path at run time.
			var sr = new StreamReader(Application.dataPath + "/Resources/battle_seed.json");
			var info = sr.ReadToEnd();
			sr.Close();

			var json = JsonMapper.ToObject(info);
			if (null != json)
			{
				return ConstructSeed(json);
			}

			return null;
		}
		public BattleSeedData ConstructSeed(JsonData jsondata)
		{
			BattleSeedData battle_seed = new BattleSeedData();

			// Every top-level key is optional: a value is copied only when it is non-null,
			// otherwise the BattleSeedData default stays. The (int) casts need LitJson to hold an
			// integer there, so a float or string value fails the cast.
			if (null != jsondata["boss_cur_bedamage"])
				battle_seed.boss_cur_bedamage = (int)jsondata["boss_cur_bedamage"];
			if (null != jsondata["copy_elapse_time"])
				battle_seed.copy_elapse_time = (int)jsondata["copy_elapse_time"];
			if (null != jsondata["copy_id"])
				battle_seed.copy_id = (int)jsondata["copy_id"];
			if (null != jsondata["copy_scene_type"])
				battle_seed.copy_scene_type = (int)jsondata["copy_scene_type"];
			if (null != jsondata["diff"])
				battle_seed.diff = (int)jsondata["diff"];
			if (null != jsondata["first_stage_id"])
				battle_seed.first_stage_id = (int)jsondata["first_stage_id"];
			if (null != jsondata["frame_num"])
				battle_seed.frame_num = (int)jsondata["frame_num"];
			if (null != jsondata["group_id"])
				battle_seed.group_id = (int)jsondata["group_id"];
			if (null != jsondata["is_reconnect"])
				battle_seed.is_reconnect = (int)jsondata["is_reconnect"];
			if (null != jsondata["last_scene_id"])
				battle_seed.last_scene_id = (int)jsondata["last_scene_id"];
			if (null != jsondata["level_id"])
				battle_seed.level_id = (int)jsondata["level_id"];
			if (null != jsondata["mythic_level"])
				battle_seed.mythic_level = (int)jsondata["mythic_level"];

			if (null != jsondata["mythic_words"])
			{
				// A present mythic_words array needs index and word in every entry; these inner
				// keys are not null-checked.
				foreach (JsonData mythic_word_data in jsondata["mythic_words"])
				{
					MythicWordItm mythicWordItm = new MythicWordItm();
					mythicWordItm.index = (int)mythic_word_data["index"];
					mythicWordItm.word = (int)mythic_word_data["word"];
					battle_seed.mythic_words.Add(mythicWordItm);
				}
			}
			if (null != jsondata["next_door_id"])
				battle_seed.next_door_id = (int)jsondata["next_door_id"];
			if (null != jsondata["peak_hp"])
				battle_seed.peak_hp = (int)jsondata["peak_hp"];
			if (null != jsondata["peak_normal_attach"])
				battle_seed.peak_normal_attach = (int)jsondata["peak_normal_attach"];
			if (null != jsondata["peak_normal_defense"])
				battle_seed.peak_normal_defense = (int)jsondata["peak_normal_defense"];
			if (null != jsondata["peak_skill_attach"])
				battle_seed.peak_skill_attach = (int)jsondata["peak_skill_attach"];
			if (null != jsondata["peak_skill_defense"])
				battle_seed.peak_skill_defense = (int)jsondata["peak_skill_defense"];
			if (null != jsondata["players"])
			{
				foreach (JsonData player_seed_data in jsondata["players"])
				{
					battle_seed.players.Add(ParsePlayerSeedData(player_seed_data));
				}
			}
			if (null != jsondata["random_seed"])
				battle_seed.random_seed = (int)jsondata["random_seed"];
			if (null != jsondata["room_id"])
			{
				// room_id is read as a signed 64-bit value and reinterpreted as unsigned. Values
				// up to Int64.MaxValue pass unchanged, while -1 would become 18446744073709551615.
				Int64 dt = (Int64)jsondata["room_id"];
				battle_seed.room_id = (UInt64)dt;
			}

			if (null != jsondata["scene_bufflist"])
			{
				foreach (JsonData scene_bufflist in jsondata["scene_bufflist"])
				{
					// Scene buff entries are bare integers, not objects.
					battle_seed.scene_bufflist.Add((int)scene_bufflist);
				}
			}
			if (null != jsondata["self_seat_id"])
				battle_seed.self_seat_id = (int)jsondata["self_seat_id"];
			if (null != jsondata["type"])
				battle_seed.type = (int)jsondata["type"];
			return battle_seed;
		}

		GateItemInfo ParseGateItemInfo(JsonData data)
		{
			GateItemInfo gateItemInfo = new GateItemInfo();
			if (null != data["count"])
				gateItemInfo.count = (int)data["count"];
			if (null != data["effs"])
			{
				foreach (JsonData eff_data in data["effs"])
				{
					ItemEffInfo effInfo = new ItemEffInfo();
					effInfo.item_eff_id = (int)eff_data["item_eff_id"];
					effInfo.item_lvl = (int)eff_data["item_lvl"];
					gateItemInfo.effs.Add(effInfo);
				}
			}
			if (null != data["is_forever"])
				gateItemInfo.is_forever = (int)data["is_forever"] != 0;
			if (null != data["is_new"])
				gateItemInfo.is_new = (int)data["is_new"];
			if (null != data["item_guid"])
				gateItemInfo.item_guid = System.Int64.Parse(data["item_guid"].ToString());
			if (null != data["item_id"])
				gateItemInfo.item_id = (int)data["item_id"];
			if (null != data["level"])
				gateItemInfo.level = (int)data["level"];
			if (null != data["pcount"])
				gateItemInfo.pcount = (int)data["pcount"];
			if (null != data["pos_index"])
				gateItemInfo.pos_index = (int)data["pos_index"];
			if (null != data["star_level"])
				gateItemInfo.star_level = (int)data["star_level"];
			if (null != data["status"])
				gateItemInfo.status = (int)data["status"];
			if (null != data["time_limit"])
				gateItemInfo.time_limit = (int)data["time_limit"];
			return gateItemInfo;
		}

		BuddySeedData ParseBuddySeedData(JsonData data)
		{
			BuddySeedData buddySeedData = new BuddySeedData();
			if (null != data["artifact_gongji_ratio"])
				buddySeedData.artifact_gongji_ratio = (int)data["artifact_gongji_ratio"];
			if (null != data["artifact_grade"])
				buddySeedData.artifact_grade = (int)data["artifact_grade"];
			if (null != data["artifact_level"])
				buddySeedData.artifact_level = (int)data["artifact_level"];
			if (null != data["artifact_quality"])
				buddySeedData.artifact_quality = (int)data["artifact_quality"];
			if (null != data["artifact_template_id"])
				buddySeedData.artifact_template_id = (int)data["artifact_template_id"];
			if (null != data["buddy_cur_energy"])
				buddySeedData.buddy_cur_energy = (int)data["buddy_cur_energy"];
			if (null != data["buddy_cur_life"])
			{
				// Uses the same ToString-and-parse route as item_guid.
				long parse = System.Int64.Parse(data["buddy_cur_life"].ToString());
				buddySeedData.buddy_cur_life = parse;
			}

			if (null != data["buddy_cur_rage"])
				buddySeedData.buddy_cur_rage = (int)data["buddy_cur_rage"];
			if (null != data["buddy_guid"])
				buddySeedData.buddy_guid = (long)data["buddy_guid"];
			if (null != data["buddy_talent"])
			{
				// A present buddy_talent must carry both guid and talentids; only the outer key is
				// checked.
				var bTalent = data["buddy_talent"];
				buddySeedData.buddy_talent = new protocol.BuddyAttrTalent();
				buddySeedData.buddy_talent.guid = (long)bTalent["guid"];
				foreach(JsonData talentid in bTalent["talentids"])
				{
					buddySeedData.buddy_talent.talentids.Add((int)talentid);
				}
			}
			if (null != data["hp_percent"])
				buddySeedData.hp_percent = (int)data["hp_percent"];
			// is_autofight and is_lost must be JSON booleans, unlike is_forever, which is an
			// integer.
			if (null != data["is_autofight"])
				buddySeedData.is_autofight = (bool)data["is_autofight"];
			if (null != data["is_lost"])
				buddySeedData.is_lost = (bool)data["is_lost"];
			if (null != data["passive_skill"])
			{
				// The passive skill is one object with cd, id and level, the same shape as each
				// entry of skills.
				SkillSeed passive_skill = new SkillSeed();
				passive_skill.cd = (int)data["passive_skill"]["cd"];
				passive_skill.id = (int)data["passive_skill"]["id"];
				passive_skill.level = (int)data["passive_skill"]["level"];
				buddySeedData.passive_skill = passive_skill;
			}
			if (null != data["props"])
			{
				foreach (JsonData propsData in data["props"])
				{
					BattlePropItem battlePropItem = new BattlePropItem();
					battlePropItem.id = (int)propsData["id"];
					battlePropItem.value = (int)propsData["value"];
					buddySeedData.props.Add(battlePropItem);
				}
			}
			if (null != data["skills"])
			{
				foreach (JsonData skill_data in data["skills"])
				{
					SkillSeed skillSeed = new SkillSeed();
					skillSeed.cd = (int)skill_data["cd"];
					skillSeed.id = (int)skill_data["id"];
					skillSeed.level = (int)skill_data["level"];
					buddySeedData.skills.Add(skillSeed);
				}
			}
			if (null != data["swop_cd"])
				buddySeedData.swop_cd = (int)data["swop_cd"];
			if (null != data["swop_round"])
				buddySeedData.swop_round = (int)data["swop_round"];
			if (null != data["template_id"])
				buddySeedData.template_id = (int)data["template_id"];
			return buddySeedData;
		}

		PlayerSeedData ParsePlayerSeedData(JsonData data)
		{
			PlayerSeedData playerSeedData = new PlayerSeedData();
			if (null != data["break_through"])
				playerSeedData.break_through = (int)data["break_through"];
			if (null != data["buddys"])
			{
				foreach (JsonData buddy_data in data["buddys"])
				{
					// Buddies and gate items are parsed by the helpers above, one per array
					// element, in array order.
					playerSeedData.buddys.Add(ParseBuddySeedData(buddy_data));
				}
			}
			if (null != data["camp"])
				playerSeedData.camp = (int)data["camp"];
			if (null != data["cur_left_star"])
				playerSeedData.cur_left_star = (int)data["cur_left_star"];
			if (null != data["cur_right_star"])
				playerSeedData.cur_right_star = (int)data["cur_right_star"];
			if (null != data["cur_star"])
				playerSeedData.cur_star = (int)data["cur_star"];
			if (null != data["fight_score"])
				playerSeedData.fight_score = (int)data["fight_score"];
			if (null != data["gate"])
			{
				foreach (JsonData gate_data in data["gate"])
				{
					playerSeedData.gate.Add(ParseGateItemInfo(gate_data));
				}
			}
			if (null != data["is_robot"])
				playerSeedData.is_robot = (int)data["is_robot"];
			if (null != data["level"])
				playerSeedData.level = (int)data["level"];
			if (null != data["nick_name"])
				playerSeedData.nick_name = (string)data["nick_name"];
			if (null != data["player_guid"])
				playerSeedData.player_guid = (long)data["player_guid"];
			if (null != data["pos_index"])
				playerSeedData.pos_index = (int)data["pos_index"];
			if (null != data["robot_attach_percent"])
				playerSeedData.robot_attach_percent = (int)data["robot_attach_percent"];
			if (null != data["robot_defense_percent"])
				playerSeedData.robot_defense_percent = (int)data["robot_defense_percent"];
			if (null != data["robot_hp_percent"])
				playerSeedData.robot_hp_percent = (int)data["robot_hp_percent"];
			if (null != data["rouse"])
				playerSeedData.rouse = (int)data["rouse"];
			if (null != data["seat_index"])
				playerSeedData.seat_index = (int)data["seat_index"];
			if (null != data["section_exp"])
				playerSeedData.section_exp = (int)data["section_exp"];
			// A text search of the serialized player guards that the key is present before it is
			// indexed. The null check then skips an explicit null.
			if(data.ToJson().Contains("master_show_info"))
				if (null != data["master_show_info"])
				{
					playerSeedData.master_show_info = new protocol.MasterShowInfo();
					playerSeedData.master_show_info.image = (int)data["master_show_info"]["image"];
					playerSeedData.master_show_info.head_icon = (int)data["master_show_info"]["head_icon"];
					playerSeedData.master_show_info.head_frame = (int)data["master_show_info"]["head_frame"];
					playerSeedData.master_show_info.title_id = (int)data["master_show_info"]["title_id"];
				}
			return playerSeedData;
		}

		private void PlayerPreLoad(BattleSeedData battle_seed)
		{
		
			// For every buddy of every player, a template found in the buddy table whose kind is
			// not "CharacterEntity" gets its monster data parsed into the shared entity temp data.
			// Templates missing from the table are skipped. A template shared by several buddies
			// is parsed once per buddy.
			var this_data = DataLayer.Instance.entityTempData;

			int pcount = battle_seed.players.Count;
			for (int i = 0; i < pcount; ++i)
			{


				var pData = battle_seed.players[i];
				foreach (var bData in pData.buddys)
				{

					Tableload.StrucCTblBuddy buddyTable;
					if (tablemgr.Instance.g_oTblBuddy.m_hTblBuddy.TryGetValue(bData.template_id, out buddyTable))
					{
						if (buddyTable.m_strKind != "CharacterEntity")
						{
							this_data.ParseMonsterData( bData.template_id);
						}

					}
				}
			}
		}
	}
}
