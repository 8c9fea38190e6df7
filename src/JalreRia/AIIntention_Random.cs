/*
 * Takes a short random step around the entity's position. When the move ends as reached,
 * unreachable or interrupted it goes to Assault; a no-way result sends the intention layer to
 * Standby with {true}.
 */
using System;
using NorvaTor;
using UnityEngine;

namespace JalreRia
{
	internal class AIIntention_Random : AIState
    {
        private AI_System m_AISystem;

        public AIIntention_Random(int stateid, State parent): base(stateid, parent, null)
        {
        }

        public AIIntention_Random(int stateid, State parent, AI_System baseAISystem) : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
            m_AISystem = GetEntity().GetComponent<AI_System>();
        }

        protected override void OnStateBegin(object[] parameter)
        {
            // Random.Range(1, 2) with int arguments uses the integer overload, whose upper bound
            // is excluded, so it always returns 1; the step is therefore a point inside the unit
            // circle, shorter than one unit.
            var randomPos = UnityEngine.Random.insideUnitCircle * UnityEngine.Random.Range(1, 2);
            var loc = GetEntity().GetPos() + new Vector3(randomPos.x, 0, randomPos.y);

            m_AISystem._locomotion.AddWalkEvent(LocomotionEventID.PathMove, loc, Pace.Undefined);
            m_AISystem._locomotion.UpdateEvent();
        }

        protected override void OnUpdate()
        {
            // Every end of the move except no way leads to Assault, even when the point was never
            // reached.
            if (m_AISystem._locomotion._isDestinationReached ||
                m_AISystem._locomotion._isDestinationUnreachable ||
                m_AISystem._locomotion._isDestinationBreak)
            {
                GotoBrotherState(AI_State.AI_Intention_Assault);
            }
            else if (m_AISystem._locomotion._isDestinationNoWay)
            {
                // The {true} parameter makes Standby run its no-way handling.
                m_AISystem._intention.GotoSubState(AI_State.AI_Intention_Standby, new object[] {true});
            }
        }

        protected override void OnStateEnd()
        {
        }
    }
}
