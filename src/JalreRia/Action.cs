/*
 * Per-entity component that keeps an entity's movement values (velocity, acceleration, gravity
 * scale, state flags), plays its audio and effects, and sends input, network sync and death into
 * its state machine. Init registers message handlers and creates the effect lists only on its
 * first call, guarded by m_bCreated, but binds to the parent's main GameObject on every call;
 * OnAvatarChange repeats that binding when the object changes. Each Update ticks the main state
 * and advances a straight-line path move; when ChechSyncData is set, it also replays the last sync
 * record and walks toward the sync position. Positions received by sync are stored by SetLatePos
 * and written in LateUpdate, so they win over movement made earlier in the frame. Many virtual
 * members here are empty or return fixed defaults.
 */
using XplCommon = GameData.XplCommon;
using System;
using System.Collections.Generic;
using GameData;
using protocol;
using System.IO;
using BattleLogic;
using UEGUI;
using UnityEngine;
using AbstractSceneryGatherer;
using AbstractVisual;
using GameModel;

namespace JalreRia
{
    public class Action : GameComponent
    {
        /// <summary>
        /// Default gravity scale. Both the current and the saved scale start from it, and Init sets
        /// the current scale back to it on the first call.
        /// </summary>
        public static readonly float GraScaleDef = 2.2f;
        /// <summary>
        /// Current gravity scale. OnAddGravityScale adds to it, and OnResetGravityScale sets it
        /// back to m_fOldGravityScale.
        /// </summary>
        protected float m_fGravityScale = GraScaleDef;
        /// <summary>
        /// Value restored by OnResetGravityScale. Only SetGravScale changes it, so added amounts
        /// stack until a reset. For example, 2.2 + 0.5 + 0.5 gives 3.2, and a reset returns it to
        /// 2.2.
        /// </summary>
        protected float m_fOldGravityScale = GraScaleDef;

        /// <summary>
        /// The parent entity's main object, read again in Init and OnAvatarChange; when it is null,
        /// the transform and audio stay unbound.
        /// </summary>
        protected GameObject m_objMain = null;

        /// <summary>
        /// The parent entity, cast in Init. Most methods use it without a null check, so Init must
        /// run first.
        /// </summary>
        protected EntityBase m_trunk = null;

        /// <summary>
        /// Main state machine. While it is null, Update does not tick it, path moves are refused
        /// and key input is ignored.
        /// </summary>
        protected EntityState m_stateMain = null;

        // A path move in progress: its point and pace (TryFindPathToPoint).
        protected bool m_bPathMove = false;
        /// <summary>
        /// Target of the current path move. Its y is ignored when measuring the distance to it.
        /// </summary>
        protected Vector3 m_vecPathDest;
        /// <summary>
        /// True only when the path was requested with PathWay.Running; it is passed to DirectInput
        /// on each step of the move.
        /// </summary>
        protected bool m_bPathRun = false;

        /// <summary>
        /// When null, SetPos does nothing and GetPos returns Vector3.zero.
        /// </summary>
        protected Transform m_mainTrans = null;

        /// <summary>
        /// AudioSource on the main object, set to linear rolloff. If it is null, PlayAudio logs the
        /// entity's template ID.
        /// </summary>
        protected AudioSource m_audio = null;
        /// <summary>
        /// Output source used only by PlayAudioVoice.
        /// </summary>
        protected AudioSource m_audioVoice = null;

        protected SteadyManager m_steady = null;

        protected GodManager m_god = null;

        /// <summary>
        /// Current velocity. SetVel scales its input by 50/10000; SetVelX writes the x value
        /// unscaled.
        /// </summary>
        protected Vector3 m_vecCurVel = Vector3.zero;
        /// <summary>
        /// Accumulates every ApplyForceVel call until ClearForceVel zeroes it.
        /// </summary>
        protected Vector3 m_vecVelForceField = Vector3.zero;

        /// <summary>
        /// Position saved when a shake starts and written back when the shake ends.
        /// </summary>
        protected Vector3 m_vecPosition = Vector3.zero;
        /// <summary>
        /// Position that sync path moves head for. SetSyncPosOK replaces it with the current
        /// position, so a later DoSyncPos only paths to the spot the entity already holds.
        /// </summary>
        protected Vector3 m_vecSyncPosition = Vector3.zero;
        /// <summary>
        /// Facing that SetSyncPosOK applies.
        /// </summary>
        protected Boolean m_bSyncFaceRight = true;

        protected Vector3 m_vecAcc = Vector3.zero;

        private Boolean m_bInLay = false;

        private Boolean m_bInAir = false;

        private Boolean m_bInBounce = false;

        /// <summary>
        /// Cleared by StopPhisycalTrans and reported by InSliding.
        /// </summary>
        protected Boolean m_bSliding = false;

		/// <summary>
		/// Set together with SetHalt in SetFreezeMove.
		/// </summary>
		protected Boolean m_bFreezeMove = false;

		protected Boolean m_bInDizzy = false;

		protected bool m_bInHypnosis = false;
		public int m_nHypnosis_BuffID = 0;

        protected Boolean m_bPause = false;

        protected Boolean m_bHalt = false;

        protected Boolean m_bForceWalk = false;

        /// <summary>
        /// Returned by SlidPower.
        /// </summary>
        protected float m_slideDrag = 0;

        private Boolean m_bSlowFrame = false;

        protected float m_fSlowDurate = 0;

        private Boolean m_bShakeFrame = false;

        /// <summary>
        /// Shake time, distance and frequency are copied in by DoShake from the hit's shake target.
        /// </summary>
        protected float m_fShakeFrame = 0;

        protected float m_fShakeDis = 0;

        /// <summary>
        /// Starts at 0.02 but is set to 0 when a shake ends, so each new shake needs DoShake to set
        /// it again.
        /// </summary>
        protected float m_fShakeFre = 0.02f;

        protected float m_fShakeTemp = 0;

        /// <summary>
        /// Taken only while it is still Vector3.zero, so the position before the first shake of a
        /// run is kept; ReverShakePos snaps back to it.
        /// </summary>
        protected Vector3 m_beforeShakePos = Vector3.zero;

        protected ShakeType m_shakeType = ShakeType.Col;

        protected GroundPickManager m_pickManager = null;

        /// <summary>
        /// Exposed read-only through CurHeigh.
        /// </summary>
        protected float m_fGroundHeigh = 0f;

        /// <summary>
        /// The current skill's base data, per-level data, level and copy-item values are all set
        /// together by SetCurDamage.
        /// </summary>
        protected SkillLevelBaseData m_curSkillBaseData = null;      

        protected DynamicSkillDataByLevel m_curSkillDataByLevel = null;

        protected int m_nCurSkillLevel = 1;

        protected int m_nCopyItemID = 0;

        protected int m_nCopyItemStarLv = 0;

        protected Boolean m_bIsFitBodyDamage=false;

        /// <summary>
        /// Raised by IncreaseFullSlowDownCount, read by GetFullSlowDownCount and zeroed by
        /// ResetFullSlowDownCount.
        /// </summary>
        protected int m_nFullSlowDownCount = 0;

        /// <summary>
        /// Effects whose speed follows MakeEffectSlow; OnSlowEffectDelete removes entries from it.
        /// </summary>
        protected List<EffectPlayer> m_listNeedSlowByAni;

        /// <summary>
        /// Every tracked effect. ClearEffectData removes each non-null entry through EffectManager
        /// and then empties the list.
        /// </summary>
        protected List<EffectPlayer> m_listAllEffect;

        /// <summary>
        /// Effect lists keyed by string; ClearEffectData empties the dictionary.
        /// </summary>
        protected Dictionary<string, List<EffectPlayer>> m_dictNeedClearWhileAniEnd;

        /// <summary>
        /// Effects that OnEntityStateEnd deactivates and then drops from the list.
        /// </summary>
        protected List<EffectPlayer> m_listNeedClearWhileStateEnd;

