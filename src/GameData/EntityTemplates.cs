using System.Collections.Generic;
using JalreRia;

namespace GameData
{
    /// <summary>
    /// A number from a template table: the table keeps an integer (SRC_Value), read in tenths
    /// (Value: speeds, frames) or in thousandths (Divided). A walk speed is kept in logic units
    /// per second, as the town moves by it (50000: 5 m/s); the stage layer's Action.SetVel
    /// takes its tenth (5000: 25 m/s).
    /// </summary>
    public class TplNumber
    {
        public const int Scale = 1000;

        public int SRC_Value;

        public TplNumber()
        {
        }

        public TplNumber(int nSrc)
        {
            SRC_Value = nSrc;
        }

        public float Value
        {
            get { return SRC_Value / 10f; }
        }

        public float Divided
        {
            get { return SRC_Value / (float)Scale; }
        }
    }

    /// <summary>
    /// A named point on a model (weapon hand, effect mount, ...) and the resource shown there.
    /// </summary>
    public class stModelPoint
    {
        public int nKey;
        public string name;
        public string strRes;
    }

    /// <summary>
    /// Template of every entity (hero, monster, NPC, object) shown in town or battle.
    /// </summary>
    public class EntityTplData
    {
        public int nTemplateID;
        public string strName;
        public string strDescription;
        public string strMainAssetID;
        public string strModelName;
        public string strBoxName;
        public string strBattleAniName;
        public string strNoBattleAniName;
        public string strUIAniName;
        public int nAvatarType;
        public int nFiveElements;
        public int nRoleMat;
        public int nScale;
        public int m_nIsSplitModel;
        public int nTraceFrom;
        public int nTraceTo;
        public int nMaxProtectPoint;

        public bool bBeHitNeedChangeFace;
        public bool bIsDevilBoss;
        public bool bNeedGhost;
        public bool bReverseBone;
        public bool bUseHp;
        public bool bUseName;
        public bool bUseTitle;

        public TplNumber nBaseWalkSpeedX = new TplNumber();
        public TplNumber nBaseWalkSpeedZ = new TplNumber();
        public TplNumber nWalkSpeedX = new TplNumber();
        public TplNumber nWalkSpeedZ = new TplNumber();

        public float fHaloScale;
        public float fHudHigh;
        public float fMateHaloScale;
        public float fPkHaloScale;
        public string strFootHaloAss;
        public string strFootHaloMate;
        public string strFootHaloPk;
        public string strShadow;
        public LColor NameColor;
        public LColor initBodyColor;
        public LVector3 vecGhostColor;
        public LVector3 vecShadowPosition;
        public LVector3 vecShadowScale;

        public Dictionary<int, List<int>> dicListSkill = new Dictionary<int, List<int>>();
        public Dictionary<string, string> dictAirHitMap = new Dictionary<string, string>();
        public Dictionary<string, string> dictBounceHitMap = new Dictionary<string, string>();
        public Dictionary<string, string> dictElementHitMap = new Dictionary<string, string>();
        public Dictionary<string, string> dictGroundHitMap = new Dictionary<string, string>();
        public Dictionary<string, string> dictLayHitMap = new Dictionary<string, string>();
        public Dictionary<AttrID, float> dictRecoverValue = new Dictionary<AttrID, float>();

        /// <summary>
        /// The animation set to load: the battle one, or the town/UI one when bUI is set.
        /// </summary>
        public string GetAniName(bool bUI = false)
        {
            if (bUI && !string.IsNullOrEmpty(strUIAniName))
            {
                return strUIAniName;
            }
            return GetBattleAniName();
        }

        public string GetBattleAniName()
        {
            return strBattleAniName;
        }

        public string GetNoBattleAniName()
        {
            return string.IsNullOrEmpty(strNoBattleAniName) ? strBattleAniName : strNoBattleAniName;
        }

        /// <summary>
        /// Name of the model node under the entity's object, or null when it has none.
        /// </summary>
        public string GetModelName()
        {
            return string.IsNullOrEmpty(strModelName) ? null : strModelName;
        }

        /// <summary>
        /// Name of the collision box node, or null when it has none.
        /// </summary>
        public string GetBoxName()
        {
            return string.IsNullOrEmpty(strBoxName) ? null : strBoxName;
        }

        /// <summary>
        /// The range of tracks (depth rows) the entity may stand on.
        /// </summary>
        public void GetArea(out int traceFrom, out int traceTo)
        {
            traceFrom = nTraceFrom;
            traceTo = nTraceTo;
        }

        /// <summary>
        /// Queues the assets the entity needs: its model, shadow and foot halo.
        /// </summary>
        public virtual void PreLoad(IPreLoad load, eUseEnvir envir, MatchType matchType, bool bWatch = false, bool bUI = false, int nSkinID = 0)
        {
            if (load == null)
            {
                return;
            }
            AddAsset(load, strMainAssetID);
            AddAsset(load, strShadow);
            AddAsset(load, strFootHaloAss);
        }

        protected static void AddAsset(IPreLoad load, string strAssetID)
        {
            if (!string.IsNullOrEmpty(strAssetID) && strAssetID != "0")
            {
                load.AddPreLoadAsset(strAssetID);
            }
        }
    }

