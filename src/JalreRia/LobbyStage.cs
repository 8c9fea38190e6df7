/*
 * Lobby copy stage that handles matchmaking invitations. Incoming lobby invite notifications are
 * stored in the friend data's invite list with a "userID|matchmakingID" string. They are then
 * either announced to the lobby UI or refused at once when the player is elsewhere. The two
 * confirm handlers parse that same string back and answer the invite as accepted or refused, and
 * ResReplyInvite logs any server error.
 */
using System;
using ProtoBuf;
using protocol;
using Framework;
using Global;
using Ls.Frame;
using UnityEngine;
using LSClient;
using GameData;
using GameModel;
using net;

namespace JalreRia
{
    class LobbyStage: Copy
    {
        public LobbyStage( StageLayer layer ) :
            base(layer)
        {
        }
        public override void InitComponent()
        {
            // Registers LobbyCopyStateCtrl under the CopyStateCtrl type and keeps it as the
            // stage's state controller.
            m_stateCtrl = AddComponent<LobbyCopyStateCtrl, CopyStateCtrl>(null);
        }
        public override void Update()
        {
            base.Update();
        }

        public override void Destroy()
        {
            base.Destroy();
        }
        public void OnConfirm_OK(System.Object arg)
        {
            if (arg == null)
                return;
            // Expects "inviterID|matchID" as built by AddInviteList: "123|45" sends inviter 123
            // and match 45; fewer than two fields or a non-numeric part returns without a request,
            // and extra fields are ignored.
            string[] arr = arg.ToString().Split(new char[] { '|' });
            if (arr.Length < 2)
                return;

            long inviterID = 0;
            int matchID = 0;
            if (!long.TryParse(arr[0], out inviterID) || !int.TryParse(arr[1], out matchID))
                return;

            C2SMatchmakingReplyInviteRequest request = new C2SMatchmakingReplyInviteRequest();
            request.agree = true;
            request.inviter_user_id = inviterID;
            request.matchmaking_id = matchID;
            C2SMatchmakingService stub = RpcNet.stubSMBS;
            {
                stub.ReplyInvite(RpcNet.Instance.SetCallBack(new net.Controller.MessageCBDelegate(ResReplyInvite)), request);
            }
        }

        public void OnConfirm_Cancel(System.Object arg)
        {
            // A null argument only logs the refuse click and sends nothing.
            if (arg == null)
            {
                LSLog.Log(LSLogTag.Default, "Click Refuse Invite Button!");
                return;
            }
            string[] arr = arg.ToString().Split(new char[] { '|' });
            if (arr.Length < 2)
                return;

            long inviterID = 0;
            int matchID = 0;
            if (!long.TryParse(arr[0], out inviterID) || !int.TryParse(arr[1], out matchID))
                return;

            C2SMatchmakingReplyInviteRequest request = new C2SMatchmakingReplyInviteRequest();
            request.agree = false;
            request.inviter_user_id = inviterID;
            request.matchmaking_id = matchID;

            C2SMatchmakingService stub = RpcNet.stubSMBS;
            {
                stub.ReplyInvite(RpcNet.Instance.SetCallBack(new net.Controller.MessageCBDelegate(ResReplyInvite)), request);
            }
        }

        private void AddInviteList( InviteInstance instance )
        {
            // This string is the argument format later parsed by OnConfirm_OK and
            // OnConfirm_Cancel.
            string content = string.Format("{0}|{1}", instance.userID, instance.matchmakingID);
            int copyID = 0;
            int ntfMatchType = 0;
            matchData.GetCopyIDByMatchID(instance.matchmakingID, ref copyID, ref ntfMatchType);

            GameData.stUICopyDesInfo copyInfo = GameData.DataLayer.Instance.sceneDirInfo.GetBattleTitleInfo(copyID);
            // A missing copy description is only logged; the invite is still added with a null
            // copy info.
            if (copyInfo == null)
                LSLog.LogError("ResInviteNtf: copyInfo == null");

            bool isInvite = true;
            // Skips the add when an invite with the same user and matchmaking ID is already
            // listed, so repeated notifications leave one entry.
            for (int i = 0; i < friendData._listAllInvite.Count; i++)
            {
                if (friendData._listAllInvite[i].userID == instance.userID
                    && friendData._listAllInvite[i].matchmakingID == instance.matchmakingID)
                {
                    isInvite = false;
                    break;
                }
            }
            if (isInvite)
            {
                // HighLevel matches get the LevelJingying prompt and every other type the Ordinary
                // prompt; Time.time stamps when the invite arrived.
                string gameModeStr = ntfMatchType == (int)GameData.MatchSubType.HighLevel ? GameData.PromptData.GetPrompt("LevelJingying") : GameData.PromptData.GetPrompt("Ordinary");
                InviterInfo temp = new InviterInfo(instance, copyInfo, ntfMatchType, gameModeStr, Time.time);
                friendData.AddInviteList(temp);
            }
        }

        private void ResReplyInvite(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            if (errorStub != null)
            {
                Error rtMsg = errorStub as Error;
                LSLog.Log(LSLogTag.Default, "ResReplyInvite :" + rtMsg.code + ":" + rtMsg.info);
            }
        }

        private void ResLobbyRoomInviteNtf(S2CLobbyInvitedNtf ntf)
        {
            AddInviteList(new InviteInstance(ntf));

            // Outside the lobby the invite is still stored but is refused straight away through
            // the lobby stub, not the matchmaking stub the confirm handlers use.
            if ( WorldManager.Instance().IsInLobby() )
            {
                Global.Messenger.Broadcast(DgMsgID.MSG_MATCH_RESINVITE);
            }
            else
            {
                C2SLobbyReplyInviteRequest request = new C2SLobbyReplyInviteRequest();
                request.agree = false;
                request.inviter_user_id = ntf.inviter_user_id;
                request.matchmaking_id = ntf.matchmaking_id;
                request.refuse_id = 404001;

                RpcNet.stubLobby.ReplyInvite(RpcNet.Instance.SetCallBack(new net.Controller.MessageCBDelegate(ResReplyInvite)), request);
            }
        }

        MatchModuleData matchData
        {
            get { return DataLayer.Instance.matchModuleData; }
        }
        FriendModuleData friendData
        {
            get { return ModelLayer.Instance.friendModuleData; }
        }
    }
}
