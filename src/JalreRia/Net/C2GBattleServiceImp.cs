/*
 * Takes battle-selection and player-status pushes from the gate and republishes them on the global
 * messenger. Each handler ignores a null notice. Otherwise it broadcasts the notice object as it
 * came, once, under a fixed DgMsgID with the notice type as the payload type. The class stores
 * nothing, so any state built from these pushes belongs to the listeners of those ids.
 */
using System;
using protocol;
using JalreRia;

namespace C2GBattle
{
    /// <summary>
    /// Battle server pushes through the gate: hero and map selection, kick, players on/off line, hits.
    /// </summary>
    public class C2GBattleServiceImp : protocol.C2GBattleService
    {
        /// <summary>
        /// Buddy selection has four notices here (selecting, select, focus position and wait
        /// final), each with its own id. Map selection repeats the same four further down.
        /// </summary>
        public override void BuddySelectingNtf(IRpcController controller, G2CBuddySelectingNtf ntf, Action<JalreRia.Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<G2CBuddySelectingNtf>(DgMsgID.MSG_BuddySelectingNtf, ntf);
            }
        }

        public override void BuddySelectNtf(IRpcController controller, G2CBuddySelectNtf ntf, Action<JalreRia.Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<G2CBuddySelectNtf>(DgMsgID.MSG_BuddySelectNtf, ntf);
            }
        }

        public override void BuddySelectFocusPosNtf(IRpcController controller, G2CBuddySelectFocusPosNtf ntf, Action<JalreRia.Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<G2CBuddySelectFocusPosNtf>(DgMsgID.MSG_BuddySelectFocusPosNtf, ntf);
            }
        }

        public override void BuddySelectWaitFinalyNtf(IRpcController controller, G2CBuddySelectWaitFinalyNtf ntf, Action<JalreRia.Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<G2CBuddySelectWaitFinalyNtf>(DgMsgID.MSG_BuddySelectWaitFinalyNtf, ntf);
            }
        }

        public override void BuddySelectAllConfirmNtf(IRpcController controller, G2CBuddySelectAllConfirmNtf ntf, Action<JalreRia.Void> done)
        {
            if (ntf != null)
            {
                // The all-confirm notice goes out under MSG_TSpSelectAllConfirm instead of a
                // MSG_Buddy… id, so a listener must subscribe to that id to get it. The lobby
                // service has its own all-confirm id for the lobby notice type.
                Global.Messenger.Broadcast<G2CBuddySelectAllConfirmNtf>(DgMsgID.MSG_TSpSelectAllConfirm, ntf);
            }
        }

        public override void MapSelectingNtf(IRpcController controller, G2CMapSelectingNtf ntf, Action<JalreRia.Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<G2CMapSelectingNtf>(DgMsgID.MSG_MapSelectingNtf, ntf);
            }
        }

        public override void MapSelectNtf(IRpcController controller, G2CMapSelectNtf ntf, Action<JalreRia.Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<G2CMapSelectNtf>(DgMsgID.MSG_MapSelectNtf, ntf);
            }
        }

        public override void MapSelectFocusPosNtf(IRpcController controller, G2CMapSelectFocusPosNtf ntf, Action<JalreRia.Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<G2CMapSelectFocusPosNtf>(DgMsgID.MSG_MapSelectFocusPosNtf, ntf);
            }
        }

        public override void MapSelectWaitFinalyNtf(IRpcController controller, G2CMapSelectWaitFinalyNtf ntf, Action<JalreRia.Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<G2CMapSelectWaitFinalyNtf>(DgMsgID.MSG_MapSelectWaitFinalyNtf, ntf);
            }
        }

        /// <summary>
        /// Artifact selection has a single notice, with no selecting, focus or wait-final stages
        /// here.
        /// </summary>
        public override void ArtifactSelectNtf(IRpcController controller, G2CArtifactSelectNtf ntf, Action<JalreRia.Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<G2CArtifactSelectNtf>(DgMsgID.MSG_ArtifactSelectNtf, ntf);
            }
        }

        public override void KickOutPlayerNtf(IRpcController controller, G2CKickOutPlayerNtf ntf, Action<JalreRia.Void> done)
        {
            if (ntf != null)
            {
                // A kick is published as MSG_KickOutOffLine, and its listeners take
                // G2CKickOutPlayerNtf as the payload.
                Global.Messenger.Broadcast<G2CKickOutPlayerNtf>(DgMsgID.MSG_KickOutOffLine, ntf);
            }
        }

        public override void PlayerOffLineNtf(IRpcController controller, G2CPlayerOffLineNtf ntf, Action<JalreRia.Void> done)
        {
            if (ntf != null)
            {
                // Going offline and coming online use different ids
                // (ON_OTHER_PLAYER_LINE_STATUS_CHANGE and ON_OTHER_PLAYER_ON_LINE) and different
                // payload types. A listener on the status-change id therefore does not hear
                // players coming online.
                Global.Messenger.Broadcast<G2CPlayerOffLineNtf>(DgMsgID.ON_OTHER_PLAYER_LINE_STATUS_CHANGE, ntf);
            }
        }

        public override void PlayerOnLineNtf(IRpcController controller, G2CPlayerOnLineNtf ntf, Action<JalreRia.Void> done)
        {
            if (ntf != null)
            {
                Global.Messenger.Broadcast<G2CPlayerOnLineNtf>(DgMsgID.ON_OTHER_PLAYER_ON_LINE, ntf);
            }
        }
    }
}
