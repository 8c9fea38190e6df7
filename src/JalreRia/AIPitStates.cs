using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Intention root of a pit (trap / mechanism). Its action kind (the entity's
    /// PIT_ACTION_KIND attribute) picks the state it starts in: "Loop" strikes again and again,
    /// "NotLoop" strikes once, "Passive" strikes whenever a target is in range, "PassiveNotLoop"
    /// the first time one is, "Rolling" rolls along; anything else waits idle.
    /// </summary>
    class PitIntentionMainState : AIState
    {
        public PitIntentionMainState(int stateid, State parent, AI_System baseAISystem) : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
            AddSubState(AIStateFactory.CreateState(AI_State.Pit_Intention_Idle, this));
            AddSubState(AIStateFactory.CreateState(AI_State.Pit_Loop, this));
            AddSubState(AIStateFactory.CreateState(AI_State.Pit_NotLoop, this));
            AddSubState(AIStateFactory.CreateState(AI_State.Pit_Passive, this));
            AddSubState(AIStateFactory.CreateState(AI_State.Pit_Passive_NotLoop, this));
            AddSubState(AIStateFactory.CreateState(AI_State.Pit_Intention_Strike, this));
            AddSubState(AIStateFactory.CreateState(AI_State.Pit_Intention_StrikeWarning, this));
            AddSubState(AIStateFactory.CreateState(AI_State.Pit_Rolling_Strike, this));
            AddSubState(AIStateFactory.CreateState(AI_State.Pit_Rolling, this));
            base.OnStateInit();
            GotoSubState((int)GetStartState());
        }

        private AI_State GetStartState()
        {
            AI_System system = GetAISystem();
            string kind = system != null ? system.strPitActionKind : null;
            switch (kind)
            {
                case "Loop":
                    return AI_State.Pit_Loop;
                case "NotLoop":
                    return AI_State.Pit_NotLoop;
                case "Passive":
                    return AI_State.Pit_Passive;
                case "PassiveNotLoop":
                    return AI_State.Pit_Passive_NotLoop;
                case "Rolling":
                    return AI_State.Pit_Rolling;
            }
            return AI_State.Pit_Intention_Idle;
        }
    }

    /// <summary>Base of the pit states: the AI system and the strike helpers.</summary>
    class PitStateBase : AIIntentionBase
    {
        public PitStateBase(int stateid, State parent) : base(stateid, parent)
        {
        }

        /// <summary>Goes to the pit's attack state (strike, or the one prepared).</summary>
        protected void GotoAttack()
        {
            GotoBrotherState((int)m_AISystem.GetAttackStateID());
        }

        protected float CycleTime()
        {
            return Mathf.Max(0.1f, m_AISystem._restStandTime);
        }
    }

    /// <summary>Pit waiting: it stands and does nothing.</summary>
    class PitIntention_Idle : PitStateBase
    {
        public PitIntention_Idle(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            Stand(0f);
        }
    }

    /// <summary>Pit striking in a loop: one strike every rest time.</summary>
    class Pit_Loop : PitStateBase
    {
        private float m_fLeft;

        public Pit_Loop(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            m_fLeft = CycleTime();
        }

        protected override void OnUpdate()
        {
            m_fLeft -= Time.deltaTime;
            if (m_fLeft > 0f)
                return;
            m_fLeft = CycleTime();
            m_AISystem._locomotion.AddSkillEvent((int)MsgID.MSG_USESKILL, m_AISystem.m_NormalAttackID);
            m_AISystem._locomotion.UpdateEvent();
        }
    }

    /// <summary>Pit striking once after the rest time, then waiting.</summary>
    class Pit_NotLoop : PitStateBase
    {
        private float m_fLeft;

        public Pit_NotLoop(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            m_fLeft = CycleTime();
        }

        protected override void OnUpdate()
        {
            m_fLeft -= Time.deltaTime;
            if (m_fLeft <= 0f)
                GotoAttack();
        }
    }

    /// <summary>Passive pit: strikes each time a target is in its normal range (one per rest time).</summary>
    class Pit_Passive_Loop : PitStateBase
    {
        private float m_fCool;

        public Pit_Passive_Loop(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            m_fCool = 0f;
        }

        protected override void OnUpdate()
        {
            if (m_fCool > 0f)
            {
                m_fCool -= Time.deltaTime;
                return;
            }
            if (!m_AISystem.IsTargetInNormalRange())
                return;
            m_fCool = CycleTime();
            m_AISystem._locomotion.AddSkillEvent((int)MsgID.MSG_USESKILL, m_AISystem.m_NormalAttackID);
            m_AISystem._locomotion.UpdateEvent();
        }
    }

    /// <summary>Passive pit that strikes the first time a target is in range, then waits.</summary>
    class Pit_Passive_NotLoop : PitStateBase
    {
        public Pit_Passive_NotLoop(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnUpdate()
        {
            if (m_AISystem.IsTargetInNormalRange())
                GotoAttack();
        }
    }

    /// <summary>Pit strike: one strike, then back to waiting.</summary>
    class PitIntention_Strike : PitStateBase
    {
        private bool m_bDone;

        public PitIntention_Strike(int stateid, State parent) : base(stateid, parent)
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
            m_AISystem._locomotion.AddSkillEvent((int)MsgID.MSG_USESKILL, m_AISystem.m_NormalAttackID);
            m_AISystem._locomotion.UpdateEvent();
        }

        private void OnRequestIntention()
        {
            if (m_bDone)
                return;
            m_bDone = true;
            m_AISystem.ResetAttackStateID();
            GotoBrotherState((int)AI_State.Pit_Intention_Idle);
        }
    }

    /// <summary>Warning before a pit strike: waits the warning time (parameter 0, default 1 s).</summary>
    class PitIntention_StrikeWarning : PitStateBase
    {
        private float m_fLeft;

        public PitIntention_StrikeWarning(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            m_fLeft = ParamFloat(parameter, 0, 1f);
            Stand(m_fLeft);
        }

        protected override void OnUpdate()
        {
            m_fLeft -= Time.deltaTime;
            if (m_fLeft <= 0f)
                GotoBrotherState((int)AI_State.Pit_Intention_Strike);
        }
    }

    /// <summary>Rolling stone: rolls while striking what it meets, one strike per rest time.</summary>
    class Pit_RollingStone_Strike : Pit_Loop
    {
        public Pit_RollingStone_Strike(int stateid, State parent) : base(stateid, parent)
        {
        }
    }

    /// <summary>Rolling pit: runs along its path, then strikes at the end.</summary>
    class Pit_Rolling : PitStateBase
    {
        private bool m_bStarted;

        public Pit_Rolling(int stateid, State parent) : base(stateid, parent)
        {
        }

        protected override void OnStateInit()
        {
            base.OnStateInit();
            RegisterMsg((int)MsgID.MSG_REQUEST_INTENTION, OnRequestIntention);
        }

        protected override void OnStateBegin(object[] parameter)
        {
            m_bStarted = true;
            m_AISystem._locomotion.AddEvent((int)MsgID.MSG_RUN2POINT);
            m_AISystem._locomotion.UpdateEvent();
        }

        private void OnRequestIntention()
        {
            if (!m_bStarted)
                return;
            m_bStarted = false;
            GotoBrotherState((int)AI_State.Pit_Rolling_Strike);
        }
    }
}
