using GameData;
using System;
using System.Collections.Generic;
using JalreRia;
using UnityEngine;

namespace GameModel
{
    public class FriendModuleData : ModelData
    {
        private List<CFriendInfo> m_listOnlineFriendInfo;
        private List<InviterInfo> m_listAllInvite;
        private List<InviterInfo> m_listTeamInvite;
        private List<InviterInfo> m_listPKInvite;
        private List<InviterInfo> m_listLevelTeamInvite;
        private List<CLevelTeamFrinedInfo> m_listLevelTeamFriendInfo;
        private List<CLevelTeamFrinedInfo> m_RecentTeamInfo;
        private List<BlackListInfo> m_blackListList;
        private List<long> m_blackListIDList;
        private GameData.LanguageData languageData { get { return DataLayer.Instance.languageData; } }

        private TeamCopyModel teamcopyModel
        {
            get { return ModelLayer.Instance.teamCopyModel; }
        }

        private MatchModuleData matchData { get { return DataLayer.Instance.matchModuleData; } }

        private GuildMyModelData guildMyModel
        {
            get { return ModelLayer.Instance.guildMyModel; }
        }

        public List<CFriendInfo> _listOnlineFriendInfo
        {
            get { return m_listOnlineFriendInfo; }
        }

        public List<InviterInfo> _listAllInvite
        {
            get { return m_listAllInvite; }
        }

       

        public List<InviterInfo> _listTeamInvite
        {
            get { return m_listTeamInvite; }
        }

       

        public List<InviterInfo> _listPKInvite
        {
            get { return m_listPKInvite; }
        }

       

        public List<InviterInfo> _listLevelTeamInvite
        {
            get { return m_listLevelTeamInvite; }
        }

        public List<CLevelTeamFrinedInfo> _listLevelTeamFriendInfo
        {
            get { return m_listLevelTeamFriendInfo; }
        }

        public List<CLevelTeamFrinedInfo> _RecentTeamInfo
        {
            get { return m_RecentTeamInfo; }
        }

        public List<FriendInviteAndRefuseInfo> curFriendRefuseTimeList = new List<FriendInviteAndRefuseInfo>();
        public List<FriendInviteAndRefuseInfo> curFriendTeamRefuseTimeList = new List<FriendInviteAndRefuseInfo>();
        public List<FriendInviteAndRefuseInfo> curFriendSecretRefuseTimeList = new List<FriendInviteAndRefuseInfo>();
        public List<FriendInviteAndRefuseInfo> curFriendGuildRefuseTimeList = new List<FriendInviteAndRefuseInfo>();
        public List<FriendInviteAndRefuseInfo> curFriendNightRefuseTimeList = new List<FriendInviteAndRefuseInfo>();
        public List<FriendInviteAndRefuseInfo> curFriendElimitRefuseTimeList = new List<FriendInviteAndRefuseInfo>();
        public Dictionary<long, FriendInviteAndRefuseInfo> curTownRefuseTimeList = new Dictionary<long, FriendInviteAndRefuseInfo>();

        public override bool Initialize()
        {
            base.Initialize();

            m_listOnlineFriendInfo = new List<CFriendInfo>();
            m_listLevelTeamFriendInfo = new List<CLevelTeamFrinedInfo>();
            m_RecentTeamInfo = new List<CLevelTeamFrinedInfo>();
            m_listTeamInvite = new List<InviterInfo>();
            m_listPKInvite = new List<InviterInfo>();
            m_listAllInvite = new List<InviterInfo>();
            m_listLevelTeamInvite = new List<InviterInfo>();

            m_blackListList = new List<BlackListInfo>();
            m_blackListIDList = new List<long>();

            Global.Messenger.AddListener(
                    DgMsgID.ResOnlineListEvent,
                    ReqOnlineList
            );
            Global.Messenger.AddListener<protocol.S2CMatchmakingRefuseInviteNtf>(
                    DgMsgID.RecvRefuseInviteNtf,
                    OnRefuseInvite
            );
            Global.Messenger.AddListener<protocol.S2CLobbyRefuseInviteNtf>(
                    DgMsgID.SendS2CLobbyRefuseInviteNtf,
                    OnRefuseLobbyInvite
            );
            Global.Messenger.AddListener<List<protocol.BlackInfo>>(
                   DgMsgID.ResponseBlackList,
                   RefreshBlackList
            );
            Global.Messenger.AddListener<long>(
                   DgMsgID.AddBlackListSuccess,
                   AddToBlackListCache
            );
            Global.Messenger.AddListener<long>(
                   DgMsgID.RemoveBlackListSuccess,
                   RemoveToBlackListCache
            );
            return true;
        }

