/*
 * Adds template id fields to the partial missile, buddy act and breakthrough row classes, and
 * keeps the entity and avatar templates in maps keyed by id. EntityTempData.LoadGameData reads the
 * hero, entity, broken, entity skill, commander, missile, buddy act, buddy recruit and
 * breakthrough rows through CitySceneData.Rows, in an order where heroes come first, later tables
 * override id collisions, and skill groups attach to templates that are already loaded. A separate
 * monster map caches the templates that ParseMonsterData hands out for a battle until
 * ClearMonsterData runs, and GetEntityTempByID falls back to it. Buddy acts can be dropped between
 * battles and are reread the next time GetBuddyAct finds the map empty.
 */
using System.Collections.Generic;
using Tableload;

namespace GameData
{
    public partial class MissileTplData
    {
        /// <summary>
        /// Key that OnReloadMissile stores each MissileTpl row under.
        /// </summary>
        public int nTemplateID;
    }

    public partial class BuddyAct
    {
        /// <summary>
        /// Key that OnReloadAct stores each BuddyAct row under.
        /// </summary>
        public int nTemplateID;
    }

    public partial class HeroBreakthrough
    {
        /// <summary>
        /// Key of the breakthrough map; a repeated id keeps the last row.
        /// </summary>
        public int nID;
    }

    /// <summary>
    /// Entity templates: heroes (HeroTpl), other entities (EntityTpl), summoned commanders
    /// (CommanderTpl), missiles (MissileTpl), buddy recruit data (BuddyJH), buddy acts (BuddyAct)
    /// and hero breakthroughs (HeroBreakthrough).
    /// </summary>
    public class EntityTempData : DataBase
    {
        /// <summary>
        /// Hero rows only; the same objects are also entered in m_dictEntity.
        /// </summary>
        private Dictionary<int, HeroTplData> m_dictHero = new Dictionary<int, HeroTplData>();
        /// <summary>
        /// Every entity template by id: the hero rows, then EntityTpl rows, then BrokenTpl rows,
        /// with a later row replacing an earlier one that has the same id.
        /// </summary>
        private Dictionary<int, EntityTplData> m_dictEntity = new Dictionary<int, EntityTplData>();
        /// <summary>
        /// Templates handed out by ParseMonsterData; it is emptied by ClearMonsterData and at the
        /// start of LoadGameData.
        /// </summary>
        private Dictionary<int, EntityTplData> m_dictMonster = new Dictionary<int, EntityTplData>();
        private Dictionary<int, CommanderTplData> m_dictCommander = new Dictionary<int, CommanderTplData>();
        private Dictionary<int, MissileTplData> m_dictMissile = new Dictionary<int, MissileTplData>();
        private Dictionary<int, BuddyJH> m_dictBuddyJH = new Dictionary<int, BuddyJH>();
        /// <summary>
        /// The same BuddyJH rows keyed by displayid; rows that share a display id leave only the
        /// later one.
        /// </summary>
        private Dictionary<int, BuddyJH> m_dictBuddyDisplay = new Dictionary<int, BuddyJH>();
        private Dictionary<int, BuddyAct> m_dictBuddyAct = new Dictionary<int, BuddyAct>();
        private Dictionary<int, HeroBreakthrough> m_dictBreakthrough = new Dictionary<int, HeroBreakthrough>();
        private Dictionary<int, int> m_dictElementAttr = new Dictionary<int, int>();
        private HashSet<int> m_setHetiSkill = new HashSet<int>();

