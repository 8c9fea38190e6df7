/*
 * Keeps the client-side state of the lobby room the local player is in, plus cached replay lists
 * and the set of replays this player has already watched. Initialize subscribes handlers on
 * Global.Messenger for server room notifications and two local requests, and Finalized removes the
 * same set. Each room notification handler changes selfRoomInfo only while it exists and then
 * broadcasts a refresh message for the UI. UpdateSelfServerRoom is the only place that creates
 * selfRoomInfo and ResetSelfRoom drops it, so a null room between leaving and re-entering is
 * normal. Watched replay room ids persist in PlayerPrefs under a key suffixed with the player id;
 * they are loaded on the first replay list update and pruned to ids still present in any cached
 * list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using protocol;
using ProtoBuf;
using LitJson;
using GameData;
using JalreRia;

namespace GameModel
{
    /// <summary>
    /// Derives from ModelData; Initialize, Finalized and Clear each do their own work first and
    /// then call the base version.
    /// </summary>
    public class LobbyRoomModel : ModelData
    {
        /// <summary>
        /// Read from config on every access; ParseRoomMaxCount derives the watcher capacities from
        /// it.
        /// </summary>
        public int RoomMaxPlayerCount => GameData.DataLayer.Instance.gameConfigData.m_nFreeFightMaxAllPlayerNum;
        /// <summary>
        /// Within this class it is only ever set, to true, when a battle-state notice arrives while
        /// no game is running.
        /// </summary>
        public bool needCheckRoomState = false;
        /// <summary>
        /// One list per video list type, created on first use; the list objects are refilled in
        /// place, so an unfiltered list handed out earlier keeps seeing later updates.
        /// </summary>
        Dictionary<EVideoListType, List<ReplayWatchUnitInfo>> dictReplayWatchList = new Dictionary<EVideoListType, List<ReplayWatchUnitInfo>>();

        /// <summary>
        /// Used as a set of every room id across all cached replay lists (values are always true);
        /// rebuilt by SetAllRoomId and used only to prune dictWatched.
        /// </summary>
        Dictionary<long, bool> dictAllRoomId = new Dictionary<long, bool>();
        /// <summary>
        /// Used as a set of room ids the player has watched (values are always true); mirrored to
        /// PlayerPrefs by SetWatchedSaveList.
        /// </summary>
        Dictionary<long, bool> dictWatched = new Dictionary<long, bool>();
        /// <summary>
        /// The player id is appended to this prefix, so each account on the same device keeps its
        /// own watched list.
        /// </summary>
        string WATCHED_SAVE_LIST_KEY = "LobbyRoomModel_WatchedList";

        /// <summary>
        /// Watcher capacity per match type, filled by ParseRoomMaxCount; with a room maximum of 10
        /// this holds Buddy 8, FreeFight 6, Pvp 0.
        /// </summary>
        Dictionary<MatchType, int> dictRoomWatchPlayerCount = new Dictionary<MatchType, int>();

        /// <summary>
        /// Chat channel and passports taken from the last enter-room notification, exposed through
        /// the plain properties below; ResetSelfRoom does not clear them.
        /// </summary>
        private string _chat_channel;
        private long _chat_passport;
        private long _chat_passport_ex;
        public string ChatChannel
        {
            get { return _chat_channel; }
            set { _chat_channel = value; }
        }
        public long ChatPassport
        {
            get { return _chat_passport; }
            set { _chat_passport = value; }
        }
        public long ChatPassportEx
        {
            get { return _chat_passport_ex; }
            set { _chat_passport_ex = value; }
        }

        /// <summary>
        /// Every AddListener here has a matching RemoveListener in Finalized with the same message
        /// id, type argument and handler; a new handler needs both or it stays subscribed.
        /// </summary>
        public override bool Initialize()
        {
            Global.Messenger.AddListener(DgMsgID.REQ_CLEAR_WAIT_DISPATCH, ClearTobeExecutedQueue);
            Global.Messenger.AddListener<FF_NTFUnit>(DgMsgID.REQ_WAIT_MODEL_DISPATCH, AddTobeExecutedQueue);
            Global.Messenger.AddListener<S2CLobbyLobbyRoomAddMemberNtf>(DgMsgID.FREEFIGHT_ADD_MEMBER_NTF, OnLobbyRoomAddMemberNtf);
            Global.Messenger.AddListener<S2CLobbyLobbyRoomRemoveMemberNtf>(DgMsgID.FREEFIGHT_REMOVE_MEMBER_NTF, OnLobbyRoomRemoveMemberNtf);
            Global.Messenger.AddListener<S2CLobbyKickedNtf>(DgMsgID.FREEFIGHT_KICK_MEMBER_NTF, OnLobbyRoomKickMemberNtf);
            Global.Messenger.AddListener<S2CLobbyChangeLeaderNtf>(DgMsgID.FREEFIGHT_CHANGE_LEADER, OnHomeownerChange);
            Global.Messenger.AddListener<S2CLobbySwitchCampNtf>(DgMsgID.FREEFIGHT_SWITCH_CAMP_NTF, OnRoomSwitchCampNtf);
            Global.Messenger.AddListener<S2CLobbySwitchWatchNtf>(DgMsgID.FREEFIGHT_SWITCH_WATCH_NTF, OnRoomSwitchWatchNtf);
            Global.Messenger.AddListener<S2CLobbySetLockNtf>(DgMsgID.FREEFIGHT_SWITCH_LOCKED_NTF, OnRoomSwitchLockedNtf);
            Global.Messenger.AddListener<S2CLobbyAddWatcherNtf>(DgMsgID.FREEFIGHT_ADD_WATCH_NTF, OnAddWatcherNtf);
            Global.Messenger.AddListener<S2CLobbyRemoveWatcherNtf>(DgMsgID.FREEFIGHT_REMOVE_WATCH_NTF, OnRemoveWatcherNtf);
            Global.Messenger.AddListener<S2CLobbyReadyNtf>(DgMsgID.FREEFIGHT_READY_STATE_NTF, OnPlayerReadyNtf);
            Global.Messenger.AddListener<S2CLobbyChangeLevelNtf>(DgMsgID.FREEFIGHT_CHANGELEVEL_NTF, OnChangeLevelNtf);
            Global.Messenger.AddListener<S2CLobbyChangeFightScoreLimitNtf>(DgMsgID.FREEFIGHT_FIGHTLIMIT_NTF, OnChangeFightLimitNtf);
            Global.Messenger.AddListener<S2CLobbyBuddyUpNtf>(DgMsgID.FREEFIGHT_BUDDY_CHANGE_NTF, OnChangeBuddyNtf);
            Global.Messenger.AddListener<S2CLobbyRoomInfoNtf>(DgMsgID.LOBBY_ROOM_INFO_NTF, OnUpdateFreeFightRoomInfoNtf);
            Global.Messenger.AddListener<S2CLobbyEnterLobbyRoomNtf>(DgMsgID.ENTER_LOBBY_ROOM_NTF, OnEnterFreeFightRoomNtf);// 主动请求创建、加入房间 客户端收到响应在这 也包括车轮匹配的情况
            Global.Messenger.AddListener<S2CLobbyBattleStatusNtf>(DgMsgID.LOBBY_BATTLE_STATUS_NTF, OnEnterBattleStateNtf);
            // These two parameterless messages let other code trigger a heat request or a room
            // exit without holding a reference to this model.
            Global.Messenger.AddListener(DgMsgID.LOBBY_REQUEST_HEAT, RequestHeatInfo);
            Global.Messenger.AddListener(DgMsgID.LOBBY_REQUEST_EXIT, RequestExitRoom);

            // Reads the config through RoomMaxPlayerCount, so gameConfigData must already be
            // available when Initialize runs.
            ParseRoomMaxCount();

            return base.Initialize();
        }

        /// <summary>
        /// Removes exactly the subscriptions made in Initialize; the message id and delegate must
        /// match for a removal to take effect.
        /// </summary>
        public override void Finalized()
        {
            Global.Messenger.RemoveListener(DgMsgID.REQ_CLEAR_WAIT_DISPATCH, ClearTobeExecutedQueue);
            Global.Messenger.RemoveListener<FF_NTFUnit>(DgMsgID.REQ_WAIT_MODEL_DISPATCH, AddTobeExecutedQueue);
            Global.Messenger.RemoveListener<S2CLobbyLobbyRoomAddMemberNtf>(DgMsgID.FREEFIGHT_ADD_MEMBER_NTF, OnLobbyRoomAddMemberNtf);
            Global.Messenger.RemoveListener<S2CLobbyLobbyRoomRemoveMemberNtf>(DgMsgID.FREEFIGHT_REMOVE_MEMBER_NTF, OnLobbyRoomRemoveMemberNtf);
            Global.Messenger.RemoveListener<S2CLobbyKickedNtf>(DgMsgID.FREEFIGHT_KICK_MEMBER_NTF, OnLobbyRoomKickMemberNtf);
            Global.Messenger.RemoveListener<S2CLobbyChangeLeaderNtf>(DgMsgID.FREEFIGHT_CHANGE_LEADER, OnHomeownerChange);
            Global.Messenger.RemoveListener<S2CLobbySwitchCampNtf>(DgMsgID.FREEFIGHT_SWITCH_CAMP_NTF, OnRoomSwitchCampNtf);
            Global.Messenger.RemoveListener<S2CLobbySwitchWatchNtf>(DgMsgID.FREEFIGHT_SWITCH_WATCH_NTF, OnRoomSwitchWatchNtf);
            Global.Messenger.RemoveListener<S2CLobbySetLockNtf>(DgMsgID.FREEFIGHT_SWITCH_LOCKED_NTF, OnRoomSwitchLockedNtf);
            Global.Messenger.RemoveListener<S2CLobbyAddWatcherNtf>(DgMsgID.FREEFIGHT_ADD_WATCH_NTF, OnAddWatcherNtf);
            Global.Messenger.RemoveListener<S2CLobbyRemoveWatcherNtf>(DgMsgID.FREEFIGHT_REMOVE_WATCH_NTF, OnRemoveWatcherNtf);
            Global.Messenger.RemoveListener<S2CLobbyReadyNtf>(DgMsgID.FREEFIGHT_READY_STATE_NTF, OnPlayerReadyNtf);
            Global.Messenger.RemoveListener<S2CLobbyChangeLevelNtf>(DgMsgID.FREEFIGHT_CHANGELEVEL_NTF, OnChangeLevelNtf);
            Global.Messenger.RemoveListener<S2CLobbyChangeFightScoreLimitNtf>(DgMsgID.FREEFIGHT_FIGHTLIMIT_NTF, OnChangeFightLimitNtf);
            Global.Messenger.RemoveListener<S2CLobbyBuddyUpNtf>(DgMsgID.FREEFIGHT_BUDDY_CHANGE_NTF, OnChangeBuddyNtf);
            Global.Messenger.RemoveListener<S2CLobbyRoomInfoNtf>(DgMsgID.LOBBY_ROOM_INFO_NTF, OnUpdateFreeFightRoomInfoNtf);
            Global.Messenger.RemoveListener<S2CLobbyEnterLobbyRoomNtf>(DgMsgID.ENTER_LOBBY_ROOM_NTF, OnEnterFreeFightRoomNtf);
            Global.Messenger.RemoveListener<S2CLobbyBattleStatusNtf>(DgMsgID.LOBBY_BATTLE_STATUS_NTF, OnEnterBattleStateNtf);
            Global.Messenger.RemoveListener(DgMsgID.LOBBY_REQUEST_HEAT, RequestHeatInfo);
            Global.Messenger.RemoveListener(DgMsgID.LOBBY_REQUEST_EXIT, RequestExitRoom);

            base.Finalized();
        }

        /// <summary>
        /// Room lists keyed by lobby room type; within this class only Clear touches it.
        /// </summary>
        Dictionary<LobbyRoomType, List<LobbySingleRoomInfo>> dictRoomList = new Dictionary<LobbyRoomType, List<LobbySingleRoomInfo>>();
        /// <summary>
        /// Last raw server info stored by UpdateSelfServerRoom; dropped together with selfRoomInfo
        /// in ResetSelfRoom.
        /// </summary>
        LobbyRoomUnitInfo selfServerInfo = null;
        /// <summary>
        /// Null means the player is in no room, and every notification handler checks for it before
        /// acting.
        /// </summary>
        LobbySingleRoomInfo selfRoomInfo = null;        // 玩家自己所在的战斗房间
        /// <summary>
        /// Kept free of duplicate user ids by OnAddWatcherNtf, shrunk by OnRemoveWatcherNtf and
        /// emptied by ResetSelfRoom.
        /// </summary>
        public List<WatcherInfo> needShowWatcherList = new List<WatcherInfo>();//    玩家自己所在的战斗房间 所属观战房间的列表
        /// <summary>
        /// Filled through the REQ_WAIT_MODEL_DISPATCH message and emptied by
        /// REQ_CLEAR_WAIT_DISPATCH and ResetSelfRoom; this class only enqueues and clears it.
        /// </summary>
        public Queue<FF_NTFUnit> TobeExecutedQueue = new Queue<FF_NTFUnit>();

        /// <summary>
        /// Clears before adding, so calling it again does not throw on duplicate dictionary keys.
        /// </summary>
        private void ParseRoomMaxCount()
        {
            dictRoomWatchPlayerCount.Clear();
            dictRoomWatchPlayerCount.Add(MatchType.Buddy, RoomMaxPlayerCount - 2);  // 快速车轮战：观战人数 = 房间总人数 - 2
            dictRoomWatchPlayerCount.Add(MatchType.FreeFight, RoomMaxPlayerCount - 4);  // 自由对战：观战人数 = 房间总人数 - 4
            // Pvp rooms get no watcher slots whatever the configured maximum is.
            dictRoomWatchPlayerCount.Add(MatchType.Pvp, 0);
        }

        /// <summary>
        /// dictWatched is emptied only in memory and PlayerPrefs is left alone, so the next
        /// UpdateReplayWatchList finds the set empty and reloads it from storage.
        /// </summary>
        public override void Clear()
        {
            dictRoomList.Clear();
            dictReplayWatchList.Clear();
            dictAllRoomId.Clear();
            dictWatched.Clear();
            ResetSelfRoom();
            base.Clear();
        }

        /// <summary>
        /// Called on a kick, on Clear, and right after sending an exit request without waiting for
        /// its answer; the chat channel and passports stay as they were.
        /// </summary>
        public void ResetSelfRoom()        // 重置缓存房间
        {
            selfServerInfo = null;
            selfRoomInfo = null;
            TobeExecutedQueue.Clear();
            needShowWatcherList.Clear();
        }

        public void ClearTobeExecutedQueue()
        {
            TobeExecutedQueue.Clear();
        }
        /// <summary>
        /// Null notifications are silently dropped.
        /// </summary>
        public void AddTobeExecutedQueue(FF_NTFUnit ntf)
        {
            if (ntf != null)
            {
                TobeExecutedQueue.Enqueue(ntf);
            }
        }

        /// <summary>
        /// Creates selfRoomInfo on the first call and reuses the same object afterwards, so a
        /// reference from GetMySelfRoom stays current until ResetSelfRoom replaces the room.
        /// </summary>
        public void UpdateSelfServerRoom(LobbyRoomUnitInfo info, string voice_id)
        {
            if (selfRoomInfo == null)
            {
                selfRoomInfo = new LobbySingleRoomInfo();
            }

            selfServerInfo = info;
            selfRoomInfo.UpdateByServerInfo(info, voice_id);
        }

        /// <summary>
        /// A response that arrives after the player left the room is ignored, and the success
        /// message is broadcast only when the heat data was actually applied.
        /// </summary>
        public void UpdateSelfRoomHeatInfo(C2SLobbyGetRoomHeatInfoResponse res)
        {
            if (selfRoomInfo != null)
            {
                // 观战人数和总热度  heatviewer
                selfRoomInfo.OnUpdateHeatInfo(res.watcher_nubmer, res.rank, res.heat_nubmer);
                Global.Messenger.Broadcast(DgMsgID.LOBBY_GET_HEAT_SUCCES);
            }
        }

        #region 录像数据

        /// <summary>
        /// With MatchType.Invalid the cached list itself is returned, so a caller that edits it
        /// edits the cache; with a filter a new list is built. Even a plain lookup adds an empty
        /// entry for an unseen type.
        /// </summary>
        public List<ReplayWatchUnitInfo> GetReplayWatchListByType(EVideoListType type, MatchType mType = MatchType.Invalid)
        {
            List<ReplayWatchUnitInfo> list = null;
            if (!dictReplayWatchList.TryGetValue(type, out list))
            {
                list = new List<ReplayWatchUnitInfo>();
                dictReplayWatchList.Add(type, list);
            }
            if (mType != MatchType.Invalid)
            {
                List<ReplayWatchUnitInfo> results = new List<ReplayWatchUnitInfo>();
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].matchType == mType)
                        results.Add(list[i]);
                }
                return results;
            }
            return list;
        }

        /// <summary>
        /// Loads the saved watched set only while the in-memory set is empty, so with nothing saved
        /// PlayerPrefs is re-read on every call; it then refills the list for this type and prunes
        /// the watched set.
        /// </summary>
        public void UpdateReplayWatchList(EVideoListType type, List<ReplayInfo> replay_list)
        {
            if (dictWatched.Count <= 0)
            {
                GetWatchedSaveList();
            }

            List<ReplayWatchUnitInfo> list = null;
            if (!dictReplayWatchList.TryGetValue(type, out list))
            {
                list = new List<ReplayWatchUnitInfo>();
                dictReplayWatchList.Add(type, list);
            }
            // Clearing in place keeps the same List instance that earlier callers of
            // GetReplayWatchListByType may still hold.
            list.Clear();
            foreach (ReplayInfo replayInfo in replay_list)
            {
                ReplayWatchUnitInfo unit = new ReplayWatchUnitInfo();
                unit.UpdateInfo(replayInfo, type);
                // Watched state is matched by room id, so a replay counts as watched whenever its
                // room id is in the saved set.
                if (dictWatched.ContainsKey(replayInfo.room_id))
                {
                    unit.watched = true;
                }
                list.Add(unit);
            }
            // Example: watched {1,2,3} and cached lists holding rooms 2,3,4 leave watched {2,3}
            // and rewrite the save; an id whose list type has not been fetched yet is dropped as
            // well.
            CheckCurListAndWatchedList();
        }

        /// <summary>
        /// Rebuilt from scratch across every cached list type, not only the one just updated.
        /// </summary>
        private void SetAllRoomId()
        {
            dictAllRoomId.Clear();
            foreach (var curList in dictReplayWatchList)
            {
                foreach (var item in curList.Value)
                {
                    dictAllRoomId[item.room_id] = true;
                }
            }
        }

        private void CheckCurListAndWatchedList()
        {
            SetAllRoomId();

            // SetAllRoomId has already run at this point; with nothing watched nothing is removed
            // or saved.
            if (dictReplayWatchList.Count <= 0 || dictWatched.Count <= 0)
            {
                return;
            }

            // Keys are collected first because removing from a Dictionary while enumerating it
            // throws InvalidOperationException.
            List<long> emptyKey = new List<long>();
            foreach (var item in dictWatched)
            {
                if (!dictAllRoomId.ContainsKey(item.Key))
                {
                    emptyKey.Add(item.Key);
                }
            }
            foreach (var item in emptyKey)
            {
                dictWatched.Remove(item);
            }
            // Saves even when nothing was removed, so the stored string follows the in-memory set
            // after every prune.
            SetWatchedSaveList();
        }

        /// <summary>
        /// The stored format is room ids each followed by '|'; "12|34|" splits into "12", "34" and
        /// "", and the empty or unparsable parts are skipped, giving {12, 34}.
        /// </summary>
        private void GetWatchedSaveList()
        {
            dictWatched.Clear();

            // Depends on playerModel.m_nPlayerID, so the player must be known before replay lists
            // are updated.
            string str = PlayerPrefs.GetString(WATCHED_SAVE_LIST_KEY + playerModel.m_nPlayerID.ToString(), "");
            if (!string.IsNullOrEmpty(str))
            {
                string[] arr = str.Split('|');
                for (int i = 0; i < arr.Length; ++i)
                {
                    long roomId = 0;
                    if (!string.IsNullOrEmpty(arr[i]) && long.TryParse(arr[i], out roomId))
                    {
                        // Add throws if the stored string repeats an id; strings written by
                        // SetWatchedSaveList come from dictionary keys and so have no repeats.
                        dictWatched.Add(roomId, true);
                    }
                }
            }
        }

        /// <summary>
        /// Writes only a non-empty set; once the set is empty nothing is written and the previously
        /// stored string remains in PlayerPrefs.
        /// </summary>
        private void SetWatchedSaveList()
        {
            if (dictWatched.Count > 0)
            {
                string str = "";
                StringBuilder stringBuilder = new StringBuilder();
                foreach (var item in dictWatched)
                {
                    stringBuilder.Append(item.Key);
                    stringBuilder.Append("|");
                }
                str = stringBuilder.ToString();

                PlayerPrefs.SetString(WATCHED_SAVE_LIST_KEY + playerModel.m_nPlayerID.ToString(), str);
            }
        }

        /// <summary>
        /// Marks the room in the watched set, flags the first matching replay in the list mapped
        /// from matchType, then persists; if that list was never fetched, an empty one is created
        /// and only the set changes.
        /// </summary>
        public void AddWatchedList(long roomId, MatchType matchType)
        {
            // The indexer instead of Add lets the same replay be marked twice without throwing.
            dictWatched[roomId] = true;

            EVideoListType type = GetVideoTypeByMatchType(matchType);
            List<ReplayWatchUnitInfo> list = GetReplayWatchListByType(type);
            foreach (ReplayWatchUnitInfo unit in list)
            {
                if (unit.room_id == roomId)
                {
                    unit.watched = true;
                    break;
                }
            }
            SetWatchedSaveList();
        }

        #endregion

        /// <summary>
        /// Buddy and FreeFight share the normal list, Pvp maps to the rank score list, and any
        /// other type falls back to the normal list.
        /// </summary>
        public EVideoListType GetVideoTypeByMatchType(MatchType type)
        {
            switch (type)
            {
                case MatchType.Buddy:
                case MatchType.FreeFight:
                    return EVideoListType.EVT_NORMAL;

                case MatchType.Pvp:
                    return EVideoListType.EVT_RANK_SCORE_MATCH;
            }

            return EVideoListType.EVT_NORMAL;
        }

        /// <summary>
        /// Looked up from ModelLayer on every access instead of being cached.
        /// </summary>
        PlayerModel playerModel
        {
            get
            {
                return ModelLayer.Instance.playerModel;
            }
        }

        #region 响应新消息
        /// <summary>
        /// OnAddMember returns the member's info, which goes with the room type to the chat
        /// refresh; the notice is ignored when the player is in no room.
        /// </summary>
        private void OnLobbyRoomAddMemberNtf(S2CLobbyLobbyRoomAddMemberNtf ntf)     // 新玩家加入
        {
            if (selfRoomInfo != null)
            {
                MatchMemberInfo info = selfRoomInfo.OnAddMember(ntf.member_info);
                Global.Messenger.Broadcast(DgMsgID.REFRESH_LOBBY_ROOM_INFO);       // 刷新lobbyRoom流程中的面板
                Global.Messenger.Broadcast(DgMsgID.REFRESH_LOBBY_CHAT_MEMBER, info, selfRoomInfo.room_type);
            }

        }

        // 成员主动离开 (这种情况匹配模式下可能会有) 
        private void OnLobbyRoomRemoveMemberNtf(S2CLobbyLobbyRoomRemoveMemberNtf ntf)
        {
            if (selfRoomInfo != null)
            {
                // A null or empty name suppresses the leave tip, but the refresh broadcasts below
                // still go out for the removed user id.
                string player_name = selfRoomInfo.OnRemoveMember(ntf.user_id);

                if (!RpcNet.Instance.bConnectBattle && !string.IsNullOrEmpty(player_name))   //   玩家战斗时屏蔽有人离开提示
                {
                    Global.Messenger.Broadcast<string, object>(DgMsgID.OPEN_SPECIFIED_CTRL, "UGUI_Prompt_TipsCtrl", string.Format(PromptData.GetPrompt("LevelTeam_PlayerLeave"), player_name));
                }

                List<long> users = new List<long>();
                users.Add(ntf.user_id);
                Global.Messenger.Broadcast(DgMsgID.REFRESH_LOBBY_DATA, users);
                Global.Messenger.Broadcast(DgMsgID.REFRESH_LOBBY_ROOM_INFO);
                Global.Messenger.Broadcast(DgMsgID.FREEFIGHT_REFRESH_VOICE, ntf.user_id);
            }

        }

        private void OnLobbyRoomKickMemberNtf(S2CLobbyKickedNtf ntf)  // 被踢出房间
        {
            // The room is dropped first, so anything reacting to the scene change sees the player
            // as having no room.
            ResetSelfRoom();

            // Only Trial matches mark the city game with SetCheck before the switch to the lobby
            // city state.
            if (DataLayer.Instance.matchModuleData.GetSubTypeByMatchId(ntf.matchmaking_id) == (int)MatchSubType.Trial)
            {
                WorldManager.Instance().m_CityGame.SetCheck();
            }
            WorldManager.Instance().ProMsgToState((int)DgMsgID.GOTO_LOBBY_CITY, true);
            ModelLayer.Instance.uChatModel.RemoveServerChannel(eServerChannel.room_channel);
        }

        private void OnEnterFreeFightRoomNtf(S2CLobbyEnterLobbyRoomNtf ntf)      // 主动请求创建、加入房间 客户端收到响应在这 也包括车轮匹配的情况
        {
            // The trial broadcasts go out before the room is stored, so their listeners run while
            // selfRoomInfo still holds the previous room or null.
            if (DataLayer.Instance.matchModuleData.GetSubTypeByMatchId(ntf.room_info.match_id) == (int)MatchSubType.Trial)
            {
                Global.Messenger.Broadcast(DgMsgID.ENTER_TRIAL_ROOM_NTF);
                Global.Messenger.Broadcast(DgMsgID.CLOSE_MAIN_INTERFACE);
            }
            UpdateSelfServerRoom(ntf.room_info, ntf.voice_id);      // 战斗房间
            // The chat properties are stored for every view; only the chat login below depends on
            // the view.
            ChatChannel = ntf.channel;
            ChatPassport = ntf.passport;
            ChatPassportEx = ntf.passport_ex;

            // UpdateSelfServerRoom has just ensured selfRoomInfo exists, so no null check is
            // needed here.
            if (selfRoomInfo.selfView != RoomAngleOfView.Watch)         // 观战账户不做战斗房间的聊天室
            {
                ModelLayer.Instance.lobbyRoomModel.ChatChannel = ntf.channel;
                ModelLayer.Instance.lobbyRoomModel.ChatPassport = ntf.passport;
                ModelLayer.Instance.lobbyRoomModel.ChatPassportEx = ntf.passport_ex;
                Global.Messenger.Broadcast(DgMsgID.LOGIN_CHAT_SERVER);               // 登录指定（观战或战斗）聊天室频道
                Global.Messenger.Broadcast(DgMsgID.LOBBY_ENTER_ROOM);
            }
        }

        public bool GetHasRoom()
        {
            return selfRoomInfo != null;
        }

        /// <summary>
        /// Has no null check, so call it only when GetHasRoom is true; it counts fighting plus
        /// preparing members, so 1 and 0 give true while 1 and 1 give false.
        /// </summary>
        public bool IsAlone()
        {
            return (selfRoomInfo.fightMembers.Count + selfRoomInfo.prepareFightMembers.Count) < 2;
        }

        public LobbySingleRoomInfo GetMySelfRoom()
        {
            return selfRoomInfo;
        }

        /// <summary>
        /// Builds a separate room object that is never stored here and carries an empty voice id.
        /// </summary>
        public LobbySingleRoomInfo GetRoomInfoByServerInfo(LobbyRoomUnitInfo info)
        {
            LobbySingleRoomInfo roomInfo = new LobbySingleRoomInfo();     // 这里只是获得奖励和加载界面用的临时房间 战斗数据并不来源于lobby 底层到时候会发包的
            roomInfo.UpdateByServerInfo(info, "");
            return roomInfo;
        }

        /// <summary>
        /// Applies the new leader first, then shows the tip only if that leader can be found among
        /// the room's members.
        /// </summary>
        private void OnHomeownerChange(S2CLobbyChangeLeaderNtf ntf)     // 更改房主
        {
            if (selfRoomInfo != null)
            {
                selfRoomInfo.OnChangeLeader(ntf.new_leader_id);

                MatchMemberInfo member = selfRoomInfo.GetInfoById(ntf.new_leader_id);
                if (member != null)
                {
                    string content = string.Format(GameData.DataExtension.GetLanguageStr("key_FreeFight_ChangeLeader"), member.nickname);
                    Global.Messenger.Broadcast<string, object>(DgMsgID.OPEN_SPECIFIED_CTRL, "UGUI_Prompt_TipsCtrl", content);
                }
            }
        }


        private void OnUpdateFreeFightRoomInfoNtf(S2CLobbyRoomInfoNtf ntf)
        {
            // For status 3 only the room chat channel is left; the cached room is neither updated
            // nor reset.
            if (ntf.info.status == 3) // kmatch  status == 3  暂退队伍匹配
            {
                ModelLayer.Instance.uChatModel.RemoveServerChannel(eServerChannel.room_channel);
            }
            else
            {
                // 其他房间信息变化是接可跳转情况的

                string voice_id = "";
                // Reuses the voice id cached on the room (empty when there is no room) so that
                // this update does not replace it.
                if (selfRoomInfo != null)
                {
                    voice_id = selfRoomInfo.voiceId;
                }
                UpdateSelfServerRoom(ntf.info, voice_id);
                Global.Messenger.Broadcast(DgMsgID.REFRESH_LOBBY_ROOM_INFO);
            }
        }


        /// <summary>
        /// Finds the local player's new camp among the two swapped users; a move to Blue or no move
        /// at all shows no toast, Watch gets the watch text and any other camp the battle text.
        /// </summary>
        private void OnRoomSwitchCampNtf(S2CLobbySwitchCampNtf ntf)     // 切换阵营
        {
            if (selfRoomInfo != null)
            {
                selfRoomInfo.OnSwitchCamp(ntf);

                long selfId = ModelLayer.Instance.playerModel.m_nPlayerID;
                eCampKind campKind = eCampKind.None;
                if (ntf.user1_id == selfId)
                {
                    campKind = (eCampKind)ntf.user1_camp;
                }
                else if (ntf.user2_id == selfId)
                {
                    campKind = (eCampKind)ntf.user2_camp;
                }

                if (campKind != eCampKind.None && campKind != eCampKind.Blue)        // 默认到蓝队不toast
                {
                    string logStr = GameData.DataExtension.GetLanguageStr("key_FreeFight_MoveToBattle");
                    if (campKind == eCampKind.Watch)
                    {
                        logStr = GameData.DataExtension.GetLanguageStr("key_FreeFight_MoveToWatch");
                    }

                    Global.Messenger.Broadcast<string, object>(DgMsgID.OPEN_SPECIFIED_CTRL, "UGUI_Prompt_TipsCtrl", logStr);
                }

                // Both swapped user ids are refreshed, whichever of them is the local player.
                List<long> users = new List<long>();
                users.Add(ntf.user1_id);
                users.Add(ntf.user2_id);
                Global.Messenger.Broadcast(DgMsgID.REFRESH_LOBBY_DATA, users);
                Global.Messenger.Broadcast(DgMsgID.REFRESH_LOBBY_ROOM_INFO);
            }
        }

        private void OnRoomSwitchWatchNtf(S2CLobbySwitchWatchNtf ntf)     // 切换选角权限
        {
            if (selfRoomInfo != null)
            {
                // Updates the room and refreshes the room panel only while the player is in a
                // room.
                selfRoomInfo.OnSwitchWatch(ntf.can_watch);
                Global.Messenger.Broadcast(DgMsgID.REFRESH_LOBBY_ROOM_INFO);
            }
        }

        private void OnRoomSwitchLockedNtf(S2CLobbySetLockNtf ntf)   // 切换房间可见性
        {
            if (selfRoomInfo != null)
            {
                // Passes the password already stored on the room, so only the lock flag comes from
                // the notice.
                selfRoomInfo.OnSwitchLock(ntf.is_locked, selfRoomInfo.strPassword);
                Global.Messenger.Broadcast(DgMsgID.REFRESH_LOBBY_ROOM_INFO);
            }
        }

        /// <summary>
        /// Skips a watcher whose user id is already listed; no refresh message is broadcast here.
        /// </summary>
        private void OnAddWatcherNtf(S2CLobbyAddWatcherNtf ntf)  // 观众加入
        {
            if (selfRoomInfo != null)
            {
                for (int i = 0; i < needShowWatcherList.Count; i++)
                {
                    if (needShowWatcherList[i].user_id == ntf.watcher_info.user_id)
                    {
                        return;
                    }
                }
                needShowWatcherList.Add(ntf.watcher_info);
            }
        }

        /// <summary>
        /// Removes only the first entry with the matching id, and an unknown id is ignored.
        /// </summary>
        private void OnRemoveWatcherNtf(S2CLobbyRemoveWatcherNtf ntf)  // 观众离开
        {
            if (selfRoomInfo != null)
            {
                for (int i = 0; i < needShowWatcherList.Count; i++)
                {
                    if (needShowWatcherList[i].user_id == ntf.watcher_id)
                    {
                        needShowWatcherList.RemoveAt(i);
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Ready state is applied by member id, then the room panel is refreshed.
        /// </summary>
        private void OnPlayerReadyNtf(S2CLobbyReadyNtf ntf)  // 玩家准备状态改变
        {
            if (selfRoomInfo != null)
            {
                selfRoomInfo.OnPlayerReady(ntf.target_member_id, ntf.ready);
                Global.Messenger.Broadcast(DgMsgID.REFRESH_LOBBY_ROOM_INFO);
            }
        }

        /// <summary>
        /// Uses its own REFRESH_LOBBY_ROOM_LEVEL message rather than the general room refresh.
        /// </summary>
        private void OnChangeLevelNtf(S2CLobbyChangeLevelNtf ntf)   // 难度等级
        {
            if (selfRoomInfo != null)
            {
                selfRoomInfo.OnChangeLevel(ntf.level);
                Global.Messenger.Broadcast(DgMsgID.REFRESH_LOBBY_ROOM_LEVEL);
            }
        }

        /// <summary>
        /// Applies the on/off switch and the score limit together, then refreshes the room panel.
        /// </summary>
        private void OnChangeFightLimitNtf(S2CLobbyChangeFightScoreLimitNtf ntf)  // 战力限制
        {
            if (selfRoomInfo != null)
            {
                selfRoomInfo.OnChangeLimitFight(ntf.force_limit_on, ntf.fight_score_limit);
                Global.Messenger.Broadcast(DgMsgID.REFRESH_LOBBY_ROOM_INFO);
            }
        }

        /// <summary>
        /// The member info returned for the new buddy goes with the room type to the chat refresh.
        /// </summary>
        private void OnChangeBuddyNtf(S2CLobbyBuddyUpNtf ntf)    // 切换比赛伙伴  界面问题  若是在选角界面
        {
            if (selfRoomInfo != null)
            {
                MatchMemberInfo info = selfRoomInfo.OnChangeBuddy(ntf.user_id, ntf.buddy_id, ntf.star, ntf.fashion_id);
                Global.Messenger.Broadcast(DgMsgID.REFRESH_LOBBY_ROOM_INFO);
                Global.Messenger.Broadcast(DgMsgID.REFRESH_LOBBY_CHAT_BUDDY, info, selfRoomInfo.room_type);
            }
        }

        /// <summary>
        /// For the six listed states, a running game receives the in-battle message; otherwise the
        /// flag is set and the client switches to the lobby room state. BattlePreparing is
        /// forwarded only inside the lobby with a seed, and any other state is ignored.
        /// </summary>
        private void OnEnterBattleStateNtf(S2CLobbyBattleStatusNtf ntf)  // 战斗状态改变
        {
            switch ((ELobbyBattleState)ntf.battle_status)
            {
                case ELobbyBattleState.Start:
                case ELobbyBattleState.GameEnd:
                case ELobbyBattleState.WaitBattleSeed:
                case ELobbyBattleState.RobotComing:
                case ELobbyBattleState.LoadingComplete:
                case ELobbyBattleState.EnterInterlude:
                    if (WorldManager.Instance().CurLSGame != null)
                    {
                        Global.Messenger.Broadcast(DgMsgID.ENTER_FREEFIGHT_ROOM_NTF);//战斗内
                    }
                    else
                    {
                        needCheckRoomState = true;
                        WorldManager.Instance().ProMsgToState((int)DgMsgID.GOTO_LOBBY_ROOM, true);
                    }

                    break;
                case ELobbyBattleState.BattlePreparing:
                    if (WorldManager.Instance().IsInLobby())
                    {
                        if (ntf.battle_seed != null)
                        {
                            Global.Messenger.Broadcast<BattleSeedData>(DgMsgID.LOBBY_BATTLE_PREPARING, ntf.battle_seed);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Does nothing when the player is in no room; the cache is reset right after sending, so
        /// the room is gone locally whatever the server answers.
        /// </summary>
        public void RequestExitRoom()
        {
            if (selfRoomInfo != null)
            {
                C2SLobbyLeaveLobbyRoomRequest req = new C2SLobbyLeaveLobbyRoomRequest();
                // Room id and type must be read here, before ResetSelfRoom clears the room.
                req.room_id = selfRoomInfo.lRoomId;
                req.room_type = (int)selfRoomInfo.room_type;

                C2SLobbyService stubRPC = RpcNet.stubLobby as C2SLobbyService;
                stubRPC.LeaveLobbyRoom(RpcNet.Instance.SetCallBack(OnResExitRoom), req);

                ResetSelfRoom();          // 立即重置缓存房间
            }
        }

        /// <summary>
        /// An error shows a tip with its code and is logged, a missing response is only logged, and
        /// only a success leaves the room chat channel.
        /// </summary>
        void OnResExitRoom(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error error = (Error)errorStub;
                Global.Messenger.Broadcast<string, object>(DgMsgID.OPEN_SPECIFIED_CTRL, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError("OnResExitRoom ErrorCode : " + error.code);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("OnResExitRoom responseStub == null");
                return;
            }
            else
            {
                ModelLayer.Instance.uChatModel.RemoveServerChannel(eServerChannel.room_channel);
            }
        }

        /// <summary>
        /// The reply goes through OnResHeatInfo to UpdateSelfRoomHeatInfo, which checks again that
        /// a room still exists.
        /// </summary>
        public void RequestHeatInfo()
        {
            if (selfRoomInfo != null)
            {
                // 请求总热度和观战人数 heatviewer
                C2SLobbyGetRoomHeatInfoRequest heatReq = new C2SLobbyGetRoomHeatInfoRequest();
                heatReq.room_id = selfRoomInfo.lRoomId;
                heatReq.room_type = (int)selfRoomInfo.room_type;

                C2SLobbyService stubRPC = RpcNet.stubLobby as C2SLobbyService;
                stubRPC.GetRoomHeatInfo(RpcNet.Instance.SetCallBack(OnResHeatInfo), heatReq);
            }
        }

        /// <summary>
        /// Failures are only logged here, unlike the exit reply, which also shows the error code to
        /// the player.
        /// </summary>
        void OnResHeatInfo(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error error = (Error)errorStub;
                LSLog.LogError("OnResHeatInfo ErrorCode : " + error.code);
            }
            else if (responseStub == null)
            {
                LSLog.LogError("OnResHeatInfo responseStub == null");
            }
            else
            {
                C2SLobbyGetRoomHeatInfoResponse res = (C2SLobbyGetRoomHeatInfoResponse)responseStub;

                UpdateSelfRoomHeatInfo(res);
            }
        }

        #endregion
    }
}
