/*
 * Drives short rim-light and visibility effects on an entity in response to messages. Handlers set
 * flags and starting values, Update advances the timed effects each frame, and colors are applied
 * by sending SC_ENTITY_RIM_SETTING with a color and power to the parent. The attack-warning and
 * NPC-click effects end by restoring the rim through CheckAttackEffEnd. That method prefers the
 * god color, then the steady color, then the initial white, based on flags kept by the steady and
 * god handlers. The invisible effect toggles the entity's renderers on a timer.
 */
using UnityEngine;
using System;
using GameData;
using System.Net.Mail;
using DG.Tweening;
using Debug = Framework.Debug;
using Random = System.Random;

namespace JalreRia
{
    /// <summary>
    /// 闪防警告特效
    /// </summary>
    class WarnEffComp : GameComponent
    {
        /// <summary>
        /// Set by OnSteadyEff; it is read only when a flash effect ends, to choose which rim color
        /// to restore.
        /// </summary>
        bool m_bInSteady = false;
        /// <summary>
        /// 无敌特效
        /// </summary>
        private bool m_bInGod = false;
        /// <summary>
        /// 攻击警告特效
        /// </summary>
        private bool m_bInAttackWarn = false;
        /// <summary>
        /// 点击Npc特效
        /// </summary>
        private bool m_bInNpcClick = false;
        /// <summary>
        /// RimLight的初始颜色
        /// </summary>
        Color m_colorInit = new Color(1, 1, 1, 1);
        /// <summary>
        /// 攻击警告的开始时间
        /// </summary>
        float m_fWarnStartTime = 0;
        /// <summary>
        /// 攻击警告的步骤，0.等待间隔，1.显示白色
        /// </summary>
        int m_nWarnStep = 0;
        /// <summary>
        /// 隐身的间隔时间
        /// </summary>
        float m_fInvEffCount = 0.1f;
        /// <summary>
        /// 闪烁特效开启或关闭
        /// </summary>
        bool m_bInvisibleEff = false;
        /// <summary>
        /// 是否隐身
        /// </summary>
        bool m_bInvisible = false;

        /// <summary>
        /// Current rim power of the NPC-click flash; OnClickNpcEff starts it at 0.5 and
        /// UpdateNpcClickEff raises it.
        /// </summary>
        private float m_fEffValue;
        /// <summary>
        /// Timer for the invisible flicker, created in Init with the configured interval.
        /// </summary>
        private TimeCounter m_CounterInvEff;
        private EntityBase m_trunk = null;

        public override void Init(object obj)
        {
            this.RegisterMsg<bool, object>((int)DgMsgID.SC_ENTITY_STEADY_EFF, OnSteadyEff);
            this.RegisterMsg((int)DgMsgID.ENTITY_ATTACK_WARNING, OnAttackWarnEff);
            this.RegisterMsg<bool, object>((int)DgMsgID.SC_ENTITY_GOD_EFF, OnGodEff);
            this.RegisterMsg((int)DgMsgID.NPCCLICK_EFF, OnClickNpcEff);
            this.RegisterMsg<object>((int)DgMsgID.SC_ENTITY_INVISIBLE_EFF, OnInvisibleEff);

            m_trunk = (EntityBase)m_Parent;
            // The configured value replaces the 0.1 default before the counter is created.
            m_fInvEffCount = DataLayer.Instance.gameConfigData.m_fInvisiableDeltaTime;
            m_CounterInvEff = new TimeCounter(m_fInvEffCount);
        }

        public override void Update()
        {
            this.UpdateAttackWarn();
            this.UpdateNpcClickEff();
            this.UpdateInvisibleEff();
        }

        public override void LateUpdate()
        {

        }

        public override void Destroy()
        {

        }

        /// <summary>
        /// 更新点击Npc的特效
        /// </summary>
        private void UpdateNpcClickEff()
        {
            if (m_bInNpcClick)
            {
                // Power grows by 10 per second from 0.5 until it reaches 5, so the flash lasts
                // about 0.45 s, roughly 27 frames of +0.167 at 60 fps.
                if (m_fEffValue >= 5)
                {
                    this.CheckAttackEffEnd();
                    m_bInNpcClick = false;
                }
                else
                {
                    this.SetRimColorAndPower(GameData.UseColor.NpcClickWhite.ToColor(), m_fEffValue);
                    m_fEffValue += 10 * Time.deltaTime;
                }
            }
        }
        /// <summary>
        /// 更新隐身效果
        /// </summary>
        private void UpdateInvisibleEff()
        {
            if (m_bInvisibleEff)
            {
                if (m_CounterInvEff.UnscaledUpdate())
                {
                    // Each expiry flips visibility; because OnInvisibleEff sets m_bInvisible to
                    // true when it starts the effect, the first flip hides the entity.
                    m_bInvisible = !m_bInvisible;
                    m_trunk.SetRender(m_bInvisible);
                    m_CounterInvEff.Reset(m_fInvEffCount);
                }
            }
        }

