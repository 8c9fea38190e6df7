/*
 * Root intention. At init it adds its children, selects Idle as the first child, and subscribes to
 * player-state messages that force Idle, Parry or Sleep. On entry it switches to Standby. Every
 * update runs CheckAISwop: for player entities in scenes that allow swops, it waits out a cooldown
 * and then, once a second, requests a hero swop while HP is at or below half the maximum or rage
 * is at or below zero.
 */
using GameData;
using NorvaTor;
using NorvaTor.Events.Messages;
using UnityEngine;

namespace JalreRia
{
	public class AIIntention_MainState : AIState
    {
        private TimeCounter SwopIntervalCounter = null;
        private TimeCounter SwopCDCounter = null;
        private bool bIsCanSwop = false;
        public AIIntention_MainState(int stateid, State parent): base(stateid, parent, null)
        {
        }

        public AIIntention_MainState(int stateid, State parent, AI_System baseAISystem) : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_Standby, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_Engage, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_ComboStrike, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_Idle, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_OpportunityStrike, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_GotoNext, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_Swop, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_Follow, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_PlayerIntention_PickUpEquip, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_PlayerIntention_PrimeBroken, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_PlayerIntention_GoStraight, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_Parry, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_Sleep, this));
            base.OnStateInit();
            // Idle is the child selected at init; OnStateBegin later replaces it with Standby.
            SetSubState(AI_State.AI_Intention_Idle, null);
            RegisterMsg(AI_Event.AI_Event_PlayerState_Idle, OnIdleEvent);
            RegisterMsg(AI_Event.AI_Event_PlayerState_Parry, OnParryEvent);
            RegisterMsg(AI_Event.AI_Event_PlayerState_Sleep, OnSleepEvent);
            // Both timers start at zero seconds; the 10 s cooldown and the 1 s check period come
            // only from the resets in CheckAISwop.
            SwopIntervalCounter = new TimeCounter(0.0f);
            SwopCDCounter = new TimeCounter(0.0f);
            bIsCanSwop = false;
        }

        protected override void OnStateBegin(object[] parameter)
        {
            GotoSubState(AI_State.AI_Intention_Standby);
        }

        private void CheckAISwop()
        {
            // Each missing copy, missing scene or scene that disallows swops stops the check for
            // this frame without touching the timers.
            Copy curCopy = WorldManager.Instance().GetCurCopy();
            if (curCopy == null)
                return;

            Scene curScene = curCopy.GetCurScene();
            if (curScene == null)
                return;
            if (!curScene.IsSceneAllowSwop())
                return;

            EntityBase entity = GetEntity();

            //不是在玩家状态不会自动触发。
            if (!entity.IsPlayer())
                return;

            // The cooldown timer ticks only while the window is closed. When it fires, it is
            // re-armed for 10 s and the window opens.
            if (SwopCDCounter != null && !bIsCanSwop)
            {
                if (SwopCDCounter.Update())
                {
                    SwopCDCounter.Reset(10.0f);
                    bIsCanSwop = true;
                }
            }

            if (bIsCanSwop == true)
            {
                // While the window is open, the HP and rage test runs at most once per second.
                if (SwopIntervalCounter.Update())
                {
                    SwopIntervalCounter.Reset(1.0f);
                    // Example: max HP 1000 and HP 500 gives 500 ≤ 500, so a swop is requested;
                    // rage 0 also triggers it at full HP.
                    if(entity.GetHp()<=entity.GetMaxHP() * 0.5 || entity.GetRage() <= 0)
                    {
                        // An accepted request closes the window, so the next request waits another
                        // cooldown. A refused request leaves the window open and retries one
                        // second later.
                        if (WorldManager.ms_TeamMgr.RequestSwopHero())
                        {
                            //发送战斗协议成功。进入等待协议回归过程。
                            bIsCanSwop = false;
                            GotoSubState(AI_State.AI_Intention_Idle);
                        }
                    }
                }
            }
        }
        protected override void OnUpdate()
        {
            CheckAISwop();
        }

        protected override void OnStateEnd()
        {
        }

        /// <summary>
        /// Message handlers switch the child at once, whatever child is running.
        /// </summary>
        public void OnIdleEvent()
        {
            GotoSubState(AI_State.AI_Intention_Idle);
        }
        public void OnParryEvent()
        {
            GotoSubState(AI_State.AI_Intention_Parry);
        }
        public void OnSleepEvent()
        {
            GotoSubState(AI_State.AI_Intention_Sleep);
        }
    }
}
