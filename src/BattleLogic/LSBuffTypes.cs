using System;
using System.Collections.Generic;
using GameData;

namespace BattleLogic
{
    #region 枚举
    /// <summary>Good (buff) or bad (debuff) effect.</summary>
    public enum eBuffKind
    {
        Buff = 0,
        DeBuff = 1,
    }

    /// <summary>Plain buff or an aura that spreads a buff around its owner.</summary>
    public enum eBuffBigType
    {
        Buff = 0,
        Aura = 1,
    }

    /// <summary>Special buff types the buff component treats apart.</summary>
    public enum BuffType
    {
        Normal = 0,
        Immune = 1,
        Charm = 2,
    }

    /// <summary>Which units an aura affects.</summary>
    public enum eTargetType
    {
        FriendUnit = 0,
        EnemyUnit = 1,
        AllUnit = 2,
    }

    /// <summary>Where a buff came from.</summary>
    public enum eSrcPath
    {
        Skill = 0,
        Tri = 1,
        Tried = 2,
        Server = 3,
        Item = 4,
    }

    /// <summary>How a buff is used (collected buffs are limited).</summary>
    public enum eUseType
    {
        Normal = 0,
        LimitCollection = 1,
    }

    /// <summary>What happens to a buff's attributes: started, timer tick, overlaid, removed...</summary>
    public enum eAttrParType
    {
        START = 0,
        Start = START,
        Add = 1,
        Timer = 2,
        OverLayIn = 3,
        OnChange = 4,
        Recover = 5,
        Remove = 6,
        Clear = 7,
        END = 8,
    }

    /// <summary>Events that fire buff triggers; LimitCount is the number of kinds.</summary>
    public enum eBuffTriggerType
    {
        Birth = 0,
        SelfBirth = 1,
        BeatIntervalTime = 2,
        HpChange = 3,
        LifeChange = 4,
        UseSkill = 5,
        StandUp = 6,
        bTTActiveCutEntity = 7,
        LimitCount = 8,
    }

    /// <summary>Actions that end a buff early.</summary>
    public enum eBuffRemoveTrigger
    {
        None = 0,
        Move = 1,
        Idle = 2,
    }
    #endregion

    #region 模板
    /// <summary>One attribute a buff changes: base value, per-level ratio.</summary>
    public struct AttrCube
    {
        public AttrID nAttrID;
        public int nAttrValue;
        public int nRatio;
    }

    /// <summary>An effect a buff shows when it starts, while it lasts, or when it ends.</summary>
    public class BuffEffect
    {
        public string strEffectID = string.Empty;
        public string strFollowName = string.Empty;
        public int nDeltaY;
    }

    /// <summary>Which count-changing event refreshes a buff's shown count.</summary>
    public class BuffReduceAddParam
    {
        public int buffReduceAddType;
        public int nValue;
    }

    /// <summary>
    /// A buff trigger: when its event happens (a frame interval, a life threshold...) the buff
    /// with buffId is added. nParam is the interval in frames or the life percent.
    /// </summary>
    public class BuffTrigger
    {
        public int buffId;
        public eBuffTriggerType buffTriType;
        public int nParam;
        public bool bOnce;
        private int m_nStartFrame;
        private bool m_bFired;

        public BuffTrigger Clone()
        {
            BuffTrigger tri = (BuffTrigger)MemberwiseClone();
            tri.m_nStartFrame = 0;
            tri.m_bFired = false;
            return tri;
        }

        /// <summary>Starts counting an interval trigger from the frame.</summary>
        public void Start(int frame)
        {
            m_nStartFrame = frame;
            m_bFired = false;
        }

        /// <summary>
        /// Interval triggers fire every nParam frames after Start (value = current frame);
        /// life triggers fire once when the life percent (value) drops to nParam or below.
        /// </summary>
        public bool CheckBuffTrigger(int value)
        {
            if (m_bFired && bOnce)
            {
                return false;
            }
            bool fire;
            if (buffTriType == eBuffTriggerType.BeatIntervalTime)
            {
                if (nParam <= 0)
                {
                    return false;
                }
                fire = value - m_nStartFrame >= nParam;
                if (fire)
                {
                    m_nStartFrame = value;
                }
            }
            else if (buffTriType == eBuffTriggerType.LifeChange || buffTriType == eBuffTriggerType.HpChange)
            {
                fire = !m_bFired && value <= nParam;
            }
            else
            {
                fire = !m_bFired;
            }
            if (fire)
            {
                m_bFired = true;
            }
            return fire;
        }
    }

