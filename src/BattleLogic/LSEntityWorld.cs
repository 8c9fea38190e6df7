using System;
using System.Collections.Generic;
using GameData;

namespace BattleLogic
{
    /// <summary>
    /// The entities of one battle and what the frames do with them: commands, the entity lists,
    /// the player teams and the fight record the settlement reports.
    /// </summary>
    public class LSEntityWorld
    {
        public LSGame game;
        public LSCommandManager CommandManager;
        public LSEntityCollection EntityCollection = new LSEntityCollection();
        public LSEntityManager EntityManager;
        public LSPlayerTeamManager PlayerTeamManager;
        public LSMatchFightRecord MatchFightRecord = new LSMatchFightRecord();
        /// <summary>Colour and alpha twinkles of this world's entities (made by the class factory).</summary>
        public AbstractVisual.TwinkleManager twinkleManager;

        private int m_nNextEntityID = 1;

        public LSEntityWorld(LSGame _game)
        {
            game = _game;
            CommandManager = new LSCommandManager(this);
            EntityManager = new LSEntityManager(this);
            PlayerTeamManager = new LSPlayerTeamManager(this);
            if (AbstractVisual.LSClassFactory.Instance != null && AbstractVisual.LSClassFactory.Instance.HasClass(typeof(AbstractVisual.TwinkleManager)))
            {
                twinkleManager = AbstractVisual.LSClassFactory.Instance.CreateClass<AbstractVisual.TwinkleManager>();
            }
            else
            {
                twinkleManager = new AbstractVisual.TwinkleManager();
            }
            twinkleManager.Initialize();
        }

        /// <summary>The local player's current hero.</summary>
        public LSEntity EntitySelf
        {
            get
            {
                LSPlayerTeam team = PlayerTeamManager.GetMyPlayerTeam();
                return team != null ? team.CurEntity : null;
            }
        }

        public int GetFrameIndex()
        {
            return game != null ? game.GetFrameIndex() : 0;
        }

        /// <summary>Adds an entity to the world and gives it a world-unique id.</summary>
        public LSEntity AddEntity(LSEntity entity)
        {
            entity.ID = m_nNextEntityID++;
            entity.EntityWorld = this;
            EntityCollection.Add(entity);
            entity.CreateVisual();
            return entity;
        }

        public void RemoveEntity(LSEntity entity)
        {
            EntityCollection.Remove(entity);
        }

        /// <summary>One frame: apply this frame's commands, then update every entity.</summary>
        public void UpdateLockstep(int frameIndex)
        {
            CommandManager.ExecuteFrame(frameIndex);
            List<LSEntity> all = EntityCollection.All;
            for (int i = 0; i < all.Count; i++)
            {
                if (!all[i].Destorying)
                {
                    all[i].UpdateLockstep();
                }
            }
        }

        /// <summary>One engine frame of every entity's visual parts.</summary>
        public void UpdateVisual()
        {
            List<LSEntity> all = EntityCollection.All;
            for (int i = 0; i < all.Count; i++)
            {
                if (!all[i].Destorying)
                {
                    all[i].UpdateVisual();
                }
            }
        }

        public void LateUpdateVisual()
        {
            List<LSEntity> all = EntityCollection.All;
            for (int i = 0; i < all.Count; i++)
            {
                if (!all[i].Destorying)
                {
                    all[i].LateUpdateVisual();
                }
            }
        }

        /// <summary>
        /// Records a death, tells the local listeners (LS_Msg_EntityDead) and ends the game when
        /// the local team or the other player's team is wiped out or the boss falls (the scene
        /// ends it when its batches are cleared).
        /// </summary>
        public void OnEntityDead(LSEntity dead, LSEntity attacker)
        {
            MatchFightRecord.OnEntityDead(dead, attacker);
            if (game == null)
            {
                return;
            }
            if (game.delegateContainer != null)
            {
                game.delegateContainer.OnEntityDead(dead, attacker);
            }
            if (dead.IsCharacter && PlayerTeamManager.IsAllMyTeamMemberDead())
            {
                game.GameOver(LSGame.GameOverResult.Lose);
            }
            else if (dead.IsCharacter && !PlayerTeamManager.IsInMyTeam(dead) && PlayerTeamManager.IsAllTeamMemberDead(dead))
            {
                // Player against player: the other team is wiped out.
                game.GameOver(LSGame.GameOverResult.Win);
            }
            else if (dead.IsMonster && dead.Attribute.IsBoss)
            {
                game.GameOver(LSGame.GameOverResult.Win);
            }
        }

        public void Destroy()
        {
            List<LSEntity> all = new List<LSEntity>(EntityCollection.All);
            for (int i = 0; i < all.Count; i++)
            {
                all[i].Destroy();
            }
            EntityCollection.Clear();
            CommandManager.Clear();
        }
    }

    /// <summary>Entities of a world, all together and by kind.</summary>
    public class LSEntityCollection
    {
        public List<LSEntity> All = new List<LSEntity>();
        public List<LSEntity> Player = new List<LSEntity>();
        public List<LSEntity> Monsters = new List<LSEntity>();
        public List<LSEntity> Brokens = new List<LSEntity>();

        public void Add(LSEntity entity)
        {
            All.Add(entity);
            if (entity.IsCharacter) Player.Add(entity);
            else if (entity.IsMonster) Monsters.Add(entity);
            else if (entity.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Broken || entity.Kind == (int)EntiBundleTypeTable.EntityType.EntityType_Doodad) Brokens.Add(entity);
        }

        public void Remove(LSEntity entity)
        {
            All.Remove(entity);
            Player.Remove(entity);
            Monsters.Remove(entity);
            Brokens.Remove(entity);
        }

