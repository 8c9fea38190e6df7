/*
 * Lets an NPC speak, act and show speech bubbles from its NpcInfo entry. Every 6.5 seconds, Update
 * checks whether the current hero is within 3.5 units and, if so, plays the NPC's close-range
 * audio. DoSomeCommonAction plays the click audio, a randomly chosen action and a random bubble,
 * which is broadcast as ENTITYEVENT_TALK. The random picks walk a probability list cumulatively
 * against a single UnityEngine.Random.value draw.
 */
using UnityEngine;
using System;
using GameData;
using System.Net.Mail;
using DG.Tweening;
using cs;
using Debug = Framework.Debug;
using Random = System.Random;

namespace JalreRia 
{
	class TalkComp : GameComponent
	{
		public enum TaskType
		{
			CLICK = 0,
			CLOSE = 1,
		}

		/// <summary>
		/// The distance in world units within which the hero triggers the close-range line, and the
		/// seconds between those checks.
		/// </summary>
		const float fRange = 3.5f;
		const float fIntervalTalkTime = 6.5f;

        private NpcInfo m_npcinfo = null;
        private EntityBase m_trunk = null;

        private TimeCounter CheckInterTalkTime = null;

		public override void Init(object obj)
		{
            sEntityConstructionParam info = (sEntityConstructionParam)obj;
			
            m_trunk = (EntityBase)m_Parent;
            NpcModelData dataNpc = DataLayer.Instance.npcModelData;
            // Can be null when there is no NPC entry for the object ID; the methods that read it
            // check for null first.
            m_npcinfo = dataNpc.GetNpcInfo(info.nObjID);

            CheckInterTalkTime = new TimeCounter(fIntervalTalkTime);
		}

		public override void Update()
		{
            this.CheckHeroClosePosition();
		}

        void CheckHeroClosePosition()
        {
            if (WorldManager.Instance().GetCurHero() == null)
                return;

            // A check happens only when the counter's Update returns true. Resetting to 6.5 s then
            // schedules the next one, so a hero standing nearby hears the line at most once per
            // interval.
            if( CheckInterTalkTime.Update() )
            {
                CheckInterTalkTime.Reset(fIntervalTalkTime);

                Vector3 posHero = WorldManager.Instance().GetCurHero().GetPos();

                //判断连个距离  是否超过限制的范围了  范围内就冒泡 说话 和 动作
                if (Vector3.Distance(posHero, m_trunk.GetPos()) <= fRange)
                {
                    this.Say(TaskType.CLOSE);
                }
            }
        }

        public void OnMouseLButtonDown()
        {
            if (m_npcinfo == null)
                return;
        }

        public void OnTouchIn()
        {
            if (m_npcinfo == null)
                return;
        }
        /// <summary>
        /// 执行npc属性表中配置的动作，目前这个只作用于建筑的台词    
        /// </summary>
        public void DoSomeCommonAction()
        {
            if (m_npcinfo == null)
                return;

            Say(TaskType.CLICK);
            PlayAct();
            ShowBubbleTalk();
        }
        void ShowBubbleTalk()
        {
            String bubbleTalk = this.GetRandomBubble();
            // GetRandomBubble returns null when there is no NPC entry or when the draw exceeds the
            // probability sum; empty strings are skipped as well.
            if (bubbleTalk == null) 
                return;

            if (!string.IsNullOrEmpty(bubbleTalk))
            {
                // sNpcTalkParam is a struct filled field by field: the entity, the text, and the
                // display time and height from the NPC entry.
                sNpcTalkParam talk;
                talk.entity = m_trunk;
                talk.strDia = bubbleTalk;
                talk.fLastTime = m_npcinfo.fBubbleLastTime;
                talk.fHeight = m_npcinfo.fBubbleHeight;

                Global.Messenger.Broadcast<sNpcTalkParam>(DgMsgID.ENTITYEVENT_TALK, talk);
            }
        }

        void PlayAct()
        {
            String Action = this.GetRandomAction();
            if (Action == null) return;

            if (!string.IsNullOrEmpty(Action))
            {
                m_trunk.action.DoAct(Action);
            }
        }

        //先通知说话
        public bool Say(TaskType type)
        {
            if (m_npcinfo == null)
                return false;

            // CLICK picks clicktalk; any other type, including CLOSE, picks closetalk.
            string audioID = "";

            if (type == TaskType.CLICK)
                audioID = m_npcinfo.clicktalk;
            else
                audioID = m_npcinfo.closetalk;

            m_trunk.action.playAudioByID(audioID, false);

            return true;
        }

        public override void Destroy()
        {
            base.Destroy();

            m_trunk = null;
        }

        //获取随机动作
        public String GetRandomAction()
        {
            if (m_npcinfo == null) return null;

            // Cumulative pick: with probabilities 0.3 and 0.5 and a draw of 0.6, the first sum 0.3
            // fails and 0.8 succeeds, so the second action is returned; a draw of 0.9 exceeds the
            // sum and returns null. UnityEngine.Random is named in full because Random is aliased
            // to System.Random.
            float baseNumber = UnityEngine.Random.value;
            float tempNumber = 0;

            for (int i = 0; i < m_npcinfo.m_listNpcAction.Count; i++)
            {
                if (i == 0)
                    tempNumber = m_npcinfo.m_listNpcAction[i].Probability;
                else
                    tempNumber += m_npcinfo.m_listNpcAction[i].Probability;

                if (baseNumber <= tempNumber)
                {
                    return m_npcinfo.m_listNpcAction[i].strData;
                }
            }

            return null;
        }

        //获取随机气泡
        public String GetRandomBubble()
        {
            if (m_npcinfo == null) return null;

            // The same cumulative pick as GetRandomAction, made over the dialog list.
            float baseNumber = UnityEngine.Random.value;
            float tempNumber = 0;

            for (int i = 0; i < m_npcinfo.m_listNpcDialog.Count; i++)
            {
                if (i == 0)
                    tempNumber = m_npcinfo.m_listNpcDialog[i].Probability;
                else
                    tempNumber += m_npcinfo.m_listNpcDialog[i].Probability;

                if (baseNumber <= tempNumber)
                {
                    return m_npcinfo.m_listNpcDialog[i].strData;
                }
            }

            return null;
        }
	}
}
