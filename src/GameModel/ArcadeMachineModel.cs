/*
 * Holds client-side state for the secret-area copy mode. UpdateInfo copies the server's copy list,
 * current copy index and weekly records into fields, and mythicWordList is filtered against
 * DataLayer config tables to produce per-level word ids or word infos. Reward and time-limit
 * lookups read DataLayer tables by copy id and level. Room-list and leave-room requests go through
 * RpcNet with callbacks: the room-list callback replaces curSecretRoomInfoList and broadcasts
 * MatchStateResNtf, and the leave callback resets the match state held on matchModuleModel.
 * GetCurCopyId needs mythicCopyList from UpdateInfo, and ReqCurRoomListData calls it first.
 */
using protocol;
using System;
using GameData;
using System.Collections.Generic;
using ProtoBuf;
using net.Controller;

namespace GameModel
{
    public class ArcadeMachineModel : ModelData
    {
        /// <summary>
        /// These accessors read through the layer singletons on every access instead of caching a
        /// reference.
        /// </summary>
        public MatchModuleModel matchModuleModel { get { return ModelLayer.Instance.matchModuleModel; } }
        MatchModuleData matchData { get { return DataLayer.Instance.matchModuleData; } }
        MiscData miscData { get { return DataLayer.Instance.miscData; } }
        VIPData vipData { get { return ModelLayer.Instance.vipData; } }

        /// <summary>
        /// Replaced wholesale by UpdateSecretAreaGroupListInfo; its room ids are sent back in
        /// ReqCurRoomListData when a partial refresh is requested.
        /// </summary>
        List<protocol.LobbyRoomInfo> curSecretRoomInfoList = new List<protocol.LobbyRoomInfo>();

        public int CurLevel;

        #region 数据
        public List<protocol.MythicWordItem> mythicWordList = null;
        //关卡信息
        public List<int> mythicCopyList = null;
        //匹配类型
        public GameData.SecretType secretType = GameData.SecretType.All;
        //战斗记录次数是否已经达到上限
        public bool bFightLimit = true;
        //战斗次数
        public int nFightLimit = -1;

        //数据
        public int buy_times = 0;           //玩家购买挑战的次数
        public int curChooseLevel = 0;
        public int cur_CopyIndex = 0;//当前所在副本的index
        public int last_week_level_record;
        public int score_times = 0;
        public int week_level_record = 0;   //玩家上周挑战的最高关卡
        public int week_pass_level = 0;     //玩家上周通关的最高关卡
        public bool drawWeekReward = false;//奖励是否已领取
        /// <summary>
        /// Gates SetWeekLevelRecord so it assigns curChooseLevel once; Clear sets it back to true
        /// so the next call assigns again.
        /// </summary>
        public bool bFirstLogin = true;

        #endregion

        #region 状态
        public long CountDownTimes { get; set; }
        public bool CountDownSecondStage { get; set; }
        #endregion

        #region InitData
        /// <summary>
        /// Performs no setup; the fields get their values later through UpdateInfo and the request
        /// callbacks.
        /// </summary>
        public override bool Initialize()
        {            
            return true;
        }

        //关卡
        public List<string> GetCopyLevelInfo()
        {
            // Builds one label per level from 1 through maxCopyLevel inclusive, using the
            // "MysteryLevel" prompt as the format; with maxCopyLevel 3 the list has three strings
            // formatted with 1, 2 and 3, and with 0 or less it is empty.
            int maxLevel = DataLayer.Instance.mysteryData.maxCopyLevel;
            List<string> list = new List<string>();
            for (int i = 1; i <= maxLevel; i++)
            {
                string strTmp = string.Format(PromptData.GetPrompt("MysteryLevel"), i);
                list.Add(strTmp);
            }

            return list;
        }

        public void SetWeekLevelRecord()
        {
            if (bFirstLogin)
            {
                int maxLevel = DataLayer.Instance.mysteryData.maxCopyLevel;
                // Clamps the starting choice to the highest level: with maxCopyLevel 20 a record
                // of 25 selects 20, while a record of 7 selects 7. If this runs before UpdateInfo,
                // week_level_record is still 0.
                curChooseLevel = week_level_record >= maxLevel ? maxLevel : week_level_record;
                bFirstLogin = false;//玩家登陆 赋值一次
            }
        }
        #endregion