    /// <summary>
    /// Template of a hero or monster that fights.
    /// </summary>
    public class HeroTplData : EntityTplData
    {
        public int nLevel;
        public int nJob;
        public int nNPCtype;
        public int nKillScore;
        public int nMaxHitCount;
        public int nMaxMana;
        public int nNormalAttack;
        public int nNormalDefence;
        public int nbehaviorId;
        public int nBerserkSkillID;
        public int nSwopSkillSort;
        public int nGravityScaleDown;
        public int nGravityScaleUp;
        public long lMaxLife;
        public int m_DefaultAvatar;
        public int m_DefaultAvatar_High;

        public bool bGroundProtect;
        public bool bIsSteady;
        public bool bLayProtect;
        public bool bStandUpProtect;

        public TplNumber fJumpDownSpeed = new TplNumber();
        public TplNumber fJumpStartingSpeed = new TplNumber();
        public TplNumber nAddProtectTime = new TplNumber();
        public TplNumber nLiedownTime = new TplNumber();
        public float fBerserkEffScale;
        public float fBerserkHeight;
        public float fPreJumpRunSpeedValue;
        public float fPreJumpSpeedValue;

        public string strAIScript;
        public string strPVEAI;
        public string strSight;
        public string strAssistPointName;
        public string strBerserkEffID;
        public string strCharactHead;
        public string strDeathEffID;
        public string strDeathSoundID;
        public string strHurtedSoundID;
        public string strHurtEffectID;
        public string stricon;
        public string strIconAtlas;
        public string strRealModelID;
        public string strSwopAudioID;
        public string strSwopEffectID;
        public string strSwopSoundID;
        public string modelBasicWeaponPoint;
        public string strMainTexture;
        public string strILMTexture;
        public string strShadowTexture;
        public string strSpecularTexture;
        public string strFaceMainTexture;
        public string strFaceILMTexture;
        public string strFaceShadowTexture;
        public string strFaceSpecularTexture;

        public List<stModelPoint> listModelPoint = new List<stModelPoint>();
        public List<stModelPoint> listHighModelPoint = new List<stModelPoint>();
        public List<int> listShockOrCounterID = new List<int>();
        public List<HeroSjData> m_listSjData = new List<HeroSjData>();
        public Dictionary<string, int> dictItemSkillHand = new Dictionary<string, int>();
    }

    /// <summary>
    /// Template of a breakable scene object.
    /// </summary>
    public class BrokenTplData : EntityTplData
    {
        public bool bCanBeHit;
        public LVector3 vecRotat;
    }

    /// <summary>
    /// A fashion (avatar) a hero can wear.
    /// </summary>
    public class AvatarTemplate
    {
        public int nTemplateID;
        public int HeroTplId;
        public int nAvatarType;
        public bool bIsDefautl;
        public bool bIsDress;
        public string nCharactHead;
        public string strAnimatorID;
        public string stricon;
        public string strIconAtlas;
        public string strMainAssetID;
        public string strRealModelID;
        public string strMainTexture;
        public string strILMTexture;
        public string strShadowTexture;
        public string strSpecularTexture;
        public Dictionary<AttrID, double> dicAttr = new Dictionary<AttrID, double>();
        public Dictionary<int, List<stModelPoint>> dicListModelPoint = new Dictionary<int, List<stModelPoint>>();
        public List<stModelPoint> listModelPoint = new List<stModelPoint>();
        public List<stModelPoint> listEffectPoint = new List<stModelPoint>();

        /// <summary>
        /// Queues the fashion's model and textures.
        /// </summary>
        public void PreLoad(IPreLoad load)
        {
            if (load == null)
            {
                return;
            }
            string[] assets = { strMainAssetID, strMainTexture, strILMTexture, strShadowTexture, strSpecularTexture };
            for (int i = 0; i < assets.Length; i++)
            {
                if (!string.IsNullOrEmpty(assets[i]) && assets[i] != "0")
                {
                    load.AddPreLoadAsset(assets[i]);
                }
            }
        }
    }

    /// <summary>A row of EntitySkill: the skill ids of one skill group of an entity template.</summary>
    public class EntitySkillRow
    {
        public int nTemplateID;
        public int nGroup;
        public List<int> listSkill = new List<int>();
    }

    /// <summary>
    /// Recruit (JH) data of a buddy: how it is unlocked and what it adds.
    /// </summary>
    public class BuddyJH
    {
        public int templateid;
        public int displayid;
        public EntityGrade grade;
        public int nbuddyGrade;
        public int nbuddyFrag;
        public int nItemId;
        public int nSortID;
        public int nStar;
        public string strName;
        public List<DoubleIntClass> baseAttrList = new List<DoubleIntClass>();
        public List<DoubleIntClass> addAttrList = new List<DoubleIntClass>();
        public List<int> skillShowList = new List<int>();
    }

    /// <summary>
    /// One level of a hero's patent equipment (SJ).
    /// </summary>
    public class HeroSjData
    {
        public int m_nPinJie;
        public int m_nAddLife;
        public int m_nAddFight;
        public int m_nAddDefence;
    }

    /// <summary>
    /// Extra attributes that patent equipment gives a hero.
    /// </summary>
    public class HeroSjExtraAttr
    {
        public int nAddLife;
        public int nAddFight;
        public int nAddDefence;

        public void Clear()
        {
            nAddLife = 0;
            nAddFight = 0;
            nAddDefence = 0;
        }
    }

    public class DoubleIntClass
    {
        public int nKey;
        public int nValue;
        public int id;
        public int count;

        public DoubleIntClass()
        {
        }

        public DoubleIntClass(int key, int value)
        {
            nKey = key;
            nValue = value;
        }
    }
}
