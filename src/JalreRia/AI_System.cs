/*
 * Per-entity AI component, plus small movement/action value structs and a debug helper that prints
 * the chain of active states. Init reads the owner's components, fills the targeting-method table,
 * builds the locomotion state machine and binds message handlers, so it must run before Update.
 * Each frame, Update first ticks the lock and control timers, then stops unless the scene, the
 * enable flag and the entity's condition allow AI. It then runs the locomotion, intention, summon
 * and swap state machines in that order. The current target is picked by the scoring method
 * selected in _targetingMethodMap, held by a forced-lock timer, or taken from the last attacker.
 * The skill ids that the states read (prime, opportunity, normal) are filled by the Prepare*
 * methods, which use the BehaviorDirector with fallbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// 动作事件
    /// </summary>
    public struct AI_Move
    {
        public Pace pace;
        public int Dir;
        public bool bFaceHero;
        public Vector3 position;

        /// <summary>
        /// Every field of the local struct is assigned because C# requires it before the value can
        /// be returned. The result is a zero direction, Pace.Undefined and the origin.
        /// </summary>
        public static AI_Move Clear
        {
            get
            {
                AI_Move t;
                t.Dir = 0;
                t.bFaceHero = false;
                t.pace = Pace.Undefined;
                t.position = Vector3.zero;
                return t;
            }
        }
    }

    /// <summary>
    /// 动作事件
    /// </summary>
    public struct AIActionEvent
    {
        public int EventType;
        public int SkillsID;
        public float Percent;
        public float Times;
        public AI_Move MoveInfo;

        /// <summary>
        /// EventType is set to -1, while every other field is zero or cleared.
        /// </summary>
        public static AIActionEvent Clear
        {
            get
            {
                AIActionEvent t;
                t.EventType = -1;
                t.SkillsID = 0;
                t.Percent = 0.0f;
                t.Times = 0.0f;
                t.MoveInfo = AI_Move.Clear;
                return t;
            }
        }
    }

    public class AI_Test
    {
        /// <summary>
        /// Walks down the active sub-state chain and appends each child's name followed by a space.
        /// It stops at AI_Intention_Invaild or at an id missing from the table. Example: Engage
        /// then Strike gives "Engage Strike ".
        /// </summary>
        public static string GetTestInState(AIState state)
        {
            string str = "";
            while (state.GetCurrentChildStateID() != AI_State.AI_Intention_Invaild)
            {
                if (m_dictAIIntenTest.ContainsKey((int)state.GetCurrentChildStateID()) == false)
                    break;
                str = str + m_dictAIIntenTest[(int)state.GetCurrentChildStateID()] + " ";
                state = state.GetSubState() as AIState;
            }
            return str;
        }

        /// <summary>
        /// Same walk over the locomotion table, with "+" as separator, e.g. "MOVE+".
        /// </summary>
        public static string GetTestLomoState(AIState state)
        {
            string str = "";
            while (state.GetCurrentChildStateID() != AI_State.AI_Intention_Invaild)
            {
                if (m_dictAILomoTest.ContainsKey((int)state.GetCurrentChildStateID()) == false)
                    break;
                str = str + m_dictAILomoTest[(int)state.GetCurrentChildStateID()] + "+";
                state = state.GetSubState() as AIState;
            }
            return str;
        }

        public static Dictionary<int, string> m_dictAIIntenTest = new Dictionary<int, string>()
        {
            { (int)AI_State.AI_Intention_Idle, "Idle" },
            { (int)AI_State.AI_Intention_Standby, "Standby" },
            { (int)AI_State.AI_Intention_Rest, "Rest" },
            { (int)AI_State.AI_Intention_Wander, "Wander"},
            { (int)AI_State.AI_Intention_Engage, "Engage" },
            { (int)AI_State.AI_Intention_Stand, "Stand" },
            { (int)AI_State.AI_Intention_Approach, "Approach" },
            { (int)AI_State.AI_Intention_Detour, "Detour" },
            { (int)AI_State.AI_Intention_Strike, "Strike" },
            { (int)AI_State.AI_Intention_OpportunityStrike, "OpportunityStrike" },
            { (int)AI_State.AI_Intention_Assault, "Assault" },
            { (int)AI_State.AI_Intention_Prime, "Prime" },
            { (int)AI_State.AI_Intention_Charge, "Charge" },
            { (int)AI_State.AI_Intention_ChargeStrike, "ChargeStrike" },
            { (int)AI_State.AI_Intention_GotoNext, "GotoNext"},
            { (int)AI_State.AI_Intention_Random, "Random"},
            { (int)AI_State.AI_Intention_PickUpEquip, "PickUpEquip"},
            { (int)AI_State.AI_Intention_PrimeBroken, "PrimeBroken"},
            { (int)AI_State.AI_Intention_Escape,"Escape" },
        };

        public static Dictionary<int, string> m_dictAILomoTest = new Dictionary<int, string>()
        {
            { (int)AI_State.AI_Locomotion_IDLE, "IDLE" },
            { (int)AI_State.AI_Locomotion_MOVE, "MOVE" },
            { (int)AI_State.AI_Locomotion_ATTACK, "ATTACK" }
        };
    }

    /// <summary>
    /// AI系统
    /// </summary>
    public class AI_System : GameComponent
    {
        protected delegate bool TargetingMethod();//传回值代表是否找到且可用
        /// <summary>
        /// 每次切到远程控制的cd时间
        /// </summary>
        protected readonly float SWITCH_CD = 1.0f;
        protected readonly float MAX_LOCKTIME = 10.0f;//设置目标强制锁定时的时间上限
        public AttrComp m_attr;
        public BehaviorDirector m_director;
        /// <summary>
        /// Starts false, so Update does nothing until SetEnableAI(true).
        /// </summary>
        private bool m_bEnable = false;
        /// <summary>
        /// Seconds left; Update counts it down while the entity is idle, walking or running.
        /// </summary>
        public float m_iAttackDelay = 0.0f;
        /// <summary>
        /// A non-hero entity waits this long, counted from its first update past the gates, before
        /// acting.
        /// </summary>
        private float m_fBornIdleTime = 0.1f;
        private float m_fBornTime = 0.0f;
        private Vector3 m_vecBornPos = Vector3.zero;

        private Action m_action;
        protected EntityBase m_trunk;
        //移动状态

        protected AILocomotionMainState m_locomotion = null;
        //意识状态
        protected AIState m_intention = null;
        /// <summary>
        /// 召唤
        /// </summary>
        protected AIEntitySummon m_summon = null;
        /// <summary>
        /// 换队
        /// </summary>
        protected AISwopMainState m_swopMainState = null;
        /// <summary>
        /// Read-only views. Init creates only m_locomotion; the intention, summon and swap states
        /// start null, and Update skips any that are null.
        /// </summary>
        public EntityBase _trunk
        {
            get
            {
                return m_trunk;
            }
        }
        public AILocomotionMainState _locomotion
        {
            get
            {
                return m_locomotion;
            }
        }
        public AIState _intention
        {
            get
            {
                return m_intention;
            }
        }

        public AIEntitySummon _m_summon
        {
            get
            {
                return m_summon;
            }
        }
        public AISwopMainState _swopMainState
        {
            get
            {
                return m_swopMainState;
            }
        }






        public override void Init(object obj)
        {
            // Must come first: every later step reads a component from m_trunk.
            m_trunk = (EntityBase)m_Parent;
            m_action = m_trunk.GetComponent<Action>();
            this.m_vecBornPos = m_action.GetPos();
            m_attr = m_trunk.GetComponent<AttributeComp>();
            m_director = m_trunk.GetComponent<BehaviorDirector>();
            // The map has to exist before InitialTargetingMethod fills it; PositionClosest is the
            // default key.
            _targetingMethodMap = new Dictionary<int, TargetingMethod>();
            InitialTargetingMethod();
            _targetingMethod = TargetingMethodType.PositionClosest;

            ClearTargetCounter = new TimeCounter(_targetLastAttackerTime);
            // The locomotion root receives this system, so its states find this AI_System and
            // entity through AIState's parent walk. It is plugged into the message pipe before its
            // own Init.
            m_locomotion = new AILocomotionMainState(0, null, this);
            PlugInMsgPipe(m_locomotion);
            m_locomotion.Init();

            // The hit count starts equal to the randomly drawn maximum. With the defaults 1 and 1,
            // both are 1.
            RandomSkillMaxHitCounts();
            SetMaxSkillHitCounts();

            // Five message ids are bound to their handlers; OnLockTarget receives the entity and
            // the lock seconds as typed arguments.
            RegisterMsg(268435457, new MsgCallback(OnUpdateTarget));
            RegisterMsg<object[]>(268435461, OnAttackSuc);
            RegisterMsg<object[]>(268435462, new MsgCallback<object[]>(OnBeAttack));
            RegisterMsg<object[]>(268435464, OnSomeoneDie);
            RegisterMsg<EntityBase, float>(268435460, OnLockTarget);
        }

        public bool IsTargetInOppoRange()
        {
            return CanSkillShot(m_OppoSkillID);
        }

        public bool IsTargetInPrimeRange()
        {
            return CanSkillShot(m_PrimeSkillID);
        }

        public bool IsTargetInNormalRange()
        {
            return CanSkillShot(m_NormalAttackID);
        }

        /// <summary>
        /// Uses the level-1 template of the skill. It is false if the template is missing or the
        /// target lies outside its range box.
        /// </summary>
        public bool CanSkillShot(int kSkillID)
        {
            GameData.SkillTemplateData xpl = GameData.DataLayer.Instance.skillTplata;
            GameData.XplSkillTemplateNew.StructSkillTemplateNew kXPL = null;

            if (xpl.GetSkillData(kSkillID, 1, ref kXPL))
            {
                if (CanShotTarget(kXPL.m_nRangeMinX, kXPL.m_nRangeMaxX, kXPL.m_nRangeMinY,
                    kXPL.m_nRangeMaxY))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Compares absolute x and z offsets, with z checked against the Y limits; all limits are
        /// inclusive. Example: self (0,0,0), target (3,0,1), X [1,4], Y [0,2] gives true. No target
        /// gives false.
        /// </summary>
        public bool CanShotTarget(float fRangeMinX, float fRangeMaxX,
            float fRangeMinY, float fRangeMaxY)
        {
            AnimatedEntity Target = GetTarget();

            if (null != Target)
            {
                Vector3 vecMeSource = m_trunk.GetPos();
                Vector3 vecTargetSource = Target.GetPos();

                float XOffset = Math.Abs(vecMeSource.x - vecTargetSource.x);
                float ZOffset = Math.Abs(vecMeSource.z - vecTargetSource.z);

                if (XOffset >= fRangeMinX &&
                    XOffset <= fRangeMaxX &&
                    ZOffset >= fRangeMinY &&
                    ZOffset <= fRangeMaxY)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The result is the grid cell's stored position with destPos's height, accepted only
        /// inside the horizontal bounds and when unblocked. For a missing cell, nFinalPos is
        /// targetPos and the result is false.
        /// </summary>
        public bool GetPointCanGo(int nIndexX, int nIndexY,
            float fdeltaX, float fdeltaY,
            ref Vector3 targetPos, ref Vector3 destPos, out Vector3 nFinalPos)
        {
            GroundPickManager gKPC = WorldManager.Instance().pickManager;
            GroundPickInfo kInfo = WorldManager.Instance().pickManager.GetPointInfo(nIndexX, nIndexY);

            if (null == kInfo)
            {
                nFinalPos = targetPos;
                return false;
            }

            Vector3 vecTestPos = targetPos;
            vecTestPos = kInfo.vecPos;
            vecTestPos.y = destPos.y;
            nFinalPos = (new Vector3(0, 0, 0)) + vecTestPos;

            if (gKPC.PointInBoundH(nFinalPos.x, nFinalPos.z) &&
                false == gKPC.PointBeBlocked(ref nFinalPos))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries up to four grid cells around the target and returns the first that GetPointCanGo
        /// accepts. The four are two along x (the side chosen by which side of the target this
        /// entity stands on, then the mirror) and two along z likewise, each count+1 cells out.
        /// Example: target cell (10,5), X count 2, Y count 1, entity at greater x and z: (7,5),
        /// (13,5), (10,3), (10,7).
        /// </summary>
        public Vector3 GetBrokenAttackPosition(Vector3 fBestRange)
        {
            if (null == m_curTarget)
                return Vector3.zero;

            GroundPickManager gKPC = WorldManager.Instance().pickManager;

            // The counts come from the target's own attributes and are truncated to whole cells.
            int nDistanceCountX = (int)m_curTarget.GetAttrDouble(GameData.AttrID.AI_TARGET_RANGE_X);
            int nDistanceCountY = (int)m_curTarget.GetAttrDouble(GameData.AttrID.AI_TARGET_RANGE_Z);

            Vector3 vecMePos = m_trunk.GetPos();
            Vector3 vecTargetPos = m_curTarget.GetPos();
            Vector3 nFinalPos = Vector3.zero;

            bool bRight = (vecMePos.x - vecTargetPos.x) > 0;
            bool bUp = (vecMePos.z - vecTargetPos.z) > 0;

            int nIndexX = 0; int nIndexY = 0;
            gKPC.PointToIndex(vecTargetPos, out nIndexX, out nIndexY);

            int nTargetIndexX = nIndexX;
            int nTargetIndexY = nIndexY;

            int nIndexX2 = 0; int nIndexY2 = 0;
            int nIndexX3 = 0; int nIndexY3 = 0;

            float fDeltaX1 = 0, fDeltaX2 = 0;
            float fDeltaY1 = 0, fDeltaY2 = 0;

            if (false == bRight)
            {
                fDeltaX1 = -fBestRange.x;
                nIndexX += (nDistanceCountX + 1);
                nIndexX3 = nTargetIndexX - nDistanceCountX - 1;
                fDeltaX2 = fBestRange.x;
            }
            else
            {
                fDeltaX1 = fBestRange.x;
                nIndexX -= (nDistanceCountX + 1);
                nIndexX3 = nTargetIndexX + nDistanceCountX + 1;
                fDeltaX2 = -fBestRange.x;
            }
            
            if (GetPointCanGo(nIndexX, nIndexY, fDeltaX1, 0,
                ref vecTargetPos, ref vecMePos, out nFinalPos))
                return nFinalPos;

            if (GetPointCanGo(nIndexX3, nIndexY, fDeltaX2, 0,
                ref vecTargetPos, ref vecMePos, out nFinalPos))
                return nFinalPos;


            if (false == bUp)
            {
                fDeltaY1 = -fBestRange.y;
                nIndexY2 = nIndexY + nDistanceCountY + 1;
                nIndexY3 = nTargetIndexY - nDistanceCountY - 1;
                fDeltaY2 = fBestRange.y;
            }
            else
            {
                fDeltaY1 = fBestRange.y;
                nIndexY2 = nIndexY - nDistanceCountY - 1;
                nIndexY3 = nTargetIndexY + nDistanceCountY + 1;
                fDeltaY2 = -fBestRange.y;
            }
            
            if (GetPointCanGo(nTargetIndexX, nIndexY2, 0, fDeltaY1,
                ref vecTargetPos, ref vecMePos, out nFinalPos))
                return nFinalPos;


            if (GetPointCanGo(nTargetIndexX, nIndexY3, 0, fDeltaY2,
                ref vecTargetPos, ref vecMePos, out nFinalPos))
                return nFinalPos;


            // When all four fail, nFinalPos holds whatever the last attempt wrote, either that
            // cell's position or the target position.
            Debug.LogError("自动打物件 寻路失败");

            return nFinalPos;
        }

        /// <summary>
        /// Offsets the target by fBestRange toward this entity's side: +x when it stands at greater
        /// x, +z when at greater z (range.y is applied to z). The height is taken from this entity.
        /// Example: self (5,0,0), target (2,0,3), range (1.5,1) gives (3.5,0,2). An equal
        /// coordinate counts as the negative side.
        /// </summary>
        public Vector3 GetBestAttackPosition(Vector3 fBestRange, bool bIsNeedFormatWalkBoundVec = true)
        {
            if (null == m_curTarget)
                return Vector3.zero;

            Vector3 vecMePos = m_trunk.GetPos();
            Vector3 vecTargetPos = m_curTarget.GetPos();

            bool bRight = (vecMePos.x - vecTargetPos.x) > 0;
            bool bUp = (vecMePos.z - vecTargetPos.z) > 0;

            float fXOffset = fBestRange.x;
            float fYOffset = fBestRange.y;

            if (false == bRight)
                fXOffset = -fXOffset;

            if (false == bUp)
                fYOffset *= -1;

            vecTargetPos.y = vecMePos.y;

            if (bIsNeedFormatWalkBoundVec)
            {
                return WorldManager.Instance().pickManager.FormatWalkBoundVec(new Vector3(fXOffset, 0, fYOffset) + vecTargetPos);
            }
            else
            {
                return new Vector3(fXOffset, 0, fYOffset) + vecTargetPos;
            }
        }


        /// <summary>
        /// If m_nRangeBestX is zero, both axes use the midpoint of min and max, whatever
        /// m_nRangeBestY holds; e.g. X 2..6 gives 4. Otherwise the best X and Y are used. On a
        /// missing template the result is false with a zero vector.
        /// </summary>
        public bool GetSkillAttackBestRange(int kSkillID, out Vector3 BestDis)
        {
            BestDis = Vector3.zero;
            GameData.SkillTemplateData xpl = GameData.DataLayer.Instance.skillTplata;
            GameData.XplSkillTemplateNew.StructSkillTemplateNew kXPL = null;

            if (xpl.GetSkillData(kSkillID, 1, ref kXPL))
            {
                if (kXPL.m_nRangeBestX == 0)
                {
                    BestDis.x = kXPL.m_nRangeMinX + (kXPL.m_nRangeMaxX - kXPL.m_nRangeMinX) / 2;
                    BestDis.y = kXPL.m_nRangeMinY + (kXPL.m_nRangeMaxY - kXPL.m_nRangeMinY) / 2;
                }
                else
                {
                    BestDis.x = kXPL.m_nRangeBestX;
                    BestDis.y = kXPL.m_nRangeBestY;
                }
                return true;
            }

            return false;
        }

        public bool GetSkillAttackMinRange(int kSkillID, out Vector3 MinDis)
        {
            MinDis = Vector3.zero;
            GameData.SkillTemplateData xpl = GameData.DataLayer.Instance.skillTplata;
            GameData.XplSkillTemplateNew.StructSkillTemplateNew kXPL = null;

            if (xpl.GetSkillData(kSkillID, 1, ref kXPL))
            {
                MinDis.x = kXPL.m_nRangeMinX;
                MinDis.y = kXPL.m_nRangeMinY;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The first usable skill of the kind's list (the behaviour's, else the entity's own skills
        /// in order); with bAttackImm only one whose range reaches the target now.
        /// </summary>
        public int ChooseSkill(bool bAttackImm, GameData.BehaviorActionType type = GameData.BehaviorActionType.AT_PRIME)
        {
            int ret = GameData.GlobleDefine.SKL_INVALID;
            // With no director, or no list for this kind, the entity's skill slots are walked by
            // index instead.
            List<int> listSkill = m_director != null ? m_director.GetActionsSkillListByType(type) : null;
            int nCount = listSkill != null ? listSkill.Count : m_attr.GetSkillCount();
            // The loop stops at the first match; an empty list or no match leaves SKL_INVALID.
            for (int i = 0; i < nCount && ret == GameData.GlobleDefine.SKL_INVALID; i++)
            {
                int nSkillID = listSkill != null ? listSkill[i] : m_attr.GetSkillIDByIndex(i);
                if (CanSkillUse(nSkillID) && (!bAttackImm || CanSkillShot(nSkillID)))
                    ret = nSkillID;
            }
            return ret;
        }

        TimeCounter ClearTargetCounter;
        /// <summary>
        /// Polled from Update while bStartTargetLastAttacker is set. When the counter reports done,
        /// it is rearmed; a held last-attacker target is dropped; and polling stops.
        /// </summary>
        public void TargetLastAttacker()
        {
            if (ClearTargetCounter.Update())
            {
                ClearTargetCounter.Reset(_targetLastAttackerTime);
                if (_hasLastAttacker)
                {
                    _hasLastAttacker = false;
                    m_curTarget = null;
                    oldOwnerID = -1;
                    m_lastAttacker = null;
                }
                bStartTargetLastAttacker = false;
            }
        }

        /// <summary>
        /// Restarts the full _targetLastAttackerTime span (4 s by default).
        /// </summary>
        public void ResetTargetLastAttacker()
        {
            ClearTargetCounter.Reset(_targetLastAttackerTime);
        }

        public void StartTargetLastAttacker()
        {
            bStartTargetLastAttacker = true;
        }

        private bool bStartTargetLastAttacker = false;
        public AnimatedEntity m_lastAttacker = null;
        public bool _hasLastAttacker = false;
        private bool bFirstGetTarget = true;

        public void OnAttackSuc(object[] objArry)
        {
            // Only clears the do-event return flag.
            SetDoEventReturnFlag(false);
            if (m_fForceLockTargetTime > 0.0f)
                return;
        }
        /// <summary>
        /// Acts only when this entity IsRemote and the attacker is not. objArry[0] must be an
        /// AnimatedEntity. A living attacker other than self becomes the target.
        /// </summary>
        public void OnBeAttack(object[] objArry)
        {
            if (!m_trunk.IsRemote)
                return;

            AnimatedEntity targetEntity = (AnimatedEntity)objArry[0];
            if (targetEntity.IsRemote)
            {
                return;
            }

            m_lastAttacker = targetEntity;

            if ((m_lastAttacker != null && m_lastAttacker.IsAlive()) && m_lastAttacker != m_trunk)
            {
                SetTargetAndReport(m_lastAttacker);
                SetDoEventReturnFlag(false);
            }
        }

        /// <summary>
        /// Losing the current target to death triggers a fresh search with the configured method.
        /// The return flag is cleared in every case.
        /// </summary>
        public void OnSomeoneDie(object[] objArry)
        {
            AnimatedEntity BeTargetEntity = (AnimatedEntity)objArry[0];
            if (BeTargetEntity == m_curTarget)
            {
                m_curTarget = null;
                oldOwnerID = -1;
                RegisterTarget();
            }

            SetDoEventReturnFlag(false);
        }


        /// <summary>
        /// A null entity is ignored. Otherwise the target and lock apply only if this entity
        /// IsRemote, because of SetTargetAndReport.
        /// </summary>
        public void OnLockTarget(EntityBase entityTag, float fLockTime)
        {
            if (entityTag != null)
            {
                SetTargetAndReport((AnimatedEntity)entityTag, fLockTime);
            }

        }

        /// <summary>
        /// Without bFromSelf, a local entity's target is left unchanged. When applied,
        /// ReqChangeControl runs after SetTarget.
        /// </summary>
        private void SetTargetAndReport(AnimatedEntity target, float fLockTime = 0.0f, bool bFromSelf = false)
        {
            if (bFromSelf || m_trunk.IsRemote)
            {
                SetTarget(target, fLockTime);
                ReqChangeControl();
            }
        }

        public void InitialTargetingMethod()
        {
            // Clear comes first because Dictionary.Add throws on a repeated key if this runs
            // again.
            _targetingMethodMap.Clear();
            _targetingMethodMap.Add((int)TargetingMethodType.PositionClosest, new TargetingMethod(PositionClosest));
            _targetingMethodMap.Add((int)TargetingMethodType.PositionFarthest, new TargetingMethod(PositionFarthest));
            _targetingMethodMap.Add((int)TargetingMethodType.HpLowest, new TargetingMethod(HpLowest));
            _targetingMethodMap.Add((int)TargetingMethodType.HpHighest, new TargetingMethod(HpHighest));
            _targetingMethodMap.Add((int)TargetingMethodType.LastAttacker, new TargetingMethod(FindLastAttacker));
        }

        /// <summary>
        /// Read once when the class is initialised; later changes to Time.fixedDeltaTime are not
        /// picked up.
        /// </summary>
        protected static float _fixedDeltaTime = Time.fixedDeltaTime;

        public override void Update()
        {
            if(!WorldManager.Instance().IsSceneAllowAI())
                return;

            if (WorldManager.Instance().IsInScenario())
            {
                return;
            }

            // Both timers count down before the enable check, so they keep running while AI is
            // disabled. They pause in scenarios and in scenes that disallow AI.
            if (m_fForceLockTargetTime > 0.0f)
                m_fForceLockTargetTime -= Time.deltaTime;

            if (m_fSwitchControlCDTime > 0.0f)
                m_fSwitchControlCDTime -= Time.deltaTime;

            if (!GetEnableAI())
                return;

            if (m_trunk.IsHalt)
                return;
            if (m_trunk._bIsAIPause == true)
                return;
            if (m_trunk.action.bForcLock_XMove)
                return;
            // 士兵时返回
            if (m_trunk._bIsFromSoliderArray)
                return;

            if (m_trunk.IsAlive() == false)
                return;

            // The born timer grows only once every gate above has passed; CharacterEntity skips
            // the wait.
            m_fBornTime += Time.deltaTime;
            if (m_trunk.GetType() != typeof(CharacterEntity))//主角可能没创建完
                if (m_fBornTime < m_fBornIdleTime)
                    return;

            if (m_director != null)
            {
                m_director.UpdateTimeSkill();
            }

            // AI continues only while the entity is idle, walking or running; any other state,
            // e.g. an attack animation, pauses the rest, including the attack-delay countdown.
            if (m_trunk.stateMain != null)
            {
                if (m_trunk.stateMain.GetCurrentChildStateID() != EntityStateType.EST_Idle &&
                    m_trunk.stateMain.GetCurrentChildStateID() != EntityStateType.EST_Walk &&
                    m_trunk.stateMain.GetCurrentChildStateID() != EntityStateType.EST_Run)
                    return;
            }

            if (m_iAttackDelay > 0)
                m_iAttackDelay -= Time.deltaTime;


            // The order matters: locomotion runs before intention within a frame, then summon and
            // swap. The last-attacker timer is polled last.
            if (m_locomotion != null)
            {
                m_locomotion.Update();
            }

            if (m_intention != null)
            {
                m_intention.Update();
            }
            if (m_summon != null)
            {
                m_summon.Update();
            }
            if (m_swopMainState != null)
            {
                m_swopMainState.Update();
            }
            if (bStartTargetLastAttacker)
            {
                TargetLastAttacker();
            }
        }

        /// <summary>
        /// 开关AI逻辑
        /// </summary>
        public void SetEnableAI(bool bEnable)
        {
            // The target is dropped on both enabling and disabling, except while _hasLastAttacker
            // holds it.
            UnregisterTarget();
            m_bEnable = bEnable;
        }

        public bool GetEnableAI()
        {
            return m_bEnable;
        }

        /// <summary>
        /// A target at greater x gives SetFaceRight(false); an equal or smaller x gives
        /// SetFaceRight(true).
        /// </summary>
        public void FaceTarget(bool bFace)
        {
            if (!bFace)
                return;

            AnimatedEntity Target = GetTarget();
            if (null != Target)
            {
                if (m_trunk.GetPos().x < Target.GetPos().x)
                {
                    m_trunk.SetFaceRight(false);
                }
                else
                {
                    m_trunk.SetFaceRight(true);
                }
            }
        }

        public bool IsInAttackDelay()
        {
            if (m_iAttackDelay > 0)
                return true;
            return false;
        }

        public bool IsInProvokeDis()
        {
            if (m_curTarget == null)
                return false;

            // Full 3D distance, height included. With _provokeDis 2, a target 3 units away gives
            // true.
            float dist = Vector3.Magnitude(m_curTarget.GetPos() - m_trunk.GetPos());
            return dist >= _provokeDis;
        }

        public bool IsRandomParry()
        {
            if (m_director != null)
            {
                return m_director.IsRandomParry();
            }
            return false;
        }

        public bool IsRandomParryCounter()
        {
            if (m_director != null)
            {
                return m_director.IsRandomParryCounter();
            }
            return false;
        }

        public void ActiveAttackDelay()
        {
            // The seconds come from the AI_ATK_DELAY attribute; IsInAttackDelay stays true until
            // Update counts them down.
            m_iAttackDelay = (float)m_attr.GetAttrDouble(GameData.AttrID.AI_ATK_DELAY);
        }

        public void OnUpdateTarget()
        {
            RegisterTarget();
        }

        /// <summary>
        /// What an entity with a target does: a friendly assist follows the hero; any other entity
        /// (a monster) engages it.
        /// </summary>
        public AI_State GetTargetIntention()
        {
            return m_trunk._bIsFrinedAssist ? AI_State.AI_Intention_Follow : AI_State.AI_Intention_Engage;
        }

        /// <summary>The normal attack is the entity's first skill.</summary>
        public bool PrepareNormalAttack()
        {
            m_NormalAttackID = m_attr.GetSkillIDByIndex(0);
            return m_NormalAttackID != GameData.GlobleDefine.SKL_INVALID;
        }

        public bool PrepareRandomAttack()
        {
            // Tiers: a prime skill in range now, then any prime skill, then any AT_SKILL.
            // m_PrimeSkillID changes only on success.
            int iResult = ChooseSkill(true, GameData.BehaviorActionType.AT_PRIME);
            if (iResult == GameData.GlobleDefine.SKL_INVALID)
                iResult = ChooseSkill(false, GameData.BehaviorActionType.AT_PRIME);
            if (iResult == GameData.GlobleDefine.SKL_INVALID)
                iResult = ChooseSkill(false, GameData.BehaviorActionType.AT_SKILL);
            if (iResult == GameData.GlobleDefine.SKL_INVALID)
                return false;

            m_PrimeSkillID = iResult;
            return true;
        }


        public bool CheckComboAction()
        {
            // An active combo is never replaced; it stays until ResetCurComboData. A director and
            // a prime skill id are needed to look one up.
            if (m_curComboData != null)
                return false;

            if (m_director == null)
                return false;

            if (m_PrimeSkillID == GameData.GlobleDefine.SKL_INVALID)
                return false;

            m_curComboData = m_director.CheckComboAction(m_PrimeSkillID);

            return m_curComboData == null ? false : true;
        }

        public int GetCurComboSkillID()
        {
            int iSkillID = GameData.GlobleDefine.SKL_INVALID;
            if (m_curComboData != null)
            {
                iSkillID = m_curComboData.GetCurComboSkillID();
            }
            return iSkillID;
        }

        public void ResetCurComboData()
        {
            if (m_curComboData != null)
            {
                // The combo data is reset before the reference is dropped.
                m_curComboData.Reset();
                m_curComboData = null;
            }
        }


        /// <summary>
        /// A prime request first asks the director for a special attack against the current target.
        /// Otherwise the director's random pick is used if it passes the checks, falling back to an
        /// in-range skill of this kind, then any of this kind, then any AT_SKILL.
        /// </summary>
        public bool PrepareAttack(GameData.BehaviorActionType type)
        {
            int iResult = GameData.GlobleDefine.SKL_INVALID;
            if (m_director == null)
                return false;
            if (type == GameData.BehaviorActionType.AT_PRIME)
            {
                iResult = m_director.GetSpecialAttack(m_trunk, m_curTarget);
            }

            if(iResult == GameData.GlobleDefine.SKL_INVALID)
            {
                //获取此时的技能
                iResult = m_director.GetRandomAttack(type);

                //判断该技能是否可以使用
                bool CheckRst = CanSkillUse(iResult) && CanSkillShot(iResult);
                if (CheckRst == false)
                    iResult = ChooseSkill(true, type);
                if (iResult == GameData.GlobleDefine.SKL_INVALID)
                    iResult = ChooseSkill(false, type);
                if (iResult == GameData.GlobleDefine.SKL_INVALID)
                    iResult = ChooseSkill(false, GameData.BehaviorActionType.AT_SKILL);
            }

            

            if (iResult == GameData.GlobleDefine.SKL_INVALID)
                return false;

            // Prime results go to m_PrimeSkillID and unlock opportunity strikes. An opportunity
            // result is refused while locked, even though a skill was found. Other kinds return
            // true without storing an id.
            switch (type)
            {
                case GameData.BehaviorActionType.AT_PRIME:
                    m_PrimeSkillID = iResult;
                    _isOpportunityStrikeLocked = false;
                    break;
                case GameData.BehaviorActionType.AT_OPPOR:
                    if (_isOpportunityStrikeLocked)
                        return false;
                    m_OppoSkillID = iResult;
                    break;
            }

            return true;
        }
        bool CanSkillUse(int kSkillID)
        {
            //判断该技能是否可以使用
            return true;
        }

        /// <summary>
        /// Overridable hooks; the base stores nothing and reports Strike.
        /// </summary>
        public virtual void PrepareAttackStateID(AI_State state)
        {

        }

        public virtual void ResetAttackStateID()
        {

        }

        public virtual AI_State GetAttackStateID()
        {
            return AI_State.AI_Intention_Strike;
        }

        public virtual int GetEngageRandomEvent()
        {
            // Random.value lies in [0,1]. With _standProp 0.6: a=0.42 gives stand, a=0.75 gives
            // approach.
            float a = UnityEngine.Random.value;
            if(_standProp > a)
            {
                return (int)AI_Event.TransToEngageStand;
            }
            else
            {
                return (int)AI_Event.TransToApproach;
            }
        }

        /// <summary>
        /// 切屏用
        /// </summary>
        public void ResetAI()
        {
            // Unlike UnregisterTarget, this clears the target even while _hasLastAttacker is set.
            if (m_curTarget != null)
            {
                m_curTarget = null;
                oldOwnerID = -1;
            }
            
            if (_locomotion != null)
                _locomotion.Reset();
        }

        /// <summary>
        /// The first present enemy in list order, with the current hero appended last.
        /// </summary>
        AnimatedEntity GetDetectTarget()
        {
            AnimatedEntity target = null;
            List<EntityBase> entityList = WorldManager.Instance().GetCurEntityMgr().GetCharacterList();
            entityList.Add(WorldManager.Instance().GetCurEntityMgr().GetCurHero());

            for (int i = 0; i < entityList.Count; i++)
            {
                if (IsPresentEnemy(entityList[i]))
                {
                    target = entityList[i] as AnimatedEntity;
                    break;
                }
            }

            return target;
        }

        public bool IsPresentEnemy(EntityBase Target)
        {
            EntityManager kMgr = WorldManager.Instance().GetCurEntityMgr();

            if (null == kMgr)
                return false;

            //判断目标是否是敌对关系
            if (!kMgr.IsEnemy(Target, m_trunk))
                return false;

            if (!Target.IsRuderCanAttack())
                return false;

            //判断目标两者是否在攻击范围之内
            Vector3 vecTargetPos = Target.GetPos();
            Vector3 vecMyPos = m_trunk.GetPos();

            // A sight of 0 means unlimited range. Example: sight 8 and distance 10 gives false.
            float sightRadius = (float)m_attr.GetAttrDouble(GameData.AttrID.AI_SIGHT);
            if (sightRadius == 0)
            {
                return true;
            }
            float disToTarget = Vector3.Distance(vecTargetPos, vecMyPos);
            if (disToTarget > sightRadius)
                return false;

            return true;
        }

        /// <summary>
        /// A non-null target always overwrites the lock time, so 0 cancels any running lock. Null
        /// clears the target, owner id and lock, and returns false.
        /// </summary>
        public bool SetTarget(AnimatedEntity Target, float fLockTime)
        {
            if (null != Target )
            {
                //判断两者之间是否满足攻击条件,应该放到意图转移中判断。
                m_curTarget = Target;

                // 设置强制锁定目标时间
                m_fForceLockTargetTime = fLockTime;

                return true;
            }
            else
            {
                m_curTarget = null;
                oldOwnerID = -1;

                m_fForceLockTargetTime = 0;
            }

            return false;
        }

        public AnimatedEntity GetTarget()
        {

            return m_curTarget;
        }
        
        public virtual bool RegisterTarget()
        {
            // While a last attacker is held, no search runs and the result is true.
            if (_hasLastAttacker) return true;
            return _targetingMethodMap[(int)_targetingMethod]();
        }

        public virtual bool RegisterTarget(TargetingMethodType type)
        {
            if (_hasLastAttacker) return true;
            return _targetingMethodMap[(int)type]();
        }

        public void UnregisterTarget()
        {
            if (_hasLastAttacker) return;
            if (m_curTarget != null)
            {
                m_curTarget = null;
                oldOwnerID = -1;
            }
        }

        bool PositionClosest()
        {
            if (m_trunk == null)
                return false;

            // Negated squared distance makes the nearest enemy score highest: squared distances 4
            // and 9 score -4 and -9, so the first is picked.
            return RegisterBestEnemy(delegate (EntityBase e) { return -Vector3.SqrMagnitude(e.GetPos() - m_trunk.GetPos()); });
        }

        /// <summary>
        /// Targets the present enemy (the scene's characters and the current hero) that scores
        /// highest. While a forced lock runs, a living target is kept.
        /// </summary>
        bool RegisterBestEnemy(Func<EntityBase, double> score)
        {
            // A running lock keeps a living target and skips the search.
            if (m_fForceLockTargetTime > 0.0f && m_curTarget != null && m_curTarget.IsAlive())
                return true;

            EntityManager kMgr = WorldManager.Instance().GetCurEntityMgr();
            if (kMgr == null)
                return false;
            // A copy, so appending the hero leaves the manager's list unchanged.
            List<EntityBase> entityList = new List<EntityBase>(kMgr.GetCharacterList());
            entityList.Add(kMgr.GetCurHero());

            AnimatedEntity best = null;
            double bestScore = 0;
            for (int i = 0; i < entityList.Count; i++)
            {
                AnimatedEntity entity = entityList[i] as AnimatedEntity;
                if (entity == null || entity == m_trunk || !IsPresentEnemy(entity))
                    continue;
                double value = score(entity);
                // Testing best == null lets the first candidate win even though bestScore starts
                // at 0, which matters for the negated scores. Ties keep the earlier entity.
                if (best == null || value > bestScore)
                {
                    best = entity;
                    bestScore = value;
                }
            }
            if (best == null)
                return false;
            // bFromSelf makes the choice apply to local entities too; the lock time is reset to 0.
            SetTargetAndReport(best, 0.0f, true);
            return true;
        }

        /// <summary>
        /// Runs once per component and sets sight to 0, which IsPresentEnemy treats as unlimited.
        /// </summary>
        void SetMaxSight()
        {
            if (!bFirstGetTarget)
                return;
            bFirstGetTarget = false;
            m_attr.SetAttrDouble(GameData.AttrID.AI_SIGHT, 0);
        }
        bool PositionFarthest()
        {
            return RegisterBestEnemy(delegate (EntityBase e) { return Vector3.SqrMagnitude(e.GetPos() - m_trunk.GetPos()); });
        }
        bool HpLowest()
        {
            // Negated life, so the enemy with the lowest life scores highest.
            return RegisterBestEnemy(delegate (EntityBase e) { return -e.GetAttrDouble(GameData.AttrID.Attr_Life); });
        }
        bool HpHighest()
        {
            return RegisterBestEnemy(delegate (EntityBase e) { return e.GetAttrDouble(GameData.AttrID.Attr_Life); });
        }
        /// <summary>The last attacker while it is alive, else the closest enemy.</summary>
        bool FindLastAttacker()
        {
            if (m_lastAttacker != null && m_lastAttacker.IsAlive() && m_lastAttacker != m_trunk)
            {
                SetTargetAndReport(m_lastAttacker, 0.0f, true);
                return true;
            }
            return PositionClosest();
        }
        public bool RegisterClosestBrokenItem()
        {
            List<EntityBase> fl = WorldManager.Instance().GetCurEntityMgr().GetBrokenList();
            List<KeyValuePair<float, EntityBase>> tl = new List<KeyValuePair<float, EntityBase>>();
            foreach (EntityBase b in fl)
            {
                float offset = Vector3.SqrMagnitude((b.GetPos() - m_trunk.GetPos()));
                KeyValuePair<float, EntityBase> t = new KeyValuePair<float, EntityBase>(offset, b);
                tl.Add(t);
            }

            // Ascending squared distance; the nearest item that passes IsTargetInvaild is chosen.
            tl.Sort(delegate (KeyValuePair<float, EntityBase> p1, KeyValuePair<float, EntityBase> p2) {
                return p1.Key.CompareTo(p2.Key);
            });

            foreach (KeyValuePair<float, EntityBase> b in tl)
            {
                if (IsTargetInvaild(b.Value))
                {
                    m_curTarget = b.Value as AnimatedEntity;
                    SetTargetAndReport(m_curTarget, 0.0f, true);
                    return true;
                }
            }

            return false;
        }

        public bool RegisterClosestEquipOnGround()
        {
            return false;
        }

        /// <summary>
        /// True only for an entity that is alive, can be aimed at, and lies inside the horizontal
        /// walk bounds.
        /// </summary>
        public bool IsTargetInvaild(EntityBase Target)
        {
            if (!Target.IsAlive())
                return false;

            if (!Target.IsCanbeAimed())
                return false;

            return WorldManager.Instance().pickManager.PointInBoundH(Target.GetPos().x, Target.GetPos().z);
        }

        public void ResetEntityBornPos()
        {
        }

        public void IncreaseSkillHitCounts()
        {
            m_nSkillHitCount++;
        }

        public void SetMaxSkillHitCounts()
        {
            m_nSkillHitCount = m_nMaxSkillHitCount;
        }

        public int GetSkillHitCounts()
        {
            return m_nSkillHitCount;
        }

        public void RandomSkillMaxHitCounts()
        {
            // Unity's integer Range excludes the maximum unless min equals max: 2 and 5 give 2–4,
            // while 1 and 1 give 1.
            m_nMaxSkillHitCount = UnityEngine.Random.Range(_attackNumMin, _attackNumMax);
            m_nSkillHitCount = 0;
        }


        /// <summary>
        /// Hook run after every applied SetTargetAndReport; the base does nothing.
        /// </summary>
        virtual protected void ReqChangeControl()
        {

        }
        protected AnimatedEntity m_curTarget = null;
        
        public float _restStandTime = 1.0f;
        public float _restStandTimeRange = 2.0f;
        public float _wanderDistanceRange = 3.0f;

        public float _engageStandTime = 0.5f;
        public float _engageStandTimeRange = 1.0f;
        public float _engageApproachTimeOut = 5.0f;
        public float _primeTimeOut = 5.0f;

        /// <summary>
        /// Also the span ClearTargetCounter is created with in Init.
        /// </summary>
        public float _targetLastAttackerTime = 4.0f;
        public float _approachDistMin = 2f;
        public float _approachDistMax = 4f;
        public float _approachOffsetMin = 0;
        public float _approachOffsetMax = 1.5f;
        public float _oppoAttackProb = 0.2f;

        public float _needRunDistance = 5f;
        public float _primeAttackCheckCycle = 1.5f;

        public float _beHitCounterProb = 0.2f;

        public float _oppoAttackCheckStartDelay = 0;
        public float _oppoAttackCheckCycle = 0;

        public float _needFollowDistance = 4f;

        public int _attackNumMin = 1;
        public int _attackNumMax = 1;

        /// <summary>
        /// Probability in [0,1] that GetEngageRandomEvent chooses standing.
        /// </summary>
        public float _standProp = 0.6f;
        public float _provokeProp = 0.2f;
        public float _provokeDis = 2;
        public float _approachMinTime = 2;
        public float _approachMaxTime = 5;
        public int _useComboProb = 100;
        public float _pk_targetground_runaway_prob = 1.0f;

        /// <summary>
        /// 程序记录的计数器，确保攻击技能的使用
        /// </summary>
        public bool _isStriking = false;
        public bool bCheckStrikeEnable = false;
        public bool _isOpportunityStrikeLocked = false;

        
        public bool bAttackOnce = false;

        private int m_nSkillHitCount = 0;
        public int m_nMaxSkillHitCount = 1;

        /// <summary>
        /// Reset to -1 whenever the target is cleared.
        /// </summary>
        long oldOwnerID = -1;
        protected string strAIKind;
        public int m_OppoSkillID = 0;	/// 机会技能
        public int m_PrimeSkillID = 0;	/// 首发技能
        public int m_NormalAttackID = 0; /// 普攻
        ///压力技能
        public string strPitActionKind;
        public int nSkillWarning = 0;

        protected float m_fSwitchControlCDTime = 0;// 放弃远程控制后，需要一定的cd时间才能再接受控制
        /// <summary>
        /// While it is positive, RegisterBestEnemy keeps a living target.
        /// </summary>
        protected float m_fForceLockTargetTime = 0;//设置目标强制锁定时间, 时间未到不刷新目标
        /// <summary>
        /// Keyed by the int value of TargetingMethodType; RegisterTarget indexes it directly.
        /// </summary>
        protected Dictionary<int, TargetingMethod> _targetingMethodMap;//用MethodMap讓TargetType做為Key就不用用switch case來判斷
        private TargetingMethodType _targetingMethod;
        protected Dictionary<string, Type> m_dictAIScriptType = null;
        /// <summary>
        /// Held from CheckComboAction until ResetCurComboData.
        /// </summary>
        public GameData.BehaviorComboData m_curComboData;
    }
}
