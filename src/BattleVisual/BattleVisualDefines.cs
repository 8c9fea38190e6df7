using System;
using System.Collections.Generic;

namespace BattleVisual
{
    /// <summary>Scrolling layers of a battle scene: three back layers, three middle layers.</summary>
    public enum EM_GROUNDLAYER
    {
        EGL_BACK_0 = 0,
        EGL_BACK_1 = 1,
        EGL_BACK_2 = 2,
        EGL_MID_0 = 3,
        EGL_MID_1 = 4,
        EGL_MID_2 = 5,
        EGL_MAX = 6,
    }

    /// <summary>
    /// Battle kinds as the battle seed's type numbers them (LSBattleSeedData.type); the hud
    /// picks the name colours and marks by them.
    /// </summary>
    public enum BattleType
    {
        BattleType_None = 0,
        BattleType_PVE = 1,
        BattleType_PVP = 2,
        BattleType_PVR = 3,
        BattleType_Duel = 4,
        BattleType_GuildDungeon = 5,
        BattleType_Moba3v3 = 6,
        BattleType_GVG = 7,
        BattleType_GoldRush = 8,
    }

    /// <summary>Entity kinds the hud treats apart (values of LSEntity.Kind).</summary>
    public enum EntityKind
    {
        EntityKind_None = 0,
        EntityKind_Character = (int)BattleLogic.EntiBundleTypeTable.EntityType.EntityType_Character,
        EntityKind_Monster = (int)BattleLogic.EntiBundleTypeTable.EntityType.EntityType_Monster,
        EntityKind_StaticEntity = (int)BattleLogic.EntiBundleTypeTable.EntityType.EntityType_Doodad,
    }

    /// <summary>Switches of the visual-side optimisations (renderer caching, string reuse).</summary>
    public static class OptimizationSwitch
    {
        /// <summary>Cache the renderer list of a visual instead of searching it every call.</summary>
        public static bool cpu_cach = true;
        /// <summary>Reuse cached shader property names instead of building strings.</summary>
        public static bool gc_str = true;
    }

    /// <summary>Names of the xml data files the visual side loads through FileSystem.LoadXml.</summary>
    public static class XmlFile
    {
        public const string TwinkleData = "TwinkleData";
    }

    /// <summary>Entity state ids the visual side reacts to.</summary>
    public enum StateID
    {
        Idle = 0,
        Move = 1,
        Attack = 2,
        BeHit = 3,
        Dead = 4,
    }

    /// <summary>What breaks a charging skill: the owner attacking, or losing hp when hit.</summary>
    public enum SkillChargeBreakType
    {
        ESkillChargeBreak_None = 0,
        ESkillChargeBreak_Attack = 1,
        ESkillChargeBreak_BeAttacked_Hp = 2,
    }

    /// <summary>How many instances of one asset a scene needs at most, and whether to pre-make them.</summary>
    public class ObjectCounter
    {
        public string assetID;
        public int maxNum;
        public bool canInstantiate = true;
    }

    /// <summary>
    /// Counts how many instances of each monster asset a scene spawns, so the preload can make
    /// them before the fight; Refresh starts counting for a new scene.
    /// </summary>
    public class InstanceCounters
    {
        private readonly Dictionary<string, ObjectCounter> m_dictCounter = new Dictionary<string, ObjectCounter>();
        private int m_nSceneID;

        public int SceneID
        {
            get { return m_nSceneID; }
        }

        public void Refresh(int sceneID)
        {
            if (m_nSceneID != sceneID)
            {
                m_dictCounter.Clear();
                m_nSceneID = sceneID;
            }
        }

        /// <summary>One more instance of the monster asset is needed.</summary>
        public void AddMonsterCounter(string assetID)
        {
            if (string.IsNullOrEmpty(assetID))
            {
                return;
            }
            ObjectCounter counter;
            if (!m_dictCounter.TryGetValue(assetID, out counter))
            {
                counter = new ObjectCounter();
                counter.assetID = assetID;
                m_dictCounter[assetID] = counter;
            }
            counter.maxNum++;
        }

        public List<ObjectCounter> ToCountersList()
        {
            return new List<ObjectCounter>(m_dictCounter.Values);
        }
    }
}
