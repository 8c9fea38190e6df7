/*
 * Coordinates a forced lock-step sync through global messages. While isCheckSyncCountState is
 * true, Update runs a wait timer in unscaled time. Once the configured wait has passed and the
 * team manager reports one force-sync finished, it calls ForceSyncReady once. The client lock-step
 * end message restores the formation button, closes UICircleCtrl, resets the timer state and turns
 * the team manager's remote mode off.
 */
using GameData;
using UnityEngine;

namespace JalreRia
{
    public class ForceSyncReferee : GameComponent
    {
        private bool isCheckSyncCountState = false;

        private float fLastTime = 0.0f;
        private bool bWaitTimeEnd = false;

        public override void Init(object obj)
        {
            base.Init(obj);

            isCheckSyncCountState = false;
            fLastTime = 0.0f;
            bWaitTimeEnd = false;

            Global.Messenger.AddListener(DgMsgID.m_msgID_ClientLockStepEnd, OnClientForceSyncEnd);
            Global.Messenger.AddListener<long>(DgMsgID.m_msgID_C2GLockStepBegin, OnForceSync);
        }

        public override void Destroy()
        {
            base.Destroy();

            // Removes exactly the handlers Init added, with matching generic signatures.
            Global.Messenger.RemoveListener(DgMsgID.m_msgID_ClientLockStepEnd, OnClientForceSyncEnd);
            Global.Messenger.RemoveListener<long>(DgMsgID.m_msgID_C2GLockStepBegin, OnForceSync);
        }

        public override void Update()
        {
            base.Update();

            if (isCheckSyncCountState && !bWaitTimeEnd)
            {
                // Unscaled time, so a slowed or paused timeScale doesn't stretch the wait.
                fLastTime += Time.unscaledDeltaTime;

                if (fLastTime > GameData.DataLayer.Instance.gameConfigData.g_fForceSyncWaitTime)
                {
                    // Until the team manager finishes, bWaitTimeEnd stays false and the check
                    // repeats each frame while fLastTime keeps growing.
                    if (WorldManager.ms_TeamMgr.IsForceSyncOnceFinished)
                    {
                        // Set before the call, so ready is sent only once until ForceSyncEnd
                        // resets it.
                        bWaitTimeEnd = true;
                        ForceSyncReady();
                    }
                }
            }
        }

        private void OnForceSync(long playerGuid)
        {
            C2GForceSyncBegin(playerGuid);
        }

        private void OnClientForceSyncEnd()
        {
            ForceSyncEnd();
        }

        private void ForceSyncEnd()
        {
            Global.Messenger.Broadcast<bool>(DgMsgID.m_msgID_FormationBtnCtrl, true);
            Global.Messenger.Broadcast<string>(DgMsgID.m_msgID_CloseUI, "UICircleCtrl");

            isCheckSyncCountState = false;
            fLastTime = 0.0f;
            bWaitTimeEnd = false;

            WorldManager.ms_TeamMgr.SetRemote(false);
        }

        public void C2GForceSyncBegin(long playerGuid)
        {
        }

        public void C2GForceSyncReady()
        {
        }

        private void ForceSyncReady()
        {
            C2GForceSyncReady();
        }
    }
}
