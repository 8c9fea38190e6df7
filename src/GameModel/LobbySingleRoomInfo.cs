/*
 * Client view of one lobby room, filled from a server LobbyRoomUnitInfo and then kept current by
 * the On* notification handlers. Members are split by camp: CAMP_1V1_2 goes to prepareFightMembers
 * and any other camp goes to fightMembers, and MoveToCampList keeps that split and each member's
 * roomPos. selfView is recomputed from the local player's membership after full updates and camp
 * switches. The query methods answer whether a player can join, whether the fight list has the
 * needed size and readiness, and what name to show.
 */
using System.Collections.Generic;
using UnityEngine;
using protocol;
using GameData;

namespace GameModel
{
    // 大厅所有的房间信息
    public class LobbySingleRoomInfo
    {
        public LobbySingleRoomInfo()
        {
            // Both lists are created here, so the other methods use them without null checks.
            fightMembers = new List<MatchMemberInfo>();
            prepareFightMembers = new List<MatchMemberInfo>();
        }
        /// <summary>
        /// 更新服务器数据
        /// </summary>
        public void UpdateByServerInfo(LobbyRoomUnitInfo info, string voice_id)
        {
            // Integer flags from the server become bools by comparing with zero, so a can_watch of
            // 2 still means true.
            strRoomName = info.room_name;
            bCanWatch = info.can_watch != 0;
            lCreateTime = info.create_time;
            lRoomId = info.room_id;
            lHomeOwner = info.leader_id;
            status = (LobbyRoomStatus)info.status;
            voiceId = voice_id;
            nMatchId = info.match_id;

            watcherNum = info.watcher_nubmer;
            heatRank = info.rank;
            heatNum = info.heat_nubmer;
            level = info.level;
            bFightLimit = info.force_limit_on != 0;
            nFightLimitScore = info.fight_score_limit;

            // eMatchType is set before members are added, because MoveToCampList uses it to look
            // up each member's roomPos.
            eMatchType = (MatchType)DataLayer.Instance.matchModuleData.GetTypeByMatchId(nMatchId);
            MatchSubType matchSubType = (MatchSubType)DataLayer.Instance.matchModuleData.GetSubTypeByMatchId(nMatchId);
            // The room type comes from the match sub type alone: MatchSubType_14 means practice,
            // and every other sub type means free fight.
            room_type = matchSubType == MatchSubType.MatchSubType_14 ? LobbyRoomType.Lobby_Practice : LobbyRoomType.Lobby_FreeFight;

            bLocked = info.is_locked != 0;
            strPassword = info.password;
            battleStartTime = info.start_fight_at;

            bInvite = info.only_invite != 0;

            // Both lists are emptied and rebuilt so a full update replaces the membership;
            // CheckSelfView then runs on the rebuilt lists.
            fightMembers.Clear();
            prepareFightMembers.Clear();
            for (int i = 0; i < info.members_info.Count; i++)
            {
                AddMember(info.members_info[i]);
            }

            CheckSelfView();
        }

        MatchMemberInfo AddMember(protocol.MatchmakingMemberInfo info)
        {
            // Nothing checks for an existing entry with the same user_id, so adding a user twice
            // leaves two entries.
            MatchMemberInfo member = new MatchMemberInfo();
            // m_posIndex is copied from lobby_room_pos before UpdateInfoByServer; MoveToCampList
            // then files the member and sets its roomPos.
            member.m_posIndex = info.lobby_room_pos;
            member.UpdateInfoByServer(info);
            MoveToCampList(member);

            return member;
        }

        void CheckSelfView()
        {
            // A player in neither list is an Observer, camp CAMP_1V1_2 means Prepare, and any
            // other camp means Fight.
            MatchMemberInfo info = GetInfoById(ModelLayer.Instance.playerModel.m_nPlayerID);
            if (info == null)
            {
                selfView = RoomAngleOfView.Observer;
            }
            else
            {
                selfView = (info.camp == (int)eCampKind.CAMP_1V1_2) ? RoomAngleOfView.Prepare : RoomAngleOfView.Fight;
            }
        }
#region 队友信息
        public MatchMemberInfo GetTeamMemberInfo()
        {
            // Returns the first fight member who is not the local player, or null if there is
            // none.
            for (int i = 0; i < fightMembers.Count; i++)
            {
                if (fightMembers[i].user_id == ModelLayer.Instance.playerModel.m_nPlayerID)
                    continue;

                return fightMembers[i];
            }
            return null;
        }
#endregion
#region 服务器通知更新