        public override void Finalized()
        {
            base.Finalized();
            Global.Messenger.RemoveListener(
                    DgMsgID.ResOnlineListEvent,
                    ReqOnlineList
            );
            Global.Messenger.RemoveListener<protocol.S2CMatchmakingRefuseInviteNtf>(
                    DgMsgID.RecvRefuseInviteNtf,
                    OnRefuseInvite
            );
            Global.Messenger.RemoveListener<protocol.S2CLobbyRefuseInviteNtf>(
                    DgMsgID.SendS2CLobbyRefuseInviteNtf,
                    OnRefuseLobbyInvite
            );
            Global.Messenger.RemoveListener<List<protocol.BlackInfo>>(
                      DgMsgID.ResponseBlackList,
                      RefreshBlackList
               );
            Global.Messenger.RemoveListener<long>(
                      DgMsgID.AddBlackListSuccess,
                      AddToBlackListCache
               );
            Global.Messenger.RemoveListener<long>(
                      DgMsgID.RemoveBlackListSuccess,
                      RemoveToBlackListCache
               );
        }

        public void UpdateLevelTeamFriendListData(List<protocol.LevelTeamFriendInfo> data)
        {
            if (data == null)
                return;
            UpdateLevelTeamFriendList(data);
        }

        public void UpdateRecentTeamListData(List<protocol.RecentTeamer> data)
        {
            if (data == null)
                return;

            UpdateRecentTeamList(data);
        }

        public void ReqOnlineList()
        {
            protocol.C2SFriendListRequest req = new protocol.C2SFriendListRequest();
            RpcNet.stubFS.FriendList(RpcNet.Instance.SetCallBack(new net.Controller.MessageCBDelegate(ResOnlineList), 0), req);
        }

        private void ResOnlineList(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            if (errorStub != null)
            {
                protocol.Error _err = ((protocol.Error)errorStub);
                LSLog.LogError("ResOnlineList " + _err.info);
                return;
            }

            if (responseStub == null)
            {
                LSLog.LogError("C2SOnlineListResponse responseStub==null");
                return;
            }

            protocol.C2SFriendListRequest request = null;
            protocol.C2SFriendListResponse response = null;

            try {
                request = ((protocol.C2SFriendListRequest)requestStub);
                response = ((protocol.C2SFriendListResponse)responseStub);
                RefreshBlackList(response.black_infos);

            }
            catch (System.Exception exception) {
                LSLog.LogError(exception.Message);
            }
        }
       
        public void UpdateFriendTeamRefuseTime(List<CLevelTeamFrinedInfo> friendInfo) {

            bool bNeedInsertData = false;
            for (int i = 0; i < friendInfo.Count; i++)
            {
                bNeedInsertData = true;
                for(int j = 0; j < curFriendTeamRefuseTimeList.Count; j++) {
                    if (friendInfo[i].userid == curFriendTeamRefuseTimeList[j].userid)
                        bNeedInsertData = false;
                }

                if (bNeedInsertData) {
                    CLevelTeamFrinedInfo info = friendInfo[i];
                    FriendInviteAndRefuseInfo refuseinfo = new FriendInviteAndRefuseInfo();
                    refuseinfo.userid = info.userid;
                    refuseinfo.refuseTimes = 0;
                    refuseinfo.lastRefuseTime = 0;
                    refuseinfo.bNeedShowCountDown = false;
                    curFriendTeamRefuseTimeList.Add(refuseinfo);
                }
            }
        }