    /// <summary>Template of a buff: what it changes, how long, its effects and triggers.</summary>
    public class BuffTemp
    {
        public int nBuffID;
        public int nBuffType;
        public int nPriority;
        public eBuffKind ebuffKind = eBuffKind.Buff;
        public eBuffBigType buffBigType = eBuffBigType.Buff;
        public eUseType eTypeUse = eUseType.Normal;
        public eBuffRemoveTrigger eRemoveBuffTrigger = eBuffRemoveTrigger.None;
        /// <summary>Chance (0-100) that the buff lands.</summary>
        public int nRate = 100;
        public int nMaxFrame;
        public int nIntervalFrame;
        public int nMissileID;
        public bool bAutoEndWhileNoCount;

        public int nAuraID;
        public int nAuraBuffID;
        public int nAuraRadius;
        public bool bAuraFollow;
        public int nFollowOffsetX;
        public int nFollowOffsetY;
        public int nFollowOffsetZ;

        public List<AttrCube> listAttr = new List<AttrCube>();
        public List<AttrCube> listAttrAdd = new List<AttrCube>();
        public List<BuffEffect> listStartEff;
        public List<BuffEffect> listAttachEff;
        public List<BuffEffect> listEndEff;
        public List<BuffTrigger> listBuffTri;
        public BuffReduceAddParam buffReduceAddParam;
        /// <summary>Buffs added (as Birth triggers) when this buff ends; ids of 0 or less are skipped.</summary>
        public int[] buffEndTriggerBuffIDArr = new int[0];

        /// <summary>Rolls the buff's chance with the given 0..99 random source.</summary>
        public bool TestRand(Func<int> random)
        {
            if (nRate >= 100)
            {
                return true;
            }
            return random() < nRate;
        }

        /// <summary>New trigger instances of this buff (each owner counts its own), or null.</summary>
        public List<BuffTrigger> AddBuffTriggerList()
        {
            if (listBuffTri == null)
            {
                return null;
            }
            List<BuffTrigger> list = new List<BuffTrigger>(listBuffTri.Count);
            for (int i = 0; i < listBuffTri.Count; i++)
            {
                list.Add(listBuffTri[i].Clone());
            }
            return list;
        }
    }

    /// <summary>A row of the Buff table: a buff's duration (seconds) and the one attribute it changes.</summary>
    public class BuffRow
    {
        public int nBuffID;
        public int nBuffType;
        public eBuffKind ebuffKind;
        public int nMaxFrame;
        public AttrID nAttrID;
        public int nAttrValue;
        public int nRatio;
    }

    /// <summary>The buff templates, by buff id (the Buff table).</summary>
    public class BuffData : DataBase
    {
        private readonly Dictionary<int, BuffTemp> m_dictBuff = new Dictionary<int, BuffTemp>();

        public override void LoadGameData()
        {
            m_dictBuff.Clear();
            foreach (BuffRow row in CitySceneData.Rows<BuffRow>("Buff"))
            {
                BuffTemp temp = new BuffTemp();
                temp.nBuffID = row.nBuffID;
                temp.nBuffType = row.nBuffType;
                temp.ebuffKind = row.ebuffKind;
                temp.nMaxFrame = row.nMaxFrame;
                temp.listAttr.Add(new AttrCube { nAttrID = row.nAttrID, nAttrValue = row.nAttrValue, nRatio = row.nRatio });
                temp.listAttrAdd.Add(new AttrCube { nAttrID = row.nAttrID });
                AddBuffTemp(temp);
            }
        }

        public void AddBuffTemp(BuffTemp temp)
        {
            if (temp != null)
            {
                m_dictBuff[temp.nBuffID] = temp;
            }
        }

        public BuffTemp GetBuffTemp(int buffID)
        {
            BuffTemp temp;
            return m_dictBuff.TryGetValue(buffID, out temp) ? temp : null;
        }
    }
    #endregion

