/*
 * Plays a short slowed-time moment before a camera animation. On begin it removes the guide
 * sweep-door effect, slows the game timer, and hides the skill, main UI and joystick controls. It
 * then counts down and reports the end of the prepare camera to its parent state. The main UI and
 * joystick are shown again when the state ends.
 */
using UnityEngine;

namespace JalreRia
{
    class CopyState_SlowCamera : CopyState
    {
        private float m_fSlowCameraTotalTime;
        
        public CopyState_SlowCamera(int stateid, State parent) : base(stateid, parent, null)
        { }

        public CopyState_SlowCamera(int stateid, State parent, CopyStateCtrl baseCtrl) : base(stateid, parent, baseCtrl)
        { }

        protected override void OnStateInit()
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            //如果在开启摄像动画之前有GuideCopySweepDoor，先消除
            UnityEngine.Debug.LogError("CopyState_SlowCamera begin!");
            Global.Messenger.Broadcast((System.Enum)DgMsgID.DmiGuideCopyRemoveSweepDoorEffect);

            //设置时间减慢
            float fSlowDegree = 0.1f;
            // The same 0.2 seconds is passed to the timer and kept as the countdown that OnUpdate
            // decrements; the slow degree is 0.1.
            m_fSlowCameraTotalTime = 0.2f;
            WorldManager.Instance().GetGameTimer().SlowCameraForMoment(fSlowDegree, m_fSlowCameraTotalTime);

            WorldManager.Instance().HideJoyAndKeySkillUI();

            //通知ui隐藏
            Global.Messenger.Broadcast<bool>((System.Enum)DgMsgID.DmiShowUIMain, false);
            Global.Messenger.Broadcast<bool>((System.Enum)DgMsgID.DmiShowJoystick, false);
        }


        protected override void OnUpdate()
        {
            if (m_fSlowCameraTotalTime > 0)
            {
                m_fSlowCameraTotalTime -= Time.deltaTime;
            }
            else
            {
                // Once the countdown is used up, the end message is thrown up on every update
                // until the parent moves away from this state.
                m_fSlowCameraTotalTime = 0;
                OnCameraAnimationEnd();
            }
        }

        private void OnCameraAnimationEnd()
        {   
            //播放预备镜头结束
            ThrowMsg_Up((int)StageLayerMsgID.EnSCState_EndPrepareCamera);
        }

        protected override void OnStateEnd()
        {
            //恢复UI
            Global.Messenger.Broadcast<bool>((System.Enum)DgMsgID.DmiShowUIMain, true);
            Global.Messenger.Broadcast<bool>((System.Enum)DgMsgID.DmiShowJoystick, true);
        }	
    }
}
