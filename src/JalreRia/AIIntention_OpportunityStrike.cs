using NorvaTor;
using NorvaTor.Events.Messages;
using UnityEngine;

namespace JalreRia
{
	/// <summary>
	/// After the opportunity skill ends, the target and the last attacker are dropped. It then
	/// engages a newly found target (a friendly assist follows the hero), or stands by.
	/// </summary>
	internal class AIIntention_OpportunityStrike : AIIntention_BaseStrike
    {
        public AIIntention_OpportunityStrike(int stateid, State parent): base(stateid, parent)
        {
        }

        public AIIntention_OpportunityStrike(int stateid, State parent, AI_System baseAISystem) : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
            base.OnStateInit();
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (m_bIsSkillEnd)
            {
                // The target is cleared before the lookup again, so RegisterTarget can choose a
                // new one.
                m_AISystem.UnregisterTarget();  //技能结束后清除目标。

                if (m_AISystem.m_lastAttacker != null)
                {
                    m_AISystem.m_lastAttacker = null;
                    m_AISystem._hasLastAttacker = false;
                }

                if (m_AISystem.RegisterTarget())
                {
                    GotoBrotherState(m_AISystem.GetTargetIntention());
                }
                else
                {
                    GotoBrotherState(AI_State.AI_Intention_Standby);
                }
                // Cleared so the transition is not repeated on a later update.
                m_bIsSkillEnd = false;
            }
        }

        protected override void OnStateEnd()
        {
            m_AISystem._isStriking = false;
        }
    }
}
