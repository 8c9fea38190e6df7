/*
 * Holds the shared state and behaviour of a battle entity. CreateEntity builds the entity's scene
 * object from a cached asset and finds the model and attack-box child nodes named by the template;
 * CreateLater then marks the entity active. Destroy or DespawnToPool tears it down again, choosing
 * between direct instantiation and PoolManager by entity type. Most queries and commands are thin
 * forwards to components fetched through GetComponent (Action, AvatarComp, AttributeComp,
 * AI_System and others), which return a neutral default when the component is absent. Combat data
 * lives in m_DamageData, which MakeAttackData fills and later calls advance, while team rage and
 * energy are read and written through WorldManager's team manager. Facing, scale and shape
 * shifting all rewrite the localScale and rotation of the main, model and attack-box transforms,
 * so the order in which these are reset and reapplied matters.
 */
using XplCommon = GameData.XplCommon;
using System.Collections.Generic;
using BattleLogic;
using GameData;
using UnityEngine;

namespace JalreRia
{
    public class EntityBase : IEntity, ILoadResult
    {
        /// <summary>
        /// Set from the construction parameter in CreateEntity. The team rage and energy paths use
        /// it to look up another player's team values in WorldManager.
        /// </summary>
        private long m_nPlayerGuid = 0;
        protected long m_nNetID = 0;
        protected int m_nObjectID = 0;	//	在场景中的ID
        protected long m_OwnerID = 0;	//	对应的ownerid
        protected int m_nTemplateID = 0;
        /// <summary>
        /// Cached Action component, filled lazily by the action and stateMain getters. Several
        /// methods below (ClearForce, ApplyForce, IsInAir, TryFindPathToPoint, DoCommonData and
        /// others) read this field directly, so they see null until one of those getters has run.
        /// </summary>
        private Action m_action = null;
        protected AttrComp m_attr = null;
        /// <summary>
        /// Receives the FloatComp added during CreateEntity.
        /// </summary>
        private FloatComp m_floatcomp = null; //缓存对象
        private Boxing m_boxing = null;
        protected GameObject m_objMain;
        protected Transform m_mainTrans;
        /// <summary>
        /// Model and attack-box clones made by ShapeShifting. ResumeShapeShifting destroys every
        /// non-null entry and clears the list once the original nodes are back in use.
        /// </summary>
        private List<GameObject> m_objListDelTemp = new List<GameObject>();
        protected GameObject m_objShowModle;
        public GameObject m_objModle;
        public GameObject m_objAckBox;
        public Transform m_transModle;
        public Transform m_transAckBox;
        public int m_nAvatarType = 0;
        private int m_nRoleMate = 0;
        public int m_nMaxLevel = 0;
        /// <summary>
        /// Grows in IncreaseBeHitCount and is compared against the BE_HIT_COUNT_NUMBER attribute in
        /// IsHitCountProtect.
        /// </summary>
        private int m_nBeHitCount = 0;	// 当前被打击的计数
        private int m_nBeGroundAttackCount = 0;
        private float m_fBeHitGap = 3.0f;
        /// <summary>
        /// Stamped with Time.time each time a hit is counted.
        /// </summary>
        private float m_fBeHitTime = 0.0f;	//被点击的时间
        /// <summary>
        /// True once a hit has been counted since the last clear. ClearBeHitCount resets the
        /// counter only while this is set.
        /// </summary>
        private bool m_bHitCountTime = false;
        private bool m_bReversBone = false;
        private bool m_bRemote = false;
        private bool m_bCaptain = false; //队长
        /// <summary>
        /// False from CreateEntity until CreateLater switches it on.
        /// </summary>
        private bool m_bActive = false; //已经被创建好。可以协调工作
        private bool m_bEnable = false;	//	角色可不可用
        private bool m_bCacuBound = true; //是否检测层边界
        protected bool m_bRenderEnable = true;	//  角色是否拥有渲染功能
        protected bool m_bRenderBetter = false;
        private bool m_bIsPlayerCurUse = false;

        // 攻击列表
        private List<EntityBase> m_listAllHurt = new List<EntityBase>();
        // 伤害数据
        private SDamageData m_DamageData = SDamageData.Clear;
        private BoxingData m_boxingData = new BoxingData();
        public BeHitData m_BeHitData = new BeHitData();
        // 是否删除
        protected bool m_TobeRemoved = false;
        // <!-- 是否释放导弹 -->
        protected bool m_TobeDischargeMissile = false;
        // 是否自动瞄准
        protected bool m_bAutoAim = false;
        // 是否附身，联系：射击
        protected bool m_bParasitic = false;
        // 附身相关数据
        protected MissileParasiticData m_ParasiticData = MissileParasiticData.Clear;

        //!<—————————临时数据—————————
        // 标志是否在陷阱救助中
        protected bool m_bIsInTrappedForHelp = false;
        protected bool m_bMirror = false;
        protected bool m_bIsAlive = true;
        //! 闪避状态
        protected bool m_bIsInParry = false;	// 是不是在闪避中
        //! 普攻状态
        protected bool m_bIsInCommonAttack = false;		// 是不是在普攻中
        //! 是不是在反击中
        protected bool m_bIsInBacklash = false;		// 是不是反击中
        protected bool m_bIsBeAttackState = false;	// 角色是否被攻击状态。
        protected bool m_bIsSkillState = false; // 是否是技能状态
        protected bool m_bIsBeginSwopHero = false;
        protected bool m_bIsOnGround = false; // 是否落地
        protected bool m_bIsFriendAssist = false; //是否助战
        public bool m_bIsNotAutoRemove = false; //是否由外界代位销毁，而不是自动销毁（各子类实现要保存相应的机制以供外部调用）
        protected bool m_bCanBeAimed = true;//能够被追踪
        /// <summary>
        /// Reference count of current reasons the entity cannot be aimed at. IsCanbeAimed is true
        /// only while it is zero, and DecreaceAimedCountRef never lets it go below zero.
        /// </summary>
        private int m_nCannotBeAimedCountRef= 0;
        private bool m_bKeepWhileSwitchStage = false; //在切换场景的时候保持角色
        protected float m_fScale = 1.0f; // 角色整体缩放
        protected PreloadComp m_comPreLoad = null; // PreloadComp 资源预加载组件
        /// <summary>
        /// Starts at TYPE_ASSISTANT, which IsFightMem treats as outside the fight-member range.
        /// </summary>
        private FightType m_FightType = FightType.TYPE_ASSISTANT; // 是在与自己相关的战斗中
        // 弱点
        private ElementType m_eleWeak = ElementType.ELEMENT_TYPE_INVALID;
        // 抵御
        private ElementType m_eleGift = ElementType.ELEMENT_TYPE_INVALID;
        protected bool m_bIsAIPause = false;
        /// <summary>
        /// Both pools are created in CreateEntity and emptied by ClearData. They are null before
        /// CreateEntity, which is why ClearData checks them.
        /// </summary>
        private LSHitCountInterPool m_poolCountInter = null;
        private LSHitDelayInterPool m_poolHitDelayInter = null;
        private bool m_bIsPitKillSelf = false;
        protected bool m_bIsFromSoliderArray = false;
        protected bool m_bBeHitNeedChangeFace = true;
        public bool m_bNeedBorn_Trigger_Scenario = true; //是否需要加载自己的出场表演
        private Entity_UI_State _UIState = Entity_UI_State.Battle;
        /// <summary>
        /// A single property block created in CreateEntity and reused by the SetRendererMaterial
        /// methods for every renderer, so those methods need CreateEntity to have run first.
        /// </summary>
        protected MaterialPropertyBlock m_matPro = null;
        /// <summary>
        /// When set before CreateEntity, a CharacterEntity is spawned from PoolManager instead of
        /// being instantiated directly.
        /// </summary>
        private bool forceUsePool = false;

        /// <summary>
        /// The logical facing as requested, stored before any ReversBone inversion is applied to
        /// the transforms.
        /// </summary>
        private bool m_bFaceRight;
        /// <summary>
        /// The last value applied by SetFaceFront. It starts false, so a first SetFaceFront(false)
        /// returns without touching the rotation.
        /// </summary>
        private bool m_bFaceFront;
        private eCampKind m_eCampKind;
        /// <summary>
        /// Base speed and walk speed from the template, with Y fixed at zero. They are refreshed by
        /// CreateEntity, ShapeShifting, ResumeShapeShifting and LoadFinishedEx.
        /// </summary>
        public Vector3 m_vecVelocity;
        public Vector3 m_vecWalkVelocity;
        /// <summary>
        /// The construction parameter kept from CreateEntity. ResumeShapeShifting,
        /// ResetEntityModel, GetItemSkillHand and GetShockOrCounterID read its template later, and
        /// LoadFinishedEx sets it to null.
        /// </summary>
        protected sEntityConstructionParam paramTemp;
        /// <summary>
        /// Found among the main object's children. Only its height and radius are copied out, into
        /// m_fCollider_Height and m_fRadius.
        /// </summary>
        private CapsuleCollider m_collider;
        public bool m_bIsGroundAttackFlag;
        /// <summary>
        /// Asset id from the template. It names the PoolManager pool used by CreateEntity, Destroy,
        /// DespawnToPool and DestoryPool.
        /// </summary>
        protected string mainAssetId;
        protected bool m_bIsPushMap = false;
        protected bool m_bInPushMap = false;
        protected bool m_TobeEnterFinish = false;
        protected bool m_IsCommanderCheck = false;
        /// <summary>
        /// IsAlive and HasDead compare against this flag. DoSyncAttackHurt moves it to Dying when
        /// the synced HP reaches zero or below.
        /// </summary>
        protected eDeathORAlive m_DeathORAliveFlag = eDeathORAlive.Alive;
        
        // 属性
        public AttrComp attrComp
        {
            get { return m_attr; }
            set { m_attr = value; }
        }

        public Transform transMain
        {
            get { return m_mainTrans; }
            set { m_mainTrans = value; }
        }

        public GameObject objMain
        {
            get { return m_objMain; }
            set { m_objMain = value; }
        }

        public GameObject objShowModle
        {
            get { return m_objShowModle; }
            set { m_objShowModle = value; }
        }

        public bool _bIsFrinedAssist
        {
            get { return m_bIsFriendAssist; }
            set { m_bIsFriendAssist = value; }
        }

        public bool _bKeepWhileSwitchStage
        {
            get { return m_bKeepWhileSwitchStage; }
            set { m_bKeepWhileSwitchStage = value; }
        }

        private bool m_bIsProtect = false;
        private bool m_bIsNotHurt = false;
        public float m_fCollider_Height;		//	碰撞盒高度
        public float m_fRadius;							//	碰撞盒半径

        public Entity_UI_State UIState
        {
            get { return _UIState; }
            set { _UIState = value; }
        }

        /// <summary>
        /// The model's local rotation as captured in CreateEntity. ResetEntityModel puts it back.
        /// </summary>
        private Quaternion quatFirst;
        /// <summary>
        /// The child named Dummy_01 under the model, looked up in CreateEntity. ResetEntityModel
        /// zeroes its local Y rotation.
        /// </summary>
        private Transform m_Dummy_01_Trans;
        /// <summary>
        /// All colliders under the attack box, collected in CreateEntity. SetColliderEnable and
        /// SetColliderTag walk this array and do nothing while it is null.
        /// </summary>
        private Collider[] m_arrBoxCollider;
        private Transform[] m_arrBoxTrans;
        private Transform[] m_arrModleTrans;

        // 可能为不同的child state
        public EntityState stateMain
        {
            // Looks up Action once and caches it, then returns its main state. Returns null when
            // no Action is attached.
            get {
                if (null == m_action) m_action = this.GetComponent<Action>();
                if (null != m_action) return m_action.GetMainState();
                else return null;
            }
        }

        /// <summary>
        /// Lazily cached Action component. Reading this property also fills m_action for the
        /// methods that use the field directly.
        /// </summary>
        public Action action
        {
            get
            {
                if (null == m_action) m_action = this.GetComponent<Action>();
                return m_action;
            }
        }

        /// <summary>
        /// Same lazy GetComponent caching as action, here for Boxing.
        /// </summary>
        public Boxing boxing
        {
            get
            {
                if (null == m_boxing) m_boxing = this.GetComponent<Boxing>();
                return m_boxing;
            }
        }

        /// <summary>
        /// Asks the cached PreloadComp. With no PreloadComp attached there is nothing to wait for,
        /// so both this property and PreLoadOK report true.
        /// </summary>
        public bool CreatLoadOK
        {
            get
            {
                if (null == m_comPreLoad) m_comPreLoad = this.GetComponent<PreloadComp>();
                if (null != m_comPreLoad) return m_comPreLoad.CreatLoadOK();
                else return true;
            }
        }

        public bool PreLoadOK
        {
            get
            {
                if (null == m_comPreLoad) m_comPreLoad = this.GetComponent<PreloadComp>();
                if (null != m_comPreLoad) return m_comPreLoad.PreLoadOK();
                else return true;
            }
        }

        // temaplateID
        public int TemplateID
        {
            get { return m_nTemplateID; }
            set { m_nTemplateID=value; }
        }
        // 网络上ID
        public long NetID
        {
            get { return m_nNetID; }
            set { m_nNetID=value; }
        }
        // 场景中对象的ID
        public int ObjectID
        {
            get { return m_nObjectID; }
            set { m_nObjectID=value; }
        }
        // 玩家GUID
        public long PlayerGuid
        {
            get { return m_nPlayerGuid; }
            set { m_nPlayerGuid=value; }
        }
        // 是否为队长
        public bool IsCaptain
        {
            get { return m_bCaptain; }
            set { m_bCaptain=value; }
        }
        // 对象是远程的么(非本人)
        public bool IsRemote
        {
            get { return m_bRemote; }
            set { m_bRemote=value; }
        }
        // 是否为当前使用者
        public bool IsCurPlayerUse
        {
            get { return m_bIsPlayerCurUse; }
            set { m_bIsPlayerCurUse = value; }
        }

        public int RoleMat
        {
            get { return m_nRoleMate; }
            set { m_nRoleMate = value; }
        }

        protected bool m_bAllow_ChongCi = false;

        public FightType _FightType
        {
            get { return m_FightType; }
            set { m_FightType = value; }
        }

