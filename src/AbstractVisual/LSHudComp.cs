/*
 * Defines the head-up display hooks that an entity's visual pushes data into: name, name colour
 * and scale, hp, mp and rage values, titles, buff views, cursor, player marks, counters and
 * protect points. The only state this base keeps is EnableBloodFadeOutEff. Every method body is
 * empty, so a plain LSHudComp accepts each call and shows nothing.
 */
using System;
using System.Collections.Generic;
using GameData;
using BattleLogic;
using JalreRia;

namespace AbstractVisual
{
    /// <summary>Head-up display of an entity: name, hp/mp/rage bars, buff icons and marks.</summary>
    public class LSHudComp : LSVisualComponent
    {
        /// <summary>Whether a monster's blood bar fades out after it stops taking hits.</summary>
        public bool EnableBloodFadeOutEff { get; set; }

        public virtual void RefreshHudHeightRatio(float ratio)
        {
        }

        public virtual void CloseBattleSelectMagicHud()
        {
        }

        public virtual void SetRender(bool bRender)
        {
        }

        public virtual void SetHpSliderVisible(bool bHpSliderVisible)
        {
        }

        /// <summary>
        /// fValue is passed on unclamped; any range the bar needs is up to the override.
        /// </summary>
        public virtual void SetHpValue(float fValue)
        {
        }

        public virtual void SetMpValue(float fValue)
        {
        }

        public virtual void SetAngerValue(float fValue)
        {
        }

        public virtual void SetDesignation(bool bGet, string atlas, string iconName)
        {
        }

        public virtual void SetName(string strName)
        {
        }

        public virtual void SetNameColor(LColor color)
        {
        }

        /// <summary>
        /// Protected, so it is not part of the outside surface; only this class or a subclass can
        /// call it.
        /// </summary>
        protected virtual void InitName()
        {
        }

        public virtual void SetNameScale(float scale)
        {
        }

        /// <summary>
        /// Callers that omit the optional arguments give no blood name, a blood bar that is not
        /// always shown, and no mp or rage bar.
        /// </summary>
        public virtual void SetUse(bool bUseName, bool bUseHp, bool bUseTitle, string bloodName = null, bool alwaysShowBlood = false, bool bUseMp = false, bool bUseAnger = false) { }
        public virtual void ShowBuffView(string buffDes, int timeDown, int curTimeDown, int buffPriority)
        {
        }

        public virtual void ShowHeadBuffView(LSBuffInstanceData buffInstance)
        {
        }

        public virtual void HideBuffView(string buffDes = "") { }
        /// <summary>
        /// When no buffID is given, the override receives 0.
        /// </summary>
        public virtual void HideHeadBuffView(int buffID = 0) { }
        public virtual void HideSliAnger()
        {
        }

        public virtual void OnChangeName(string obj)
        {
        }

        public virtual void SetCursorVisible(bool state)
        {
        }

        public virtual void OpenPlayerMark(string spriteName)
        {
        }

        public virtual void ShowMoba3v3Post(int exp, int level, int next_exp)
        {
        }

        public virtual void SetEffectNumCounter(int value)
        {
        }

        public virtual void ShowEffectNumCounter(bool open)
        {
        }

        public virtual void SetHudActive(bool active)
        {
        }

        /// <summary>
        /// Receives the other entity, so an override can keep track of who is inside;
        /// OnSomeoneOutMe is the matching call that undoes it.
        /// </summary>
        public virtual void OnSomeoneInMe(LSEntity objEntity)
        {
        }

        public virtual void OnSomeoneOutMe(LSEntity objEntity)
        {
        }

        public virtual void OnProtectPointChange(int point)
        {
        }
    }
}