    #region 实例与上下文
    /// <summary>A buff on an entity: its template, timing, level, stacks and damage.</summary>
    public class BuffInstance
    {
        public BuffTemp buffTempData;
        public long triggerNetID;
        public int nLevel_Attr;
        public int overlayCount = 1;
        public float nStartFrame;
        public int nMaxFrame;
        public int nIntervalFrame;
        public float nIntervalStartFrame;
        public long nBuffDamage;
        public long nOrgAllDamage;
        public bool bNotTime;
        public bool bNoticeWaring;
        public bool bForceRemove;
        /// <summary>Seconds after a refresh during which the buff cannot be refreshed again.</summary>
        public int nCDTime;
        private int m_nLastRefreshTime = int.MinValue;

        /// <summary>True while the refresh cooldown started at the last refresh still runs.</summary>
        public bool InCD(int now)
        {
            if (nCDTime <= 0)
            {
                return false;
            }
            if (now - m_nLastRefreshTime < nCDTime)
            {
                return true;
            }
            m_nLastRefreshTime = now;
            return false;
        }

        public void Clear()
        {
            buffTempData = null;
            overlayCount = 0;
            nBuffDamage = 0;
            nOrgAllDamage = 0;
            bForceRemove = false;
            bNoticeWaring = false;
        }
    }

    /// <summary>Everything needed to add a buff (SBuffAddContext.New gives the defaults).</summary>
    public struct SBuffAddContext
    {
        public int nBuffID;
        public long triggerNetID;
        public List<eSrcPath> addPath;
        public long nBufferDamage;
        public long nOrgAllDamage;
        public int defaultOverlayCount;
        public eUseType eTypeUse;

        public static SBuffAddContext New()
        {
            SBuffAddContext context = new SBuffAddContext();
            context.addPath = new List<eSrcPath>();
            context.defaultOverlayCount = 1;
            context.eTypeUse = eUseType.Normal;
            return context;
        }
    }

    /// <summary>Which buff to remove.</summary>
    public struct SBuffRemoveContext
    {
        public int nBuffID;
        public long triggerNetID;
    }

    /// <summary>One attribute change handed to an attribute handler.</summary>
    public struct SAttrContext
    {
        public eAttrParType type;
        public AttrCube attr;
        public int nBuffID;
    }

    /// <summary>The attribute changes of one buff event, handed to the attribute component.</summary>
    public struct SAttrParseContext
    {
        public int nBuffID;
        public object useEntity;
        public int nLevel;
        public List<AttrCube> listAttr;
        public eAttrParType type;
        public long triggerNetID;
        public long nBuffDamageFromSkill;
        public object allAttr;
        public int nBuffCount;
        public long nOrgAllDamage;
    }

    /// <summary>Damage of one hit: weights, item bonuses and the buffs it applies.</summary>
    public class SAttackPower
    {
        public string strName = string.Empty;
        public int nDamageWeight;
        public int nHealWeight;
        public int nDataCount;
        public List<int> buffIDList = new List<int>();
        public Dictionary<int, long> dictItemDamageData = new Dictionary<int, long>();
        public DamageEx refDamage = new DamageEx();

        /// <summary>A power that deals nothing.</summary>
        public static SAttackPower Clear
        {
            get { return new SAttackPower(); }
        }
    }

    /// <summary>Element and attribute values a hit's damage refers to.</summary>
    public class DamageEx
    {
        public int eEleType;
        public Dictionary<int, SectionAttrValue> dictAttr = new Dictionary<int, SectionAttrValue>();
    }
    #endregion

    /// <summary>A buff as the hud shows it over an entity's head.</summary>
    public class LSBuffInstanceData
    {
        public int buffId;
        public string icon = string.Empty;
        public int priority;
        public int leftFrame;
        public int totalFrame;
        public int overlayCount = 1;
    }

    #region 光环
    /// <summary>Description of an aura: the buff it spreads, radius, who it affects, following.</summary>
    public class AuraDataDisc
    {
        public int auraId;
        public int nAddBuffId;
        public int nRadius;
        public eBuffKind kind;
        public eTargetType affectMode;
        public bool followTarget;
        public LSVector followOffset = LSVector.Zero;
    }

    /// <summary>Request to create an aura at a position.</summary>
    public struct SAuraParam
    {
        public int auraId;
        public AuraDataDisc auraDataDisc;
        public LSVector vecPos;
    }
    #endregion
}
