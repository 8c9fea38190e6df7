/*
 * Resets the timing fields of an end-of-copy showing sequence and sets its phase to ESS_Prepare
 * each time the state begins; the per-frame update and end hooks do no work.
 */
using UnityEngine;
using GameData;

namespace JalreRia
{
    class CopyState_EndShowing : CopyState
    {
        /// <summary>
        /// The phases are listed in sequence order. ESS_Invaild is zero, which is the value m_state
        /// holds before the first OnStateBegin.
        /// </summary>
        public enum EnShowState
        {
            ESS_Invaild = 0,
            ESS_Prepare,
            ESS_CameraMove,
            ESS_VicAct,
            ESS_CameraReset,
            ESS_Idle
        }

        protected float m_fVicPrepareTime;
        protected float m_fVicLastTime;
        protected float m_fAccLastTime;
        protected float m_fCameraMoveTime;

        protected EnShowState m_state;

        public CopyState_EndShowing(int stateid, State parent) : base(stateid, parent, null)
        { }

        public CopyState_EndShowing(int stateid, State parent, CopyStateCtrl baseCtrl) : base(stateid, parent, baseCtrl)
        {}

        protected override void OnStateInit()
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            // These values are reassigned on every begin, so re-entering the state starts from the
            // same timings rather than leftover ones.
            m_fVicPrepareTime = 2;
            //摄像机动画时间
            m_fCameraMoveTime = 0.2f;
            m_fAccLastTime = 0;
            m_fVicLastTime = 2.5f;
            m_state = EnShowState.ESS_Prepare;
        }


        protected override void OnUpdate()
        {
           
        }

        protected override void OnStateEnd()
        {
        }
    }
}
