/*
 * Drives an AI-controlled player entity as a tree of intention states. Init picks the main
 * intention in one of two ways. If the hero template names no script, AI tuning values are loaded
 * from the AI table and the stock main intention is used. Otherwise a script class registered by
 * its type name is built by reflection. The chosen intention is plugged into the message pipe and
 * begun, and PvP spawns also get a swap state. The attack sub-states share one AI_System for
 * targets, flags and locomotion. They move between each other with GotoBrotherState and abandon
 * the whole intention with GotoSubState on _intention. Each step poll counters, timers and
 * locomotion result flags.
 */
using GameData;
using UnityEngine;
using RPGCoding;
using RPGCMS.Table;
using System;
using System.Collections.Generic;
namespace JalreRia
{
	class AIPlayer : AI_System
	{
        /// <summary>
        /// Reads through to the shared data layer on each access; nothing is cached here.
        /// </summary>
        public GameData.PkModuleData pkData
        {
            get { return DataLayer.Instance.pkModuleData; }
        }

        public override void Init(object obj)
        {
            // base.Init runs first. The script registry is then rebuilt, so it is filled before
            // the template's script name is looked up below.
            base.Init(obj);
            //热更后，从数据项要读脚本
            InitialAIScript();
            sEntityConstructionParam param = (sEntityConstructionParam)obj;
            HeroTplData lTpltData = (HeroTplData)param.tpltData;
            // An empty script name or the literal "0" means no custom script. In that case tuning
            // comes from the AI table and the stock main intention is created.
            if (string.IsNullOrEmpty(lTpltData.strAIScript) || lTpltData.strAIScript.Equals("0"))
            {
                GetAIParameter();
                m_intention = new AIIntention_MainState((int)AI_State.E_AI_MAIN_STATE, null, this);
            }
            else
            {
                // The name must equal the class name of a type registered in InitialAIScript. For
                // example, a template naming pangzibing_tuiche gets that class built with the
                // main-state ID, a null parent and this system.
                if (m_dictAIScriptType != null && m_dictAIScriptType.ContainsKey(lTpltData.strAIScript))
                {
                    m_intention = Activator.CreateInstance(m_dictAIScriptType[lTpltData.strAIScript], (int)AI_State.E_AI_MAIN_STATE, null, this) as AIState;
                }
                else
                {
                    // For an unknown script name only an error with the template ID is logged. No
                    // intention is created in this branch.
                    LSLog.LogError("buddy表 AIScript字段配置错误heroid：" + lTpltData.nTemplateID.ToString());
                }
            }
            // 初始化意图状态
            PlugInMsgPipe(m_intention);
            // Init then Begin(null) start the main intention immediately. The swap state below is
            // only initialised, not begun.
            m_intention.Init();
            m_intention.Begin(null);

            // 换人状态 
            if (param.bIsFromPvp)
            {
                // Only entities built from a PvP parameter get the swap main state. It is plugged
                // into the message pipe the same way as the intention.
                m_swopMainState = new AISwopMainState((int)AI_State.AI_SWOP_MAINSTATE, null, this);
                PlugInMsgPipe(m_swopMainState);
                m_swopMainState.Init();
            }
        }

        /// <summary>
        /// A new registry is built on every Init. A script class becomes selectable from the
        /// template only through a RegisterAIScript call here.
        /// </summary>
        private void InitialAIScript()
        {
            m_dictAIScriptType = new Dictionary<string, Type>();
            RegisterAIScript<pangzibing_tuiche>();
        }

        /// <summary>
        /// Keys by the short type name, not the namespace-qualified name. A second registration
        /// under the same name is ignored. The new() constraint allows T to be constructed here.
        /// </summary>
        private void RegisterAIScript<T>() where T : AIState, new()
        {
            T ai = new T();
            Type type = typeof(T);
            if (!m_dictAIScriptType.ContainsKey(type.Name))
            {
                m_dictAIScriptType.Add(type.Name, type);
            }
        }