        public void UpdateFriendNightRefuseTime(List<CLevelTeamFrinedInfo> friendInfo)
        {
            bool bNeedInsertData = false;
            for (int i = 0; i < friendInfo.Count; i++)
            {
                bNeedInsertData = true;
                for (int j = 0; j < curFriendNightRefuseTimeList.Count; j++)
                {
                    if (friendInfo[i].userid == curFriendNightRefuseTimeList[j].userid)
                        bNeedInsertData = false;
                }

                if (bNeedInsertData)
                {
                    CLevelTeamFrinedInfo info = friendInfo[i];
                    FriendInviteAndRefuseInfo refuseinfo = new FriendInviteAndRefuseInfo();
                    refuseinfo.userid = info.userid;
                    refuseinfo.refuseTimes = 0;
                    refuseinfo.lastRefuseTime = 0;
                    refuseinfo.bNeedShowCountDown = false;
                    curFriendNightRefuseTimeList.Add(refuseinfo);
                }
            }
        }

        public void UpdateFriendElimitRefuseTime(List<CLevelTeamFrinedInfo> friendInfo)
        {
            bool bNeedInsertData = false;
            for (int i = 0; i < friendInfo.Count; i++)
            {
                bNeedInsertData = true;
                for (int j = 0; j < curFriendElimitRefuseTimeList.Count; j++)
                {
                    if (friendInfo[i].userid == curFriendElimitRefuseTimeList[j].userid)
                        bNeedInsertData = false;
                }

                if (bNeedInsertData)
                {
                    CLevelTeamFrinedInfo info = friendInfo[i];
                    FriendInviteAndRefuseInfo refuseinfo = new FriendInviteAndRefuseInfo();
                    refuseinfo.userid = info.userid;
                    refuseinfo.refuseTimes = 0;
                    refuseinfo.lastRefuseTime = 0;
                    refuseinfo.bNeedShowCountDown = false;
                    curFriendElimitRefuseTimeList.Add(refuseinfo);
                }
            }
        }

        public void UpdateGuildRefuseTime(List<GuildMemberData> guildInfo)
        {
            bool bNeedInsertData = false;
            for (int i = 0; i < guildInfo.Count; i++)
            {
                bNeedInsertData = true;
                for (int j = 0; j < curFriendGuildRefuseTimeList.Count; j++)
                {
                    if (guildInfo[i].nPlayId == curFriendGuildRefuseTimeList[j].userid)
                        bNeedInsertData = false;
                }

                if (bNeedInsertData)
                {
                    GuildMemberData info = guildInfo[i];
                    FriendInviteAndRefuseInfo refuseinfo = new FriendInviteAndRefuseInfo();
                    refuseinfo.userid = info.nPlayId;
                    refuseinfo.refuseTimes = 0;
                    refuseinfo.lastRefuseTime = 0;
                    refuseinfo.bNeedShowCountDown = false;
                    curFriendGuildRefuseTimeList.Add(refuseinfo);
                }
            }
        }   

        public void UpdateFriendSecretRefuseTime(List<CLevelTeamFrinedInfo> friendInfo)
        {
            bool bNeedInsertData = false;
            for (int i = 0; i < friendInfo.Count; i++)
            {
                bNeedInsertData = true;
                for (int j = 0; j < curFriendSecretRefuseTimeList.Count; j++)
                {
                    if (friendInfo[i].userid == curFriendSecretRefuseTimeList[j].userid)
                        bNeedInsertData = false;
                }

                if (bNeedInsertData)
                {
                    CLevelTeamFrinedInfo info = friendInfo[i];
                    FriendInviteAndRefuseInfo refuseinfo = new FriendInviteAndRefuseInfo();
                    refuseinfo.userid = info.userid;
                    refuseinfo.refuseTimes = 0;
                    refuseinfo.lastRefuseTime = 0;
                    refuseinfo.bNeedShowCountDown = false;
                    curFriendSecretRefuseTimeList.Add(refuseinfo);
                }
            }
        }

        public void RefreshBlackList(List<protocol.BlackInfo> blackInfos)
        {
            m_blackListList.Clear();
            m_blackListIDList.Clear();

            for (int i = 0; blackInfos != null && i < blackInfos.Count; i++)
            {
                var element = new BlackListInfo(blackInfos[i]);
                m_blackListList.Add(element);
                m_blackListIDList.Add(element.userID);
            }
        }

        public void AddToBlackListCache(long userID)
        {
            for (int i = 0; i < m_blackListIDList.Count; i++)
            {
                if (m_blackListIDList[i] == userID)
                {
                    return;
                }
            }
            m_blackListIDList.Add(userID);
        }