        public List<CopyWordInfo> GetWordsInfoList()
        {
            List<CopyWordInfo> vData = new List<CopyWordInfo>();

            if (mythicWordList != null)
            {
                for (int i = 0; i < mythicWordList.Count; ++i)
                {
					// Word ids missing from m_dicCopyWords are skipped without notice, so the
					// result can be shorter than mythicWordList.
					if(DataLayer.Instance.copyWordData.m_dicCopyWords.ContainsKey(mythicWordList[i].word))
                    vData.Add(DataLayer.Instance.copyWordData.m_dicCopyWords[mythicWordList[i].word]);
                }
            }

			// Logged whenever the result is empty, which also covers a null mythicWordList.
			if (vData.Count == 0) 
			{
				LSLog.LogError ("mythicWordList  Count == 0");
			}
				

            return vData;
        }
        public List<int> GetWordsIDList()
        {
            List<int> vData = new List<int>();

            if (mythicWordList != null)
            {
                for (int i = 0; i < mythicWordList.Count; ++i)
                {
                    // Unlike GetWordsInfoList, every word id is returned without checking the
                    // config table.
                    vData.Add(mythicWordList[i].word);
                }
            }
            return vData;
        }


        #region server to data
        public List<int> GetCurrentWords(int level)
        {
            List<int> words = new List<int>();
            if (mythicWordList != null)
            {
                // A level with no configured entry yields an empty list.
                if (!DataLayer.Instance.mysteryData.m_dicLevelToWord.ContainsKey(level))
                    return words;

                for (int i = 0; i < mythicWordList.Count; i++)
                {
                    // The entry's index field, not its word id, is matched against the level's
                    // allowed set, and the word id is what gets stored. If level 3 allows indexes
                    // {1,2} and the entries are (index 1, word 501) and (index 4, word 502), only
                    // 501 is returned.
                    if (DataLayer.Instance.mysteryData.m_dicLevelToWord[level].Contains(mythicWordList[i].index))
                    {
                        words.Add(mythicWordList[i].word);  //服务器传指定秘境词条id： 这里只存符合当前关卡的词条 否则后面会多显示
                    }
                }
            }
            return words;
        }

        public List<CopyWordInfo> GetCurrentWordInfos(int level)
        {
            List<CopyWordInfo> wordInfos = new List<CopyWordInfo>();
            if (mythicWordList != null)
            {
                if (!DataLayer.Instance.mysteryData.m_dicLevelToWord.ContainsKey(level))
                    return wordInfos;
                for (int i = 0; i < mythicWordList.Count; i++)
                {
                    if (DataLayer.Instance.mysteryData.m_dicLevelToWord[level].Contains(mythicWordList[i].index))
                    {
                        int id = mythicWordList[i].word;
                        // Unlike GetWordsInfoList, the lookup result is added without first
                        // checking that the id is in the table.
                        CopyWordInfo info = DataLayer.Instance.copyWordData.GetWordInfo(id);                        
                        wordInfos.Add(info);
                    }
                }
            }           
            return wordInfos;
        }
        #endregion

        #region other type data
        public List<ItemData> GetAllCopyRewardShowByType(EnSecretCopyRewardType type)
        {
            if (DataLayer.Instance.mysteryData.m_dicAlllCopyRewardShow.ContainsKey(type))
                return DataLayer.Instance.mysteryData.m_dicAlllCopyRewardShow[type];
            // Returns null, not an empty list, when the type has no configured rewards, so callers
            // must check for null.
            return null;
        }
        #endregion

        #region 更新data
        public void UpdateInfo(protocol.MythicInfo info)
        {
            // A null message leaves every field unchanged.
            if (info == null)
                return;

            // The server's list is stored by reference, and GetCurCopyId indexes into it.
            mythicCopyList = info.copy_list;
            cur_CopyIndex = info.cur_copy;

            score_times = info.score_times;
            buy_times = info.buy_times;

            drawWeekReward = info.week_draw_reward;
            week_level_record = info.week_level_record;
            week_pass_level = info.week_pass_level;
            last_week_level_record = info.last_week_level_record;
        }
        #endregion

        #region 匹配成员
        public void AssignSecretMatchMem(List<MatchmakingMemberInfo> list)
        {
            // The shared member list is cleared and rebuilt in server order, while
            // AddOneSecretMatchMem appends without any duplicate check.
            matchModuleModel.m_SecretAreaGameMember.Clear();
            for (int i = 0; i < list.Count; ++i)
            {
                matchModuleModel.m_SecretAreaGameMember.Add(matchModuleModel.ConstructMatchMember(list[i]));
            }
        }

        public void AddOneSecretMatchMem(protocol.MatchmakingMemberInfo info)
        {
            matchModuleModel.m_SecretAreaGameMember.Add(matchModuleModel.ConstructMatchMember(info));
        }
        #endregion

