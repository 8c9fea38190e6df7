/*
 * On entry, asks the team manager for a hero swop. It goes to Idle when the request is accepted
 * and back to Standby when it is not, and does nothing after entry.
 */
using GameData;
using NorvaTor;
using UnityEngine;

namespace JalreRia
{
	internal class AIIntention_Swop : AIState
    {
        public AIIntention_Swop(int stateid, State parent): base(stateid, parent, null)
        {
        }

        public AIIntention_Swop(int stateid, State parent, AI_System baseAISystem) : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            // Idle is also where MainState's automatic swop waits after a request is accepted.
            if (WorldManager.ms_TeamMgr.RequestSwopHero())
            {
                GotoBrotherState(AI_State.AI_Intention_Idle);
            }
            else
            {
                GotoBrotherState(AI_State.AI_Intention_Standby);
            }
        }

        protected override void OnUpdate()
        {
        }

        protected override void OnStateEnd()
        {
        }
    }
}
