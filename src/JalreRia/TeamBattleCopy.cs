/*
 * Team battle stage: it installs the team, recount, result, auto-fight and force-sync components
 * and flags the world as a team battle. It also reacts to two global messages, forwarding captain
 * changes to its TeamBattleScene and finishing the copy when the player leaves.
 */
using GameModel;
using Framework;
using GameData;
using UnityEngine;
using Global;
using ProtoBuf;
using protocol;

using net;

namespace JalreRia
{
    class TeamBattleCopy : BattleStage
    {
        public TeamBattleCopy(StageLayer layer):base(layer)
        {
            // These listeners live on the global messenger and are removed in Destroy; the two
            // must stay paired or the handlers outlive the stage.
            Global.Messenger.AddListener(DgMsgID.MSG_COPY_BECOME_CAPTAIN, OnBecomeCaptain);
            Global.Messenger.AddListener(DgMsgID.MSG_LEAVE_BATTLE_COPY_OVER, OnLeaveBattleCopyOver);

        }

        public override void Destroy()
        {
            base.Destroy();
            Global.Messenger.RemoveListener(DgMsgID.MSG_COPY_BECOME_CAPTAIN, OnBecomeCaptain);
            Global.Messenger.RemoveListener(DgMsgID.MSG_LEAVE_BATTLE_COPY_OVER, OnLeaveBattleCopyOver);
        }

        public override void InitComponent()
        {
            m_teamCol = AddComponent<TeamCollection>();

            AddComponent<Recount>();
            AddComponent<NewResult>();
            m_autoFightComp = AddComponent<AutoFightData>();
            forceSyncReferee = AddComponent<ForceSyncReferee>();

            WorldManager.Instance().IsTeam = true;
        }

        protected override void ReqBattleReady()
        {
        }

        /// <summary>
        /// An error and a missing response each broadcast MSG_COPY_BATTLEREADY, so a failed call
        /// that also has no response sends it twice.
        /// </summary>
        private void OnResBattleReady(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            //组队战斗准备出错
            if (errorStub != null)
            {
                Error errMsg = errorStub as Error;
                //抛出提示，
                Global.Messenger.Broadcast<string, object>(DgMsgID.ADD_CLIENT_WIN, "UGUI_Prompt_TipsCtrl", errMsg.code);
                LSLog.LogError("EchoCB " + errMsg.info);
                //准备战斗错误处理
                Global.Messenger.Broadcast(DgMsgID.MSG_COPY_BATTLEREADY);
            }
            //战斗准备未响应
            if (responseStub == null)
            {
                LSLog.LogError("OnResBattleReady: responseStub == null");
                //准备战斗error处理
                Global.Messenger.Broadcast(DgMsgID.MSG_COPY_BATTLEREADY);
            }
        }

        private void SwitchStage(int doorId, int stageId)
        {

            // Records the door together with the stage being left before switching to the new
            // stage.
            ModelLayer.Instance.doorModel.SetCurDoorInfo(doorId, m_CurScene.GetStageID());

            SwitchStage(stageId);
        }

        private void OnLeaveBattleCopyOver()
        {
            // The result UI is turned off with isTimeout false before the normal copy-over path
            // runs.
            Global.Messenger.Broadcast<bool /*isTimeout*/>(DgMsgID.Battle_UI_ResultEnable, false);
            OnCopyOver();
        }

        public override void OnCopyOver()
        {
            base.OnCopyOver();
            ((IMsgPipe)WorldManager.Instance().GetLayer<StageLayer>()).ProcessMsg((int)GameData.eMsgStageLayer.LsStageMsg_ModifyState, MsgDispatchDir.DIR_DOWN, null, 0);
            Global.Messenger.Broadcast(DgMsgID.MSG_MAIN_PLAYERGPS);
            this.m_CurScene._bIsCopyOk = true;
        }

        private void OnBecomeCaptain()
        {
            // Only a non-null scene is notified; the cast to TeamBattleScene throws
            // InvalidCastException for any other scene type.
            if (m_CurScene != null)
            {
                ((TeamBattleScene)m_CurScene).CheckReqCopyEntityAgain();
            }
        }
    }
}
