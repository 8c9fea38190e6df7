/*
 * Keeps the client-side rosters and current match state for matchmaking waiting rooms, lobby
 * practice rooms and secret area rooms, and keeps them in step with server notifications.
 * Initialize builds four member lists and two lookup tables keyed by match sub type, then
 * subscribes handlers on Global.Messenger. Each matchmaking handler turns the matchmaking id into
 * a match type and sub type through matchData, updates the list for that type, and rebroadcasts a
 * more specific message for the UI. The current id, type and sub type fields are shared state:
 * lobby handlers set them, ClearFlagData resets them, and the ModifyTeamMatchMem overloads and
 * ChangeArtifact use m_curMatchType to pick which list to patch. Finalized removes the same
 * listeners that Initialize added.
 */
using System;
using System.Collections.Generic;
using GameData;
using GFramework;
using GFramework.Event;
using protocol;
using JalreRia;
using ProtoBuf;
using UEngine.GUITools;
using UnityEngine;

namespace GameModel

{
    /// <summary>
    /// Model for the current room: it holds rosters as MatchMemberInfo lists, derives loading state
    /// and battle type from a matchmaking id, and builds a MatchMemberInfo for the local player
    /// from player, hero and bag data.
    /// </summary>
    public class MatchModuleModel : ModelData
    {
        /// <summary>
        /// Members of a PVM team waiting room, filled through InsertTeamMatchMem from add and enter
        /// notifications; list order is the fallback index that GetTeamMatchMemIndexOf returns when
        /// teamMemberIndex has no entry for a user.
        /// </summary>
        public List<MatchMemberInfo> m_TeamMatchMember;
        /// <summary>
        /// Members for PVP invite, arena and task matches, filled from waiting room notifications;
        /// searched by GetPKMatchMemIndexOf and RemovePKMember, and patched by the Modify methods
        /// while the current match type is MT_TASK.
        /// </summary>
        public List<MatchMemberInfo> m_PkMatchMember;
        /// <summary>
        /// Keys are MatchSubType values cast to int, not matchmaking ids; GetStateIDByMatchID first
        /// converts an id to its sub type through matchData before looking it up here.
        /// </summary>
        private Dictionary<int, GameStateType> m_dictMapMatchID2StateType;
        /// <summary>
        /// Same keying as the state table; read by GetBattleTypeByMatchID after the same
        /// id-to-sub-type conversion.
        /// </summary>
        private Dictionary<int, EnBattleType> m_dictMapMatchID2BattleType;
        /// <summary>
        /// Matchmaking id of the current room, 0 after ClearFlagData; set by the room create reply,
        /// lobby enter notifications and secret area room updates.
        /// </summary>
        public int m_curMatchmaking_id;
        public long m_battle_server_room_unique_id;
        /// <summary>
        /// Decides which roster ChangeArtifact and every ModifyTeamMatchMem overload patch;
        /// MT_INVALID after ClearFlagData, which sends those methods to the team list.
        /// </summary>
        public MatchType m_curMatchType;
        /// <summary>
        /// Decides how GetCurrentMatchMemberIndexOf finds the local player's slot; reset to
        /// MST_NONE by ClearFlagData, which makes that method return 0.
        /// </summary>
        public MatchSubType m_curSubMatchType = MatchSubType.MST_NONE;
        public int m_curMatchLimitTime;
        public long curInviteFriendID = 0;
        public MatchMemberInfo oldMineInfo;

        /// <summary>
        /// 当前匹配级别类型的匹配队伍的类型（单人还是多人）
        /// </summary>
        public MatchLevelTeamMode m_curLevelTeamMode = MatchLevelTeamMode.SINGLE;
        /// <summary>
        /// Copy unit of the current room; while it is set, every PVM add, remove and enter
        /// notification refreshes the peak data copy attribute display with its group id, copy id
        /// and level. Built by ResCreateLobbyRoom and set to null by OnPVMEnd.
        /// </summary>
        public sCopyUnit m_curCopyUnit = null;

        /// <summary>
        /// Practice match info stored by OnCreateLobbyRoom; its match id goes into the create
        /// request, and its copy id is used later by the reply handler to build m_curCopyUnit.
        /// </summary>
        public MatchInfo m_curMatchInfo = null;
        /// <summary>
        /// Lobby room members; replaced as a whole by AssignPracticeMatchMem and the only list that
        /// GetSameCampMember and GetOtherCampMember read.
        /// </summary>
        public List<MatchMemberInfo> m_PracticeGameMember;
        /// <summary>
        /// Secret area room members, rebuilt on each secret area room info notification; chosen by
        /// ChangeArtifact and the Modify methods when the current match type is MT_SECRET_AREA.
        /// </summary>
        public List<MatchMemberInfo> m_SecretAreaGameMember;
        public bool isInSecretAreaMainPanel;
        public bool isInSecretAreaInviteTeamPanel;


        /// <summary>
        /// Lists and maps are created before any listener is added because every handler below
        /// reads or writes them. Returns true after base initialization and subscription.
        /// </summary>
        public override bool Initialize()
        {
            base.Initialize();

            m_TeamMatchMember = new List<MatchMemberInfo>();
            m_PkMatchMember = new List<MatchMemberInfo>();
            m_PracticeGameMember = new List<MatchMemberInfo>();
            m_SecretAreaGameMember = new List<MatchMemberInfo>();
            m_dictMapMatchID2StateType = new Dictionary<int, GameStateType>();
            m_dictMapMatchID2BattleType = new Dictionary<int, EnBattleType>();
            // Fills both sub-type lookup tables; until this runs, both getters find nothing for
            // any id.
            InitMatchIDMap();
            // Matchmaking waiting room notifications; each handler resolves the matchmaking id to
            // a match type before deciding which roster to touch and which UI message to send.
            Global.Messenger.AddListener<S2CMatchmakingWaitingRoomAddMemberNtf>(DgMsgID.MSG_GAME_MATCHMAKING_WAITINGROOM_ADD_MEMBER_NTF, OnAddMemberNtf);
            Global.Messenger.AddListener<S2CMatchmakingWaitingRoomRemoveMemberNtf>(DgMsgID.MSG_GAME_MATCHMAKING_WAITINGROOM_REMOVE_MEMBER_NTF, OnRemoveMemberNtf);
            Global.Messenger.AddListener<S2CMatchmakingEnterWaitingRoomNtf>(DgMsgID.MSG_GAME_MATCHMAKING_ENTER_WAITINGROOM_NTF, OnEnterWaitingRoomNtf);
            Global.Messenger.AddListener<S2CMatchmakingStartMatchNtf>(DgMsgID.MSG_GAME_MATCHMAKING_START_MATCH_NTF, OnStartMatchNtf);
            Global.Messenger.AddListener(DgMsgID.MSG_GAME_PVM_END, OnPVMEnd);
            Global.Messenger.AddListener<S2CMatchmakingKickedNtf>(DgMsgID.MSG_GAME_MATCHMAKING_KICKED_NTF, OnKickMemberNtf);

            // Lobby room notifications and local lobby requests; these maintain
            // m_PracticeGameMember and the current match id, type and sub type.
            Global.Messenger.AddListener<S2CLobbyLobbyRoomAddMemberNtf>(DgMsgID.MSG_GAME_LOBBY_ROOM_ADD_MEMBER_NTF, OnLobbyRoomAddMemberNtf);
            Global.Messenger.AddListener<S2CLobbyLobbyRoomRemoveMemberNtf>(DgMsgID.MSG_GAME_LOBBY_ROOM_REMOVE_MEMBER_NTF, OnLobbyRoomRemoveMemberNtf);
            Global.Messenger.AddListener<S2CLobbyKickedNtf>(DgMsgID.MSG_GAME_LOBBY_KICKED_NTF, OnLobbyRoomKickMemberNtf);
            Global.Messenger.AddListener<S2CLobbyEnterLobbyRoomNtf>(DgMsgID.MSG_GAME_ENTER_LOBBY_ROOM_NTF, OnEnterLobbyRoomNtf);
            Global.Messenger.AddListener(DgMsgID.MSG_GAME_CREATE_LOBBY_ROOM, OnCreateLobbyRoom);
            Global.Messenger.AddListener<S2CLobbyRoomInfoNtf>(DgMsgID.MSG_GAME_UPDATE_ROOM_INFO_NTF, OnUpdateRoomInfoNtf);
            Global.Messenger.AddListener(DgMsgID.MSG_GAME_LEAVE_LOBBY_ROOM, OnLeaveLobbyRoom);

            // Uses the same payload type as the room info handler above but a separate message id,
            // so secret area updates rebuild the secret area roster instead of the practice
            // roster.
            Global.Messenger.AddListener<S2CLobbyRoomInfoNtf>(DgMsgID.MSG_GAME_UPDATE_SECRETAREA_ROOM_INFO_NTF, OnUpdateSecretRoomInfoNtf);

            // In-room equipment changes: the Ntf messages carry another player's data from the
            // server, while the payload-less ones rebuild the local player's record; all end in a
            // ModifyTeamMatchMem or ChangeArtifact call followed by an update broadcast on
            // success.
            Global.Messenger.AddListener<S2CInRoomPutBuddyNtf>(DgMsgID.MSG_PUT_ON_BUDDY_NTF, OnPutOnBuddyNtf);
            Global.Messenger.AddListener(DgMsgID.MSG_PUT_ON_BUDDY_SELF, OnPutOnBuddySelf);
            Global.Messenger.AddListener<S2CInRoomChgGateItemNtf>(DgMsgID.MSG_CHANGE_GATE_ITEM_NTF, OnChangeGateItemNtf);
            Global.Messenger.AddListener(DgMsgID.MSG_CHANGE_GATE_ITEM, OnChangeGateItem);
            Global.Messenger.AddListener<S2CInRoomChgArtifactNtf>(DgMsgID.MSG_ARTIFACT_AFTER_CHANGE_NTF, OnChangeArtifactNtf);
            return true;
        }
        /// <summary>
        /// Unsubscribes each handler registered in Initialize, using the same message id and
        /// delegate pair, so the model stops receiving notifications.
        /// </summary>
        public override void Finalized()
        {

            base.Initialize();
            Global.Messenger.RemoveListener<S2CMatchmakingWaitingRoomAddMemberNtf>(DgMsgID.MSG_GAME_MATCHMAKING_WAITINGROOM_ADD_MEMBER_NTF, OnAddMemberNtf);
            Global.Messenger.RemoveListener<S2CMatchmakingWaitingRoomRemoveMemberNtf>(DgMsgID.MSG_GAME_MATCHMAKING_WAITINGROOM_REMOVE_MEMBER_NTF, OnRemoveMemberNtf);
            Global.Messenger.RemoveListener<S2CMatchmakingEnterWaitingRoomNtf>(DgMsgID.MSG_GAME_MATCHMAKING_ENTER_WAITINGROOM_NTF, OnEnterWaitingRoomNtf);
            Global.Messenger.RemoveListener<S2CMatchmakingStartMatchNtf>(DgMsgID.MSG_GAME_MATCHMAKING_START_MATCH_NTF, OnStartMatchNtf);
            Global.Messenger.RemoveListener<S2CMatchmakingKickedNtf>(DgMsgID.MSG_GAME_MATCHMAKING_KICKED_NTF, OnKickMemberNtf);
            Global.Messenger.RemoveListener(DgMsgID.MSG_GAME_PVM_END, OnPVMEnd);

            Global.Messenger.RemoveListener<S2CLobbyLobbyRoomAddMemberNtf>(DgMsgID.MSG_GAME_LOBBY_ROOM_ADD_MEMBER_NTF, OnLobbyRoomAddMemberNtf);
            Global.Messenger.RemoveListener<S2CLobbyLobbyRoomRemoveMemberNtf>(DgMsgID.MSG_GAME_LOBBY_ROOM_REMOVE_MEMBER_NTF, OnLobbyRoomRemoveMemberNtf);
            Global.Messenger.RemoveListener<S2CLobbyKickedNtf>(DgMsgID.MSG_GAME_LOBBY_KICKED_NTF, OnLobbyRoomKickMemberNtf);
            Global.Messenger.RemoveListener<S2CLobbyEnterLobbyRoomNtf>(DgMsgID.MSG_GAME_ENTER_LOBBY_ROOM_NTF, OnEnterLobbyRoomNtf);
            Global.Messenger.RemoveListener(DgMsgID.MSG_GAME_CREATE_LOBBY_ROOM, OnCreateLobbyRoom);
            Global.Messenger.RemoveListener<S2CLobbyRoomInfoNtf>(DgMsgID.MSG_GAME_UPDATE_ROOM_INFO_NTF, OnUpdateRoomInfoNtf);
            Global.Messenger.RemoveListener(DgMsgID.MSG_GAME_LEAVE_LOBBY_ROOM, OnLeaveLobbyRoom);


            Global.Messenger.RemoveListener<S2CLobbyRoomInfoNtf>(DgMsgID.MSG_GAME_UPDATE_SECRETAREA_ROOM_INFO_NTF, OnUpdateSecretRoomInfoNtf);


            Global.Messenger.RemoveListener<S2CInRoomPutBuddyNtf>(DgMsgID.MSG_PUT_ON_BUDDY_NTF, OnPutOnBuddyNtf);
            Global.Messenger.RemoveListener(DgMsgID.MSG_PUT_ON_BUDDY_SELF, OnPutOnBuddySelf);
            Global.Messenger.RemoveListener<S2CInRoomChgGateItemNtf>(DgMsgID.MSG_CHANGE_GATE_ITEM_NTF, OnChangeGateItemNtf);
            Global.Messenger.RemoveListener(DgMsgID.MSG_CHANGE_GATE_ITEM, OnChangeGateItem);
            Global.Messenger.RemoveListener<S2CInRoomChgArtifactNtf>(DgMsgID.MSG_ARTIFACT_AFTER_CHANGE_NTF, OnChangeArtifactNtf);
        }
        /// <summary>
        /// When a PVM game ends, resets the match identity and drops the copy unit; member lists
        /// are left as they are.
        /// </summary>
        void OnPVMEnd()
        {
            ClearFlagData();
            m_curCopyUnit = null;
        }

