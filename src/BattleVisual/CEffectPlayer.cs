/*
 * Puts the visual object of a playing effect into the scene: Play spawns it from the effect pool,
 * attaches it to a follow target passed in or found by name under the owner's main transform, and
 * sets its facing. The other overrides run the base call first, then apply the same change to the
 * object, and DestroyEffect gives it back to the pool.
 */
using System;
using System.Collections.Generic;
using AbstractVisual;
using BattleLogic;
using GameData;
using UnityEngine;

namespace BattleVisual
{
    /// <summary>
    /// Engine side of a playing effect: the effect prefab spawned from the pool at the start
    /// position (or under the followed object), turned to the facing, and returned to the pool
    /// when the effect ends.
    /// </summary>
    public class CEffectPlayer : EffectPlayer
    {
        private GameObject m_objEffect = null;

        public GameObject _objEffect
        {
            get { return m_objEffect; }
        }

        /// <summary>The settings the effect was started with.</summary>
        public sEffectInit EffectInfo
        {
            get { return m_init; }
        }

        public override void Play(string effectID, LSEntity owner, ref sEffectInit init)
        {
            base.Play(effectID, owner, ref init);
            Vector3 pos = init.vecPos.ToVector3();
            m_objEffect = JalreRia.PoolManager.Instance().Spawn(effectID, pos, JalreRia.PoolNames.effectPlayer);
            // A null spawn ends Play here, and the later overrides also skip the object while it
            // is null.
            if (m_objEffect == null)
            {
                return;
            }
            Transform follow = init.transFollowTarg as Transform;
            // A target is looked up by name only when following is asked for, no target was
            // passed, and the owner has a visual and a non-empty object name.
            if (init.bFollow && follow == null && owner != null && owner.Visual != null && !string.IsNullOrEmpty(init.strFollowObj))
            {
                Transform main = owner.Visual.MainTrans as Transform;
                follow = main != null ? main.Find(init.strFollowObj) : null;
            }
            if (follow != null)
            {
                SetParent(follow);
                // SetParent keeps the object's local values, so the offset must be set after it to
                // place the effect relative to the target.
                m_objEffect.transform.localPosition = init.vecDeltaPos.LSVector2U3DVector().ToVector3();
            }
            SetEffectFaceRight(init.bFaceRight);
        }

        public override void SetParent(object parent)
        {
            base.SetParent(parent);
            Transform trans = parent as Transform;
            if (m_objEffect != null)
            {
                m_objEffect.transform.SetParent(trans, false);
            }
        }

        public override void SetEffectFaceRight(bool bFaceRight)
        {
            base.SetEffectFaceRight(bFaceRight);
            if (m_objEffect == null)
            {
                return;
            }
            Vector3 scale = m_objEffect.transform.localScale;
            // Facing is the sign of the x scale, and Abs keeps its size: 2 becomes -2 for left and
            // stays 2 for right, even when called again.
            scale.x = bFaceRight ? Mathf.Abs(scale.x) : -Mathf.Abs(scale.x);
            m_objEffect.transform.localScale = scale;
        }

        public override void SetActive(bool active)
        {
            base.SetActive(active);
            if (m_objEffect != null)
            {
                m_objEffect.SetActive(active);
            }
        }

        public override void SetLayer(int layer)
        {
            base.SetLayer(layer);
            if (m_objEffect != null)
            {
                m_objEffect.layer = layer;
            }
        }

        public override void DestroyEffect()
        {
            if (m_objEffect != null)
            {
                JalreRia.PoolManager.Instance().Despawn(strEffectID, m_objEffect, JalreRia.PoolNames.effectPlayer, true);
                // Cleared after the despawn, so a second DestroyEffect does not despawn the same
                // object again.
                m_objEffect = null;
            }
            base.DestroyEffect();
        }
    }
}