        /// <summary>
        /// The order matters: m_dictEntity must hold every template before the EntitySkill rows are
        /// attached, and the hero, entity and broken tables are read in that order so that later
        /// ones win id clashes.
        /// </summary>
        public override void LoadGameData()
        {
            m_dictHero.Clear();
            m_dictEntity.Clear();
            m_dictMonster.Clear();
            foreach (HeroTplData hero in CitySceneData.Rows<HeroTplData>("HeroTpl"))
            {
                m_dictHero[hero.nTemplateID] = hero;
                m_dictEntity[hero.nTemplateID] = hero;
            }
            // An EntityTpl row that carries a hero's id replaces that hero in m_dictEntity only;
            // m_dictHero still returns the hero row.
            foreach (EntityTplData entity in CitySceneData.Rows<EntityTplData>("EntityTpl"))
            {
                m_dictEntity[entity.nTemplateID] = entity;
            }
            // BrokenTpl rows go into the same map, so their type must be assignable to
            // EntityTplData.
            foreach (BrokenTplData broken in CitySceneData.Rows<BrokenTplData>("BrokenTpl"))
            {
                m_dictEntity[broken.nTemplateID] = broken;
            }
            // The skill groups of the templates (group 0 is the one the seeds and AttrComp read).
            foreach (EntitySkillRow skill in CitySceneData.Rows<EntitySkillRow>("EntitySkill"))
            {
                EntityTplData tpl;
                // Skill rows whose template was not loaded above are dropped, and a repeated
                // template and group pair keeps the last row's list.
                if (m_dictEntity.TryGetValue(skill.nTemplateID, out tpl))
                    tpl.dicListSkill[skill.nGroup] = skill.listSkill;
            }
            m_dictCommander.Clear();
            foreach (CommanderTplData commander in CitySceneData.Rows<CommanderTplData>("CommanderTpl"))
            {
                m_dictCommander[commander.nTemplateID] = commander;
            }
            // Missiles and acts reload through the same public methods that callers can run on
            // their own to reread just those tables.
            OnReloadMissile();
            OnReloadAct();
            m_dictBuddyJH.Clear();
            m_dictBuddyDisplay.Clear();
            foreach (BuddyJH jh in CitySceneData.Rows<BuddyJH>("BuddyJH"))
            {
                // Each recruit row is indexed twice, by templateid and by displayid.
                m_dictBuddyJH[jh.templateid] = jh;
                m_dictBuddyDisplay[jh.displayid] = jh;
            }
            m_dictBreakthrough.Clear();
            foreach (HeroBreakthrough breakthrough in CitySceneData.Rows<HeroBreakthrough>("HeroBreakthrough"))
            {
                m_dictBreakthrough[breakthrough.nID] = breakthrough;
            }
        }

        /// <summary>
        /// Rebuilds only the missile map, so it can pick up MissileTpl again without touching the
        /// other templates.
        /// </summary>
        public void OnReloadMissile()
        {
            m_dictMissile.Clear();
            foreach (MissileTplData missile in CitySceneData.Rows<MissileTplData>("MissileTpl"))
            {
                m_dictMissile[missile.nTemplateID] = missile;
            }
        }

        /// <summary>
        /// Also run lazily by GetBuddyAct when it finds the map empty, for example after
        /// ClearSkillActingData.
        /// </summary>
        public void OnReloadAct()
        {
            m_dictBuddyAct.Clear();
            foreach (BuddyAct act in CitySceneData.Rows<BuddyAct>("BuddyAct"))
            {
                m_dictBuddyAct[act.nTemplateID] = act;
            }
        }

        /// <summary>
        /// Tries the main map first and then the monster cache; null when neither holds the id.
        /// </summary>
        public EntityTplData GetEntityTempByID(int nTemplateID)
        {
            EntityTplData data;
            if (m_dictEntity.TryGetValue(nTemplateID, out data))
            {
                return data;
            }
            m_dictMonster.TryGetValue(nTemplateID, out data);
            return data;
        }

        public HeroTplData GetheroTempData(int nTemplateID)
        {
            HeroTplData data;
            m_dictHero.TryGetValue(nTemplateID, out data);
            return data;
        }

        /// <summary>
        /// Returns the live map, not a copy; whatever a caller changes affects the set, and the
        /// next LoadGameData clears it.
        /// </summary>
        public Dictionary<int, HeroTplData> GetHeroList()
        {
            return m_dictHero;
        }