        /// <summary>
        /// Resets only the current match id, type, sub type and team mode; member lists and
        /// m_curCopyUnit keep their contents.
        /// </summary>
        public void ClearFlagData()
        {
            m_curMatchmaking_id = 0;
            m_curMatchType = MatchType.MT_INVALID;
            m_curSubMatchType = MatchSubType.MST_NONE;
            m_curLevelTeamMode = MatchLevelTeamMode.SINGLE;
        }
        public void ClearPkMember()
        {
            m_PkMatchMember.Clear();
        }
        public void ClearTeamMember()
        {
            m_TeamMatchMember.Clear();
        }

        /// <summary>
        /// The null check lets this run even before Initialize has created the secret area list.
        /// </summary>
        public void ClearSecretAreaTeamMember()
        {
            if (m_SecretAreaGameMember != null)
            {
                m_SecretAreaGameMember.Clear();
            }
        }
        /// <summary>
        /// Resets match flags and empties only the secret area list; team, PK and practice rosters
        /// keep their members.
        /// </summary>
        public override void Clear()
        {
            ClearFlagData();

            m_SecretAreaGameMember.Clear();
        }

        /// <summary>
        /// Converts the matchmaking id to its sub type and looks that up; a sub type missing from
        /// the table leaves the result at default(GameStateType), because TryGetValue assigns its
        /// out value on a miss too.
        /// </summary>
        public GameStateType GetStateIDByMatchID(int nMatchID)
        {
            GameStateType eStateID = GameStateType.INVALID;
            m_dictMapMatchID2StateType.TryGetValue(matchData.GetSubTypeByMatchId(nMatchID), out eStateID);
            return eStateID;
        }


        /// <summary>
        /// Same lookup as GetStateIDByMatchID on the battle type table; a missing sub type gives
        /// default(EnBattleType) for the same reason.
        /// </summary>
        public EnBattleType GetBattleTypeByMatchID(int nMatchID)
        {
            EnBattleType eBattleType = EnBattleType.ENBT_Invaild;
            m_dictMapMatchID2BattleType.TryGetValue(matchData.GetSubTypeByMatchId(nMatchID), out eBattleType);
            return eBattleType;
        }