        public void RemoveToBlackListCache(long userID)
        {
            for (int i = m_blackListIDList.Count - 1; i >= 0; i--)
            {
                if (m_blackListIDList[i] == userID)
                {
                    m_blackListIDList.RemoveAt(i);
                }
            }

            for (int i = m_blackListList.Count - 1; i >= 0; i--)
            {
                if (m_blackListList[i].userID == userID)
                {
                    m_blackListList.RemoveAt(i);
                }
            }
        }

        public List<BlackListInfo> GetBlackList()
        {
            m_blackListList.Sort();
            return m_blackListList;
        }

        public bool IsInBlackList(long userID)
        {
            for (int i = 0; i < m_blackListIDList.Count; i++)
            {
                if (m_blackListIDList[i] == userID)
                {
                    return true;
                }
            }

            return false;
        }

       
        public void AddFriendTeamRefuseTime(long friendID)
        {
            for (int i = 0; i < curFriendTeamRefuseTimeList.Count; i++)
            {
                if (curFriendTeamRefuseTimeList[i].userid == friendID)
                {
                    curFriendTeamRefuseTimeList[i].refuseTimes += 1;
                    curFriendTeamRefuseTimeList[i].lastRefuseTime = GameData.TimeUtil.TimeStamp;
                    curFriendTeamRefuseTimeList[i].bNeedShowCountDown = true;
                }
            }
        }

        public void AddFriendSecretRefuseTimes(long friendID)
        {
            for (int i = 0; i < curFriendSecretRefuseTimeList.Count; i++)
            {
                if (curFriendSecretRefuseTimeList[i].userid == friendID)
                {
                    curFriendSecretRefuseTimeList[i].refuseTimes += 1;
                    curFriendSecretRefuseTimeList[i].lastRefuseTime = GameData.TimeUtil.TimeStamp;
                    curFriendSecretRefuseTimeList[i].bNeedShowCountDown = true;
                }
            }
        }

        public void AddFriendGuildRefuseTimes(long friendID)
        {
            for (int i = 0; i < curFriendGuildRefuseTimeList.Count; i++)
            {
                if (curFriendGuildRefuseTimeList[i].userid == friendID)
                {
                    curFriendGuildRefuseTimeList[i].refuseTimes += 1;
                    curFriendGuildRefuseTimeList[i].lastRefuseTime = GameData.TimeUtil.TimeStamp;
                    curFriendGuildRefuseTimeList[i].bNeedShowCountDown = true;
                }
            }
        }

        public override void Clear()
        {
            base.Clear();

            curFriendGuildRefuseTimeList.Clear();
            curFriendElimitRefuseTimeList.Clear();
            curFriendNightRefuseTimeList.Clear();
            curFriendRefuseTimeList.Clear();
            curFriendSecretRefuseTimeList.Clear();
            curFriendTeamRefuseTimeList.Clear();
        }

        public void AddFriendNightRefuseTimes(long friendID)
        {
            for (int i = 0; i < curFriendNightRefuseTimeList.Count; i++)
            {
                if (curFriendNightRefuseTimeList[i].userid == friendID)
                {
                    curFriendNightRefuseTimeList[i].refuseTimes += 1;
                    curFriendNightRefuseTimeList[i].lastRefuseTime = GameData.TimeUtil.TimeStamp;
                    curFriendNightRefuseTimeList[i].bNeedShowCountDown = true;
                }
            }
        }
        public void AddFriendElimitRefuseTimes(long friendID)
        {
            for (int i = 0; i < curFriendElimitRefuseTimeList.Count; i++)
            {
                if (curFriendElimitRefuseTimeList[i].userid == friendID)
                {
                    curFriendElimitRefuseTimeList[i].refuseTimes += 1;
                    curFriendElimitRefuseTimeList[i].lastRefuseTime = GameData.TimeUtil.TimeStamp;
                    curFriendElimitRefuseTimeList[i].bNeedShowCountDown = true;
                }
            }
        }

        public void AddRecentTeamRefuseTimes(long friendId)
        {
            for (int i = 0; i < curFriendElimitRefuseTimeList.Count; i++)
            {
                if (curFriendElimitRefuseTimeList[i].userid == friendId)
                {
                    curFriendElimitRefuseTimeList[i].refuseTimes += 1;
                    curFriendElimitRefuseTimeList[i].lastRefuseTime = GameData.TimeUtil.TimeStamp;
                    curFriendElimitRefuseTimeList[i].bNeedShowCountDown = true;
                }
            }
        }

