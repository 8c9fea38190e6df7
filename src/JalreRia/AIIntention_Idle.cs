/*
 * Keeps the entity idle until an IdleMode_Activate message sets a flag. The next OnUpdate then
 * leaves, going to Follow for exact CharacterEntity or friendly-assist entities and to Standby for
 * all others. The flag is cleared on entry and after the switch, so an activation left over from
 * an earlier stay cannot end a new one at once.
 */
using NorvaTor;
using NorvaTor.Events.Messages;
using UnityEngine;

namespace JalreRia
{
	internal class AIIntention_Idle : AIState
    {
        private bool m_bIdleEnd = false;

        public AIIntention_Idle(int stateid, State parent): base(stateid, parent, null)
        {
        }

        public AIIntention_Idle(int stateid, State parent, AI_System baseAISystem) : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
            RegisterMsg(AI_Event.AI_Event_IdleMode_Activate, OnActivateEvent);
        }

        protected override void OnStateBegin(object[] parameter)
        {
            m_bIdleEnd = false;
        }

        protected override void OnUpdate()
        {
            if (m_bIdleEnd)
            {
                // An exact type check, so subclasses of CharacterEntity that are not friendly
                // assists go to Standby.
                if (GetEntity().GetType() == typeof(CharacterEntity) ||
                    GetEntity()._bIsFrinedAssist)
                {
                    GotoBrotherState(AI_State.AI_Intention_Follow); //玩家状态就回到跟随状态.
                    m_bIdleEnd = false;
                }
                else
                {
                    GotoBrotherState(AI_State.AI_Intention_Standby);
                    m_bIdleEnd = false;
                }
            }
        }

        protected override void OnStateEnd()
        {
        }

        /// <summary>
        /// The handler only sets the flag; the state switch happens in the next OnUpdate.
        /// </summary>
        public void OnActivateEvent()
        {
            m_bIdleEnd = true;
            SetDoEventReturnFlag(false);
        }
    }
}