        private Queue<sSyncData> m_queSyncData;

        public Boolean _IsBerserk    // 是否狂暴状态
        {
            get { return m_bIsBerserk; }
            set { m_bIsBerserk = value; }
        }
        protected Boolean m_bIsBerserk = false;

        public Boolean InDizzy
        {
            get { return m_bInDizzy; }
            set { m_bInDizzy = value; }
        }

        public Boolean _IsCounterAttack         // 是否反击状态
        {
            get { return m_bIsCounterAttack; }
            set { m_bIsCounterAttack = value; }
        }
        protected Boolean m_bIsCounterAttack = false;

        /// <summary>
        /// Movement speed multiplier, read and written only through _speedRadio here.
        /// </summary>
        protected float speedRadio = 1f;                            // 移动速度倍率
        public float _speedRadio                                      // 移动速度倍率
		{
			get { return speedRadio;}
			set { speedRadio = value; }
		}

        protected float actionRadio = 1f;                           // 动作速度倍率
		public float _actionRadio                                     // 动作速度倍率
		{
			get { return actionRadio;}
			set { actionRadio = value; }
		}

		/// <summary>
		/// Multiplies the jump attribute in GetCurJumpSpeed. For example, an attribute of 10 with a
		/// ratio of 1.5 gives 15.
		/// </summary>
		protected float jumpRadio = 1f;                             // 跳跃速度倍率
		public float _jumpRadio                                       // 跳跃速度倍率
		{
			get { return jumpRadio;}
			set { jumpRadio = value; }
		}

        /// <summary>
        /// Cached in Init and used by PlayHitCrack to look up the hit effect for a hit type and
        /// material.
        /// </summary>
        private CommonData m_dataCommon = null;
		
		public bool bForcLock_XMove = false;

        public bool ForcWalk                        // 设置强制行走
        {
            get { return m_bForceWalk; }
            set { m_bForceWalk = value; }
        }

        public float CurHeigh
        {
            get { return m_fGroundHeigh; }
        }

        protected Boolean m_bCalcuHeigh = true;

        private Boolean m_bIsSlowDown_TextKey = false;  // 是否使用了特定的减速文本 SlowDown_TextKey_xxxx
        public void SetSlowDownTextKey(Boolean bTextKey) { m_bIsSlowDown_TextKey = bTextKey; }
        public Boolean GetSlowDownTextKey() { return m_bIsSlowDown_TextKey; }

        /// <summary>
        /// The last sync record. CheckLastSyncData applies it once, only while bActive is set, and
        /// clears the flag.
        /// </summary>
        private sSyncData m_lastData = sSyncData.Clear;
        /// <summary>
        /// When set, the next Update clears it, replays the last sync record and then paths to the
        /// sync position.
        /// </summary>
        private Boolean m_bDoCheckSyncData = false;

        protected float m_fSyncScale = 1f;
        /// <summary>
        /// Makes the handler registration and list creation in Init run only once, so repeated Init
        /// calls do not register handlers twice or replace the tracked lists.
        /// </summary>
        protected bool m_bCreated = false;

        public Boolean ChechSyncData
        {
            get { return m_bDoCheckSyncData; }
            set { m_bDoCheckSyncData = value; }
        }
        /// <summary>
        /// Stores the face-change choice of the last DoDirInput call.
        /// </summary>
        protected bool m_bChangeFace = false;

        public Boolean CalcuHeigh
        {
            get { return m_bCalcuHeigh; }
            set { m_bCalcuHeigh = value; }
        }

        private bool inWaitReferee = false;

        public bool InWaitReferee
        {
            get { return inWaitReferee; }
            set { inWaitReferee = value; }
        }


        /// <summary>
        /// 初始化
        /// </summary>
        public override void Init(object obj)
        {
            // Each registration binds a numeric message ID to a handler of the listed parameter
            // types. This runs once; the parent binding below runs on every Init.
            if (!m_bCreated)
            {
                // Handler for path requests taking a point, path way, facing flag and path type.
                RegisterMsg<Vector3, PathWay, bool, PathType>(288, TryFindPathToPointHandler);

                RegisterMsg<object>(145, OnSlowEffectDelete);

                RegisterMsg<bool>(65559, OnBuffForcWalk);

                RegisterMsg<object>(65555, OnActiveHeroLeave);

                RegisterMsg<float>(2311, OnAddGravityScale);

                RegisterMsg(2312, OnResetGravityScale);
                
				RegisterMsg(146, OnClearEffect);

                RegisterMsg(577, OnAvatarChange);

                // Shared common data, used for hit effect lookups.
                m_dataCommon = DataLayer.Instance.commonData;

                m_pickManager = WorldManager.Instance().pickManager;

                m_fGravityScale = GraScaleDef;
                m_listNeedSlowByAni = new List<EffectPlayer>();
                m_listAllEffect = new List<EffectPlayer>();
                m_dictNeedClearWhileAniEnd = new Dictionary<string, List<EffectPlayer>>();
                m_listNeedClearWhileStateEnd = new List<EffectPlayer>();
                m_queSyncData = new Queue<sSyncData>();
                m_bCreated = true;
            }         

            // The explicit cast throws InvalidCastException if the parent is not an EntityBase.
            this.m_trunk = (EntityBase)this.m_Parent;

            m_objMain = this.m_trunk.objMain;
            // With no main object, the transform and audio fields keep their earlier values, which
            // are null on a first Init.
            if (m_objMain != null)
            {
                m_mainTrans = m_objMain.transform;

                m_audio = m_objMain.GetComponent<AudioSource>();
                if(null != m_audio)
                {
                     // Linear rolloff makes the volume fall off evenly with distance, down to the
                     // source's max distance.
                     m_audio.rolloffMode = AudioRolloffMode.Linear;
                }
            }
        }

        public virtual void ActiveMissileFollow(BoundingData data, Transform missileTrans)
        {

        }

        public override void Update()
        {
            // The path step runs only inside this check because UpdatePathMove reads the state
            // machine's current child state.
            if (m_stateMain != null)
            {
                m_stateMain.Update();
                UpdatePathMove();
            }

            // The flag is cleared before the work, so one request causes exactly one replay.
            if (ChechSyncData)
            {
                ChechSyncData = false;

                // The buffered record is applied first (late position and state switch), then the
                // path move toward m_vecSyncPosition starts.
                CheckLastSyncData();

                DoSyncPos();
            }
        }

        /// <summary>
        /// 获取主状态
        /// </summary>
        /// <returns>主状态</returns>
        public EntityState GetMainState()
        {
            return m_stateMain;
        }
        /// <summary>
        /// 获取速度
        /// </summary>
        /// <returns>速度</returns>
        public Vector3 GetVel()
        {
            return m_vecCurVel;
        }
        /// <summary>
        /// 获取单位速度
        /// </summary>
        /// <returns>单位速度</returns>
        public Vector3 GetVelNormalized()
        {
            return m_vecCurVel.normalized;
        }

        /// <summary>
        /// 获取基础属性的跳跃速度
        /// </summary>
        /// <returns>跳跃速度</returns>
        public float GetCurJumpSpeed()
        {
			// Jump speed is the attribute value, stored as a double, cast to float and scaled by
			// jumpRadio.
			return (float)m_trunk.GetAttrDouble(AttrID.FA_JumpFrameSpeed) * jumpRadio;
        }
        /// <summary>
        /// 获取基础速度
        /// </summary>
        /// <returns>基础速度</returns>
        public Vector3 GetBaseVel()
        {
            return m_trunk.m_vecVelocity;
        }

        public void SetBaseVel(Vector3 vecVel)
        {
            m_trunk.m_vecVelocity = vecVel;
        }