        public void ResetRecentTeamRefuseTimes(long friendId)
        {
            for (int i = 0; i < curFriendElimitRefuseTimeList.Count; i++)
            {
                if (curFriendElimitRefuseTimeList[i].userid == friendId)
                {
                    curFriendElimitRefuseTimeList[i].refuseTimes = 0;
                    curFriendElimitRefuseTimeList[i].lastRefuseTime = 0;
                    curFriendElimitRefuseTimeList[i].bNeedShowCountDown = true;
                    break;
                }
            }

            for (int i = 0; i < curFriendNightRefuseTimeList.Count; i++)
            {
                if (curFriendNightRefuseTimeList[i].userid == friendId)
                {
                    curFriendNightRefuseTimeList[i].refuseTimes = 0;
                    curFriendNightRefuseTimeList[i].lastRefuseTime = 0;
                    curFriendNightRefuseTimeList[i].bNeedShowCountDown = true;
                    break;
                }
            }

            for (int i = 0; i < curFriendGuildRefuseTimeList.Count; i++)
            {
                if (curFriendGuildRefuseTimeList[i].userid == friendId)
                {
                    curFriendGuildRefuseTimeList[i].refuseTimes = 0;
                    curFriendGuildRefuseTimeList[i].lastRefuseTime = 0;
                    curFriendGuildRefuseTimeList[i].bNeedShowCountDown = true;
                    break;
                }
            }
            for (int i = 0; i < curFriendSecretRefuseTimeList.Count; i++)
            {
                if (curFriendSecretRefuseTimeList[i].userid == friendId)
                {
                    curFriendSecretRefuseTimeList[i].refuseTimes = 0;
                    curFriendSecretRefuseTimeList[i].lastRefuseTime = 0;
                    curFriendSecretRefuseTimeList[i].bNeedShowCountDown = true;
                    break;
                }
            }
            for (int i = 0; i < curFriendTeamRefuseTimeList.Count; i++)
            {
                if (curFriendTeamRefuseTimeList[i].userid == friendId)
                {
                    curFriendTeamRefuseTimeList[i].refuseTimes = 0;
                    curFriendTeamRefuseTimeList[i].lastRefuseTime = 0;
                    curFriendTeamRefuseTimeList[i].bNeedShowCountDown = true;
                    break;
                }
            }
        }

        public void AddFriendPricticeRefuseTimes(long friendID)
        {
        }

        private void UpdateLevelTeamFriendList(List<protocol.LevelTeamFriendInfo> friendInfo)
        {
            m_listLevelTeamFriendInfo.Clear();
            for (int i = 0; i < friendInfo.Count; i++)
            {
                protocol.LevelTeamFriendInfo fi = friendInfo[i];
                var info = new CLevelTeamFrinedInfo();
                info.nickName = fi.nickname;
                info.userid = fi.user_id;
                info.nheadIcon = fi.head_icon;
                info.nLevel = fi.level;
                info.ncur_entity = fi.cur_entity;
                info.ncur_star = fi.star;
                info.ncur_rouse = fi.rouse;
                info.ncur_break = fi.breakthrough;
                info.nfight_score = fi.fight_score;
                info.nfight_score_pvp = fi.fight_pvp;

                info.nLastLogoutTime = fi.last_logout_time;
                info.nstatus = fi.status;
                info.check_can_battle = fi.check_can_battle;
                info.nInvited = 0;
                info.SetStatus();
                m_listLevelTeamFriendInfo.Add(info);
            }

            m_listLevelTeamFriendInfo.Sort((info0, info1) =>
            {
                return -info0.nstatus.CompareTo(info1.nstatus);
            });
        }

