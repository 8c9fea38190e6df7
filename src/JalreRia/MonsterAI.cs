/*
 * Drives a monster's movement toward the current hero once m_IsActive is set. While active, each
 * Update fetches the hero if none is cached. Every 3 seconds it then runs a think step, which
 * stops the entity and sets a 1 second pause. On other frames it counts that pause down and, once
 * it has run out, steers the entity's state machine through DirectInput with a direction toward
 * the hero. The fields m_pauseTime, m_aiThinkLastTime, state and m_vecDir carry this between
 * frames.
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
    class MonsterAI : GameComponent
    {
        private EntityBase m_trunk = null;
        private GameObject m_objMain = null;
        private Transform m_mainTrans = null;

        /// <summary>
        /// Holds the state ID that the entity's state machine had at Init; CheckAIState returns it
        /// and UpdateEmenyState compares it with the machine's current StateID.
        /// </summary>
        private int state = 0;
        private Vector3 m_vecDir;

        //AI暂停时间
        private float m_pauseTime = 1.5f;
        /// <summary>
        /// Time.time of the last think step; because it starts at 0, the first think step happens
        /// once Time.time reaches 3.
        /// </summary>
        private float m_aiThinkLastTime = 0.0f;

        public bool m_IsActive = false;

        public CharacterEntity m_player = null;

        public override void Init(object obj)
        {
            m_trunk = (EntityBase)m_Parent;
            m_objMain = m_trunk.objMain;
            m_mainTrans = m_objMain.transform;

            m_player = WorldManager.Instance().GetLayer<StageLayer>().GetEntityManager().GetCurHero();
            state = m_trunk.stateMain.StateID;
            m_vecDir = Vector3.zero;

            m_IsActive = false;
        }

        //目前的系统逻辑需要在Update函数里执行日常逻辑
        public override void Update()
        {
            if (m_IsActive)
            {
                // The hero may not exist yet at Init, so the lookup is retried every frame until
                // it succeeds.
                if (m_player == null)
                    m_player = WorldManager.Instance().GetLayer<StageLayer>().GetEntityManager().GetCurHero();
                if (m_player == null)
                    return;

                if (this.IsAIthink())
                {
                    this.AIthankEnemyState();
                }
                else
                {
                    this.UpdateEmenyState();
                }
            }
        }

        private bool IsAIthink()
        {
            if (Time.time - m_aiThinkLastTime >= 3.0f)
            {
                m_aiThinkLastTime = Time.time;
                return true;
            }
            else
                return false;
        }
        
        private void AIthankEnemyState()
        {
            // A zero direction passed to DirectInput halts movement, and the 1 second pause makes
            // UpdateEmenyState wait before it steers again.
            m_vecDir = Vector3.zero;
            m_trunk.stateMain.DirectInput(m_vecDir, true);
            
            m_pauseTime = 1;
        }

        private void UpdateEmenyState()
        {
            
            // Counts down by frame time; for example, after a think step sets it to 1, it stays
            // positive for about 60 frames at 60 fps.
            m_pauseTime -= Time.deltaTime;
            if (m_pauseTime > 0)
            {
                return;
            }
            
            // The value returned is the stored state field, so the switch below runs only while
            // the machine's current StateID differs from that value.
            state = CheckAIState();
            int currstate = m_trunk.stateMain.StateID;
            if (currstate == state)
            {
                return;
            }
            // The direction is recomputed only when a state input is actually about to be sent.
            this.GetHeroForward();
            
            switch (state)
            {
                case (int)EntityStateType.EST_Attack:
                    m_vecDir = Vector3.zero;
                    m_trunk.stateMain.DirectInput(m_vecDir, true);
                    
                    //攻击结束以后，AI状态停顿1s
                    m_pauseTime = 1;
                    break;
                case (int)EntityStateType.EST_Walk:
                    m_trunk.stateMain.DirectInput(m_vecDir, true);
                    break;
            }
            
        }

        private int CheckAIState()
        {
            Vector3 tarpos = m_player.GetPos();
            Vector3 mainpos = m_mainTrans.position;
            float dis = Vector3.Distance(tarpos, mainpos);
            return state;
        }
        
        /// <summary>
        /// Builds a per-axis direction of -1, 0 or 1 toward the hero, with a dead zone of 0.1 on x
        /// and 0.2 on z so a nearly aligned entity gets 0 on that axis. For example, monster x 5
        /// and hero x 2 give distanceX 3, which leads to SetFaceRight(true) and m_vecDir.x -1.
        /// </summary>
        private void GetHeroForward()
        {
            m_vecDir = Vector3.zero;
            float distanceX = m_mainTrans.position.x - m_player.GetPos().x;
            if (Mathf.Abs(distanceX) <= 0.1f)
            {
                m_vecDir.x = 0;
            }
            else if (distanceX < 0)
            {
                ((EntityBase)this.m_Parent).SetFaceRight(false);
                m_vecDir.x = 1;
            }
            else if (distanceX > 0)
            {
                ((EntityBase)this.m_Parent).SetFaceRight(true);
                m_vecDir.x = -1;
            }

            //为了避免卡墙
            distanceX = m_mainTrans.position.z - m_player.GetPos().z;
            if (Mathf.Abs(distanceX) <= 0.2f)
            {
                m_vecDir.z = 0;
            }
            else if (distanceX < 0)
            {
                m_vecDir.z = 1;
            }
            else if (distanceX > 0)
            {
                m_vecDir.z = -1;
            }
        }
    }
}