        /// <summary>
        /// 获取行走速度
        /// </summary>
        /// <returns>行走速度</returns>
        public Vector3 GetWalkVel()
        {
            return m_trunk.m_vecWalkVelocity;
        }
        public void SetWalkVel(Vector3 vecVel)
        {
            m_trunk.m_vecWalkVelocity = vecVel;
        }

        public void ClearForceVel()
        {
            m_vecVelForceField = Vector3.zero;
        }

        public void ApplyForceVel(Vector3 vecForceVel)
        {
            m_vecVelForceField += vecForceVel;
        }
        /// <summary>
        /// 设置速度
        /// </summary>
        /// <param name="vecVel">速度</param>
        public void SetVel(Vector3 vecVel)
        {
            // Incoming velocity is scaled by 50/10000 (0.005). For example, (10000, 0, -2000)
            // becomes (50, 0, -10).
            m_vecCurVel = vecVel / 10000f * 50f;
        }
        /// <summary>
        /// 设置速度
        /// </summary>
        /// <param name="fVel">速度</param>
        public void SetVelX(float fVel)
        {
            // Unlike SetVel, x is written without scaling.
            m_vecCurVel.x = fVel;
        }
        /// <summary>
        /// 获取加速度
        /// </summary>
        /// <returns>加速度</returns>
        public virtual Vector3 GetAcc()
        {
            return m_vecAcc;
        }
        /// <summary>
        /// 设置加速度
        /// </summary>
        /// <param name="vecAcc">加速度</param>
        public virtual void SetAcc(Vector3 vecAcc)
        {
            m_vecAcc = vecAcc;
        }
        /// <summary>
        /// 设置是否倒地状态
        /// </summary>
        /// <param name="bInLay">是否倒地状态</param>
        public void SetInLay(Boolean bInLay)
        {
            m_bInLay = bInLay;
        }
        /// <summary>
        /// 是否在倒地状态
        /// </summary>
        /// <returns>是否在倒地状态</returns>
        public Boolean IsInLay()
        {
            return m_bInLay;
        }

        public Boolean IsHalt()
        {
            return m_bHalt;
        }

        public virtual Boolean IsCurrentAnimatorName(string strAniName)
        {
            return false;
        }
        public virtual string GetCurAniName()
        {
            return "";
        }
        /// <summary>
        /// 设置是否处于弹飞状态
        /// </summary>
        /// <param name="bInTheBounce">弹飞状态</param>
        public void SetInTheBounce(Boolean bInTheBounce)
        {
            m_bInBounce = bInTheBounce;
        }
        /// <summary>
        /// 是否处于弹飞状态
        /// </summary>
        /// <returns>是否弹飞状态</returns>
        public Boolean InTheBounce()
        {
            return m_bInBounce;
        }

        public void SetInTheAir(Boolean bInTheAir)
        {
            m_bInAir = bInTheAir;
        }
        public Boolean InTheAir()
        {
            return m_bInAir;
        }

        public Boolean InSliding()
        {
            return m_bSliding;
        }

        public float SlidPower()
        {
            return m_slideDrag;
        }

        public void SetInShakeFrame(Boolean bShakeFrame)
        {
            m_bShakeFrame = bShakeFrame;

            // Starting a shake snapshots the current position; ending a shake restores it.
            if (bShakeFrame)
            {
                m_vecPosition = GetPos();

                // Only the first shake of a run records the pre-shake position, because later
                // shakes find it non-zero.
                if (m_beforeShakePos == Vector3.zero)
                    m_beforeShakePos = m_vecPosition;
            }
            else
            {
                // Ending the shake returns to the snapshot and zeroes time, timer and frequency.
                SetPos(m_vecPosition);

                m_fShakeFrame = 0;
                m_fShakeTemp = 0;
                m_fShakeFre = 0;
            }
        }

        public void ReverShakePos()
        {
            // Compares squared distance, so the snap back happens only when the two positions are
            // within about 0.55 units (√0.3). For example, a 0.5 offset gives 0.25 < 0.3 and
            // snaps; a 0.6 offset gives 0.36 and does not.
            if (Vector3.SqrMagnitude(m_vecPosition - m_beforeShakePos) < 0.3f)
                SetPos(m_beforeShakePos);
        }

        public Boolean InShakeFrame()
        {
            return m_bShakeFrame;
        }

        public void SetInSlowFrame(Boolean bSlowFram)
        {
            m_bSlowFrame = bSlowFram;
        }

        public Boolean InSlowFrame()
        {
            return m_bSlowFrame;
        }

        public void SetGravScale(float scale)
        {
            // Sets both values, so a later OnResetGravityScale returns to this scale rather than
            // the default.
            m_fGravityScale = scale;

            m_fOldGravityScale = scale;
        }

        public void SetPos(Vector3 position)
        {
            if (m_mainTrans != null)
            {
                m_mainTrans.position = position;
            }
        }

        public void SetSyncPos(Vector3 pos, Boolean bFaceRight)
        {
            // Stores the target and facing, then starts the path move at once.
            m_vecSyncPosition = pos;
            m_bSyncFaceRight = bFaceRight;
            DoSyncPos();
        }

        public void DoSyncPos()
        {
            TryFindPathToPoint(m_vecSyncPosition);
        }

        public void SetSyncPosOK()
        {
            // Does nothing unless the world reports that sync is needed, or while the transform is
            // unbound.
            if (WorldManager.Instance().NeedSync() == false)
                return;

            if (m_mainTrans == null)
                return;

            // The current position becomes the sync target, so the move toward the old target is
            // settled; then the stored facing is applied.
            m_vecSyncPosition = m_mainTrans.position;

            SetFaceRight(m_bSyncFaceRight);
        }


        public virtual BeHitActing GetBeHitActing(String strActing)
        {
            return null;
        }


        public virtual BattleEntityActing GetActiveActing(String strActing)
        {
            return null;
        }

        public virtual Boolean CanKillTargNow(out DeadType type)
        {
            type = DeadType.Normal;

            return false;
        }


        /// <summary>
        /// Returns Vector3.zero when no transform is bound, which callers cannot tell apart from
        /// the world origin.
        /// </summary>
        public virtual Vector3 GetPos()
        {
            if (m_mainTrans != null)
            {
                return m_mainTrans.position;
            }

            return Vector3.zero;
        }




        public void DoShake(XplCommon.AttackPhysEffect.ShakeTar shakeTar, ShakeType type = ShakeType.Col)
        {
            // Copies time, distance and frequency from the shake target, then enters the shake,
            // which snapshots the position.
            m_fShakeFrame = shakeTar.m_nShakeTarTime;
            m_fShakeDis = shakeTar.m_nShakeTarDis;
            m_fShakeFre = shakeTar.m_nShakeTarFreq;
            m_shakeType = type;
            SetInShakeFrame(true);
        }

        public virtual Boolean PlayAnimate(string strAniModle, string strAniBox = "", float fSpeed = 1)
        {
            return true;
        }

        public virtual void ResetAniCtrl(string strName)
        {

        }
        public virtual void OnDoFlash(FlashParam paramFlash, EntityBase assignTarget)
        {
        }

        public void SetCurDamagaFlag(bool bIsFitBodyDamage = false)
        {
            m_bIsFitBodyDamage = bIsFitBodyDamage;
        }
        public bool GetCurDamageFlag()
        {
            return m_bIsFitBodyDamage;
        }

        public void SetCurDamage(SkillLevelBaseData skillBaseData, DynamicSkillDataByLevel skillDataByLevel,int nSkillLevel, int copyItemID = 0, int copyitemStarLv = 0)
        {
            m_curSkillBaseData = skillBaseData;

            m_curSkillDataByLevel = skillDataByLevel;

            m_nCurSkillLevel = nSkillLevel;

            m_nCopyItemID = copyItemID;

            m_nCopyItemStarLv = copyitemStarLv;
        }

        public virtual SAttackPower GetDamage(String strIndex = null)
        {
            return null;
        }