        private void UpdateRecentTeamList(List<protocol.RecentTeamer> recentTeamInfo)
        {
            m_RecentTeamInfo.Clear();
            for (int i = 0; i < recentTeamInfo.Count; i++)
            {
                protocol.RecentTeamer recentTeamer = recentTeamInfo[i];
                var info = new CLevelTeamFrinedInfo();

                info.ncur_entity = recentTeamer.cur_entity;
                info.nfight_score = recentTeamer.fight;
                info.nfight_score_pvp = recentTeamer.fight_pvp;
                info.nLevel = recentTeamer.level;
                info.nickName = recentTeamer.nick_name;
                info.nheadIcon = recentTeamer.head_icon;
                info.userid = recentTeamer.player_id;
                info.nSeverid = recentTeamer.server_id;
                info.nLeaveTime = (int)recentTeamer.timestamp;
                info.isOnline = recentTeamer.is_online;
                info.status = LevelTeamStatus.KfInvite;

                m_RecentTeamInfo.Add(info);
            }
        }

        private void OnRefuseInvite(protocol.S2CMatchmakingRefuseInviteNtf ntf)
        {
            string friendName = "";
            for (int i = 0; i < m_listOnlineFriendInfo.Count; i++)
            {
                if (m_listOnlineFriendInfo[i].userid == ntf.invitee_user_id)
                {
                    friendName = m_listOnlineFriendInfo[i].nickName;
                    break;
                }
            }
            for (int i = 0; i < m_listLevelTeamFriendInfo.Count; i++)
            {
                if (m_listLevelTeamFriendInfo[i].userid == ntf.invitee_user_id)
                {
                    friendName = m_listLevelTeamFriendInfo[i].nickName;
                    break;
                }
            }
            for (int i = 0; i < m_RecentTeamInfo.Count; i++)
            {
                if (m_RecentTeamInfo[i].userid == ntf.invitee_user_id)
                {
                    friendName = m_RecentTeamInfo[i].nickName;
                }
            }

            List<GuildMemberData> guildMembers = guildMyModel._DetailInfo._MemberListData;

            if (guildMembers != null)
            {
                for (int i = 0; i < guildMembers.Count; i++)
                {
                    if (guildMembers[i].nPlayId == ntf.invitee_user_id)
                    {
                        friendName = guildMembers[i].sNickName;
                        break;
                    }
                }
            }

            if (!string.IsNullOrEmpty(friendName))
            {
                if (ntf.reason == (int)protocol.ErrorCode.Success)
                {
                    friendName += PromptData.GetPrompt("RefuseInvitation");
                    Global.Messenger.Broadcast<string, object>(
                    DgMsgID.PromptSetCtrlValueEvent,
                    "UGUI_Prompt_TipsCtrl",
                    friendName
                    );
                }
                else if (ntf.reason == (int)protocol.ErrorCode.eNotEnoughGuildMemberInviteeNotOnline)
                {
                    Global.Messenger.Broadcast<string, object>(
                    DgMsgID.PromptSetCtrlValueEvent,
                    "UGUI_Prompt_TipsCtrl",
                    DataLayer.Instance.languageData.GetLanguageText("key_UnEnoughGuildCount")
                    );
                }
                else if (ntf.reason == (int)protocol.ErrorCode.SubSystemNotOpened)
                {
                    Global.Messenger.Broadcast<string, object>(
                    DgMsgID.PromptSetCtrlValueEvent,
                    "UGUI_Prompt_TipsCtrl",
                   DataLayer.Instance.languageData.GetLanguageText("key_MemberSystemNotOpenTips")
                    );
                }
                else if (ntf.reason == (int)protocol.ErrorCode.eLevelNotOpened)
                {
                    string serverErrorStr = GameData.PromptData.GetPrompt("OthersLvNotOpened");
                    Global.Messenger.Broadcast<string, object>(
                  DgMsgID.PromptSetCtrlValueEvent,
                  "UGUI_Prompt_TipsCtrl",
                  serverErrorStr

                  );
                }
                else
                {
                    string serverErrorStr = string.Empty;
                    Tableload.StrucCTblError err = tablemgr.Instance.g_oTblError.Get(ntf.reason);
                    if (err == null)
                        serverErrorStr = PromptData.GetPrompt("NotConfigErrorCode") + ntf.reason.ToString();
                    else
                    {
                        serverErrorStr = string.Format(PromptData.GetPrompt("OppositeSide"), languageData.AppendString(err.m_strDescribe));
                    }
                    Global.Messenger.Broadcast<string, object>(
                   DgMsgID.PromptSetCtrlValueEvent,
                   "UGUI_Prompt_TipsCtrl",
                   serverErrorStr
                   );
                }

            }
           
            MatchType pkType = (MatchType)matchData.GetTypeByMatchId(ntf.matchmaking_id);
            MatchSubType subType = (MatchSubType)matchData.GetSubTypeByMatchId(ntf.matchmaking_id);
            if (pkType == MatchType.MT_MAIN_TEAM)
            {

                if (!string.IsNullOrEmpty(friendName))
                {
                    Global.Messenger.Broadcast(
                    DgMsgID.MatchRefuseFollowerEvent,
                    ntf.invitee_user_id
                    );
                    Global.Messenger.Broadcast(DgMsgID.TeamMatth_HideHUDCloseBtnEvent);
                    return;
                }

                Global.Messenger.Broadcast(DgMsgID.TeamMatth_HideHUDCloseBtnEvent);
                protocol.C2SMatchmakingLeaveWaitingRoomRequest req = new protocol.C2SMatchmakingLeaveWaitingRoomRequest();
                RpcNet.stubSMBS.LeaveWaitingRoom(RpcNet.Instance.SetCallBack(null, 0), req);
            }
            else
            {
                if (subType == GameData.MatchSubType.MST_TEAM_ARENA)
                {
                    AddFriendTeamRefuseTime(ntf.invitee_user_id);
                }
                else if (subType == GameData.MatchSubType.MST_NIGHT_RAID)
                {
                    AddFriendNightRefuseTimes(ntf.invitee_user_id);
                }
                else if (subType == GameData.MatchSubType.MST_ELIMIT_CHALLENGE)
                {
                    AddFriendElimitRefuseTimes(ntf.invitee_user_id);
                }
                else if (subType == GameData.MatchSubType.MST_GUILD_ARENA)
                {
                    AddFriendGuildRefuseTimes(ntf.invitee_user_id);
                }

                if (ntf.reason == (int)protocol.ErrorCode.eEngineBusy)
                {
                    AddRecentTeamRefuseTimes(ntf.invitee_user_id);
                }

                Global.Messenger.Broadcast(DgMsgID.TeamMatth_HideHUDEvent);
            }

            protocol.ErrorCode code = (protocol.ErrorCode)ntf.reason;
            LSLog.Log(LSLogTag.Temp,string.Format("OnRefuseInvite| nickeName:{0}, UserID: {1}, ErrorCode:{2}",friendName,ntf.invitee_user_id,code));
        }

