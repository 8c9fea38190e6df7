/*
 * Declares the afterimage hooks an entity visual can call: pause, enable with a GhostingParam,
 * disable, fade out, render-mode switches, trail type, lifetime and direction input. Every body
 * here is empty and IsEnabled reports false, so a plain instance of this base draws no trail.
 */
using System;
using System.Collections.Generic;
using GameData;
using BattleLogic;
using JalreRia;

namespace AbstractVisual
{
    /// <summary>Afterimage (ghosting) trail of an entity while it dashes or uses skills.</summary>
    public class LSGhostingComp : LSVisualComponent
    {
        public virtual void OnGhostPause(bool bPause)
        {
        }

        public virtual void OnGhostEnable(GhostingParam obj)
        {
        }

        public virtual void OnGhostDisable()
        {
        }

        public virtual void ChangeNoZhedangRender()
        {
        }

        public virtual void ClearGhostMaterial()
        {
        }

        public virtual void ChangeNormalRender()
        {
        }

        /// <summary>
        /// Stays false even after SetEnabled(true), because SetEnabled stores nothing here; a
        /// subclass has to override the two together for the flag to round-trip.
        /// </summary>
        public virtual bool IsEnabled()
        {
            return false;
        }

        public virtual void SetEnabled(bool _enable)
        {
        }

        public virtual void StopAndFade()
        {
        }

        public virtual void SetType(GhostringType _type)
        {
        }

        public virtual void SetLifeTime(float _time)
        {
        }

        public virtual void DirectInput(LSVector dir, bool bIsRun)
        {
        }
    }
}
