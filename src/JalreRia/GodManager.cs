/*
 * Tracks an entity's god state as a count fed by several sources. These are an animation window
 * with an optional delay, a timed window after being hurt, and forced or networked on/off
 * requests. Each timed window adds one to the count when it starts and removes one when it ends.
 * Every count change turns the parent's highlight (with the stored color) and the outline width on
 * when the count is above zero, and off at zero. Update advances both windows, and a PVM end
 * clears the count.
 */
using System;
using UnityEngine;

namespace JalreRia
{
	public class GodManager : GameComponent
	{
        #region Define
        /// <summary>
        /// The order is NoActionGod, then ActionGodDelaying, then ActionGoding, then back to
        /// NoActionGod; only ActionGoding holds a count increment.
        /// </summary>
        protected enum ActionGodState { NoActionGod,ActionGodDelaying,ActionGoding };
        #endregion

        #region Parameters
        private float m_fAnimationGodDelay = 0.0f;
        private float m_fAnimationGodDuration = 0.0f;
        private ActionGodState m_ActionGodState = ActionGodState.NoActionGod;
        private float m_fHurtGodTimeLeft = 0.0f;
        private bool m_bOwnerGodingByHurt = false;
        /// <summary>
        /// The animation the active window is tied to; OnAnimationEnd with this name ends the
        /// window early.
        /// </summary>
        private string m_GodAniName = null;
        private Color m_cColor = Color.black;
        /// <summary>
        /// Outline width used while the count is positive; SetOutline stores it and the next count
        /// change applies it.
        /// </summary>
        private float m_fOutline = 0.0f;
        /// <summary>
        /// DecreaceOwnerGodCount clamps it so it never goes below 0.
        /// </summary>
        private int m_nGodCount = 0;
        #endregion

        #region Interface
        public override void Init( object obj )
        {
            RegisterMsg<bool, Color>( (int)MsgID.TO_BE_GOD, OnToBeGod );
            RegisterMsg((int)GameFrameworkMsg.PVM_END, OnPvmEnd);
        }

        public override void Destroy()
        {
        }

        public override void Update()
        {
            if( m_ActionGodState == ActionGodState.ActionGodDelaying )
            {
                // When the delay runs out, the active phase starts with the saved duration, color
                // and name. A delay of 0.3 and a duration of 1.0 give the god state from about 0.3
                // s to 1.3 s.
                m_fAnimationGodDelay -= Time.deltaTime;
                if( m_fAnimationGodDelay <= 0.0f )
                {
                    StartActionSteaying( m_fAnimationGodDuration,m_cColor,m_GodAniName );
                }
            }
            else if( m_ActionGodState == ActionGodState.ActionGoding )
            {
                m_fAnimationGodDuration -= Time.deltaTime;
                if( m_fAnimationGodDuration <= 0.0f )
                {
                    EndActionGod();
                }
            }

            // The hurt window counts down on its own and can overlap the animation window, each
            // holding its own increment.
            if( m_bOwnerGodingByHurt && m_fHurtGodTimeLeft > 0.0f )
            {
                m_fHurtGodTimeLeft -= Time.deltaTime;
                if( m_fHurtGodTimeLeft < 0.0f )
                {
                    m_bOwnerGodingByHurt = false;
                    DecreaceOwnerGodCount();
                }
            }
        }

        public void OnCheckEndActionGod()
        {
            // Only an active window tied to a named animation is ended.
            if( m_GodAniName != null && m_ActionGodState == ActionGodState.ActionGoding )
            {
                EndActionGod();
            }
        }

        public void OnAnimationCauseGod( float fDelay, float fDuration, Color color, string strAniName )
        {
            // A non-positive duration is ignored. A new request first ends an active window and
            // releases its increment, so stacking requests does not grow the count. During the
            // delay phase a new request overwrites the pending delay.
            if( fDuration <= 0.0f ) return;
            if( m_ActionGodState == ActionGodState.ActionGoding )
            {
                EndActionGod();
            }

            StartActionSteayDelaying( fDelay, fDuration, color, strAniName );
        }