        private void OnRefuseLobbyInvite(protocol.S2CLobbyRefuseInviteNtf ntf)
        {
            string friendName = "";
            for (int i = 0; i < m_listOnlineFriendInfo.Count; i++)
            {
                if (m_listOnlineFriendInfo[i].userid == ntf.invitee_user_id)
                {
                    friendName = m_listOnlineFriendInfo[i].nickName;
                    break;
                }
            }
            for (int i = 0; i < m_listLevelTeamFriendInfo.Count; i++)
            {
                if (m_listLevelTeamFriendInfo[i].userid == ntf.invitee_user_id)
                {
                    friendName = m_listLevelTeamFriendInfo[i].nickName;
                    break;
                }
            }
            for (int i = 0; i < m_RecentTeamInfo.Count; i++)
            {
                if (m_RecentTeamInfo[i].userid == ntf.invitee_user_id)
                {
                    friendName = m_RecentTeamInfo[i].nickName;
                }
            }

            if (ntf.reason == (int)protocol.ErrorCode.Success)
            {
                friendName += PromptData.GetPrompt("RefuseInvitation");
                Global.Messenger.Broadcast<string, object>(
                DgMsgID.PromptSetCtrlValueEvent,
                "UGUI_Prompt_TipsCtrl",
                friendName
                );

            }
            else if (ntf.reason == (int)protocol.ErrorCode.eNotEnoughGuildMemberInviteeNotOnline)
            {
                Global.Messenger.Broadcast<string, object>(
                DgMsgID.PromptSetCtrlValueEvent,
                "UGUI_Prompt_TipsCtrl",
                 DataLayer.Instance.languageData.GetLanguageText("key_UnEnoughGuildCount")
                );
            }
            else if (ntf.reason == (int)protocol.ErrorCode.SubSystemNotOpened)
            {
                Global.Messenger.Broadcast<string, object>(
                DgMsgID.PromptSetCtrlValueEvent,
                "UGUI_Prompt_TipsCtrl",
               DataLayer.Instance.languageData.GetLanguageText("key_MemberSystemNotOpenTips")
                );
            }
            else if (ntf.reason == (int)protocol.ErrorCode.eLevelNotOpened)
            {
                Global.Messenger.Broadcast<string, object>(
              DgMsgID.PromptSetCtrlValueEvent,
              "UGUI_Prompt_TipsCtrl",
              ntf.reason

              );
            }
            else
            {
                Global.Messenger.Broadcast<string, object>(
               DgMsgID.PromptSetCtrlValueEvent,
               "UGUI_Prompt_TipsCtrl",
               ntf.reason
               );
            }

            MatchType pkType = (MatchType)matchData.GetTypeByMatchId(ntf.matchmaking_id);
            if (pkType == MatchType.MT_PRACTICE)
            {
                AddFriendPricticeRefuseTimes(ntf.invitee_user_id);
            }
            else if (pkType == MatchType.MT_SECRET_BATTLE)
            {
                AddFriendSecretRefuseTimes(ntf.invitee_user_id);

                Global.Messenger.Broadcast(DgMsgID.PVP_HideHUDEvent);
            }

            Global.Messenger.Broadcast(DgMsgID.TeamMatth_HideHUDEvent);

            protocol.ErrorCode code = (protocol.ErrorCode)ntf.reason;
            LSLog.Log(LSLogTag.Temp, string.Format("OnRefuseLobbyInvite| nickeName:{0}, UserID: {1}, ErrorCode:{2}", friendName, ntf.invitee_user_id, code));
        }

