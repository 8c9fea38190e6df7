/*
 * Tracks a two-guild promotion fight: the members of both guilds, which member of each side is
 * currently fighting, the latest round result, MVP figures and users marked offline.
 * InitFightRecordInfo first runs Reset, then splits one server member list into side A (members of
 * the local player's own guild) and side B (everyone else). Messenger listeners registered in
 * Initialized store round results, re-sync the current pair from observer data, move the camera
 * and show only the two current fighters. Scene entities are not stored per member; they are
 * looked up from each member's cur_char through the current entity manager on every access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalreRia;
using GameData;
using protocol;
using UnityEngine;

namespace GameModel
{
    /// <summary>
    /// Manager subclass whose message listeners are active between Initialized and Finalized;
    /// member lists and indices are per fight and are rebuilt by InitFightRecordInfo.
    /// </summary>
    public class GuildPromotion_FightRecord : Manager
    {
        /// <summary>
        /// Side A members, filled with those whose guild id equals the local player's guild;
        /// curFightIndexA is the position of side A's current fighter and starts at 0, the first
        /// member.
        /// </summary>
        private List<MatchmakingMemberInfo> m_listMemberListA;
        private int curFightIndexA = 0;

        /// <summary>
        /// Side B members, meaning everyone from the server list outside the local guild;
        /// curFightIndexB indexes into it the same way.
        /// </summary>
        private List<MatchmakingMemberInfo> m_listMemberListB;
        private int curFightIndexB = 0;

        /// <summary>
        /// Filled field by field by OnSaveRoundResult from each ReturnPKResult message; the winner
        /// and loser properties resolve its user ids against both member lists.
        /// </summary>
        private RoundResultData recentRoundResultData;
        /// <summary>
        /// Entity that was current on a side just before its index last changed, captured before
        /// the index moves; Reset sets both back to null.
        /// </summary>
        public EntityBase lastEntityHeroA;
        public EntityBase lastEntityHeroB;

        /// <summary>
        /// Starts at 1 and Reset puts it back to 1; nothing in this class advances it.
        /// </summary>
        public int currentFightCount = 1;
        public int guildWinTimes = 0; //军团胜利次数

        /// <summary>
        /// Cleared by Reset; otherwise changed only through the EntityLoadFinished property.
        /// </summary>
        private bool bEntityLoadFinished = false;
        private MVPData mvpData;
        private MVPData loserMvpData;

        //解散离线后，重置记录的缓存
        private List<long> m_listOfflineUser = new List<long>();
        public bool NtfRoundOverEventComing = false;//这个为true说明该回合结束消息从net层进入dg层了。之前网络发来的m_listOfflineUser 立即无效,准备全部清空

        //重连观战
        public G2CGuildPkResult2ObserverNtf watchNtf;
        private bool m_bReEnterFight = false;
        /// <summary>
        /// Start of the current round, in the same units as TimeUtil.TimeStamp; TimePasted and
        /// TimeIsOver measure from it.
        /// </summary>
        public long startRoundFightTimeStamp;

        public GuildPromotion_FightRecord() 
        {
            m_listMemberListA = new List<MatchmakingMemberInfo>();
            m_listMemberListB = new List<MatchmakingMemberInfo>();
            mvpData = new MVPData();
        }

        public int GetCurFightIndexA()
        {
            return curFightIndexA;
        }
        public int GetCurFightIndexB()
        {
            return curFightIndexB;
        }

        public RoundResultData RecentRoundResultData 
        { 
            get { return recentRoundResultData; } 
        }
        public bool EntityLoadFinished
        {
            get { return bEntityLoadFinished; }
            set { bEntityLoadFinished = value; }
        }

        public MVPData MvpData
        {
            get { return mvpData; }
            
        }
        public MVPData LoserMvpData
        {
            get { return loserMvpData; }
        }
         /// <summary>
         /// Elapsed time since startRoundFightTimeStamp; if that stamp is still 0 the result is the
         /// whole current timestamp.
         /// </summary>
         public long TimePasted
         {
             get { return GameData.TimeUtil.TimeStamp - startRoundFightTimeStamp; }
         }
         /// <summary>
         /// True once fewer than 3 units remain of the configured nGuildPromotionMaxWarTime, so it
         /// reports the end slightly early. With a limit of 180, 178 elapsed leaves 2 and returns
         /// true, while 177 elapsed leaves 3 and returns false. The config is read on every access.
         /// </summary>
         public bool TimeIsOver
         {
             get {
                 int maxFightTimes = gameConfigModel.GetArenaConfigData().nGuildPromotionMaxWarTime;

                 //计算剩余时间
                 long timeLeft = maxFightTimes - TimePasted;

                 //提前3秒进行判断
                 if (timeLeft < 3)
                 {
                     return true;
                 }

                 return false;                
             }
         }
        #region 监听事件相关
        /// <summary>
        /// Registers four messenger handlers. Finalized removes the same four pairs, each with the
        /// same message id, generic type arguments and handler, so the two lists must be kept in
        /// step.
        /// </summary>
        public override bool Initialized()
        {
            Global.Messenger.AddListener(DgMsgID.Ui2Server_GuildPromotionFightStart, SetMyAndEnemyGuildMemberShowOrHide);
            Global.Messenger.AddListener<bool, bool, float>(DgMsgID.ShouldTargetEntity, OnFollowTargetHero);
            Global.Messenger.AddListener<RoundResultData>(DgMsgID.Server2Ui_ReturnPKResult, OnSaveRoundResult);
            Global.Messenger.AddListener<GuildPkPlayerAginstUnit>(DgMsgID.GuildWatchArenaAginstUnit, UpdateWatchAginstUnit);
            return true;
        }
        public override void Finalized()
        {
            Global.Messenger.RemoveListener(DgMsgID.Ui2Server_GuildPromotionFightStart, SetMyAndEnemyGuildMemberShowOrHide);
            Global.Messenger.RemoveListener<bool, bool, float>(DgMsgID.ShouldTargetEntity, OnFollowTargetHero);
            Global.Messenger.RemoveListener<RoundResultData>(DgMsgID.Server2Ui_ReturnPKResult, OnSaveRoundResult);
            Global.Messenger.RemoveListener<GuildPkPlayerAginstUnit>(DgMsgID.GuildWatchArenaAginstUnit, UpdateWatchAginstUnit);
        }
        #endregion

        #region 相关属性
        /// <summary>
        /// True when side A's current member is the local user; when there is no current member,
        /// current_userIdA supplies 0 for the comparison.
        /// </summary>
        public bool IsMyTurn
        {
            get
            {
                long user_id = playerData.GetPlayerAttrInt64(GameData.PlayerAttrID.ePlayerAttrID_UserId);
                return this.current_userIdA == user_id;
            }
        }
        public bool Joined
        {
            get
            {
                return this.GuildPromotionModel.IsJoined;
            }
        }

        public bool IsReEnterFight {
            get { return m_bReEnterFight; }
            set { m_bReEnterFight = value; }
        }

        /// <summary>
        /// Resolved afresh on every read through GetEntity, so each access searches the entity
        /// manager and logs an error when there is no member or no entity.
        /// </summary>
        public EntityBase curEntityHeroA
        {
            get
            {
                EntityBase ret = GetEntity(curMemberA);
                return ret; 
            }
        }
        public EntityBase curEntityHeroB
        {
            get { return GetEntity(curMemberB); }
        }
        /// <summary>
        /// The first member's guild stands for the whole side; null when the side is empty.
        /// </summary>
        public GuildInfo GuildInfoA
        {
            get
            {
                if (m_listMemberListA != null && m_listMemberListA.Count > 0)
                {
                    return m_listMemberListA[0].guild_info;
                }
                return null;
            }
        }
        public GuildInfo GuildInfoB
        {
            get
            {
                if (m_listMemberListB != null && m_listMemberListB.Count > 0)
                {
                    return m_listMemberListB[0].guild_info;
                }
                return null;
            }
        }

        /// <summary>
        /// 0 stands for no current member, for example when the index is at or past the end of the
        /// list.
        /// </summary>
        public long current_userIdA 
        { 
            get
            {
                if (curMemberA != null)
                {
                  return curMemberA.user_id;
                }
                return 0;
            } 
        }
        public long current_userIdB 
        { 
            get
            {
                if (curMemberB != null)
                {
                  return curMemberB.user_id;
                }
                return 0;
            }
        }
        /// <summary>
        /// Null when the list is empty or the index is at or past its end. None of the shown
        /// setters makes the index negative, because each one either checks the range or uses a
        /// position found by searching.
        /// </summary>
        public MatchmakingMemberInfo curMemberA
        {
            get
            {
                if (m_listMemberListA != null && curFightIndexA < m_listMemberListA.Count)
                {
                    return m_listMemberListA[curFightIndexA];
                }
                return null;
            }
        }
        public MatchmakingMemberInfo curMemberB
        {
            get
            {
                if (m_listMemberListB != null && curFightIndexB < m_listMemberListB.Count)
                {
                    return m_listMemberListB[curFightIndexB];
                }
                return null;
            }
        }

        /// <summary>
        /// Counts as won when the stored winner's user id is on side A, the local guild's side; it
        /// reads the last result stored by OnSaveRoundResult.
        /// </summary>
        public bool IsRecentRoundWin
        {
            get
            {
                if (GetMemberFromA(recentRoundResultData.recentWinner_UserId) != null)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// GetMember searches side A first, then side B, so this is null when the user id is in
        /// neither list.
        /// </summary>
        public MatchmakingMemberInfo RecentRoundWinner
        {
            get 
            {
                return GetMember(recentRoundResultData.recentWinner_UserId);
            }
        }
        public MatchmakingMemberInfo RecentRoundLoser
        {
            get 
            {
                return GetMember(recentRoundResultData.recentLoser_UserId);
            }
        }


        /// <summary>
        /// GetEntity logs an error and returns null when the winner is not in either list, and does
        /// the same when no entity matches.
        /// </summary>
        public EntityBase RecentWinnerEntity
        {
            get
            {
                return GetEntity(RecentRoundWinner);
            }
        }

        public EntityBase RecentLoserEntity
        {
            get
            {
                return GetEntity(RecentRoundLoser);
            }
        }
        #endregion

        #region 成员查找相关

        /// <summary>
        /// Linear search of side A, then side B, by user id; returns true on the first match.
        /// </summary>
        public bool IsInFightRecordMemberCollection(long userId)
        {
            foreach (var memberinfo in m_listMemberListA)
            {
                if (memberinfo.user_id == userId)
                {
                    return true;
                }
            }

            foreach (var memberinfo in m_listMemberListB)
            {
                if (memberinfo.user_id == userId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Entries leave this list only through RemoveFromOfflineRecord here; Reset does not touch
        /// it.
        /// </summary>
        public bool IsInOfflineRecord(long userId)
        {
            return m_listOfflineUser.Contains(userId);
        }

        /// <summary>
        /// Recreates the list if it is null and skips duplicates, so each user id is stored at most
        /// once.
        /// </summary>
        public void AddToOfflineRecord(long userId)
        {
            if (m_listOfflineUser == null)
                m_listOfflineUser = new List<long>();
            if (!m_listOfflineUser.Contains(userId))
                m_listOfflineUser.Add(userId);
        }

        /// <summary>
        /// Removing an id that is not present does nothing.
        /// </summary>
        public void RemoveFromOfflineRecord(long userId)
        {
            if (m_listOfflineUser != null)
            {
                if (m_listOfflineUser.Contains(userId))
                    m_listOfflineUser.Remove(userId);
            }
        }

        /// <summary>
        /// Side A is searched before side B, so if an id were in both lists the side A entry would
        /// be returned.
        /// </summary>
        public MatchmakingMemberInfo GetMember(long userId)
        {
            MatchmakingMemberInfo matchMemberInfo = GetMemberFromA(userId);
            if (matchMemberInfo == null)
            {
                matchMemberInfo = GetMemberFromB(userId);
            }
            return matchMemberInfo;
        }

        public MatchmakingMemberInfo GetMemberFromA(long userId)
        {
            foreach (var memberinfo in m_listMemberListA)
            {
                if (memberinfo.user_id == userId)
                    return memberinfo;
            }
            return null;
        }

        public MatchmakingMemberInfo GetMemberFromB(long userId)
        {
            foreach (var memberinfo in m_listMemberListB)
            {
                if (memberinfo.user_id == userId)
                    return memberinfo;
            }
            return null;
        }

        /// <summary>
        /// Index overloads return null instead of throwing when the index is at or past the end of
        /// the list.
        /// </summary>
        public MatchmakingMemberInfo GetMemberFromA(int index)
        {
            if (m_listMemberListA != null && index < m_listMemberListA.Count)
            {
                return m_listMemberListA[index];
            }
            return null;
        }

        public MatchmakingMemberInfo GetMemberFromB(int index)
        {
            if (m_listMemberListB != null && index < m_listMemberListB.Count)
            {
                return m_listMemberListB[index];
            }
            return null;
        }

        // 正式逻辑调用 GetEntity 时候已经确定该实体是我方队员 or 敌方队员，不需要额外处理
        public EntityBase GetEntity(MatchmakingMemberInfo memberInfo)
        {
            EntityBase ret = null;

            if (memberInfo == null)
            {
                Debug.LogError("FightRecord的GetEntity()参数memberInfo == null ");
                return ret;
            }
            // The member's cur_char is used as the network id of its character, so the entity
            // found is the character the member is currently using.
            long cur_char = memberInfo.cur_char;
            ret = entityManage.GetCharacterByNetID_IncludeMyTeam(cur_char);

            if (ret == null)
            {
                Debug.LogError("GetCharacterByNetID_IncludeMyTeam()返回null 找不到的人的名字为：" + memberInfo.nickname);
            }

            return ret;
        }

        // 监听服务器切人事件，更新当前人的索引
        public void OnChangeFightIndexA(int newFightIndexA)
        {
            // Out-of-range indices are ignored. For a valid index, the current entity is saved to
            // lastEntityHeroA before the index moves, even when the new index equals the old one.
            if (newFightIndexA >= 0 && newFightIndexA < m_listMemberListA.Count)
            {
                lastEntityHeroA = curEntityHeroA;
                curFightIndexA = newFightIndexA;
            }
        }

        // 监听服务器切人事件，更新当前人的索引
        public void OnChangeFightIndexB(int newFightIndexB)
        {
            if (newFightIndexB >= 0 && newFightIndexB < m_listMemberListB.Count)
            {
                lastEntityHeroB = curEntityHeroB;
                curFightIndexB = newFightIndexB;
            }
        }

        /// <summary>
        /// Returns the position of the first member with this user id; outIndex is -1 and the
        /// result false when no member matches.
        /// </summary>
        private bool GetIndexFromMembersA(long userId, out int outIndex)
        {
            outIndex = -1;
            for (int i = 0; i < m_listMemberListA.Count; ++i)
            {
                if (m_listMemberListA[i].user_id == userId)
                {
                    outIndex = i;
                    return true;
                }
            }
            return false;
        }

        private bool GetIndexFromMembersB(long userId, out int outIndex)
        {
            outIndex = -1;
            for (int i = 0; i < m_listMemberListB.Count; ++i)
            {
                if (m_listMemberListB[i].user_id == userId)
                {
                    outIndex = i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Two-key variant: a member matches only when both its user id and its cur_char equal the
        /// given values, so a user who is now on a different character is not found.
        /// </summary>
        private bool GetIndexFromMembersA(long userId, long buddy_guid, out int outIndex)
        {
            outIndex = -1;
            for (int i = 0; i < m_listMemberListA.Count; ++i)
            {
                if (m_listMemberListA[i].user_id == userId && m_listMemberListA[i].cur_char == buddy_guid )
                {
                    outIndex = i;
                    return true;
                }
            }
            return false;
        }

        private bool GetIndexFromMembersB(long userId, long buddy_guid, out int outIndex)
        {
            outIndex = -1;
            for (int i = 0; i < m_listMemberListB.Count; ++i)
            {
                if (m_listMemberListB[i].user_id == userId && m_listMemberListB[i].cur_char == buddy_guid)
                {
                    outIndex = i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds display data for a member's current character: template data comes from
        /// entityTempData by cur_entity, and star, rouse and quality come from the member record.
        /// displayid is copied from the template, and entity is left null.
        /// </summary>
        public BuddyJHData GetBuddyJHData(MatchmakingMemberInfo data)
        {
            BuddyJHData buddyData = new BuddyJHData();
            buddyData.jhData = entityData.GetBuddyJhByTplID(data.cur_entity);
            buddyData.buddyStar = data.cur_star;
            buddyData.buddyRouse = data.cur_rouse;
            buddyData.buddyBreak = data.cur_quality;
            buddyData.displayid = buddyData.jhData.displayid;
            buddyData.entity = null;
            return buddyData;
        }

        public List<MatchmakingMemberInfo> GetMemberListA()
        {
            return m_listMemberListA;
        }

        public List<MatchmakingMemberInfo> GetMemberListB()
        {
            return m_listMemberListB;
        }

        /// <summary>
        /// Entries follow the order of m_listMemberListA, so entry i in the result describes side A
        /// member i.
        /// </summary>
        public void GetBuddyJHDataListA(ref List<BuddyJHData> refList)
        {//返回军团A的列表，如果refList参数非空，则list填充在refList上，否则则nwe一个新的
            if (refList == null)
            {
                refList = new List<BuddyJHData>();
            }
            refList.Clear();

            foreach (MatchmakingMemberInfo memberInfo in m_listMemberListA)
            {
                BuddyJHData buddyData = GetBuddyJHData(memberInfo);
                refList.Add(buddyData);
            }           
        }

        /// <summary>
        /// Same rules as the side A version: a null refList is replaced by a new list, and an
        /// existing one is cleared and refilled in place.
        /// </summary>
        public void GetBuddyJHDataListB(ref List<BuddyJHData> refList)
        {
            if (refList == null)
            {
                refList = new List<BuddyJHData>();
            }
            refList.Clear();

            foreach (MatchmakingMemberInfo memberInfo in m_listMemberListB)
            {
                BuddyJHData buddyData = GetBuddyJHData(memberInfo);
                refList.Add(buddyData);
            }
        }
        #endregion
        

        //在战斗结束时重置数据
        public void Reset()
        {
            // Clears the per-fight state: the load flag, the last heroes, both indices and the
            // fight count, then empties both member lists. The offline list, round result, MVP
            // data and guildWinTimes are left unchanged.
            bEntityLoadFinished = false;
            lastEntityHeroA = null;
            lastEntityHeroB = null;

            curFightIndexA = 0;
            curFightIndexB = 0;
            currentFightCount = 1;

            if (m_listMemberListA != null) m_listMemberListA.Clear();
            if (m_listMemberListB != null) m_listMemberListB.Clear();
        }

        /// <summary>
        /// Reset runs first so members from an earlier fight never mix with the new list. For
        /// example, a list of five members with two from the local guild gives side A two entries
        /// and side B three, both in server order, with both indices at 0.
        /// </summary>
        public void InitFightRecordInfo(List<MatchmakingMemberInfo> list)
        {
            Reset();
            foreach (MatchmakingMemberInfo memberInfo in list)
            {
                long guildId = guildMyModelData._DetailInfo.nGuildId;
                if (memberInfo.guild_info.guild_id == guildId)
                {
                    m_listMemberListA.Add(memberInfo);
                }
                else
                {
                    m_listMemberListB.Add(memberInfo);
                }
            }
        }



        /// <summary>
        /// True when the entity's network id is the cur_char of some side A member, so only the
        /// character each member is currently using counts.
        /// </summary>
        public bool IsMyGuildMember(EntityBase entity) 
        { 
            long networkID = entity.NetID;
            foreach (var memberinfo in m_listMemberListA)
            {
                if (memberinfo.cur_char == networkID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A player target first takes the team manager's PVP camp, but a team found in the copy's
        /// TeamCollection by the target's PlayerGuid overrides it. A null target logs an error and
        /// returns the default camp.
        /// </summary>
        public eCampKind GetCampKind(EntityBase target)
        {
            eCampKind campKind = default(eCampKind);
            if (target == null)
            {
                Debug.LogError("target.GetCampKind 的 target== null");
                return campKind;
            }

            if (target.IsPlayer())
            {
                campKind = WorldManager.ms_TeamMgr._curHeroCampFromPVP; 
            }

            PlayerTeam playerTeam = otherTeam.GetPlayerTeamByGuid(target.PlayerGuid);
            if (playerTeam != null)
            {
                return playerTeam.m_eCamp;
            }

            return campKind;
        }

        /// <summary>
        /// Same precedence as GetCampKind: the local team id for a player target, replaced by the
        /// TeamCollection entry's team id when one exists, and 0 otherwise.
        /// </summary>
        public int  GetTeamId(EntityBase target)
        {
            int teamID = 0;

            if (target.IsPlayer())
            {
                teamID = WorldManager.ms_TeamMgr._nTeamID;
            }

            PlayerTeam playerTeam = otherTeam.GetPlayerTeamByGuid(target.PlayerGuid);
            if (playerTeam != null)
			{
                return playerTeam.m_nTeamID;
            }

            return teamID;
        }

        /// <summary>
        /// User-id variant: the local user starts with the team manager's team id, but a
        /// TeamCollection entry for that id still takes precedence; any other user without an entry
        /// gives 0.
        /// </summary>
        public int GetTeamId(long userID)
        {
            int teamID = 0;

            if (userID == playerData.GetPlayerAttrInt64(GameData.PlayerAttrID.ePlayerAttrID_UserId))
            {
                teamID = WorldManager.ms_TeamMgr._nTeamID;
            }

            PlayerTeam playerTeam = otherTeam.GetPlayerTeamByGuid(userID);
            if (playerTeam != null)
            {
                return playerTeam.m_nTeamID;
            }

            return teamID;
        }

        /// <summary>
        /// Debug dump of each member's camp, taken from the member record, and team id, resolved
        /// from the scene, listing side A first and then side B between two separator lines.
        /// </summary>
        public void printCampAndTeamId()
        {
            LSLog.LogFilterError( LSLogTag.FotGuildPromotion, "----------------------------------------------");
            for (int i = 0; i < m_listMemberListA.Count ; i++)
            {
                eCampKind camp = (eCampKind)m_listMemberListA[i].camp;
                int teamID = GetTeamId(m_listMemberListA[i].user_id);
                LSLog.LogFilterError(LSLogTag.FotGuildPromotion, "军团A里 " + m_listMemberListA[i].nickname +  "的camp = " + camp.ToString() + " teamID = " + teamID.ToString());
            }

            for (int i = 0; i < m_listMemberListB.Count; i++)
            {
                eCampKind camp = (eCampKind)m_listMemberListB[i].camp;
                int teamID = GetTeamId(m_listMemberListB[i].user_id);
                LSLog.LogFilterError(LSLogTag.FotGuildPromotion, "军团B里 " + m_listMemberListB[i].nickname + "的camp = " + camp.ToString() + " teamID = " + teamID.ToString());
            }

            LSLog.LogFilterError( LSLogTag.FotGuildPromotion, "----------------------------------------------");
        }
        
        /// <summary>
        /// Overwrites the stored MVP fields with the server values. The name lookup is only for the
        /// log line and falls back to an empty string when the user is in neither list.
        /// </summary>
        public void UpdateMvp(long userId, int damage, int killCount)
        {
            mvpData.userId = userId;
            mvpData.totalDamage = damage;
            mvpData.killPlayerCount = killCount;

            string userName = GetMember(userId) == null ? "" : GetMember(userId).nickname;
            Debug.LogError("服务器的MVP信息来啦! 名字 = " + userName + " damage= " + damage.ToString() + " killCount = " + killCount.ToString());
        }

        /// <summary>
        /// Same pattern as UpdateMvp, applied to loserMvpData.
        /// </summary>
        public void UpdateLoserMvp(long userId, int damage, int killCount)
        {
            loserMvpData.userId = userId;
            loserMvpData.totalDamage = damage;
            loserMvpData.killPlayerCount = killCount;

            string userName = GetMember(userId) == null ? "" : GetMember(userId).nickname;
            Debug.LogError("服务器的LoserMVP信息来啦! 名字 = " + userName + " damage= " + damage.ToString() + " killCount = " + killCount.ToString());

        }
        /// <summary>
        /// Re-syncs both current indices from an observer pairing. first_player is tried on side A
        /// and second_player on side B; when first_player is not on side A, the two players are
        /// tried the other way round.
        /// </summary>
        public void UpdateWatchAginstUnit(GuildPkPlayerAginstUnit curMemAginst)
        {
            if (curMemAginst == null)
                return;

            //更新CurrentMemberFightIndex
            long roleID_A = curMemAginst.first_player;
            long roleID_B = curMemAginst.second_player;

            Debug.LogError("服务器发来的观战对阵：GuildPkPlayerAginstUnit.first_player = " + curMemAginst.first_player);
            Debug.LogError("服务器发来的观战对阵：GuildPkPlayerAginstUnit.second_player = " + curMemAginst.second_player);
            int fightIndexA = -1;
            int fightIndexB = -1;
            bool bFindRecordA = false;
            bool bFindRecordB = false;

            // Example: first_player 7 at side A index 2 and second_player 9 at side B index 4 give
            // indices 2 and 4; if 7 is on B and 9 on A, the else branch finds 9 in A and 7 in B
            // instead.
            if (GetIndexFromMembersA(roleID_A, out fightIndexA))
            {
                bFindRecordA = true;

                if (GetIndexFromMembersB(roleID_B, out fightIndexB))
                {
                    bFindRecordB = true;
                }
                else
                {
                    Debug.LogError("服务器发来的观战对阵 :用户" + roleID_B + "在B军团中找不到！！");
                }
            }
            else
            {
                Debug.LogError("用户" + roleID_A + "不在A军团");

                if (GetIndexFromMembersA(roleID_B, out fightIndexA))
                {
                    bFindRecordA = true;

                    if (GetIndexFromMembersB(roleID_A, out fightIndexB))
                    {
                        bFindRecordB = true;
                    }
                    else
                    {
                        Debug.LogError("服务器发来的观战对阵 :用户" + roleID_A + "在B军团中找不到！！");
                    }
                }
            }

            if (!bFindRecordA)
            Debug.LogError("服务器发来的观战对阵用户" + roleID_A + "和" + roleID_B  + "都不在A军团");

            if (!bFindRecordB)
                Debug.LogError("服务器发来的观战对阵用户" + roleID_A + "和" + roleID_B + "都不在B军团");
    
            // Indices change only when both players were found, so a half-matched pair leaves the
            // current fighters as they were. Unlike OnChangeFightIndexA/B, this path does not
            // update lastEntityHeroA or lastEntityHeroB.
            if(bFindRecordA & bFindRecordB)
            {
                if (curFightIndexA != fightIndexA && fightIndexA >= 0)
                {
                    curFightIndexA = fightIndexA;
                }
                if (curFightIndexB != fightIndexB && fightIndexB >= 0)
                {
                    curFightIndexB = fightIndexB;
                }   
            }  
        }
        #region 桥接回调
        /// <summary>
        /// Copies the six fields one by one into the stored record rather than keeping the passed
        /// object.
        /// </summary>
        private void OnSaveRoundResult(RoundResultData data)
        {
           recentRoundResultData.recentWinner_UserId = data.recentWinner_UserId;
           recentRoundResultData.recentLoser_UserId = data.recentLoser_UserId;
           recentRoundResultData.winner_Hp = data.winner_Hp;
           recentRoundResultData.winner_HpMax = data.winner_HpMax;
           recentRoundResultData.loser_Hp = data.loser_Hp;
           recentRoundResultData.loser_HpMax = data.loser_HpMax;
        }

        private void OnRoundChangeHeroByClient(long winnerId, long loserId)
        {
        }

        /// <summary>
        /// The previous side A entity is saved before the lookup, even when no change follows.
        /// Returns true only when a member matching both the user id and the character id sits at
        /// an index different from the current one.
        /// </summary>
        private bool ServerChangeNextMemberA(long user_Id, long buddy_guid)
        { 
            lastEntityHeroA = curEntityHeroA;

            int nextIndexA = 0;
            if (GetIndexFromMembersA(user_Id, buddy_guid, out nextIndexA))
            {
                if (nextIndexA != curFightIndexA)
                {
                    curFightIndexA = nextIndexA;
                    return true;
                }
            }
            else
            {
                LSLog.Log(LSLogTag.FightRecord, "换将失败，军团A没有这个人，用户id为 " + user_Id + ", buddyguild = " + buddy_guid);
            }
            return false;
        }
        /// <summary>
        /// Side B counterpart of ServerChangeNextMemberA with the same rules and return value.
        /// </summary>
        private bool ServerChangeNextMemberB(long user_Id, long buddy_guid)
        {
            lastEntityHeroB = curEntityHeroB;

            int nextIndexB = 0;
            if (GetIndexFromMembersB(user_Id, buddy_guid, out nextIndexB))
            {
                if (nextIndexB != curFightIndexB)
                {
                    curFightIndexB = nextIndexB;
                    return true;
                }
            }
            else
            {
                LSLog.Log(LSLogTag.FightRecord, "换将失败，军团B没有这个人，用户id为 " + user_Id + ", buddyguild = " + buddy_guid);
            }
            return false;
        }

        /// <summary>
        /// Points the camera at the chosen side's current fighter, passing fSpeed through, and adds
        /// smoothing only when bSmoothStep is set. Does nothing when that side has no current
        /// entity.
        /// </summary>
        private void OnFollowTargetHero(bool isGuildA, bool bSmoothStep = false, float fSpeed = 0.0f)
        {
            EntityBase entity = null;

            if (isGuildA)
                entity = curEntityHeroA;
            else
                entity = curEntityHeroB;

            if (entity != null)
            {
                LSSingleton<CameraManager>.Instance.SetCameraTarget(entity.objMain,fSpeed);
                if(bSmoothStep)
                LSSingleton<CameraManager>.Instance.SetCameraSmoothStep();                
            }
        }

        /// <summary>
        /// Hides the local hero and every character first, then enables and renders only the two
        /// current fighters. Each read of curEntityHeroA or curEntityHeroB runs the entity lookup
        /// again.
        /// </summary>
        private void SetMyAndEnemyGuildMemberShowOrHide()
        {
            Debug.LogError("SetMyAndEnemyGuildMemberShowOrHide !!");
            HideAllMember(); 

            if (curEntityHeroA != null)
            {
                Debug.LogError("显示我方武将的用户Id为 " + curEntityHeroA.PlayerGuid +", 名字："+ this.GetMemberFromA(curEntityHeroA.PlayerGuid).nickname);
                curEntityHeroA.SetEnable(true);
                curEntityHeroA.SetRender(true);
            }
            else
            {
                Debug.LogError("隐藏武将时当前curEntityHeroA == null");
            }

            if (curEntityHeroB != null)
            {
                Debug.LogError("显示敌方武将的用户Id为 " + curEntityHeroB.PlayerGuid + ", 名字：" + this.GetMemberFromB(curEntityHeroB.PlayerGuid).nickname);
                curEntityHeroB.SetEnable(true);
                curEntityHeroB.SetRender(true);
            }
            else
            {
                Debug.LogError("隐藏武将时当前curEntityHeroB == null");
            }     
        }

        /// <summary>
        /// Turns off both enable and render for the local hero and for every entity in the current
        /// entity manager's character list.
        /// </summary>
        private void HideAllMember()
        {
            EntityBase playerHero = WorldManager.ms_TeamMgr.GetCurHero();
            if (playerHero != null)
            {
                playerHero.SetEnable(false);
                playerHero.SetRender(false);
            }

            List<EntityBase> monsterBuddyList = entityManage.GetCharacterList();
            if (monsterBuddyList != null)
            {
                foreach (EntityBase buddy in monsterBuddyList)
                {
                    buddy.SetEnable(false);
                    buddy.SetRender(false);
                }
            }
        }

        #endregion
        #region 相关数据获取
        /// <summary>
        /// The accessors below resolve their target on every read rather than caching it, so they
        /// follow the current copy and entity manager.
        /// </summary>
        private GuildMyModelData guildMyModelData
        {
            get { return ModelLayer.Instance.guildMyModel; }
        }
        private PlayerModel playerData
        {
            get { return ModelLayer.Instance.playerModel; }
        }
        private TeamCollection otherTeam
        {
            get { return WorldManager.Instance().GetCurCopy().GetComponent<TeamCollection>(); }
        }
        private EntityTempData entityData
        {
            get { return DataLayer.Instance.entityTempData; }
        }
        private EntityManager entityManage
        {
            get { return WorldManager.Instance().GetCurEntityMgr(); }
        }
        private GuildPromotionModel GuildPromotionModel {
            get { return ModelLayer.Instance.guildPromotionModel; }
        }
        private GameData.GameConfigData gameConfigModel
        {
            get { return (GameData.GameConfigData)WorldManager.Instance().GetLayer<DataLayer>().GetCollection<GameData.GameConfigData>(); }
        }
        #endregion
    }
}