        public void OnAnimationEnd( string strName )
        {
            // Ends only when the finished animation's name matches.
            if( m_GodAniName != null && m_ActionGodState == ActionGodState.ActionGoding && m_GodAniName.Equals( strName ) )
            {
                EndActionGod();
            }
        }

        public void OnHurtCauseGod( float fGodDurTime )
        {
            // A hurt request while a hurt window is running is ignored, including its new
            // duration.
            if( !m_bOwnerGodingByHurt && fGodDurTime > 0 )
            {
                m_bOwnerGodingByHurt = true;
                m_fHurtGodTimeLeft = fGodDurTime;
                IncreaceOwnerGodCount();
            }
        }

        public void ForceSetGod( bool bGod )
        {
            // Each true adds one and each false removes one, so calls are expected in pairs.
            if( bGod )
            {
                IncreaceOwnerGodCount();
            }
            else
                DecreaceOwnerGodCount();
        }

        #endregion

        #region Function

        private void EndActionGod()
        {
            // -1 marks both timers as unused.
            m_fAnimationGodDelay = -1.0f;
            m_fAnimationGodDuration = -1.0f;
            m_ActionGodState = ActionGodState.NoActionGod;
            m_GodAniName = null;
            DecreaceOwnerGodCount();
        }

        private void StartActionSteayDelaying( float fDelay, float fDur, Color color, string strAniName )
        {
            // A zero delay starts the active phase at once. The animation name is kept during the
            // delay and carried into the active phase.
            if( fDelay == 0.0f )
            {
                StartActionSteaying( fDur, color, strAniName );
            }
            else
            {
                m_fAnimationGodDelay = fDelay;
                m_fAnimationGodDuration = fDur;
                m_GodAniName = strAniName;
                m_ActionGodState = ActionGodState.ActionGodDelaying;
                m_cColor = color;
            }
        }

        private void StartActionSteaying( float fDur, Color color, string strAniName )
        {
            m_fAnimationGodDelay = -1f;
            m_fAnimationGodDuration = fDur;
            m_ActionGodState = ActionGodState.ActionGoding;
            m_GodAniName = strAniName;
            m_cColor = color;
            IncreaceOwnerGodCount();
        }

        public void IncreaceOwnerGodCount()
        {
            m_nGodCount++;
            CheckInGodState();
        }

        public void DecreaceOwnerGodCount()
        {
            m_nGodCount--;
            // The clamp stops extra decrements, such as a false ForceSetGod with no matching true,
            // from making the count negative.
            if( m_nGodCount < 0 ) m_nGodCount = 0;
            CheckInGodState();
        }

        public void ClearGod()
        {
            // Drops every source at once; windows still running later decrement against 0 and stay
            // clamped.
            m_nGodCount = 0;
            CheckInGodState();
        }

        public int GetGod()
        {
            return m_nGodCount;
        }

        public void SetOutline( float outline )
        {
            m_fOutline = outline;
        }

        private void CheckInGodState()
        {
            if( m_nGodCount > 0 )
            {
                // The stored color is used only when highlighting is on; turning it off always
                // sends black.
                this.m_Parent.ProcessMsg<bool, object>((int)MsgID.SET_HIGHTLIGHTENABLE, true, m_cColor);
            }
            else
            {
                this.m_Parent.ProcessMsg<bool, object>((int)MsgID.SET_HIGHTLIGHTENABLE, false, Color.black);
            }

            EntityBase entity = (EntityBase)this.m_Parent;
            if( m_nGodCount > 0 )
            {
                entity.SetRendererMaterialOutline( m_fOutline );
            }
            else
            {
                entity.SetRendererMaterialOutline( 0.0f );
            }
        }
        #endregion

        #region Net
        public void OnToBeGod(bool bIsGod, Color color)
        {
            // The color is stored before the count change so that the highlight refresh uses it.
            m_cColor = color;
            ForceSetGod(bIsGod);
        }
        public void OnPvmEnd()
        {
            SetDoEventReturnFlag(false);
            ClearGod();
        }
        #endregion
    }
}