        public void Clear()
        {
            All.Clear();
            Player.Clear();
            Monsters.Clear();
            Brokens.Clear();
        }

        /// <summary>Switches the AI of every entity on or off.</summary>
        public void SetAllEntityAIEnbale(bool enable)
        {
            for (int i = 0; i < All.Count; i++)
            {
                All[i].AISystem.SetEnableAI(enable);
            }
        }

        /// <summary>Pauses or resumes the AI of every entity (the enable switch is kept).</summary>
        public void SetAllEntityAIPause(bool pause)
        {
            for (int i = 0; i < All.Count; i++)
            {
                All[i].AISystem.Pause = pause;
            }
        }

        /// <summary>Makes every entity invulnerable (or mortal again).</summary>
        public void SetAllEntityMakeGod(bool god)
        {
            for (int i = 0; i < All.Count; i++)
            {
                All[i].Attribute.IsGod = god;
            }
        }

        public bool IsAllMonsterDead()
        {
            for (int i = 0; i < Monsters.Count; i++)
            {
                if (Monsters[i].Attribute.IsAlive)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>False for a hero of a team that is not the one its team has on the field.</summary>
        public static bool IsOnField(LSEntity entity)
        {
            if (!entity.IsCharacter || entity.EntityWorld == null || entity.EntityWorld.PlayerTeamManager == null)
            {
                return true;
            }
            LSPlayerTeam team = entity.EntityWorld.PlayerTeamManager.GetPlayerTeam(entity);
            return team == null || team.CurEntity == entity;
        }

        /// <summary>Nearest living entity of another camp on the field, by ground distance.</summary>
        public LSEntity FindNearestEnemy(LSEntity self)
        {
            LSEntity best = null;
            long bestDist = long.MaxValue;
            for (int i = 0; i < All.Count; i++)
            {
                LSEntity other = All[i];
                if (other == self || other.Camp == self.Camp || !other.Attribute.IsAlive || other.Destorying)
                {
                    continue;
                }
                if (!other.IsCharacter && !other.IsMonster || !IsOnField(other))
                {
                    continue;
                }
                long dist = LSVector.DistanceXZ(self.Transform.Pos, other.Transform.Pos);
                if (dist < bestDist)
                {
                    bestDist = dist;
                    best = other;
                }
            }
            return best;
        }
    }

    /// <summary>Creates and removes entities of a world.</summary>
    public class LSEntityManager
    {
        private readonly LSEntityWorld m_world;

        public LSEntityManager(LSEntityWorld world)
        {
            m_world = world;
        }

        /// <summary>Kills every living monster on this client (used when the copy is won).</summary>
        public void KillAllMonster_Local()
        {
            List<LSEntity> monsters = new List<LSEntity>(m_world.EntityCollection.Monsters);
            for (int i = 0; i < monsters.Count; i++)
            {
                if (monsters[i].Attribute.IsAlive)
                {
                    monsters[i].Attribute.IsGod = false;
                    monsters[i].Behavior.DoDead(DeadType.CommonDead);
                }
            }
        }
    }

    /// <summary>
    /// Numbers the settlement reports: damage by entity, drops, deaths, kills, hero swaps, shield
    /// breaks, controlled time and the lowest life percent the local team reached.
    /// </summary>
    public class LSMatchFightRecord
    {
        public long BossTotalHp;
        public int DeadBuddyCount;
        public int KillBuddyCount;
        public int ChangeBuddyCount;
        public int _shieldBreakCounts;

        private int m_nControlledFrames;
        private int m_nMinLifePercent = 100;
        private readonly Dictionary<long, long> m_dictEntityDamage = new Dictionary<long, long>();
        private readonly Dictionary<int, long> m_dictDropItem = new Dictionary<int, long>();

        public void AddDamage(LSEntity attacker, long damage)
        {
            long key = attacker != null ? attacker.PlayerGUID : 0;
            long old;
            m_dictEntityDamage.TryGetValue(key, out old);
            m_dictEntityDamage[key] = old + damage;
        }

        public void AddDropItem(int templateID, long count)
        {
            long old;
            m_dictDropItem.TryGetValue(templateID, out old);
            m_dictDropItem[templateID] = old + count;
        }

        public void AddControlledFrame()
        {
            m_nControlledFrames++;
        }

        public void RecordLifePercent(int percent)
        {
            if (percent < m_nMinLifePercent)
            {
                m_nMinLifePercent = percent;
            }
        }

        public void OnEntityDead(LSEntity dead, LSEntity attacker)
        {
            if (dead.IsCharacter)
            {
                DeadBuddyCount++;
            }
            else if (dead.IsMonster)
            {
                KillBuddyCount++;
            }
        }

        /// <summary>Seconds the local team spent under control effects.</summary>
        public int GetControlledTime()
        {
            return m_nControlledFrames / Math.Max(1, (int)libLockstep.Config.FRAME_RATE);
        }

        /// <summary>Damage dealt by each player, by player guid.</summary>
        public List<long> GetAllEntityDamge()
        {
            return new List<long>(m_dictEntityDamage.Values);
        }

        public long GetTotalDamageNum()
        {
            long total = 0;
            foreach (long d in m_dictEntityDamage.Values)
            {
                total += d;
            }
            return total;
        }

        public long GetPlayerDamage(long playerGUID)
        {
            long d;
            return m_dictEntityDamage.TryGetValue(playerGUID, out d) ? d : 0;
        }

        public Dictionary<int, long> GetCopyDropItem()
        {
            return m_dictDropItem;
        }

        public int GetMinLifePercent()
        {
            return m_nMinLifePercent;
        }
    }
}
