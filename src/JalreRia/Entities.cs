using System.Collections.Generic;
using GameData;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// An entity waiting for its assets: the entity object, its construction parameters and the
    /// assets to load (its main asset and whatever its parts add through IPreLoad). The copy
    /// starts the load and, once everything is in, builds the entity (Build).
    /// </summary>
    public class PreLoadRes : IPreLoad
    {
        public EntityBase mEntity;
        public sEntityConstructionParam param;

        private readonly List<string> m_listAsset = new List<string>();
        private readonly HashSet<string> m_setLoading = new HashSet<string>();
        private bool m_bStarted = false;
        private bool m_bBuilt = false;

        public PreLoadRes(EntityBase entity, sEntityConstructionParam constructParam)
        {
            mEntity = entity;
            param = constructParam;
            if (param.tpltData != null)
                AddPreLoadAsset(param.tpltData.strMainAssetID);
        }

        public bool IsBuilt
        {
            get { return m_bBuilt; }
        }

        /// <summary>Starts loading every queued asset not loaded yet.</summary>
        public void StartLoad()
        {
            m_bStarted = true;
            AssetManager manager = AssetManager.globalAssetManager;
            for (int i = 0; i < m_listAsset.Count; ++i)
            {
                string id = m_listAsset[i];
                if (manager == null || manager.IsAssetLoaded(id) || !m_setLoading.Add(id))
                    continue;
                if (!manager.LoadAssetObject(id, OnAssetLoaded))
                {
                    m_setLoading.Remove(id);
                    LSLog.LogError("PreLoadRes: cannot load " + id + " of template " + param.nTempID);
                }
            }
        }

        private void OnAssetLoaded(string strAssetID, Object obj)
        {
            m_setLoading.Remove(strAssetID);
            if (obj == null)
                LSLog.LogError("PreLoadRes: asset missing " + strAssetID);
        }

        public bool IsLoaded()
        {
            return m_bStarted && m_setLoading.Count == 0;
        }

        /// <summary>Builds the entity from its loaded assets (once).</summary>
        public void Build()
        {
            if (m_bBuilt || mEntity == null)
                return;
            m_bBuilt = true;
            EntityFactory.BuildEntity(mEntity, param);
        }

        #region IPreLoad
        public void AddPreLoadAsset(string strAssetID)
        {
            if (!string.IsNullOrEmpty(strAssetID) && !m_listAsset.Contains(strAssetID))
            {
                m_listAsset.Add(strAssetID);
                if (m_bStarted)
                    StartLoad();
            }
        }

        public void AddPreLoadAsset(string strAssetID, string preLoad_poolName)
        {
            AddPreLoadAsset(strAssetID);
        }

        public void AddToGlobalTplAssetId(int templateID, int useEnvir, int matchType, bool isWatchEntity)
        {
            EntityTplData data = DataLayer.Instance.entityTempData.GetEntityTempByID(templateID);
            if (data != null)
                AddPreLoadAsset(data.strMainAssetID);
        }

        public void AddPreLoadAssets(List<string> strAssetIDs)
        {
            if (strAssetIDs == null)
                return;
            for (int i = 0; i < strAssetIDs.Count; ++i)
                AddPreLoadAsset(strAssetIDs[i]);
        }

        public void AddPreLoadEffect(string strEffectID)
        {
            AddPreLoadAsset(strEffectID);
        }

        public void AddEffectImage(string strAssetID)
        {
            AddPreLoadAsset(strAssetID);
        }

        public void AddPreLoadCommander(int nCommanderID)
        {
        }

        public void AddProLoadLSModel(string strModelName)
        {
        }

        public void AddPreLoadBehaviorTree(string treeName)
        {
        }

        public void AddPreLoadAudio(string strAudioID)
        {
        }
        #endregion
    }

    /// <summary>
    /// Makes the battle entities. ConstructEntity picks the entity class from what the object is
    /// in the scene (jump point, pit, breakable, NPC, hero, monster, aura by its template) and returns it with the
    /// assets it needs; BuildEntity builds it once they are loaded and adds its components
    /// (attributes, action, AI or talk).
    /// </summary>
    public class EntityFactory
    {
        private enum eKind
        {
            Monster,
            Hero,
            Npc,
            Pit,
            Broken,
            JumpPoint,
            Aura,
        }

        public bool Initialize()
        {
            return true;
        }

        public PreLoadRes ConstructEntity(ref sEntityConstructionParam param)
        {
            if (param == null)
                return null;
            if (param.tpltData == null)
                param.tpltData = DataLayer.Instance.entityTempData.GetEntityTempByID(param.nTempID);
            if (param.tpltData == null)
            {
                LSLog.LogError("EntityFactory: no entity template " + param.nTempID);
                return null;
            }

            EntityBase entity;
            switch (GetKind(param))
            {
                case eKind.Hero:
                case eKind.Monster:
                case eKind.Pit:
                    entity = new CharacterEntity();
                    break;
                case eKind.Npc:
                    entity = new NpcEntity();
                    break;
                case eKind.Aura:
                    entity = new Aura();
                    break;
                default:
                    entity = new StaticEntity();
                    break;
            }
            entity.TemplateID = param.nTempID;
            entity.NetID = param.nNetID;
            entity.ObjectID = param.nObjID;
            return new PreLoadRes(entity, param);
        }

        /// <summary>
        /// Builds an entity whose assets are loaded: attributes first (the entity reads them
        /// while it is built), then its objects with their action and AI (a pit's own AI, talk
        /// for NPCs).
        /// </summary>
        public static void BuildEntity(EntityBase entity, sEntityConstructionParam param)
        {
            eKind kind = GetKind(param);
            entity.AddComponent<AttributeComp>(param);
            if (!entity.CreateEntity(ref param))
            {
                LSLog.LogError("EntityFactory: entity " + param.nTempID + " not built");
                return;
            }
            // The built entity stands in its construction camp (a character is built neutral).
            entity.SetKindOfCamp(param.eCamp);
            // A character's action and AI come with CharacterEntity.CreateEntity: heroes and
            // monsters run the table-driven AIPlayer (by their AI kind); a pit runs its own AI,
            // which takes the AI key's place.
            // A stage's monster (on a hero template too, in the stage's camp) wakes its AI by its
            // stage trigger once it is built.
            bool bStageMonster = kind == eKind.Monster || (kind == eKind.Hero && param.eCamp != eCampKind.CampSof);
            if (bStageMonster)
                entity.AddComponent<AwakeTri>(param);
            switch (kind)
            {
                case eKind.Pit:
                    entity.RemoveComponent<AI_System>();
                    entity.AddComponent<AIPit, AI_System>(param);
                    break;
                case eKind.Npc:
                    entity.AddComponent<TalkComp>(param);
                    break;
            }
            entity.CreateLater(param);
            // A stage's monster stands in the scene once built (the team shows its heroes).
            if (bStageMonster)
            {
                entity.SetEnable(true);
                entity.SetRender(true);
            }
        }

        private static eKind GetKind(sEntityConstructionParam param)
        {
            if (param.tpltData is AuraTplData)
                return eKind.Aura;
            if (param.jumpPointParam != null)
                return eKind.JumpPoint;
            if (param.tpltData is HeroTplData)
                return eKind.Hero;
            if (param.tpltData is BrokenTplData)
                return eKind.Broken;

            Scene scene = WorldManager.Instance().GetCurScene();
            PartInfo part = scene != null ? scene.GetCurPartInfo() : null;
            if (part != null)
            {
                if (part.DictPit != null && part.DictPit.ContainsKey(param.nObjID))
                    return eKind.Pit;
                if (part.DictBroken != null && part.DictBroken.ContainsKey(param.nObjID))
                    return eKind.Broken;
            }
            if (scene != null)
            {
                List<ObjInfo> npcs = DataLayer.Instance.sceneConfigData.GetStageNpcInfo(scene.GetStageID());
                for (int i = 0; npcs != null && i < npcs.Count; ++i)
                {
                    if (npcs[i].nObjID == param.nObjID && npcs[i].nTemplateID == param.nTempID)
                        return eKind.Npc;
                }
            }
            return eKind.Monster;
        }
    }

    /// <summary>
    /// A battle entity that can be tapped: the touch picker calls it when a tap lands on it.
    /// </summary>
    public class EntityTouchPickHandler : EntityBase
    {
        /// <summary>A click on the entity; true when it was handled.</summary>
        public virtual bool OnMouseLButtonDown()
        {
            return false;
        }

        public virtual bool OnTouchIn()
        {
            return false;
        }

        public virtual bool OnTouchEnd()
        {
            return false;
        }
    }

    /// <summary>
    /// An NPC of a battle or newbie scene: tapping it makes it talk (its talk component says its
    /// click line and plays its action).
    /// </summary>
    public class NpcEntity : CharacterEntity
    {
        public override bool OnMouseLButtonDown()
        {
            TalkComp talk = GetComponent<TalkComp>();
            if (talk == null)
                return false;
            talk.OnMouseLButtonDown();
            talk.DoSomeCommonAction();
            return true;
        }

        public override bool OnTouchIn()
        {
            TalkComp talk = GetComponent<TalkComp>();
            if (talk == null)
                return false;
            talk.OnTouchIn();
            return true;
        }

        public override bool OnTouchEnd()
        {
            return GetComponent<TalkComp>() != null;
        }
    }

    /// <summary>
    /// Super armour (steady) of an entity: while a steady buff or a steady animation is on,
    /// the entity is not knocked away. GetSteady is how many are on.
    /// </summary>
    public class SteadyManager : GameComponent
    {
        private int m_nBuffSteady = 0;
        private string m_strSteadyAni = null;
        private float m_fOutline = 0f;

        public override void Init(object obj)
        {
            RegisterMsg<bool, Color>(0x902, OnSteady);
        }

        private void OnSteady(bool bOn, Color color)
        {
            if (bOn)
                m_nBuffSteady++;
            else if (m_nBuffSteady > 0)
                m_nBuffSteady--;
        }

        /// <summary>Outline width shown while steady.</summary>
        public void SetOutline(float fOutline)
        {
            m_fOutline = fOutline;
        }

        public float GetOutline()
        {
            return m_nBuffSteady > 0 ? m_fOutline : 0f;
        }

        /// <summary>The entity is steady until animation strAniName ends.</summary>
        public void SetAnimationSteady(string strAniName)
        {
            m_strSteadyAni = strAniName;
        }

        public void OnAnimationEnd(string strAniName)
        {
            if (m_strSteadyAni != null && m_strSteadyAni == strAniName)
                m_strSteadyAni = null;
        }

        public int GetSteady()
        {
            return m_nBuffSteady + (m_strSteadyAni != null ? 1 : 0);
        }
    }

    /// <summary>
    /// Pool of wing models and wing effect objects by asset id: an avatar that takes its wing off
    /// hands the objects back here, and the next avatar with the same wing takes them again
    /// instead of loading new ones.
    /// </summary>
    public class WingModelManager
    {
        private static WingModelManager s_Instance;

        public static WingModelManager Instance()
        {
            if (s_Instance == null)
                s_Instance = new WingModelManager();
            return s_Instance;
        }

        private readonly Dictionary<string, Stack<GameObject>> m_dictWing = new Dictionary<string, Stack<GameObject>>();
        private readonly Dictionary<string, Stack<List<GameObject>>> m_dictEffect = new Dictionary<string, Stack<List<GameObject>>>();
        private GameObject m_root;

        private Transform Root
        {
            get
            {
                if (m_root == null)
                {
                    m_root = new GameObject("WingModelPool");
                    Object.DontDestroyOnLoad(m_root);
                    m_root.SetActive(false);
                }
                return m_root.transform;
            }
        }

        public void AddWingAsset(string strAssetID, GameObject obj)
        {
            if (string.IsNullOrEmpty(strAssetID) || obj == null)
                return;
            Stack<GameObject> stack;
            if (!m_dictWing.TryGetValue(strAssetID, out stack))
            {
                stack = new Stack<GameObject>();
                m_dictWing[strAssetID] = stack;
            }
            obj.transform.SetParent(Root, false);
            stack.Push(obj);
        }

        /// <summary>A pooled wing of the asset, or null when none is pooled.</summary>
        public GameObject GetWingGameObj(string strAssetID)
        {
            Stack<GameObject> stack;
            if (string.IsNullOrEmpty(strAssetID) || !m_dictWing.TryGetValue(strAssetID, out stack))
                return null;
            while (stack.Count > 0)
            {
                GameObject obj = stack.Pop();
                if (obj != null)
                {
                    obj.transform.SetParent(null, false);
                    return obj;
                }
            }
            return null;
        }

        public void AddEffectAsset(string strAssetID, List<GameObject> objs)
        {
            if (string.IsNullOrEmpty(strAssetID) || objs == null || objs.Count == 0)
                return;
            Stack<List<GameObject>> stack;
            if (!m_dictEffect.TryGetValue(strAssetID, out stack))
            {
                stack = new Stack<List<GameObject>>();
                m_dictEffect[strAssetID] = stack;
            }
            List<GameObject> copy = new List<GameObject>(objs);
            for (int i = 0; i < copy.Count; ++i)
            {
                if (copy[i] != null)
                    copy[i].transform.SetParent(Root, false);
            }
            stack.Push(copy);
        }

        /// <summary>Pooled effect objects of the asset, or null when none are pooled.</summary>
        public List<GameObject> GetEffectGameObj(string strAssetID)
        {
            Stack<List<GameObject>> stack;
            if (string.IsNullOrEmpty(strAssetID) || !m_dictEffect.TryGetValue(strAssetID, out stack) || stack.Count == 0)
                return null;
            List<GameObject> objs = stack.Pop();
            for (int i = 0; i < objs.Count; ++i)
            {
                if (objs[i] != null)
                    objs[i].transform.SetParent(null, false);
            }
            return objs;
        }
    }
}
