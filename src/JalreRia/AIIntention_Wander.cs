/*
 * Walks to a random point near the entity and re-enters Wander once the move ends in any way,
 * including no way. Random walks therefore repeat until a parent switches state.
 */
using System;
using NorvaTor;
using UnityEngine;

namespace JalreRia
{
	internal class AIIntention_Wander : AIState
    {
        private AI_System m_AISystem;

        public AIIntention_Wander(int stateid, State parent): base(stateid, parent, null)
        {
        }

        public AIIntention_Wander(int stateid, State parent, AI_System baseAISystem) : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
            m_AISystem = GetEntity().GetComponent<AI_System>();
        }

        protected override void OnStateBegin(object[] parameter)
        {
            // insideUnitCircle has length under 1, so the step is shorter than the drawn scale;
            // for example, with a scale of 3 the point lies less than 3 units from the current
            // spot.
            Vector2 randomPos = UnityEngine.Random.insideUnitCircle * UnityEngine.Random.Range(1, m_AISystem._wanderDistanceRange);
            var loc = GetEntity().GetPos() + new Vector3(randomPos.x, 0, randomPos.y);

            m_AISystem._locomotion.AddWalkEvent(LocomotionEventID.PathMove, loc, Pace.Undefined, 0, false);
            m_AISystem._locomotion.UpdateEvent();
        }

        protected override void OnUpdate()
        {
            // Unlike Random, no way is handled here the same as every other end of a move.
            if (m_AISystem._locomotion._isDestinationReached ||
                m_AISystem._locomotion._isDestinationUnreachable ||
                m_AISystem._locomotion._isDestinationBreak ||
                m_AISystem._locomotion._isDestinationNoWay)
            {
                // Re-entering its own id runs OnStateBegin again and picks a new random point.
                GotoBrotherState(AI_State.AI_Intention_Wander);
            }
        }

        protected override void OnStateEnd()
        {
        }
    }
}
