/*
 * Provoke locomotion state for an AI. Each skill-use message plays the "Tiaoxin_01" action on the
 * owning entity. The state returns to its Idle sibling and sends an idle message upward in two
 * cases: when the provoke-end message arrives, or when more than five seconds of frame time have
 * accumulated since OnStateBegin.
 */
using UnityEngine;
	
namespace JalreRia
{
	// 嘲讽
	class AILocomotion_Provoke : AIState
	{
		private AI_System m_AISystem;

		private float m_fLastTime;
		private float m_fCurrTime;
		
		public AILocomotion_Provoke(int stateid, State parent)
			:base(stateid, parent, null)
		{
		}
		
		protected override void OnStateInit()
		{
			m_AISystem = GetEntity().GetComponent<AI_System>();

			RegisterMsg(MSG.MSG_BHV_MSG_ONPROVOKEEND, OnProvokeEnd);
			RegisterMsg<object>(MSG.MSG_BHV_MSG_USE_SKILL, OnUseSkill);

			m_fLastTime = 0f;
		    m_fCurrTime = 0;
		}
	
		protected override void OnStateBegin(object[] parameter)
		{
			m_fLastTime = 0f;
		    m_fCurrTime = 0f;
		}
		
		protected override void OnUpdate()
		{
		    m_fCurrTime += Time.deltaTime;
            // OnStateBegin zeroes both timers, so this first fires once the state has run just
            // over 5 seconds. Because m_fLastTime is then moved up to the current time, any later
            // firing needs another full 5 seconds.
            if (m_fCurrTime - m_fLastTime > 5f)
		    {
		        GotoBrotherState((int)E_AILocomotionState.Idle);
		        ThrowMsg_Up(MSG.MSG_BHV_MSG_IDLE);
		        m_fLastTime = m_fCurrTime;
		    }
        }
		
		protected override void OnStateEnd()
		{
		}
		
		public void OnProvokeEnd()
		{
			GotoBrotherState((int)E_AILocomotionState.Idle);
			ThrowMsg_Up(MSG.MSG_BHV_MSG_IDLE);

			SetDoEventReturnFlag(false);
		}
		
		public void OnUseSkill(object obj)
		{
            if(GetEntity().action != null)
                GetEntity().action.DoAct("Tiaoxin_01");
		}
	
		public void OnSkillEnd()
		{
			GotoBrotherState((int)E_AILocomotionState.Idle);
			ThrowMsg_Up(MSG.MSG_BHV_MSG_IDLE);
			
			SetDoEventReturnFlag(false);
		}
	}
}