        public virtual void SetScaleSpeed(float fScaleSpeed)
        {
        }
        /// <summary>
        /// 减速
        /// </summary>
        /// <param name="fDurate">持续时间</param>
        /// <param name="fSlowSpeed">减速速率</param>
        public virtual void SlowDown(float fDurate, float fSlowSpeed, bool bKeepSlowDown = false)
        {
        }
        /// <summary>
        /// 减速(帧数)
        /// </summary>
        public virtual void SlowDown(int nFrame, float fSlowSpeed)
        {

        }
        /// <summary>
        /// 被攻击
        /// </summary>
        /// <param name="enAttacker">攻击者</param>
        /// <param name="enOwner">攻击者的主人</param>
        /// <param name="phys">体素判定数据</param>
        /// <param name="bIsSameDir">两者是否同向</param>
        /// <param name="eEleType">元素类型</param>
        public virtual void BeAttack(ref AnimatedEntity enAttacker,
                                        ref AnimatedEntity enOwner,
                                        ref XplCommon.AttackPhysEffect phys,
                                        Boolean bIsSameDir = false, 
                                        ElementType eEleType = ElementType.None)
        {
            Single fShakeDis = 0;

            // The shake distance takes its sign from the attacker's facing: positive when facing
            // right, negative otherwise.
            if (enAttacker.FaceRight())
                fShakeDis = phys.m_oShakeTar.m_nShakeTarDis;
            else
                fShakeDis = -phys.m_oShakeTar.m_nShakeTarDis;

            // Both BeAttack overloads end by shaking with the collision shake type, using the
            // hit's shake target.
            DoShake(phys.m_oShakeTar, ShakeType.Col);
        }

        /// <summary>
        /// 其他的体素判定方式
        /// </summary>
        /// <param name="enAttacker">体素判定攻击者</param>
        /// <param name="phys">体素判定数据</param>
        public virtual void BeAttack(ref AnimatedEntity enAttacker,
                                        ref XplCommon.AttackPhysEffect phys)
        {
            Single fShakeDis = 0;

            if (enAttacker.FaceRight())
                fShakeDis = phys.m_oShakeTar.m_nShakeTarDis;
            else
                fShakeDis = -phys.m_oShakeTar.m_nShakeTarDis;

            DoShake(phys.m_oShakeTar, ShakeType.Col);
        }
        /// <summary>
        /// 通用受击处理
        /// </summary>
        /// <param name="enAttacker">攻击方</param>
        /// <param name="enOwner">攻击方主人</param>
        /// <param name="phys">受击</param>
        /// <param name="fYZRate">伤害受击值比例</param>
        /// <param name="eEleType">元素类型</param>
        public virtual void BeAttack_Common(ref AnimatedEntity enAttacker,
                                            ref AnimatedEntity enOwner,
                                            ref XplCommon.AttackPhysEffect phys,
                                            float fYZRate = 1,
                                            ElementType eEleType = ElementType.None)
        {

        }

        /// <summary>
        /// 通用受击处理
        /// </summary>
        /// <param name="enAttacker">攻击方</param>
        /// <param name="phys">受击</param>
        /// <param name="fYZRate">伤害受击值比例</param>
        public virtual void BeAttack_Common(ref AnimatedEntity enAttacker,
                                            ref XplCommon.AttackPhysEffect phys,
                                            float fYZRate = 1)
        {

        }

        /// <summary>
        /// 反击处理
        /// </summary>
        /// <param name="enOwner">反击目标</param>
        /// <param name="phys">受击</param>
        public virtual void BeAttack_Backlash(ref AnimatedEntity enAttacker,
                                            ref AnimatedEntity enOwner,
                                            ref XplCommon.AttackPhysEffect phys)
        {

        }

        public virtual void BeParrySuc(ref AnimatedEntity enAttacker, String strHitAct)
        {

        }
		
		public virtual bool PlayAction(ExtActing action)
		{
            return true;
		}

        public virtual bool PlayAction(Acting action)
        {
            return true;
        }
		
        public virtual bool DoAct(String strActName)
        {
            return true;
        }

		protected virtual void DoHitAction(String strAction, EntityBase enAttackOwer)
		{

		}
		
		protected virtual bool DoAction(String strAction)
		{
			return true;
		}
        /// <summary>
        /// 执行弹飞
        /// </summary>
        /// <param name="nBounceCount">弹飞次数</param>
        /// <param name="attackerNetID">攻击者的netid</param>
        public virtual void DoBounce(int nBounceCount, long attackerNetID, bool bIsHitBack = false, string strBounceName = null, string strHitBackBounceName = null)
        {

        }
		
        public virtual void DoLayCommon(long attackerNetID = 0, Boolean bIsHitBack = false)
        {

        }

        /// <summary>
        /// Runs the same summon reset and child messages as the end of DoDead, without switching
        /// state or setting the alive flag.
        /// </summary>
        public void NtfDoDead()
        {
            /*召唤死亡时,重置召唤状态*/
            OnSummonEntity(CommanderType.ct_Delete);
            m_trunk.ProcessMsg(65547, MsgDispatchDir.DispatchToChild);
            m_trunk.ProcessMsg(146, MsgDispatchDir.DispatchToChild);
        }
        /// <param name="type">死亡类型</param>
        /// <param name="entiy">击杀目标者</param>
        /// <param name="bSync">是否同步</param>
        public virtual void DoDead(DeadType type, EntityBase entiy = null, bool bSync = true)
        {
            // Remote entities return at once, so only a local entity becomes Dying, switches to
            // the dead state and broadcasts the death.
            if (m_trunk.IsRemote)  return;
            m_trunk.SetAliveFlag(eDeathORAlive.Dying);
            if (m_stateMain != null)
                m_stateMain.GotoSubState((int)EntityStateType.EST_Dead);

            // The recovery hook runs only when a killer is given; it is empty here.
            if (entiy != null)
            {
                TryDeadForHeroRecover(entiy);
            }
			
			/*召唤死亡时,重置召唤状态*/
			OnSummonEntity(CommanderType.ct_Delete);

            // Uses Equals against the killer, so this door message goes out only when the entity
            // is passed as its own killer.
            if (this.m_trunk.Equals(entiy))
            {
                WorldManager.Instance().GetCurEntityMgr().DispatchDoorMsg(25, m_trunk);
            }
            // An enemy of the hero killed: the kill notice goes up through the entity manager to the scene.
            EntityManager mgr = WorldManager.Instance().GetCurEntityMgr();
            EntityBase hero = mgr.GetCurHero();
            if (hero != null && BattleInfoDefine.GetCampRelationShip(hero.GetKindOfCamp(), m_trunk.GetKindOfCamp()) == eCampRelationship.ATTACK)
                mgr.ProcessMsg<EntityBase>(25, m_trunk, MsgDispatchDir.DISPATCH_TO_PARENT);

            // The same two child messages as NtfDoDead. Init binds 146 to OnClearEffect.
            m_trunk.ProcessMsg(65547, MsgDispatchDir.DispatchToChild);
            m_trunk.ProcessMsg(146, MsgDispatchDir.DispatchToChild);
            // The team hears of the death (a dead hero of the player is swapped out).
            Global.Messenger.Broadcast<object>(DgMsgID.SomeoneDie, m_trunk);
        }
        /// <summary>
        /// 英雄死亡回血
        /// </summary>
        /// <param name="entity">攻击者</param>
        public void TryDeadForHeroRecover(EntityBase entity)
        {

        }

        /// <summary>
        /// Clears the counter-attack flag first, so each call uses it up. Every path through this
        /// method returns false.
        /// </summary>
        public bool DoCounterAttack()
        {
            _IsCounterAttack = false;

            if (WorldManager.Instance().IsInScenario())
                return false;

            if (!m_trunk.IsAlive())
                return false;

            int InputKey = m_trunk.GetShockOrCounterID();

            return false;
        }


