/*
 * Brings the entity into range for its prime skill and then casts it. On entry it reads an
 * optional bool for GetBestAttackPosition (true when absent), resets the timeout and check timers,
 * and makes sure a live target exists. It then faces the target and either goes straight to Strike
 * when in prime range or walks toward the skill's best range. If PrepareAttack(SkillCast) fails,
 * the parent is sent to Approach instead. OnUpdate checks the timeout, then the opportunity
 * strike, then, once per check cycle, whether the skill can be shot or what the move reported.
 */
using System;
using GameData;
using NorvaTor;
using NorvaTor.Events.Messages;
using UnityEngine;

namespace JalreRia
{
	internal class AIIntention_Prime : AIState
    {
        private AI_System m_AISystem;
        protected TimeCounter _oppoTriggerCounter;
        protected TimeCounter _primeTimeOutCounter;
        protected TimeCounter _primeUpdateCounter;
        /// <summary>
        /// Filled through the out parameter of GetSkillAttackBestRange, then turned into the walk
        /// destination.
        /// </summary>
        protected Vector3 SkillBestRange;

        //是否需要调整位置点
        private bool bIsNeedFormatWalkBoundVec;

        public AIIntention_Prime(int stateid, State parent): base(stateid, parent, null)
        {
        }

        public AIIntention_Prime(int stateid, State parent, AI_System baseAISystem) : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
            m_AISystem = GetEntity().GetComponent<AI_System>();
            // The counters are created once and reset on every entry, so they exist even when the
            // opportunity timer is never armed.
            _primeTimeOutCounter = new TimeCounter();
            _primeUpdateCounter = new TimeCounter();
            _oppoTriggerCounter = new TimeCounter();
        }

        protected override void OnStateBegin(object[] parameter)
        {
            // parameter[0] must be a bool. The value decides whether GetBestAttackPosition adjusts
            // the walk point; Prime re-enters itself with {false}.
            if (parameter != null)
                bIsNeedFormatWalkBoundVec = (bool)parameter[0];
            else
                bIsNeedFormatWalkBoundVec = true;

            _primeTimeOutCounter.Reset(m_AISystem._primeTimeOut);
            _primeUpdateCounter.Reset(m_AISystem._primeAttackCheckCycle);

            // The opportunity timer is reset only when PrepareAttack(Approach) succeeds.
            if (m_AISystem.PrepareAttack(BehaviorActionType.Approach))
            {
                _oppoTriggerCounter.Reset(m_AISystem._oppoAttackCheckStartDelay);
            }

            //找目标.
            if (m_AISystem.GetTarget() == null || m_AISystem.GetTarget().IsAlive() == false)
            {
                if (m_AISystem.RegisterTarget() == false)
                {
                    // 找不到target 转状态转其他状态
                    m_AISystem._intention.GotoSubState(AI_State.AI_Intention_Standby);
                    return;
                }
            }

            // The entity turns to the target before the range test and before any walk is planned.
            m_AISystem.FaceTarget(true);
            m_AISystem.bCheckStrikeEnable = true;
            // This is the second PrepareAttack call on entry, this time for SkillCast; its result
            // decides between casting or walking and handing over to Approach.
            if (m_AISystem.PrepareAttack(BehaviorActionType.SkillCast))
            {
                if (m_AISystem.IsTargetInPrimeRange())
                {
                    //在距离内就直接进入攻击
                    GotoBrotherState(AI_State.AI_Intention_Strike, new object[] {m_AISystem.m_PrimeSkillID});
                }
                else
                {
                    //不在距离内就 移动进入攻击
                    m_AISystem.GetSkillAttackBestRange(m_AISystem.m_PrimeSkillID, out SkillBestRange);
                    m_AISystem._locomotion.AddWalkEvent(LocomotionEventID.PathMove, m_AISystem.GetBestAttackPosition(SkillBestRange,bIsNeedFormatWalkBoundVec), Pace.Undefined);
                    m_AISystem._locomotion.UpdateEvent();
                }
            }
            else
            {
                // The switch is made on the parent, so Approach replaces the parent among its
                // siblings, not Prime among its own.
                GetParent().GotoBrotherState(AI_State.AI_Intention_Approach);
            }
        }

        protected override void OnUpdate()
        {
            // On timeout the parent is sent to Escape, but there is no return, so the rest of this
            // update still runs in the same frame.
            if (_primeTimeOutCounter.Update())
            {
                _primeTimeOutCounter.Reset(m_AISystem._primeTimeOut);
                GetParent().GotoBrotherState(AI_State.AI_Intention_Escape);
            }

            // Works like Approach's opportunity roll, but the counter is never null here after
            // init.
            if (_oppoTriggerCounter != null)
            {
                if (_oppoTriggerCounter.Update())
                {
                    _oppoTriggerCounter.Reset(m_AISystem._oppoAttackCheckCycle);

                    if (m_AISystem.bCheckStrikeEnable && UnityEngine.Random.value < m_AISystem._oppoAttackProb)
                    {
                        if (m_AISystem.IsTargetInOppoRange())
                        {
                            m_AISystem._intention.GotoSubState(AI_State.AI_Intention_OpportunityStrike,
                                new object[] {m_AISystem.m_OppoSkillID});
                            m_AISystem.bCheckStrikeEnable = false;
                            return;
                        }
                    }
                }
            }

            // Once per _primeAttackCheckCycle, the ability to shoot the prime skill is tested
            // before any movement flag.
            if (_primeUpdateCounter.Update())
            {
                _primeUpdateCounter.Reset(m_AISystem._primeAttackCheckCycle);
                if (m_AISystem.CanSkillShot(m_AISystem.m_PrimeSkillID))
                {
                    //在距离内就直接进入攻击
                    GotoBrotherState(AI_State.AI_Intention_Strike, new object[] {m_AISystem.m_PrimeSkillID});
                }
                else
                {
                    // When the entity arrived or was interrupted without being able to shoot,
                    // Prime re-enters with {false} to plan a new walk from where it now stands.
                    if (m_AISystem._locomotion._isDestinationReached ||
                        m_AISystem._locomotion._isDestinationBreak)
                    {
                        //如果能接近possion就继续
                        GotoBrotherState(AI_State.AI_Intention_Prime,new object[]{false});
                    }
                    else if (m_AISystem._locomotion._isDestinationNoWay)
                    {
                        // Any non-null parameter makes Standby treat this as a no-way report.
                        m_AISystem._intention.GotoSubState(AI_State.AI_Intention_Standby, new object[] {true});
                    }
                    else if (m_AISystem._locomotion._isDestinationUnreachable)
                    {
                        // Random is started as a sibling of the parent, not of Prime.
                        GetParent().GotoBrotherState(AI_State.AI_Intention_Random);
                    }
                    else
                    {
                        // While still walking, only target loss is handled: a dead or missing
                        // target that cannot be replaced sends the intention layer to Standby.
                        if (m_AISystem.GetTarget() == null || m_AISystem.GetTarget().IsAlive() == false)
                        {
                            if (m_AISystem.RegisterTarget() == false)
                            {
                                // 找不到target 转状态转其他状态
                                m_AISystem._intention.GotoSubState(AI_State.AI_Intention_Standby);
                            }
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
