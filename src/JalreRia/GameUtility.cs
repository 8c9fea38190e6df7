/*
 * Static helpers for battle, map and settings code. None of them keep state of their own; they
 * read shared singletons such as the table manager, the model layer and the message broadcaster.
 * GetSign turns a score request into an MD5 hex signature built over a fixed, ampersand-joined
 * field order. The show and hide methods only broadcast UI controller names on set or unset
 * messages. Unlock checks go from a town or map row to a condition string, which the private
 * parser splits into typed clauses and tests against copy or group star progress. Position getters
 * feed table strings to ParseVec, which yields fixed-point vectors, and fall back to LSVector.Zero
 * when a lookup fails.
 */
using System;
using BattleLogic;
using GameData;
using LitJson;
using SceneBridge;
using System.Text;
using System.Security.Cryptography;

namespace JalreRia
{
    public class GameUtility
    {
		/// <summary>
		/// Builds the signed string from request fields in a fixed order: battle_room_id comes
		/// first with no separator, and every later value is prefixed by "&amp;". Changing the
		/// order, a separator or how any value is formatted changes the resulting digest.
		/// </summary>
		public static string GetSign(protocol.C2SBattleGetScoreRequest request)
		{
			string strSource = "";
			strSource = String.Format("{0}{1}", strSource, request.battle_room_id);
			strSource = String.Format("{0}&{1}", strSource, request.boss_cur_hp);
			strSource = String.Format("{0}&{1}", strSource, request.boss_cur_hp_per);
			strSource = String.Format("{0}&{1}", strSource, request.boss_sum_damage);
			strSource = String.Format("{0}&{1}", strSource, request.boss_sum_hp);
			strSource = String.Format("{0}&{1}", strSource, request.change_buddy_cnt);

			strSource = String.Format("{0}&{1}", strSource, request.dead_buddy_count);
			strSource = String.Format("{0}&{1}", strSource, request.hp_per);
			// Booleans are written explicitly as lowercase "true" or "false" rather than through
			// default bool formatting, which would capitalize them.
			strSource = String.Format("{0}&{1}", strSource, request.is_perfect_win ? "true" : "false");
			// is_winner is normalized so that exactly 1 gives "1" and any other value gives "0".
			strSource = String.Format("{0}&{1}", strSource, request.is_winner == 1 ? "1" : "0");
			strSource = String.Format("{0}&{1}", strSource, request.killed_unit_cnt);
			strSource = String.Format("{0}&{1}", strSource, request.min_life_percent);
			strSource = String.Format("{0}&{1}", strSource, request.monster_groups);
			strSource = String.Format("{0}&{1}", strSource, request.score_effect);
			strSource = String.Format("{0}&{1}", strSource, request.time);

			// Each team entry adds gid then life, and each item adds template_id then count, in
			// list order. An empty list adds nothing, and a null list would throw in the foreach.
			foreach (var item in request.team_hp)
			{
				strSource = String.Format("{0}&{1}", strSource, item.gid);
				strSource = String.Format("{0}&{1}", strSource, item.life);
			}

			foreach (var item in request.items)
			{
				strSource = String.Format("{0}&{1}", strSource, item.template_id);
				strSource = String.Format("{0}&{1}", strSource, item.count);
			}

			LSLog.Log(default(LSLogTag), string.Format("签名字符串为：{0}", strSource));
			// Hashes the UTF-8 bytes of the string with MD5, which yields 16 bytes, and writes
			// each byte as uppercase hex.
			MD5 mD = MD5.Create();
			byte[] bytes = mD.ComputeHash(Encoding.UTF8.GetBytes(strSource.ToString()));
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < bytes.Length; i++)
			{
				string str = bytes[i].ToString("X");
				// Format "X" drops a leading zero, so single-digit values are padded to keep two
				// characters per byte. For example 0x0A becomes "A" and then "0A", so the result
				// is always 32 characters.
				if (str.Length == 1)
				{
					stringBuilder.Append("0");
				}
				stringBuilder.Append(str);
			}
			string strSign = stringBuilder.ToString();
			LSLog.Log(default(LSLogTag), string.Format("签名为：{0}", strSign));
			return strSign;
		}

