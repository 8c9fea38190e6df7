/*
 * Plays a list of action entries one after another, advancing when the current entry's animation
 * reports its end and going to Idle after the last one, or at once if the list is empty. An entry
 * with fade settings makes the entity blink on a timer during its step. Leaving the state restores
 * visibility and broadcasts ENTER_HUA_LANG with the entity's ID.
 */
using System.Collections.Generic;
using GameData;
using Global;
using UnityEngine;

namespace JalreRia
{
    class EntityState_ActShow : EntityState
    {
        protected List<GameData.ExtActing> m_eleActList;	// 动作码列表
        protected int m_iActStep;							// 动作执行步数
        protected int m_iMaxActStep;						// 最大步数
        private string m_strAct;

        protected int times;
        protected float fFreq;

        /// <summary>
        /// Blink state: fLatTime counts down from fFreq, bRender is the visibility applied on the
        /// next tick, and nLastTimes counts hidden phases.
        /// </summary>
        protected bool m_bTime = false;
        protected float fLatTime;
        protected bool bRender = false;
        protected int nLastTimes;

        public EntityState_ActShow(int stateid, State parent) :
            base(stateid, parent)
        {
        }

        protected override void OnStateInit()
        {
            // 初始化动作码列表
            m_eleActList = new List<GameData.ExtActing>();
        }

        protected override void OnStateBegin(System.Object[] parameter)
        {
            base.OnStateBegin(parameter);

            // 激活动作控制器播放动作
            m_iMaxActStep = m_eleActList.Count;
        
            if( m_iMaxActStep > m_eleActList.Count )
                m_iMaxActStep = m_eleActList.Count;

            if (m_eleActList.Count == 0)
            {
                GotoBrotherState((int)EntityStateType.EST_Idle);
            }
            else
            {
                m_iActStep = 0;
                m_action.PlayAction(m_eleActList[m_iActStep]);
                InitFade();
            }
        }

        void InitFade()
        {
            if (null != m_eleActList[m_iActStep].paramFade)
            {
                m_bTime = true;
                fFreq = m_eleActList[m_iActStep].paramFade.intervalTime.Value;
                times = m_eleActList[m_iActStep].paramFade.times;

                // bRender is not reset here, so the blink phase carries over from the previous
                // step.
                fLatTime = fFreq;

                nLastTimes = 0;
            }
        }

        protected override void OnUpdate()
        {
            if (m_bTime)
            {
                fLatTime -= Time.deltaTime;
                // Each tick flips visibility and a hide raises nLastTimes. Example: times 2,
                // interval 0.1 from a fresh state hides at 0.1, shows at 0.2, hides at 0.3 and
                // then ends, forcing the entity visible.
                if (fLatTime <= 0.0f)
                {
                    GetEntity().SetRender(bRender);
                    bRender = !bRender;
                    fLatTime = fFreq;
                    if (bRender)
                        nLastTimes += 1;
                    if (nLastTimes >= times)
                    {
                        EndActShow();
                    }
                }
            }
        }

        void EndActShow()
        {
            m_bTime = false;
            GetEntity().SetRender(true);
        }

        protected override void OnStateEnd()
        {
            EndActShow();
            // NPCs are identified by their template ID attribute, a double narrowed to int; other
            // entities by NetID.
            if (GetEntity().GetType() == typeof(NpcEntity))
                Global.Messenger.Broadcast<long,string>(DgMsgID.ENTER_HUA_LANG, (long)(int)GetEntity().GetAttrDouble(AttrID.ENTITY_ATTR_NPC_TEMPLEID), m_strAct);
            else
                Global.Messenger.Broadcast<long, string>(DgMsgID.ENTER_HUA_LANG, GetEntity().NetID, m_strAct);
        }

        //外界输入消息
        public override void OnAnimateEnd(string strName)
        {
            // Animation-end events with other names are ignored, so only the current entry's clip
            // advances the sequence.
            if (strName.Equals(m_eleActList[m_iActStep].strAniName))
            {
                m_iActStep++;
                if (m_iActStep >= m_iMaxActStep)
                {
                    GotoBrotherState((int)EntityStateType.EST_Idle);
                }
                else
                {
                    m_action.PlayAction(m_eleActList[m_iActStep]);
                    InitFade();
                }
            }
        }
    }
}