        public bool _bIsAIPause
        {
            get { return m_bIsAIPause; }
            set { m_bIsAIPause = value; }
        }

        public bool _bIsFromSoliderArray
        {
            get { return m_bIsFromSoliderArray; }
            set { m_bIsFromSoliderArray = value; }
        }
        // 反转骨骼设置
        public bool ReversBone
        {
            get { return m_bReversBone; }
            set { m_bReversBone = value; }
        }
        // 层边界检测
        public bool CaculateBound
        {
            get { return m_bCacuBound; }
            set { m_bCacuBound = value; }
        }
        // 被攻击是否需要瞬间面向朝向攻击者
        public bool BeHitNeedChangeFace
        {
            get { return m_bBeHitNeedChangeFace; }
            set { m_bBeHitNeedChangeFace = value; }
        }

        public int m_nKeepWhileSwitchPartNum = 0;	//	 需要保持的部件数量

        public int KeepWhileSwitchPartNum
        {
            get { return m_nKeepWhileSwitchPartNum; }
            set { m_nKeepWhileSwitchPartNum=value; }
        }

        public long OwnerID
        {
            get { return m_OwnerID; }
            set { m_OwnerID = value; }
        }

        public ElementType EleWeak
        {
            get { return m_eleWeak; }
            set { m_eleWeak = value; }
        }

        public ElementType EleGift
        {
            get { return m_eleGift; }
            set { m_eleGift = value; }
        }

        #region
        /// <summary>
        /// Goes through the action property, so an Action component must be attached.
        /// </summary>
        public bool IsHalt
        {
            get
            {
                return action.IsHalt();
            }
        }
        #endregion

        // 相关角色获取角色的当前气力
        #region
        public float TeamCurRage
        {
            // Team members and the entity the current player uses read the local team manager's
            // rage. Any other entity reads the rage that WorldManager stores for its own player
            // GUID.
            get
            {
                if (WorldManager.ms_TeamMgr.IsMember(this) ||
                    IsCurPlayerUse)
                {
                    return WorldManager.ms_TeamMgr.TeamCurRage;
                }
                else
                {
                    return WorldManager.Instance().GetPlayerTeamCurRage(m_nPlayerGuid);
                }
            }
            // Adds value as a delta rather than assigning it. This only happens for entities whose
            // exact runtime type is CharacterEntity, since subclasses fail the GetType comparison,
            // and remote entities are ignored.
            set
            {
                if (IsRemote) return;

                float fRetValue = value;
                // 换算为真正的气力值
                if (GetType() == typeof(CharacterEntity))
                {
                    if (WorldManager.ms_TeamMgr.IsMember(this) ||
                        IsCurPlayerUse)
                    {
                        // Clamps to the range 0 to m_nMaxRage. With 80 rage, value 30 and a
                        // maximum of 100, the sum 110 becomes 100, and the refresh message carries
                        // the int 100.
                        float fNewVal = WorldManager.ms_TeamMgr.TeamCurRage;
                        fNewVal += fRetValue;
                        if (fNewVal >= (float)DataLayer.Instance.gameConfigData.m_nMaxRage)
                        {
                            fNewVal = (float)DataLayer.Instance.gameConfigData.m_nMaxRage;
                        }
                        if (fNewVal < 0) fNewVal = 0;

                        WorldManager.ms_TeamMgr.TeamCurRage = fNewVal;
                        Global.Messenger.Broadcast<int, long>(DgMsgID.DG_MSG_PRO_REFRESH, (int)fNewVal, PlayerGuid);
                    }
                    else
                    {
                        // For other players no state changes here; the raw delta is broadcast for
                        // listeners to apply.
                        Global.Messenger.Broadcast<float, long>(DgMsgID.DG_MSG_PRO_REFRESH_OTHERS, fRetValue, PlayerGuid);
                    }
                }
            }
        }
        #endregion
        
        // 获取角色的当前能量
        #region
        public float TeamCurEnergy
        {
            // Same source split as TeamCurRage: the local team manager for members and the current
            // player's entity, and WorldManager by player GUID for everyone else.
            get
            {
                if (WorldManager.ms_TeamMgr.IsMember(this) ||
                    IsCurPlayerUse)
                {
                    return WorldManager.ms_TeamMgr.TeamCurEnergy;
                }
                else
                {
                    return WorldManager.Instance().GetPlayerTeamCurEnergy(m_nPlayerGuid);
                }
            }
            // Unlike TeamCurRage, value is subtracted, so a positive value spends energy and a
            // negative value restores it. Remote entities are skipped unless they are robots.
            set
            {
                if (IsRemote && !IsRobot) return;

                float fRetValue = value;
                if (GetType() == typeof(CharacterEntity))
                {
                    if (WorldManager.ms_TeamMgr.IsMember(this) ||
                        IsCurPlayerUse)
                    {
                        // Example: with 50 energy, value 20 gives 30, and value -70 gives 120,
                        // which is cut to TeamMaxEnergy if that is lower. Any result below zero
                        // becomes 0.
                        float fOldVal = WorldManager.ms_TeamMgr.TeamCurEnergy;
                        float fNewVal = WorldManager.ms_TeamMgr.TeamCurEnergy;
                        fNewVal -= fRetValue;
                        if (fNewVal >= WorldManager.ms_TeamMgr.TeamMaxEnergy)
                            fNewVal = WorldManager.ms_TeamMgr.TeamMaxEnergy;

                        if (fNewVal < 0)
                            fNewVal = 0;

                        // 保证每次变化量都有通知
                        if (fNewVal != fOldVal)
                            EnergyChangeReq(fNewVal, fRetValue);

                        // The team manager gets the clamped total. The following broadcast sends
                        // that total truncated to int, together with NetID and PlayerGuid.
                        WorldManager.ms_TeamMgr.TeamCurEnergy = fNewVal;
                        // BOSS救治兽魂显示
                        Global.Messenger.Broadcast<int, long, long>(DgMsgID.DG_MSG_PRO_REFRESH_2, (int)fNewVal, NetID,
                                                                    PlayerGuid);
                    }
                    else
                    {
                        // For other players the same clamp runs against that player's current and
                        // maximum energy held in WorldManager, and the result is written back
                        // there. Their broadcast carries the requested delta, not the new total.
                        float fTeamCurEnergy = WorldManager.Instance().GetPlayerTeamCurEnergy(m_nPlayerGuid);
                        float fTeamMaxEnergy = WorldManager.Instance().GetPlayerTeamMaxEnergy(m_nPlayerGuid);

                        float fOldVal = fTeamCurEnergy;
                        float fNewVal = fTeamCurEnergy;
                        fNewVal -= fRetValue;
                        if (fNewVal >= fTeamMaxEnergy)
                            fNewVal = fTeamMaxEnergy;

                        if (fNewVal < 0)
                            fNewVal = 0;

                        // 保证每次变化量都有通知
                        if (fNewVal != fOldVal)
                            EnergyChangeReq(fNewVal, fRetValue);

                        WorldManager.Instance().SetPlayerTeamCurEnergy(PlayerGuid, fNewVal);
                        // BOSS救治兽魂显示
                        Global.Messenger.Broadcast<float, long>(DgMsgID.DG_MSG_PRO_REFRESH_OTHERS_2, fRetValue,
                                                                    PlayerGuid);
                    }
                }
            }
        }

        /// <summary>
        /// Receives the clamped new energy and the requested delta whenever the energy setter
        /// changes the stored value.
        /// </summary>
        void EnergyChangeReq(float nCurEnergy, float nEnergyChange)
        {
        }
        #endregion

        // 相关角色获取角色的最大能量
        #region
        public int TeamMaxEnergy
        {
            // Same source split as the current-energy getter, returned as an int.
            get
            {
                if (WorldManager.ms_TeamMgr.IsMember(this) ||
                    IsCurPlayerUse)
                {
                    return WorldManager.ms_TeamMgr.TeamMaxEnergy;
                }
                else
                {
                    return WorldManager.Instance().GetPlayerTeamMaxEnergy(m_nPlayerGuid);
                }
            }
        }
        #endregion

        #region new abstract move

        //绑定地图
        public  bool _bIsPushMap
        {
            set { m_bIsPushMap = value; }
            get { return m_bIsPushMap; }
        }
        //绑定地图
        public bool _bInPushMap
        {
            set { m_bInPushMap = value; }
            get { return m_bInPushMap; }
        }
        //强制使角色进入Finish状态
        public bool _TobeEnterFinish
        {
            set { m_TobeEnterFinish = value; }
            get { return m_TobeEnterFinish; }
        }

        public bool _IsCommanderCheck
        {
            set { m_IsCommanderCheck = value; }
            get { return m_IsCommanderCheck; }
        }

        /// <summary>
        /// Reads and writes the same field that SetBehavior updates, but unlike SetBehavior it does
        /// not touch the BehaviorDirector.
        /// </summary>
        public string _behaviorName
        {
            get
            {
                return m_behaviorName;
            }
            set
            {
                m_behaviorName = value;
            }
        }

        protected PlayerOperationLimitCom m_OperationLimit = null;
        //操作限制
        public PlayerOperationLimitCom OperationLimit
        {
            set
            {
                m_OperationLimit = value;
            }
            get
            {
                return m_OperationLimit;
            }
        }

        #endregion

        #region interface

        //跨服玩家怪物实体在MyEntityManager里的位置
        int _BoxingIndex = 0;
        public int GetBoxingIndex()
        {
            return _BoxingIndex;
        }
        public void SetBoxingIndex(int nIndex)
        {
            _BoxingIndex = nIndex;
        }

        bool _IsBoxingThrow = false;
        public bool GetIsBoxingThrow()
        {
            return _IsBoxingThrow;
        }
        public void SetBoxingThrow(bool bThrow)
        {
            _IsBoxingThrow = bThrow;
        }

        bool _IsBoxingThrowNeedClear = false;
        public bool GetIsBoxingThrowNeedClear()
        {
            return _IsBoxingThrowNeedClear;
        }
        public void SetBoxingThrowNeedClear(bool bNeedClear)
        {
            _IsBoxingThrowNeedClear = bNeedClear;
        }
        public void SetBoxingThrowProtect(bool bProtect)
        {
        }

        public bool _bAllow_ChongCi
        {
            get { return m_bAllow_ChongCi; }
            set { m_bAllow_ChongCi = value; }
        }

        #endregion 

        #region 机器人相关信息
        private bool m_bIsRobot = false;
        public bool IsRobot
        {
            get
            {
                return m_bIsRobot;
            }
            set
            {
                m_bIsRobot= value;
            }
        }
        //机器人战斗力系数
        private float m_fRobotAttrRatio = 1.0f;
        /// <summary>
        /// Copied from the construction parameter in CreateEntity along with IsRobot. Defaults to
        /// 1.
        /// </summary>
        public float fRobotAttrRatio
        {
            get
            {
                return m_fRobotAttrRatio;
            }
            set
            {
                m_fRobotAttrRatio = value;
            }
        }
        #endregion

        // 设置渲染器材质
        public void SetRendererMaterialShader(Shader shader)
        {
            // Does nothing when no AvatarComp is attached.
            AvatarComp avatarComp = GetComponent<AvatarComp>();
            if (null != avatarComp)
            {
                avatarComp.SetRendererMaterialShader(shader);
            }
        }

        //独特处理策划的描边厚度
        public void SetRendererMaterialOutline(float outline)
        {
            if (m_objMain != null)
            {
                // Includes inactive children because of the true argument. Only mesh and
                // skinned-mesh renderers whose shader name contains CarToonRender are changed.
                Renderer[] renders = m_objMain.GetComponentsInChildren<Renderer>(true);
                for (int i = 0; i < renders.Length; ++ i)
                {
                    if ((renders[i] is MeshRenderer || renders[i] is SkinnedMeshRenderer) && renders[i].material.shader.name.Contains("CarToonRender"))
                    {
                        // Reading the renderer's current block into m_matPro before changing one
                        // value keeps any other overrides that renderer already carries. This lets
                        // one block object serve every renderer in turn.
                        renders[i].GetPropertyBlock(m_matPro);
                        m_matPro.SetFloat("_RTOutline", outline);
                        renders[i].SetPropertyBlock(m_matPro);
                    }
                }
            }
        }

        //独特处理策划的描边颜色
        public void SetRendererMaterialLineAdjustColor(Color color)
        {
            if (m_objMain != null)
            {
                Renderer[] renders = m_objMain.GetComponentsInChildren<Renderer>(true);
                for (int i = 0; i < renders.Length; ++i)
                {
                    // Same filter and read-modify-write sequence as SetRendererMaterialOutline,
                    // writing _LineAdjustColor.
                    if ((renders[i] is MeshRenderer || renders[i] is SkinnedMeshRenderer) && renders[i].material.shader.name.Contains("CarToonRender"))
                    {
                        renders[i].GetPropertyBlock(m_matPro);
                        m_matPro.SetColor("_LineAdjustColor", color);
                        renders[i].SetPropertyBlock(m_matPro);
                    }
                }
            }
        }

        //受伤颜色
        public void SetRendererMaterialColor(Color color)
        {
            if (m_objMain != null)
            {
                Renderer[] renders = m_objMain.GetComponentsInChildren<Renderer>(true);
                for (int i = 0; i < renders.Length; ++i)
                {
                    // Same pattern for _Color. initDevilBoss uses this to tint the body with the
                    // template's initial colour.
                    if ((renders[i] is MeshRenderer || renders[i] is SkinnedMeshRenderer) && renders[i].material.shader.name.Contains("CarToonRender"))
                    {
                        renders[i].GetPropertyBlock(m_matPro);
                        m_matPro.SetColor("_Color", color);
                        renders[i].SetPropertyBlock(m_matPro);
                    }
                }
            }
        }

