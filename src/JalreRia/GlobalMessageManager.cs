/*
 * Handles the server's match-room and lobby-room invite notifications in one place, whatever
 * screen is open. Each invite is merged into the friend module's invite list by inviter and
 * matchmaking id. When the player is in the lobby, a refresh message is then broadcast. When the
 * player is elsewhere, the invite is still recorded but declined automatically with reason
 * IN_TEAM. CreatInstance must run before Instance returns anything, and OnStart and Destroy add
 * and remove the listeners.
 */
using UnityEngine;
using GameData;
using GameModel;

namespace JalreRia
{
    public class GlobalMessageManager   //处理所有统一要处理的server消息
    {
        private static GlobalMessageManager m_GlobalMsgManager;
        
        /// <summary>
        /// Always builds a fresh instance; a previous instance's listeners are not removed here, so
        /// call Destroy on it first.
        /// </summary>
        public static GlobalMessageManager CreatInstance()
        {
            if (m_GlobalMsgManager != null)
            {
                m_GlobalMsgManager = null;
            }

            m_GlobalMsgManager = new GlobalMessageManager();
            return m_GlobalMsgManager;
        }

        /// <summary>
        /// Returns null until CreatInstance has been called.
        /// </summary>
        public static GlobalMessageManager Instance()
        {
            return m_GlobalMsgManager;
        }

        private void AddListener()
        {
            Global.Messenger.AddListener<protocol.S2CMatchmakingInvitedNtf>(DgMsgID.ReceiveInviteNtf, ResInviteNtf);     //比赛房房间邀请
            Global.Messenger.AddListener<protocol.S2CLobbyInvitedNtf>(DgMsgID.ReceiveLobbyRoomInviteNtf, ResLobbyRoomInviteNtf);            //大厅房邀请
        }

        private void RemoveListener()
        {
            Global.Messenger.RemoveListener<protocol.S2CMatchmakingInvitedNtf>(DgMsgID.ReceiveInviteNtf, ResInviteNtf);
            Global.Messenger.RemoveListener<protocol.S2CLobbyInvitedNtf>(DgMsgID.ReceiveLobbyRoomInviteNtf, ResLobbyRoomInviteNtf);
        }
        public void OnStart()
        {
            AddListener();
        }


        public void Destroy()
        {
            RemoveListener();
        }
        /// <summary>
        /// An invite matching an existing entry's user and matchmaking id only refreshes that
        /// entry's time and room id. isOldInvite stays true only when nothing matched, and only
        /// then is a new InviterInfo added. A missing copy description is logged, and the entry is
        /// still built with it.
        /// </summary>
        void AddInviteList(InviteInstance instance)
        {
            string key = string.Format("{0}|{1}", instance.userID, instance.matchmakingID);
            int teamCopyId = 0;
            int val = 0;
            // Fills teamCopyId and val from the matchmaking id; val later picks the difficulty
            // text.
            matchData.GetCopyIDByMatchID(instance.matchmakingID, ref teamCopyId, ref val);
            stUICopyDesInfo copyInfo = DataLayer.Instance.sceneDirInfo.GetBattleTitleInfo(teamCopyId);
            if (copyInfo == null)
            {
                LSLog.LogError("ResInviteNtf: copyInfo == null");
            }

            bool isOldInvite = true;
            for (int i = 0; i < friendData._listAllInvite.Count; ++i)
            {
                if (friendData._listAllInvite[i].userID == instance.userID && friendData._listAllInvite[i].matchmakingID == instance.matchmakingID)
                {
                    isOldInvite = false;
                    friendData._listAllInvite[i].systime = Time.time;
                    friendData._listAllInvite[i].roomid = instance.room_id;
                    break;
                }
            }

            if (isOldInvite)
            {
                // A val equal to TEAM_ORDER_YAOQING uses the "LevelJingying" prompt, and any other
                // value uses "Ordinary".
                var diffStr = val == (int)eTEAM_ORDER_TYPE.TEAM_ORDER_YAOQING ? DataLayer.Instance.PromptData.GetPrompt("LevelJingying") : DataLayer.Instance.PromptData.GetPrompt("Ordinary");
                InviterInfo info = new InviterInfo(instance, copyInfo, val, diffStr, Time.time);
                friendData.AddInviteList(info);
            }
        }

        /// <summary>
        /// The invite is added to the list before the lobby check, so it is kept even when it is
        /// declined.
        /// </summary>
        void ResInviteNtf(protocol.S2CMatchmakingInvitedNtf ntf)
        {
            AddInviteList(new InviteInstance(ntf));

            if (WorldManager.Instance().IsInLobby())
            {
                Global.Messenger.Broadcast(DgMsgID.InviteDataRefresh);
            }
            else
            {
                // 还在比赛房间的时候，自动回复 拒绝
                protocol.C2SMatchmakingReplyInviteRequest rarg = new protocol.C2SMatchmakingReplyInviteRequest();
                rarg.agree = false;
                rarg.inviter_user_id = ntf.inviter_user_id;
                rarg.matchmaking_id = ntf.matchmaking_id;
                // IN_TEAM tells the inviter why the automatic refusal happened.
                rarg.refuse_id = (int)RefuseReason.IN_TEAM;
                ((protocol.C2SMatchmakingService)RpcNet.stubSMBS).ReplyInvite((protocol.IRpcController)RpcNet.Instance.SetCallBack(ResReplyInvite), rarg, null);

            }
        }
        /// <summary>
        /// Shared reply callback for both decline paths; it only logs an error code and text and
        /// does nothing on success.
        /// </summary>
        void ResReplyInvite(ProtoBuf.IExtensible requestStub, ProtoBuf.IExtensible responseStub, ProtoBuf.IExtensible errorStub)
        {
            if (errorStub != null)
            {
                protocol.Error error = (protocol.Error)errorStub;
                LSLog.Log(LSLogTag.NONE, "ResReplyInvite :" + error.code.ToString() + ":" + error.info);
            }
        }

        /// <summary>
        /// Same flow as ResInviteNtf but for lobby rooms, and the decline is sent through the lobby
        /// service.
        /// </summary>
        void ResLobbyRoomInviteNtf(protocol.S2CLobbyInvitedNtf ntf)
        {
            AddInviteList(new InviteInstance(ntf));

            if (WorldManager.Instance().IsInLobby())
            {
                Global.Messenger.Broadcast(DgMsgID.InviteDataRefresh);
            }
            else
            {
                // 还在比赛房间的时候，自动回复 拒绝
                protocol.C2SLobbyReplyInviteRequest rarg = new protocol.C2SLobbyReplyInviteRequest();
                rarg.agree = false;
                rarg.inviter_user_id = ntf.inviter_user_id;
                rarg.matchmaking_id = ntf.matchmaking_id;
                rarg.refuse_id = (int)RefuseReason.IN_TEAM;
                ((protocol.C2SLobbyService)RpcNet.stubLobby).ReplyInvite((protocol.IRpcController)RpcNet.Instance.SetCallBack(ResReplyInvite), rarg, null);
            }
        }

        private MatchModuleData matchData
        {
            get
            {
                return DataLayer.Instance.matchModuleData;
            }
        }
        private FriendModuleData friendData
        {
            get
            {
                return ModelLayer.Instance.friendModuleData;
            }
        }

    }
}
