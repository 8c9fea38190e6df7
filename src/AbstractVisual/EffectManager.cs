using System;
using System.Collections.Generic;
using GameData;
using BattleLogic;

namespace GameData
{
    /// <summary>Start settings of an effect: where it plays, what it follows, facing and speed.</summary>
    public struct sEffectInit
    {
        public bool bFollow;
        public object transFollowTarg;
        public string strFollowObj;
        public GameData.FlowType flowType;
        public LVector3 vecPos;
        public bool bFaceRight;
        public bool bNeedFaceRight;
        public bool bReversBone;
        public float fScale;
        public float fSpeedScale;
        public float fKeepTime;
        public bool bNeedClearWhileStateEnd;
        public bool bNeedClearWhileActingEnd;
        public string strAniName;
        public string strActingName;
        public bool bAutoSwap;
        public bool bIsHitCrackEffect;
        public bool bNeedClearWhileAniEnd;
        public bool bSlowByAni;
        public LSVector vecDeltaPos;

        /// <summary>Defaults: not following, facing right, scale and speed 1, no fixed keep time.</summary>
        public static sEffectInit Clear
        {
            get
            {
                sEffectInit init = new sEffectInit();
                init.bFaceRight = true;
                init.fScale = 1f;
                init.fSpeedScale = 1f;
                init.strFollowObj = string.Empty;
                init.strAniName = string.Empty;
                init.strActingName = string.Empty;
                return init;
            }
        }
    }
}

namespace AbstractVisual
{
    /// <summary>
    /// One playing effect. The engine subclass (made by the class factory) shows the effect
    /// object; this base keeps its id, owner, lifetime and the settings it started with.
    /// </summary>
    public class EffectPlayer : LSEffect
    {
        protected sEffectInit m_init;
        protected LSEntity m_owner;
        protected float m_fElapsed;
        protected float m_fKeepTime;
        protected float m_fSpeedScale = 1f;
        protected bool m_bFaceRight = true;
        protected bool m_bFinished;
        protected int m_nLayer;
        protected object m_self;
        protected bool m_bActive = true;

        public LSEntity Owner
        {
            get { return m_owner; }
        }

        public sEffectInit InitParam
        {
            get { return m_init; }
        }

        public bool IsFinished
        {
            get { return m_bFinished; }
        }

        /// <summary>Starts the effect; a keep time of 0 or less plays until removed.</summary>
        public virtual void Play(string effectID, LSEntity owner, ref sEffectInit init)
        {
            strEffectID = effectID;
            m_owner = owner;
            m_init = init;
            m_fElapsed = 0;
            m_fKeepTime = init.fKeepTime;
            m_fSpeedScale = init.fSpeedScale > 0 ? init.fSpeedScale : 1f;
            m_bFaceRight = init.bFaceRight;
            m_bFinished = false;
        }

        /// <summary>Advances the effect; returns false once it has ended.</summary>
        public virtual bool Update(float deltaTime)
        {
            if (m_bFinished)
            {
                return false;
            }
            m_fElapsed += deltaTime * m_fSpeedScale;
            if (m_fKeepTime > 0 && m_fElapsed >= m_fKeepTime)
            {
                m_bFinished = true;
            }
            return !m_bFinished;
        }

        public override void SetKeepTime(float fTime)
        {
            m_fKeepTime = fTime;
        }

        /// <summary>Plays the effect again from its start.</summary>
        public override void ResetTime()
        {
            m_fElapsed = 0;
            m_bFinished = false;
        }

        public override void FaceRight(bool bFaceRight)
        {
            SetEffectFaceRight(bFaceRight);
        }

        public virtual void SetLayer(int layer)
        {
            m_nLayer = layer;
        }

        /// <summary>The object the effect belongs to (an aura or buff owner).</summary>
        public virtual void SetSelf(object self)
        {
            m_self = self;
        }

