using System;
using System.Collections.Generic;
using BattleLogic;
using GameData;
using UnityEngine;
using XplCommon = GameData.XplCommon;

namespace JalreRia
{
    #region 枚举
    /// <summary>How a hit shakes the struck entity: a full shake or a weak one.</summary>
    public enum ShakeType
    {
        Col = 0,
        Weak,
    }

    /// <summary>Class of a skill; a hit breaks a target's skill of the same or a lower class.</summary>
    public enum eSkillClass
    {
        Normal = 0,
        Skill,
        Ultimate,
    }

    /// <summary>Where the entity is shown: in a battle or in a UI model view.</summary>
    public enum Entity_UI_State
    {
        Battle = 0,
        UI,
    }

    /// <summary>Avatar parts; the values are the columns of AvatarDefine.partBoneNameList.</summary>
    public enum ModelPartType
    {
        MODEL_HEAD = EM_PartID.HEAD,
        MODEL_BASE = EM_PartID.CHEST,
        MODEL_BACK = EM_PartID.CHEST,       //背饰挂在胸骨上
        MODEL_WEAPON_MIN = EM_PartID.WEAPON,
        MODEL_WEAPON_MAX,
    }

    /// <summary>When a buff becomes active.</summary>
    public enum eBufActiveType
    {
        None = 0,
        Add,
        Remove,
    }

    /// <summary>How two camps meet each other.</summary>
    public enum eCampRelationship
    {
        NONE = 0,
        FRIEND,
        ATTACK,
    }

    /// <summary>Monster classes as numbered in the monster table.</summary>
    public enum MonsterClassTypeInfo
    {
        MCT_3_BOSS = 3,
        MCT_5_LITTLEBOSS = 5,
    }
    #endregion

    #region 阵营
    /// <summary>Camp rules of a battle: who may hit whom.</summary>
    public static class BattleInfoDefine
    {
        /// <summary>Same camp: friends; neutral, watching or no camp: none; otherwise attack.</summary>
        public static eCampRelationship GetCampRelationShip(eCampKind campA, eCampKind campB)
        {
            if (campA == campB)
                return eCampRelationship.FRIEND;
            if (IsNeutral(campA) || IsNeutral(campB))
                return eCampRelationship.NONE;
            return eCampRelationship.ATTACK;
        }

        public static bool CanHitByCamp(eCampKind campA, eCampKind campB)
        {
            return GetCampRelationShip(campA, campB) == eCampRelationship.ATTACK;
        }

        private static bool IsNeutral(eCampKind camp)
        {
            return camp == eCampKind.None || camp == eCampKind.Camp_Neutral || camp == eCampKind.Watch;
        }
    }
    #endregion

    #region 动作数据
    /// <summary>A performance action played by Action.PlayAction.</summary>
    public class Acting
    {
    }

    /// <summary>A reaction to being hit: the state it enters, slow-down and knock-back speeds.</summary>
    public class BeHitActing
    {
        public EntityStateType state = EntityStateType.EST_Idle;
        public TplNumber nSlowFrame = new TplNumber();
        public float nAnimScale = 1f;
        public bool bAutoSlide;
        public TplNumber nSpeedX = new TplNumber();
        public TplNumber nSpeedY = new TplNumber();
    }

    /// <summary>End of a flash (vanish and reappear): effects, sound and the position relative to the target.</summary>
    public class FlashParam
    {
        public List<byte> listEndEff = new List<byte>();
        public string strEndSound = string.Empty;
        public Vector3 vecRelatPos = Vector3.zero;
    }

    /// <summary>Bone a missile is attached to, with position and rotation offsets (logic units).</summary>
    public class BoundingData
    {
        public string boundingNode = string.Empty;
        public LSVector posOffset = LSVector.Zero;
        public LSVector rotationOffset = LSVector.Zero;
    }

    /// <summary>Buffered sync data of a remote entity, applied once when active.</summary>
    public struct sSyncData
    {
        public bool bActive;
        public protocol.SyncCommonData coData;

        public static sSyncData Clear
        {
            get { return new sSyncData(); }
        }
    }

    /// <summary>Pull of an aura: toward its centre and fixed speeds.</summary>
    public class AuraForce
    {
        public float fCenterSpeed;
        public float fSpeedX;
        public float fSpeedY;
        public float fSpeedZ;
    }

    /// <summary>Data of an aura a buff middleware holds.</summary>
    public class AuraData
    {
    }
    #endregion

    #region 召唤
    /// <summary>One creature of a summon.</summary>
    public class SCreatureInfo
    {
        public long nNetID;
        public int nTplID;
        public string strSummonName = string.Empty;
        public LSVector vecPos;
        public int nAttrExtendRatio;
        public int lifeTime;
        public int nMaxCount;
        public bool bMonsterFollowMaster;
        public bool bMonsterFollowMasterFace;
        public bool isLockPath;
        public int triggerSkillID;
        public float lockPathSpeed;
        public bool bIsNeedKill;
        public List<BornParam> listbornParam = new List<BornParam>();
        public List<BornParam> listleaveParam = new List<BornParam>();
    }

    /// <summary>A summon of an owner: its creatures and how many of them are created.</summary>
    public class SSummonEntityParam
    {
        public CommanderType type;
        public long OwnerID;
        public int OwnerTplID;
        public uint skillID;
        public int creatureCount;
        public List<SCreatureInfo> listCreatureInfo = new List<SCreatureInfo>();
    }

    /// <summary>One soldier of a soldier array.</summary>
    public class SSoliderArrayInfo
    {
        public int nTplID;
        public bool bIsNeedKill;
        public LSVector vecBornPos;
        public List<BornParam> bornParamList = new List<BornParam>();
    }