		/// <summary>
		/// Shows the small map only when the copy row for the pvm model's current copy id has
		/// m_nShowSmallMap equal to 1; any other value returns without broadcasting.
		/// </summary>
		public static void ShowLevelSmallMap() {
			int curCopyId = GameModel.ModelLayer.Instance.pvmModel.m_curCopyId;
			var copy = tablemgr.Instance.g_oTblCopy.Get(curCopyId);
			if (copy.m_nShowSmallMap != 1)
				return;
			Global.Messenger.Broadcast(DgMsgID.Set_Level_Map_UI, "UILevelSmallMapCtrl");
		}

		public static void HideLevelSmallMap() {
			Global.Messenger.Broadcast(DgMsgID.UnSet_Level_Map_UI, "UILevelSmallMapCtrl");
		}

		/// <summary>
		/// Both branches broadcast the same monster blood bar controller, so the copy type does not
		/// change what is shown.
		/// </summary>
		public static void ShowMonsterBlood() {
			CopyAndSceneType copyType = WorldManager.Instance().CurLSGame.CurCopy.GetCopyType();
			if (copyType == CopyAndSceneType.Turntable) {
				Global.Messenger.Broadcast(DgMsgID.Set_Level_Map_UI, "UIBattleMonsterBloodBarCtrl");
			} else {
				Global.Messenger.Broadcast(DgMsgID.Set_Level_Map_UI, "UIBattleMonsterBloodBarCtrl");
			}
		}
		/// <summary>
		/// Unsets both battle blood controllers, so whichever one was shown gets removed.
		/// </summary>
		public static void HideMonsterBlood() {
			Global.Messenger.Broadcast(DgMsgID.UnSet_Level_Map_UI, "UIBattleBloodCtrl");
			Global.Messenger.Broadcast(DgMsgID.UnSet_Level_Map_UI, "UIBattleMonsterBloodBarCtrl");
		}


		/// <summary>
		/// Returns false instead of failing when the world map model is not available yet.
		/// </summary>
		public static bool IsArrivedMapCity(int mapId)
        {
            if (GameModel.ModelLayer.Instance.worldMapModel != null)
            {
                return GameModel.ModelLayer.Instance.worldMapModel.IsArrivedMapCity(mapId);
            }
            return false;
        }

        /// <summary>
        /// A town id missing from the town table counts as locked; otherwise the town's condition
        /// string decides.
        /// </summary>
        public static bool IsUnlockTown(int townId)
        {
            var stTown = tablemgr.Instance.g_oTblTown.Get(townId);

            if (stTown != null)
            {
                return IsUnlockByCondition(stTown.m_strCondition);
            }
            return false;
        }