        public void DoShockAround(float fShockRad)
        {
            WorldManager.Instance().GetCurEntityMgr().FallEnemyAround((m_trunk as AnimatedEntity), fShockRad);
        }


        /// <summary>
        /// Sets Dying, then picks the dead type from bEnable: Stamp when true, Nothing when false.
        /// DoDead sets Dying again and returns early for remote entities.
        /// </summary>
        public void DoKill_Local()
        {
            m_trunk.SetAliveFlag(eDeathORAlive.Dying);

            if (bEnable)
            {
                DoDead(DeadType.Stamp);
            }
            else
            {
                DoDead(DeadType.Nothing);
            }
        }

        public void GotoBerserk()
        {

        }

        public virtual void playAudioByID(string soundId, bool bCanBreak = true)
        {

        }

        /// <summary>
        /// 开始弹飞
        /// </summary>
        public virtual void StartBounce()
        {

        }

        /// <summary>
        /// 结束弹飞
        /// </summary>
        public virtual void EndBounce()
        {

        }
        /// <summary>
        /// 开始滑行
        /// </summary>
        public virtual void StartSliding()
        {

        }
        /// <summary>
        /// 开始滑行
        /// </summary>
        public virtual void StartSliding(float fSlidePower)
        {

        }
        /// <summary>
        /// 开始滑行
        /// </summary>
        public virtual void StartSliding(float fSlidePower, float fSpeed, float fSpeedZ = 0)
        {

        }
        /// <summary>
        /// 结束滑行
        /// </summary>
        public virtual void EndSliding()
        {

        }

        /// <summary>
        /// Zeros velocity and the x and z acceleration but keeps y acceleration, and ends sliding.
        /// StopPhisycalTranslate instead keeps z and leaves sliding alone.
        /// </summary>
        public virtual void StopPhisycalTrans()
        {
            m_vecCurVel = Vector3.zero;
            m_vecAcc.x = 0;
            m_vecAcc.z = 0;
            m_bSliding = false;
        }

        public virtual void SetFreezeMove(Boolean bFreeze)
        {
			// Halt is applied before the freeze flag changes. SetHalt is empty here.
			SetHalt(bFreeze);
			
			m_bFreezeMove = bFreeze;
        }

        public virtual void SetHalt(Boolean bHalt)
        {

        }


        public virtual void StartJump(float fJumpSpeed)
        {
			
        }


        public virtual void StartDoAttract(Vector3 vecCentralPoint)
        {

        }

        public virtual void EndDoAttract()
        {

        }

        public virtual void StartBerserk()
        {

        }

        public virtual void StopBerserk()
        {

        }

        public virtual void StartExplode()
        {
            
        }

        public virtual void StopExplode()
        {

        }

        public virtual void TryStopExplodeWhileSkillEnd()
        { 
            
        }

        public int GetSlowDownRatio()
        {
			return 1;
        }
        public int GetSlowDwonTargetRatio()
        {
			return 1;
        }

        public virtual Boolean IsInExplode()
        {
            return false;
        }
		
        public int GetCommonAckRatio()
        {
			return 1;
        }
		
		public int GetSkillAckRatio()
        {
			return 1;
        }

        public virtual void ClearEffectData()
        {
            // The lookup lists are emptied first; then each non-null tracked effect is removed
            // through EffectManager, and the master list is cleared last.
            m_dictNeedClearWhileAniEnd.Clear();
            m_listNeedSlowByAni.Clear();
            m_listNeedClearWhileStateEnd.Clear();

            for (int i = 0; i < m_listAllEffect.Count; ++i)
            {
                if (null != m_listAllEffect[i])
                    EffectManager.Instance().RemoveEffect(m_listAllEffect[i]);
            }
            m_listAllEffect.Clear();
        }

        public void OnEntityStateEnd()
        {
            // Effects are only deactivated, not removed through EffectManager, and the list is
            // then emptied.
            if (null != m_listNeedClearWhileStateEnd && m_listNeedClearWhileStateEnd.Count > 0)
            {
                for (int i = 0; i < m_listNeedClearWhileStateEnd.Count; ++i)
                {
                    m_listNeedClearWhileStateEnd[i].SetActive(false);
                }
                m_listNeedClearWhileStateEnd.Clear();
            }
        }

        public virtual bool CaculateMissileParamByDisc(ref XplMissileLaunch.StructMissileLaunch.MissileParamData MissileLaunch, ref SMissleLaunchingParam Param)
        {
            return true;
        }

        public virtual void OnSummonEntity(CommanderType type, int skillID = 0)
        {
            // Summon creation and removal are delegated to the entity manager, with this entity as
            // the owner.
            WorldManager.Instance().GetCurEntityMgr().CreateSummonCreature(type, skillID, m_trunk);
        }

        public virtual void OnSummonEntityLoacal(List<SSummonInfo> listSummonInfo, uint skillID)
        {
            // Facing is read once, so every creature in the batch is mirrored the same way; all
            // creatures go into one parameter object.
            bool bFaceRight = m_trunk.FaceRight();
            SSummonEntityParam summonParam = new SSummonEntityParam();

            for (int i = 0; i < listSummonInfo.Count; ++i)
            {
                SSummonInfo info = listSummonInfo[i];
                Vector3 vecBornPos = VisualExtension.ToVector3(LSDataHelper.LSVector2U3DVector(info.vecBornPos));
                SCreatureInfo creatureInfo = new SCreatureInfo();

                // The born offset is mirrored when facing right. For example, an offset of (2, 0,
                // 1) becomes (-2, 0, 1) before the owner's position is added.
                if (bFaceRight)
                    vecBornPos.x *= -1f;

                vecBornPos += m_trunk.GetPos();
                // A blocked spawn point falls back to the owner's own position. The point is
                // passed by ref, so the check can also change it.
                if (WorldManager.Instance().pickManager.PointBeBlocked(ref vecBornPos))
                    vecBornPos = m_trunk.GetPos();

                creatureInfo.vecPos = LSDataHelper.U3DVector2LSVector(VisualExtension.ToLVector3(vecBornPos));
                creatureInfo.nTplID = info.nSummonTemplateID;
                creatureInfo.strSummonName = info.strMonsterName;
                creatureInfo.nAttrExtendRatio = info.nSummonAttrExtendRatio;
                creatureInfo.lifeTime = info.nSummonMaxTime;
                creatureInfo.bMonsterFollowMaster = info.bMonsterFollowMaster;
                creatureInfo.bMonsterFollowMasterFace = info.bMonsterFollowMasterFace;
                creatureInfo.nMaxCount = info.nSummonMaxCount;
                creatureInfo.isLockPath = info.IsLockPath;
                creatureInfo.triggerSkillID = info.TriggerSkillID;
                creatureInfo.lockPathSpeed = info.LockPathSpeed;
                // ToArray makes a copy, so later changes to the summon info's list do not reach
                // the creature info.
                creatureInfo.listbornParam = new List<BornParam>(info.listbornParam.ToArray());
                // The creature starts with the invalid net ID marker.
                creatureInfo.nNetID = GlobleDefine.InValid_Net_ID;

                summonParam.listCreatureInfo.Add(creatureInfo);
            }

            summonParam.OwnerID = m_trunk.NetID;
            summonParam.OwnerTplID = m_trunk.TemplateID;
            summonParam.skillID = skillID;
            // The count equals the number of entries in the input list.
            summonParam.creatureCount = listSummonInfo.Count;

            WorldManager.Instance().GetCurEntityMgr().OnCreateSummonEntity(summonParam, m_trunk);
        }

        public Boolean GetAudioIsPlaying()
        {
            if (m_audio != null)
                return m_audio.isPlaying;
            return false;
        }