        /// <summary>
        /// True only while the current match type is MT_PVP_INVITE.
        /// </summary>
        public bool IsFriendPk()
        {
            return m_curMatchType == MatchType.MT_PVP_INVITE;
        }
        /// <summary>
        /// Duel and arena sub types load into DNLOADING and count as PVP; the three team plot
        /// levels, limit hero, activity copy and secret area load into DTLOADING as team battles;
        /// MST_PVM_NORMAL alone uses DTLOADING_PVM and ENBT_PVR. Indexer assignment means a
        /// repeated call overwrites entries instead of throwing.
        /// </summary>
        public void InitMatchIDMap()
        {
            m_dictMapMatchID2StateType[(int)MatchSubType.MST_DUEL_NORMAL] = GameStateType.DNLOADING;
            m_dictMapMatchID2StateType[(int)MatchSubType.MST_DUEL_RANK] = GameStateType.DNLOADING;
            m_dictMapMatchID2StateType[(int)MatchSubType.MST_FRIENDLY_DUEL] = GameStateType.DNLOADING;
            m_dictMapMatchID2StateType[(int)MatchSubType.MST_FRIENDLY_DUEL_REPLAY] = GameStateType.DNLOADING;
            m_dictMapMatchID2StateType[(int)MatchSubType.MST_PVM_NORMAL] = GameStateType.DTLOADING_PVM;
            m_dictMapMatchID2StateType[(int)MatchSubType.MST_TEAM_PLOT_L1] = GameStateType.DTLOADING;
            m_dictMapMatchID2StateType[(int)MatchSubType.MST_TEAM_PLOT_L2] = GameStateType.DTLOADING;
            m_dictMapMatchID2StateType[(int)MatchSubType.MST_TEAM_PLOT_L3] = GameStateType.DTLOADING;
            m_dictMapMatchID2StateType[(int)MatchSubType.MST_TEAM_PLOT_LIMIT_HERO] = GameStateType.DTLOADING;
            m_dictMapMatchID2StateType[(int)MatchSubType.MST_TEAM_ACTIVITY_COPY] = GameStateType.DTLOADING;
            m_dictMapMatchID2StateType[(int)MatchSubType.MST_SECRET_AREA] = GameStateType.DTLOADING;
            m_dictMapMatchID2StateType[(int)MatchSubType.MST_ARENA_ROBOT] = GameStateType.DNLOADING;
            m_dictMapMatchID2StateType[(int)MatchSubType.MST_ARENA_TEAM] = GameStateType.DNLOADING;
            m_dictMapMatchID2StateType[(int)MatchSubType.MST_ARENA_COMPLETE] = GameStateType.DNLOADING;
            m_dictMapMatchID2StateType[(int)MatchSubType.MST_ARENA_YZZS] = GameStateType.DNLOADING;

            m_dictMapMatchID2BattleType[(int)MatchSubType.MST_DUEL_NORMAL] = EnBattleType.ENBT_PVP;
            m_dictMapMatchID2BattleType[(int)MatchSubType.MST_DUEL_RANK] = EnBattleType.ENBT_PVP;
            m_dictMapMatchID2BattleType[(int)MatchSubType.MST_FRIENDLY_DUEL] = EnBattleType.ENBT_PVP;
            m_dictMapMatchID2BattleType[(int)MatchSubType.MST_FRIENDLY_DUEL_REPLAY] = EnBattleType.ENBT_PVP;
            m_dictMapMatchID2BattleType[(int)MatchSubType.MST_PVM_NORMAL] = EnBattleType.ENBT_PVR;
            m_dictMapMatchID2BattleType[(int)MatchSubType.MST_TEAM_PLOT_L1] = EnBattleType.ENBT_Team;
            m_dictMapMatchID2BattleType[(int)MatchSubType.MST_TEAM_PLOT_L2] = EnBattleType.ENBT_Team;
            m_dictMapMatchID2BattleType[(int)MatchSubType.MST_TEAM_PLOT_L3] = EnBattleType.ENBT_Team;
            m_dictMapMatchID2BattleType[(int)MatchSubType.MST_TEAM_PLOT_LIMIT_HERO] = EnBattleType.ENBT_Team;
            m_dictMapMatchID2BattleType[(int)MatchSubType.MST_TEAM_ACTIVITY_COPY] = EnBattleType.ENBT_Team;
            m_dictMapMatchID2BattleType[(int)MatchSubType.MST_SECRET_AREA] = EnBattleType.ENBT_Team;
            m_dictMapMatchID2BattleType[(int)MatchSubType.MST_ARENA_ROBOT] = EnBattleType.ENBT_PVP;
            m_dictMapMatchID2BattleType[(int)MatchSubType.MST_ARENA_TEAM] = EnBattleType.ENBT_PVP;
            m_dictMapMatchID2BattleType[(int)MatchSubType.MST_ARENA_COMPLETE] = EnBattleType.ENBT_PVP;
            m_dictMapMatchID2BattleType[(int)MatchSubType.MST_ARENA_YZZS] = EnBattleType.ENBT_PVP;
        }
        /// <summary>
        /// 缓存用的team匹配的成员信息（玩家ID与玩家在成员列表中的索引的映射关系）
        /// </summary>
        public List<LongIntClass> teamMemberIndex = new List<LongIntClass>();
        /// <summary>
        /// 获取玩家ID为user_id的成员（在团队匹配中）在成员列表中的索引
        /// </summary>
        /// <param name="user_id">玩家ID</param>
        /// <returns></returns>
        public int GetTeamMatchMemIndexOf(long user_id)
        {
            // The cached nValue is reduced by one before returning, so a cache entry of user 42
            // with value 3 yields index 2; the cache is checked before the roster.
            for (int i = 0; teamMemberIndex != null && i < teamMemberIndex.Count; i++)
            {
                if (user_id == teamMemberIndex[i].lKey)
                {
                    return teamMemberIndex[i].nValue - 1;
                }
            }
            // Falls back to the user's position in m_TeamMatchMember when the cache has no entry
            // for this id.
            for (int i = 0; m_TeamMatchMember != null && i < m_TeamMatchMember.Count; i++)
            {
                if (m_TeamMatchMember[i].user_id == user_id)
                {
                    return i;
                }
            }
            // Not found in either place: logs an error and returns 0, which callers cannot tell
            // apart from the first slot.
            LSLog.LogError("GetTeamMatchMemIndexOf no find");
            return 0;
        }
        /// <summary>
        /// 获取当前匹配模式下队伍成员的数量
        /// </summary>
        /// <returns></returns>
        public int GetTeamMemberNum()
        {
            // Sums non-null entries across the team, secret area and PK lists without choosing one
            // by match type; e.g. 3 team entries and 0 in the others give 3. The Assign methods
            // empty all four lists first, so usually only one list contributes. The practice list
            // is not counted.
            int memNum = 0;
            memNum += GetPvmTeamMemberNum();
            memNum += GetSecreteAreaTeamMemberNum();
            memNum += GetPvpMemberNum();
            LSLog.Log(LSLogTag.Default, "GetTeamMemberNum : " + memNum);
            return memNum;
        }

        /// <summary>
        /// Counts non-null entries only; a null list counts as 0 instead of throwing.
        /// </summary>
        public int GetPvmTeamMemberNum()
        {
            int memNum = 0;
            for (int i = 0; m_TeamMatchMember != null && i < m_TeamMatchMember.Count; i++)
            {
                if (m_TeamMatchMember[i] != null)
                {
                    memNum++;
                }
            }
            return memNum;
        }

        /// <summary>
        /// Same counting rule as GetPvmTeamMemberNum, applied to the secret area list.
        /// </summary>
        public int GetSecreteAreaTeamMemberNum()
        {
            int memNum = 0;
            for (int i = 0; m_SecretAreaGameMember != null && i < m_SecretAreaGameMember.Count; i++)
            {
                if (m_SecretAreaGameMember[i] != null)
                {
                    memNum++;
                }
            }
            return memNum;
        }

        /// <summary>
        /// Same counting rule, applied to the PK list.
        /// </summary>
        public int GetPvpMemberNum()
        {
            int memNum = 0;
            for (int i = 0; m_PkMatchMember != null && i < m_PkMatchMember.Count; i++)
            {
                if (m_PkMatchMember[i] != null)
                {
                    memNum++;
                }
            }
            return memNum;
        }

        /// <summary>
        /// True when the counted lists hold zero or one member in total; practice room members do
        /// not affect the result.
        /// </summary>
        public bool IsAlone()
        {
            return GetTeamMemberNum() < 2;
        }

