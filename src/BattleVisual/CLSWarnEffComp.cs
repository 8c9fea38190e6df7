/*
 * Drives rim-colour and visibility flashes on a pooled battle entity's avatar, advanced once per
 * visual frame by OnVisualUpdate, which is hooked to the framework event only between
 * AttachToWorld and DetachFromWorld. Three timed effects run there: a two-step attack warning, an
 * NPC-click rim ramp and an invisibility blink driven by a timer. When the warning or click effect
 * ends, CheckAttackEffEnd restores a rim by priority: invincible, then stagger, then the initial
 * white. The stagger and invincible overrides recolour the renderer line material, and entering
 * either state clears the other flag. Pool hooks rebuild the blink timer from config and reset all
 * state.
 */
using AbstractVisual;
using BattleLogic;
using GameData;
using JalreRia;
using UnityEngine;

namespace BattleVisual
{
    public class CLSWarnEffComp : LSWarnEffComp
    {        
        #region 表现
        private bool m_bInSteady = false;//表现模式效果
        private bool m_bInGod = false;//表现模式效果
        private bool m_bInAttackWarn = false;//表现模式效果

        private bool m_bInNpcClick = false;//表现模式效果
        /// <summary>
        /// Click rim power: it starts at 0.5, grows by 10 per second and ends at 5, so the effect
        /// lasts about 0.45 seconds.
        /// </summary>
        private float m_fEffValue;//当前效果的值
        Color m_colorInit = new Color(1, 1, 1, 1);
        /// <summary>
        /// Seconds elapsed since the attack warning started; together with m_nWarnStep it forms a
        /// two-step timeline.
        /// </summary>
        private float m_fWarnStartTime = 0;
        private int m_nWarnStep = 0;
        #endregion

        #region 无敌受击效果
        private TimeCounter m_CounterInvEff;
        /// <summary>
        /// Blink interval in seconds; Init replaces the default with the configured value.
        /// </summary>
        private float m_fInvEffCount = 0.1f;
        private bool m_bInvisibleEff = false;
        private bool m_bInvisible = false;
        #endregion

        public override void Init(LSGame game, object obj)
        {
            base.Init(game, obj);

            RegisterMsg(67585, OnClickNpcEff);

            m_fInvEffCount = GameData.DataLayer.Instance.gameConfigData.m_fInvisiableDeltaTime;

            m_CounterInvEff = new TimeCounter(m_fInvEffCount);
        }
        public override void InitOnGetFromPool(object param)
        {
            m_fInvEffCount = GameData.DataLayer.Instance.gameConfigData.m_fInvisiableDeltaTime;
            m_CounterInvEff = new TimeCounter(m_fInvEffCount);
        }
        public override void ResetOnRecycleByPool()
        {
            m_bInSteady = false;
            m_bInGod = false;
            m_bInAttackWarn = false;
            m_bInNpcClick = false;

            m_colorInit = new Color(1, 1, 1, 1);
            m_fWarnStartTime = 0;
            m_nWarnStep = 0;
            m_fEffValue = 0;
            m_CounterInvEff.Reset(0);

            m_fInvEffCount = 0.1f;
            m_bInvisibleEff = false;
            m_bInvisible = false;
        }

        public override void Update()
        {               
        }

        public override void LateUpdate()
        {
        }

        public override void AttachToWorld()
        {
            base.AttachToWorld();

            // Removing the same delegate in DetachFromWorld keeps a detached or pooled component
            // from receiving frame callbacks.
            game.lsFramework.OnVisualUpdate += OnVisualUpdate;
        }
        public override void DetachFromWorld()
        {
            base.DetachFromWorld();

            game.lsFramework.OnVisualUpdate -= OnVisualUpdate;
        }

        public override void Destroy()
        {
           
        }
        

        public void OnVisualUpdate(double elapseTimeLeft)
        {
            // The warning and click updates can each call CheckAttackEffEnd; if both end in the
            // same frame, the click update runs second and its rim is applied last.
            UpdateAttackWarn();
            UpdateNpcClickEff();
            UpdateInvisibleEff();
        }

        void UpdateNpcClickEff()
        {
            if (m_bInNpcClick)
            {
                if (m_fEffValue >= 5)//动画结束
                {
                    CheckAttackEffEnd();
                    m_bInNpcClick = false;
                }
                else
                {
                    SetRimColorAndPower(UseColor.NpcClickWhite.ToColor(), m_fEffValue);
                    // Time.deltaTime is scaled, so the ramp freezes while Time.timeScale is 0.
                    m_fEffValue += 10 * Time.deltaTime;
                }
            }
        }
        void UpdateInvisibleEff()
        {
            if (m_bInvisibleEff)
            {
                // Each time UnscaledUpdate returns true, visibility flips and the counter is
                // re-armed with the same interval, which gives a repeating blink.
                if (m_CounterInvEff.UnscaledUpdate())
                {
                    m_bInvisible = !m_bInvisible;
                    this.Parent.SetRender(m_bInvisible);

                    m_CounterInvEff.Reset(m_fInvEffCount);
                }
            }
        }


       

