/*
 * Holds the entity in place during an engagement, then switches to Approach when a wait runs out,
 * with an opportunity-strike roll each check cycle while waiting. The wait is zero on the first
 * entry after init and random on later entries. The first-entry flag belongs to the state object,
 * so it is used up once per instance, not once per engagement.
 */
using System;
using GameData;
using NorvaTor;
using NorvaTor.Events.Messages;
using UnityEngine;

namespace JalreRia
{
	internal class AIIntention_Stand : AIState
    {
        private AI_System m_AISystem;
        private float fengageStandTime;
        /// <summary>
        /// Reset on entry only when PrepareAttack(Approach) succeeds.
        /// </summary>
        private TimeCounter _oppoAttackCounter;
        private TimeCounter engageStandTimeCounter;
        //第一次到该状态为与怪物撞到,需要立即进入攻击
        private bool bIsFirstEnterState;
        public AIIntention_Stand(int stateid, State parent): base(stateid, parent, null)
        {
        }

        public AIIntention_Stand(int stateid, State parent, AI_System baseAISystem) : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
            m_AISystem = GetEntity().GetComponent<AI_System>();
            bIsFirstEnterState = true;
            _oppoAttackCounter = new TimeCounter();
            engageStandTimeCounter = new TimeCounter();
        }

        protected override void OnStateBegin(object[] parameter)
        {
            m_AISystem._locomotion.AddEvent(LocomotionEventID.LocationStand);
            m_AISystem._locomotion.UpdateEvent();
            if (m_AISystem.PrepareAttack(BehaviorActionType.Approach))
            {
                _oppoAttackCounter.Reset(m_AISystem._oppoAttackCheckStartDelay);
            }

            // Only the first entry after init takes the zero wait; every later entry draws a
            // random one.
            if (bIsFirstEnterState)
            {
                fengageStandTime = 0;
                bIsFirstEnterState = false;
            }
            else
            {
                // The base time plus a random part of up to the range field, as the rest wait.
                fengageStandTime = UnityEngine.Random.Range(m_AISystem._engageStandTime, m_AISystem._engageStandTime + m_AISystem._engageStandTimeRange);
            }

            // Example: with _engageStandTime 2 and _engageStandTimeRange 1, later waits fall
            // anywhere in [2, 3] s. The same value re-arms the counter after it fires.
            engageStandTimeCounter.Reset(fengageStandTime);

            m_AISystem.bCheckStrikeEnable = true;
        }

        protected override void OnUpdate()
        {
            // There is no return after this switch, so the opportunity check below still runs in
            // the same frame.
            if (engageStandTimeCounter.Update())
            {
                engageStandTimeCounter.Reset(fengageStandTime);
                GotoBrotherState(AI_State.AI_Intention_Approach);
            }

            if (_oppoAttackCounter != null)
            {
                if (_oppoAttackCounter.Update())
                {
                    _oppoAttackCounter.Reset(m_AISystem._oppoAttackCheckCycle);

                    if (m_AISystem.bCheckStrikeEnable && UnityEngine.Random.value < m_AISystem._oppoAttackProb)
                    {
                        if (m_AISystem.IsTargetInOppoRange())
                        {
                            // Unlike Approach, the switch is made on the parent, so
                            // OpportunityStrike replaces Engage, and no return follows.
                            GetParent().GotoBrotherState(AI_State.AI_Intention_OpportunityStrike,
                                new object[] {m_AISystem.m_OppoSkillID});
                            m_AISystem.bCheckStrikeEnable = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the strike flag set on entry.
        /// </summary>
        protected override void OnStateEnd()
        {
            m_AISystem.bCheckStrikeEnable = false;
        }
    }
}
