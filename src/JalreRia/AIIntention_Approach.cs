/*
 * Moves an AI entity to a point beside its current target, then picks the next intention each
 * frame from how that move ends. On entry it draws a random approach time and arms the
 * opportunity-strike timer when PrepareAttack succeeds. It then makes sure a live target exists,
 * falling back to Standby if none can be found, and queues one path move to the point from
 * GetApproachOffset. OnUpdate checks the engage timeout first, then the opportunity-strike roll,
 * then the locomotion flags in a fixed order: reached, no way, unreachable, break. OnStateEnd
 * clears the shared bCheckStrikeEnable flag that entry set.
 */
using System;
using GameData;
using NorvaTor;
using NorvaTor.Events.Messages;
using UnityEngine;

namespace JalreRia
{
	internal class AIIntention_Approach : AIState
    {
        private AI_System m_AISystem;
        /// <summary>
        /// Seconds spent in this state, summed from Time.deltaTime and compared with
        /// fengageApproachTimeOut; entry sets it back to zero.
        /// </summary>
        private float fLastTime;
        private float fengageApproachTimeOut;
        protected Counter _approachUpdateCounter;
        /// <summary>
        /// Stays null until PrepareAttack(Approach) first succeeds, and OnUpdate skips the
        /// opportunity roll while it is null.
        /// </summary>
        protected TimeCounter _oppoTriggerCounter;
        protected static readonly int _approachUpdateCount = 45;
        protected TimeCounter _approachCounter;
        private float fApproachTime;
        private bool bProvoke = false;
        /// <summary>
        /// Set from the entry parameter. When true, a target is registered again just before
        /// switching to Assault, so the assault uses a freshly chosen target.
        /// </summary>
        private bool bNeedFindTarget = false;
        
        public AIIntention_Approach(int stateid, State parent): base(stateid, parent, null)
        {
        }

        public AIIntention_Approach(int stateid, State parent, AI_System baseAISystem) : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
            m_AISystem = GetEntity().GetComponent<AI_System>();
            _approachCounter = new TimeCounter(0.0f);
        }

        protected override void OnStateBegin(object[] parameter = null)
        {
            // The float overload of Random.Range can return either bound; with min 2 and max 5 the
            // approach time is anywhere in [2, 5].
            fApproachTime = UnityEngine.Random.Range(m_AISystem._approachMinTime, m_AISystem._approachMaxTime);
            _approachCounter.Reset(fApproachTime);
            bProvoke = false;
            fLastTime = 0;
            bNeedFindTarget = false;
            // parameter[0] is unboxed as bool, so a caller must pass a bool there (Engage passes
            // {true}); any other type throws InvalidCastException.
            if (parameter != null)
                bNeedFindTarget = (bool)parameter[0];
            _approachUpdateCounter = new Counter(_approachUpdateCount);
            fengageApproachTimeOut = m_AISystem._engageApproachTimeOut;
            // A successful PrepareAttack(Approach) is what enables the opportunity strike. It
            // starts the check timer at its start delay and sets bCheckStrikeEnable.
            if (m_AISystem.PrepareAttack(BehaviorActionType.Approach))
            {
                _oppoTriggerCounter = new TimeCounter(m_AISystem._oppoAttackCheckStartDelay);
                m_AISystem.bCheckStrikeEnable = true;
            }

            // With no live target and none to register, the intention layer is sent to Standby,
            // and the early return stops a move from being queued toward a missing target.
            if(m_AISystem.GetTarget() == null || m_AISystem.GetTarget().IsAlive() ==false)
            {
                if(m_AISystem.RegisterTarget() == false)
                {
                    // 找不到target 转状态转其他状态
                    m_AISystem._intention.GotoSubState(AI_State.AI_Intention_Standby);
                    return;
                }
            }
            // The move goes to the point GetApproachOffset picks, and UpdateEvent is called
            // straight after queuing, as in every state here that queues movement.
            m_AISystem._locomotion.AddWalkEvent(LocomotionEventID.PathMove, GetApproachOffset(), Pace.Undefined);
            m_AISystem._locomotion.UpdateEvent();
        }

