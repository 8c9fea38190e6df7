/*
 * Parent for out-of-combat behaviour, with Rest and Wander as children. On entry it picks the
 * first option that applies: handle a no-way report when any parameter is given, target the last
 * attacker, register a new target, switch assist entities to AssitIdle, or else Wander. Once per
 * second OnUpdate retries target registration and the assist switch while a child keeps running.
 * m_LastGoStraight makes a character's no-way handling alternate between GoStraight and Wander.
 */
using GameData;
using NorvaTor;

namespace JalreRia
{
	internal class AIIntention_StandBy : AIState
    {
        protected AI_System m_AISystem;
        protected TimeCounter _standByUpdateCounter;
        protected TimeCounter _standByPlayerCheckCounter;
        /// <summary>
        /// Set when no-way handling picks GoStraight. The next no-way entry then picks Wander and
        /// clears it. Example: first no way → GoStraight (true), second → Wander (false), third →
        /// GoStraight again.
        /// </summary>
        protected bool m_LastGoStraight = false;

        public AIIntention_StandBy(int stateid, State parent): base(stateid, parent, null)
        {
        }

        public AIIntention_StandBy(int stateid, State parent, AI_System baseAISystem) : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
            m_AISystem = GetEntity().GetComponent<AI_System>();
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_Rest, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_Wander, this));
            base.OnStateInit();
            _standByUpdateCounter = new TimeCounter(1.0f);
            _standByPlayerCheckCounter = new TimeCounter(1.0f);
        }

        private void ProcessNoWayEvent()
        {
            // `is` also accepts subclasses, unlike the exact GetType checks elsewhere. For other
            // entities a no-way entry starts no child.
            if (GetEntity() is CharacterEntity)
            {
                if (m_LastGoStraight)
                {
                    GotoSubState(AI_State.AI_Intention_Wander);
                    m_LastGoStraight = false;
                }
                else
                {
                    Scene curScene = WorldManager.Instance().GetCurCopy().GetCurScene();

                    if (curScene != null)
                    {
                        // Checks run in order: PvM over → Idle, stage cleared → PickUpEquip,
                        // otherwise GoStraight; only the last one sets the flag.
                        if (curScene.IsPvmOver())
                        {
                            GotoBrotherState(AI_State.AI_Intention_Idle);
                            return;
                        }
                        
                        if (curScene.IsCurStageOk())
                        {
                            GotoBrotherState(AI_State.AI_PlayerIntention_PickUpEquip);
                            return;
                        }

                        GotoBrotherState(AI_State.AI_PlayerIntention_GoStraight);
                        m_LastGoStraight = true;
                    }
                }
            }
        }

        protected override void OnStateBegin(object[] parameter)
        {
            // Only the presence of a parameter is tested; its value is not read.
            if (parameter != null)
            {
                ProcessNoWayEvent();
            }
            else if (m_AISystem.m_lastAttacker != null)
            {
                // The last attacker becomes the target, _hasLastAttacker records that, and
                // GetTargetIntention picks the combat intention.
                m_AISystem.ResetTargetLastAttacker();
                m_AISystem.StartTargetLastAttacker();
                m_AISystem.SetTarget(m_AISystem.m_lastAttacker, 0.0f);
                m_AISystem._hasLastAttacker = true;
                // This switch replaces Standby among its siblings, with whatever intention fits
                // the target.
                GotoBrotherState(m_AISystem.GetTargetIntention());
            }
            else if (m_AISystem.RegisterTarget())
            {
                GotoBrotherState(m_AISystem.GetTargetIntention());
            }
            else if(GetEntity()._bIsFrinedAssist || GetEntity().GetAttrBool(AttrID.LOCAL_PLAYER_ASSIST))
            {
                m_AISystem._intention.GotoSubState(AI_State.AI_Intention_AssitIdle);
            }
            else
            {
                GotoSubState(AI_State.AI_Intention_Wander);
            }
        }

        protected override void OnUpdate()
        {
            // Runs once per second; the method itself only returns early when the scene or entity
            // manager is missing.
            if (_standByPlayerCheckCounter.Update())
            {
                _standByPlayerCheckCounter.Reset(1.0f);
                CheckPlayerStandBy();
            }

            if (_standByUpdateCounter.Update())
            {
                _standByUpdateCounter.Reset(1.0f);
                // Target registration is retried once per second while Rest or Wander runs below.
                if (m_AISystem.RegisterTarget())
                {
                    GotoBrotherState(m_AISystem.GetTargetIntention());
                }
                else if (GetEntity()._bIsFrinedAssist || GetEntity().GetAttrBool(AttrID.LOCAL_PLAYER_ASSIST))
                {
                    m_AISystem._intention.GotoSubState(AI_State.AI_Intention_AssitIdle);
                }
            }
        }

        protected void CheckPlayerStandBy()
        {
            Scene curScene = WorldManager.Instance().GetCurCopy().GetCurScene();

            if (curScene == null)
                return;

            var entityMgr = WorldManager.Instance().GetCurEntityMgr();

            if (entityMgr == null)
                return;
        }

        protected override void OnStateEnd()
        {
        }
    }
}
