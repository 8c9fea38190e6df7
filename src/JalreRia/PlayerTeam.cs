using System.Collections.Generic;
using GameData;
using protocol;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// One player's team in a team battle (TeamCollection keeps one per player guid): its heroes,
    /// the hero it currently fights with, its rage and skill energy, its ping and whether this
    /// client drives it (remote or not). The battle scene fills it with AddTeamMemToDict and then
    /// calls Init; TeamCollection ticks it and passes the synced events on to it.
    /// </summary>
    public class PlayerTeam
    {
        #region DIM

        public long playerGuid;
        public eCampKind m_eCamp;
        public bool IsCaptain;
        public bool bRobot;
        public string strPlayerName = "";
        public int m_TeamLevel;
        public int m_nTeamID;
        /// <summary>Order in which the team joined the collection (key of its ping entry).</summary>
        public int nIndex;

        //大招怒气
        public float TeamCurRage = 0.0f;
        //主动技能能量
        public float TeamCurEnergy = 0.0f;
        public int TeamMaxEnergy = 0;

        //所有英雄（含合体角色）
        private readonly Dictionary<long, EntityBase> m_dictMember = new Dictionary<long, EntityBase>();
        //出战英雄（不含合体角色），按加入顺序
        private readonly List<EntityBase> m_listBuddy = new List<EntityBase>();
        private EntityBase m_curHero = null;

        private int m_nPing = 0;
        private int m_nNetType = 0;
        private bool m_bRemote = false;

        #endregion

        #region Build

        /// <summary>
        /// Adds a hero of the team. A combined role (nIsTogether != 0) only joins the team; a
        /// plain hero also fights, and the first one added becomes the current hero.
        /// </summary>
        public void AddTeamMemToDict(EntityBase entity, int nIsTogether)
        {
            if (entity == null)
                return;
            if (m_dictMember.ContainsKey(entity.NetID))
            {
                LSLog.LogWarning("PlayerTeam: hero already in the team: " + entity.NetID);
                return;
            }
            m_dictMember.Add(entity.NetID, entity);
            if (nIsTogether != 0)
                return;

            m_listBuddy.Add(entity);
            if (m_curHero == null)
                m_curHero = entity;
        }

        /// <summary>Starts the team with empty rage and energy and its energy limit.</summary>
        public void Init()
        {
            TeamCurRage = 0.0f;
            TeamCurEnergy = 0.0f;
            MaxEnergyOther();
        }

        public void Destroy()
        {
            foreach (EntityBase entity in m_dictMember.Values)
            {
                if (entity != null)
                    entity.Destroy();
            }
            m_dictMember.Clear();
            m_listBuddy.Clear();
            m_curHero = null;
        }

        #endregion

        #region Tick

        public void Update()
        {
            Scene curScene = WorldManager.Instance().GetCurScene();
            if (curScene == null)
                return;

            for (int i = 0; i < m_listBuddy.Count; i++)
            {
                EntityBase entity = m_listBuddy[i];
                if (entity == null)
                    continue;
                entity.Update();
                if (curScene.IsSceneAllowAttack())
                    entity.UpdateRecover();
            }

            // Combined roles are ticked only while they are shown (their skill is playing).
            foreach (EntityBase entity in m_dictMember.Values)
            {
                if (entity != null && !m_listBuddy.Contains(entity) && entity.GetEnable())
                    entity.Update();
            }
        }

        public void LateUpdate()
        {
            for (int i = 0; i < m_listBuddy.Count; i++)
            {
                if (m_listBuddy[i] != null)
                    m_listBuddy[i].LateUpdate();
            }
        }

        /// <summary>Shows the current hero once the stage is built (when it is alive).</summary>
        public void StageCreateFinished()
        {
            if (m_curHero != null && m_curHero.IsAlive())
            {
                m_curHero.SetEnable(true);
                m_curHero.SetRender(true);
            }
        }

        #endregion

        #region Heroes

        public EntityBase GetCurHero()
        {
            return m_curHero;
        }

        public List<EntityBase> GetBuddyList()
        {
            return m_listBuddy;
        }

        public EntityBase GetFightMemberByNetID(long nNetID)
        {
            for (int i = 0; i < m_listBuddy.Count; i++)
            {
                if (m_listBuddy[i] != null && m_listBuddy[i].NetID == nNetID)
                    return m_listBuddy[i];
            }
            return null;
        }

        /// <summary>
        /// After the current hero died: the next living fighter becomes the current hero and is
        /// shown. False when nobody of the team is left alive.
        /// </summary>
        public bool DoDeadSwopHero()
        {
            for (int i = 0; i < m_listBuddy.Count; i++)
            {
                EntityBase entity = m_listBuddy[i];
                if (entity == null || entity == m_curHero || !entity.IsAlive())
                    continue;

                if (m_curHero != null)
                    m_curHero.SetEnable(false);
                m_curHero = entity;
                m_curHero.IsRemote = m_bRemote;
                m_curHero.SetEnable(true);
                m_curHero.SetRender(true);
                return true;
            }
            return false;
        }

        /// <summary>Moves the current hero (scene animations carry the other players along).</summary>
        public void NtfSetPos(Vector3 vecPos)
        {
            if (m_curHero != null)
                m_curHero.SetPos(vecPos);
        }

        /// <summary>Turns the layer bound check back on for the team and puts the current hero at vecPos.</summary>
        public void ResetCalulateBound(Vector3 vecPos)
        {
            foreach (EntityBase entity in m_dictMember.Values)
            {
                if (entity != null)
                    entity.CaculateBound = true;
            }
            NtfSetPos(vecPos);
        }

        public void SetNoCalulateBound()
        {
            foreach (EntityBase entity in m_dictMember.Values)
            {
                if (entity != null)
                    entity.CaculateBound = false;
            }
        }

        /// <summary>Remote teams are driven by the synced data, the others by this client.</summary>
        public void SetRemote(bool remote)
        {
            m_bRemote = remote;
            foreach (EntityBase entity in m_dictMember.Values)
            {
                if (entity != null)
                    entity.IsRemote = remote;
            }
        }

        public void UpdateHeroPeakData()
        {
            for (int i = 0; i < m_listBuddy.Count; i++)
            {
                if (m_listBuddy[i] != null)
                    m_listBuddy[i].ProcessMsg((uint)MSG_CORE.UPDATE_PEAK_DATA, MsgDispatchDir.toChildren, null, 0);
            }
        }

        /// <summary>Force-sync mode: plays the attack hurt the server reports on one of the team's fighters.</summary>
        public void NtfAttackHurt(G2CAttackHurtNtf data)
        {
            if (data == null)
                return;
            EntityBase target = GetFightMemberByNetID(data.buddy_guid);
            if (target == null)
                return;

            EntityBase attacker = null;
            EntityManager entityMgr = WorldManager.Instance().GetCurEntityMgr();
            if (entityMgr != null)
                attacker = entityMgr.GetAnimEntityByNetID(data.attacker_buddy_guid);
            target.DoSyncAttackHurt(data, attacker);
        }

        /// <summary>Force-sync mode: the team's fighters wait for (or are freed by) the referee.</summary>
        public void SetWaitReferee(bool bWaitReferee)
        {
            for (int i = 0; i < m_listBuddy.Count; i++)
            {
                if (m_listBuddy[i] != null && m_listBuddy[i].action != null)
                    m_listBuddy[i].action.InWaitReferee = bWaitReferee;
            }
        }

        #endregion

        #region Rage and energy

        /// <summary>Gains (bAdd) or spends the amount of rage, kept within 0 and the rage limit.</summary>
        public void ChangeRage(bool bAdd, float fValue)
        {
            float fAmount = Mathf.Abs(fValue);
            TeamCurRage += bAdd ? fAmount : -fAmount;

            float fMaxRage = DataLayer.Instance.gameConfigData.m_nMaxRage;
            if (TeamCurRage > fMaxRage)
                TeamCurRage = fMaxRage;
            if (TeamCurRage < 0)
                TeamCurRage = 0;
        }

        /// <summary>
        /// Works out the team's energy limit: the configured limit, plus the fighters' fixed and
        /// percent energy bonuses. Energy above the new limit is cut.
        /// </summary>
        public void MaxEnergyOther()
        {
            float fFixedValue = 0;
            float fPerFixedValue = 0;
            for (int i = 0; i < m_listBuddy.Count; i++)
            {
                if (m_listBuddy[i] != null)
                {
                    fFixedValue += (float)m_listBuddy[i].GetAttrDouble(AttrID.EnergyUse);
                    fPerFixedValue += (float)m_listBuddy[i].GetAttrDouble(AttrID.EnergyUsePer);
                }
            }

            int nMaxValue = DataLayer.Instance.gameConfigData.m_nMaxEnergy;
            if (fFixedValue > 0)
                nMaxValue += (int)fFixedValue;
            if (fPerFixedValue > 0)
                nMaxValue += (int)(nMaxValue * fPerFixedValue);

            TeamMaxEnergy = nMaxValue;
            if (TeamCurEnergy > TeamMaxEnergy)
                TeamCurEnergy = TeamMaxEnergy;
        }

        #endregion

        #region Ping

        public void UpdatePingAndNetType(int nPing, int nNetType)
        {
            m_nPing = nPing;
            m_nNetType = nNetType;
        }

        public int GetPing()
        {
            return m_nPing;
        }

        #endregion
    }
}