        public virtual void PlayAudio(String strAudioID, Boolean bCanBreak = true)
        {
            // A busy source is not interrupted: the call returns while audio is playing, whatever
            // bCanBreak says.
            if (m_audio != null && m_audio.isPlaying)
                return;

            (AudioManager.Instance as CAudioManager).PlayAudioByID(strAudioID, m_audio, bCanBreak);

            // Pitch is reset to 1 after playing. With no audio source, the template ID is logged.
            if (m_audio != null)
                m_audio.pitch = 1;
            else if (m_trunk != null)
            {
                LSLog.LogError(string.Format("PlayAudio:templateID:{0}", m_trunk.TemplateID));
            }
        }
        public virtual void PlayAudioVoice(String strAudioID, Boolean bCanBreak = true)
        {
            (AudioManager.Instance as CAudioManager).PlayAudioByID(strAudioID, m_audioVoice, bCanBreak);

            // Pitch and the error log check m_audio, not the voice source used for playback.
            if (m_audio != null)
                m_audio.pitch = 1;
            else if (m_trunk != null)
            {
                LSLog.LogError(string.Format("PlayAudio:templateID:{0}", m_trunk.TemplateID));
            }

        }

        public virtual void PlayHitCrackAudio(String strAudioID)
        {
            (AudioManager.Instance as CAudioManager).PlayHitCrackAudioByID(strAudioID, m_audio);

            if (m_audio != null)
                m_audio.pitch = 1;
        }
		
		public virtual void PlayHitCrack(int nHitType, int nRoleMat, List<String> listEffect, ref Vector3 vecPos)
        {
            // The table effect for this hit type and material takes priority. Only when it is
            // empty and a list is given are the listed effects played, each at the same position.
            string strEffect = m_dataCommon.GetHitEffect(nHitType, nRoleMat);

            if (string.IsNullOrEmpty(strEffect) && listEffect != null)
            {
                foreach (String strEff in listEffect)
                {
                    PlayHitCrackEffect(strEff, ref vecPos, false, null, 1f);
                }
            }
            else
            {
                PlayHitCrackEffect(strEffect, ref vecPos, false, null, 1f);
            }
        }
		
		public virtual void PlayHitCrack(int nHitType, int nRoleMat, string strEffectID, ref Vector3 vecPos)
        {
            PlayHitCrackEffect(strEffectID, ref vecPos, false, null, 1f);
        }

        /// <summary>
        /// 播放特效
        /// </summary>
        /// <param name="nEffect">效果ID</param> 
        /// <param name="vecPos">位置</param> 
        /// <param name="bFollow">是否跟随</param>  
        /// <param name="followTag">跟随目标</param> 
        /// <returns>效果对象</returns>
        public virtual EffectPlayer PlayHitCrackEffect(String nEffect,
                                                    ref Vector3 vecPos,
                                                    bool bFollow = false,
                                                    Transform followTag = null,
                                                    float fScale = 1f)
        {
            // The effect gets the entity's facing and bone reversal and is marked as a hit crack.
            // Its scale is the entity scale times fScale; for example, 1.5 × 2 gives 3.
            sEffectInit InitParam = sEffectInit.Clear;
            InitParam.vecPos = VisualExtension.ToLVector3(vecPos);
            InitParam.bFollow = bFollow;
            InitParam.transFollowTarg = followTag;
            InitParam.bFaceRight = this.FaceRight();
            InitParam.bReversBone = m_trunk.ReversBone;
            InitParam.bIsHitCrackEffect = true;
            InitParam.fScale = m_trunk.GetScale();
            InitParam.fScale *= fScale;
            // No LSEntity is passed, so the effect is not tied to an entity; it follows only
            // through transFollowTarg.
            return EffectManager.Instance().ActiveEffect(nEffect, (LSEntity)null, ref InitParam);
        }
		
		public virtual EffectPlayer PlayEffect(String nEffect,
                                                    Vector3 vecPos,
                                                    bool bFollow = false,
                                                    Transform followTag = null,
                                                    float fScale = 1f)
        {
            // Same setup as PlayHitCrackEffect, but the position is passed by value and the hit
            // crack flag is not set.
            sEffectInit InitParam = sEffectInit.Clear;
            InitParam.vecPos = VisualExtension.ToLVector3(vecPos);
            InitParam.bFollow = bFollow;
            InitParam.transFollowTarg = followTag;
            InitParam.bFaceRight = this.FaceRight();
            InitParam.bReversBone = m_trunk.ReversBone;
            InitParam.fScale = m_trunk.GetScale();
            InitParam.fScale *= fScale;
            return EffectManager.Instance().ActiveEffect(nEffect, (LSEntity)null, ref InitParam);
        }
        /// <summary>
        /// 播放飞掉的特效
        /// </summary>
        /// <param name="effectParam">飞行物体</param>
        /// <returns>返回激活的特效</returns>
        public EffectPlayer ActiveMissileEffect(SEffectPlay effectParam)
        {
            // An empty or null effect ID plays nothing and returns null.
            if (!string.IsNullOrEmpty(effectParam.strEffectID))
            {
                sEffectInit InitParam = sEffectInit.Clear;
                InitParam.bFollow = effectParam.bFollow;
                // Follows this entity's transform only when the play parameters ask for it.
                InitParam.transFollowTarg = effectParam.bFollow ? m_mainTrans : null;
                InitParam.vecPos = VisualExtension.ToLVector3(GetPos());
                var vec = VisualExtension.ToVector3(InitParam.vecPos);
                InitParam.vecPos.y = WorldManager.Instance().pickManager.CalculatePointHeigh(ref vec); // 为了保证特效不被卡在地面，需要出生时就对其地表检测
                // The relative offset is stored as a separate delta from the ground-snapped base
                // position.
                InitParam.vecDeltaPos = effectParam.RelatePos;
                InitParam.fScale = m_trunk.GetScale();
                return EffectManager.Instance().ActiveEffect(effectParam.strEffectID, (LSEntity)null, ref InitParam);
            }
            return null;
        }

        //激活特定的技能效果【将动作表,技能效果表分离之后的必定操作】
        public virtual EffectPlayer ActiveSkillEffect(byte nEffectID)
        {
            return null;
        }
        /// <summary>
        /// 激活效果
        /// </summary>
        /// <param name="effectParam"></param>
        public virtual EffectPlayer ActiveEffect(ref SEffectPlay effectParam)
        {

            return null;
        }
        /// <summary>
        /// 方向
        /// </summary>
        /// <returns>朝向</returns>
        public virtual Boolean FaceRight()
        {
            // Reports false (left) when no parent entity is bound.
            if (m_trunk != null)
            {
                return m_trunk.FaceRight();
            }
            return false;
        }
        /// <summary>
        /// 设置朝向
        /// </summary>
        /// <param name="bRight">朝向</param>
        public virtual void SetFaceRight(bool bRight)
        {
            if (m_trunk != null)
            {
                m_trunk.SetFaceRight(bRight);
            }
        }
        /// <summary>
        /// 朝向方向
        /// </summary>
        /// <param name="vecDir">方向</param>
        public virtual void SetFaceRight(Vector3 vecDir)
        {
        }

        public virtual void SetAirStay(Boolean bStayAir, Boolean bLockPosition = false)
        {
            return;
        }

        public virtual void SetAirStayTime(float fTime)
        {

        }

        public virtual Boolean GetAirStay()
        {
            return false;
        }

        public Boolean TryFindPathToPoint(NpcEntity target, Vector3 vecPos, PathWay pathWay = PathWay.PathInSkill, Boolean bNeedFacePosition = true, PathType pathtype = PathType.PathTypeNormal)
        {
            // This overload never moves and always returns false.
            return false;
        }

        public void TryFindPathToPointHandler(Vector3 vecPos, PathWay pathWay = PathWay.PathInSkill,
                                                                            Boolean bNeedFacePosition = true, PathType pathtype = PathType.PathTypeNormal)
        {
            // Message handler that forwards to the point-based TryFindPathToPoint and drops its
            // result.
            TryFindPathToPoint(vecPos, pathWay, bNeedFacePosition, pathtype);
        }

