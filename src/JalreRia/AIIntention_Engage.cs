/*
 * Parent intention for combat. At init it creates its child intentions, and on entry it picks
 * which child to start. Entry first makes sure a live target exists, then runs the player branch
 * and the monster branch. Each branch tests the entity's exact runtime type, so only one of them
 * acts. Both branches choose by whether the target is on the ground and by the skill hit count
 * against its maximum. OnUpdate and OnStateEnd are empty, so control passes to the chosen child.
 */
using System;
using NorvaTor;
using NorvaTor.Events.Messages;
using UnityEngine;

namespace JalreRia
{
	internal class AIIntention_Engage : AIState
    {
        private AI_System m_AISystem;

        public AIIntention_Engage(int stateid, State parent): base(stateid, parent, null)
        {
        }

        public AIIntention_Engage(int stateid, State parent, AI_System baseAISystem) : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
            m_AISystem = GetEntity().GetComponent<AI_System>();
            // Each id added here is a valid target for GotoSubState below and for GotoBrotherState
            // between these children, for example Approach switching to Assault or Escape.
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_Stand, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_Approach, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_Escape, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_Detour, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_Assault, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_Charge, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_ChargeStrike, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_Random, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_Provoke, this));
            base.OnStateInit();
        }

        protected override void OnStateBegin(object[] parameter)
        {
            if (m_AISystem.GetTarget() == null || m_AISystem.GetTarget().IsAlive() == false)
            {
                // The early return keeps both branches from running when no target is available.
                if (m_AISystem.RegisterTarget() == false)   //如果找不到则转待机状态
                {
                    GotoBrotherState(AI_State.AI_Intention_Standby);
                    return;
                }
            }

            //玩家走这里
            CheckPlayerEngage();

            //怪物走这里
            CheckMonsterEngage();
        }

        private void CheckPlayerEngage()
        {
            // The check is an exact type match, so a subclass of CharacterEntity falls under the
            // monster branch instead.
            if (GetEntity().GetType() == typeof(CharacterEntity))
            {
                if (m_AISystem.GetTarget() != null && m_AISystem.GetTarget().IsOnGround())
                {
                    var rprex = UnityEngine.Random.value;
                    bool bHitRet = false;
                    // In PvP, a grounded target leads to Charge with probability
                    // _pk_targetground_runaway_prob.
                    if (WorldManager.Instance().IsInPVP())
                    {
                        if (rprex <= m_AISystem._pk_targetground_runaway_prob)
                        {
                            //转进入敌人倒下逃跑状态
                            bHitRet = true;
                            GotoSubState(AI_State.AI_Intention_Charge);
                        }
                    }
                    else
                    {
                        // Outside PvP, a PvM boss target always leads to Charge; any other
                        // grounded target does so with about a 1/3 chance (rprex ≤ 0.33).
                        if (m_AISystem.GetTarget().IsPvmBoss() || rprex <= 0.33)
                        {
                            //转进入敌人倒下逃跑状态
                            bHitRet = true;
                            GotoSubState(AI_State.AI_Intention_Charge);
                        }
                    }

                    // When no Charge was chosen, the closest target by position is registered
                    // again before Assault.
                    if (bHitRet == false)
                    {
                        //转进入敌人倒下立马释放技能状态
                        m_AISystem.RegisterTarget(TargetingMethodType.PositionClosest);
                        GotoSubState(AI_State.AI_Intention_Assault);

                    }
                }
                else
                {
                    // Assault is chosen while the skill hit count is below its maximum. Once the
                    // maximum is reached, RandomSkillMaxHitCounts is called and Approach starts
                    // with {true}, which makes Approach register a target again when it arrives.
                    if (m_AISystem.GetSkillHitCounts() < m_AISystem.m_nMaxSkillHitCount)
                    {
                        GotoSubState(AI_State.AI_Intention_Assault);
                    }
                    else
                    {
                        m_AISystem.RandomSkillMaxHitCounts();
                        GotoSubState(AI_State.AI_Intention_Approach, new object[] {true});
                    }
                }
            }
        }

        private void CheckMonsterEngage()
        {
            if (GetEntity().GetType() != typeof(CharacterEntity))
            {
                // This branch checks whether the entity itself is a PvM boss, unlike the player
                // branch, which checks the target.
                if (m_AISystem.GetTarget() != null && m_AISystem.GetTarget().IsOnGround())
                {
                    //转进入敌人倒下立马释放技能状态
                    if (GetEntity().IsPvmBoss())
                    {
                        GotoSubState(AI_State.AI_Intention_Charge);
                    }
                    else
                    {
                        // The child is chosen by GetEngageRandomEvent, not fixed.
                        GotoSubState(m_AISystem.GetEngageRandomEvent());
                    }
                }
                else
                {
                    if (m_AISystem.GetSkillHitCounts() < m_AISystem.m_nMaxSkillHitCount)
                    {
                        //转进入攻击状态
                        GotoSubState(AI_State.AI_Intention_Assault);
                    }
                    else
                    {
                        // Unlike the player branch, reaching the maximum leads to a child from
                        // GetEngageRandomEvent instead of Approach.
                        m_AISystem.RandomSkillMaxHitCounts();
                        GotoSubState(m_AISystem.GetEngageRandomEvent());
                    }
                }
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
