/*
 * Offers hooks for an entity's ground shadow: render queue, visibility and foot halo. Each body is
 * empty, so a plain instance draws nothing.
 */
using System;
using System.Collections.Generic;
using GameData;
using BattleLogic;
using JalreRia;

namespace AbstractVisual
{
    /// <summary>Ground shadow and foot halo of an entity.</summary>
    public class LSShadowComp : LSVisualComponent
    {
        public virtual void SetZRenderQ(int renderQueue)
        {
        }

        public virtual void SetRender(bool bRender)
        {
        }

        public virtual void SetFootHaloActice(bool isActice)
        {
        }
    }
}