        public Boolean TryFindPathToPoint(Vector3 vecPos, PathWay pathWay = PathWay.PathInSkill,
                                                                            Boolean bNeedFacePosition = true, PathType pathtype = PathType.PathTypeNormal)
        {
            // Fails without a state machine or when the entity is not a CharacterEntity; otherwise
            // it starts the move and returns true without checking whether the point can be
            // reached.
            if (m_stateMain == null)
                return false;

            // The stage's ground is a flat walk grid: the path is the straight line, walked (or
            // run) by direct input until the point is reached (see UpdatePathMove).
            CharacterEntity entity = m_trunk as CharacterEntity;
            if (entity == null)
                return false;
            Vector3 vecDir = vecPos - m_trunk.GetPos();
            // Only the horizontal direction steers the move; height differences are flattened out.
            vecDir.y = 0f;
            m_bPathMove = true;
            m_vecPathDest = vecPos;
            // Only PathWay.Running makes the move run; every other way walks.
            m_bPathRun = pathWay == PathWay.Running;
            entity.DirectInput(vecDir.normalized, m_bPathRun);
            return true;
        }

        /// <summary>
        /// A path move stops at its point (or when the entity no longer walks or runs) and tells
        /// the entity's AI the move's end.
        /// </summary>
        private void UpdatePathMove()
        {
            if (!m_bPathMove)
                return;
            Vector3 vecDir = m_vecPathDest - m_trunk.GetPos();
            vecDir.y = 0f;
            FindPathResult result = FindPathResult.Success;
            // Within 0.3 horizontal units of the target counts as arrival, with result Success.
            // For example, 5 units away keeps steering; 0.2 away stops the move.
            if (vecDir.magnitude > 0.3f)
            {
                EntityStateType nState = m_stateMain.GetCurrentChildStateID();
                // Steering continues only while the entity is still walking or running; any other
                // state ends the move with result Break.
                if (nState == EntityStateType.EST_Walk || nState == EntityStateType.EST_Run)
                {
                    ((CharacterEntity)m_trunk).DirectInput(vecDir.normalized, m_bPathRun);
                    return;
                }
                result = FindPathResult.Break;
            }
            // The move ends: the flag is cleared, the input is zeroed, and the result is sent down
            // to the children.
            m_bPathMove = false;
            ((CharacterEntity)m_trunk).DirectInput(Vector3.zero, false);
            m_trunk.ProcessMsg<FindPathResult>((int)MsgID.MSG_MOVEEND, result, MsgDispatchDir.MSGDD_DOWN);
        }

        public void PlayHurtedVoc()
        {
            // Goes through PlayAudio, so the hurt voice is skipped while the source is busy.
            PlayAudio(m_trunk.GetAttrComp().GetAttrStr(AttrID.FS_HurtVoice));
        }

        /// <summary>
        /// A skill key starts its skill; other keys go to the running entity state.
        /// </summary>
        public void OnKeyDown(InputKeyDefine input)
        {
            // A key that starts the attack is used up; other keys go to the current child state,
            // if any.
            if (m_stateMain == null || RequestUseSkill(input))
                return;
            if (m_stateMain.GetCurrentChildState() != null)
                m_stateMain.GetCurrentChildState().OnKeyDown(input);
        }

        /// <summary>
        /// The normal attack key strikes with the entity's first skill (its attack state), from
        /// standing, walking or running only.
        /// </summary>
        public bool RequestUseSkill(InputKeyDefine Input)
        {
            // Only the normal and attack keys can start the skill.
            if (Input != InputKeyDefine.Key_Normal && Input != InputKeyDefine.Attack)
                return false;
            // The skill comes from index 0 of the entity's skills.
            int nSkillID = m_trunk.GetAttrComp().GetSkillIDByIndex(0);
            EntityStateType nState = m_stateMain.GetCurrentChildStateID();
            // Refused when that slot holds no valid skill or when the entity is not idle, walking
            // or running.
            if (nSkillID == GlobleDefine.SKL_INVALID || (nState != EntityStateType.EST_Idle
                && nState != EntityStateType.EST_Walk && nState != EntityStateType.EST_Run))
                return false;
            // The skill ID is passed as the attack state's parameter, and the transition's result
            // is returned.
            return m_stateMain.GotoSubState((int)EntityStateType.EST_Attack, new object[] { nSkillID });
        }

        // 设置该动作下所有效果的朝向
        public void DoEffectFaceRight(bool bFaceRight)
        {
            // Null entries are skipped.
            for (int i = 0; i < m_listAllEffect.Count; ++i)
            {
                if (null == m_listAllEffect[i])
                    continue;

                m_listAllEffect[i].SetEffectFaceRight(bFaceRight);
            }
        }

        // 全局减速
        public virtual void SetSlowSpeed(float fValue)
        {

        }
        public void MakeEffectSlow(float fSpeed)
        {
            for (int i = 0; i < m_listNeedSlowByAni.Count; ++i)
            {
                if (null == m_listNeedSlowByAni[i])
                    continue;

                // Only effects registered for animation-based slowdown are rescaled.
                m_listNeedSlowByAni[i].DoSpeedScale(fSpeed);
            }
        }

        public void OnClearEffect()
        {
            ClearEffectData();
        }

        public void OnSlowEffectDelete(object obj)
        {
            // Removes the effect from the slow list and the master list only; the state-end list
            // and the keyed lists keep any copies. The cast throws if obj is not an EffectPlayer.
            if (m_listNeedSlowByAni.Contains((EffectPlayer)obj))
            {
                m_listNeedSlowByAni.Remove((EffectPlayer)obj);
            }
            if (m_listAllEffect.Contains((EffectPlayer)obj))
            {
                m_listAllEffect.Remove((EffectPlayer)obj);
            }
        }

        public void OnBuffForcWalk(bool bForce)
        {
            ForcWalk = bForce;

            // Forcing walk turns a run into a walk. Lifting the force turns any walk into a run,
            // including a walk that was not forced.
            if (bForce)
            {
                if (m_stateMain.GetCurrentChildStateID() == EntityStateType.EST_Run)
                {
                    m_stateMain.GotoSubState((int)EntityStateType.EST_Walk);
                }
            }
            else
            {
                if (m_stateMain.GetCurrentChildStateID() == EntityStateType.EST_Walk)
                {
                    m_stateMain.GotoSubState((int)EntityStateType.EST_Run);
                }
            }
        }

        public void OnActiveHeroLeave(object param)
        {
            // Sends the entity to the dead state and clears the event return flag.
            m_stateMain.GotoSubState((int)EntityStateType.EST_Dead);

            SetDoEventReturnFlag(false);
        }

        public void OnAddGravityScale(float fValue)
        {
            // Additive, so repeated messages stack on top of the current value.
            m_fGravityScale += fValue;
        }

        public void OnResetGravityScale()
        {
            m_fGravityScale = m_fOldGravityScale;
        }

        public void StopPhisycalTranslate()
        {
            // Zeros velocity and the x and y acceleration; z acceleration and the sliding flag are
            // kept.
            m_vecCurVel = Vector3.zero;
            m_vecAcc.x = 0;
            m_vecAcc.y = 0;
        }

        public void TrySwopHero()
        {
            if (m_trunk != null)
            {
                // During a skill the entity becomes god, is flagged for swapping and is told
                // through a message; otherwise it is sent another message, hidden and disabled.
                if (m_trunk.IsInSkillState())
                {
                    m_trunk.SetGod(true);
                    m_trunk.SetSwopHeroFlag(true);
                    m_trunk.ProcessMsg(66822, MsgDispatchDir.DispatchToChild);
                }
                else
                {
                    m_trunk.ProcessMsg(65600, MsgDispatchDir.DispatchToChild);
                    m_trunk.SetRender(false);
                    m_trunk.SetEnable(false);
                }
            }
        }

