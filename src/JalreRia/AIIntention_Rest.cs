/*
 * Makes the entity stand still for a random time and then go to GotoNext. Entry queues a stand
 * event and, when the current scene reports PvM over, sends the parent to Idle. Exact
 * CharacterEntity entities never time out here and stay until another state switches them.
 */
using System;
using NorvaTor;
using NorvaTor.Events.Messages;
using UnityEngine;
using GameData;

namespace JalreRia
{
	internal class AIIntention_Rest : AIState
    {
        protected float fLastTime;
        protected float frestStandTime;
        private AI_System m_AISystem;

        public AIIntention_Rest(int stateid, State parent): base(stateid, parent, null)
        {
        }

        public AIIntention_Rest(int stateid, State parent, AI_System baseAISystem) : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
            m_AISystem = GetEntity().GetComponent<AI_System>();
        }

        protected override void OnStateBegin(object[] parameter)
        {
            fLastTime = 0;
            // The wait is the base time plus a random share of the range. Example: base 3 and
            // range 2 with a roll of 0.5 gives 4 s.
            frestStandTime = m_AISystem._restStandTime + m_AISystem._restStandTimeRange * UnityEngine.Random.value;
            m_AISystem._locomotion.AddEvent(LocomotionEventID.LocationStand);
            m_AISystem._locomotion.UpdateEvent();
            Scene scene = WorldManager.Instance().GetCurCopy().GetCurScene();
            if (scene != null && scene.IsPvmOver())
            {
                // The switch is made on the parent, so Idle replaces the parent among its
                // siblings.
                GetParent().GotoBrotherState(AI_State.AI_Intention_Idle);
            }
        }

        protected override void OnUpdate()
        {
            // Exact type match: subclasses of CharacterEntity still count time and move on.
            if (GetEntity().GetType() == typeof(CharacterEntity))
                return;

            // fLastTime is cleared on entry, so each rest counts its elapsed
            // time from zero.
            fLastTime += UnityEngine.Time.deltaTime;
            if (fLastTime >= frestStandTime)
            {
                GotoBrotherState(AI_State.AI_Intention_GotoNext);
                fLastTime = 0;
            }
        }

        protected override void OnStateEnd()
        {
        }
    }
}