        void UpdateAttackWarn()
        {
            if (m_bInAttackWarn)
            {
                // At 60 fps, about 0.0167 s per frame, step 0 fires on frame 2 (0.033 s ≥ 0.02).
                // The break defers step 1 to frame 3 (0.05 s ≥ 0.04), where the warning ends.
                m_fWarnStartTime += Time.deltaTime;
                switch (m_nWarnStep)
                {
                    case 0://发光
                        if (m_fWarnStartTime >= 0.02f)
                        {
                            SetRimColorAndPower(UseColor.white.ToColor(), 0.5f);

                            m_nWarnStep = 1;
                        }
                        break;
                    case 1://结束
                        if (m_fWarnStartTime >= 0.04f)
                        {
                            m_nWarnStep = 1;
                            m_bInAttackWarn = false;

                            CheckAttackEffEnd();
                        }
                        break;
                }
            }
        }

        public void SetRimColorAndPower(Color color,float fPower)
        {    
             // The call has no effect when the parent has no avatar.
             if (Parent.Avatar != null)
               (Parent.Avatar as CLSAvatar).SetRimColorAndPower(color,fPower);
        }
        
        public void SetRimPower(float fPower)
        {
        }


        void CheckAttackEffEnd()
        {
            // Invincible takes priority over stagger, and the initial colour is used only when
            // neither is active.
            if (m_bInGod)//附带-无敌状态
                DoGodEff();
            else if (m_bInSteady)//僵直效果
                DoSteadyEff();
            else//恢复原来的颜色
                DoInitEff();
        }
        void DoInitEff()
        {
            SetRimColorAndPower(m_colorInit, 5f);
        }
        void DoSteadyEff()
        {
            SetRimColorAndPower(Color.red, 2f);
        }
        public void DoGodEff()
        {
            SetRimColorAndPower(UseColor.yellow.ToColor(), 2f);
        }

        public override void OnSteadyEff(bool obj,object color)
        {
            bool bInSteady = (bool)obj;
            // The effect acts only on a state change, so repeated calls with the same state do not
            // reapply the line colour.
            if (m_bInSteady != bInSteady)
            {
                LColor lColor = (LColor)color;
                m_bInSteady = bInSteady;
                if (m_bInSteady)
                {
                    //僵直效果

                    Parent.Visual.SetRendererMaterialLineAdjustColor(lColor);
                    // Entering stagger clears the invincible flag, so CheckAttackEffEnd then
                    // restores the red stagger rim.
                    m_bInGod = false;
                }
                else
                {                    
                    Parent.Visual.SetRendererMaterialLineAdjustColor(lColor);
                }
            }
        }

        /// <summary>
        /// 攻击警告效果
        /// </summary>
        public override void OnAttackWarnEff()
        {   
            // Calling this again during a warning restarts the timeline from zero, with rim power
            // 0.
            m_bInAttackWarn = true;
            m_fWarnStartTime = 0;
            m_nWarnStep = 0;
            SetRimColorAndPower(UseColor.white.ToColor(), 0f);
        }

        public override void DoGodEff(object obj,object color)
        {
            bool bInGod = (bool)obj;
            if (m_bInGod != bInGod)
            {                                
                LColor lColor = (LColor)color;

                m_bInGod = bInGod;
                if (m_bInGod)
                {
                    //无敌技能效果                    
                    Parent.Visual.SetRendererMaterialLineAdjustColor(lColor);
                    // Entering invincible clears stagger, so the two states are never both set
                    // through these overrides.
                    m_bInSteady = false;
                }
                else
                {
                    //关闭效果
                    Parent.Visual.SetRendererMaterialLineAdjustColor(lColor);
                    // Leaving invincible also sets the outline to 0.
                    Parent.Visual.SetRendererMaterialOutline(0);
                }
            }
        }

        public void OnClickNpcEff()
        {
            // The ramp restarts at 0.5 even if a click effect is already running.
            m_fEffValue = 0.5f;
            m_bInNpcClick = true;            
            SetRimColorAndPower(UseColor.NpcClickWhite.ToColor(), m_fEffValue);
        }

        public void InvisibleEff(bool bInvisibleEff)
        {
            m_bInvisibleEff = bInvisibleEff;
            if (!m_bInvisibleEff)
            {
                // Disabling the blink forces rendering back on, so the entity is not left hidden
                // partway through a blink.
                Parent.SetRender(true);
            }
            else
            {
                m_CounterInvEff.Reset(m_fInvEffCount);
                // Setting the flag true means the first toggle turns rendering off.
                m_bInvisible = true;
            }
        }
    }
}
