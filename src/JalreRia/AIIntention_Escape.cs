/*
 * Drives an AI unit that runs away from its current target to a point offset from the target, then
 * reacts to how the walk ended. OnStateInit caches the AI_System component that every other method
 * reads, so it must run before OnStateBegin. OnStateBegin works out the destination once and
 * starts the walk. OnUpdate then polls the locomotion flags each frame and switches state on the
 * first one that is set.
 */
using UnityEngine;
using GameData;
using midelia;
namespace JalreRia
{
    /// <summary>
    /// Escape intention: runs to a point on the far side of the current target, then attacks, falls
    /// back to normal, or hands over to the approach or stand sibling depending on how the walk ended.
    /// </summary>
    class AIIntention_Escape : AIState
    {
        AI_System		m_AISystem;

        public AIIntention_Escape( int stateid, State parent ) : base (stateid, parent, null)
        {
            
        }

        public AIIntention_Escape(int stateid, State parent, AI_System baseAISystem): base (stateid, parent, baseAISystem)
        {

        }

        protected override void OnStateInit()
        {
            m_AISystem = GetEntity().GetComponent<AI_System>();
        }


        protected override void OnStateBegin(object[] parameter = null)
        {			
            // Called before the walk starts; the m_NormalAttackID that is later handed to the
            // strike sub-state on arrival is read from this same AI_System.
            m_AISystem.PrepareNormalAttack();

            m_AISystem._locomotion.AddWalkEvent(268435483,
				GetEscapeOffset(), Pace.Run, 0, true);
			m_AISystem._locomotion.UpdateEvent();
        }


        protected override void OnUpdate()
        {
            // The checks run in this order, so if several flags are set at once, reaching the
            // destination wins, then no way, then unreachable, then break.
            if (m_AISystem._locomotion._isDestinationReached)
            {
                m_AISystem._intention.GotoSubState((int)AI_State.AI_Intention_Strike, new object[] { m_AISystem.m_NormalAttackID });
            }
            else if( m_AISystem._locomotion._isDestinationNoWay )
            {
                m_AISystem._intention.GotoSubState((int)AI_State.AI_Intention_Normal, new object[] { true } );
            }
            else if (m_AISystem._locomotion._isDestinationUnreachable)
            {
                GotoBrotherState((int)AI_State.AI_Intention_Approach);                
            }
            else if (m_AISystem._locomotion._isDestinationBreak)
            {
                GotoBrotherState((int)AI_State.AI_Intention_Stand);
            }
        }

        /// <summary>
        /// Builds the destination from the target's position, not the unit's own. The x offset is
        /// _approachOffsetMax and the z offset is _approachDistMax, each negated unless the unit is
        /// strictly on the positive side of the target on that axis; equal coordinates therefore
        /// negate. For example, self at (5,0,3), target at (0,0,0), max offset 2 and max distance 4
        /// give (2, selfY, 4) before clamping. With no target the method returns Vector3.zero,
        /// unclamped.
        /// </summary>
        protected Vector3 GetEscapeOffset()
        {
            AnimatedEntity ae = m_AISystem.GetTarget();
            if (ae == null)
                return Vector3.zero;
            Vector3 vecSelfpos = GetEntity().GetPos();
            Vector3 vecOffset = ae.GetPos();

            bool bXAdd = vecSelfpos.x - vecOffset.x > 0;
            bool bZAdd = vecSelfpos.z - vecOffset.z > 0;

            float fMaxAppDistance = m_AISystem._approachDistMax;
            float fMaxOffset = m_AISystem._approachOffsetMax;

            if (bXAdd == false)
            {
                fMaxOffset = -fMaxOffset;
            }

            if (bZAdd == false)
            {
                fMaxAppDistance *= -1;
            }

            vecOffset.y = vecSelfpos.y;

            Vector3 vecPointPos = new Vector3(fMaxOffset, 0, fMaxAppDistance) + vecOffset;
            return WorldManager.Instance().pickManager.FormatWalkBoundVec(vecPointPos);
        }

        protected override void OnStateEnd()
        { }
    }
}