        public virtual int GetBerserkKeepTime()
        {
            return 0;
        }

        public void DoDirInput(Vector3 vecSpeed, bool bChangeFace = true)
        {
            // The velocity goes through SetVel, so it is scaled by 0.005.
            SetVel(vecSpeed);

            m_bChangeFace = bChangeFace;
            if (m_bChangeFace)
            {
                // Facing follows the input except in the quick-run game and quick-run copy modes.
                // SetFaceRight(Vector3) is empty here.
                if (!WorldManager.Instance().IsInQuickRunGame() && !WorldManager.Instance().IsInQuickRunCopy())
                    SetFaceRight(vecSpeed);
            }
        }

        public void CheckLastSyncData()
        {
            // One-shot: the active flag is cleared before the record is applied, so it is never
            // replayed twice.
            if (m_lastData.bActive)
            {
                m_lastData.bActive = false;

                // Applied without smoothing (the position is set in LateUpdate), then the synced
                // state is entered.
                DoCommonData(m_lastData.coData, false);

                DoNtfSwitchState(m_lastData.coData);
            }
        }

        public void DoKeepIdleOrRun(SyncCommonData data)
        {
            if (data != null)
            {
                // Position is written in LateUpdate. Velocity goes through SetVel's scaling, so
                // sync values use the same units as DoDirInput.
                SetLatePos(LSDataHelper.ParseToVector(data.pos).ToVector3());
                SetVel(LSDataHelper.ParseToVector(data.vel).ToVector3());
                SetAcc(LSDataHelper.ParseToVector(data.acc).ToVector3());
                SetFaceRight(data.bFaceRight);

                if (data.bSliding)
                {
                    StartSliding(data.fSlidPower);
                }

                // Of all synced states, only death is forced here, and only when the entity is not
                // already in that state.
                if (data.state_id == (int)EntityStateType.EST_Dead)
                {
                    if (!data.state_id.Equals((int)m_stateMain.GetCurrentChildStateID()))
                        m_stateMain.GotoSubState(data.state_id);
                }

                // Marks the team manager's forced sync as finished, but only for the entity the
                // current player uses.
                SetForceSyncOnceFinished();
            }
        }

        private void SetForceSyncOnceFinished()
        {
            if (null != m_trunk)
            {
                if (m_trunk.IsCurPlayerUse)
                    WorldManager.ms_TeamMgr.IsForceSyncOnceFinished = true;
            }
        }

        // 解决同步延时后的移动问题
        public override void LateUpdate()
        {
            // The base runs first; then the pending synced position overrides any movement made
            // this frame.
            base.LateUpdate();

            LateUpdatePos();
        }

        // 强制同步检查裁定条件
        private void CheckForceSync(SyncCommonData data)
        {
            // Needs a current copy with a force-sync referee, a bound entity and PK module data;
            // otherwise no check is made.
            if (null == WorldManager.Instance().GetCurCopy())
                return;

            if (null == WorldManager.Instance().GetCurCopy().g_ForceSyncReferee)
                return;

            if (null == m_trunk)
                return;

            PkModuleData modData = DataLayer.Instance.pkModuleData;

            if (null == modData)
                return;

            float horJudge = 0;
            float verJudge = 0;

            // Distance limits come from the PK data for this player's team ping.
            long ping = WorldManager.Instance().GetCurEntityMgr().GetPlayerTeamPing(m_trunk.PlayerGuid);
            modData.GetForceSyncJudgeDis(ping, ref horJudge, ref verJudge);

            // The check runs only when both limits are positive.
            if (horJudge > 0 && verJudge > 0)
            {
                Vector3 myPos = GetPos();
                Vector3 oppPos = LSDataHelper.ParseToVector(data.pos).ToVector3();

                float disX = System.Math.Abs(myPos.x - oppPos.x);
                float disZ = System.Math.Abs(myPos.z - oppPos.z);
                // Axes are checked separately and y is ignored. For example, with limits of 1 and
                // 0.5, offsets of 0.8 in x and 0.7 in z break the z limit and trigger the
                // broadcast.
                if (disX > horJudge || disZ > verJudge)
                    Global.Messenger.Broadcast<long>(DgMsgID.MgrEvent_PlayerPosForceSync, m_trunk.PlayerGuid);
            }
        }

        public void DoCommonData(SyncCommonData data, bool smoothMove = false)
        {
            if (data != null)
            {
                // Smooth sync paths toward the position; otherwise the position is set in
                // LateUpdate.
                if (smoothMove)
                    SetSyncPos(LSDataHelper.ParseToVector(data.pos).ToVector3(), data.bFaceRight);
                else
                {
                    SetLatePos(LSDataHelper.ParseToVector(data.pos).ToVector3());
                    if (this.m_trunk is CharacterEntity)
                    { 
                    }  
                }

                // Velocity, acceleration, facing and sliding are applied in both cases.
                SetVel(LSDataHelper.ParseToVector(data.vel).ToVector3());
                SetAcc(LSDataHelper.ParseToVector(data.acc).ToVector3());
                SetFaceRight(data.bFaceRight);

                if (data.bSliding)
                {
                    StartSliding(data.fSlidPower);
                }
            }
        }

        private void SetLatePos(Vector3 vecPos)
        {
            // Only the last call before LateUpdate takes effect.
            lateUpdatePos = vecPos;
            needLateUpdatePos = true;
        }

        private void LateUpdatePos()
        {
            if (needLateUpdatePos)
            {
                SetPos(lateUpdatePos);
                needLateUpdatePos = false;
            }
        }

        protected Vector3 lateUpdatePos = Vector3.zero;
        protected Boolean needLateUpdatePos = false;

        void DoNtfSwitchState(SyncCommonData data)
        {
            object[] param = null;
            // The optional state parameters arrive as bytes and are read with DataUtil; with no
            // bytes, the state is entered with null parameters.
            if (data.param != null)
            {
                MemoryStream st = new MemoryStream(data.param);
                BinaryReader br = new BinaryReader(st);
                param = DataUtil.Read(br);
                st = null;
                br = null;
            }

            // The state switch always happens, even when the entity is already in that state.
            m_stateMain.GotoSubState(data.state_id, param);
        }

        public float GetSlowDownTimeLeft()
        {
            return m_fSlowDurate;
        }
        public int GetFullSlowDownCount()
        {
            return m_nFullSlowDownCount;
        }

        public void ResetFullSlowDownCount()
        {
            m_nFullSlowDownCount = 0;
        }



        protected void IncreaseFullSlowDownCount()
        {
            m_nFullSlowDownCount++;
        }

        // 修改纹理后需要重新获取GameObject，导致脚本丢失的问题
        public virtual void OnAvatarChange()
        {
            // Same binding as in Init, needed because the changed object brings a new transform
            // and audio source.
            m_objMain = this.m_trunk.objMain;
            if (m_objMain != null)
            {
                m_mainTrans = m_objMain.transform;
                m_audio = m_objMain.GetComponent<AudioSource>();
                if (null != m_audio)
                {
                    m_audio.rolloffMode = AudioRolloffMode.Linear;
                }
            }

            // 过渡动作无法转用其他动作
            SetDoEventReturnFlag(false);
        }

        public void DoBattleInputRecord(int input)
        {
            // Records input only for the entity the current player uses, only in manual mode, and
            // only when a current copy and game exist.
            if (m_trunk.IsCurPlayerUse)
            {
                Copy curCopy = WorldManager.Instance().GetCurCopy();

                if (null != curCopy)
                {
                    bool isAutoFight = curCopy.GetCurAutoFightMode();
                    if (false == isAutoFight)
                    {
                        if (null != WorldManager.Instance().CurLSGame)
                        {
                            WorldManager.Instance().CurLSGame.dataRecordManager.AddBattleOperateData(m_trunk.TemplateID, input);
                        }
                    }
                }
            }
        }
    }
}