        protected override void OnUpdate()
        {
            // Example: with a 6 s timeout at 60 fps the entity gives up after about 360 frames and
            // goes to Escape; the reset keeps the count from firing again on the next frame.
            fLastTime += UnityEngine.Time.deltaTime;
            if (fLastTime >= fengageApproachTimeOut)
            {
                GotoBrotherState(AI_State.AI_Intention_Escape);
                fLastTime = 0;
            }
            else
            {
                if (_oppoTriggerCounter != null)
                {
                    // Each time the timer fires it is re-armed with the check cycle before
                    // rolling. With _oppoAttackProb 0.25, about one cycle in four tests the
                    // opportunity range; on a hit the intention layer starts OpportunityStrike
                    // with the skill id, further checks are disabled, and the return skips the
                    // movement checks this frame.
                    if (_oppoTriggerCounter.Update())
                    {
                        _oppoTriggerCounter.Reset(m_AISystem._oppoAttackCheckCycle);

                        if (m_AISystem.bCheckStrikeEnable && UnityEngine.Random.value < m_AISystem._oppoAttackProb)
                        {
                            if (m_AISystem.IsTargetInOppoRange())
                            {
                                m_AISystem._intention.GotoSubState(AI_State.AI_Intention_OpportunityStrike, new object[] {m_AISystem.m_OppoSkillID});
                                m_AISystem.bCheckStrikeEnable = false;
                                return;
                            }
                        }
                    }
                }

                // The flags are tested as an else-if chain, so only the first true one acts in a
                // frame.
                if (m_AISystem._locomotion._isDestinationReached)
                {
                    if (bNeedFindTarget)
                        m_AISystem.RegisterTarget();
                    GotoBrotherState(AI_State.AI_Intention_Assault);
                }
                else if (m_AISystem._locomotion._isDestinationNoWay)
                {
                    // Standby treats any non-null parameter as a no-way report and runs
                    // ProcessNoWayEvent.
                    m_AISystem._intention.GotoSubState(AI_State.AI_Intention_Standby, new object[] {true});
                }
                else if (m_AISystem._locomotion._isDestinationUnreachable)
                {
                    // Random.value lies in [0, 1], so about 60% of unreachable moves go to Random
                    // and 40% to Detour.
                    if (UnityEngine.Random.value < 0.6)
                        GotoBrotherState(AI_State.AI_Intention_Random);
                    else
                        GotoBrotherState(AI_State.AI_Intention_Detour);
                }
                else if (m_AISystem._locomotion._isDestinationBreak)
                {
                    // An interrupted move first rolls against _beHitCounterProb to strike back at
                    // once. Otherwise a second roll splits the outcome: above 0.6 Random (about
                    // 40%), from 0.3 up to 0.6 Detour (about 30%), and 0.3 or below Escape (about
                    // 30%).
                    var nProb = UnityEngine.Random.value;
                    if (nProb < m_AISystem._beHitCounterProb)
                    {
                        if (bNeedFindTarget)
                            m_AISystem.RegisterTarget();
                        GotoBrotherState(AI_State.AI_Intention_Assault);
                    }
                    else
                    {
                        nProb = UnityEngine.Random.value;
                        if (nProb > 0.6)
                        {
                            GotoBrotherState(AI_State.AI_Intention_Random);
                        }
                        else if (nProb <= 0.6 && nProb > 0.3)
                        {
                            GotoBrotherState(AI_State.AI_Intention_Detour);
                        }
                        else
                        {
                            GotoBrotherState(AI_State.AI_Intention_Escape);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a world position, not a relative offset. It lies on the entity's side of the
        /// target: x is moved by a random distance and z by a random offset, each signed toward the
        /// entity. Example: entity (10, 0, 3), target (4, 0, 5), distance 2, offset 1; x is
        /// positive and z negative, giving (6, 0, 4). With no target it returns Vector3.zero.
        /// </summary>
        protected Vector3 GetApproachOffset()
        {
            AnimatedEntity target = m_AISystem.GetTarget();
            if (target == null)
                return Vector3.zero;

            Vector3 CurrentPos = GetEntity().GetPos();
            Vector3 TargetPos = target.GetPos();

            // An axis where both positions match counts as the negative side, because only a
            // strictly positive difference sets the flag.
            bool positiveX = (CurrentPos.x - TargetPos.x) > 0.0f;
            bool positiveZ = (CurrentPos.z - TargetPos.z) > 0.0f;

            float fDistance = UnityEngine.Random.Range(m_AISystem._approachDistMin, m_AISystem._approachDistMax);
            float fOffset = UnityEngine.Random.Range(m_AISystem._approachOffsetMin, m_AISystem._approachOffsetMax);

            var xDirValue = fDistance;
            var zDirValue = fOffset;

            if (!positiveX)
            {
                xDirValue = -xDirValue;
            }

            if (!positiveZ)
            {
                zDirValue = -zDirValue;
            }

            // The target's height is replaced by the entity's, so the point sits at the entity's
            // height and the distance check below ignores height differences.
            TargetPos.y = CurrentPos.y;
            Vector3 ApproachOffset = new Vector3(xDirValue, 0.0f, zDirValue) + TargetPos;

            var Dir = ApproachOffset - CurrentPos;
            float MagValue = Vector3.Magnitude(Dir);

            //如果计算出来的点和自身点接近了,就换个offset另算

            if(MagValue < 0.1)
            {
                // Reached when the point is within 0.1 of the entity. The x distance is then moved
                // halfway toward whichever bound is farther from the drawn distance, and z is
                // kept. Example: min 1, max 3, distance 1.5: |1.5−1| = 0.5 < |1.5−3| = 1.5, so x
                // becomes (1.5+3)/2 = 2.25.
                if (Mathf.Abs(fDistance - m_AISystem._approachDistMin) >= Mathf.Abs(fDistance - m_AISystem._approachDistMax))
                {
                    xDirValue = (fDistance + m_AISystem._approachDistMin) / 2;
                }
                else
                {
                    xDirValue = (fDistance + m_AISystem._approachDistMax) / 2;
                }
                if (!positiveX)
                {
                    xDirValue = -xDirValue;
                }
             
                ApproachOffset = new Vector3(xDirValue, 0.0f, zDirValue) + TargetPos;
            }

            //如果按当前算出的Vector不在地图的边界内. 那么根据target相应的波动碰一下能不能在地图内所有格子都不在就取当前值

            if(!WorldManager.Instance().pickManager.PointInBoundH(ApproachOffset.x,ApproachOffset.z) )
            {
                
                // Reached when PointInBoundH rejects the point's x and z. The minimum distance and
                // minimum offset are then used with the same signs, and this fallback point is
                // returned without being checked again.
                xDirValue = m_AISystem._approachDistMin;
                zDirValue = m_AISystem._approachOffsetMin;
                if (!positiveX)
                {
                    xDirValue = -xDirValue;
                }

                if (!positiveZ)
                {
                    zDirValue = -zDirValue;
                }
                ApproachOffset = new Vector3(xDirValue, 0.0f, zDirValue) + TargetPos;
            }
            
            return ApproachOffset;
        }

        /// <summary>
        /// Clears the flag so a strike check enabled on entry does not carry over after the entity
        /// leaves Approach.
        /// </summary>
        protected override void OnStateEnd()
        {
            m_AISystem.bCheckStrikeEnable = false;
        }
    }
}