        public virtual void SetEffectFaceRight(bool bFaceRight)
        {
            m_bFaceRight = bFaceRight;
        }

        public virtual void DoSpeedScale(float fSpeed)
        {
            m_fSpeedScale = fSpeed;
        }

        public override void Stop()
        {
            m_bFinished = true;
        }

        public virtual void SetActive(bool active)
        {
            m_bActive = active;
        }

        /// <summary>Releases what the effect shows; called once when the manager removes it.</summary>
        public virtual void DestroyEffect()
        {
            m_bFinished = true;
            RaiseDestory();
            m_owner = null;
            m_self = null;
        }
    }

    /// <summary>
    /// Plays and removes effects for the whole game and advances them every frame; finished
    /// effects are removed automatically.
    /// </summary>
    public class EffectManager
    {
        private static EffectManager m_instance = null;
        private readonly List<EffectPlayer> m_listEffect = new List<EffectPlayer>();
        private bool m_bInitialized;

        /// <summary>
        /// Makes the manager once: the engine's manager when the class factory has one, else
        /// this plain manager.
        /// </summary>
        public static EffectManager CreateInstance()
        {
            if (m_instance == null)
            {
                if (LSClassFactory.Instance != null && LSClassFactory.Instance.HasClass(typeof(EffectManager)))
                {
                    m_instance = LSClassFactory.Instance.CreateClass<EffectManager>();
                }
                if (m_instance == null)
                {
                    m_instance = new EffectManager();
                }
            }
            return m_instance;
        }

        public static EffectManager Instance()
        {
            return m_instance;
        }

        public bool Initialized()
        {
            m_bInitialized = true;
            return m_bInitialized;
        }

        public int EffectCount
        {
            get { return m_listEffect.Count; }
        }

        /// <summary>
        /// Starts the effect with the given id; the player comes from the class factory (the
        /// engine's effect player), or the plain player when no factory is installed. Null for
        /// an empty id.
        /// </summary>
        public EffectPlayer ActiveEffect(string effectID, LSEntity owner, ref sEffectInit init)
        {
            if (string.IsNullOrEmpty(effectID))
            {
                return null;
            }
            EffectPlayer player = null;
            if (LSClassFactory.Instance != null && LSClassFactory.Instance.HasClass(typeof(EffectPlayer)))
            {
                player = LSClassFactory.Instance.CreateClass<EffectPlayer>();
            }
            if (player == null)
            {
                player = new EffectPlayer();
            }
            player.Play(effectID, owner, ref init);
            m_listEffect.Add(player);
            return player;
        }

        /// <summary>Starts the effect at a position (engine units).</summary>
        public EffectPlayer ActiveEffect(string effectID, LSEntity owner, ref LVector3 pos)
        {
            sEffectInit init = sEffectInit.Clear;
            init.vecPos = pos;
            return ActiveEffect(effectID, owner, ref init);
        }

        /// <summary>
        /// Starts the effect at a position (engine units); bFollow makes it follow its owner and
        /// bFaceRight sets its facing.
        /// </summary>
        public EffectPlayer ActiveEffect(string effectID, LSEntity owner, ref LVector3 pos, bool bFollow, bool bFaceRight)
        {
            sEffectInit init = sEffectInit.Clear;
            init.vecPos = pos;
            init.bFollow = bFollow;
            init.bFaceRight = bFaceRight;
            return ActiveEffect(effectID, owner, ref init);
        }

        public void RemoveEffect(EffectPlayer player)
        {
            if (player == null)
            {
                return;
            }
            if (m_listEffect.Remove(player))
            {
                player.DestroyEffect();
            }
        }

        /// <summary>Advances every effect by the frame time and removes the finished ones.</summary>
        public void Update()
        {
            float delta = UnityEngine.Time.deltaTime;
            for (int i = m_listEffect.Count - 1; i >= 0; i--)
            {
                if (i >= m_listEffect.Count)
                {
                    continue;
                }
                EffectPlayer player = m_listEffect[i];
                if (!player.Update(delta))
                {
                    m_listEffect.RemoveAt(i);
                    player.DestroyEffect();
                }
            }
        }