        //闪光颜色
        public void SetRendererMaterialTwinkleColor(Color color)
        {
            if (m_objMain != null)
            {
                Renderer[] renders = m_objMain.GetComponentsInChildren<Renderer>(true);
                for (int i = 0; i < renders.Length; ++i)
                {
                    // Unlike the other three methods, this filter ignores the shader name, so
                    // every mesh and skinned-mesh renderer gets _TwinkleColor.
                    if ((renders[i] is MeshRenderer || renders[i] is SkinnedMeshRenderer))
                    {
                        renders[i].GetPropertyBlock(m_matPro);
                        m_matPro.SetColor("_TwinkleColor", color);
                        renders[i].SetPropertyBlock(m_matPro);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the main object with a fresh instance of another cached asset while keeping the
        /// old object's parent, position, rotation and scale. It then rebinds everything that
        /// pointed into the old hierarchy.
        /// </summary>
        public virtual void ChangeMainAssert(string strMainAssetId)
        {
            Object objAsset = AssetManager.globalAssetManager.UseCachedObj(strMainAssetId);
            // A missing cached asset logs a warning and leaves the current object untouched.
            if (null == objAsset)
            {
                LSLog.LogWarning(ToString() + ":" + GameData.AttrName.AssetID + "'s asset is null, ChangeMainAssert!" + strMainAssetId);
                return;
            }

            AssetManager.AddToUsedAssets(this, strMainAssetId);
            GameObject obj = Object.Instantiate(objAsset) as GameObject;
            // The transform values are copied before m_mainTrans is switched, because they are
            // read from the old transform.
            obj.transform.SetParent(m_mainTrans.parent);
            obj.transform.position = m_mainTrans.position;
            obj.transform.rotation = m_mainTrans.rotation;
            obj.transform.localScale = m_mainTrans.localScale;
            m_mainTrans = obj.transform;

            // DestroyImmediate removes the old hierarchy at once instead of at the end of the
            // frame. From here on m_objMain is the new instance.
            Object.DestroyImmediate(m_objMain);
            m_objMain = obj;

            // BoundEntity is fetched or added on the new object and told through SendMessage which
            // entity it belongs to.
            AddMainObjComponent<BoundEntity>().SendMessage("SetEntity", this);
            
            // 模型节点
            if (null != paramTemp.tpltData)
            {
                if (null != paramTemp.tpltData.GetModelName())
                {
                    // The model and attack-box nodes are looked up by the template's names inside
                    // the new hierarchy. A missing node only logs an error and keeps the previous
                    // reference.
                    Transform Temp_m_objModle = m_objMain.transform.Find(paramTemp.tpltData.GetModelName());
                    if (null == Temp_m_objModle)
                    {
                        Debug.LogError("not find model TplID:" + paramTemp.nTempID);
                    }
                    else
                    {
                        m_objModle = Temp_m_objModle.gameObject;
                        m_transModle = m_objModle.transform;
                    }
                }

                // 攻击盒子节点
                if (!string.IsNullOrEmpty(paramTemp.tpltData.GetBoxName()))
                {
                    Transform Temp_m_objAckBox = m_objMain.transform.Find(paramTemp.tpltData.GetBoxName());
                    if (null == Temp_m_objAckBox)
                    {
                        Debug.LogError("not find ackbox TplID:" + paramTemp.nTempID);
                    }
                    else
                    {
                        m_objAckBox = Temp_m_objAckBox.gameObject;
                        m_transAckBox = m_objAckBox.transform;
                    }
                }
            }

            // MSG_UPDATEARMS is dispatched downward after the new nodes are bound.
            ProcessMsg((int)MSG_EVENT.MSG_UPDATEARMS,MsgDispatchDir.MSGDD_DOWN);
        }

        /// <summary>
        /// The base version accepts any input and reports success.
        /// </summary>
        public virtual bool CreateEntity(int ID, ref ObjInfo info)
        {
            return true;
        }

        //原地变身，会有状态转移影响actionEffect等效果
        public virtual bool ResumeShapeShifting()
        {
            // Undoes ShapeShifting using the original template in paramTemp. It reactivates the
            // model and attack box still inside m_objMain, re-initialises AvatarComp and Action,
            // and destroys the clones. The current facing is saved first and reapplied at the end,
            // after Action has been re-initialised and the scale reset.
            bool bTemp = FaceRight();

            // m_fScale is the template's nScale divided by 10000; DoScale applies it further down.
            m_fScale = paramTemp.tpltData.nScale / 10000;
            ReversBone = paramTemp.tpltData.bReverseBone;
            BeHitNeedChangeFace = paramTemp.tpltData.bBeHitNeedChangeFace;
            // 模型节点
            if (null != paramTemp.tpltData)
            {
                if (null != paramTemp.tpltData.GetModelName())
                {
                    Transform Temp_m_objModle = m_objMain.transform.Find(paramTemp.tpltData.GetModelName());
                    if (null == Temp_m_objModle)
                    {
                        Debug.LogError("not find model TplID:" + paramTemp.nTempID);
                    }
                    else
                    {
                        m_objModle = Temp_m_objModle.gameObject;
                        m_transModle = m_objModle.transform;
                        // ShapeShifting hid the original nodes, so they are switched back on here.
                        if (!m_objModle.activeSelf) m_objModle.SetActive(true);
                    }
                }

                // 攻击盒子节点
                if (!string.IsNullOrEmpty(paramTemp.tpltData.GetBoxName()))
                {
                    Transform Temp_m_objAckBox = m_objMain.transform.Find(paramTemp.tpltData.GetBoxName());
                    if (null == Temp_m_objAckBox)
                    {
                        Debug.LogError("not find ackbox TplID:" + paramTemp.nTempID);
                    }
                    else
                    {
                        m_objAckBox = Temp_m_objAckBox.gameObject;
                        m_transAckBox = m_objAckBox.transform;
                        if (!m_objAckBox.activeSelf) m_objAckBox.SetActive(true);
                    }
                }

                m_nAvatarType = paramTemp.tpltData.nAvatarType;
                m_vecVelocity = new Vector3(paramTemp.tpltData.nBaseWalkSpeedX.Value, 0, paramTemp.tpltData.nBaseWalkSpeedZ.Value);
                m_vecWalkVelocity = new Vector3(paramTemp.tpltData.nWalkSpeedX.Value, 0, paramTemp.tpltData.nWalkSpeedZ.Value);
            }

            m_collider = m_objMain.GetComponentInChildren<CapsuleCollider>();
            if (m_collider != null)
            {
                m_fCollider_Height = m_collider.height;
                m_fRadius = m_collider.radius;
            }

            // 部件控制器
            AvatarComp comp = this.GetComponent<AvatarComp>();
            comp.ResumeShapeShifting(paramTemp);

            // 渲染组件
            Action action = this.GetComponent<Action>();
            // Action's enable state is read before Init and restored after it, so the shape change
            // does not alter whether Action is enabled.
            bool bEnable = action.GetEnable();
            action.Init(paramTemp);
            action.SetEnable(bEnable);
            stateMain.GotoSubState((int)EntityStateType.EST_Idle);

            // Rendering is turned on only when the entity is alive.
            SetRender(IsAlive());

            // Scale is reset to one before DoScale because DoScale multiplies the current scale.
            // Without the reset, each transformation would compound m_fScale.
            m_mainTrans.localScale = Vector3.one;
            DoScale();

            SetFaceRight(bTemp);

            // The clones created by ShapeShifting are destroyed last, once the original nodes are
            // active again.
            for (int i = m_objListDelTemp.Count - 1; i >= 0; i--) 
            {
                if (m_objListDelTemp[i] != null) GameObject.Destroy(m_objListDelTemp[i]);
            }
            m_objListDelTemp.Clear();
            return true;
        }

        public virtual bool ShapeShifting(ref sEntityConstructionParam param)
        {
            // Hides the current model and attack box, then builds replacements from another
            // template's asset. It instantiates that asset temporarily, clones its model and box
            // nodes under m_mainTrans, and destroys the temporary instance. paramTemp is left
            // unchanged so that ResumeShapeShifting can return to the original template.
            if (m_objModle.activeSelf)
                m_objModle.SetActive(false);
            if (m_objAckBox.activeSelf)
                m_objAckBox.SetActive(false);

            bool bTemp = FaceRight();

            // If the new asset is not cached, this returns false with the original nodes already
            // hidden.
            Object objAsset = AssetManager.globalAssetManager.UseCachedObj(param.tpltData.strMainAssetID);
            if (null == objAsset)
            {
                LSLog.LogWarning(ToString() + ":" + GameData.AttrName.AssetID + "'s asset is null!" + param.nTempID);
                return false;
            }

            AssetManager.AddToUsedAssets(this, param.tpltData.strMainAssetID);
            // This local objMain is the temporary instance and hides the objMain property.
            // Everything taken from it must be cloned and reparented before it is destroyed below.
            GameObject objMain = Object.Instantiate(objAsset) as GameObject;
            m_fScale = param.tpltData.nScale / 10000;
            ReversBone = param.tpltData.bReverseBone;
            BeHitNeedChangeFace = param.tpltData.bBeHitNeedChangeFace;

            // 模型节点
            if (null != param.tpltData)
            {
                if (null != param.tpltData.GetModelName())
                {
                    Transform Temp_m_objModle = objMain.transform.Find(param.tpltData.GetModelName());
                    if (null == Temp_m_objModle)
                    {
                        Debug.LogError("not find model TplID:" + param.nTempID);
                    }
                    else
                    {
                        // The model node is cloned rather than moved. The clone is placed under
                        // the main transform at zero local offset with unit scale and given an
                        // AnimationEvent bound to this entity.
                        m_objModle = Object.Instantiate(Temp_m_objModle.gameObject);
                        m_transModle = m_objModle.transform;
                        m_transModle.SetParent(m_mainTrans);
                        m_transModle.localPosition = Vector3.zero;
                        m_transModle.localScale = Vector3.one;

                        AddModleObjComponent<AnimationEvent>().SendMessage("SetEntity", this);

                        // Recording the clone lets ResumeShapeShifting destroy it later.
                        m_objListDelTemp.Add(m_objModle);
                    }
                }

                // 攻击盒子节点
                if (!string.IsNullOrEmpty(param.tpltData.GetBoxName()))
                {
                    Transform Temp_m_objAckBox = objMain.transform.Find(param.tpltData.GetBoxName());
                    if (null == Temp_m_objAckBox)
                    {
                        Debug.LogError("not find ackbox TplID:" + param.nTempID);
                    }
                    else
                    {
                        m_objAckBox = Object.Instantiate(Temp_m_objAckBox.gameObject);
                        m_transAckBox = m_objAckBox.transform;
                        m_transAckBox.SetParent(m_mainTrans);
                        m_transAckBox.localPosition = Vector3.zero ;
                        m_transAckBox.localScale = Vector3.one ;

                        m_objListDelTemp.Add(m_objAckBox);
                    }
                }

                m_nAvatarType = param.tpltData.nAvatarType;
                m_vecVelocity = new Vector3(param.tpltData.nBaseWalkSpeedX.Value, 0, param.tpltData.nBaseWalkSpeedZ.Value);
                m_vecWalkVelocity = new Vector3(param.tpltData.nWalkSpeedX.Value, 0, param.tpltData.nWalkSpeedZ.Value);
            }

            // Collider height and radius come from the temporary instance and are copied into
            // fields before that instance is destroyed.
            m_collider = objMain.GetComponentInChildren<CapsuleCollider>();
            if (m_collider != null)
            {
                m_fCollider_Height = m_collider.height;
                m_fRadius = m_collider.radius;
            }

            // m_objAckBox now refers to the clone, so the AttackBox layer and tag are applied to
            // the new attack box.
            SetLayer(m_objMain, "Character", true);
            SetLayer(m_objAckBox, "AttackBox", true);
            SetTagName(m_objAckBox, "AttackBox", true);
            SetColliderEnable(false);

            // Object.Destroy takes effect at the end of the frame. The clones survive because they
            // were made separately and parented under m_mainTrans.
            Object.Destroy(objMain);

            // 部件控制器
            AvatarComp comp = this.GetComponent<AvatarComp>();
            // AvatarComp and Action are re-initialised with the new parameter, and Action keeps
            // its previous enable state.
            comp.Init(param);

            // 渲染组件
            Action action = this.GetComponent<Action>();
            bool bEnable = action.GetEnable();
            action.Init(param);
            action.SetEnable(bEnable);

            SetRender(true);
            stateMain.GotoSubState((int)EntityStateType.EST_Idle);

            // Same reset-then-DoScale order as in ResumeShapeShifting.
            m_mainTrans.localScale = Vector3.one;
            DoScale();

            SetFaceRight(bTemp);
            return true;
        }

        /// <summary>
        /// Builds the scene object for a new entity. The caller must follow with CreateLater, since
        /// this method leaves the entity inactive. It returns false only when the main asset is not
        /// in the asset cache, and by that point the property block, hit pools and paramTemp have
        /// already been set.
        /// </summary>
        public virtual bool CreateEntity(ref sEntityConstructionParam param)
        {
            m_matPro = new MaterialPropertyBlock();
            // 渲染属性初始化，相对复杂
            m_bRenderEnable = true;
            m_poolCountInter = new LSHitCountInterPool();
            m_poolHitDelayInter = new LSHitDelayInterPool();
            m_bMirror = false;
            // paramTemp keeps the whole parameter for later template reads.
            paramTemp = param;
            mainAssetId = param.tpltData.strMainAssetID;

            Object objAsset = AssetManager.globalAssetManager.UseCachedObj(mainAssetId);
            if (null == objAsset)
            {
                LSLog.LogWarning(ToString() + ":" + GameData.AttrName.AssetID + "'s asset is null!" + param.nTempID);
                return false;
            }

            AssetManager.AddToUsedAssets(this, mainAssetId);
            // 一切的初始化
            RoleMat = param.tpltData.nRoleMat;
            KeepWhileSwitchPartNum = param.nKeepWhileSwitchPartNum;
            m_nPlayerGuid = param.nPlayerGuid;

            // 确保角色是唯一的
            if (GetType() == typeof(CharacterEntity) && !forceUsePool  ||
                GetType() == typeof(NpcEntity))
            {
                // Characters get their own instance unless SetForceUsePool was called, and so do
                // NPCs. Every other entity type is spawned from PoolManager under the asset id and
                // the type name.
                m_objMain = Object.Instantiate(objAsset) as GameObject;
            }
            else
            {
                m_objMain = PoolManager.Instance().Spawn(mainAssetId, objAsset, GetType().Name);
            }
            m_mainTrans = m_objMain.transform;
            // Position always comes from the parameter. Scale comes from it only when bScale is
            // set; otherwise the prefab's or pooled object's current scale is kept.
            m_mainTrans.position = param.vecPos.ToVector3();

            if (paramTemp.bScale)
            {
                m_mainTrans.localScale = param.vecScale.ToVector3();
            }
            // m_fScale is only stored here; DoScale is what multiplies it into the transform.
            m_fScale = paramTemp.tpltData.nScale / 10000;
            ReversBone = paramTemp.tpltData.bReverseBone;
            BeHitNeedChangeFace = paramTemp.tpltData.bBeHitNeedChangeFace;

            // initRotation runs only when bRotation is set.
            if (paramTemp.bRotation) initRotation();
            // BoundEntity on the main object is told which entity owns it. An existing BoundEntity
            // on the prefab is reused rather than duplicated.
            AddMainObjComponent<BoundEntity>().SendMessage("SetEntity", this);

            // 模型节点
            if (null != paramTemp.tpltData)
            {
                if (null != paramTemp.tpltData.GetModelName())
                {
                    // A missing model or attack-box node logs an error and leaves the field as it
                    // was. SetFaceRight then returns early, because it needs both transforms.
                    Transform Temp_m_objModle = m_objMain.transform.Find(paramTemp.tpltData.GetModelName());
                    if (null == Temp_m_objModle)
                    {
                        Debug.LogError("not find model TplID:" + param.nTempID);
                    }
                    else
                    {
                        m_objModle = Temp_m_objModle.gameObject;
                        m_transModle = m_objModle.transform;
                    }
                }

                // 攻击盒子节点
                if (!string.IsNullOrEmpty(paramTemp.tpltData.GetBoxName()))
                {
                    Transform Temp_m_objAckBox = m_objMain.transform.Find(paramTemp.tpltData.GetBoxName());
                    if (null == Temp_m_objAckBox)
                    {
                        Debug.LogError("not find ackbox TplID:" + param.nTempID);
                    }
                    else
                    {
                        m_objAckBox = Temp_m_objAckBox.gameObject;
                        m_transAckBox = m_objAckBox.transform;
                        // Box colliders are collected only here, so an entity without an attack
                        // box keeps m_arrBoxCollider null.
                        m_arrBoxCollider = m_objAckBox.GetComponentsInChildren<Collider>();
                    }
                }

                // Facing is applied after both nodes are found, since SetFaceRight flips their X
                // scale.
                SetFaceRight(paramTemp.bFaceRight);

                m_nAvatarType = paramTemp.tpltData.nAvatarType;
                m_vecVelocity = new Vector3(paramTemp.tpltData.nBaseWalkSpeedX.Value, 0, paramTemp.tpltData.nBaseWalkSpeedZ.Value);
                m_vecWalkVelocity = new Vector3(paramTemp.tpltData.nWalkSpeedX.Value, 0, paramTemp.tpltData.nWalkSpeedZ.Value);

                if(null != m_objModle)
                {
                    // Dummy_01 and the model's starting rotation are captured for
                    // ResetEntityModel.
                    m_Dummy_01_Trans = m_objModle.transform.Find("Dummy_01");
                    quatFirst = m_objModle.transform.localRotation;
                }
            }

            if (paramTemp.tpltData is HeroTplData)
            {
                // Hero templates get m_nMaxLevel 999; other templates leave it at 0.
                m_nMaxLevel = 999;
            }

            // Three components are added to the entity. FloatComp is also kept in m_floatcomp.
            AddComponent<WarnEffComp>();
            AddComponent<AttrTriggerComp>();
            AddComponent<EntityTriggerComp>();
            m_floatcomp = AddComponent<FloatComp>();
            // The entity stays inactive until CreateLater.
            SetEntityActive(false);

            m_collider = m_objMain.GetComponentInChildren<CapsuleCollider>();
            if (m_collider != null)
            {
                m_fCollider_Height = m_collider.height;
                m_fRadius = m_collider.radius;
            }

            m_bIsRobot = paramTemp.bIsRobot;
            m_fRobotAttrRatio = paramTemp.fRobotAttrRatio;

            // LoadNeedRes is the subclass hook for extra resources. It is called last, so it can
            // rely on everything set up above.
            LoadNeedRes();
            return true;
        }

        protected virtual void LoadNeedRes() 
        {
        }


        /// <summary>
        /// Sets the main transform's local rotation to the Euler angles in paramTemp.vecRotaion,
        /// replacing whatever rotation the object had.
        /// </summary>
        void initRotation()
        {
            Quaternion q = m_mainTrans.localRotation;
            m_mainTrans.rotation = q;
            q.eulerAngles = new Vector3(paramTemp.vecRotaion.x, paramTemp.vecRotaion.y, paramTemp.vecRotaion.z);
            m_mainTrans.localRotation = q;
        }

        /// <summary>
        /// 恶魔王金身boss独特处理
        /// </summary>
        void initDevilBoss()
        {
            // Tints the body with the template's initial colour, only for templates flagged as
            // devil boss. It needs m_matPro from CreateEntity.
            if (paramTemp.tpltData == null)
                return;
            //恶魔王金身boss独特处理
            if (paramTemp.tpltData.bIsDevilBoss)
            {
                Color color = paramTemp.tpltData.initBodyColor.ToColor();
                SetRendererMaterialColor(color);
            }
        }
        /// <summary>
        /// 死亡通知
        /// </summary>
        public void NtfDoDead()
        {
            // Forwards to Action; the action getter performs the lazy lookup.
            if (action != null)
            {
                action.NtfDoDead();
            }
        }
        /// <summary>
        /// 处理buff实体缩放
        /// </summary>
        /// <param name="fScale">Scale表示缩放倍率值</param>
        /// <param name="isScale">IsScale表示是否需要缩放，当buff效果触发是IsScale为真，buff效果结束时IsScale为假</param>
        public virtual void DoBufScale(float fScale, bool isScale)
        {
            // Multiplies when a buff starts and divides by the same factor when it ends, so calls
            // must come in matching pairs with equal fScale. For example, a scale of 2 with fScale
            // 1.5 becomes 3 and then 2 again.
            if (isScale)
                m_mainTrans.localScale = m_mainTrans.localScale * fScale;
            else
                m_mainTrans.localScale = m_mainTrans.localScale / fScale;
        }

        public virtual void DoScale()
        {
            // Multiplies the current scale, so calling it twice applies m_fScale twice. That is
            // why callers reset localScale first.
            m_mainTrans.localScale = m_mainTrans.localScale * m_fScale;
        }

        public void SetScale(float fScale)
        {
            // Only stores the factor; it takes effect on the next DoScale.
            m_fScale = fScale;
        }

        public float GetScale()
        {
            return m_fScale;
        }

        public void SetEntityActive(bool bActive)
        {
            m_bActive = bActive;
        }

        public bool IsActive()
        {
            return m_bActive ;
        }

        public virtual void CreateLater(object param = null ,object[] paramList = null)
        {
            // Second stage after CreateEntity. In this order it marks the entity active, builds
            // block attributes, resets AI and sends MSG_CREATELATER downward.
            SetEntityActive(true);
            MakeBlockAttr();
            ResetAI();
            ThrowMsg_Down((int)MSG_EVENT.MSG_CREATELATER);
        }

        public void ResetAI()
        {
            AI_System ai = this.GetComponent<AI_System>();
            if (null != ai)
            {
                ai.ResetAI();
            }
        }

        public bool IsRandomParry()
        {
            // Returns false when there is no AI_System or its AI is disabled; otherwise the AI
            // decides.
            AI_System ai = this.GetComponent<AI_System>();
            if (null == ai) return false;
            if (!ai.GetEnableAI()) return false;
            return ai.IsRandomParry();
        }

        public virtual void LoadFinishedEx(string strAssetID, Object obj)
        {
            // Builds the main object from an already loaded asset using paramTemp, like
            // CreateEntity but without pooling. It ends by dropping paramTemp, so later code that
            // reads paramTemp skips it. The node lookups here call gameObject on the Find result
            // directly, so a missing node throws a NullReferenceException.
            Debug.LogError("EntityBase LoadFinishedEx");
            m_objMain = Object.Instantiate(obj) as GameObject;
            m_mainTrans = m_objMain.transform;
            m_mainTrans.position = paramTemp.vecPos.ToVector3();
            m_mainTrans.localScale = paramTemp.vecScale.ToVector3();
            SetFaceRight(paramTemp.bFaceRight);

            AddMainObjComponent<BoundEntity>().SendMessage("SetEntity", this);

            if (null != paramTemp.tpltData)
            {
                if (null != paramTemp.tpltData.GetModelName())
                {
                    m_objModle = m_objMain.transform.Find(paramTemp.tpltData.GetModelName()).gameObject;
                    m_transModle = m_objModle.transform;
                }

                if (null != paramTemp.tpltData.GetBoxName())
                {
                    m_objAckBox = m_objMain.transform.Find(paramTemp.tpltData.GetModelName()).gameObject;
                    m_transAckBox = m_objAckBox.transform;
                }

                m_nAvatarType = paramTemp.tpltData.nAvatarType;
                m_vecVelocity = new Vector3(paramTemp.tpltData.nBaseWalkSpeedX.Value, 0, paramTemp.tpltData.nBaseWalkSpeedZ.Value);
                m_vecWalkVelocity = new Vector3(paramTemp.tpltData.nWalkSpeedX.Value, 0, paramTemp.tpltData.nWalkSpeedZ.Value);
            }

            // Owner is cleared before the reference itself is dropped.
            paramTemp.Owner = null;
            paramTemp = null;
        }

        public override void Update()
        {
            // 此函数为特殊行为功能控制分支
            base.Update();
        }

        public void UpdateRecover()
        {
        }

        // 造成伤害
        #region setdamage
        public int GetItemSkillHand(string strItemSkillType)
        {
            // A null or empty key falls back to "0". Only team members and the current player's
            // entity consult the hero template. Other entities, and keys absent from
            // dictItemSkillHand, get 0, because TryGetValue leaves nHand at its default.
            if (string.IsNullOrEmpty(strItemSkillType))
                strItemSkillType = "0";

            int nHand = 0;
            if (WorldManager.ms_TeamMgr.IsMember(this) ||
                IsCurPlayerUse)
            {
                // The template is cast to HeroTplData directly, so this path expects a hero
                // template.
                HeroTplData heroData = (HeroTplData)paramTemp.tpltData;
                if (null != heroData)
                {
                    heroData.dictItemSkillHand.TryGetValue(strItemSkillType, out nHand);
                }
            }
            return nHand;
        }

        public virtual void AddToHurtList(EntityBase entity, ref SDamageData sDamageData)
        {
        }
        public virtual void AddToHitDelayList(EntityBase entity, SDamageData sDamageData)
        {
        }

        public virtual bool CheckHurtList(EntityBase entity)
        {
            // Returns true when the entity is in listExemptID, and also when there is no list at
            // all.
            if (m_DamageData.listExemptID == null)
                return true;

            if (m_DamageData.listExemptID.Contains(entity))
            {
                return true;
            }
            return false;
        }

        public int GetHurtListCount()
        {
            // Counts 0 when no exempt list exists.
            if (m_DamageData.listExemptID == null)
                return 0;
            return m_DamageData.listExemptID.Count;
        }
        // 动作结束时调用
        public virtual void ClearHurList()
        {
            // Called when an action ends. It empties the exempt list and resets the rage and
            // energy bookkeeping together, and it expects listExemptID to exist.
            m_DamageData.listExemptID.Clear();
            m_DamageData.ClearAddRageAndEnergy();
        }

        /// <summary>
        /// These wrappers forward to the energy and rage ID lists inside m_DamageData. ClearHurList
        /// and MakeAttackData reset those lists through ClearAddRageAndEnergy.
        /// </summary>
        public bool CheckAddEnergyIDList(long id)
        {
            return m_DamageData.CheckAddEnergyIDList(id);
        }

        public bool CheckAddRageIDList(long id)
        {
            return m_DamageData.CheckAddRageIDList(id);
        }

        public int GetCheckAddEnergyIDListCount()
        {
            return m_DamageData.GetCheckAddEnergyIDListCount();
        }

        public int GetCheckAddRageIDListCount()
        {
            return m_DamageData.GetCheckAddRageIDListCount();
        }

        public void AddToCheckAddEnergyIDList(long id)
        {
            m_DamageData.AddToCheckAddEnergyIDList(id);
        }

        public void AddToCheckAddRageIDList(long id)
        {
            m_DamageData.AddToCheckAddRageIDList(id);
        }

        public virtual void ClearData()
        {
            // Resets combat state for reuse. Damage data, the hurt list and the hit pools are
            // emptied, and bound checking is switched back on. AI is paused and disabled, backlash
            // and entity pause are cleared, and Action's air, lay, bounce and halt flags are
            // reset.
            m_DamageData.ClearData();

            if (m_listAllHurt != null)
            {
                m_listAllHurt.Clear();
            }

            if (null != m_poolCountInter)
            {
                m_poolCountInter.ClearAll();
            }
            if (null != m_poolHitDelayInter)
            {
                m_poolHitDelayInter.ClearAll();
            }
            CaculateBound = true;
            _bIsAIPause = false;
            _bInPushMap = false;
            // SetEnableAI(false) also dispatches MSG_PAUSEAI downward.
            SetEnableAI(false);
            SetInBacklash(false);
            PauseEntity(false);
            if (action != null)
            {
                action.SetAirStay(false);
                action.SetInLay(false);
                action.SetInTheBounce(false);
                //防止技能未完成的时候角色Halt为无法激活
                action.SetHalt(false);
            }
        }

        public virtual void ClearInPut()
        {
        }
        public void ClearComboAddFlag()
        {
            m_DamageData.ClearComboAddFlag();
        }
        // 上层调用，设置伤害数据
        public virtual void SetAttackData(SDamageData damageData)
        {
            // Replaces the whole damage record, including its exempt and ID lists.
            m_DamageData = damageData;
        }

        public virtual void MakeAttackData(string attackIndex, SAttackPower power, ref Dictionary<int, XplCommon.AttackPhysEffect> dict,ref XplCommon.AttackPhysEffect physData, SkillLevelBaseData levelData, DynamicSkillDataByLevel skillDataByLevel, bool bDamageFlag, int nInterVal, bool bAutoClear, int nSkillLevel, float fHitDelayTime, bool bGroundAttack, int nCopyItemID = 0, int copyItemLv = 1, int copyItemStarLv = 0)
        {
            // Starts from a cleared record, so nothing from the previous attack survives.
            m_DamageData = SDamageData.Clear;
            m_DamageData.sAttackPower = SAttackPower.Clear;
            if (null != power)
            {
                m_DamageData.sAttackPower.strName = power.strName;
                m_DamageData.sAttackPower.nDataCount = power.nDataCount;
                m_DamageData.sAttackPower.nDamageWeight = power.nDamageWeight;
                m_DamageData.sAttackPower.nHealWeight = power.nHealWeight;
                m_DamageData.sAttackPower.buffIDList = power.buffIDList;
                m_DamageData.sAttackPower.dictItemDamageData = power.dictItemDamageData;
                m_DamageData.sAttackPower.refDamage = new DamageEx();
                if(null!=skillDataByLevel)
                {
                    // The level-specific damage attributes are copied entry by entry into a new
                    // dictionary of new SectionAttrValue objects. Later edits to this attack's
                    // values therefore do not reach the skillDataByLevel data.
                    m_DamageData.sAttackPower.refDamage.dictAttr = new Dictionary<int, SectionAttrValue>();
                    m_DamageData.sAttackPower.refDamage.eEleType = skillDataByLevel.m_DamageByLevel.eEleType;
                    foreach (KeyValuePair<int, SectionAttrValue> damagePair in skillDataByLevel.m_DamageByLevel.dictAttr)
                    {
                        SectionAttrValue addValue = new SectionAttrValue();
                        addValue.nSection = damagePair.Value.nSection;
                        addValue.nValue = damagePair.Value.nValue;
                        m_DamageData.sAttackPower.refDamage.dictAttr.Add(damagePair.Key, addValue);
                    }
                }
                // HitMaxCount follows the power's nDataCount; CalcuAttackPhysData uses it to step
                // nCurIndex.
                m_DamageData.HitMaxCount = power.nDataCount;
            }
            else
            {
                // Without an attack power the record carries no power at all, and HitMaxCount
                // keeps the cleared value.
                m_DamageData.sAttackPower = null;
            } 
            m_DamageData.nHitAddCount = 1;//这里要初始化为1,是考虑到不连续技能的第一击也要增加这个数量
            m_DamageData.nSkillLevel = nSkillLevel;
            m_DamageData.HurtInterval = nInterVal;
            m_DamageData.bAutoClear = bAutoClear;
            m_DamageData.bDamageFlag = bDamageFlag;
            m_DamageData.sPhysData = physData;
            m_DamageData.dict_sPhysData = dict;
            // nCurIndex starts at 0, so the first CalcuAttackPhysData selects entry 1.
            m_DamageData.nCurIndex = 0;
            m_DamageData.fHitDelayTime = fHitDelayTime;
            // The attacker's X position is captured at the moment the attack data is made.
            m_DamageData.fAttackerPosX = GetPos().x;
            m_DamageData.bGroundAttack = bGroundAttack;
            m_DamageData.ClearAddRageAndEnergy();
        }

        public virtual SDamageData GetAttackData()
        {
            return m_DamageData;
        }
        public void SetAttackPhysData(XplCommon.AttackPhysEffect sPhysData)
        {
            m_DamageData.sPhysData = sPhysData;
        }
        public void SetAttackSkillClass(eSkillClass skillClass)
        {
            m_DamageData.skillClass = skillClass;            
        }

        public virtual BeHitData GetBeHitData()
        {
            return m_BeHitData;
        }
        // 计算拆招得到的物理效果数据
        public void CalcuAttackPhysData()
        {
            // The next index is nCurIndex times HitMaxCount plus 1. From the initial 0, the first
            // call gives 1; with HitMaxCount 3, a second call gives 4. When the dictionary has no
            // entry for the new index, sPhysData keeps its previous value.
            m_DamageData.nCurIndex *= m_DamageData.HitMaxCount;//这个数量本意是要重置位置
            m_DamageData.nCurIndex ++;
            if (null != m_DamageData.dict_sPhysData && m_DamageData.dict_sPhysData.ContainsKey(m_DamageData.nCurIndex))
            {
                m_DamageData.sPhysData = m_DamageData.dict_sPhysData[m_DamageData.nCurIndex];
            }
        }

        public virtual bool CanKillNow(out DeadType type)
        {
            // Without an Action, the out type is 0 and the answer is false.
            Action action = GetComponent<Action>();
            if (null != action) 
            {
                return action.CanKillTargNow(out type);
            }
            type = (DeadType)0;
            return false;
        }

        public bool CanPushMap()
        {
            // True only while the main state's current child state is idle.
            Action action = GetComponent<Action>();
            if (null != action) 
            {
                return action.GetMainState().GetCurrentChildStateID() == EntityStateType.EST_Idle;
            }
            return false;
        }

        public virtual bool DoAttackHurt(int damage, AnimatedEntity attacker)
        {
            // The base version applies no damage itself. Dead entities report false; living ones
            // broadcast DG_MSG_FREE_OTHER_BUFF and report true.
            if (!IsAlive())
                return false;

            Global.Messenger.Broadcast<long, long>(DgMsgID.DG_MSG_FREE_OTHER_BUFF, NetID, PlayerGuid);
            return true;
        }

        protected virtual bool DoHurt(int nDamage,  AnimatedEntity attacker)
        {
            return true;
        }

        public virtual void DoReBoundAttackHurt(int nDamage, AnimatedEntity attacker)
        {

        }

        public void DoSyncAttackHurt(protocol.G2CAttackHurtNtf data, EntityBase attacker = null)
        {
            // In force-sync copies the hurt goes through DoAttackHurt and the server's current HP
            // is written, floored at 0. Otherwise the server's current HP goes straight to
            // SHOW_HP, and a value of 0 or below marks the entity Dying. In that case DoDead is
            // called only inside a guild team copy.
            if (WorldManager.Instance().InForceSyncCopy())
            {
                DoAttackHurt(data.hurt_hp, attacker as AnimatedEntity);
                SetAttrDouble(AttrID.SHOW_HP, (data.cur_hp <= 0) ? 0 : data.cur_hp);
            }
            else
            {
                AttributeComp com = GetComponent<AttributeComp>();
                if (null != com)
                {
                    // nDamage carries data.cur_hp, the HP after the hit, not the damage amount.
                    int nDamage = data.cur_hp;
                    if (nDamage <= 0)
                    {
                        SetAliveFlag(eDeathORAlive.Dying);
                    //客户端不管服务端没有把死亡数据推下来  主动推死亡数据
                        nDamage = 0;
                        if (WorldManager.Instance().IsInGuildTeamCopy())
                            DoDead(attacker);
                    }
                    com.SetAttrDouble(AttrID.SHOW_HP, nDamage);
                }
            }
            // Both branches end by broadcasting the hurt amount.
            BroadcastHurtMsg(data.hurt_hp);
        }

        public void BroadcastHurtMsg(int nDamage)
        {
            // Broadcasts the damage for PvM bosses, frees other buffs, and then reports the
            // remaining HP as a percentage.
            if(IsPvmBoss())
            {
                long targetID = NetID;
                // NetID is narrowed to int for this message.
                Global.Messenger.Broadcast<int, int>(DgMsgID.DG_MSG_PVM_BOSS_LINE, (int)targetID, nDamage);
            }
            Global.Messenger.Broadcast<long, long>(DgMsgID.DG_MSG_FREE_OTHER_BUFF, NetID, PlayerGuid);
            long hp = (long)GetAttrDouble(AttrID.SHOW_HP);
            long maxHp = (long)GetAttrDouble(AttrID.MAX_HP);
            // BuffComp receives a float percentage, or 0 when maxHp is 0. The broadcasts below use
            // integer division of longs and send 100 when maxHp is 0: 250 of 1000 HP gives 25, and
            // 999 of 1000 gives 99.
            BuffComp buffComp = GetComponent<BuffComp>();
            if(null != buffComp)
                buffComp.OnLifeChange(maxHp == 0? 0:hp * 100f / maxHp);
            // The skill-effect HP message is sent only while the entity is alive; the boss blood
            // message is sent in every case.
            if (IsAlive())
            {
                Global.Messenger.Broadcast<object, object, DgMsgID>(DgMsgID.DG_MSG_PLAY_SKILL_EFF_SET_HP,
                    NetID, (maxHp == 0) ? 100 : (hp * 100 / maxHp), DgMsgID.DG_MSG_PLAY_SKILL_EFF_SET_HP);                
            }
            Global.Messenger.Broadcast<object, object, DgMsgID>(DgMsgID.DG_MSG_BOSS_BLOOD_CHANGE,
                NetID, (maxHp == 0) ? 100 : (hp * 100 / maxHp), DgMsgID.DG_MSG_BOSS_BLOOD_CHANGE);
        }

        public virtual void DoDead(EntityBase attacker)
        {

        }
        #endregion

        public virtual Vector3 GetInputDir()
        {
            return Vector3.zero;
        }

        public virtual void BeHit()
        {
             
        }

        public virtual void Skill()
        {
            
        }

        public virtual void SwitchState(int nStateID)
        {
            
        }
        /// <summary>
        /// 动作事件回调，处理需要等待表现的事情
        /// </summary>
        /// <param name="type">动作事件的类型</param>
        /// <param name="obj">当前发生的事件的数据</param>
        public virtual void OnAnimationEvent(AniEventType type, object[] obj = null)
        {
            // 自毁的时候，SelfEntityManager进行管理
            if (AniEventType.AET_KillSelf == type)
            {
                // AET_KillSelf hands the entity to whatever listens for DG_MSG_DESTROY_AN_ENTITY
                // rather than destroying it here.
                Global.Messenger.Broadcast<EntityBase>(DgMsgID.DG_MSG_DESTROY_AN_ENTITY, this);
            }

            if (AniEventType.AET_Attack_Begin == type)
            {
                // The start of a new attack clears the combo-add flag in the damage data.
                ClearComboAddFlag();
            }
        }

        public virtual void SetTagName(GameObject obj, string strTag, bool bChild = true)
        {
            if(null == obj) return;
            // With bChild true, every transform under obj, obj included, gets the tag.
            // GetComponentsInChildren without arguments skips inactive objects, so those keep
            // their old tag.
            if (bChild)
            {
                Transform[] trans = obj.GetComponentsInChildren<Transform>();
                for (int i = 0; i < trans.Length; i++)
                {
                    trans[i].gameObject.tag = strTag;
                }
            }
            else
            {
                m_objAckBox.gameObject.tag = strTag;
            }
        }

        public int GetMainLayer()
        {
            return m_objMain.layer;
        }

        public int GetModelLayer()
        {
            return m_objModle.layer;
        }

        public bool IsInModelShowLayer()
        {
            // Checks only the model node's layer, so m_objModle must be set.
            if (GetModelLayer() == CameraLayer.Layer_ModelTexture
                || GetModelLayer() == CameraLayer.Layer_ModelTextureTemp)
            {
                return true;
            }
            return false;
        }

        public virtual void SetLayer(GameObject obj, string strLayer, bool bChild = true)
        {
            // Resolves the layer name through LayerMask.NameToLayer and then uses the integer
            // overload.
            SetLayer(obj, LayerMask.NameToLayer(strLayer), bChild);
        }

        public virtual void SetLayer(GameObject obj, int nLayer, bool bChild = true)
        {
            if (null == obj) return;
            if (bChild)
            {
                // With bChild true, the walk covers the active hierarchy including obj itself;
                // with false, only obj is set. A null obj is ignored, which matters when no attack
                // box was found.
                Transform[] trans = obj.GetComponentsInChildren<Transform>();
                for (int i = 0; i < trans.Length; i++)
                {
                    trans[i].gameObject.layer = nLayer;
                }
            }
            else
            {
                obj.gameObject.layer = nLayer;
            }
        }

        public void SetLayerErgodic(string layerName)
        {
            // Applies the named layer to the whole main hierarchy.
            SetLayer(m_objMain, layerName, true);
        }

        public virtual void SetMirror(bool bMirror)
        {
            // When the entity faces left, it turns right, stores the new flag and turns left
            // again, so the left-facing transforms are rebuilt after the flag changes through any
            // override of SetFaceRight. When the entity faces right, only the flag is stored.
            if (bMirror)
            {
                if (!FaceRight())
                {
                    SetFaceRight(true);
                    m_bMirror = bMirror;

                    SetFaceRight(false);
                }
            }
            else
            {
                if (!FaceRight())
                {
                    SetFaceRight(true);
                    m_bMirror = bMirror;

                    SetFaceRight(false);
                }
            }
            m_bMirror = bMirror;
        }

        public virtual bool IsMirror()
        {
            return m_bMirror;
        }

        public virtual void ResetEntityModel(eSceneType type = eSceneType.LOBBY_SCENE)
        {
            // Returns the model to its created pose, position and scale and leaves it disabled and
            // hidden. It does nothing without the main transform or the model.
            if (m_mainTrans == null || m_objModle == null || m_objModle.transform == null)
                return;

            SetEnable(true);
            // Detaching from any parent comes first, so the local scale set below is not combined
            // with a parent's scale.
            m_mainTrans.SetParent(null);
            SetLayer(m_objMain, "Character");
            SetLayer(m_objAckBox, "AttackBox");
            SetTagName(m_objAckBox, "AttackBox");

            // The model rotation captured in CreateEntity is restored.
            m_objModle.transform.localRotation = quatFirst;

            //变身需要将4个Y轴的旋转出归零
            if (m_Dummy_01_Trans != null)
            {
                Vector3 eularAngle = m_Dummy_01_Trans.localEulerAngles;
                m_Dummy_01_Trans.localEulerAngles = new Vector3(eularAngle.x, 0, eularAngle.z);
            }

            if (paramTemp != null)
            {
                // Position and scale come from the construction parameter. After LoadFinishedEx
                // has cleared paramTemp, this step is skipped.
                m_mainTrans.position = paramTemp.vecPos.ToVector3();
                m_mainTrans.localScale = paramTemp.vecScale.ToVector3();
                DoScale();
            }

            // Guild and lobby scenes use the window state; any other scene type uses idle.
            if (type == eSceneType.GUILD_SCENE || type == eSceneType.LOBBY_SCENE)
                stateMain.GotoSubState((int)EntityStateType.EST_Window);
            else
                stateMain.GotoSubState((int)EntityStateType.EST_Idle);

            // Rendering and enable are turned off at the end, after the state change has been
            // issued.
            SetRender(false);
            SetEnable(false);
        }

        public virtual void SetColliderEnable(bool bEnable)
        {
            // Null entries, including colliders that have been destroyed, are skipped.
            if (m_arrBoxCollider != null)
            {
                int nLength = m_arrBoxCollider.Length;
                for (int i = 0; i < nLength; i++)
                {
                    if (m_arrBoxCollider[i] != null)
                        m_arrBoxCollider[i].enabled = bEnable;
                }
            }
        }

        public virtual void SetColliderTag(string strTagName)
        {
            if (m_arrBoxCollider != null)
            {
                int nLength = m_arrBoxCollider.Length;
                for (int i = 0; i < nLength; i++)
                {
                    m_arrBoxCollider[i].transform.tag = strTagName;
                }
            }
        }

        public virtual void SetPos(Vector3 vecPos)
        {
            if (m_mainTrans != null)
            {
                m_mainTrans.position = vecPos;
            }
        }

        /// <summary>
        /// Returns Vector3.zero when there is no main transform. MakeAttackData and ApplyForce read
        /// positions through this method.
        /// </summary>
        public virtual Vector3 GetPos()
        {
            if (m_mainTrans != null)
            {
                return m_mainTrans.position;
            }
            return Vector3.zero;
        }

        public Vector3 GetChestPos()
        {
            // Without an AvatarComp, the chest is estimated as one unit above the entity's
            // position.
            AvatarComp comp = GetComponent<AvatarComp>();
            if (comp != null)
            {
                return comp.GetChestPos();
            }
            else
            {
                Vector3 vecTemp = GetPos();
                vecTemp.y += 1;
                return vecTemp;
            }
        }

        public void PutOnWing()
        {
            // Reads the last shown wing, its improve level and the avatar visibility flag from the
            // attributes and hands them to AvatarComp. Both AvatarComp and attrComp must be
            // present.
            AvatarComp avatarComp = GetComponent<AvatarComp>();
            if (avatarComp != null && attrComp != null)
            {
                avatarComp.CheckWing((int)attrComp.GetAttrDouble(AttrID.LAST_SHOW_WING),
                                     (int)attrComp.GetAttrDouble(AttrID.LAST_SHOW_WING_IMPROVE_LEVEL),
                                     (int)attrComp.GetAttrDouble(AttrID.IS_SHOW_WING_AVATAR));
            }
        }

        /// <summary>
        /// 是否试用翅膀
        /// </summary>
        /// <returns></returns>
        public bool CanWearWing()
        {
            // True when BUDDY_WING_TEMPLATE_ID is 0 or below. Returns false when there is no
            // AttributeComp.
            if (null != GetAttrComp())
            {
                return GetAttrComp().GetAttrDouble(AttrID.BUDDY_WING_TEMPLATE_ID) <= 0 ? true : false;
            }
            return false;
        }

        public bool CanTrain()
        {
            // The wing data decides only when CanWearWing is false and buddy wing data exists.
            if (!CanWearWing() && null != GetAttrComp() && null != GetAttrComp().buddyWingData)
            {
                return GetAttrComp().buddyWingData.CanTrain();
            }
            return false;
        }

        public void PutOnWing(int wingTemplate, int wingImproveLevel, int wingHide)
        {
            AvatarComp avatarComp = GetComponent<AvatarComp>();
            if (avatarComp != null && attrComp != null)
            {
                avatarComp.CheckWing(wingTemplate,wingImproveLevel,wingHide);
            }
        }

        public void PutDownWing()
        {
            // After removing the wing, it clears buddyWingData through GetAttrComp, which expects
            // an AttributeComp to be present.
            AvatarComp avatarComp = GetComponent<AvatarComp>();
            if (avatarComp != null)
            {
                avatarComp.RemoveWing();
                //翅膀卸载，清理数据
                GetAttrComp().buddyWingData = null;
            }
        }

        public void ShowOrHideWing(bool showWing, int nHide = -1)
        {
            AvatarComp avatarComp = GetComponent<AvatarComp>();
            if (avatarComp != null)
            {
                avatarComp.ShowOrHideWing(showWing, nHide);
            }
        }

        /// <summary>
        /// 获取某玩家当前穿戴的翅膀属性
        /// 封装在这里是因为实体这里已经保存了最新的翅膀信息
        /// </summary>
        /// <param name="data">输出翅膀数据</param>
        /// <returns>是否获取成功，如果玩家没有翅膀则获取失败</returns>
        public bool GetBuddyWingDataByAvatarComp(out GameModel.BuddyWingData data)
        {
            // Success depends only on whether an AvatarComp is attached; data is whatever its
            // wingData holds at that moment.
            AvatarComp avatarComp = GetComponent<AvatarComp>();
            if(avatarComp == null)
            {
                data = null;
                return false;
            }
            else
            {
                data = avatarComp.wingData;
                return true;
            }
        }

        public virtual bool GetRender()
        {
            return m_bRenderEnable;
        }

        public void SetRenderBetter(bool bRenderBetter)
        {
            // Acts only when the value changes. The value is forwarded to AvatarComp only while
            // rendering is enabled, but the flag is stored either way.
            if (m_bRenderBetter != bRenderBetter)
            {
                if (m_bRenderEnable)
                {
                    _SetRender(bRenderBetter);
                }
                m_bRenderBetter = bRenderBetter;
            }
        }

        public virtual void SetSkillCompEnable(bool bEnable)
        {
        }

        public virtual void SetRender(bool bRender)
        {
            // Skips the AvatarComp call when the requested state already matches m_bRenderEnable.
            if (bRender != m_bRenderEnable)
            {
                _SetRender(bRender);
                m_bRenderEnable = bRender;
            }
        }

        public virtual void SetNtfRender(bool bRender)
        {
            if(IsCurPlayerUse && WorldManager.Instance().NeedSync() && !IsRemote)
            {
            }
            // Always forwards, even when the state already matches.
            _SetRender(bRender);
            m_bRenderEnable = bRender;
        }

        public virtual void SetNtfEnable(bool bEnable)
        {
            if (IsCurPlayerUse && WorldManager.Instance().NeedSync() && !IsRemote)
            {
            }
            // Same body as SetEnable.
            if ((null != m_objMain)&& !(m_objMain.activeSelf == bEnable))
            {
                m_objMain.SetActive(bEnable);
            }
            SetAllCompEnable(bEnable);
            m_bEnable = bEnable;
        }

        private void _SetRender(bool bRender)
        {
            // Without an AvatarComp nothing is rendered differently, although callers still update
            // m_bRenderEnable.
            if (null != GetComponent<AvatarComp>())
            {
                GetComponent<AvatarComp>().SetRender(bRender);
            }

        }

        public virtual void SetNameRender(bool bRender)
        {
        }

        public virtual bool IsNameRender()
        {
            return false;
        }

        // 设置actionEffect以及上面附件的激活
        public virtual void SetEnable(bool bEnable) 
        {
            // SetActive is called only on a mismatch; SetAllCompEnable and the flag update always
            // run.
            if ((null != m_objMain) && !(m_objMain.activeSelf == bEnable))
            {
                m_objMain.SetActive(bEnable);
            }
            SetAllCompEnable(bEnable);
            m_bEnable = bEnable;
        }

        public virtual bool GetEnable()
        {
            return m_bEnable;
        }

        //清空冲击值
        public void ClearForce()
        {
            // Uses the cached m_action field, so nothing happens until the action property has
            // been read once.
            if (m_action != null)
            {
                m_action.ClearForceVel();
            }
        }
        
        /// <summary>
        /// 施加冲击力
        /// </summary>
        /// <param name="forceField"></param>
        /// <param name="forceOwner"></param>
        public void ApplyForce(float forceField,EntityBase forceOwner)
        {
            // The force points from this entity toward forceOwner with length forceField. With the
            // owner 4 units to the right and forceField 2, the velocity is (2,0,0). A non-positive
            // field or a missing owner sends a zero velocity, which still goes to Action.
            Vector3 impactVel = Vector3.zero;
            if (forceField > 0 && forceOwner != null)
            {
                impactVel = forceOwner.GetPos() - GetPos();
                // Normalize turns a very short vector into zero, so an owner at the same position
                // adds no pull.
                impactVel.Normalize();
                impactVel *= forceField;
            }

            if (m_action != null)
            {
                m_action.ApplyForceVel(impactVel);
            }
            else
            {
                LSLog.LogError(string.Format("ApplyForce: {0} Action is null!", m_nTemplateID));
            }
        }

        public void ApplyForce(AuraForce force, EntityBase forceOwner)
        {
            // The pull toward the owner uses fCenterSpeed, and the fixed speeds are then added on
            // each axis. An aura with no centre speed therefore still pushes by its X, Y and Z
            // speeds.
            Vector3 impactVel = Vector3.zero;
            if (force.fCenterSpeed > 0 && forceOwner != null)
            {
                impactVel = forceOwner.GetPos() - GetPos();
                impactVel.Normalize();
                impactVel *= force.fCenterSpeed;
            }
            impactVel.x += force.fSpeedX;
            impactVel.y += force.fSpeedY;
            impactVel.z += force.fSpeedZ;

            if (m_action != null)
            {
                m_action.ApplyForceVel(impactVel);
            }
            else
            {
                LSLog.LogError(string.Format("ApplyForce: {0} Action is null!", m_nTemplateID));
            }
        }

        public virtual void SetFaceFront(bool front)
        {
            // Does nothing without a main transform or when the cached flag already matches.
            // Otherwise only the Y Euler angle changes: 0 for front and 180 for back.
            if(m_mainTrans == null)
                return;

            if (m_bFaceFront == front)
                return;

            m_bFaceFront = front;

            Vector3 eulerAngles = Vector3.zero;
            Quaternion q = m_mainTrans.localRotation;
            eulerAngles = q.eulerAngles;
            if (front)
            {
                eulerAngles.y = 0;
            }
            else
            {
                eulerAngles.y = 180;
            }
            q.eulerAngles = eulerAngles;
            m_mainTrans.localRotation = q;
        }

        public virtual bool FaceRight() 
        {
            return m_bFaceRight;
        }

        public virtual void SetFaceRight(bool right) 
        {
            // The requested facing is stored first. With ReversBone the applied direction is then
            // inverted, so a reversed skeleton shown facing right gets a negative X scale.
            m_bFaceRight = right;

            if (ReversBone)
                right = !right;

            // Both the model and attack-box transforms are needed; until they exist, the call only
            // records the flag.
            if (null == m_transModle || null == m_transAckBox)
            {
                return;
            }

            Vector3 vec = m_transModle.localScale;
            Vector3 vecBack = m_transAckBox.localScale;
            if (right)
            {
                // Only the sign of X changes, never its size: an X scale of 1.2 becomes -1.2 when
                // facing left and 1.2 again when facing right.
                vec.x = System.Math.Abs(vec.x);
                vecBack.x = System.Math.Abs(vecBack.x);
            }
            else
            {
                vec.x = -System.Math.Abs(vec.x);
                vecBack.x = -System.Math.Abs(vecBack.x);
            }
            m_transModle.localScale = vec;
            m_transAckBox.localScale = vecBack;

            // Action receives the applied direction, after the ReversBone inversion.
            if (null != action)
                action.DoEffectFaceRight(right);
        }

        public virtual void SetFaceRight(Vector3 vecDir) 
        {
            // A zero X leaves the facing alone, and a negative X faces right. So (-3,0,0) calls
            // SetFaceRight(true) and (2,0,0) calls SetFaceRight(false).
            if (vecDir.x == 0)
            {
                return;
            }

            SetFaceRight(vecDir.x < 0);
        }

        public virtual void SetFaceForward()
        {
            // Sets the local Y rotation to 45 degrees and keeps X and Z.
            Quaternion q = m_mainTrans.localRotation;
            Vector3 tempEulerAngles = q.eulerAngles;
            tempEulerAngles.y = 45;
            q.eulerAngles = tempEulerAngles;
            m_mainTrans.localRotation = q;
        }

        public void SetNotHurt(bool bNotHurt)
        {
            m_bIsNotHurt = bNotHurt;
        }

        public bool IsNotHurt()
        {
            return m_bIsNotHurt;
        }

        public void SetProtect(bool bProtect)
        {
            m_bIsProtect = bProtect;
        }

        public bool IsProtect()
        {
            return m_bIsProtect;
        }

        //保护是否被陷阱命中
        public void SetInTrappedForHelp(bool inTrappedForHelp)
        {
            m_bIsInTrappedForHelp = inTrappedForHelp;
        }
        //保护是否被陷阱命中
        public bool IsInTrappedForHelp()
        {
            return m_bIsInTrappedForHelp;
        }
        // 闪避
        public void SetInParry(bool bInParry)
        {
            m_bIsInParry = bInParry;
        }

        public bool IsInParry()
        {
            return m_bIsInParry;
        }

        public bool IsInCommonAttack()
        {
            return m_bIsInCommonAttack;
        }

        public void SetInCommonAttack(bool bInCommonAttack)
        {
            m_bIsInCommonAttack = bInCommonAttack;
        }
        // 反击
        public void SetInBacklash(bool bBacklash)
        {
            m_bIsInBacklash = bBacklash;
        }

        public bool IsInBacklash()
        {
            return m_bIsInBacklash;
        }

        public void ClearGod()
        {
            GodManager god = this.GetComponent<GodManager>();
            if (null != god)
                god.ClearGod();
        }
        public void SetGod(bool bGod)
        {
            GodManager god = this.GetComponent<GodManager>();
            if (null != god)
                god.ForceSetGod(bGod);
        }

        public bool IsGod()
        {
            // Any positive GetGod count makes the entity god; the count is 0 when there is no
            // GodManager.
            return GetGod() > 0;
        }

        public bool IsInProtectedTime()
        {
            // True while the remaining protect time is above zero. This check and the protect-time
            // setters and appenders below do nothing without an AttributeComp.
            AttributeComp attrcomp = this.GetComponent<AttributeComp>();
            if (null != attrcomp)
            {
                return attrcomp.GetProtectTime() > 0.0f;
            }
            return false;
        }

        public void SetProtectTime(float fTime)
        {
            AttributeComp attrcomp = this.GetComponent<AttributeComp>();
            if (null != attrcomp)
            {
                attrcomp.SetProtectTime(fTime);
            }
        }

        public void AppendProtectTime(float fTime)
        {
            AttributeComp attrcomp = this.GetComponent<AttributeComp>();
            if (null != attrcomp)
            {
                attrcomp.AppendProtectTime(fTime);
            }
        }

        public bool IsInForceProtectedTime()
        {
            AttributeComp attrcomp = this.GetComponent<AttributeComp>();
            if (null != attrcomp)
            {
                return attrcomp.GetForceProtectTime() > 0.0f;
            }
            return false;
        }

        public void SetForceProtectTime(float fTime)
        {
            AttributeComp attrcomp = this.GetComponent<AttributeComp>();
            if (null != attrcomp)
            {
                attrcomp.SetForceProtectTime(fTime);
            }
        }

        public void AppendForceProtectTime(float fTime)
        {
            AttributeComp attrcomp = this.GetComponent<AttributeComp>();
            if (null != attrcomp)
            {
                attrcomp.AppendForceProtectTime(fTime);
            }
        }

        public void SetCanBeAttackByGroundAttackingTime(float fTime)
        {
            AttributeComp attrcomp = this.GetComponent<AttributeComp>();
            if (null != attrcomp)
            {
                attrcomp.SetCanBeAttackByGroundAttackingTime(fTime);
            }
        }

        public void AppendCanBeAttackByGroundAttackingTime(float fTime)
        {
            AttributeComp attrcomp = this.GetComponent<AttributeComp>();
            if (null != attrcomp)
            {
                attrcomp.AppendCanBeAttackByGroundAttackingTime(fTime);
            }
        }

        public bool ButCanBeAttackByGroundAttacking()
        {
            AttributeComp attrcomp = this.GetComponent<AttributeComp>();
            if (null != attrcomp)
            {
                return attrcomp.ButCanBeAttackByGroundAttacking();
            }
            return false;
        }

        public bool IsGroundAttackProtect()
        {
            return GetAttrBool(AttrID.IS_HIT_GROUND_PROTECT);
        }

        public bool IsbeAttatck()
        {
            return m_bIsBeAttackState;
        }

        public void SetbeAttatck(bool bAttack)
        {
            m_bIsBeAttackState = bAttack;
        }

        public bool IsInSkillState()
        {
            return m_bIsSkillState;
        }

        public void SetSkillState(bool bSkillState)
        {
            m_bIsSkillState = bSkillState;
        }

        public bool IsOnGround()
        {
            return m_bIsOnGround;
        }

        public void SetOnGround(bool bOnGround)
        {
            m_bIsOnGround = bOnGround;
        }

        public void SetPitKillSelf()
        {
            m_bIsPitKillSelf = true;
        }

        public bool GetPitKillSelf()
        {
            return m_bIsPitKillSelf;
        }

        public bool IsInAir()
        {
            // Like IsInlay and IsInTheBounce, this reads the cached m_action field and answers
            // false until the action property has been used.
            if (null != m_action)
            {
                return m_action.InTheAir();
            }
            return false;
        }

        public bool IsInlay()
        {
            if (null != m_action)
            {
                return m_action.IsInLay();
            }
            return false;
        }

        public bool IsInTheBounce()
        {
            if (null != m_action)
            {
                return m_action.InTheBounce();
            }
            return false;
        }

        public bool GetSwopHeroFlag()
        {
            return m_bIsBeginSwopHero;
        }

        public void SetSwopHeroFlag(bool bSwopHeroFlag)
        {
            m_bIsBeginSwopHero = bSwopHeroFlag;
        }

        /// <summary>
        /// These attribute accessors return 0, null or false, and ignore writes, when no
        /// AttributeComp is attached.
        /// </summary>
        public virtual double GetAttrDouble(AttrID attr)
        {
            AttributeComp com = GetComponent<AttributeComp>();
            if (null != com)
            {
                return com.GetAttrDouble(attr);
            }
            return 0;
        }

        public virtual double GetAttrDouble(int attr)
        {
            AttributeComp com = GetComponent<AttributeComp>();
            if (null != com)
            {
                return com.GetAttrDouble(attr);
            }
            return 0;
        }

        public virtual void SetAttrDouble(AttrID attr, double Value)
        {
            AttributeComp com = GetComponent<AttributeComp>();
            if (null != com)
            {
                com.SetAttrDouble(attr, Value);
            }
        }
        public virtual void SetAttrStr(AttrID attr, string value)
        {
            AttributeComp com = GetComponent<AttributeComp>();
            if (null != com)
            {
                com.SetAttrStr(attr, value);
            }
        }
        public virtual string GetAttrStr(AttrID attr)
        {
            AttributeComp com = GetComponent<AttributeComp>();
            if (null != com)
            {
                return com.GetAttrStr(attr);
            }
            return null;
        }
        public virtual bool GetAttrBool(AttrID attr)
        {
            AttributeComp com = GetComponent<AttributeComp>();
            if (null != com)
            {
                return com.GetAttrBool(attr);
            }
            return false;
        }
        public virtual double GetAttrSkillUse(eAttrSkillUseType type, int nSort)
        {
            AttributeComp com = GetComponent<AttributeComp>();
            if (null != com)
            {
                return com.GetAttrBySortAndType(type, nSort);
            }
            return 0;
        }
        public virtual string GetSwopEffectId()
        {
            // Unlike the other accessors, this one expects an AttributeComp to be present.
            return GetComponent<AttributeComp>().Swop_EffectID;
        }

        public AttributeComp GetAttrComp()
        {
            return GetComponent<AttributeComp>();
        }

        /// <summary>
        /// 封装在这里是因为实体这里已经保存了最新的翅膀信息
        /// </summary>
        /// <returns></returns>
        public GameModel.BuddyWingData GetBuddyWingDataByAttrbuteComp()
        {
            AttributeComp com = GetComponent<AttributeComp>();
            if(com == null)
            {
                return null;
            }
            else
            {
                return com.buddyWingData;
            }
        }

        #region 相关角色对阵营设置

        public virtual void SetKindOfCamp(eCampKind eKind) 
        {
            m_eCampKind = eKind;
            // The camp is stored first, and then a zero camp value is logged as an error.
            if(m_eCampKind == 0)
            {
                LSLog.LogError("SetKindOfCamp" + eKind.ToString());
            }
        }

        public virtual eCampKind GetKindOfCamp() 
        {
            return m_eCampKind;
        }

        #endregion

        #region 相关删除角色设置

        // 设置删除标记
        public void SetDelete(bool bRemove = true)
        {
            m_TobeRemoved = bRemove;
        }
        // 获取删除标记
        public bool IsDelete()
        {
            return m_TobeRemoved;
        }
        // 设置导弹脱离标记
        public void SetDisMissile(bool bDisMissile = true)
        {
            m_TobeDischargeMissile = bDisMissile;
        }
        // 获取导弹脱离标记
        public bool IsDisMissile()
        {
            return m_TobeDischargeMissile;
        }

        #endregion
        #region 设置附身相关
        // 设置是否为附身
        public void SetParasitic(bool bParasitic = false)
        {
            m_bParasitic = bParasitic;
        }
        // 是否为附身
        public bool IsParasitic()
        {
            return m_bParasitic;
        }
        // 设置是否可以自动追踪
        public void SetAutoAim(bool bAutoAim = false)
        {
            m_bAutoAim = bAutoAim;
        }
        // 获取能否自动追踪
        public bool IsAutoAim()
        {
            return m_bAutoAim;
        }
        // 设置附身数据
        public void SetParasiticData(MissileParasiticData data)
        {
            m_ParasiticData = data;
        }
        // 获取附身数据
        public MissileParasiticData GetParasiticData()
        {
            return m_ParasiticData;
        }
        // 设置附身，当前停靠的角色
        public void SetParasiticHost(EntityBase entity)
        {
            m_ParasiticHost = entity;
        }
        // 获取附身，目前停靠的角色
        public EntityBase GetParasiticHost()
        {
            return m_ParasiticHost;
        }
        protected EntityBase m_ParasiticHost = null;	//为自己效力的宿主实体，不负责管理生命周期
        #endregion

        // 自动制作配置文件BlockAttr
        public virtual void MakeBlockAttr()
        {
            // CreateLater calls this. RemoveBlockAttr undoes it, and both do nothing without an
            // AttributeComp.
            AttributeComp attrComponent = GetComponent<AttributeComp>();
            if (null != attrComponent)
            {
                attrComponent.MakeBlockAttr();
            }
        }

        public virtual void RemoveBlockAttr()
        {
            AttributeComp attrComponent = GetComponent<AttributeComp>();
            if (null != attrComponent)
            {
                attrComponent.RemoveBlockAttr();
            }
        }

        public virtual void OnKeyDown(InputKeyDefine input)
        {
            // The key is dispatched downward as an int argument of MSG_ONKEYDOWN.
            this.DoAndSendEventForNet<object>((int)MSG_EVENT.MSG_ONKEYDOWN, (int)input);
        }

        public virtual void Delete()
        {
            // Only raises the removal flag; the actual teardown happens in Destroy or
            // DespawnToPool.
            SetDelete(true);
        }

        public void SetAIActive()
        {
            // Toggles the AI. When turning it off, a zero direction is fed to the main state so
            // that input-driven movement stops.
            if (GetEnableAI())
            {
                SetEnableAI(false);
                Vector3 dir = Vector3.zero;

                stateMain.DirectInput(dir, true);
            }
            else
            {
                SetEnableAI(true);
            }
            
        }

        public void SetEnableAI(bool bEnable)
        {
            // The MSG_DOAI or MSG_PAUSEAI message is dispatched even when no AI_System is
            // attached.
            AI_System ai = this.GetComponent<AI_System>();
            if (null != ai)
            {
                ai.SetEnableAI(bEnable);
            }

            if (bEnable)
            {
                ProcessMsg((int)MSG_EVENT.MSG_DOAI, MsgDispatchDir.MSGDD_DOWN);
            }
            else
            {
                ProcessMsg((int)MSG_EVENT.MSG_PAUSEAI, MsgDispatchDir.MSGDD_DOWN);
            }
        }

        public bool GetEnableAI()
        {
            AI_System ai = this.GetComponent<AI_System>();
            if (null == ai) return false;
            return ai.GetEnableAI();
        }

        public bool IsIdle()
        {
            // Returns false when there is no main state.
            if (null != stateMain && stateMain.GetCurrentChildStateID() == EntityStateType.EST_Idle)
                return true;
            else
                return false;
        }

        public bool IsPlayer() 
        {
            // A reference comparison with the current hero from WorldManager.
            return this == WorldManager.Instance().GetCurHero();
        }

        public virtual void Destroy(bool bRemoveAsset = false)
        {
            // With bRemoveAsset, it first unloads the PreloadComp's asset. It then releases every
            // used asset registered for this entity and removes all components.
            if (bRemoveAsset)
            {
                PreloadComp comPreload = GetComponent<PreloadComp>();
                if (null != comPreload)
                {
                    this.GetComponent<PreloadComp>().UnLoadAsset();
                }
            }

            // 处于使用状态的unload掉，并移除出UsedList
            AssetManager.UnloadAndRemoveUsedAsset(this);
            
            RemoveAllComp();

            m_objModle = null;
            m_objAckBox = null;

            m_listAllHurt = null;
            // Entities without an asset id, and characters and NPCs, have their main object
            // destroyed. Every other type is returned to the pool under its asset id and type
            // name.
            if (string.IsNullOrEmpty(mainAssetId) || GetType() == typeof(CharacterEntity) ||
                GetType() == typeof(NpcEntity))
            {
                if (null != m_objMain) Object.Destroy(m_objMain);
            }
            else
            {
                PoolManager.Instance().Despawn(mainAssetId, m_objMain, GetType().Name, true);
            }
        }

        public virtual void DespawnToPool()
        {            
            // Same cleanup as Destroy, but the main object always goes back to the pool, whatever
            // the entity type.
            RemoveAllComp();

            m_objModle = null;
            m_objAckBox = null;

            m_listAllHurt = null;

            PoolManager.Instance().Despawn(mainAssetId, m_objMain, GetType().Name, true);            
        }

        public void DestoryPool()
        {
            // Drops the whole pool for this asset id and type.
            PoolManager.Instance().DestoryPool(mainAssetId, GetType().Name);
        }
        // 旋转
        public Quaternion GetQuaternion()
        {
            return m_mainTrans.localRotation;
        }

        // 活着？
        public bool IsAlive()
        {
            // Only the Alive flag counts, so a Dying entity fails both this check and HasDead.
            return m_DeathORAliveFlag == eDeathORAlive.Alive;
        }

        // 死亡
        public bool HasDead()
        {
            return m_DeathORAliveFlag == eDeathORAlive.Dead;
        }

        // 死亡、活着的标记
        public eDeathORAlive GetAliveFlag()
        {
            return m_DeathORAliveFlag;
        }

        // 死亡、活着的标记
        public void SetAliveFlag(eDeathORAlive flag)
        {
            m_DeathORAliveFlag = flag;
        }

        public EHero GetHeroType()
        {
            AttributeComp com = this.GetComponent<AttributeComp>();
            if (com == null) return EHero.none;
            
            return com.GetHeroType();
        }

        public virtual GameObject GetMainGameObj()
        {
            return m_objMain;
        }

        public void MakeWhite(bool bMakeWhite)
        {
            // Besides the white effect, it pauses an AnimAction while white and resumes it when
            // cleared.
            AvatarComp comp = GetComponent<AvatarComp>();
            if (null != comp)
            {
                comp.MakeWhite(bMakeWhite);
            }

            AnimAction tempAction = this.GetComponent<Action>() as AnimAction;
            if (tempAction != null)
            {
                if (bMakeWhite) tempAction.PauseEntity(true);
                else tempAction.PauseEntity(false);
            }
        }

        public void MakeRedWhite(bool bMakeRedWhite)
        {
            AvatarComp comp = GetComponent<AvatarComp>();
            if (null != comp)
            {
                comp.MakeRedWhite(bMakeRedWhite);
            }
        }

        public void PauseEntity(bool bflag)
        {
            // Needs the Action component to be an AnimAction; other Action types are left alone.
            AnimAction action = this.GetComponent<Action>() as AnimAction;
            if (null != action)
                action.PauseEntity(bflag);
        }

        public virtual void Revival(float fRevivalProtectTime = 0.0f)
        {
        }

        public virtual void RevivalOther(float fRevivalProtectTime = 0.0f)
        {
        }
        // 获取state
        public virtual EntityStateType GetCurrentChildStateID()
        {
            if (null != stateMain)
            {
                return stateMain.GetCurrentChildStateID();
            }
            return EntityStateType.EST_Invalid;
        }

        public virtual EntityState GetCurrentChildState()
        {
            if (null != stateMain)
            {
                return stateMain.GetCurrentChildState();
            }
            return null;
        }

        //! 增减怒气
        public virtual void SetRageChang(int nValue)
        {
        }

        public void RefreshLocalLevel_Attr()
        {
            AttributeComp comp = this.GetComponent<AttributeComp>();
            if (null != comp)
                comp.RefreshLocalLevel_Attr();
        }

        public void RefreshLocalFashion_Attr()
        {
            AttributeComp comp = this.GetComponent<AttributeComp>();
            if (null != comp)
                comp.RefreshLocalFashion_Attr();
        }

        /// <summary>
        /// 刷新本地属性加成
        /// </summary>
        public void RefreshLocalAttr()
        {
            AttributeComp comp = this.GetComponent<AttributeComp>();
            if (null != comp)
                comp.OnUpdateAttr();
        }

        public void SetLifeTime(double fLifeTime)
        {
            // Negative lifetimes are stored as 0.
            if (fLifeTime <= 0)
            {
                SetAttrDouble(AttrID.TIMELEFT, 0);
            }
            else
            {
                SetAttrDouble(AttrID.TIMELEFT, fLifeTime);
            }
        }

        public void SetTired(double fRage)
        {
            // Clamps to the range 0 to MAX_TIRED: with a maximum of 100, 150 is stored as 100 and
            // -5 as 0.
            if (fRage <= 0)
            {
                SetAttrDouble(AttrID.TIRED_VALUE, 0);
            }
            else
            {
                double fMaxTired = GetAttrDouble(AttrID.MAX_TIRED);
                if (fRage >= fMaxTired)
                {
                    SetAttrDouble(AttrID.TIRED_VALUE, fMaxTired);
                }
                else
                {
                    SetAttrDouble(AttrID.TIRED_VALUE, fRage);
                }
            }
        }

        // 设置角色当前HP，change参数不为0时，会播放HitCountCamp，bIsSoulBuff用于是否为灵魂状态
        public void SetCurHp(double fHp, bool bChange = false)
        {
            AttributeComp tempAttribureComp = this.GetComponent<AttributeComp>();
            if (tempAttribureComp != null)
            {
                tempAttribureComp.SetCurHp(fHp, bChange);
            }
        }
        // 获取角色当前Hp
        public double GetHp()
        {
            return GetAttrDouble(AttrID.SHOW_HP);
        }
        // 获取气力
        public double GetRage()
        {
            // Returns 0 in this class, while GetMaxRage reads MAX_TIRED.
            return 0;
        }
        // 获取当前hp的最大值
        public double GetMaxHP()
        {
            return GetAttrDouble(AttrID.MAX_HP);
        }
        // 获取当前Rage的最大值
        public double GetMaxRage()
        {
            return GetAttrDouble(AttrID.MAX_TIRED);
        }

        public bool IsFightMem()
        {
            // Relies on the enum order. Only values strictly between TYPE_INVALID and
            // TYPE_ASSISTANT count, so the default TYPE_ASSISTANT is not a fight member.
            if (m_FightType > FightType.TYPE_INVALID && m_FightType < FightType.TYPE_ASSISTANT)
                return true;
            return false;
        }

        public bool IsFightMainMem()
        {
            return m_FightType == FightType.TYPE_MAINMEM;
        }

        #region EntityState

        public void TryFindPathToPoint(Vector3 obj, PathType pathtype = PathType.Auto)
        {
            if (null != m_action)
            {
                // Always asks for a wall-aware path with true as the third argument, and needs
                // m_action to be cached already.
                m_action.TryFindPathToPoint(obj, PathWay.WallAware, true, pathtype); //boss会会和贴墙飞的idle冲突。
            }
        }

        public void TrySwopHero()
        {
            if (null != m_action)
            {
                m_action.TrySwopHero();
            }
        }

        public bool IsHitCountProtect()
        {
            // With the BE_HIT_COUNT_PROTECT attribute on, reaching BE_HIT_COUNT_NUMBER hits
            // returns true and sends MSG_BEHIT_COUNT_PROTECT downward on every call that finds the
            // limit met. With the attribute off, the count is ignored.
            if(GetAttrBool(AttrID.BE_HIT_COUNT_PROTECT))
            {
                if(m_nBeHitCount >= GetAttrDouble(AttrID.BE_HIT_COUNT_NUMBER))
                {
                    ProcessMsg((int)MSG_EVENT.MSG_BEHIT_COUNT_PROTECT ,MsgDispatchDir.MSGDD_DOWN);
                    return true;
                }
                return false;
            }
            return false;
        }

        public void IncreaseBeHitCount()
        {
            // Also stamps the hit time and arms ClearBeHitCount.
            m_nBeHitCount++;
            m_fBeHitTime = Time.time;

            m_bHitCountTime = true;
        }

        public void ClearBeHitCount()
        {
            // Resets only when a hit has been counted since the last clear.
            if (m_bHitCountTime)
            {
                m_bHitCountTime = false;
                m_nBeHitCount = 0;

            }

        }

        public void ClearBeGroundAttackCount()
        {
            m_nBeGroundAttackCount = 0;
        }

        public void IncreaseBeGroundAttackCount()
        {
            m_nBeGroundAttackCount++;
        }

        public bool IsBeGroundAttackCountProtect()
        {
            // The limit comes from the game config value m_nGroundAttackCount. With a limit of 3,
            // the third IncreaseBeGroundAttackCount makes this true until ClearBeGroundAttackCount
            // runs.
            if(m_nBeGroundAttackCount >= DataLayer.Instance.gameConfigData.m_nGroundAttackCount)
            {
                return true;
            }
            return false;
        }
         // 获得钢体次数
        public int GetSteady()
        {
            // Returns 0 without a SteadyManager.
            SteadyManager steady = this.GetComponent<SteadyManager>();
            if (null != steady)
                return steady.GetSteady();

            return 0;
        }

        // 获取金身信息
        public int GetGod()
        {
            GodManager god = this.GetComponent<GodManager>();
            if (null != god)
                return god.GetGod();

            return 0;
        }
        // 禁动技能可以给其挑选出转换技能
        public int GetShockOrCounterID()
        {
            // Picks a uniformly random entry; UnityEngine.Random.Range with int arguments excludes
            // the upper bound, so the index stays between 0 and nCount - 1. A null or empty list
            // returns SKL_INVALID. The template is cast to HeroTplData, so a hero template is
            // needed.
            int nSkillId = GlobleDefine.SKL_INVALID;
            HeroTplData heroData = (HeroTplData)paramTemp.tpltData;
            if (null == heroData.listShockOrCounterID) return nSkillId;
            int nCount = heroData.listShockOrCounterID.Count;
            if (nCount > 0)
            {
                int index = UnityEngine.Random.Range(0, nCount);
                if (index < nCount)
                    nSkillId = heroData.listShockOrCounterID[index];
            }
            return nSkillId;
        }

        //尸魔决传入的行为树的名字
        protected string m_behaviorName = "default";
        public virtual void SetBehavior(string behaviorName)
        {
            // The name is remembered only when a BehaviorDirector exists to receive it.
            BehaviorDirector comp = this.GetComponent<BehaviorDirector>();
            if (null != comp)
            {
                m_behaviorName = behaviorName;
                comp.SetBehavior(behaviorName);
            }
        }

        //行为层面的默认也是发送招式为默认值
        public void SetBehaviorToDefault()
        {
            SetBehavior("default");
        }
        //是否是野外boss
        public virtual bool IsPvmBoss()
        {
            return false;
        }

        #endregion

        public void DoAndSendEventForNet(int msgId)
        {
            // All three overloads dispatch the message downward locally through ProcessMsg.
            ProcessMsg(msgId, MsgDispatchDir.MSGDD_DOWN);
        }

        public void DoAndSendEventForNet<T>(int msgId, T arg)
        {
            ProcessMsg<T>(msgId, arg, MsgDispatchDir.MSGDD_DOWN);
        }

        public void DoAndSendEventForNet<T, U>(int msgId, T arg1, U arg2)
        {
            ProcessMsg<T, U>(msgId, arg1, arg2, MsgDispatchDir.MSGDD_DOWN);
        }
        // 处理基础的攻击状态同步信息
        public void DoCommonData(protocol.SyncCommonData data)
        {
            // Null data is ignored, and nothing happens until m_action is cached.
            if(null == data) return;

            if (null != m_action)
            {
                m_action.DoCommonData(data);
            }
        }

        public void SetInParry()
        {
        }

         // 根据技能ID获取对应的技能
        public eSkillKind GetSkillKind(int nSkillID)
        {
            return eSkillKind.SKILL_KIND_INVALID;
        }

        public virtual Vector3 GetVecDir()
        {
            return Vector3.zero;
        }

        #region avatar-change

        public void ChangeAvatar(int _avatarid)
        {
            AvatarComp comp = GetComponent<AvatarComp>();
            if(null != comp)
                comp.ChangeAvatar(_avatarid);
        }

        public void ChangeAvatarForShow(int _avatarid, bool ignoreHideFashion)
        {
            AvatarComp comp = GetComponent<AvatarComp>();
            if (null != comp)
            {
                comp.ChangeAvatarForShow(_avatarid, ignoreHideFashion);
            }
        }


        public void ChangeAvatarForShow(AvatarTemplate tpl, bool ignoreHideFashion)
        {
            // When no AvatarComp exists yet, it fetches the pending preload entry for this NetID
            // from the team manager, runs CreateEntity with that parameter and then applies the
            // avatar. With no pending entry, the call does nothing.
            if (null == GetComponent<AvatarComp>())
            {
                PreLoadRes tempPreLoad = WorldManager.ms_TeamMgr.GetNeedLoadRes(NetID);
                if (tempPreLoad != null)
                {
                    CreateEntity(ref tempPreLoad.param);
                    ChangeAvatarForShow(tpl.nTemplateID, ignoreHideFashion);
                }
            }
            else
            {
                ChangeAvatarForShow(tpl.nTemplateID, ignoreHideFashion);
            }
        }

        public void SetRenderAvatar(bool bRender)
        {
            AvatarComp comp = GetComponent<AvatarComp>();
            if (null != comp)
                comp.SetRender(bRender);
        }

        public void ChangeWeapon(BattleCopyItem useItemData, bool bChange)
        {
            AvatarComp comp = GetComponent<AvatarComp>();
            if (null != comp)
                comp.ChangeWeapon(useItemData, bChange);
        }
        
        public void ChangeWeapon(Tableload.StrucCTblArtifactBuddy useWeaponData, bool bChange)
        {
            AvatarComp comp = GetComponent<AvatarComp>();
            if (null != comp)
                comp.ChangeWeapon(useWeaponData, bChange);
        }
        
        public void UseMainWeapon()
        {
            AvatarComp comp = GetComponent<AvatarComp>();
            if (null != comp)
                comp.UseMainWeapon();
        }
        
        public void UseFashionWeapon()        
        {
            AvatarComp comp = GetComponent<AvatarComp>();
            if (null != comp)
                comp.UseFashionWeapon();
        }
        
        public void ResetWeapon()
        {
            AvatarComp comp = GetComponent<AvatarComp>();
            if (null != comp)
                comp.ResetWeapon();
        }

        public bool IsAvatarOK()
        {
            AvatarComp comp = GetComponent<AvatarComp>();
            // Reports true when there is no AvatarComp to wait for.
            if (comp != null)
                return comp.IsAvatarOK();
            return true;
        }

        #endregion

        public void IncreaceAimedCountRef()
        {
            // Each increase must be matched by a DecreaceAimedCountRef before the entity can be
            // aimed at again.
            m_nCannotBeAimedCountRef++;
        }

        public void DecreaceAimedCountRef()
        {
            // Extra decreases stop at zero instead of going negative, so an unmatched decrease
            // cannot cancel a later increase.
            m_nCannotBeAimedCountRef--;
            if (m_nCannotBeAimedCountRef < 0)
                m_nCannotBeAimedCountRef = 0;
        }

        public void ClearAimedCountRef()
        {
            m_nCannotBeAimedCountRef = 0;
        }

        public bool IsCanbeAimed()
        {
            return m_nCannotBeAimedCountRef == 0 ? true : false;
        }

        public virtual bool IsRuderCanAttack()
        {
            return true;
        }

        protected T AddMainObjComponent<T>() where T : Component
        {
            // Returns the existing component of type T or adds one. With no main object it returns
            // null.
            T t = default(T);
            if (null != m_objMain)
            {
                t = m_objMain.GetComponent<T>();
                if (null == t) t = m_objMain.AddComponent<T>();
            }
            return t;
        }

        protected T AddModleObjComponent<T>() where T : Component
        {
            // Same get-or-add, on the model node. ShapeShifting uses it on the cloned model.
            T t = default(T);

            if (null != m_objModle)
            {
                t = m_objModle.GetComponent<T>();
                if (null == t) t = m_objModle.AddComponent<T>();
            }
            return t;
        }

        public void C2GNtfStageChangeEntityAlpha()
        {
            if (IsCurPlayerUse && WorldManager.Instance().NeedSync() && !IsRemote && null != action)
            {
            }
        }

        public virtual float GetCurSwopCD()
        {
            return 0;
        }

        public virtual bool IsSwopInCD()
        {
            return false;
        }

        public void SetForceUsePool(bool isForce)
        {
            // Must be called before CreateEntity to change how a CharacterEntity's main object is
            // obtained.
            forceUsePool = isForce;
        }
    }
}