        /// <summary>
        /// The template of a monster placed in a battle, kept until ClearMonsterData.
        /// </summary>
        public EntityTplData ParseMonsterData(int nTemplateID)
        {
            // Only templates that are found get cached; an unknown id returns null and adds
            // nothing.
            EntityTplData data = GetEntityTempByID(nTemplateID);
            if (data != null)
            {
                m_dictMonster[nTemplateID] = data;
            }
            return data;
        }

        public void ClearMonsterData()
        {
            m_dictMonster.Clear();
        }

        /// <summary>
        /// Drops the act data read for the last battle; it is read again on demand.
        /// </summary>
        public void ClearSkillActingData()
        {
            // Cheap to call, because GetBuddyAct refills the whole map from the table the next
            // time it finds it empty.
            m_dictBuddyAct.Clear();
        }

        public CommanderTplData GetCommanderTplData(int nID)
        {
            CommanderTplData data;
            m_dictCommander.TryGetValue(nID, out data);
            return data;
        }

        public MissileTplData GetMissileTplData(int nID)
        {
            MissileTplData data;
            m_dictMissile.TryGetValue(nID, out data);
            return data;
        }

        public BuddyJH GetBuddyJhByTplID(int nTemplateID)
        {
            BuddyJH data;
            m_dictBuddyJH.TryGetValue(nTemplateID, out data);
            return data;
        }

        public Dictionary<int, BuddyJH> GetBuddyJhList()
        {
            return m_dictBuddyJH;
        }

        public Dictionary<int, BuddyJH> GetBuddyDisplayIdList()
        {
            return m_dictBuddyDisplay;
        }

        public BuddyAct GetBuddyAct(int nTemplateID)
        {
            // If the table itself has no rows, the map stays empty, so every call rereads
            // BuddyAct.
            if (m_dictBuddyAct.Count == 0)
            {
                OnReloadAct();
            }
            BuddyAct act;
            m_dictBuddyAct.TryGetValue(nTemplateID, out act);
            return act;
        }

        public Dictionary<int, HeroBreakthrough> GetBreakthroughDict()
        {
            return m_dictBreakthrough;
        }

        /// <summary>
        /// Breakthroughs reached at a level (their level at or below it).
        /// </summary>
        public List<HeroBreakthrough> GetActiveBreakthrough(int nLevel)
        {
            // A new list on each call, in map order; for example, level 30 picks rows with
            // breakthrough levels 10, 20 and 30 but not 40.
            List<HeroBreakthrough> list = new List<HeroBreakthrough>();
            foreach (HeroBreakthrough breakthrough in m_dictBreakthrough.Values)
            {
                if (breakthrough.nBreakthroughLevel <= nLevel)
                {
                    list.Add(breakthrough);
                }
            }
            return list;
        }

        /// <summary>
        /// The attribute an element's damage raises; 0 when none.
        /// </summary>
        public int GetElementAttrID(int nElement)
        {
            int nAttr;
            return m_dictElementAttr.TryGetValue(nElement, out nAttr) ? nAttr : 0;
        }

        /// <summary>
        /// True for a combined (heti) skill.
        /// </summary>
        public bool IsHetiSkill(int nSkillID)
        {
            return m_setHetiSkill.Contains(nSkillID);
        }
    }

    /// <summary>
    /// Hero fashions (Avatar table).
    /// </summary>
    public class AvatarData : DataBase
    {
        private Dictionary<int, AvatarTemplate> m_dictAvatar = new Dictionary<int, AvatarTemplate>();

        /// <summary>
        /// Keyed by nTemplateID; a repeated id keeps the last row, and GetAvatarInfoById gives null
        /// for unknown ids.
        /// </summary>
        public override void LoadGameData()
        {
            m_dictAvatar.Clear();
            foreach (AvatarTemplate avatar in CitySceneData.Rows<AvatarTemplate>("Avatar"))
            {
                m_dictAvatar[avatar.nTemplateID] = avatar;
            }
        }

        public AvatarTemplate GetAvatarInfoById(int nID)
        {
            AvatarTemplate avatar;
            m_dictAvatar.TryGetValue(nID, out avatar);
            return avatar;
        }
    }
}