        /// <summary>
        /// Goes from the map row to its m_nSceneID, looks that up as a town and evaluates the
        /// town's condition. A missing map row or town row counts as locked.
        /// </summary>
        public static bool IsUnlockMapCity(int mapId)
        {
            var mapDic = tablemgr.Instance.g_oTblMap.m_hTblMap;
            Tableload.StrucCTblMap stMap;
            if (mapDic.TryGetValue(mapId, out stMap))
            {
                var stTown = tablemgr.Instance.g_oTblTown.Get(stMap.m_nSceneID);
                if (stTown != null)
                {
                    return IsUnlockByCondition(stTown.m_strCondition);
                }
            }
            return false;
        }
        /// <summary>
        /// 通过条件检查是否解锁（condtion格式 type,conval1,conval2;type,condevall,conval2）
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        private static bool IsUnlockByCondition(string condition)
        {
            // A null condition means there is no requirement, so the target is unlocked.
            if (condition == null)
            {
                return true;
            }
            // Splits on both ';' and the double-quote character, so surrounding quotes only
            // produce extra segments. Those segments, and any other without exactly three
            // comma-separated parts, are skipped, which is also why an empty string unlocks.
            string[] strSplit = condition.Split(new char[] { ';', '"' });
            if (strSplit != null && strSplit.Length > 0)
            {
                for (int i = 0; i < strSplit.Length; ++i)
                {
                    string[] strValues = strSplit[i].Split(new char[] { ',' });
                    if (strValues != null && strValues.Length == 3)
                    {
                        // Clauses are combined with AND, and the first failing clause returns
                        // false. For example, "1,101,3;2,5,10" needs star level 3 on copy 101 and
                        // 10 stars in group 5. Non-numeric parts make int.Parse throw.
                        int condType = int.Parse(strValues[0]);
                        int cond1 = int.Parse(strValues[1]);
                        int cond2 = int.Parse(strValues[2]);
                        bool bUnLock = IsUnlockByCondition(condType, cond1, cond2);
                        if (!bUnLock)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        private static bool IsUnlockByCondition(int condType, int conValue1, int conValue2)
        {
            // Starts as false, so any type other than 1 or 2, and any missing row or progress
            // data, leaves the clause locked.
            bool bOpen = false;
            if (condType == 1) //副本
            {
                var curCopy = tablemgr.Instance.g_oTblCopy.Get(conValue1);
                if (curCopy != null)
                {
                    // The copy's m_strIndex must have at least two ';'-separated parts; the first
                    // is the group id needed to fetch the player's CopyData.
                    string[] strIndex = curCopy.m_strIndex.Split(new char[] { ';' });
                    if (strIndex != null && strIndex.Length >= 2)
                    {
                        int groupID = int.Parse(strIndex[0]);
                        CopyData data;
                        GameModel.ModelLayer.Instance.pvmModel.GetCopyData(groupID, conValue1, out data);
                        if (data != null)
                        {
                            // Compares the normal-difficulty star level with the required value;
                            // an equal value counts as unlocked.
                            bOpen = data.GetStarLevel(NewCopyLevel.LV_Normal) >= conValue2;
                        }
                    }
                }
            }
            else if (condType == 2)
            {
                GroupItemData data;
                GameModel.ModelLayer.Instance.pvmModel.GetGroupData(conValue1, out data);
                if (data != null)
                {
                    // A type 2 clause passes when the group's normal-difficulty star count reaches
                    // conValue2.
                    bOpen = data.GetStarNum(NewCopyLevel.LV_Normal) >= conValue2;
                }
            }
            return bOpen;
        }

        /// <summary>
        /// 根据解锁条件获取提示名称
        /// </summary>
        /// <param name="townId"></param>
        /// <returns></returns>
        public static string GetConditionTipByTownId(int townId)
        {
            // Walks the same clause format as the unlock parser but ignores the required star
            // value. It returns a display name for the first type 1 or type 2 clause whose lookup
            // succeeds: copy names come from the scene directory info and group names from the
            // group table.
            var stTown = tablemgr.Instance.g_oTblTown.Get(townId);
            if (stTown != null)
            {
                if (stTown.m_strCondition == null)
                {
                    // A null condition gives an empty string, the same result as an unknown town
                    // or a condition with no nameable clause.
                    return "";
                }
                string[] strSplit = stTown.m_strCondition.Split(new char[] { ';', '"' });
                if (strSplit != null && strSplit.Length > 0)
                {
                    for (int i = 0; i < strSplit.Length; ++i)
                    {
                        string[] strValues = strSplit[i].Split(new char[] { ',' });
                        if (strValues != null && strValues.Length == 3)
                        {
                            int condType = int.Parse(strValues[0]);
                            int cond1 = int.Parse(strValues[1]);
                            if (condType == 1)
                            {
                                var tips = GameData.DataLayer.Instance.sceneDirInfo.GetBattleTitleInfo(cond1);
                                if (tips != null)
                                {
                                    return tips.strCopyName;
                                }
                            }
                            else if (condType == 2)
                            {
                                var groupInfo = tablemgr.Instance.g_oTblGroup.Get(cond1);
                                if (groupInfo != null)
                                {
                                    return groupInfo.m_strName;
                                }
                            }
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取Npc的位置
        /// </summary>
        /// <param name="npcId"></param>
        /// <returns></returns>
        public static LSVector GetNpcPos(int npcId)
        {
            // An NPC id missing from the table yields LSVector.Zero, so a missing NPC reads as the
            // origin.
            var npcInfo = tablemgr.Instance.g_oTblTownNpc.Get(npcId);
            if (npcInfo != null)
            {
                return ParseVec(npcInfo.m_strPosition);
            }
            return LSVector.Zero;
        }

        public static LSVector GetJumpPointPos(int jumpId)
        {
            var jumpDic = tablemgr.Instance.g_oTblJumpPoint.m_hTblJumpPoint;
            Tableload.StrucCTblJumpPoint structJump;
            if (jumpDic.TryGetValue(jumpId, out structJump))
            {
                return ParseVec(structJump.m_strPosition);
            }
            return LSVector.Zero;
        }

        public static LSVector GetJumpPointBornPos(int jumpId)
        {
            var jumpDic = tablemgr.Instance.g_oTblJumpPoint.m_hTblJumpPoint;
            Tableload.StrucCTblJumpPoint structJump;
            if (jumpDic.TryGetValue(jumpId, out structJump))
            {
                // Born positions are stored as a '|'-separated string once quotes are stripped,
                // and only the second part is parsed. For example, "x|1.5,0,2" yields the vector
                // from "1.5,0,2"; fewer than two parts yields Zero.
                string [] tempStr = structJump.m_strBornPos.Replace("\"", "").Split(new char[] { '|' });
                if (tempStr.Length >= 2)
                {
                    return ParseVec(tempStr[1]);
                }
            }
            return LSVector.Zero;
        }
        
        public static LSVector GetTownBornPos(int townId)
        {
            LSVector pos = LSVector.Zero;
            var stTown = tablemgr.Instance.g_oTblTown.Get(townId);
            if (stTown != null)
            {
                pos = ParseVec(stTown.m_strBornPosition);
            }
            return pos;
        }
        /// <summary>
        /// Strips quotes, splits on splitMark and needs at least three parts; extra parts are
        /// ignored and fewer gives Zero. Each float is scaled by 10000 and truncated to long, so
        /// "1.5,0,-2.25" becomes (15000, 0, -22500). strVec must not be null.
        /// </summary>
        public static LSVector ParseVec(string strVec, char splitMark = ',')
        {
            LSVector vec = LSVector.Zero;
            strVec = strVec.Replace("\"", "");
            string[] vecStr = strVec.Split(new char[] { splitMark });

            if (vecStr.Length < 3) return vec;

            vec.x = (long)(float.Parse(vecStr[0]) * 10000f);
            vec.y = (long)(float.Parse(vecStr[1]) * 10000f);
            vec.z = (long)(float.Parse(vecStr[2]) * 10000f);

            return vec;
        }

        /// <summary>
        /// Parses the same way as ParseVec but keeps plain floats for a Unity vector; fewer than
        /// two parts returns Vector2.zero.
        /// </summary>
        public static UnityEngine.Vector2 ParseVector2(string strVec, char splitMark = ',')
        {
            UnityEngine.Vector2 vec = UnityEngine.Vector2.zero;
            strVec = strVec.Replace("\"", "");
            string[] vecStr = strVec.Split(new char[] { splitMark });

            if (vecStr.Length < 2) return vec;

            vec.x = float.Parse(vecStr[0]);
            vec.y = float.Parse(vecStr[1]);

            return vec;
        }

        /// <summary>
        /// The three-component version of ParseVector2; fewer than three parts returns Vector3.zero
        /// and extra parts are ignored.
        /// </summary>
        public static UnityEngine.Vector3 ParseVector3(string strVec, char splitMark = ',')
        {
            UnityEngine.Vector3 vec = UnityEngine.Vector3.zero;
            strVec = strVec.Replace("\"", "");
            string[] vecStr = strVec.Split(new char[] { splitMark });

            if (vecStr.Length < 3) return vec;

            vec.x = float.Parse(vecStr[0]);
            vec.y = float.Parse(vecStr[1]);
            vec.z = float.Parse(vecStr[2]);

            return vec;
        }

        /// <summary>
        /// 获取当前平台
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentPlatform()
        {
            // Any platform other than Android or the iPhone player, editors included, keeps the
            // "Windows" default.
            string curPlatform = "Windows";
            switch (UnityEngine.Application.platform)
            {
                case UnityEngine.RuntimePlatform.Android:
                    curPlatform = "Android";
                    break;
                case UnityEngine.RuntimePlatform.IPhonePlayer:
                    curPlatform = "iOS";
                    break;
                case UnityEngine.RuntimePlatform.WindowsPlayer:
                    curPlatform = "Windows";
                    break;
            }
            return curPlatform;
        }
    }
}
