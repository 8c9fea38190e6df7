using System;
using UnityEngine;

namespace JalreRia
{
    #region 运动态
    /// <summary>
    /// Locomotion idle: the entity stands. A stop event (MSG_STOP) holds the stand for the
    /// event's time and then reports the action done to the locomotion root.
    /// </summary>
    class AILocomotion_Idle : AIState
    {
        private float m_fStandTime = 0f;
        private bool m_bWaiting = false;

        public AILocomotion_Idle(int stateid, State parent) : base(stateid, parent, null)
        {
        }

        protected override void OnStateInit()
        {
            RegisterMsg<AIActionEvent>((int)MsgID.MSG_STOP, OnStop);
        }

        protected override void OnStateBegin(object[] parameter)
        {
            m_bWaiting = false;
            m_fStandTime = 0f;
        }

        private void OnStop(AIActionEvent evt)
        {
            m_fStandTime = evt.Times;
            m_bWaiting = true;
            if (m_fStandTime <= 0f)
                Finish();
        }

        protected override void OnUpdate()
        {
            if (!m_bWaiting)
                return;
            m_fStandTime -= Time.deltaTime;
            if (m_fStandTime <= 0f)
                Finish();
        }

        private void Finish()
        {
            m_bWaiting = false;
            ThrowMsg_Up((int)MsgID.MSG_ACTION_END);
        }
    }
    #endregion

    #region 意图
    /// <summary>
    /// Base of the intentions below: the entity's AI system, found once.
    /// </summary>
    class AIIntentionBase : AIState
    {
        protected AI_System m_AISystem;

        public AIIntentionBase(int stateid, State parent) : base(stateid, parent, null)
        {
        }

        public AIIntentionBase(int stateid, State parent, AI_System baseAISystem) : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
            m_AISystem = GetEntity().GetComponent<AI_System>();
        }

        /// <summary>Stands still for fTime seconds (locomotion stop event).</summary>
        protected void Stand(float fTime)
        {
            m_AISystem._locomotion.AddEvent((int)MsgID.MSG_STOP, fTime);
            m_AISystem._locomotion.UpdateEvent();
        }

        protected static float ParamFloat(object[] parameter, int index, float fDefault)
        {
            if (parameter == null || parameter.Length <= index || parameter[index] == null)
                return fDefault;
            try
            {
                return Convert.ToSingle(parameter[index]);
            }
            catch (Exception)
            {
                return fDefault;
            }
        }
    }

    /// <summary>
    /// Parry: the entity holds its guard (stands) for the rest time, a number of times (parameter
    /// 0, default 1), then goes back to idle.
    /// </summary>
    class AIIntention_Parry : AIIntentionBase
    {
        private int m_nTimes;
        private float m_fLeft;

        public AIIntention_Parry(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            m_nTimes = Mathf.Max(1, (int)ParamFloat(parameter, 0, 1f));
            StartGuard();
        }

        private void StartGuard()
        {
            m_fLeft = Mathf.Max(0.1f, m_AISystem._restStandTime);
            Stand(m_fLeft);
        }

        protected override void OnUpdate()
        {
            m_fLeft -= Time.deltaTime;
            if (m_fLeft > 0f)
                return;
            if (--m_nTimes > 0)
                StartGuard();
            else
                GotoBrotherState((int)AI_State.AI_Intention_Idle);
        }
    }

    /// <summary>
    /// Sleep (skills, dissolve): the entity does nothing for the given seconds (parameter 0; none
    /// or not above 0: until another intention is chosen), then goes back to idle.
    /// </summary>
    class AIIntention_Sleep : AIIntentionBase
    {
        private float m_fLeft;

        public AIIntention_Sleep(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            m_fLeft = ParamFloat(parameter, 0, 0f);
            Stand(m_fLeft > 0f ? m_fLeft : 0f);
        }

        protected override void OnUpdate()
        {
            if (m_fLeft <= 0f)
                return;
            m_fLeft -= Time.deltaTime;
            if (m_fLeft <= 0f)
                GotoBrotherState((int)AI_State.AI_Intention_Idle);
        }
    }

    /// <summary>
    /// Combo target check: a marker state for the main frame's combo check; it does nothing by
    /// itself and leaves when another intention is chosen.
    /// </summary>
    class AIIntention_ComboStrike : AIIntentionBase
    {
        public AIIntention_ComboStrike(int stateid, State parent) : base(stateid, parent)
        {
        }
    }

    /// <summary>
    /// Taunt: the locomotion plays the taunt; when it has finished (the locomotion asks for the
    /// next intention) the entity goes back to idle.
    /// </summary>
    class AIIntention_Provoke : AIIntentionBase
    {
        private bool m_bDone;

        public AIIntention_Provoke(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateInit()
        {
            base.OnStateInit();
            RegisterMsg((int)MsgID.MSG_REQUEST_INTENTION, OnRequestIntention);
        }

        protected override void OnStateBegin(object[] parameter)
        {
            m_bDone = false;
            m_AISystem._locomotion.AddEvent((int)MsgID.MSG_PROVOKE);
            m_AISystem._locomotion.UpdateEvent();
        }

        private void OnRequestIntention()
        {
            if (m_bDone)
                return;
            m_bDone = true;
            GotoBrotherState((int)AI_State.AI_Intention_Idle);
        }
    }
    #endregion

    #region 玩家意图
    /// <summary>
    /// Player: a charged skill was broken off; the hero stands for a moment, then idles.
    /// </summary>
    class PlayerIntention_PrimeBroken : AIIntentionBase
    {
        private float m_fLeft;

        public PlayerIntention_PrimeBroken(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            m_fLeft = ParamFloat(parameter, 0, 0.5f);
            Stand(m_fLeft);
        }

        protected override void OnUpdate()
        {
            m_fLeft -= Time.deltaTime;
            if (m_fLeft <= 0f)
                GotoBrotherState((int)AI_State.AI_Intention_Idle);
        }
    }

    /// <summary>
    /// Player: charging the skill that picks up gear; the hero stands while it charges (the
    /// charge time, parameter 0), then idles.
    /// </summary>
    class PlayerIntention_PickupEquip : PlayerIntention_PrimeBroken
    {
        public PlayerIntention_PickupEquip(int stateid, State parent) : base(stateid, parent)
        {
        }
    }

    /// <summary>
    /// Player: walks straight on in its facing for the given seconds (parameter 0, default 1),
    /// then idles.
    /// </summary>
    class PlayerIntention_GoStraight : AIIntentionBase
    {
        private float m_fLeft;

        public PlayerIntention_GoStraight(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            m_fLeft = ParamFloat(parameter, 0, 1f);
            m_AISystem._locomotion.AddEvent((int)MsgID.MSG_WALK2POINT, m_fLeft);
            m_AISystem._locomotion.UpdateEvent();
        }

        protected override void OnUpdate()
        {
            m_fLeft -= Time.deltaTime;
            if (m_fLeft <= 0f)
                GotoBrotherState((int)AI_State.AI_Intention_Idle);
        }
    }
    #endregion
}
