using System;
using System.Collections.Generic;
using GameData;
using BattleLogic;

namespace AbstractVisual
{
    /// <summary>Model of an entity: its renderers, colour changes and body points.</summary>
    public class LSAvatar : LSVisualComponent
    {
        protected bool m_bRender = true;
        protected bool m_bColorChange = false;

        public bool IsRender
        {
            get { return m_bRender; }
        }

        public virtual void SetRender(bool bRender)
        {
            m_bRender = bRender;
        }

        public virtual bool IsColorChange()
        {
            return m_bColorChange;
        }

        /// <summary>World position of the chest (where effects aim); the entity's position by default.</summary>
        public virtual LVector3 GetChestPos()
        {
            return Parent != null ? LSDataHelper.LSVector2U3DVector(Parent.Transform.Pos) : LVector3.zero;
        }
    }

    /// <summary>Effects attached to an entity (played through the effect manager).</summary>
    public class LSEffectVisual : LSVisualComponent
    {
        protected readonly List<LSEffect> m_listEffect = new List<LSEffect>();

        /// <summary>Plays an effect on the entity and keeps it until it ends or the entity goes.</summary>
        public virtual LSEffect PlayEffect(EffectPlayParam param)
        {
            if (param == null || EffectManager.Instance() == null)
            {
                return null;
            }
            sEffectInit init = sEffectInit.Clear;
            init.bFollow = param.bFollow;
            init.strFollowObj = param.strFollowObj;
            init.vecPos = LSDataHelper.LSVector2U3DVector(param.RelatePos);
            init.vecDeltaPos = param.RelatePos;
            EffectPlayer player = EffectManager.Instance().ActiveEffect(param.strEffectID, Parent, ref init);
            if (player != null)
            {
                m_listEffect.Add(player);
            }
            return player;
        }

        /// <summary>Plays an effect at a logic position of the scene (not attached to the entity).</summary>
        public static LSEffect PlaySceneEffect(string effectID, LSEntity owner, LSVector pos, bool bFollow, bool bFaceRight)
        {
            if (EffectManager.Instance() == null)
            {
                return null;
            }
            sEffectInit init = sEffectInit.Clear;
            init.bFollow = bFollow;
            init.bFaceRight = bFaceRight;
            init.vecPos = LSDataHelper.LSVector2U3DVector(pos);
            return EffectManager.Instance().ActiveEffect(effectID, owner, ref init);
        }

        public override void Destroy()
        {
            for (int i = 0; i < m_listEffect.Count; i++)
            {
                EffectPlayer player = m_listEffect[i] as EffectPlayer;
                if (player != null && EffectManager.Instance() != null)
                {
                    EffectManager.Instance().RemoveEffect(player);
                }
            }
            m_listEffect.Clear();
            base.Destroy();
        }
    }

    /// <summary>One ground warning an entity shows before a skill lands.</summary>
    public class effectWarningItem
    {
        public string effectid;
        public LVector3 deltaPos;
        /// <summary>Seconds the warning stays.</summary>
        public float time;
    }

    /// <summary>How ghosting images are spawned: every distance moved or every time step.</summary>
    public enum GhostringType
    {
        Distance = 0,
        Time = 1,
    }

    /// <summary>Settings of a ghosting trail.</summary>
    public class GhostingParam
    {
        public GhostringType ghostType = GhostringType.Distance;
        /// <summary>Effect look (CLSGhostingComp.GhostingEffectType).</summary>
        public int ghostingEffectType;
        public float fLifeTime = 0.5f;
        public float fInterTime = 0.05f;
        public float fDistance = 0.5f;
        public LColor distortColor = new LColor(1f, 1f, 1f, 0.5f);
        public float resolutionX = 1f;
        public float resolutionY = 1f;
        public float turbuleSpeed;
        public float noiseWave;
        public float strength;
        public LVector3 MotionPos;
        public LVector3 MotionRotation;
        public LVector3 MotionScale = LVector3.one;
    }

}