        /// <summary>
        /// 更新攻击警告特效
        /// </summary>
        private void UpdateAttackWarn()
        {
            if (m_bInAttackWarn)
            {
                // Time elapsed since OnAttackWarnEff, which set the rim white at power 0. The rim
                // turns white at power 0.5 after 0.02 s and is restored after 0.04 s, with both
                // thresholds measured from the start rather than between steps.
                m_fWarnStartTime += Time.deltaTime;
                switch (m_nWarnStep)
                {
                    case 0:
                        if (m_fWarnStartTime >= 0.02f)
                        {
                            this.SetRimColorAndPower(GameData.UseColor.white.ToColor(), 0.5f);
                            m_nWarnStep = 1;
                        }
                        break;
                    case 1:
                        if (m_fWarnStartTime >= 0.04f)
                        {
                            m_nWarnStep = 1;
                            m_bInAttackWarn = false;
                            this.CheckAttackEffEnd();
                        }
                        break;
                }
            }
        }

        public void SetRimColorAndPower(Color color,float fPower)
        {
            // The color and power go to the parent as an object array, color first, then power.
            m_Parent.ProcessMsg<object[]>((int)DgMsgID.SC_ENTITY_RIM_SETTING, new object[] { color, fPower }, MsgDispatchDir.DISPATCH_TO_PARENT, null, 0);
        }
        public void SetRimPower(float fPower)
        {

        }

        /// <summary>
        /// 检查攻击警告闪烁
        /// </summary>
        private void CheckAttackEffEnd()
        {
            // Priority order: god yellow at power 2, else steady red at power 2, else the initial
            // white at power 5.
            if (m_bInGod)
                DoGodEff();
            else if (m_bInSteady)
                DoSteadyEff();
            else
                DoInitEff();
        }

        public void DoInitEff()
        {
            this.SetRimColorAndPower(m_colorInit, 5);
        }

        /// <summary>
        /// 做稳定的特效
        /// </summary>
        public void DoSteadyEff()
        {
            this.SetRimColorAndPower(Color.red, 2);
        }

        /// <summary>
        /// 做无敌特效
        /// </summary>
        public void DoGodEff()
        {
            this.SetRimColorAndPower(GameData.UseColor.yellow.ToColor(), 2);
        }

        /// <summary>
        /// 做稳定的特效
        /// </summary>
        public void OnSteadyEff(bool obj, object color)
        {
            bool bEff = (bool)obj;
            // Acts only when the flag changes, so repeated messages with the same flag don't
            // reapply the color. color must be a boxed Color, or the unboxing cast throws.
            if (m_bInSteady != bEff)
            {
                Color colorRim = (Color)color;

                m_bInSteady = bEff;
                if (m_bInSteady)
                    m_trunk.SetRendererMaterialLineAdjustColor(colorRim);
                else
                {
                    //特效结束
                    m_trunk.SetRendererMaterialLineAdjustColor(colorRim);
                }
            }
        }

        /// <summary>
        /// 攻击警告特效开始
        /// </summary>
        public void OnAttackWarnEff()
        {
            // Restarts the warning from the beginning, even if one is already running.
            m_bInAttackWarn = true;
            m_fWarnStartTime = 0;
            m_nWarnStep = 0;

            this.SetRimColorAndPower(GameData.UseColor.white.ToColor(), 0.0f);
        }

        /// <summary>
        /// 无敌特效
        /// </summary>
        public void OnGodEff(bool obj, object color)
        {
            bool bEff = (bool)obj;
            if (m_bInGod != bEff)
            {
                Color colorRim = (Color)color;

                // Turning the god effect off also sets the outline to 0.
                m_bInGod = bEff;
                if (m_bInGod)
                    m_trunk.SetRendererMaterialLineAdjustColor(colorRim);
                else
                {
                    //特效结束
                    m_trunk.SetRendererMaterialLineAdjustColor(colorRim);
                    m_trunk.SetRendererMaterialOutline(0);
                }
            }
        }

        /// <summary>
        /// 点击Npc特效
        /// </summary>
        public void OnClickNpcEff()
        {
            // Restarts the click flash at power 0.5, even while one is running.
            m_fEffValue = 0.5f;
            m_bInNpcClick = true;
            this.SetRimColorAndPower(GameData.UseColor.NpcClickWhite.ToColor(), this.m_fEffValue);
        }
        /// <summary>
        /// 开始，关闭闪烁特效
        /// </summary>
        /// <param name="obj"></param>
        public void OnInvisibleEff(object obj)
        {
            // obj must be a boxed bool. Turning the effect off shows the renderers again; turning
            // it on restarts the timer for the first toggle.
            m_bInvisibleEff = (bool)obj;
            if (!m_bInvisibleEff)
            {
                m_trunk.SetRender(true);
            }
            else
            {
                m_CounterInvEff.Reset(m_fInvEffCount);
                m_bInvisible = true;
            }
        }
    }
}