        /// <summary>
        /// 获取当前匹配队伍（比如个多人奥怪物，还是副本匹配）中自己的成员索引
        /// </summary>
        /// <returns>得到的成员索引</returns>
        public int GetCurrentMatchMemberIndexOf()
        {
            // Outside a team world, and for sub types other than team plot, activity copy, limit
            // hero and secret area, the result is 0.
            if (WorldManager.Instance().IsTeam)
            {
                long selfUserID = ModelLayer.Instance.playerModel.m_nPlayerID;
                switch (m_curSubMatchType)
                {
                    case MatchSubType.MST_TEAM_PLOT_L1:
                    case MatchSubType.MST_TEAM_PLOT_L2:
                    case MatchSubType.MST_TEAM_PLOT_L3:
                    case MatchSubType.MST_TEAM_ACTIVITY_COPY:
                    case MatchSubType.MST_TEAM_PLOT_LIMIT_HERO:
                        {
                            // Team plot and activity sub types go through the cached index first
                            // and then the team list order.
                            return GetTeamMatchMemIndexOf(selfUserID);
                        }
                    case MatchSubType.MST_SECRET_AREA:
                        {
                            // Secret area uses the position in m_SecretAreaGameMember directly; a
                            // miss breaks out of the switch and returns 0.
                            for (int j = 0; j < m_SecretAreaGameMember.Count; j++)
                            {
                                if (selfUserID == m_SecretAreaGameMember[j].user_id)
                                {
                                    return j;
                                }
                            }
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            return 0;
        }
        /// <summary>
        /// Linear search by user id where the first match wins; a miss logs an error and returns 0.
        /// </summary>
        public int GetPKMatchMemIndexOf(long user_id)
        {
            for (int i = 0; i < m_PkMatchMember.Count; i++)
            {
                if (m_PkMatchMember[i].user_id == user_id)
                {
                    return i;
                }
            }
            LSLog.LogError("GetPKMatchMemIndexOf no find");
            return 0;
        }

        /// <summary>
        /// Resolves type and sub type from the notification's matchmaking id, adds the member to
        /// the roster for that type, then broadcasts a UI message. Arena types only forward the
        /// notification and update no list.
        /// </summary>
        private void OnAddMemberNtf(S2CMatchmakingWaitingRoomAddMemberNtf ntf)
        {
            MatchType eMatchType = (MatchType)matchData.GetTypeByMatchId(ntf.matchmaking_id);
            MatchSubType eMatchSubType = (MatchSubType)matchData.GetSubTypeByMatchId(ntf.matchmaking_id);
            switch (eMatchType)
            {
                case MatchType.MT_PVM:
                    {
                        InsertTeamMatchMem(ntf.member_info);

                        // L1 and L2 have their own messages; L3, activity copy and limit hero all
                        // share the L3 message, and other PVM sub types add the member but
                        // broadcast nothing.
                        if (eMatchSubType == MatchSubType.MST_TEAM_PLOT_L2)
                        {
                            Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_CHATROOM_ADD_MEMBER_L2_NTF, ntf);
                        }
                        else if (eMatchSubType == MatchSubType.MST_TEAM_PLOT_L1)
                        {
                            Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_CHATROOM_ADD_MEMBER_L1_NTF, ntf);
                        }
                        else if (eMatchSubType == MatchSubType.MST_TEAM_PLOT_L3 || eMatchSubType == MatchSubType.MST_TEAM_ACTIVITY_COPY)
                        {
                            Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_CHATROOM_ADD_MEMBER_L3_NTF, ntf);
                        }
                        else if (eMatchSubType == MatchSubType.MST_TEAM_PLOT_LIMIT_HERO)
                        {
                            Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_CHATROOM_ADD_MEMBER_L3_NTF, ntf);
                        }
                        // The copy attribute display is refreshed after the roster change so it
                        // reflects the new member count.
                        if (m_curCopyUnit != null)
                            ModelLayer.Instance.peakData.InitShowUI_CopyAddAttr(m_curCopyUnit.nGroupID, m_curCopyUnit.nCopyID, m_curCopyUnit.nLevel);
                        break;
                    }
                case MatchType.MT_ARENA:
                case MatchType.MT_ARENA_TEAM:
                    {
                        Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_CHATROOM_ADD_MEMBER_PRACTICE_NTF, ntf);
                    }
                    break;
                // Stores the joining member in the PK roster, then broadcasts the friend invite PK
                // message with true.
                case MatchType.MT_PVP_INVITE:
                    {
                        InsertPKMatchMem(ntf.member_info);
                        EnterPKInviteBattle();
                        break;
                    }
                // Task matches store the member in the PK roster and announce it with the PK add
                // message.
                case MatchType.MT_TASK:
                    {
                        InsertPKMatchMem(ntf.member_info);
                        Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_CHATROOM_ADD_MEMBER_PK_NTF, ntf);
                        break;
                    }
                // Match types not handled above are logged and otherwise ignored.
                default:
                    LSLog.LogError("OnAddMemberNtf no EnBattleType");
                    break;
            }
        }
        private void EnterPKInviteBattle()
        {
            Global.Messenger.Broadcast<bool>(DgMsgID.MSG_FRIEND_INVATIONPK, true);
        }
        /// <summary>
        /// Removes only the first entry with this user id; returning right after Remove keeps the
        /// loop from continuing over a list it just changed. An id that is absent is ignored
        /// silently.
        /// </summary>
        private void RemoveTeamMember(long user_id)
        {
            MatchMemberInfo info;
            for (int i = 0; i < m_TeamMatchMember.Count; i++)
            {
                info = m_TeamMatchMember[i];
                if (info.user_id == user_id)
                {
                    m_TeamMatchMember.Remove(info);
                    return;
                }
            }
        }
        /// <summary>
        /// Same removal rule as RemoveTeamMember, applied to the PK roster.
        /// </summary>
        private void RemovePKMember(long user_id)
        {
            MatchMemberInfo info;
            for (int i = 0; i < m_PkMatchMember.Count; i++)
            {
                info = m_PkMatchMember[i];
                if (info.user_id == user_id)
                {
                    m_PkMatchMember.Remove(info);
                    return;
                }
            }
        }

        /// <summary>
        /// Mirrors OnAddMemberNtf for removal, with the same sub-type message choice; PVP invite
        /// removal broadcasts the practice remove message, and arena types update no list.
        /// </summary>
        private void OnRemoveMemberNtf(S2CMatchmakingWaitingRoomRemoveMemberNtf ntf)
        {
            MatchType eMatchType = (MatchType)matchData.GetTypeByMatchId(ntf.matchmaking_id);
            MatchSubType eMatchSubType = (MatchSubType)matchData.GetSubTypeByMatchId(ntf.matchmaking_id);
            switch (eMatchType)
            {
                case MatchType.MT_PVM:
                    {
                        RemoveTeamMember(ntf.user_id);

                        if (eMatchSubType == MatchSubType.MST_TEAM_PLOT_L2)
                        {
                            Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_CHATROOM_REMOVE_MEMBER_L2_NTF, ntf);
                        }
                        else if (eMatchSubType == MatchSubType.MST_TEAM_PLOT_L1)
                        {
                            Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_CHATROOM_REMOVE_MEMBER_L1_NTF, ntf);
                        }
                        else if (eMatchSubType == MatchSubType.MST_TEAM_PLOT_L3 || eMatchSubType == MatchSubType.MST_TEAM_ACTIVITY_COPY)
                        {
                            Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_CHATROOM_REMOVE_MEMBER_L3_NTF, ntf);
                        }
                        else if (eMatchSubType == MatchSubType.MST_TEAM_PLOT_LIMIT_HERO)
                        {
                            Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_CHATROOM_REMOVE_MEMBER_L3_NTF, ntf);
                        }
                        if (m_curCopyUnit != null)
                            ModelLayer.Instance.peakData.InitShowUI_CopyAddAttr(m_curCopyUnit.nGroupID, m_curCopyUnit.nCopyID, m_curCopyUnit.nLevel);
                        break;
                    }
                case MatchType.MT_ARENA:
                case MatchType.MT_ARENA_TEAM:
                    {
                        Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_CHATROOM_REMOVE_MEMBER_PRACTICE_NTF, ntf);
                    }
                    break;
                case MatchType.MT_PVP_INVITE:
                    {
                        RemovePKMember(ntf.user_id);
                        Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_CHATROOM_REMOVE_MEMBER_PRACTICE_NTF, ntf);
                        break;
                    }
                case MatchType.MT_TASK:
                    {
                        RemovePKMember(ntf.user_id);
                        Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_CHATROOM_REMOVE_MEMBER_PK_NTF, ntf);
                        break;
                    }
                default:
                    LSLog.LogError("OnRemoveMemberNtf no EnBattleType");
                    break;
            }
        }
        /// <summary>
        /// Empties the team and PK rosters but not the practice or secret area lists, then
        /// broadcasts matchmaking end followed by kicked end.
        /// </summary>
        void OnKickMemberNtf(S2CMatchmakingKickedNtf ntf)
        {
            ClearTeamMember();
            ClearPkMember();
            Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_END_NTF);
            Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_KICKED_END);
        }

        /// <summary>
        /// Dismisses the team invite view before anything else, then replaces the roster with the
        /// full member list sent by the server.
        /// </summary>
        private void OnEnterWaitingRoomNtf(S2CMatchmakingEnterWaitingRoomNtf ntf)
        {
            MatchType eMatchType = (MatchType)matchData.GetTypeByMatchId(ntf.matchmaking_id);

            Global.Messenger.Broadcast(DgMsgID.MSG_TEAM_DEL_INVITE_VIEW);

            MatchSubType eMatchSubType = (MatchSubType)matchData.GetSubTypeByMatchId(ntf.matchmaking_id);
            switch (eMatchType)
            {
                case MatchType.MT_PVM:
                    {
                        AssignTeamMatchMem(ntf.member_infos);

                        // Unlike add and remove, L1 shares the L3 enter message here; only L2 has
                        // its own.
                        if (eMatchSubType == MatchSubType.MST_TEAM_PLOT_L2)
                        {
                            Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_ENTER_L2_WAITINGROOM_NTF, ntf);
                        }
                        else if (eMatchSubType == MatchSubType.MST_TEAM_PLOT_L1 || eMatchSubType == MatchSubType.MST_TEAM_PLOT_L3 || eMatchSubType == MatchSubType.MST_TEAM_ACTIVITY_COPY)
                        {
                            Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_ENTER_L3_WAITINGROOM_NTF, ntf);
                        }
                        else if (eMatchSubType == MatchSubType.MST_TEAM_PLOT_LIMIT_HERO)
                        {
                            Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_ENTER_L3_WAITINGROOM_NTF, ntf);
                        }
                        if (m_curCopyUnit != null)
                            ModelLayer.Instance.peakData.InitShowUI_CopyAddAttr(m_curCopyUnit.nGroupID, m_curCopyUnit.nCopyID, m_curCopyUnit.nLevel);
                        break;
                    }
                // PVP invite and arena types store the roster without a broadcast; only task
                // matches announce entering the waiting room.
                case MatchType.MT_PVP_INVITE:
                case MatchType.MT_ARENA:
                case MatchType.MT_ARENA_TEAM:
                    {
                        AssignPKMatchMem(ntf.member_infos);
                        break;
                    }
                case MatchType.MT_TASK:
                    {
                        AssignPKMatchMem(ntf.member_infos);
                        Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_ENTER_PK_WAITINGROOM_NTF, ntf);
                        break;
                    }
                default:
                    LSLog.LogError("OnEnterWaitingRoomNtf no EnBattleType");
                    break;
            }
        }

        /// <summary>
        /// Opens the loading screen that fits the match type. PVP invite does nothing here, and
        /// arena sub types other than normal and rank duel open nothing.
        /// </summary>
        private void OnStartMatchNtf(S2CMatchmakingStartMatchNtf ntf)
        {
            MatchType eMatchType = (MatchType)matchData.GetTypeByMatchId(ntf.matchmaking_id);
            MatchSubType eMatchSubType = (MatchSubType)matchData.GetSubTypeByMatchId(ntf.matchmaking_id);

            switch (eMatchType)
            {
                case MatchType.MT_PVM:
                    Global.Messenger.Broadcast(DgMsgID.MSG_LOADING_TEAM_ENTER);
                    break;
                case MatchType.MT_ARENA_TEAM:
                    Global.Messenger.Broadcast<string, object>(DgMsgID.MSG_OPEN_GUI, "UIPvpCommonLoadingCtrl", LoadingType.LOADING_TYPE_ARENA_TEAM);
                    break;
                case MatchType.MT_ARENA:
                    {
                        // Normal duels close the rank main panel before opening the rank loading
                        // panel as a single GUI.
                        if (eMatchSubType == MatchSubType.MST_DUEL_NORMAL)
                        {
                            Global.Messenger.Broadcast<string>(DgMsgID.MSG_CLOSE_GUI, "UGUI_ugui_pvpRankMainCtrl");
                            Global.Messenger.Broadcast<string>(DgMsgID.MSG_OPEN_SINGLE_GUI, "UGUI_ugui_pvpRankLoadingCtrl");
                        }
                        else if (eMatchSubType == MatchSubType.MST_DUEL_RANK)
                            Global.Messenger.Broadcast<string, object>(DgMsgID.MSG_OPEN_GUI, "UIPvpCommonLoadingCtrl", LoadingType.LOADING_TYPE_ARENA);
                    }
                    break;
                case MatchType.MT_PVP_INVITE:
                    break;
                case MatchType.MT_TASK:
                    // Task matches open the match loading UI with MST_ARENA_ROBOT and auto-quit
                    // off, passed together as one object array.
                    bool isAutoQuit = false;
                    Global.Messenger.Broadcast<string, object>(DgMsgID.MSG_OPEN_GUI, "UIMatchLoadingCtrl", new object[] { MatchSubType.MST_ARENA_ROBOT, isAutoQuit });

                    break;
                default:
                    LSLog.LogError("OnEnterWaitingRoomNtf no EnBattleType");
                    break;
            }
        }

        /// <summary>
        /// Empties all four rosters, not only the team roster, then adds each server member in
        /// order; that order becomes the fallback index for GetTeamMatchMemIndexOf. A null list
        /// throws on Count.
        /// </summary>
        public void AssignTeamMatchMem(List<MatchmakingMemberInfo> list)
        {
            ClearMemberList();
            
            for (int i = 0; i < list.Count; i++)
            {
                InsertTeamMatchMem(list[i]);
            }
        }
        /// <summary>
        /// Same clearing rule as AssignTeamMatchMem, filling the PK roster instead.
        /// </summary>
        public void AssignPKMatchMem(List<MatchmakingMemberInfo> list)
        {
            ClearMemberList();
            for (int i = 0; i < list.Count; i++)
            {
                InsertPKMatchMem(list[i]);
            }
        }

        /// <summary>
        /// Secret area type patches the secret area list, task type the PK list, and every other
        /// type, including arena and PVP invite, the team list. Every entry with the player id is
        /// updated, keeping only the first artifact; a null or empty artifact list leaves the
        /// member unchanged and the result false.
        /// </summary>
        public bool ChangeArtifact(protocol.ArtifactFowardInfo info)
        {
            bool updated = false;
            List<MatchMemberInfo> infoList = null;

            if (m_curMatchType == MatchType.MT_SECRET_AREA)
            {
                infoList = m_SecretAreaGameMember;
            }
            else if (m_curMatchType == MatchType.MT_TASK)
            {
                infoList = m_PkMatchMember;
            }
            else
            {
                infoList = m_TeamMatchMember;
            }

            if (infoList != null)
            {
                for (int i = 0; i < infoList.Count; i++)
                {
                    MatchMemberInfo otherinfo = infoList[i];
                    if (otherinfo.user_id == info.player_id)
                    {
                        if (info.artifacts != null && info.artifacts.Count > 0)
                        {
                            otherinfo.artifactInfo = info.artifacts[0];
                            updated = true;
                        }
                    }
                }
            }

            return updated;
        }
        /// <summary>
        /// Copies hero, wing, gate item and artifact fields from info into every entry with the
        /// same user id and returns true if any matched. Nickname, vip, camp, ready and life values
        /// are not copied. List choice follows the same match type rule as ChangeArtifact.
        /// </summary>
        public bool ModifyTeamMatchMem(MatchMemberInfo info)
        {
            bool updated = false;
            List<MatchMemberInfo> infoList = null;

            if (m_curMatchType == MatchType.MT_SECRET_AREA)
            {
                infoList = m_SecretAreaGameMember;
            }
            else if (m_curMatchType == MatchType.MT_TASK)
            {
                infoList = m_PkMatchMember;
            }
            else
            {
                infoList = m_TeamMatchMember;
            }

            if (infoList != null)
            {
                for (int i = 0; i < infoList.Count; i++)
                {
                    MatchMemberInfo otherinfo = infoList[i];
                    if (otherinfo.user_id == info.user_id)
                    {
                        otherinfo.MainHeroGuid = info.MainHeroGuid;
                        otherinfo.MainHeroTpl = info.MainHeroTpl;
                        otherinfo.fight_score = info.fight_score;
                        otherinfo.fight_score_pvp = info.fight_score_pvp;
                        otherinfo.fashionId = info.fashionId;
                        otherinfo.level = info.level;
                        otherinfo.mysteryLevel = info.mysteryLevel;

                        otherinfo.cur_breakthrough = info.cur_breakthrough;
                        otherinfo.cur_rouse = info.cur_rouse;
                        otherinfo.cur_star = info.cur_star;
                        otherinfo.curWingHide = info.curWingHide;
                        otherinfo.curWingImproveLevel = info.curWingImproveLevel;
                        otherinfo.curWingID = info.curWingID;

                        otherinfo.left_heroTpl = info.left_heroTpl;
                        otherinfo.left_guid = info.left_guid;
                        otherinfo.left_entity_fashion = info.left_entity_fashion;
                        otherinfo.left_breakthrough = info.left_breakthrough;
                        otherinfo.left_rouse = info.left_rouse;
                        otherinfo.left_star = info.left_star;
                        otherinfo.leftWingHide = info.leftWingHide;
                        otherinfo.leftWingImproveLevel = info.leftWingImproveLevel;
                        otherinfo.leftWingID = info.leftWingID;

                        otherinfo.right_heroTpl = info.right_heroTpl;
                        otherinfo.right_guid = info.right_guid;
                        otherinfo.right_entity_fashion = info.right_entity_fashion;
                        otherinfo.right_breakthrough = info.right_breakthrough;
                        otherinfo.right_rouse = info.right_rouse;
                        otherinfo.right_star = info.right_star;
                        otherinfo.rightWingHide = info.rightWingHide;
                        otherinfo.rightWingImproveLevel = info.rightWingImproveLevel;
                        otherinfo.rightWingID = info.rightWingID;

                        // gateItems is assigned by reference, so the entry and info share the same
                        // list object afterwards.
                        otherinfo.gateItems = info.gateItems;
                        otherinfo.gateItem = info.gateItem;
                        otherinfo.artifactInfo = info.artifactInfo;

                        updated = true;
                    }
                }
            }

            return updated;
        }

        /// <summary>
        /// Patches appearance fields from a server forward record; its field names differ, e.g.
        /// quality maps to breakthrough, entity to hero template and cur_char to main hero guid.
        /// Life and nu values are copied here, while gate items and artifact keep their current
        /// values.
        /// </summary>
        public bool ModifyTeamMatchMem(protocol.RoomBuddyFowardInfo info)
        {
            bool updated = false;
            List<MatchMemberInfo> infoList = null;

            if (m_curMatchType == MatchType.MT_SECRET_AREA)
            {
                infoList = m_SecretAreaGameMember;
            }
            else if (m_curMatchType == MatchType.MT_TASK)
            {
                infoList = m_PkMatchMember;
            }
            else
            {
                infoList = m_TeamMatchMember;
            }

            if (infoList != null)
            {
                for (int i = 0; i < infoList.Count; i++)
                {
                    MatchMemberInfo otherinfo = infoList[i];
                    if (otherinfo.user_id == info.player_id)
                    {
                        otherinfo.fight_score = info.fight_score;

                        otherinfo.MainHeroGuid = info.cur_char;
                        otherinfo.MainHeroTpl = info.cur_entity;
                        otherinfo.fashionId = info.cur_entity_fashion;
                        otherinfo.cur_life = info.cur_life;
                        otherinfo.cur_nu = info.cur_nu;
                        otherinfo.cur_breakthrough = info.cur_quality;
                        otherinfo.cur_rouse = info.cur_rouse;
                        otherinfo.cur_star = info.cur_star;
                        otherinfo.curWingHide = info.cur_wing_hide;
                        otherinfo.curWingImproveLevel = info.cur_wing_improve_level;
                        otherinfo.curWingID = info.cur_wing_template_id;

                        otherinfo.left_heroTpl = info.left_entity;
                        otherinfo.left_guid = info.left_guid;
                        otherinfo.left_entity_fashion = info.left_entity_fashion;
                        otherinfo.left_life = info.left_life;
                        otherinfo.left_nu = info.left_nu;
                        otherinfo.left_breakthrough = info.left_quality;
                        otherinfo.left_rouse = info.left_rouse;
                        otherinfo.left_star = info.left_star;
                        otherinfo.leftWingHide = info.left_wing_hide;
                        otherinfo.leftWingImproveLevel = info.left_wing_improve_level;
                        otherinfo.leftWingID = info.left_wing_template_id;

                        otherinfo.right_heroTpl = info.right_entity;
                        otherinfo.right_guid = info.right_guid;
                        otherinfo.right_entity_fashion = info.right_entity_fashion;
                        otherinfo.right_life = info.right_life;
                        otherinfo.right_nu = info.right_nu;
                        otherinfo.right_breakthrough = info.right_quality;
                        otherinfo.right_rouse = info.right_rouse;
                        otherinfo.right_star = info.right_star;
                        otherinfo.rightWingHide = info.right_wing_hide;
                        otherinfo.rightWingImproveLevel = info.right_wing_improve_level;
                        otherinfo.rightWingID = info.right_wing_template_id;

                        updated = true;
                    }
                }
            }

            return updated;
        }

        /// <summary>
        /// Replaces the gate item list with the one sent; the first item becomes gateItem, and a
        /// null or empty list sets gateItem to null while gateItems still takes the list as given.
        /// </summary>
        public bool ModifyTeamMatchMem(protocol.GateItemFowardInfo info)
        {
            bool updated = false;
            List<MatchMemberInfo> infoList = null;

            if (m_curMatchType == MatchType.MT_SECRET_AREA)
            {
                infoList = m_SecretAreaGameMember;
            }
            else if (m_curMatchType == MatchType.MT_TASK)
            {
                infoList = m_PkMatchMember;
            }
            else
            {
                infoList = m_TeamMatchMember;
            }

            if (infoList != null)
            {
                for (int i = 0; i < infoList.Count; i++)
                {
                    MatchMemberInfo otherinfo = infoList[i];
                    if (otherinfo.user_id == info.player_id)
                    {
                        otherinfo.gateItems = info.gate_items;
                        if (info.gate_items != null && info.gate_items.Count > 0)
                        {
                            otherinfo.gateItem = info.gate_items[0];
                        }
                        else
                        {
                            otherinfo.gateItem = null;
                        }
                        updated = true;
                    }
                }
            }

            return updated;
        }

        /// <summary>
        /// Fills the new record through MatchMemberInfo.UpdateInfoByServer, while the practice and
        /// secret area paths convert through ConstructMatchMember instead.
        /// </summary>
        public void InsertTeamMatchMem(MatchmakingMemberInfo info)
        {
            MatchMemberInfo memberInfo = new MatchMemberInfo();
            memberInfo.UpdateInfoByServer(info);
            m_TeamMatchMember.Add(memberInfo);
        }
        public void InsertPKMatchMem(MatchmakingMemberInfo info)
        {
            MatchMemberInfo memberInfo = new MatchMemberInfo();
            memberInfo.UpdateInfoByServer(info);
            m_PkMatchMember.Add(memberInfo);
        }
        /// <summary>
        /// Builds a record for the local player from player attributes and the chosen matrix, where
        /// slot 0 is the main hero and slots 1 and 2 are left and right. The main slot's guid must
        /// be a key of m_dictToBeCreate because the indexer throws on a missing key; left and right
        /// skip that lookup and use template 0 when their guid is 0.
        /// </summary>
        public MatchMemberInfo GetSelfMatchMemberInfo(MatrixType matrixType = MatrixType.Matrix1)
        {
            PlayerModel playerData = ModelLayer.Instance.playerModel;
            MatchMemberInfo info = new MatchMemberInfo();
            info.MainHeroGuid = heroModel.GetBuddyGuidByMatrixPos(matrixType, 0);
            info.MainHeroTpl = WorldManager.ms_TeamMgr.m_dictToBeCreate[info.MainHeroGuid];
            info.user_id = playerData.GetPlayerAttrInt64(PlayerAttrID.PA_ID);
            info.fight_score = playerData.GetPlayerAttrInt(PlayerAttrID.PA_TOTAL_FIGHT_VALUE);
            info.fight_score_pvp = playerData.GetPlayerAttrInt(PlayerAttrID.PA_MAZE_FIGHT_VALUE);
            info.level = playerData.GetPlayerAttrInt(PlayerAttrID.PA_LEVEL);
            info.nickname = playerData.GetPlayerAttrString(PlayerAttrID.PA_NAME);
            info.curDesignation = playerData.GetPlayerAttrInt(PlayerAttrID.PA_DESIGNATION);
            MysteryData mysteryData = DataLayer.Instance.mysteryData;
            // Caps the weekly level record at maxCopyLevel: a record of 12 with a maximum of 10
            // gives 10, while a record of 7 gives 7.
            info.mysteryLevel = ModelLayer.Instance.arcadeModel.week_level_record >= mysteryData.maxCopyLevel ? mysteryData.maxCopyLevel : ModelLayer.Instance.arcadeModel.week_level_record;
            info.vip = playerData.GetPlayerAttrInt(PlayerAttrID.PA_VIP);
            info.cur_jungong = playerData.GetPlayerAttrInt(PlayerAttrID.PA_MAZE_SCORE);
            info.cur_breakthrough = playerData.GetPlayerAttrInt(PlayerAttrID.PA_QUALITY);
            info.cur_rouse = playerData.GetPlayerAttrInt(PlayerAttrID.PA_ROUSE);
            info.cur_star = playerData.GetPlayerAttrInt(PlayerAttrID.PA_ROLE_STAR);
            info.bhelp = false;

            info.masterShowInfo = ModelLayer.Instance.playerModel.m_MasterModel.GetMasterShowInfo();

            HeroModel matrixData = ModelLayer.Instance.heroModel;
            info.left_guid = heroModel.GetBuddyGuidByMatrixPos(matrixType, 1);
            if (info.left_guid != 0) info.left_heroTpl = WorldManager.ms_TeamMgr.m_dictToBeCreate[info.left_guid];
            else info.left_heroTpl = 0;
            info.left_entity_fashion = matrixData.GetAttrValueInt(info.left_guid, AttrID.FASHION_ID);
            // Left and right breakthrough and rouse use the player's own quality and rouse values,
            // while star and fashion come from each hero's attributes in the hero model.
            info.left_breakthrough = playerData.GetPlayerAttrInt(PlayerAttrID.PA_QUALITY);
            info.left_rouse = playerData.GetPlayerAttrInt(PlayerAttrID.PA_ROUSE);
            info.left_star = matrixData.GetAttrValueInt(info.left_guid, AttrID.STAR);

            info.right_guid = heroModel.GetBuddyGuidByMatrixPos(matrixType, 2);
            if (info.right_guid != 0) info.right_heroTpl = WorldManager.ms_TeamMgr.m_dictToBeCreate[info.right_guid]; else info.right_heroTpl = 0;
            info.right_entity_fashion = matrixData.GetAttrValueInt(info.right_guid, AttrID.FASHION_ID);
            info.right_breakthrough = playerData.GetPlayerAttrInt(PlayerAttrID.PA_QUALITY);
            info.right_rouse = playerData.GetPlayerAttrInt(PlayerAttrID.PA_ROUSE);
            info.right_star = matrixData.GetAttrValueInt(info.right_guid, AttrID.STAR);

            // gateItem reflects only magic suit slot 0; the gateItems list below records slots 0
            // to 2.
            long itemGuid = heroModel.GetCurMagicSuitItemGuid(matrixType, 0);
            UICopyItem item = bagModelData.GetBagGateItem(itemGuid);
            if (item != null)
            {
                info.gateItem = new GateItemInfo();
                info.gateItem.item_guid = item.guid;
                info.gateItem.item_id = item.m_nItemID;
                info.gateItem.pcount = item.pCount;
                info.gateItem.count = (int)item.count;
                info.gateItem.star_level = item.star_level;
                info.gateItem.level = item.intensify_level;
                info.gateItem.time_limit = item.invalidTimestamp;
                info.gateItem.is_forever = item.isForever;
            }


            info.gateItems = new List<GateItemInfo>();
            // Always yields exactly three entries, adding null for an empty slot, so list
            // positions stay aligned with slot numbers.
            for (int i = 0; i < 3; i++)
            {
                long magicItemGuid = heroModel.GetCurMagicSuitItemGuid(matrixType, i);
                item = bagModelData.GetBagGateItem(magicItemGuid);
                if (item != null)
                {
                    GateItemInfo gateItem = new GateItemInfo();
                    gateItem.item_guid = item.guid;
                    gateItem.item_id = item.m_nItemID;
                    gateItem.pcount = item.pCount;
                    gateItem.count = (int)item.count;
                    gateItem.star_level = item.star_level;
                    gateItem.level = item.intensify_level;
                    gateItem.time_limit = item.invalidTimestamp;
                    gateItem.is_forever = item.isForever;
                    info.gateItems.Add(gateItem);
                }
                else
                {
                    info.gateItems.Add(null);
                }
            }

            return info;
        }

        /// <summary>
        /// Searches only the team roster; returns an empty string when no member has this id.
        /// </summary>
        public string GetMemberName(long userid)
        {
            string name = "";
            int n = m_TeamMatchMember.Count;
            for (int i = 0; i < n; i++)
            {
                if (m_TeamMatchMember[i].user_id == userid)
                {
                    name = m_TeamMatchMember[i].nickname;
                    break;
                }
            }
            return name;
        }

        /// <summary>
        /// Clears every roster first, then converts each server entry with ConstructMatchMember
        /// into the secret area list.
        /// </summary>
        public void AssignSecretAreaMem(List<MatchmakingMemberInfo> list)
        {
            ClearMemberList();
            for (int i = 0; i < list.Count; i++)
            {
                m_SecretAreaGameMember.Add(ConstructMatchMember(list[i]));
            }
        }

        /// <summary>
        /// Stores the room's match id, rebuilds the secret area roster, then resolves the match id
        /// to group and copy ids and looks up copy info by the group id. When that info exists, its
        /// group id sets the arcade model's secret type. The room info broadcast goes out even when
        /// no copy info is found.
        /// </summary>
        void OnUpdateSecretRoomInfoNtf(S2CLobbyRoomInfoNtf ntf)
        {
            LsLogUtil.UploadMatchingTimeT2("收到同步秘境房间信息");
            m_curMatchmaking_id = ntf.info.match_id;
            AssignSecretAreaMem(ntf.info.members_info);
            int nGroupID = 0;
            int nCopyID = 0;
            matchData.GetCopyIDByMatchID(m_curMatchmaking_id, ref nGroupID, ref nCopyID);
            sCopyInfo copyinfo = null;
            dirInfo.GetPvmCopyInfo(nGroupID, out copyinfo);
            if (copyinfo != null)
            {
                ModelLayer.Instance.arcadeModel.secretType = (SecretType)copyinfo.nGroupID;
            }

            Global.Messenger.Broadcast(DgMsgID.MSG_GAME_SECRETAREA_ROOM_INFO_NTF);
        }

        /// <summary>
        /// Finds the local player by PA_ID, skipping null entries; returns null when the player is
        /// not in the secret area list.
        /// </summary>
        public MatchMemberInfo GetMySecretAreaGameMemberInfo()
        {
            PlayerModel playerData = ModelLayer.Instance.playerModel;
            long userid = playerData.GetPlayerAttrInt64(PlayerAttrID.PA_ID);
            for (int i = 0; i < m_SecretAreaGameMember.Count; i++)
            {
                if (m_SecretAreaGameMember[i] != null && m_SecretAreaGameMember[i].user_id == userid)
                {
                    return m_SecretAreaGameMember[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Appends the converted member without checking for an existing entry with the same user
        /// id, then tells lobby listeners the roster changed.
        /// </summary>
        private void OnLobbyRoomAddMemberNtf(S2CLobbyLobbyRoomAddMemberNtf ntf)
        {
            InsertPracticeMatchMem(ConstructMatchMember(ntf.member_info));
            Global.Messenger.Broadcast(DgMsgID.MSG_GAME_LOBBY_ROOM_MEMBER_UPDATE);
        }
        /// <summary>
        /// Removes the first practice entry with this id, then broadcasts the same roster update
        /// message used for additions.
        /// </summary>
        private void OnLobbyRoomRemoveMemberNtf(S2CLobbyLobbyRoomRemoveMemberNtf ntf)
        {
            RemovePracticeMember(ntf.user_id);
            Global.Messenger.Broadcast(DgMsgID.MSG_GAME_LOBBY_ROOM_MEMBER_UPDATE);
        }
        /// <summary>
        /// Shows the kicked prompt, then empties the secret area roster, leaving the practice
        /// roster as it is, and ends the secret area team.
        /// </summary>
        private void OnLobbyRoomKickMemberNtf(S2CLobbyKickedNtf ntf)
        {
            Global.Messenger.Broadcast<string, object>(DgMsgID.MSG_OPEN_GUI, "UGUI_Prompt_TipsCtrl", PromptData.GetPrompt("LevelTeam_Kicked"));
            m_SecretAreaGameMember.Clear();

            Global.Messenger.Broadcast(DgMsgID.MSG_SECRETAREA_TEAM_END);
        }
        public void ClearPracticeMember()
        {
            m_PracticeGameMember.Clear();
        }
        /// <summary>
        /// Removes only the first practice entry with this id and stops; an absent id is ignored.
        /// </summary>
        private void RemovePracticeMember(long user_id)
        {
            MatchMemberInfo info;
            for (int i = 0; i < m_PracticeGameMember.Count; i++)
            {
                info = m_PracticeGameMember[i];
                if (info.user_id == user_id)
                {
                    m_PracticeGameMember.Remove(info);
                    return;
                }
            }
        }

        /// <summary>
        /// Clears all four rosters, then adds converted entries; both lobby enter and room info
        /// updates call it, so each notification replaces the roster rather than merging.
        /// </summary>
        public void AssignPracticeMatchMem(List<MatchmakingMemberInfo> list)
        {
            ClearMemberList();
            for (int i = 0; i < list.Count; i++)
            {
                InsertPracticeMatchMem(ConstructMatchMember(list[i]));
            }
        }

        /// <summary>
        /// Every Assign method calls this, so filling one roster always empties the other three.
        /// </summary>
        public void ClearMemberList()
        {
            m_PracticeGameMember.Clear();
            m_SecretAreaGameMember.Clear();
            m_TeamMatchMember.Clear();
            m_PkMatchMember.Clear();
        }

        public void InsertPracticeMatchMem(MatchMemberInfo info)
        {
            m_PracticeGameMember.Add(info);
        }

        /// <summary>
        /// Converts a server record field by field; quality values map to breakthrough and entity
        /// values to hero templates.
        /// </summary>
        public MatchMemberInfo ConstructMatchMember(MatchmakingMemberInfo info)
        {
            MatchMemberInfo memberInfo = new MatchMemberInfo();

            memberInfo.camp = info.camp;
            memberInfo.cur_life = info.cur_life;
            memberInfo.cur_nu = info.cur_nu;
            memberInfo.cur_breakthrough = info.cur_quality;
            memberInfo.cur_rouse = info.cur_rouse;
            memberInfo.level = info.level;

            memberInfo.MainHeroGuid = info.cur_char;
            memberInfo.MainHeroTpl = info.cur_entity;

            memberInfo.nickname = info.nickname;
            memberInfo.curDesignation = info.designation;
            memberInfo.mysteryLevel = info.mythic_level;

            memberInfo.pk_kof_score = info.pk_kof_score;
            memberInfo.fight_score = info.fight_score;

            memberInfo.user_id = info.user_id;
            memberInfo.server_Id = info.server_id;
            memberInfo.vip = info.vip;

            memberInfo.cur_jungong = info.cur_jungong;

            memberInfo.cur_star = info.cur_star;
            memberInfo.left_star = info.left_star;
            memberInfo.right_star = info.right_star;

            memberInfo.fashionId = info.cur_entity_fashion;
            // Any positive ready value counts as ready; 0 and negative values do not.
            memberInfo.ready = info.ready > 0 ? true : false;



            memberInfo.curWingID = info.cur_wing_template_id;
            memberInfo.curWingImproveLevel = info.cur_wing_improve_level;
            memberInfo.curWingHide = info.cur_wing_hide;
            memberInfo.leftWingID = info.left_wing_template_id;
            memberInfo.leftWingImproveLevel = info.left_wing_improve_level;
            memberInfo.leftWingHide = info.left_wing_hide;
            memberInfo.rightWingID = info.right_wing_template_id;
            memberInfo.rightWingImproveLevel = info.right_wing_improve_level;
            memberInfo.rightWingHide = info.right_wing_hide;

            memberInfo.left_heroTpl = info.left_entity;
            memberInfo.left_guid = info.left_guid;
            memberInfo.left_entity_fashion = info.left_entity_fashion;
            memberInfo.left_life = info.left_life;
            memberInfo.left_nu = info.left_nu;
            memberInfo.left_breakthrough = info.left_quality;
            memberInfo.left_rouse = info.left_rouse;
            memberInfo.left_star = info.left_star;

            memberInfo.right_heroTpl = info.right_entity;
            memberInfo.right_guid = info.right_guid;
            memberInfo.right_entity_fashion = info.right_entity_fashion;
            memberInfo.right_life = info.right_life;
            memberInfo.right_nu = info.right_nu;
            memberInfo.right_breakthrough = info.right_quality;
            memberInfo.right_rouse = info.right_rouse;
            memberInfo.right_star = info.right_star;

            // The server's gate item list is kept by reference; its first item and the first
            // artifact become the single-item fields only when their lists are non-empty.
            memberInfo.gateItems = info.gate_items;
            memberInfo.buddyUpId = info.buddy_up;
            memberInfo.buddyUpFashion = info.buddy_up_fashion;
            memberInfo.buddyUpStar = info.buddy_up_star;
            memberInfo.masterShowInfo = info.master_show_info;
            if (info.gate_items != null && info.gate_items.Count > 0)
                memberInfo.gateItem = info.gate_items[0];

            if (info.artifacts != null && info.artifacts.Count > 0)
                memberInfo.artifactInfo = info.artifacts[0];
            return memberInfo;
        }

        /// <summary>
        /// Handles the create room reply: an error shows a tip with the error code, a null response
        /// only logs, and a successful reply updates the current match fields and seeds the
        /// practice roster with the local player. If OnCreateLobbyRoom stored practice match info,
        /// an arena copy unit is then built from that copy's config.
        /// </summary>
        private void ResCreateLobbyRoom(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error error = (Error)errorStub;
                Global.Messenger.Broadcast<string, object>(DgMsgID.MSG_OPEN_GUI, "UGUI_Prompt_TipsCtrl", error.code);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SLobbyCreateLobbyRoomRequest responseStub==null");
            }
            else
            {
                C2SLobbyCreateLobbyRoomResponse response = null;
                // A reply of another type makes the cast throw; the exception is logged and the
                // handler returns before any state changes.
                try
                {
                    response = (C2SLobbyCreateLobbyRoomResponse)responseStub;
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                    return;
                }
                Debug.LogError("Room ID : " + response.matchmaking_id);
                practiceGameData.SetCurRoomInfo(m_curMatchmaking_id, ModelLayer.Instance.playerModel.GetPlayerAttrInt64(GameData.PlayerAttrID.PA_ID));

                // Type and sub type are derived from the new id, so they must follow this
                // assignment.
                m_curMatchmaking_id = response.matchmaking_id;
                m_curMatchType = (MatchType)matchData.GetTypeByMatchId(m_curMatchmaking_id);
                m_curSubMatchType = (MatchSubType)matchData.GetSubTypeByMatchId(m_curMatchmaking_id);
                // The practice roster holds only the local player until a room notification
                // replaces it.
                ProcessPracticeGame();



                // Without stored practice match info no copy unit is built, and m_curCopyUnit
                // keeps its previous value.
                if (m_curMatchInfo == null) return;
                sCopyInfo copyinfo = null;
                dirInfo.GetPvrCopyInfo(m_curMatchInfo.m_nCopyId, ref copyinfo);
                if (copyinfo == null)
                {
                    UnityEngine.Debug.LogError("配置了无效的副本ID：" + m_curMatchInfo.m_nCopyId);
                    return;
                }
                Debug.LogError("Room create copy Id : " + m_curMatchInfo.m_nCopyId);
                // Level 1, DTLOADING and MT_ARENA are fixed values; only the group and copy ids
                // come from the copy config lookup.
                sCopyUnit copyUnit = new sCopyUnit();
                copyUnit.nGroupID = copyinfo.nGroupID;
                copyUnit.nCopyID = copyinfo.nCopyID;
                copyUnit.nLevel = 1;
                copyUnit.type = GameStateType.DTLOADING;
                copyUnit.MatchType = MatchType.MT_ARENA;
                m_curCopyUnit = copyUnit;
            }
        }
        /// <summary>
        /// Looks up practice match info and stores it for the reply handler, then sends a create
        /// room request with its match id and room type 1; with no info it logs and sends nothing.
        /// </summary>
        public void OnCreateLobbyRoom()
        {
            m_curMatchInfo = matchData.GetPracticeGameCopyInfo();

            if (m_curMatchInfo == null)
            {
                UnityEngine.Debug.LogError("找不到练习赛的MatchId");
                return;
            }

            C2SLobbyCreateLobbyRoomRequest requestMsg = new C2SLobbyCreateLobbyRoomRequest();
            requestMsg.matchmaking_id = m_curMatchInfo.m_nMatchId;
            requestMsg.room_type = 1;
            RpcNet.stubLobby.CreateLobbyRoom(RpcNet.Instance.SetCallBack(ResCreateLobbyRoom, ServerType.LOBBY_SERVER), requestMsg);
        }
        private void ProcessPracticeGame()
        {
            ClearPracticeMember();
            InsertPracticeMatchMem(GetSelfMatchMemberInfo());
        }
        /// <summary>
        /// Sets the current id, type and sub type from the room, replaces the practice roster, and
        /// sets the PVM copy flag: SECRET_SEA for the secret area sub type, ARENA for any other. No
        /// broadcast is sent here.
        /// </summary>
        private void OnEnterLobbyRoomNtf(S2CLobbyEnterLobbyRoomNtf ntf)
        {
            m_curMatchmaking_id = ntf.room_info.match_id;
            m_curMatchType = (MatchType)matchData.GetTypeByMatchId(m_curMatchmaking_id);
            m_curSubMatchType = (MatchSubType)matchData.GetSubTypeByMatchId(m_curMatchmaking_id);

            AssignPracticeMatchMem(ntf.room_info.members_info);
            if (m_curSubMatchType == MatchSubType.MST_SECRET_AREA)
                pvmModel.m_eCopyFlag = eCopyEnterFlag.SECRET_SEA;
            else
                pvmModel.m_eCopyFlag = eCopyEnterFlag.ARENA;
        }
        /// <summary>
        /// Replaces the practice roster and notifies listeners; the current match id, type and sub
        /// type stay unchanged.
        /// </summary>
        private void OnUpdateRoomInfoNtf(S2CLobbyRoomInfoNtf ntf)
        {
            AssignPracticeMatchMem(ntf.info.members_info);
            Global.Messenger.Broadcast(DgMsgID.MSG_GAME_LOBBY_ROOM_MEMBER_UPDATE);
        }
        // 玩家请求离开房间
        public void OnLeaveLobbyRoom()
        {
            // Only sends the leave request; local state is reset in ResLeaveLobbyRoom when the
            // reply arrives.
            C2SLobbyLeaveLobbyRoomRequest requestMsg = new C2SLobbyLeaveLobbyRoomRequest();
            RpcNet.stubLobby.LeaveLobbyRoom(RpcNet.Instance.SetCallBack(ResLeaveLobbyRoom, ServerType.LOBBY_SERVER), requestMsg);
        }
        /// <summary>
        /// Resets match flags, the practice roster, PVM data and practice room info before looking
        /// at the reply, so local state is cleared whether the server reports success or an error.
        /// </summary>
        private void ResLeaveLobbyRoom(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            ClearFlagData();
            ClearPracticeMember();
            pvmModel.ResetPvmData();
            practiceGameData.ResetCurRoomInfo();
            if (errorStub != null)
            {
                Error error = (Error)errorStub;
                Global.Messenger.Broadcast<string, object>(DgMsgID.MSG_OPEN_GUI, "UGUI_Prompt_TipsCtrl", error.code);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("C2SLobbyReadyResponse responseStub==null");
            }
            else
            {
                C2SLobbyLeaveLobbyRoomResponse response = null;
                try
                {
                    response = (C2SLobbyLeaveLobbyRoomResponse)responseStub;
                }
                catch (Exception e)
                {
                    LSLog.LogError(e.Message);
                }
            }
        }
        /// <summary>
        /// Filters the practice roster only; returns a new list, which is empty when no member has
        /// this camp.
        /// </summary>
        public List<MatchMemberInfo> GetSameCampMember(int camp)
        {
            List<MatchMemberInfo> list = new List<MatchMemberInfo>();

            for (int i = 0, n = m_PracticeGameMember.Count; i < n; i++)
            {
                if (m_PracticeGameMember[i].camp == camp)
                    list.Add(m_PracticeGameMember[i]);
            }

            return list;
        }

        /// <summary>
        /// Complement of GetSameCampMember over the practice roster: every member whose camp
        /// differs, in a new list.
        /// </summary>
        public List<MatchMemberInfo> GetOtherCampMember(int camp)
        {
            List<MatchMemberInfo> list = new List<MatchMemberInfo>();

            for (int i = 0, n = m_PracticeGameMember.Count; i < n; i++)
            {
                if (m_PracticeGameMember[i].camp != camp)
                    list.Add(m_PracticeGameMember[i]);
            }

            return list;
        }

        /// <summary>
        /// The update broadcast fires only when some roster entry matched the notification's player
        /// id.
        /// </summary>
        private void OnPutOnBuddyNtf(S2CInRoomPutBuddyNtf ntf)
        {
            if (ModifyTeamMatchMem(ntf.info))
            {
                Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_UPDATA_NTF);
            }
        }

        /// <summary>
        /// Same pattern for gate item changes: broadcast only when the gate item overload patched
        /// at least one entry.
        /// </summary>
        private void OnChangeGateItemNtf(S2CInRoomChgGateItemNtf ntf)
        {
            if (ModifyTeamMatchMem(ntf.info))
            {
                Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_UPDATA_NTF);
            }
        }

        /// <summary>
        /// Broadcast only when ChangeArtifact stored an artifact for a matching entry.
        /// </summary>
        private void OnChangeArtifactNtf(S2CInRoomChgArtifactNtf ntf)
        {
            if (ChangeArtifact(ntf.info))
            {
                Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_UPDATA_NTF);
            }
        }

        /// <summary>
        /// Rebuilds the local player's record from the default matrix and patches the current
        /// roster with it; the broadcast needs the local player to be present in that roster.
        /// </summary>
        private void OnPutOnBuddySelf()
        {
            if (ModifyTeamMatchMem(GetSelfMatchMemberInfo()))
            {
                Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_UPDATA_NTF);
            }
        }

        /// <summary>
        /// Same rebuild and patch as OnPutOnBuddySelf, triggered by a local gate item change.
        /// </summary>
        private void OnChangeGateItem()
        {
            if (ModifyTeamMatchMem(GetSelfMatchMemberInfo()))
            {
                Global.Messenger.Broadcast(DgMsgID.MSG_GAME_MATCHMAKING_UPDATA_NTF);
            }
        }
        /// <summary>
        /// Holder for one player's main buddy appearance values, filled either from a server
        /// forward record or from local entity attributes.
        /// </summary>
        public class PutOnBuddyData
        {
            public long player_id;
            public long cur_char;
            public int cur_entity;
            public int cur_entity_fashion;
            public int cur_quality;
            public int cur_rouse;
            public int cur_star;
            public int cur_wing_hide;
            public int cur_wing_improve_level;
            public int cur_wing_star_level;
            public int cur_wing_template_id;

            /// <summary>
            /// Copies each field straight from the server record, keeping the player id passed in.
            /// </summary>
            public PutOnBuddyData(long playerId, RoomBuddyFowardInfo info)
            {
                this.player_id = playerId;
                this.cur_char = info.cur_char;
                this.cur_entity = info.cur_entity;
                this.cur_entity_fashion = info.cur_entity_fashion;
                this.cur_quality = info.cur_quality;
                this.cur_rouse = info.cur_rouse;
                this.cur_star = info.cur_star;
                this.cur_wing_hide = info.cur_wing_hide;
                this.cur_wing_improve_level = info.cur_wing_improve_level;
                this.cur_wing_star_level = info.cur_wing_star_level;
                this.cur_wing_template_id = info.cur_wing_template_id;
            }

            /// <summary>
            /// Quality and rouse come from the player's attributes; template, fashion, star and
            /// wing values come from the buddy's entity attributes by its guid.
            /// </summary>
            public PutOnBuddyData(long playerId, long buddyGuid, EntityAttrData attrdata, PlayerModel playerData)
            {
                this.player_id = playerId;
                this.cur_char = buddyGuid;
                this.cur_entity = attrdata.GetEntityAttrValue(buddyGuid, AttrID.BUDDY);
                this.cur_entity_fashion = attrdata.GetEntityAttrValue(buddyGuid, AttrID.FASHION_ID);
                this.cur_quality = playerData.GetPlayerAttrInt(PlayerAttrID.PA_QUALITY);
                this.cur_rouse = playerData.GetPlayerAttrInt(PlayerAttrID.PA_ROUSE);
                this.cur_star = attrdata.GetEntityAttrValue(buddyGuid, AttrID.STAR);
                this.cur_wing_hide = attrdata.GetEntityAttrValue(buddyGuid, AttrID.WING_HIDE);
                this.cur_wing_improve_level = attrdata.GetEntityAttrValue(buddyGuid, AttrID.WING_IMPROVE_LEVEL);
                this.cur_wing_star_level = attrdata.GetEntityAttrValue(buddyGuid, AttrID.WING_STAR_LEVEL);
                this.cur_wing_template_id = attrdata.GetEntityAttrValue(buddyGuid, AttrID.WING_TEMPLATE_ID);
            }
        }
        public static int emptyMatchmakingID = 51000;
        public static int emptyRoomID = 30301;

        /// <summary>
        /// Each accessor resolves its target through the DataLayer or ModelLayer singleton on every
        /// access, so it reflects whichever instance is current at that moment.
        /// </summary>
        GameData.SceneDirInfoData dirInfo { get { return DataLayer.Instance.sceneDirInfo; } }
        PvmModel pvmModel { get { return ModelLayer.Instance.pvmModel; } }
        PracticeGameData practiceGameData { get { return ModelLayer.Instance.practiceGameData; } }
        MysteryData mysteryData { get { return DataLayer.Instance.mysteryData; } }
        BagModelData bagModelData { get { return ModelLayer.Instance.bagModel; } }
        GameData.MatchModuleData matchData { get { return DataLayer.Instance.matchModuleData; } }
        HeroModel heroModel { get { return ModelLayer.Instance.heroModel; } }
    }
}
