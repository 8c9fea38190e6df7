namespace JalreRia
{
    /// <summary>
    /// Hero swap of an AI hero in PvP (AI_System._swopMainState): it waits while the swap is
    /// cooling down (AI_Swop_WaitSwop) and, once it may swap, sends the intention to its swap
    /// state (AI_Swop_GotoSwop), then waits again.
    /// </summary>
    public class AISwopMainState : AIState
    {
        public AISwopMainState(int stateid, State parent, AI_System baseAISystem) : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
            AddSubState(new AISwop_WaitSwop((int)AI_State.AI_Swop_WaitSwop, this));
            AddSubState(new AISwop_GotoSwop((int)AI_State.AI_Swop_GotoSwop, this));
            base.OnStateInit();
            GotoSubState((int)AI_State.AI_Swop_WaitSwop);
        }
    }

    class AISwop_WaitSwop : AIState
    {
        public AISwop_WaitSwop(int stateid, State parent) : base(stateid, parent, null)
        {
        }

        protected override void OnUpdate()
        {
            CharacterEntity hero = GetEntity() as CharacterEntity;
            if (hero == null || hero.IsSwopInCD())
                return;
            GotoBrotherState((int)AI_State.AI_Swop_GotoSwop);
        }
    }

    class AISwop_GotoSwop : AIState
    {
        public AISwop_GotoSwop(int stateid, State parent) : base(stateid, parent, null)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            AI_System system = GetAISystem();
            if (system != null && system._intention != null
                && system._intention.GetCurrentChildStateID() != AI_State.AI_Intention_Swop)
            {
                system._intention.GotoSubState((int)AI_State.AI_Intention_Swop);
            }
        }

        protected override void OnUpdate()
        {
            CharacterEntity hero = GetEntity() as CharacterEntity;
            if (hero != null && hero.IsSwopInCD())
                GotoBrotherState((int)AI_State.AI_Swop_WaitSwop);
        }
    }

    /// <summary>
    /// Summons of an AI entity (AI_System._m_summon): the entities it has called, kept while they
    /// live; Update drops the dead ones.
    /// </summary>
    public class AIEntitySummon
    {
        private readonly System.Collections.Generic.List<EntityBase> m_listSummoned = new System.Collections.Generic.List<EntityBase>();

        public void AddSummoned(EntityBase entity)
        {
            if (entity != null && !m_listSummoned.Contains(entity))
                m_listSummoned.Add(entity);
        }

        public int GetSummonedCount()
        {
            return m_listSummoned.Count;
        }

        public void Update()
        {
            m_listSummoned.RemoveAll(e => e == null || !e.IsAlive());
        }
    }
}
