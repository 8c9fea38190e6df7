/*
 * Attack sub-state. On MSG_USESKILL it asks the entity's main state machine to enter its attack
 * state with the event's skill id, then updates the AI system's skill counters according to the
 * outcome. It returns to idle and throws MSG_ACTION_END up when the skill reports MSG_SKILLEND,
 * when the attack cannot start, or after a 5-second timeout.
 */
using System;
using BehaviorTree;
using GameData;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// AI 控制器 攻击态
    /// </summary>
    class AILocomotion_Attack : AIState
    {
        AI_System m_AISystem;
        float m_fLastTime;
        float m_fCurrTime;
        bool m_bSuccess;
        int nSkillID;

        /// <summary>
        /// 构造函数
        /// </summary>
        public AILocomotion_Attack(Int32 stateid, State parent)
            : base(stateid, parent)
        {
        }
        /// <summary>
        /// 状态初始化
        /// </summary>
        protected override void OnStateInit()
        {
            m_AISystem = this.GetEntity().GetComponent<AI_System>();
            this.RegisterMsg((int)MsgID.MSG_SKILLEND, OnSkillEnd);
            this.RegisterMsg<object>((int)MsgID.MSG_USESKILL, OnUseSkill);
            
            m_fLastTime = 0f;
            m_fCurrTime = 0f;
            nSkillID = -1;
        }
        /// <summary>
        /// 状态进入时被调用一次
        /// </summary>
        protected override void OnStateBegin(object[] parameter)
        {
            // The timers restart on each entry, so the timeout counts from when the state was
            // entered.
            m_fLastTime = 0f;
            m_fCurrTime = 0f;
            m_bSuccess = true;
        }
        /// <summary>
        /// 状态每帧都会被Update调用
        /// </summary>
        protected override void OnUpdate()    //状态更新
        {
            this.m_fCurrTime += Time.deltaTime;
            // Timeout: after more than 5 seconds of updates in this state, it leaves for idle even
            // without MSG_SKILLEND. m_fLastTime then moves forward, so the check fires again only
            // after another 5 seconds.
            if (this.m_fCurrTime - this.m_fLastTime > 5f)
            {
                this.GotoBrotherState((int)AI_State.AI_STATE_IDLE);
                this.ThrowMsg_Up((int)MsgID.MSG_ACTION_END);
                this.m_fLastTime = this.m_fCurrTime;
            }
        }
        /// <summary>
        /// 状态离开时被调用一次
        /// </summary>
        protected override void OnStateEnd()
        {
        }
        /// <summary>
        /// 技能结束
        /// </summary>
        public void OnSkillEnd()
        {
            this.GotoBrotherState((int)AI_State.AI_STATE_IDLE);
            this.ThrowMsg_Up((int)MsgID.MSG_ACTION_END);

            base.SetDoEventReturnFlag(false);
        }
        public void OnUseSkill(object obj)
        {
            AIActionEvent _event = (AIActionEvent)obj;
            nSkillID = _event.SkillsID;
            // The entity strikes with the skill in its attack state.
            m_bSuccess = GetEntity().stateMain.GotoSubState((int)EntityStateType.EST_Attack, new object[] { nSkillID });
            // A started skill counts as a hit and arms the attack delay. A refused one sets the
            // hit counter to its maximum and finishes at once, so the parent can dispatch its next
            // event.
            if (m_bSuccess == true)
            {
                m_AISystem.IncreaseSkillHitCounts();
                m_AISystem.ActiveAttackDelay();
            }
            else
            {
                m_AISystem.SetMaxSkillHitCounts();
                OnSkillEnd();
            }
        }
    }
}
