/*
 * Runs the top level of an AI's locomotion state machine. It owns the idle, attack, move and
 * provoke sub-states and feeds them queued action events one at a time. Callers fill a pending
 * list with the Add*Event calls and can roll one weighted pick from the random list with
 * UpdateRandomEvent. UpdateEvent then replaces the wait list with the pending events. On each
 * update, once no event is running (EventType -1), OnUpdate either asks the intention for new
 * orders or pops the next waiting event, switches to the matching sub-state and sends the event
 * down. Sub-states report completion with MSG_ACTION_END, which clears the current event so the
 * next one can start.
 */
using System;
using System.Collections.Generic;
using BehaviorTree;
using UnityEngine;
using GameData;

namespace JalreRia
{
    /// <summary>
    /// AI 控制器 行为系统最上级状态
    /// </summary>
    public class AILocomotionMainState : AIState
    {
        /// <summary>
        /// Event being executed. An EventType of -1 means none is running, and OnUpdate waits for
        /// that before it takes the next waiting event.
        /// </summary>
        AIActionEvent m_stCurrEvent;    //当前事件
        AIActionEvent m_stLastEvent;    //上一个事件
        /// <summary>
        /// Pending events collected by the Add*Event calls and by UpdateRandomEvent. UpdateEvent
        /// moves them into the wait list and then empties this one.
        /// </summary>
        List<AIActionEvent> m_EventList;     //添加执行事件列表
        /// <summary>
        /// Queue that OnUpdate consumes from the front, one event per finished action. UpdateEvent
        /// replaces its whole contents rather than appending.
        /// </summary>
        List<AIActionEvent> m_WaitEventList; //等待执行事件列表
        /// <summary>
        /// Weighted candidates from the AddRandom* calls. UpdateRandomEvent moves at most one of
        /// them into m_EventList and then clears this list.
        /// </summary>
        List<AIActionEvent> m_RandomEventList;//随机行为待执行事件列表
        AI_System m_AISystem;
        /// <summary>
        /// Outcome flags of the last move. The move sub-state writes them through
        /// m_AISystem._locomotion: it clears all four when a new walk or run starts and sets one
        /// when the move ends.
        /// </summary>
        public bool _isDestinationReached = false;
        public bool _isDestinationUnreachable = false;
        public bool _isDestinationBreak = false;
        public bool _isDestinationNoWay = false;
        /// <summary>
        /// 构造函数
        /// </summary>
        public AILocomotionMainState(Int32 stateid, State parent)
            : base(stateid, parent)
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public AILocomotionMainState(Int32 stateid, State parent, AI_System baseAISystem)
            : base(stateid, parent, baseAISystem)
        {
        }
        /// <summary>
        /// 状态初始化
        /// </summary>
        protected override void OnStateInit()
        {
            // 运动态
            AddSubState(AIStateFactory.CreateState(AI_State.AI_STATE_IDLE, this));
            // Each sub-state is created with its own AI_State value as id, which is what
            // SetSubState, GotoSubState and ChangeAIState compare against.
            AddSubState(AIStateFactory.CreateState(AI_State.AI_STATE_ATTACK, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_STATE_MOVE, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_STATE_Provoke, this));//挑衅

            // 强制子状态，必须放在第一行之后
            base.OnStateInit();

            // 入口子状态
            SetSubState((int)AI_State.AI_STATE_IDLE);

            // Sub-states report a finished action by throwing MSG_ACTION_END up. Routing it to
            // OnActionEventEnd is what lets OnUpdate start the next waiting event.
            RegisterMsg((int)MsgID.MSG_ACTION_END, OnActionEventEnd);
            m_EventList = new List<AIActionEvent>();
            m_WaitEventList = new List<AIActionEvent>();
            m_RandomEventList = new List<AIActionEvent>();
            m_stCurrEvent = AIActionEvent.Clear;
            m_stLastEvent = AIActionEvent.Clear;
            // Cached AI system. OnUpdate reads its _intention to request new orders.
            m_AISystem = GetEntity().GetComponent<AI_System>();
        }
        /// <summary>
        /// 状态进入时被调用一次
        /// </summary>
        protected override void OnStateBegin(object[] parameter)
        {
        }
        /// <summary>
        /// 状态每帧都会被Update调用
        /// </summary>
        protected override void OnUpdate()    //状态更新
        {
            // With no intention attached, nothing is dispatched and queued events stay waiting.
            if (m_AISystem._intention == null)
                return;

            // New work starts only after the running event has ended, so events never overlap.
            if (m_stCurrEvent.EventType == -1)
            {
                // Nothing is queued, so MSG_REQUEST_INTENTION is sent to the intention to ask for
                // new orders. It is sent again on every update while the queue stays empty.
                if (m_WaitEventList.Count == 0)
                {
                    //上一个状态结束发
                    m_AISystem._intention.ProcessMsg((int)MsgID.MSG_REQUEST_INTENTION);
                }
                else if (m_WaitEventList.Count != 0)
                {
                    //执行动作
                    m_stCurrEvent = m_WaitEventList[0];
                    // The matching sub-state is selected first, so the state registered for that
                    // message id (move for walk and run, attack for use-skill) is already active
                    // when the event goes down.
                    ChangeAIState();
                    // The event type doubles as the message id, and the event itself is the
                    // payload that the sub-state casts back to AIActionEvent.
                    ThrowMsg_Down<AIActionEvent>(m_stCurrEvent.EventType, m_stCurrEvent);
                    m_WaitEventList.RemoveAt(0);
                }
            }
        }
        /// <summary>
        /// 状态离开时被调用一次
        /// </summary>
        protected override void OnStateEnd()
        {
        }
        /// <summary>
        /// Abandons everything: marks the current event ended, drops pending, waiting and random
        /// events, and forces the idle sub-state. The next OnUpdate then requests a new intention.
        /// </summary>
        public void Reset()
        {
            OnActionEventEnd();
            m_EventList.Clear();
            m_WaitEventList.Clear();
            m_RandomEventList.Clear();
            GotoSubState((Int32)AI_State.AI_STATE_IDLE);
        }
        /// <summary>
        /// 有Action处理完后就发这个消息，表示处理完成了等待新指令
        /// </summary>
        public void OnActionEventEnd()
        {
            // The finished event is kept before the slot is marked empty. -1 is the "no event"
            // value checked by OnUpdate and GetCurrEventEnd.
            m_stLastEvent = m_stCurrEvent;
            m_stCurrEvent.EventType = -1;
        }
        /// <summary>
        /// 是否结束
        /// </summary>
        public bool GetCurrEventEnd()
        {
            return m_stCurrEvent.EventType == -1;
        }
        /// <summary>
        /// 切换子状态
        /// </summary>
        public void ChangeAIState()
        {
            // Maps the event type to a sub-state: walk or run goes to move, stop to idle,
            // use-skill to attack and provoke to provoke. Any other type leaves the current
            // sub-state unchanged.
            switch (m_stCurrEvent.EventType)
            {
                case (int)MsgID.MSG_WALK2POINT:
                case (int)MsgID.MSG_RUN2POINT:
                    {
                        // Switching only when the sub-state differs keeps a move that follows
                        // another move inside the already active move state.
                        if (this.GetCurSubStateID() != (int)AI_State.AI_STATE_MOVE)
                        {
                            SetSubState((int)AI_State.AI_STATE_MOVE);
                        }
                    }
                    break;

                case (int)MsgID.MSG_STOP:
                    {
                        if (this.GetCurSubStateID() != (int)AI_State.AI_STATE_IDLE)
                        {
                            SetSubState((int)AI_State.AI_STATE_IDLE);
                        }
                    }
                    break;

                case (int)MsgID.MSG_USESKILL:
                    {
                        if (this.GetCurSubStateID() != (int)AI_State.AI_STATE_ATTACK)
                        {
                            SetSubState((int)AI_State.AI_STATE_ATTACK);
                        }
                    }
                    break;
                case (int)MsgID.MSG_PROVOKE:
                    {
                        if (this.GetCurSubStateID() != (int)AI_State.AI_STATE_Provoke)
                        {
                            SetSubState((int)AI_State.AI_STATE_Provoke);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// 添加指定可执行事件状态
        /// </summary>
        public void AddEvent(Int32 EventType = -1, float Times = 0)
        {
            // Plain timed event with no skill (SkillsID -1). Times is stored exactly as given.
            AIActionEvent stNewEvent = AIActionEvent.Clear;
            stNewEvent.EventType = EventType;
            stNewEvent.SkillsID = -1;
            stNewEvent.Times = Times;
            m_EventList.Add(stNewEvent);
        }
        /// <summary>
        /// 添加事件
        /// </summary>
        public void AddRandomEvent(Int32 EventType = -1, float Percent = 0.33f)
        {
            // Percent is this event's share of the 0..1 roll in UpdateRandomEvent. The default of
            // 0.33 lets three candidates cover roughly the whole range.
            AIActionEvent stNewEvent = AIActionEvent.Clear;
            stNewEvent.EventType = EventType;
            stNewEvent.Percent = Percent;
            m_RandomEventList.Add(stNewEvent);
        }
        /// <summary>
        /// 添加指定状态切换（放技能后切入死亡状态等情况）
        /// </summary>
        public void AddStateEvent(Int32 EventType = -1, Int32 SkillID = -1)
        {
        }
        /// <summary>
        /// 添加指定技能释放事件
        /// </summary>
        public void AddSkillEvent(Int32 EventType = -1, string SkillName = "")
        {
        }

        /// <summary>
        /// 添加指定技能释放事件
        /// </summary>
        public void AddSkillEvent(Int32 EventType = -1, Int32 SkillID = -1)
        {
            // Skill event. OnUpdate routes MSG_USESKILL to the attack sub-state, which reads
            // SkillsID from the event.
            AIActionEvent stNewEvent = AIActionEvent.Clear;
            stNewEvent.EventType = EventType;
            stNewEvent.SkillsID = SkillID;
            m_EventList.Add(stNewEvent);
        }
        /// <summary>
        /// 添加随即放技能事件
        /// </summary>
        public void AddRandomSkillEvent(Int32 EventType = -1, string SkillName = "", float Percent = 0.33f)
        {
        }
        /// <summary>
        /// 添加随即放技能事件
        /// </summary>
        public void AddRandomSkillEvent(Int32 EventType = -1, Int32 SkillID = -1, float Percent = 0.33f)
        {
            // Uses the same weighting as AddRandomEvent and also carries the skill id for the
            // attack sub-state.
            AIActionEvent stNewEvent = AIActionEvent.Clear;
            stNewEvent.EventType = EventType;
            stNewEvent.SkillsID = SkillID;
            stNewEvent.Percent = Percent;
            m_RandomEventList.Add(stNewEvent);
        }
        /// <summary>
        /// 添加指定移动事件AddMoveEvent
        /// </summary>
        public void AddWalkEvent(Int32 EventType, Vector3 position, Pace pace = Pace.Undefined, Int32 iDir = 0, bool bFaceHero = false)
        {
            // Target, pace, facing flag and direction go into MoveInfo. The move sub-state turns
            // this into a waypoint and runs when the pace is Run.
            AIActionEvent stNewEvent = AIActionEvent.Clear;
            stNewEvent.EventType = EventType;
            stNewEvent.MoveInfo.Dir = iDir;
            stNewEvent.MoveInfo.position = position;
            stNewEvent.MoveInfo.bFaceHero = bFaceHero;
            stNewEvent.MoveInfo.pace = pace;
            m_EventList.Add(stNewEvent);
        }

        /// <summary>
        /// 添加随机移动事件
        /// </summary>
        public void AddRandomWalkEvent(Int32 EventType, Vector3 position, Pace pace = Pace.Undefined, float Percent = 0.33f, Int32 iDir = 0, bool bFaceHero = false)
        {
            // Random counterpart of AddWalkEvent, weighted by Percent in the same way as the other
            // random events.
            AIActionEvent stNewEvent = AIActionEvent.Clear;
            stNewEvent.EventType = EventType;
            stNewEvent.Percent = Percent;
            stNewEvent.MoveInfo.Dir = iDir;
            stNewEvent.MoveInfo.position = position;
            stNewEvent.MoveInfo.bFaceHero = bFaceHero;
            stNewEvent.MoveInfo.pace = pace;
            m_RandomEventList.Add(stNewEvent);
        }
        /// <summary>
        /// 更新随机行为表事件
        /// </summary>
        public void UpdateRandomEvent()
        {
            // Picks at most one candidate. The roll is scaled to 0..1.01, and each event owns the
            // band from the running total before it up to the running total that includes it.
            // Example: percents 0.3 and 0.5 give bands (0, 0.3) and (0.3, 0.8); a raw roll of 55
            // becomes 0.55 and selects the second event.
            if (m_RandomEventList.Count == 0)
                return;

            float nDice = UnityEngine.Random.Range(0f, 101f) / 100f;
            float fMinPercent = 0f;
            float fMaxPercent = 0f;

            for (int i = 0; i < m_RandomEventList.Count; i++)
            {
                AIActionEvent eventData = m_RandomEventList[i];
                fMaxPercent += eventData.Percent;
                // Both bounds are strict, so a roll outside every band, or exactly on a boundary,
                // adds nothing.
                if (nDice > fMinPercent && nDice < fMaxPercent)
                {
                    m_EventList.Add(eventData);
                    break;
                }
                else
                {
                    fMinPercent = fMaxPercent;
                }
            }

            // Candidates are discarded whether or not one was picked, so each roll needs a fresh
            // set of AddRandom* calls.
            m_RandomEventList.Clear();
        }
        /// <summary>
        /// 更新行为表事件
        /// </summary>
        public void UpdateEvent()
        {
            // With nothing pending, the wait list and the running event are left untouched.
            if (m_EventList.Count == 0)
                return;

            // If the running event may be interrupted, it is marked ended so OnUpdate starts the
            // new first waiting event on its next update. Otherwise the new list waits until the
            // current action reports its end.
            if (CheckEventBreakOff() == true)//打断其它事件
            {
                // In both branches the old wait list is replaced, so events queued earlier but not
                // yet started are dropped.
                m_WaitEventList.Clear();
                m_EventList.ForEach(i => m_WaitEventList.Add(i));
                OnActionEventEnd();
            }
            else
            {
                m_WaitEventList.Clear();
                m_EventList.ForEach(i => m_WaitEventList.Add(i));
            }
            m_EventList.Clear();
        }

        /// <summary>
        /// 判断当前动作是否可以被新增事件打断
        /// </summary>
        bool CheckEventBreakOff()
        {
            // Only walk-to-point is protected. Run-to-point, every other type and the empty -1
            // slot all count as interruptible.
            bool bRet = true;
            switch (m_stCurrEvent.EventType)
            {
                case (Int32)MsgID.MSG_RUN2POINT:
                    bRet = true;
                    break;
                case (Int32)MsgID.MSG_WALK2POINT:
                    bRet = false;
                    break;
            }
            return bRet;
        }
    }
}
