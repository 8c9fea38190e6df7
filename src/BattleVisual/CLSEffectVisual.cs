using System;
using System.Collections.Generic;
using AbstractVisual;
using BattleLogic;
using GameData;
using UnityEngine;

namespace BattleVisual
{
    /// <summary>
    /// Engine side of an entity's effects: effect objects that follow the entity are parented
    /// under its main object, and re-parented when the model changes (shape shift).
    /// </summary>
    public class CLSEffectVisual : LSEffectVisual
    {
        /// <summary>Moves every following effect under the entity's current main object.</summary>
        public void ChangeParent()
        {
            if (Parent == null || Parent.Visual == null)
            {
                return;
            }
            Transform parent = Parent.Visual.MainTrans as Transform;
            if (parent == null)
            {
                return;
            }
            for (int i = 0; i < m_listEffect.Count; i++)
            {
                CEffectPlayer player = m_listEffect[i] as CEffectPlayer;
                if (player != null && player.EffectInfo.bFollow)
                {
                    player.SetParent(parent);
                }
            }
        }
    }
}