        public List<CFriendInfo> GetFirendInfoList()
        {
            return m_listOnlineFriendInfo;
        }

        public List<CLevelTeamFrinedInfo> GetLevelTeamFirendInfoList()
        {
            return m_listLevelTeamFriendInfo;
        }


        public void AddInviteList(InviterInfo info)
        {
            MatchType pkType = (MatchType)matchData.GetTypeByMatchId(info.matchmakingID);
            switch (pkType)
            {
                case MatchType.MT_MAIN_COPY:
                    m_listTeamInvite.Add(info);
                    break;
                case MatchType.MT_ARENA:
                case MatchType.MT_MAIN_TEAM:
                case MatchType.MT_PRACTICE:
                case MatchType.MT_SECRET_BATTLE:
                case MatchType.MT_LADDER:
                    m_listPKInvite.Add(info);
                    break;
                default:
                    LSLog.LogError("OnAddMemberNtf no EnBattleType");
                    break;
            }
            m_listAllInvite.Add(info);
        }

        public List<InviterInfo> GetCurInviteList()
        {
            if (m_listPKInvite.Count != 0 && m_listTeamInvite.Count != 0)
            {
                if (m_listPKInvite[0].systime >= m_listTeamInvite[0].systime)
                {
                    return _listTeamInvite;
                }
                else
                {
                    return _listPKInvite;
                }
            }
            else if (m_listPKInvite.Count != 0)
            {
                return _listPKInvite;
            }
            else if (m_listTeamInvite.Count != 0)
            {
                return _listTeamInvite;
            }
            return _listPKInvite;
        }

        public void AddTownRefuseTimes(long friendId)
        {
            FriendInviteAndRefuseInfo friendInfo = null;
            if (curTownRefuseTimeList.TryGetValue(friendId,out friendInfo))
            {
                friendInfo.lastRefuseTime = GameData.TimeUtil.TimeStamp;
            }
            else
            {
                friendInfo = new FriendInviteAndRefuseInfo();
                friendInfo.userid = friendId;
                friendInfo.lastRefuseTime = GameData.TimeUtil.TimeStamp;
                curTownRefuseTimeList.Add(friendId,friendInfo);
            }
        }

        public bool JudgeTownPk(long playerId)
        {
            FriendInviteAndRefuseInfo friendInfo = null;
            if (curTownRefuseTimeList.TryGetValue(playerId, out friendInfo))
            {
                if (GameData.TimeUtil.TimeStamp - friendInfo.lastRefuseTime < 10)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