        #region 当前层
        //获取当前层
        public int GetCurCopyIndex()
        {
            return this.cur_CopyIndex;
        }

        //获取当前层数据id
        public int GetCurCopyId()
        {
            // Indexes outside 0..6 fall back to the first copy, so cur_CopyIndex 9 gives
            // mythicCopyList[0]. Inside that range the index is used directly, so the list must be
            // non-null and hold at least cur_CopyIndex+1 entries.
            if (cur_CopyIndex < 0 || cur_CopyIndex > 6)
                return mythicCopyList[0];
            return mythicCopyList[cur_CopyIndex];
        }
        #endregion

        #region 通关详情
        //获取当前选中关卡内所有奖励数据
        public Dictionary<int, MythicLevelRewardTbl> GetCurCopyAllReward(int copyId)
        {
            Dictionary<int, MythicLevelRewardTbl> temp = null;
            // The returned table is keyed by level, and the result is null when the copy id has no
            // reward table.
            if(DataLayer.Instance.mysteryData.m_dicLevelReward.TryGetValue(copyId, out temp))
            return temp;
            return null;
            
        }

        //获取某一个关卡的奖励信息
        public MythicLevelRewardTbl GetLevelRewardInfo(int copyId, int level)
        {
            Dictionary<int, MythicLevelRewardTbl> temp = null;
            if(DataLayer.Instance.mysteryData.m_dicLevelReward.TryGetValue(copyId, out temp))
            {
                MythicLevelRewardTbl tempTbl = null;
                // A result is returned only when both the copy id and the level are present.
                if (temp != null && temp.TryGetValue(level, out tempTbl))
                {
                    return tempTbl;
                }
            }

            return null;
        }

        #endregion

        //根据关卡等级获取时间限制(指定遗迹)
        public int GetCopyTimeLimitByLevel(int copyId , int level)
        {
            sCopyInfo copyInfo = null;
            SceneDirInfoData data = DataLayer.Instance.sceneDirInfo;
            // Returns 0 when scene data is missing, the copy is not found, the level-time list has
            // fewer than three entries, or no entry has key 1. The level argument plays no part in
            // the lookup.
            if (data == null)
                return 0;

            data.GetPvmCopyInfo(copyId, out copyInfo);
            int limitTime = 0;
            if (copyInfo != null)
            {
                sCopyItemTbl tmpTbl = copyInfo.copyTbl;
                List<DoubleIntClass> levelTimeList = tmpTbl.levelTimeList;
                if (levelTimeList != null && levelTimeList.Count >= 3)
                {
                    //1阶段
                    for (int i = 0; i < levelTimeList.Count; ++i)
                    {
                        // Takes the value paired with key 1: for [(1,180),(2,240),(3,300)] the
                        // limit is 180.
                        if (levelTimeList[i].nKey == 1)
                        {
                            limitTime = levelTimeList[i].nValue;
                            break;
                        }
                    }
                }
                return limitTime;
            }
            return 0;
        }

        public void ReqLeaveRoom()
        {
            // The single leaveRoom request object declared below is reused, so its room type is
            // set again on each call.
            leaveRoom.room_type = (int)RoomType.RoomType_SecretArea;
            RpcNet.stubLobby.LeaveLobbyRoom(RpcNet.Instance.SetCallBack(ResLeaveRoom), leaveRoom);
        }

        void ResLeaveRoom(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            // A server error opens the tips popup with the error code and leaves the match state
            // untouched.
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, object>(DgMsgID.uguiOpen, "UGUI_Prompt_TipsCtrl", error.code);
                return;
            }
            if (responseStub == null)
            {
                LSLog.LogError("ResLeaveRoom responseStub==null");
                return;
            }

            C2SLobbyLeaveLobbyRoomResponse res = null;
            try
            {
                res = (C2SLobbyLeaveLobbyRoomResponse)responseStub;
                                                
                // On success the shared match state on matchModuleModel is reset: members cleared,
                // matchmaking id 0, match type cast from -1, and sub-type COMMON. A failed cast is
                // caught and logged.
                matchModuleModel.m_SecretAreaGameMember.Clear();
                matchModuleModel.m_curMatchmaking_id = 0;
                matchModuleModel.m_curMatchType = (MatchType)(-1);
                matchModuleModel.m_curSubMatchType = MatchSubType.COMMON;
            }
            catch (System.Exception e)
            {
                LSLog.LogError(e.Message);
            }
        }

