/*
 * Plays the scenario scene once it is built: it shows the scene root, starts its PlayableDirector
 * and moves to Scene_Leave when the director stops. While playing, each update takes at most one
 * queued CustomTimeline message and dispatches it by track type. A message can open a dialog or
 * reward popup, play BGM or a sound effect, or tween a transform. Dialogs pause the timeline and
 * resume it from the dialog's end callback. The holdOn flag, set from BGM messages, decides
 * whether the scenario BGM is stopped when the state ends.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Playables;
using CustomTimeline;
using GameData;

namespace JalreRia
{
    internal class ScenarioSceneState_Normal : GameState
    {
        private ScenarioSceneUnit scene;
        /// <summary>
        /// The holdOn value of the last BGM message; when true, the scenario BGM keeps playing
        /// after this state ends.
        /// </summary>
        private bool holdOn;

        public ScenarioSceneState_Normal(int stateid, State parent):base(stateid, parent)
        {

        }

        protected override void OnStateInit(object parameter)
        {
            scene = (ScenarioSceneUnit)parameter;
            holdOn = false;
            base.OnStateInit(parameter);
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
            Global.Messenger.Broadcast(DgMsgID.DGMSG_ID_SCENEPLAYCOMPLETE);     //场景加载完成，可以创建对话气泡
            holdOn = false;
            // The root and timeline were filled in by the loading state's asset callbacks.
            scene.root.Visible(true);
            // Subscribed on begin and unsubscribed in OnStateEnd, so re-entering the state does
            // not stack handlers.
            scene.timeline.stopped += OnTimelineStop;
            scene.timeline.Play();

        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            // 检查CustomTimeline消息
            CustomTimeline.CustomTrackBaseMessage customMessage = CustomTimeline.CustomTrackManager.Instance.GetQueueMessage();
            // One message per update; further queued messages wait for later frames.
            if(customMessage != null)
            {
                HandleCustomMessage(customMessage);
            }
        }

        protected override void OnStateEnd()
        {
            base.OnStateEnd();
            scene.timeline.stopped -= OnTimelineStop;

            // holdOn comes from the most recent BGM message handled and is reset to false on each
            // begin.
            if(!holdOn)
            {
                //退出时，暂停OGG
                WwiseManager.Instance.StopScenarioBgm();
            }
        }

        private void OnTimelineStop(PlayableDirector playable)
        {
            // Any stop of the director, not only reaching the end, leaves the scene.
            GotoBrotherState(SceneState.Scene_Leave);
        }


        // 处理CustomMessage 
        private void HandleCustomMessage(CustomTimeline.CustomTrackBaseMessage message)
        {
            LSLog.LogErrorEmphasis(" HandleCustomMessage : " + message.trackType.ToString());
            // Track types other than the four cases below are ignored.
            switch (message.trackType)
            {
                case TrackType.TrackOpenUI:
                    HandleOpenUI(message as CustomTimeline.TrackOpenUIMessage);
                break;
                case TrackType.TrackAudio:
                    HandlePlayAudio(message as CustomTimeline.TrackAudioMessage);
                break;
                case TrackType.TrackTFMove:
                    HandleMoveTransform(message as CustomTimeline.TrackTFMoveMessage);
                break;
                case TrackType.TrackTFRotate:
                    HandleRotateTransform(message as CustomTimeline.TrackTFRotateMessage);
                break;
                default:
                break;
            }
        }

        private void HandleOpenUI(CustomTimeline.TrackOpenUIMessage message)
        {
            switch (message.uiType)
            {
                case TrackOpenUIType.Dialog:
                    int dialogID = 0;
                    // A non-numeric or empty arg leaves dialogID at 0, which is treated as
                    // invalid; e.g. "1203" opens dialog 1203, while "abc" only logs an error.
                    int.TryParse(message.arg, out dialogID);
                    if (dialogID != 0)
                    {
                        // Paused before the dialog opens; ResumeTimeline, passed as endCallBack,
                        // resumes it when the dialog ends.
                        scene.timeline.Pause();
                        PlotDialogParam dialogParam = new PlotDialogParam();
                        dialogParam.nNpcId = 0;
                        dialogParam.nMenuId = 0;
                        dialogParam.nDialogID = dialogID;
                        dialogParam.endCallBack = ResumeTimeline;
                        Global.Messenger.Broadcast<PlotDialogParam>(DgMsgID.DGMSG_ID_OPENDIALOGMENU, dialogParam);

                    }
                    else
                    {
                        LSLog.LogError("自定义打开对话参数不对");
                    }
                    break;
                case TrackOpenUIType.Reward:
                    // Each unpacked item gets its own reward popup broadcast, in list order.
                    List<ItemData> itemDatas = ItemData.UnpackItemDatas(message.arg);
                    foreach (ItemData itemData in itemDatas)
                    {
                        Global.Messenger.Broadcast<ItemData>(DgMsgID.DGMSG_ID_OPENGETGOLDSTATE, itemData);     //奖励弹窗
                    }
                    break;
            }
        }

        private void HandlePlayAudio(CustomTimeline.TrackAudioMessage message)
        {
            switch(message.audioType)
            {
                case TrackAudioType.BGM:
                { 
                    // Only BGM messages change holdOn; effect sounds leave it as it is.
                    holdOn = message.holdOn;
                    WwiseManager.Instance.PlayScenarioBgm(message.audioId);
                }
                break;
                case TrackAudioType.Effect:
                {
                    WwiseManager.Instance.PlayAudio(message.audioId);
                }
                break;
            }
        }

        private void HandleMoveTransform(CustomTimeline.TrackTFMoveMessage message)
        {
            if(message.target != null)
            {
                // Snaps to the start position first, so the tween always runs from startPosition
                // whatever the current position is.
                message.target.localPosition = message.startPosition;
                message.target.DOLocalMove(message.endPosition, message.moveTime)
                .OnComplete(EndMove);
            }
            else
            {
                LSLog.LogErrorEmphasis("Move Target is Null !");
            }
        }

        private void HandleRotateTransform(CustomTimeline.TrackTFRotateMessage message)
        {
            if(message.target != null)
            {
               // startAngle is in Euler degrees; the rotation is set to it before tweening to
               // endAngle over rotateTime.
               message.target.localRotation = Quaternion.Euler(message.startAngle);
               message.target.DOLocalRotate(message.endAngle, message.rotateTime)
               .OnComplete(EndRotate);
            }
            else
            {
                LSLog.LogErrorEmphasis("Rotate Target is Null !");
            }
        }

        private void EndMove()
        {
        }

        private void EndRotate()
        {
        }

        /// <summary>
        /// The param is ignored; any dialog end resumes the same timeline.
        /// </summary>
        private void ResumeTimeline(PlotDialogParam param)
        {
            scene.timeline.Resume();
        }
    }
}