        /// <summary>
        /// The table row is found by the entity's AI function string. If the data layer or the row
        /// is missing, every tuning field keeps the value it already had. The method is virtual, so
        /// subclasses may load tuning differently.
        /// </summary>
        protected virtual void GetAIParameter()
        {
            strAIKind = m_trunk.GetAttrStr(AttrID.AI_FUNCTION);
            AIParamData AIParamData = DataLayer.Instance.aiParamData;
            if (AIParamData != null)
            {
                Tableload.StrucCTblAI tblAI = AIParamData.GetAIParam(strAIKind);
                if (tblAI != null)
                {
                    // Table values are integers. Times are divided by 1000 into seconds, e.g. 1500
                    // becomes 1.5f. Distances are divided by 100, e.g. 250 becomes 2.5f.
                    // Probabilities are divided by 100 into a 0–1 fraction, which Detour compares
                    // against Random.value.
                    _restStandTime = tblAI.m_nRestStandTime / 1000f;
                    _restStandTimeRange = tblAI.m_nRestStandTimeRange / 1000f;
                    _wanderDistanceRange = tblAI.m_nWanderDistanceRange / 100f;
                    _engageStandTime = tblAI.m_nStandTime / 1000f;
                    _engageStandTimeRange = tblAI.m_nStandTimeRange / 1000f;
                    _engageApproachTimeOut = tblAI.m_nApproachTimeOut / 1000f;
                    _primeTimeOut = tblAI.m_nPrimeTimeOut / 1000f;
                    _targetLastAttackerTime = tblAI.m_nTargetLastAttackerTime / 1000f;
                    _approachDistMin = tblAI.m_nApproachDist / 100f;
                    _approachDistMax = tblAI.m_nApproachDistMax / 100f;
                    _approachOffsetMin = tblAI.m_nApproachOffset / 100f;
                    _approachOffsetMax = tblAI.m_nApproachOffsetMax / 100f;
                    _oppoAttackProb = tblAI.m_nOppoAttackProb / 100f;
                    _oppoAttackCheckStartDelay = tblAI.m_nOppoAttackCheckStartDelay / 1000f;
                    _oppoAttackCheckCycle = tblAI.m_nOppoAttackCheckCycle / 1000f;
                    _needRunDistance = tblAI.m_nNeedRunDistance / 100f;
                    _primeAttackCheckCycle = tblAI.m_nPrimeAttackCheckCycle / 1000f;
                    _beHitCounterProb = tblAI.m_nBeHitCounterProb / 100f;
                    // Attack counts are copied unscaled, as whole numbers.
                    _attackNumMin = tblAI.m_nAttackNumMin;
                    _attackNumMax = tblAI.m_nAttackNumMax;
                    _standProp = tblAI.m_nStandProp / 100f;
                    _provokeProp = tblAI.m_nProvokeProp / 100f;
                    _provokeDis = tblAI.m_nProvokeDis / 100f;
                    _approachMinTime = tblAI.m_nApproachMinTime / 1000f;
                    _approachMaxTime = tblAI.m_nApproachMaxTime / 1000f;
                    _pk_targetground_runaway_prob = tblAI.m_nPkTargetGroundRunawayProb / 100f;
                    // Kept as the raw table integer, without the division by 100 that the other
                    // probabilities get.
                    _useComboProb = tblAI.m_nUseComboProb;
                }
            }

        }
    }

    #region 进攻
    /// <summary>
    /// Parent intention for attacking. It owns the prime, strike, charge and charge-strike
    /// sub-states, and every assault begins in prime.
    /// </summary>
    class AIIntention_Assault : AIState
    {
        private AI_System m_AISystem;
        public AIIntention_Assault(int stateid, State parent)
            : base(stateid, parent, null)
        {
        }