    /// <summary>A soldier array of an owner.</summary>
    public class SSoliderArrayEntityParam
    {
        public CommanderType type;
        public long OwnerID;
        public List<SSoliderArrayInfo> listInfo = new List<SSoliderArrayInfo>();
    }
    #endregion

    #region 伤害
    /// <summary>
    /// The attack an entity is making: its power, hit data per hit index, the targets already hit
    /// and the targets that already gave rage or energy.
    /// </summary>
    public struct SDamageData
    {
        public SAttackPower sAttackPower;
        public XplCommon.AttackPhysEffect sPhysData;
        public Dictionary<int, XplCommon.AttackPhysEffect> dict_sPhysData;
        public List<EntityBase> listExemptID;
        public int nCurIndex;
        public int HitMaxCount;
        public int nHitAddCount;
        public int nSkillLevel;
        public int HurtInterval;
        public bool bAutoClear;
        public bool bDamageFlag;
        public bool bGroundAttack;
        public bool bComboAdd;
        public float fHitDelayTime;
        public float fAttackerPosX;
        public eSkillClass skillClass;
        private List<long> m_listAddEnergyID;
        private List<long> m_listAddRageID;

        public static SDamageData Clear
        {
            get
            {
                SDamageData data = new SDamageData();
                data.listExemptID = new List<EntityBase>();
                data.m_listAddEnergyID = new List<long>();
                data.m_listAddRageID = new List<long>();
                return data;
            }
        }

        /// <summary>This attack breaks a target's skill of the same or a lower class.</summary>
        public bool JudgeSkillClass(eSkillClass targetClass)
        {
            return skillClass >= targetClass;
        }

        public void ClearData()
        {
            if (listExemptID != null)
                listExemptID.Clear();
            ClearAddRageAndEnergy();
            ClearComboAddFlag();
            nCurIndex = 0;
        }

        public void ClearComboAddFlag()
        {
            bComboAdd = false;
        }

        public void ClearAddRageAndEnergy()
        {
            if (m_listAddEnergyID != null)
                m_listAddEnergyID.Clear();
            if (m_listAddRageID != null)
                m_listAddRageID.Clear();
        }

        public bool CheckAddEnergyIDList(long id)
        {
            return m_listAddEnergyID != null && m_listAddEnergyID.Contains(id);
        }

        public bool CheckAddRageIDList(long id)
        {
            return m_listAddRageID != null && m_listAddRageID.Contains(id);
        }

        public int GetCheckAddEnergyIDListCount()
        {
            return m_listAddEnergyID == null ? 0 : m_listAddEnergyID.Count;
        }

        public int GetCheckAddRageIDListCount()
        {
            return m_listAddRageID == null ? 0 : m_listAddRageID.Count;
        }

        public void AddToCheckAddEnergyIDList(long id)
        {
            if (m_listAddEnergyID == null)
                m_listAddEnergyID = new List<long>();
            if (!m_listAddEnergyID.Contains(id))
                m_listAddEnergyID.Add(id);
        }

        public void AddToCheckAddRageIDList(long id)
        {
            if (m_listAddRageID == null)
                m_listAddRageID = new List<long>();
            if (!m_listAddRageID.Contains(id))
                m_listAddRageID.Add(id);
        }
    }

    /// <summary>Boxing (push-apart) state of an entity.</summary>
    public class BoxingData
    {
    }

    /// <summary>A missile riding on an entity (its host).</summary>
    public struct MissileParasiticData
    {
        public static MissileParasiticData Clear
        {
            get { return new MissileParasiticData(); }
        }
    }

    /// <summary>Hit counts per target within the current hit interval.</summary>
    public class LSHitCountInterPool
    {
        private readonly Dictionary<long, int> m_dictCount = new Dictionary<long, int>();

        public void ClearAll()
        {
            m_dictCount.Clear();
        }
    }

    /// <summary>Delayed hits per target waiting for their time.</summary>
    public class LSHitDelayInterPool
    {
        private readonly Dictionary<long, float> m_dictDelay = new Dictionary<long, float>();

        public void ClearAll()
        {
            m_dictDelay.Clear();
        }
    }
    #endregion

    #region 触发器
    /// <summary>Wakes when the hero reaches the x of the trigger point.</summary>
    public class AwakePosTri
    {
        public LVector3 posParam;

        public bool IsTrigger(LSVector heroPos)
        {
            LSVector point = LSDataHelper.U3DVector2LSVector(posParam);
            return heroPos.x >= point.x;
        }
    }

    /// <summary>Wakes when the entity with the given id is hit.</summary>
    public class AwakeBeHitTri
    {
        public int nBeHitPID;

        public bool IsTrigger(long nNetID)
        {
            return nNetID == nBeHitPID;
        }
    }

    /// <summary>Wakes when the entity with the given id is killed.</summary>
    public class AwakeKillTri
    {
        public int nKillPID;

        public bool IsTrigger(long nKillID)
        {
            return nKillID == nKillPID;
        }
    }

    /// <summary>Dies when one of the listed ids is killed or destroyed.</summary>
    public class DeadKillTri
    {
        public List<int> KillPIDList = new List<int>();

        public bool IsTrigger(int nKillID)
        {
            return KillPIDList != null && KillPIDList.Contains(nKillID);
        }
    }
    #endregion

    #region 其他
    /// <summary>A speech bubble over an entity.</summary>
    public struct sNpcTalkParam
    {
        public EntityBase entity;
        public string strDia;
        public float fLastTime;
        public float fHeight;
    }

    #endregion
}