        public MatchMemberInfo OnAddMember(MatchmakingMemberInfo info)
        {
            return AddMember(info);
        }

        public string OnRemoveMember(long userId)
        {
            // Each loop returns right after Remove, so enumeration never continues over the
            // changed list, which would make List throw InvalidOperationException. The result is
            // the removed member's nickname, or the empty string when the id is in neither list.
            foreach (var item in fightMembers)
            {
                if (item.user_id == userId)
                {
                    fightMembers.Remove(item);
                    return item.nickname;
                }
            }
            foreach (var item in prepareFightMembers)
            {
                if (item.user_id == userId)
                {
                    prepareFightMembers.Remove(item);
                    return item.nickname;
                }
            }
            return "";
        }

        public void OnUpdateHeatInfo(int watcher_nubmer, int rank, int heat_nubmer)
        {
            watcherNum = watcher_nubmer;
            heatRank = rank;
            heatNum = heat_nubmer;
        }
        public void OnChangeLeader(long new_leader_id)
        {
            lHomeOwner = new_leader_id;
        }
        public void OnSwitchCamp(S2CLobbySwitchCampNtf ntf)
        {
            // Each of the two users is handled on its own, and an id not in the room is skipped.
            // CheckSelfView runs afterwards because the local player may be one of them.
            MatchMemberInfo user1Info = GetInfoById(ntf.user1_id);
            if (user1Info != null)
            {
                // Camp and position change, then the member is moved to the list for its new camp
                // and roomPos is recalculated.
                user1Info.camp = ntf.user1_camp;
                user1Info.lobby_room_pos = ntf.user1_pos;
                MoveToCampList(user1Info);
            }

            MatchMemberInfo user2Info = GetInfoById(ntf.user2_id);
            if (user2Info != null)
            {
                user2Info.camp = ntf.user2_camp;
                user2Info.lobby_room_pos = ntf.user2_pos;
                MoveToCampList(user2Info);
            }

            CheckSelfView();
        }

        /// <summary>
        /// Puts the member (taken out of the list it was in, if any) into the list of its camp, at
        /// the room position of its camp and place.
        /// </summary>
        private void MoveToCampList(MatchMemberInfo member)
        {
            // Removing from both lists first keeps a member in at most one list; List.Remove on an
            // absent item just returns false.
            fightMembers.Remove(member);
            prepareFightMembers.Remove(member);
            member.roomPos = DataLayer.Instance.freeFightData.GetPosByTypeCamp(eMatchType, member.camp, member.lobby_room_pos);
            if (member.camp == (int)eCampKind.CAMP_1V1_2)
            {
                prepareFightMembers.Add(member);
            }
            else
            {
                fightMembers.Add(member);
            }
        }
        public void OnSwitchWatch(int open)
        {
            bCanWatch = open != 0;
        }
        public void OnSwitchLock(int locked, string password)
        {
            bLocked = locked != 0;
            strPassword = password;
        }

