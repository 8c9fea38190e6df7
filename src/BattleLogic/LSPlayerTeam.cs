using System;
using System.Collections.Generic;
using GameData;

namespace BattleLogic
{
    /// <summary>
    /// One player's team in the battle: the heroes of the seat and which of them is on the
    /// field (CurEntity).
    /// </summary>
    public class LSPlayerTeam
    {
        public int SeatIndex;
        public int Camp;
        public long PlayerGUID;
        public bool IsLocal;
        /// <summary>The seat reported that its scene preload finished.</summary>
        public bool bPreloadFinished;
        public LSEntity CurEntity;
        private readonly List<LSEntity> m_lstMembers = new List<LSEntity>();

        public List<LSEntity> GetTeamMembers()
        {
            return m_lstMembers;
        }

        public void AddMember(LSEntity entity)
        {
            m_lstMembers.Add(entity);
            if (CurEntity == null)
            {
                CurEntity = entity;
            }
        }

        /// <summary>Member at index (0 = the first hero), or null.</summary>
        public LSEntity GetMemberByIndex(int index)
        {
            return index >= 0 && index < m_lstMembers.Count ? m_lstMembers[index] : null;
        }

        /// <summary>True when no member of the team is alive.</summary>
        public bool IsAllDead()
        {
            for (int i = 0; i < m_lstMembers.Count; i++)
            {
                if (m_lstMembers[i].Attribute.IsAlive)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Puts the living member with the template on the field at the current hero's position;
        /// false when there is no such member.
        /// </summary>
        public bool SwitchToTemplate(int templateID)
        {
            for (int i = 0; i < m_lstMembers.Count; i++)
            {
                LSEntity member = m_lstMembers[i];
                if (member.TemplateID == templateID && member != CurEntity && member.Attribute.IsAlive)
                {
                    if (CurEntity != null)
                    {
                        member.Transform.Pos = CurEntity.Transform.Pos;
                        member.Transform.FaceRight = CurEntity.Transform.FaceRight;
                        CurEntity.Transform.Vel = LSVector.Zero;
                    }
                    CurEntity = member;
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>The player teams of a battle, by seat.</summary>
    public class LSPlayerTeamManager
    {
        private static readonly InputKeyDefine[] s_arrSkillKeys = new InputKeyDefine[]
        {
            InputKeyDefine.Key_Normal, InputKeyDefine.Key_SkillA, InputKeyDefine.Key_SkillB,
            InputKeyDefine.Key_SkillC, InputKeyDefine.Key_SkillD, InputKeyDefine.Key_MagicSkill,
        };
        private readonly LSEntityWorld m_world;
        private readonly List<LSPlayerTeam> m_lstTeams = new List<LSPlayerTeam>();
        private LSPlayerTeam m_myTeam;

        public LSPlayerTeamManager(LSEntityWorld world)
        {
            m_world = world;
        }

        /// <summary>One team per player seed; the local player's seat becomes "my" team.</summary>
        public void InitTeams(LSBattleSeedData seed)
        {
            m_lstTeams.Clear();
            m_myTeam = null;
            for (int i = 0; i < seed.listPlayerSeeds.Count; i++)
            {
                LSPlayerSeedData playerSeed = seed.listPlayerSeeds[i];
                LSPlayerTeam team = new LSPlayerTeam();
                team.SeatIndex = playerSeed.seatIndex;
                team.Camp = playerSeed.camp;
                team.PlayerGUID = playerSeed.playerGUID;
                team.IsLocal = playerSeed.seatIndex == seed.selfSeatIndex;
                m_lstTeams.Add(team);
                if (team.IsLocal)
                {
                    m_myTeam = team;
                }
            }
        }

        /// <summary>Creates the hero entities of a player seed in its team (once per seat).</summary>
        public void CreatePlayerHero(LSPlayerSeedData playerSeed)
        {
            LSPlayerTeam team = GetTeamBySeatIndex(playerSeed.seatIndex);
            if (team == null || team.GetTeamMembers().Count > 0)
            {
                return;
            }
            for (int i = 0; i < playerSeed.lstHeros.Count; i++)
            {
                LSHeroSeedData heroSeed = playerSeed.lstHeros[i];
                LSEntity hero = new LSEntity();
                hero.TemplateID = heroSeed.templateID;
                hero.BuddyID = heroSeed.templateID;
                hero.Kind = (int)EntiBundleTypeTable.EntityType.EntityType_Character;
                hero.IsCharacter = true;
                hero.Camp = playerSeed.camp;
                hero.SeatIndex = playerSeed.seatIndex;
                hero.PosIndex = i;
                hero.PlayerGUID = playerSeed.playerGUID;
                hero.PlayerName = playerSeed.playerName;
                hero.IsLocalPlayer = team.IsLocal;
                if (team.IsLocal)
                {
                    // Only the local player's heroes can be limited by the tutorial.
                    hero.OperationLimitComp = new LSPlayerOperationLimitComp();
                }
                hero.IsRobot = playerSeed.isRobot;
                long maxHp = heroSeed.maxHp;
                long curHp = maxHp;
                // A seed made on the client (the newbie prologue) has no max_hp: the hero's life
                // is its life attribute among the props, hp_percent per mille of it to start with.
                if (maxHp == 0 && heroSeed.props.TryGetValue((int)AttrID.Attr_MaxLife, out maxHp))
                {
                    curHp = maxHp * heroSeed.hpPercent / 1000;
                }
                hero.Attribute.MaxHp = maxHp;
                hero.Attribute.CurHp = curHp;
                foreach (KeyValuePair<int, long> prop in heroSeed.props)
                {
                    hero.Attribute.SetAttr((AttrID)prop.Key, prop.Value);
                }
                // The seed lists the skills in key order: normal attack, then skills A to D and
                // the magic skill.
                for (int k = 0; k < heroSeed.skills.Count && k < s_arrSkillKeys.Length; k++)
                {
                    hero.LsSkill.SetSkillByKey(s_arrSkillKeys[k], heroSeed.skills[k]);
                }
                m_world.AddEntity(hero);
                team.AddMember(hero);
            }
        }

        public List<LSPlayerTeam> GetAllTeams()
        {
            return m_lstTeams;
        }

        public LSPlayerTeam GetMyPlayerTeam()
        {
            return m_myTeam;
        }

        public LSPlayerTeam GetTeamBySeatIndex(int seatIndex)
        {
            for (int i = 0; i < m_lstTeams.Count; i++)
            {
                if (m_lstTeams[i].SeatIndex == seatIndex)
                {
                    return m_lstTeams[i];
                }
            }
            return null;
        }

        /// <summary>Team that has the entity as a member, or null.</summary>
        public LSPlayerTeam GetPlayerTeam(LSEntity entity)
        {
            if (entity == null)
            {
                return null;
            }
            for (int i = 0; i < m_lstTeams.Count; i++)
            {
                if (m_lstTeams[i].GetTeamMembers().Contains(entity))
                {
                    return m_lstTeams[i];
                }
            }
            return null;
        }

        public List<LSEntity> GetMyTeamMembers()
        {
            return m_myTeam != null ? m_myTeam.GetTeamMembers() : new List<LSEntity>();
        }

        /// <summary>Member of my team at the index (1 and 2 are the heroes waiting to swap in).</summary>
        public LSEntity GetCurAllyMemberByIndex(int index)
        {
            return m_myTeam != null ? m_myTeam.GetMemberByIndex(index) : null;
        }

        public bool IsInMyTeam(LSEntity entity)
        {
            return m_myTeam != null && m_myTeam.GetTeamMembers().Contains(entity);
        }

        public bool IsAllMyTeamMemberDead()
        {
            return m_myTeam != null && m_myTeam.GetTeamMembers().Count > 0 && m_myTeam.IsAllDead();
        }

        /// <summary>True when every member of the dead entity's team is dead.</summary>
        public bool IsAllTeamMemberDead(LSEntity deadEntity)
        {
            LSPlayerTeam team = GetPlayerTeam(deadEntity);
            return team != null && team.IsAllDead();
        }
    }
}