        protocol.C2SLobbyLeaveLobbyRoomRequest leaveRoom = new C2SLobbyLeaveLobbyRoomRequest();


        #region 房间列表
        C2SLobbyRoomInfoListRequest lobbyRoomInfoRequest = new C2SLobbyRoomInfoListRequest();
        #region Debug
        public void ReqCurRoomListData(bool brequestAll)
        {
            // Depends on GetCurCopyId, so mythicCopyList must already be set before a room list is
            // requested.
            int matchId = matchData.CalculateMatchId(GetCurCopyId(), 1, 4);
            lobbyRoomInfoRequest.matchmaking_id = matchId;
            lobbyRoomInfoRequest.room_type = (int)RoomType.RoomType_SecretArea;
            // The request object is reused, so room_list must be emptied; when brequestAll is true
            // it is sent empty.
            lobbyRoomInfoRequest.room_list.Clear();
            if(!brequestAll)
            {
                // For a partial refresh, one LobbyRoomIdInfo per cached entry lists that entry's
                // room type and the room ids currently cached.
                for (int i = 0; i < curSecretRoomInfoList.Count; i++)
                {
                    protocol.LobbyRoomIdInfo roomInfo = new LobbyRoomIdInfo();
                    roomInfo.room_type = curSecretRoomInfoList[i].room_type;
                    protocol.LobbyRoomInfo info = curSecretRoomInfoList[i];
                    if (info != null)
                    {
                        if (info.info != null)
                        {
                            for (int j = 0; j < info.info.Count; ++j)
                            {
                                roomInfo.room_ids.Add(info.info[j].room_id);
                            }
                        }
                    }                    
                    lobbyRoomInfoRequest.room_list.Add(roomInfo);
                }
            }          
            RpcNet.stubLobby.RoomInfoList(RpcNet.Instance.SetCallBack(OnResCurRoomListData), lobbyRoomInfoRequest);
        }

        void OnResCurRoomListData(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                Global.Messenger.Broadcast<string, object>(DgMsgID.uguiOpen, "UGUI_Prompt_TipsCtrl", error.code);
                return;
            }
            if (responseStub == null)
            {
                LSLog.LogError("C2SLobbyRoomInfoResponse responseStub==null");
                return;
            }

            C2SLobbyRoomInfoListResponse res = null;
            C2SLobbyRoomInfoListRequest req = null;
            try
            {
                req = (C2SLobbyRoomInfoListRequest)requestStub;
                res = (C2SLobbyRoomInfoListResponse)responseStub;
                // The refresh flag comes from the echoed request: an empty room_list, meaning
                // brequestAll was true, gives bRefreshAll true.
                UpdateSecretAreaGroupListInfo(res.room_list, (req.room_list.Count <= 0));
            }
            catch (Exception e)
            {
                LSLog.LogException(e);
            }
        }


        public void UpdateSecretAreaGroupListInfo(List<protocol.LobbyRoomInfo> roomList , bool bRefreshAll= true)
        {
            // A null list keeps the old cache and broadcasts nothing.
            if (roomList == null)
                return;
            // The cache is replaced by reference, not merged with earlier entries.
            curSecretRoomInfoList = roomList;                               
            Global.Messenger.Broadcast<bool>(DgMsgID.MatchStateResNtf , bRefreshAll);
        }

        //产看当前的房间列表
        public List<protocol.LobbyRoomUnitInfo> GetCurRoomInfoList()
        {
            if (curSecretRoomInfoList != null && curSecretRoomInfoList.Count > 0)
            {
                for (int i = 0; i < curSecretRoomInfoList.Count; i++)
                {
                    // Returns the unit list of the first secret-area entry with non-null info, or
                    // null when there is none.
                    if (curSecretRoomInfoList[i].room_type == (int)RoomType.RoomType_SecretArea && curSecretRoomInfoList[i].info != null)
                    {
                        return curSecretRoomInfoList[i].info;                    
                    }
                }
            }

            return null;
        }
        #endregion
        #endregion










        #region 方法
        public override void Clear()
        {
            base.Clear();

            // Resets progress and bFirstLogin so SetWeekLevelRecord assigns again. mythicCopyList,
            // mythicWordList, buy_times and the room cache keep their values.
            curChooseLevel = 0;
            cur_CopyIndex = 0;
            score_times = 0;
            week_level_record = 0;
            week_pass_level = 0;
            last_week_level_record = 0;

            drawWeekReward = false;
            bFirstLogin = true;
        }
        #endregion
    }
}