        public void OnPlayerReady(long id, int ready)
        {
            // A ready change for an id not in the room is ignored.
            MatchMemberInfo info = GetInfoById(id);
            if (info != null)
            {
                info.ready = ready != 0;
            }
        }
        public void OnChangeLevel(int _level)
        {
            level = _level;
        }
        public void OnChangeLimitFight(int isOpen, int fightScore)
        {
            bFightLimit = isOpen != 0;
            nFightLimitScore = fightScore;
        }
        public MatchMemberInfo OnChangeBuddy(long userId, int tempId, int star, int fashionID)
        {
            // Returns the updated member, or null when userId is not in the room.
            MatchMemberInfo info = GetInfoById(userId);
            if (info != null)
            {
                info.buddyUpId = tempId;
                info.buddyUpStar = star;
                info.buddyUpFashion = fashionID;
            }
            return info;
        }
#endregion

#region 查找
        public MatchMemberInfo GetInfoById(long userId)
        {
            // The fight list is searched before the prepare list, so a match there wins.
            foreach (var item in fightMembers)
            {
                if (item.user_id == userId)
                {
                    return item;
                }
            }
            foreach (var item in prepareFightMembers)
            {
                if (item.user_id == userId)
                {
                    return item;
                }
            }
            return null;
        }
        /// <summary>
        /// 根据阵营位置信息获取成员信息
        /// </summary>
        public MatchMemberInfo GetMemberInfoByPos(eCampKind targetCamp, int posIndex)
        {
            // Only the list that holds targetCamp is searched, and a member must match both camp
            // and lobby_room_pos.
            if (targetCamp == eCampKind.CAMP_1V1_2)
            {
                foreach (var item in prepareFightMembers)
                {
                    if (item.camp == (int)targetCamp && item.lobby_room_pos == posIndex)
                    {
                        return item;
                    }
                }
            }
            else
            {
                foreach (var item in fightMembers)
                {
                    if (item.camp == (int)targetCamp && item.lobby_room_pos == posIndex)
                    {
                        return item;
                    }
                }
            }

            return null;
        }
#endregion
        /// <summary>
        /// 检测玩家是否可以加入
        /// </summary>
        /// <returns></returns>
        public bool GetCanJoinRoomToBattle()
        {
            //房间上锁不能加入
            if (bLocked)
            {
                return false;
            }
            else if (status != LobbyRoomStatus.Idle)//比赛状态不能加入房间
            {
                return false;
            }

            // Past the lock and Idle checks, the room is joinable while the total of both lists is
            // below RoomMaxPlayerCount. With a maximum of 6, five members give true and six give
            // false.
            int curTotalPlayer = prepareFightMembers.Count + fightMembers.Count;
            int maxTotalPlayer = ModelLayer.Instance.lobbyRoomModel.RoomMaxPlayerCount;
            return curTotalPlayer < maxTotalPlayer;
        }
        /// <summary>
        /// 检测战斗人数是否满足
        /// </summary>
        public bool CheckFightPlayerCount()
        {
            // A 1v1 room needs exactly 2 fight members and an MNM room exactly 4, so 3 in a 1v1
            // room gives false. A Network room always passes, and any other match type fails.
            switch (eMatchType)
            {
                case MatchType.MatchType_1v1:
                    if (fightMembers.Count == 2)
                    {
                        return true;
                    }
                    break;
                case MatchType.MatchType_MNM:
                    if (fightMembers.Count == 4)
                    {
                        return true;
                    }
                    break;
                case MatchType.MatchType_Network:
                    return true;
            }
            return false;
        }

        public int GetFightPlayerCount()
        {
            return fightMembers.Count;
        }
        /// <summary>
        /// 检测是否全员已准备
        /// </summary>
        public bool CheckAllPlayerReady()
        {
            // The owner is skipped and prepare members are not checked. An owner plus one unready
            // fighter gives false, while an empty list or the owner alone gives true.
            bool retVal = true;
            foreach (var item in fightMembers)
            {
                if (item.user_id != lHomeOwner)
                {
                    retVal = retVal && item.ready;
                }
            }
            return retVal;
        }

        public string GetRoomName()
        {
            // The server name comes first. Otherwise a default built from the owner's nickname is
            // used, or the empty string if the owner is not found in the lists.
            if (!string.IsNullOrEmpty(strRoomName))
            {
                return strRoomName;
            }
            else
            {
                MatchMemberInfo leaderInfo = GetInfoById(lHomeOwner);
                if (leaderInfo != null)
                {
                    var names = leaderInfo.nickname;
                    return GetDefaultName(names);
                }
                return "";
            }
        }

        public static string GetDefaultName(string name)
        {
            // The language string for key_FreeFight_DefaultRoomName is used as the format, with
            // name as its first argument.
            return string.Format(DataExtension.GetLanguageStr("key_FreeFight_DefaultRoomName"), name);
        }


        #region serverinfo
        public string chat_channel;
        public long chat_passport;
        public long chat_passport_ex;
        public LobbyRoomType room_type;
        public MatchType eMatchType;//比赛类型
        public int nMatchId;//比赛Id
        public bool bCanWatch;//允许观战
        public bool bInvite = false;//是否需要邀请才能加入
        public long lCreateTime;//比赛创建时间
        public long lRoomId;//房间ID
        public long lHomeOwner;//房主Id
        public string strRoomName;//房间名

        public LobbyRoomStatus status;// 房间状态
        public string voiceId;

        public List<MatchMemberInfo> fightMembers;         //战斗时的队伍玩家信息
        public List<MatchMemberInfo> prepareFightMembers;  //准备区的玩家信息
        public int level;//超能力等级
        public bool bFightLimit = false;//是否限制互动力
        public int nFightLimitScore = 0;//限制战力
        public bool bLocked = false;
        public string strPassword;

        public int heatNum;
        public int heatRank;
        public int watcherNum; //观战人数

        public long battleStartTime;

        /// <summary>
        /// Stays Fight until UpdateByServerInfo or OnSwitchCamp runs CheckSelfView.
        /// </summary>
        public RoomAngleOfView selfView = RoomAngleOfView.Fight;

        #endregion

    }
}