        public AIIntention_Assault(int stateid, State parent, AI_System baseAISystem)
            : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
            // The AI system is cached from the entity before the sub-states are created.
            // base.OnStateInit is called only after all four have been added.
            m_AISystem = GetEntity().GetComponent<AI_System>();
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_Strike, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_Prime, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_Charge, this));
            AddSubState(AIStateFactory.CreateState(AI_State.AI_Intention_ChargeStrike, this));
            base.OnStateInit();
        }

        /// <summary>
        /// An assault starts by priming: the attack is chosen, then struck in range or walked to.
        /// </summary>
        protected override void OnStateBegin(object[] parameter)
        {
            // The begin parameters are forwarded unchanged to the prime sub-state.
            GotoSubState((int)AI_State.AI_Intention_Prime, parameter);
        }

        protected override void OnUpdate()
        {
        }

        protected override void OnStateEnd()
        {
        }
    }
    #endregion

    #region 基本出招
    /// <summary>
    /// Shared strike logic. On begin it queues one skill-strike event for the skill ID in
    /// parameter[0]. It then sets m_bIsSkillEnd when SKILL_END arrives or when a 5-second guard
    /// expires. Derived states poll and clear that flag in their own OnUpdate.
    /// </summary>
    class AIIntention_BaseStrike : AIState
    {
        protected AI_System m_AISystem;
        /// <summary>
        /// Set by OnSkillEnd or by the timeout guard; subclasses read it and clear it after acting
        /// on it.
        /// </summary>
        protected bool m_bIsSkillEnd;
        /// <summary>
        /// Both times are zeroed on each begin. The guard fires once m_fCurrTime is more than 5
        /// seconds past m_fLastTime.
        /// </summary>
        protected float m_fLastTime = 0f;
        protected float m_fCurrTime = 0f;
        public AIIntention_BaseStrike(int stateid, State parent)
            : base(stateid, parent, null)
        {
        }

        public AIIntention_BaseStrike(int stateid, State parent, AI_System baseAISystem)
            : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
            // Handlers are registered once at init. SKILL_SWITCHNEXTACTION presses the attack key
            // again to chain the next action of the skill.
            RegisterMsg((int)DgMsgID.SKILL_SWITCHNEXTACTION, OnSwitchNextAction);
            RegisterMsg((int)DgMsgID.SKILL_END, OnSkillEnd);
            m_AISystem = GetEntity().GetComponent<AI_System>();
        }

        protected override void OnStateBegin(object[] parameter)
        {
            // 出技开始
            m_bIsSkillEnd = false;
            // 防止技能出不来而导致卡住的保护性计时。
            m_fCurrTime = 0f;
            m_fLastTime = 0f;

            // parameter[0] must be a boxed int skill ID. A null or empty array, or another type,
            // throws here.
            int nID = (int)parameter[0];

            // ----------------- 出技开始 -----------------
            m_AISystem._isStriking = true;
            // These flags are raised before the event is queued. ChargeStrike clears _isStriking
            // in its OnStateEnd.
            m_AISystem._isOpportunityStrikeLocked = true;
            m_AISystem.bAttackOnce = true;
            // The GetType comparison is exact, so only an entity whose runtime type is
            // CharacterEntity itself turns toward the target; subclasses do not.
            if (GetEntity().GetType() == typeof(CharacterEntity))
                m_AISystem.FaceTarget(true);
            // Each locomotion request in this file is queued and then followed at once by
            // UpdateEvent.
            m_AISystem._locomotion.AddSkillEvent((int)OperationID.OID_SKILLSTRIKE, nID);
            m_AISystem._locomotion.UpdateEvent();
        }

        protected override void OnUpdate()
        {
            // 防技能不释放保护
            m_fCurrTime += Time.deltaTime;
            // At 60 frames per second this trips after about 300 frames. m_fLastTime then catches
            // up, so if the state lingers the flag is set again every further 5 seconds.
            if (m_fCurrTime - m_fLastTime > 5f)
            {
                m_fLastTime = m_fCurrTime;
                m_bIsSkillEnd = true;
            }
        }

        protected override void OnStateEnd()
        {
        }

        /// <summary>
        /// Runs each time the skill reports it can switch to its next action, feeding one more
        /// attack key press.
        /// </summary>
        public void OnSwitchNextAction()
        {
            AttackKeyPressed();
            SetDoEventReturnFlag(false);
        }
        public void AttackKeyPressed()
        {
            GetEntity().OnKeyDown(InputKeyDefine.Attack);
        }
        /// <summary>
        /// Marks the skill as finished so the derived state's next OnUpdate can leave.
        /// </summary>
        public void OnSkillEnd()
        {
            m_bIsSkillEnd = true;
            SetDoEventReturnFlag(false);
        }

    }
    #endregion

    #region 冲锋
    /// <summary>
    /// Runs toward the best spot for the prepared skill's range. Every 30 updates it checks range
    /// and walk results. It falls back to a detour once the 2-second timer expires.
    /// </summary>
    class AIIntention_Charge : AIState
    {
        private AI_System m_AISystem;
        /// <summary>
        /// _chargeUpdateCounter counts Update calls rather than seconds. chargeCounter is
        /// time-based.
        /// </summary>
        protected const int _chargeUpdateCount = 30;
        protected Counter _chargeUpdateCounter;
        protected TimeCounter chargeCounter;
        protected Vector3 SkillBestRange;

        public AIIntention_Charge(int stateid, State parent)
            : base(stateid, parent, null)
        {
        }

        public AIIntention_Charge(int stateid, State parent, AI_System baseAISystem)
            : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
            m_AISystem = GetEntity().GetComponent<AI_System>();
            chargeCounter = new TimeCounter(0);
        }

        protected override void OnStateBegin(object[] parameter)
        {
            // The 2-second limit restarts on each begin. When it expires in OnUpdate the state
            // moves to Detour.
            chargeCounter.Reset(2f);

            _chargeUpdateCounter = new Counter(_chargeUpdateCount);
            // With no living target a new one is registered. If none is found the method returns
            // with nothing queued, and only the counters in OnUpdate move the state on.
            if (m_AISystem.GetTarget() == null || m_AISystem.GetTarget().IsAlive() == false)
            {
                if (!m_AISystem.RegisterTarget())
                    return;
            }
            // When PrepareAttack fails the state falls back to pursuit approach. On success,
            // m_OppoSkillID supplies the skill range used to pick the run destination.
            if (m_AISystem.PrepareAttack(BehaviorActionType.SKILL))
            {
                m_AISystem.GetSkillAttackBestRange(m_AISystem.m_OppoSkillID, out SkillBestRange);
                m_AISystem._locomotion.AddWalkEvent((int)OperationID.OID_RUN, m_AISystem.GetBestAttackPosition(SkillBestRange, true), Pace.Run, 0, true);
                m_AISystem._locomotion.UpdateEvent();
            }
            else
            {
                GotoBrotherState((int)AI_State.AI_Intention_PursuitApproach);
            }
        }

        protected override void OnUpdate()
        {
            // No return follows the timeout transition, so the 30-update check below still runs in
            // the same call.
            if (chargeCounter != null)
            {
                if (chargeCounter.Update())
                {
                    chargeCounter.Reset(2f);
                    GotoBrotherState((int)AI_State.AI_Intention_Detour);
                }
            }
            if (_chargeUpdateCounter.Update())
            {
                _chargeUpdateCounter.Reset(_chargeUpdateCount);

                // Checks run in this order. A target in range gets a charge strike with
                // m_OppoSkillID. A walk that is reached, unreachable or broken goes to pursuit. No
                // path sends the whole intention to Butt with true. An ongoing walk only
                // re-registers a lost target.
                if (m_AISystem.IsTargetInOppoRange())
                {
                    GotoBrotherState((int)AI_State.AI_Intention_ChargeStrike, new object[] { m_AISystem.m_OppoSkillID });
                }
                else
                {
                    if (m_AISystem._locomotion._isDestinationReached
                            || m_AISystem._locomotion._isDestinationUnreachable
                            || m_AISystem._locomotion._isDestinationBreak
                        )
                    {
                        GotoBrotherState((int)AI_State.AI_Intention_PursuitApproach);
                    }
                    else if (m_AISystem._locomotion._isDestinationNoWay)
                    {
                        m_AISystem._intention.GotoSubState((int)AI_State.AI_Intention_Butt, new object[] { true });
                    }
                    else
                    {
                        if (m_AISystem.GetTarget() == null || m_AISystem.GetTarget().IsAlive() == false)
                        {
                            if (!m_AISystem.RegisterTarget())
                                return;
                        }
                    }
                }
            }
        }

        protected override void OnStateEnd()
        {
        }


    }
    #endregion

    #region 冲锋出招
    /// <summary>
    /// Reuses the base skill issue and timeout. When the skill ends it pursues again if a target is
    /// still held; otherwise it switches the whole intention to Butt.
    /// </summary>
    class AIIntention_ChargeStrike : AIIntention_BaseStrike
    {
        public AIIntention_ChargeStrike(int stateid, State parent)
            : base(stateid, parent)
        {
        }

        public AIIntention_ChargeStrike(int stateid, State parent, AI_System baseAISystem)
            : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
            base.OnStateInit();
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            if (m_bIsSkillEnd)
            {
                if (m_AISystem.GetTarget() != null)
                {
                    GotoBrotherState((int)AI_State.AI_Intention_PursuitApproach);
                }
                else
                {
                    m_AISystem._intention.GotoSubState((int)AI_State.AI_Intention_Butt);
                }

                // Cleared after the transition so each skill end is handled once.
                m_bIsSkillEnd = false;
            }
        }

        protected override void OnStateEnd()
        {
            // Clears the striking flag that the base OnStateBegin raised.
            m_AISystem._isStriking = false;
        }
    }
    #endregion

    #region 迂回
    /// <summary>
    /// Walks to a point on the far side of the target while periodically rolling an opportunity
    /// strike. The walk's outcome picks the next state. Repeated unreachable results force a strike
    /// from where the entity stands.
    /// </summary>
    class AIIntention_Detour : AIState
    {
        private AI_System m_AISystem;
        protected TimeCounter _oppoTriggerCounter;
        private TimeCounter ApproachTimeCounter;
        /// <summary>
        /// Counts consecutive unreachable results. OnStateBegin does not reset it, so it
        /// accumulates across detours that restart this same state.
        /// </summary>
        private byte unreachableCount = 0;
        public AIIntention_Detour(int stateid, State parent)
            : base(stateid, parent, null)
        {
        }

        public AIIntention_Detour(int stateid, State parent, AI_System baseAISystem)
            : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
            m_AISystem = GetEntity().GetComponent<AI_System>();
            ApproachTimeCounter = new TimeCounter(0);
            _oppoTriggerCounter = new TimeCounter(0);
        }

        protected override void OnStateBegin(object[] parameter)
        {
            // Each detour gets 5 seconds. On expiry the state restarts itself and picks a fresh
            // offset from the target's new position.
            ApproachTimeCounter.Reset(5f);
            // The opportunity timer is reset to the start delay only when PrepareAttack succeeds.
            if (m_AISystem.PrepareAttack(BehaviorActionType.SKILL))
            {
                _oppoTriggerCounter.Reset(m_AISystem._oppoAttackCheckStartDelay);
            }
            if (m_AISystem.GetTarget() == null || m_AISystem.GetTarget().IsAlive() == false)
            {
                if (!m_AISystem.RegisterTarget())
                    return;
            }
            // Enables opportunity strikes for this detour. A strike launched from here disables
            // them again.
            m_AISystem.bCheckStrikeEnable = true;
            m_AISystem._locomotion.AddWalkEvent((int)OperationID.OID_MOVE_TO_POS, GetDetourOffset(), Pace.Undefined, 0, true);
            m_AISystem._locomotion.UpdateEvent();
        }

        protected override void OnUpdate()
        {
            if (ApproachTimeCounter != null)
            {
                if (ApproachTimeCounter.Update())
                {
                    unreachableCount = 0;
                    ApproachTimeCounter.Reset(5f);
                    GotoBrotherState((int)AI_State.AI_Intention_Detour);
                }
            }
            if (_oppoTriggerCounter != null)
            {
                if (_oppoTriggerCounter.Update())
                {
                    _oppoTriggerCounter.Reset(m_AISystem._oppoAttackCheckCycle);
                    // Each cycle rolls Random.value against _oppoAttackProb. For example, a table
                    // value of 30 gives 0.3, so about three cycles in ten go on to the range
                    // check. A strike in range returns early, skipping the walk checks below.
                    if (m_AISystem.bCheckStrikeEnable && UnityEngine.Random.value < m_AISystem._oppoAttackProb)
                    {
                        if (m_AISystem.IsTargetInOppoRange())
                        {
                            unreachableCount = 0;
                            m_AISystem.FaceTarget(true);
                            m_AISystem._intention.GotoSubState((int)AI_State.AI_Intention_Strike, new object[] { m_AISystem.m_OppoSkillID });
                            m_AISystem.bCheckStrikeEnable = false;
                            return;
                        }
                    }
                }
            }
            // Walk results are checked in this order: reached, no way, unreachable, broken. Only
            // the first true flag acts.
            if (m_AISystem._locomotion._isDestinationReached)
            {
                unreachableCount = 0;
                GotoBrotherState((int)AI_State.AI_Intention_Normal);
            }
            else if (m_AISystem._locomotion._isDestinationNoWay)
            {
                m_AISystem._intention.GotoSubState((int)AI_State.AI_Intention_Butt, new object[] { true });
            }
            else if (m_AISystem._locomotion._isDestinationUnreachable)
            {
                unreachableCount++;
                // The first three unreachable results re-route. For example, the count goes 1, 2,
                // 3 with a retry each time, and the fourth result strikes and resets the count to
                // 0.
                if (unreachableCount > 3)
                {
                    m_AISystem.FaceTarget(true);
                    m_AISystem._intention.GotoSubState((int)AI_State.AI_Intention_Strike, new object[] { m_AISystem.m_OppoSkillID });
                    m_AISystem.bCheckStrikeEnable = false;
                    unreachableCount = 0;
                }
                else
                {
                    // Below the limit, it either detours again or re-primes the attack, with even
                    // odds.
                    if (UnityEngine.Random.value < 0.5)
                        GotoBrotherState((int)AI_State.AI_Intention_Detour);
                    else
                        GotoBrotherState((int)AI_State.AI_Intention_Prime);
                }
            }
            else if (m_AISystem._locomotion._isDestinationBreak)
            {
                unreachableCount = 0;
                float fProb = UnityEngine.Random.value;
                // Goes to Normal with probability _beHitCounterProb, otherwise detours again.
                if (fProb < m_AISystem._beHitCounterProb)
                    GotoBrotherState((int)AI_State.AI_Intention_Normal);
                else
                    GotoBrotherState((int)AI_State.AI_Intention_Detour);
            }
        }

        protected override void OnStateEnd()
        {
        }

        /// <summary>
        /// With no target it returns Vector3.zero, the world origin. Otherwise each axis offset
        /// points away from the entity's side. For example, with the entity at x=5, the target at
        /// x=2 and _approachDistMin of 1, the destination x is 1. The z axis works the same way
        /// with _approachOffsetMin.
        /// </summary>
        protected Vector3 GetDetourOffset()
        {
            AnimatedEntity target = m_AISystem.GetTarget();
            if (target == null)
                return Vector3.zero;
            Vector3 sourcePosition = GetEntity().GetPos();
            Vector3 position = target.GetPos();
            bool useminusOffsetX = sourcePosition.x - position.x > 0;
            bool useminusOffsetZ = sourcePosition.z - position.z > 0;

            float x = m_AISystem._approachDistMin;
            float z = m_AISystem._approachOffsetMin;
            if (useminusOffsetX)
                x = -x;
            if (useminusOffsetZ)
                z = -z;

            // The height comes from the entity. The point is then fitted into the walkable bounds.
            position.y = sourcePosition.y;
            return WorldManager.Instance().pickManager.FormatWalkBoundVec(new Vector3(x, 0, z) + position);
        }
    }
    #endregion

    #region 跟随状态
    /// <summary>
    /// Keeps a friend-assist entity near the current hero by running to a random point within 2
    /// units of it. Once a second it goes Idle if the hero is farther than _needFollowDistance. It
    /// also goes Idle on an unreachable or broken walk. Every 60 updates it moves to Wait if a
    /// target can be registered.
    /// </summary>
    class AIIntention_Follow : AIState
    {
        private AI_System m_AISystem;

        private Counter _standByUpdateCounter;
        private TimeCounter _followUpdateCounter;

        public AIIntention_Follow(int stateid, State parent)
            : base(stateid, parent, null)
        {
        }

        public AIIntention_Follow(int stateid, State parent, AI_System baseAISystem)
            : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
            m_AISystem = GetEntity().GetComponent<AI_System>();
            _followUpdateCounter = new TimeCounter(0f);
            _standByUpdateCounter = new Counter(0);
        }

        protected override void OnStateBegin(object[] parameter)
        {
            // Counted in Update calls, so the target check runs every 60 updates whatever the
            // frame rate; the distance check uses the 1-second timer.
            _standByUpdateCounter.Reset(60);

            _followUpdateCounter.Reset(1f);
            m_AISystem._locomotion.AddWalkEvent((int)OperationID.OID_RUN, GetFollowOffset(), Pace.Undefined, 0, false);
            m_AISystem._locomotion.UpdateEvent();
        }

        protected override void OnUpdate()
        {
            if (_standByUpdateCounter != null)
            {
                if (_standByUpdateCounter.Update())
                {
                    _standByUpdateCounter.Reset(60);
                    if (m_AISystem.RegisterTarget())
                    {
                        GotoBrotherState((int)AI_State.AI_Intention_Wait);
                    }
                }
            }
            if (_followUpdateCounter != null)
            {
                if (_followUpdateCounter.Update())
                {
                    _followUpdateCounter.Reset(1f);

                    if (CheckFollowDistance())
                    {
                        GotoBrotherState((int)AI_State.AI_Intention_Idle);
                    }
                }
            }
            if (m_AISystem._locomotion._isDestinationUnreachable || m_AISystem._locomotion._isDestinationBreak)
            {
                GotoBrotherState((int)AI_State.AI_Intention_Idle);
            }
        }

        protected override void OnStateEnd()
        {
        }

        /// <summary>
        /// Only a friend-assist entity with a current hero gets a real destination. Every other
        /// case returns Vector3.zero, the world origin.
        /// </summary>
        protected Vector3 GetFollowOffset()
        {
            // 友军
            if (GetEntity()._bIsFrinedAssist)
            {
                EntityBase player = WorldManager.Instance().GetCurHero();
                if (player != null)
                {
                    Vector3 heroPos = player.GetPos();
                    return GetFollowDestPos(ref heroPos);
                }
            }
            return Vector3.zero;
        }

        protected Vector3 GetFollowDestPos(ref Vector3 vecPos)
        {
            // insideUnitCircle has length 0 to 1, so after scaling by 1.5–2 the offset can be
            // anywhere from 0 to 2 units on the XZ plane. The height stays at the hero's.
            Vector2 circle = UnityEngine.Random.insideUnitCircle * UnityEngine.Random.Range(1.5f, 2f);
            Vector3 result = vecPos + new Vector3(circle.x, 0, circle.y);
            return result;
        }

        protected bool CheckFollowDistance()
        {
            EntityBase player = WorldManager.Instance().GetCurHero();
            return Math.Abs(Vector3.Distance(player.GetPos(), GetEntity().GetPos())) > m_AISystem._needFollowDistance;

        }

    }
    #endregion

    #region 任务地宫的npc行为
    /// <summary>
    /// Applies only to the team captain's own controlled entity. After begin it waits MaxWaitTime
    /// seconds of frame time, then queues one run through GotoNext. Any other entity stays idle in
    /// this state.
    /// </summary>
    class AIIntention_GotoNext : AIState
    {
        protected AI_System m_AISystem;
        private const float MaxWaitTime = 4;
        private float fLastTime = 0;
        private bool bCheckWait = false;

        public AIIntention_GotoNext(int stateid, State parent)
            : base(stateid, parent, null)
        {
        }

        public AIIntention_GotoNext(int stateid, State parent, AI_System baseAISystem)
            : base(stateid, parent, baseAISystem)
        {
        }

        protected override void OnStateInit()
        {
            m_AISystem = GetEntity().GetComponent<AI_System>();
        }

        protected override void OnStateBegin(object[] parameter)
        {

            if (WorldManager.ms_TeamMgr.IsCaptain && GetEntity().IsCurPlayerUse)
            {
                bCheckWait = true;
                fLastTime = 0;
            }
        }

        private void GotoNext()
        {
            // The run is only queued when door data is loaded.
            DoorData doorData = DataLayer.Instance.doorData;
            if (doorData != null)
            {
                int nCurCopyID = WorldManager.Instance().GetCurCopy().GetCurSceneID();
                Vector3 vPos = Vector3.zero;
                // The destination starts at the origin. PointBeBlocked takes it by ref, and only
                // when that reports blocked is the point fitted into the walkable bounds.
                if (WorldManager.Instance().pickManager.PointBeBlocked(ref vPos))
                    vPos = WorldManager.Instance().pickManager.FormatWalkBoundVec(vPos);
                m_AISystem._locomotion.AddWalkEvent((int)OperationID.OID_RUN, vPos, Pace.Run, 0, false);
                m_AISystem._locomotion.UpdateEvent();
            }
        }

        protected override void OnUpdate()
        {
            if (bCheckWait)
            {
                fLastTime += Time.deltaTime;
                // After firing, bCheckWait is cleared, so the run is issued once per begin.
                if (fLastTime >= MaxWaitTime)
                {
                    fLastTime = 0;
                    bCheckWait = false;
                    GotoNext();
                }
            }
        }

        protected override void OnStateEnd()
        {
        }
    }
    #endregion
}
