/*
 * Subclass of AIIntention_BaseStrike, which sets m_bIsSkillEnd. This class adds an attack-success
 * flag, raised by the AttackSuc message and cleared on every entry. When the skill ends, control
 * goes to the intention layer (m_AISystem._intention), not to a sibling. OnStateEnd clears
 * _isStriking.
 */
using NorvaTor;
using NorvaTor.Events.Messages;
using UnityEngine;
using Skill;
namespace JalreRia
{
	/// <summary>
	/// Casts the chosen skill. Afterwards it clears the target and the last attacker, then engages
	/// a newly found target (a friendly assist follows the hero) or stands by.
	/// </summary>
	internal class AIIntention_Strike : AIIntention_BaseStrike
    {
        private AttributeComp m_attr;

        /// <summary>
        /// Cleared in OnStateBegin so a success from an earlier cast does not carry into this one.
        /// </summary>
        private bool m_bAttackSuc = false;
        public AIIntention_Strike(int stateid, State parent): base(stateid, parent)
        {
        }

        public AIIntention_Strike(int stateid, State parent, AI_System baseAISystem) : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
            base.OnStateInit();
            m_attr = GetEntity().GetComponent<AttributeComp>();
            RegisterMsg<object[]>(LocomotionEventID.AttackSuc, OnAttackSuc);
        }

        /// <summary>
        /// The message can arrive at any time while the handler is registered; it only records
        /// success.
        /// </summary>
        public void OnAttackSuc(object[] objArry)
        {
            SetDoEventReturnFlag(false);
            m_bAttackSuc = true;
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
            m_bAttackSuc = false;
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            // The flag is cleared at the end, so this follow-up runs once per skill end.
            if (m_bIsSkillEnd)
            {
                m_AISystem.UnregisterTarget();  //技能结束后清除目标。

                if (m_AISystem.m_lastAttacker != null)
                {
                    m_AISystem.m_lastAttacker = null;
                    m_AISystem._hasLastAttacker = false;
                }

                bool bMurderImmunity = false;

                if (bMurderImmunity) //杀戮免疫
                {
                    m_AISystem._intention.GotoSubState(AI_State.AI_Intention_Dead);
                }
                else
                {
                    // The new intention is set on the intention layer, so it replaces whatever
                    // branch currently holds Strike.
                    if (m_AISystem.RegisterTarget())
                    {
                        m_AISystem._intention.GotoSubState(m_AISystem.GetTargetIntention());
                    }
                    else
                    {
                        m_AISystem._intention.GotoSubState(AI_State.AI_Intention_Standby);
                    }
                }
                m_bIsSkillEnd = false;
            }
        }

        /// <summary>
        /// Clears the striking flag however the state is left.
        /// </summary>
        protected override void OnStateEnd()
        {
            m_AISystem._isStriking = false;
        }
    }
}
