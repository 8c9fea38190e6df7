/*
 * Forwards lobby-room pushes to the messenger. Each handler ignores a null notice and otherwise
 * broadcasts the same notice object under one or more DgMsgIDs. Room entry, member changes, kicks
 * and room info go out under several ids, so that the FREEFIGHT_ and LOBBY_ listeners and the
 * MSG_GAME_ listeners each receive them. The remaining notices each go out under a single id, and
 * nothing is stored here.
 */
using System;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Lobby room pushes (free fight and secret area rooms) to the lobby room and match models.
    /// </summary>
    public class C2SLobbyServiceImp : protocol.C2SLobbyService
    {
        public override void EnterLobbyRoomNtf(IRpcController controller, S2CLobbyEnterLobbyRoomNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // Entering a room is broadcast twice, first as ENTER_LOBBY_ROOM_NTF and then as
                // MSG_GAME_ENTER_LOBBY_ROOM_NTF. Both broadcasts carry the same object, so a
                // listener that changes it changes what the other group sees.
                Global.Messenger.Broadcast<S2CLobbyEnterLobbyRoomNtf>(DgMsgID.ENTER_LOBBY_ROOM_NTF, ntf);
                Global.Messenger.Broadcast<S2CLobbyEnterLobbyRoomNtf>(DgMsgID.MSG_GAME_ENTER_LOBBY_ROOM_NTF, ntf);
            }
        }

        public override void LobbyRoomAddMemberNtf(IRpcController controller, S2CLobbyLobbyRoomAddMemberNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // Member added, removed and kicked each pair a FREEFIGHT_ id with a MSG_GAME_ id,
                // in that order.
                Global.Messenger.Broadcast<S2CLobbyLobbyRoomAddMemberNtf>(DgMsgID.FREEFIGHT_ADD_MEMBER_NTF, ntf);
                Global.Messenger.Broadcast<S2CLobbyLobbyRoomAddMemberNtf>(DgMsgID.MSG_GAME_LOBBY_ROOM_ADD_MEMBER_NTF, ntf);
            }
        }

        public override void LobbyRoomRemoveMemberNtf(IRpcController controller, S2CLobbyLobbyRoomRemoveMemberNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<S2CLobbyLobbyRoomRemoveMemberNtf>(DgMsgID.FREEFIGHT_REMOVE_MEMBER_NTF, ntf);
                Global.Messenger.Broadcast<S2CLobbyLobbyRoomRemoveMemberNtf>(DgMsgID.MSG_GAME_LOBBY_ROOM_REMOVE_MEMBER_NTF, ntf);
            }
        }

        public override void KickedNtf(IRpcController controller, S2CLobbyKickedNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<S2CLobbyKickedNtf>(DgMsgID.FREEFIGHT_KICK_MEMBER_NTF, ntf);
                Global.Messenger.Broadcast<S2CLobbyKickedNtf>(DgMsgID.MSG_GAME_LOBBY_KICKED_NTF, ntf);
            }
        }

        public override void RoomInfoNtf(IRpcController controller, S2CLobbyRoomInfoNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // Room info goes out under three ids: the lobby id, the game room id and the
                // secret-area room id. A listener on any one of them gets every room's info,
                // whatever the room type.
                Global.Messenger.Broadcast<S2CLobbyRoomInfoNtf>(DgMsgID.LOBBY_ROOM_INFO_NTF, ntf);
                Global.Messenger.Broadcast<S2CLobbyRoomInfoNtf>(DgMsgID.MSG_GAME_UPDATE_ROOM_INFO_NTF, ntf);
                Global.Messenger.Broadcast<S2CLobbyRoomInfoNtf>(DgMsgID.MSG_GAME_UPDATE_SECRETAREA_ROOM_INFO_NTF, ntf);
            }
        }

        public override void AddWatcherNtf(IRpcController controller, S2CLobbyAddWatcherNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // Watcher notices (add, remove and switch) go only to FREEFIGHT_ ids, so MSG_GAME_
                // listeners never hear them.
                Global.Messenger.Broadcast<S2CLobbyAddWatcherNtf>(DgMsgID.FREEFIGHT_ADD_WATCH_NTF, ntf);
            }
        }

        public override void RemoveWatcherNtf(IRpcController controller, S2CLobbyRemoveWatcherNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<S2CLobbyRemoveWatcherNtf>(DgMsgID.FREEFIGHT_REMOVE_WATCH_NTF, ntf);
            }
        }

        public override void SwitchWatchNtf(IRpcController controller, S2CLobbySwitchWatchNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<S2CLobbySwitchWatchNtf>(DgMsgID.FREEFIGHT_SWITCH_WATCH_NTF, ntf);
            }
        }

        public override void BuddyUpNtf(IRpcController controller, S2CLobbyBuddyUpNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // Buddy, level, leader, score limit, ready, camp and lock changes each map to one
                // FREEFIGHT_ id.
                Global.Messenger.Broadcast<S2CLobbyBuddyUpNtf>(DgMsgID.FREEFIGHT_BUDDY_CHANGE_NTF, ntf);
            }
        }

        public override void ChangeLevelNtf(IRpcController controller, S2CLobbyChangeLevelNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<S2CLobbyChangeLevelNtf>(DgMsgID.FREEFIGHT_CHANGELEVEL_NTF, ntf);
            }
        }

        public override void ChangeLeaderNtf(IRpcController controller, S2CLobbyChangeLeaderNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<S2CLobbyChangeLeaderNtf>(DgMsgID.FREEFIGHT_CHANGE_LEADER, ntf);
            }
        }

        public override void ChangeFightScoreLimitNtf(IRpcController controller, S2CLobbyChangeFightScoreLimitNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<S2CLobbyChangeFightScoreLimitNtf>(DgMsgID.FREEFIGHT_FIGHTLIMIT_NTF, ntf);
            }
        }

        public override void ReadyNtf(IRpcController controller, S2CLobbyReadyNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<S2CLobbyReadyNtf>(DgMsgID.FREEFIGHT_READY_STATE_NTF, ntf);
            }
        }

        public override void SwitchCampNtf(IRpcController controller, S2CLobbySwitchCampNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<S2CLobbySwitchCampNtf>(DgMsgID.FREEFIGHT_SWITCH_CAMP_NTF, ntf);
            }
        }

        public override void SetLockNtf(IRpcController controller, S2CLobbySetLockNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // The lock notice is published as FREEFIGHT_SWITCH_LOCKED_NTF; there is no
                // SET_LOCK id.
                Global.Messenger.Broadcast<S2CLobbySetLockNtf>(DgMsgID.FREEFIGHT_SWITCH_LOCKED_NTF, ntf);
            }
        }

        public override void BattleStatusNtf(IRpcController controller, S2CLobbyBattleStatusNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // Battle status is the one room notice on a LOBBY_ id with no paired MSG_GAME_
                // broadcast.
                Global.Messenger.Broadcast<S2CLobbyBattleStatusNtf>(DgMsgID.LOBBY_BATTLE_STATUS_NTF, ntf);
            }
        }

        public override void StartFightNtf(IRpcController controller, S2CLobbyStartFightNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // Fight start has its own MSG_LOBBY_ id, apart from the room-state ids above.
                Global.Messenger.Broadcast<S2CLobbyStartFightNtf>(DgMsgID.MSG_LOBBY_START_FIGHT_NTF, ntf);
            }
        }

        public override void BuddySelectAllConfirmNtf(IRpcController controller, S2CLobbyBuddySelectAllConfirmNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // The lobby all-confirm uses MSG_Lobby_BuddySelectAllConfirmNtf, which is separate
                // from the gate battle service's MSG_TSpSelectAllConfirm with its own notice type.
                Global.Messenger.Broadcast<S2CLobbyBuddySelectAllConfirmNtf>(DgMsgID.MSG_Lobby_BuddySelectAllConfirmNtf, ntf);
            }
        }

        public override void InvitedNtf(IRpcController controller, S2CLobbyInvitedNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // A room invitation goes out as ReceiveLobbyRoomInviteNtf, carrying the lobby
                // notice type.
                Global.Messenger.Broadcast<S2CLobbyInvitedNtf>(DgMsgID.ReceiveLobbyRoomInviteNtf, ntf);
            }
        }

        public override void RefuseInviteNtf(IRpcController controller, S2CLobbyRefuseInviteNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                // An invitation refusal goes out under SendS2CLobbyRefuseInviteNtf, with the
                // notice as payload, for its listeners to read.
                Global.Messenger.Broadcast<S2CLobbyRefuseInviteNtf>(DgMsgID.SendS2CLobbyRefuseInviteNtf, ntf);
            }
        }
    }
}