        public void Destroy()
        {
            for (int i = 0; i < m_listEffect.Count; i++)
            {
                m_listEffect[i].DestroyEffect();
            }
            m_listEffect.Clear();
            m_bInitialized = false;
            m_instance = null;
        }
    }
}

namespace GameData
{
    /// <summary>
    /// An effect the logic started; the visual side plays it. OnDestory is raised once when the
    /// effect is removed.
    /// </summary>
    public class LSEffect
    {
        public string strEffectID = string.Empty;
        public string strFollowName = string.Empty;
        public int nDeltaY;
        protected object m_parent;

        public event Action<LSEffect> OnDestory;

        protected void RaiseDestory()
        {
            Action<LSEffect> handler = OnDestory;
            OnDestory = null;
            if (handler != null)
            {
                handler(this);
            }
        }

        public virtual void SetKeepTime(float fTime)
        {
        }

        public virtual void ResetTime()
        {
        }

        public virtual void FaceRight(bool bFaceRight)
        {
        }

        public virtual void Stop()
        {
        }

        /// <summary>Attaches the effect to a parent transform of the scene.</summary>
        public virtual void SetParent(object parent)
        {
            m_parent = parent;
        }
    }

    /// <summary>What an entity's effect visual should play and how it is attached.</summary>
    public class EffectPlayParam
    {
        public string strEffectID;
        public bool bFollow;
        public string strFollowObj;
        public GameData.FlowType flowType;
        public LSVector RelatePos = LSVector.Zero;
        public float fKeepTime;
        public bool bAutoSwap;
        public bool bSlowByAni;
        public bool bNeedClearWhileAniEnd;
        public bool bNeedClearWhileStateEnd;
        public bool bNeedFaceRight;
        public string strAniName;
        /// <summary>Seconds left before a delayed effect starts.</summary>
        public float fTempDelayTime;
        public CameraSwirlParam m_cameraSwirl;

        public EffectPlayParam()
        {
        }

        /// <summary>Takes the settings of an action-data effect; it starts at once (no delay).</summary>
        public EffectPlayParam(SEffectPlay play)
        {
            strEffectID = play.strEffectID;
            bFollow = play.bFollow;
            strFollowObj = play.strFollowObj;
            flowType = play.flowType;
            RelatePos = play.RelatePos;
            bAutoSwap = play.bAutoSwap;
            bSlowByAni = play.bSlowByAni;
            bNeedClearWhileAniEnd = play.bNeedClearWhileAniEnd;
            bNeedClearWhileStateEnd = play.bNeedClearWhileStateEnd;
            bNeedFaceRight = play.bNeedFaceRight;
            strAniName = play.strAniName;
        }

        public EffectPlayParam(EffectPlayParam other)
        {
            strEffectID = other.strEffectID;
            bFollow = other.bFollow;
            strFollowObj = other.strFollowObj;
            flowType = other.flowType;
            RelatePos = other.RelatePos;
            fKeepTime = other.fKeepTime;
            bAutoSwap = other.bAutoSwap;
            bSlowByAni = other.bSlowByAni;
            bNeedClearWhileAniEnd = other.bNeedClearWhileAniEnd;
            bNeedClearWhileStateEnd = other.bNeedClearWhileStateEnd;
            bNeedFaceRight = other.bNeedFaceRight;
            strAniName = other.strAniName;
            fTempDelayTime = other.fTempDelayTime;
            m_cameraSwirl = other.m_cameraSwirl;
        }
    }

    /// <summary>Camera swirl an effect starts (type 0 = none).</summary>
    public class CameraSwirlParam
    {
        public int nCameraSwirlType;
        public LVector3 vec3CameraSwirlPos;
        public float fCameraSwirlTime;
        public float fCameraSwirlRadius;
    }
}
