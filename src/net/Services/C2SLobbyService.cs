/*
 * Drives the lobby room flow from the client: creating, joining, checking and leaving a room,
 * listing rooms and their heat, replying to an invite, reading room and battle status, and
 * starting a fight. Each of these is sent through CallMethod under a fixed name string. Ten
 * request methods go out and twenty virtual notices come in. The notices cover room entry, member
 * and watcher changes, level, leader and score-limit changes, readiness, camp, lock, battle
 * status, fight start, buddy confirmation and invites. Each notice does nothing but report its
 * name to OnNoticeNotHandled until a subclass overrides it.
 */
using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SLobbyService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SLobbyService : RpcService
    {
        #region 请求
        /// <summary>
        /// As with every request here, done is optional. Leaving it out passes null to CallMethod,
        /// so no typed reply callback is supplied.
        /// </summary>
        public void CreateLobbyRoom(IRpcController controller, C2SLobbyCreateLobbyRoomRequest request, Action<C2SLobbyCreateLobbyRoomResponse> done = null)
        {
            CallMethod("CreateLobbyRoom", controller, request, done);
        }

        public void LeaveLobbyRoom(IRpcController controller, C2SLobbyLeaveLobbyRoomRequest request, Action<C2SLobbyLeaveLobbyRoomResponse> done = null)
        {
            CallMethod("LeaveLobbyRoom", controller, request, done);
        }

        public void GetRoomHeatInfo(IRpcController controller, C2SLobbyGetRoomHeatInfoRequest request, Action<C2SLobbyGetRoomHeatInfoResponse> done = null)
        {
            CallMethod("GetRoomHeatInfo", controller, request, done);
        }

        public void RoomInfoList(IRpcController controller, C2SLobbyRoomInfoListRequest request, Action<C2SLobbyRoomInfoListResponse> done = null)
        {
            CallMethod("RoomInfoList", controller, request, done);
        }

        public void JoinLobbyRoom(IRpcController controller, C2SLobbyJoinLobbyRoomRequest request, Action<C2SLobbyJoinLobbyRoomResponse> done = null)
        {
            CallMethod("JoinLobbyRoom", controller, request, done);
        }

        /// <summary>
        /// C2SMatchmakingService also sends the name string "ReplyInvite", but with matchmaking
        /// request and response types. Between the two services, only the class and the message
        /// types differ.
        /// </summary>
        public void ReplyInvite(IRpcController controller, C2SLobbyReplyInviteRequest request, Action<C2SLobbyReplyInviteResponse> done = null)
        {
            CallMethod("ReplyInvite", controller, request, done);
        }

        public void GetRoomInfo(IRpcController controller, C2SLobbyGetRoomInfoRequest request, Action<C2SLobbyGetRoomInfoResponse> done = null)
        {
            CallMethod("GetRoomInfo", controller, request, done);
        }

        /// <summary>
        /// The method name GetBattleStatus differs from its type names, C2SLobbyBattleStatusRequest
        /// and C2SLobbyBattleStatusResponse. BattleStatusNtf brings battle status unasked under its
        /// own S2C type.
        /// </summary>
        public void GetBattleStatus(IRpcController controller, C2SLobbyBattleStatusRequest request, Action<C2SLobbyBattleStatusResponse> done = null)
        {
            CallMethod("GetBattleStatus", controller, request, done);
        }

        /// <summary>
        /// StartFight is the client's request. StartFightNtf below is a separate push with its own
        /// S2CLobbyStartFightNtf type, not this call's reply type.
        /// </summary>
        public void StartFight(IRpcController controller, C2SLobbyStartFightRequest request, Action<C2SLobbyStartFightResponse> done = null)
        {
            CallMethod("StartFight", controller, request, done);
        }

        public void CheckRoom(IRpcController controller, C2SLobbyCheckRoomRequest request, Action<C2SLobbyCheckRoomResponse> done = null)
        {
            CallMethod("CheckRoom", controller, request, done);
        }
        #endregion

        #region 推送
        /// <summary>
        /// Each notice takes a non-optional done, but the base body never calls it and ignores
        /// request. An override decides what to do with both.
        /// </summary>
        public virtual void EnterLobbyRoomNtf(IRpcController controller, S2CLobbyEnterLobbyRoomNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("EnterLobbyRoomNtf");
        }

        public virtual void LobbyRoomAddMemberNtf(IRpcController controller, S2CLobbyLobbyRoomAddMemberNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("LobbyRoomAddMemberNtf");
        }

        public virtual void LobbyRoomRemoveMemberNtf(IRpcController controller, S2CLobbyLobbyRoomRemoveMemberNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("LobbyRoomRemoveMemberNtf");
        }

        /// <summary>
        /// KickedNtf, InvitedNtf and RefuseInviteNtf share their names with notices of
        /// C2SMatchmakingService but take S2CLobby… types. An override here must use this class's
        /// signatures.
        /// </summary>
        public virtual void KickedNtf(IRpcController controller, S2CLobbyKickedNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("KickedNtf");
        }

        public virtual void RoomInfoNtf(IRpcController controller, S2CLobbyRoomInfoNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("RoomInfoNtf");
        }

        public virtual void AddWatcherNtf(IRpcController controller, S2CLobbyAddWatcherNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("AddWatcherNtf");
        }

        public virtual void RemoveWatcherNtf(IRpcController controller, S2CLobbyRemoveWatcherNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("RemoveWatcherNtf");
        }

        public virtual void SwitchWatchNtf(IRpcController controller, S2CLobbySwitchWatchNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("SwitchWatchNtf");
        }

        public virtual void BuddyUpNtf(IRpcController controller, S2CLobbyBuddyUpNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("BuddyUpNtf");
        }

        public virtual void ChangeLevelNtf(IRpcController controller, S2CLobbyChangeLevelNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("ChangeLevelNtf");
        }

        public virtual void ChangeLeaderNtf(IRpcController controller, S2CLobbyChangeLeaderNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("ChangeLeaderNtf");
        }

        public virtual void ChangeFightScoreLimitNtf(IRpcController controller, S2CLobbyChangeFightScoreLimitNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("ChangeFightScoreLimitNtf");
        }

        /// <summary>
        /// ReadyNtf, SwitchCampNtf and SetLockNtf have no matching request method in this class.
        /// The client learns of these changes through these pushes.
        /// </summary>
        public virtual void ReadyNtf(IRpcController controller, S2CLobbyReadyNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("ReadyNtf");
        }

        public virtual void SwitchCampNtf(IRpcController controller, S2CLobbySwitchCampNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("SwitchCampNtf");
        }

        public virtual void SetLockNtf(IRpcController controller, S2CLobbySetLockNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("SetLockNtf");
        }

        public virtual void BattleStatusNtf(IRpcController controller, S2CLobbyBattleStatusNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("BattleStatusNtf");
        }

        public virtual void StartFightNtf(IRpcController controller, S2CLobbyStartFightNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("StartFightNtf");
        }

        public virtual void BuddySelectAllConfirmNtf(IRpcController controller, S2CLobbyBuddySelectAllConfirmNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("BuddySelectAllConfirmNtf");
        }

        public virtual void InvitedNtf(IRpcController controller, S2CLobbyInvitedNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("InvitedNtf");
        }

        public virtual void RefuseInviteNtf(IRpcController controller, S2CLobbyRefuseInviteNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("RefuseInviteNtf");
        }
        #endregion
    }
}
