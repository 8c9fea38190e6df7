using System.Collections.Generic;
using AbstractVisual;
using GameData;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Entities of a town map (CityNormal): the player's own hero (the controlled entity), other
    /// players, NPCs and jump points; entities of the map's start are waited for before the map
    /// opens.
    /// </summary>
    public class CityNormalEntityManager : CityEntityManager
    {
        private readonly List<CityEntity> m_listNpc = new List<CityEntity>();

        public CityNormalEntityManager(City city) : base(city)
        {
        }

        public override void SetCurEntity(CityEntity entity, bool startScene = false)
        {
            if (entity == null)
                return;
            if (curEntity != null && curEntity != entity)
                RemoveEntity(curEntity);
            curEntity = entity;
            AddToEntityList(entity);
            AddToPreloadList(entity, startScene);
        }

        public override void AddPlayerEntity(CityEntity entity, bool startScene = false)
        {
            if (entity == null)
                return;
            AddToEntityList(entity);
            AddToPreloadList(entity, startScene);
        }

        public override void AddNPCEntity(CityEntity entity, bool startScene = false)
        {
            if (entity == null)
                return;
            m_listNpc.Add(entity);
            AddToEntityList(entity);
            AddToPreloadList(entity, startScene);
        }

        public override void AddJumpEntity(CityEntity entity, bool startScene = false)
        {
            if (entity == null)
                return;
            AddToEntityList(entity);
            AddToPreloadList(entity, startScene);
        }

        /// <summary>Removes another player's entity by player id (not the own hero).</summary>
        public override void RemoveCityEntity(long userId)
        {
            CityEntity entity = GetEntityByUserId(userId);
            if (entity != null && entity != curEntity)
                RemoveEntity(entity);
        }

        public override void ShowNpc()
        {
            for (int i = 0; i < m_listNpc.Count; ++i)
            {
                if (m_listNpc[i] != null)
                    m_listNpc[i].SetEnable(true);
            }
        }

        public override void HideNpc()
        {
            for (int i = 0; i < m_listNpc.Count; ++i)
            {
                if (m_listNpc[i] != null)
                    m_listNpc[i].SetEnable(false);
            }
        }

        public override void OnRemoveEntity(CityEntity entity)
        {
            m_listNpc.Remove(entity);
            base.OnRemoveEntity(entity);
        }
    }

    /// <summary>
    /// The map of a room server's match (free fight room, lobby room): the same entities as a
    /// town map, but the position is not reported to the town server.
    /// </summary>
    public class CityRoom : City
    {
        public MatchType RoomType { get; private set; }

        public CityRoom(MatchType type, CityGame game) : base(game)
        {
            RoomType = type;
            canReportPos = false;
            entityManager = new CityNormalEntityManager(this);
        }

        public override void OnSceneLoadFinish()
        {
            CurScene.Active();
            CurScene.LoadRoomCityPlayerHero(RoomType);
            CurScene.LoadJumpPointEntity();
            CurScene.LoadNpcEntity();
            CurScene.LoadSceneFinished();
            bSceneEntityOK = false;
            entityManager.CheckEntityLoadFinish = true;
        }

        /// <summary>
        /// Once the room's entities are in, the room loading state learns it by its message 0x83.
        /// </summary>
        public override void Update()
        {
            base.Update();
            if (bSceneEntityOK)
            {
                bSceneEntityOK = false;
                WorldManager.Instance().ProMsgToState(0x83);
            }
        }
    }

    /// <summary>
    /// Paths of town entities by buddy id: a path is set from a start to a goal and is handed to
    /// the entity's path state as steps of at most one frame's move each.
    /// </summary>
    public class CityEntityPathManager
    {
        private class PathInfo
        {
            public LSVector start;
            public LSVector goal;
        }

        private readonly CityGame m_game;
        private readonly Dictionary<int, PathInfo> m_dictPath = new Dictionary<int, PathInfo>();

        public CityEntityPathManager(CityGame game)
        {
            m_game = game;
        }

        public void SetEntityPath(int nBuddyID, LSVector start, LSVector goal)
        {
            PathInfo info = new PathInfo();
            info.start = start;
            info.goal = goal;
            m_dictPath[nBuddyID] = info;
        }

        public void ClearEntityPath(int nBuddyID)
        {
            m_dictPath.Remove(nBuddyID);
        }

        /// <summary>
        /// The steps from the entity's path start to its goal, each at most (nStepX, nStepZ) apart;
        /// a single step when it is already there, null without a path. Blocked cells of the
        /// town ground stop the path before them.
        /// </summary>
        public List<DirMove> GetEntityMoveList(int nBuddyID, int nStepX, int nStepZ)
        {
            PathInfo info;
            if (!m_dictPath.TryGetValue(nBuddyID, out info))
                return null;
            m_dictPath.Remove(nBuddyID);

            List<DirMove> list = new List<DirMove>();
            LSVector delta = info.goal - info.start;
            delta.y = 0;
            LSVector dir = delta.normalized;
            long nStep = System.Math.Max(1L, System.Math.Max(System.Math.Abs((long)nStepX), System.Math.Abs((long)nStepZ)));
            long nLen = delta.magnitude;
            int nCount = (int)System.Math.Min(10000L, nLen / nStep);

            AddStep(list, info.start, dir);
            CityGroundPickManager ground = m_game != null ? m_game.GroundPickManager : null;
            for (int i = 1; i <= nCount; ++i)
            {
                LSVector pos = info.start + delta * ((float)i / (nCount + 1));
                if (ground != null && ground.PointBeBlocked(pos))
                    return list;
                AddStep(list, pos, dir);
            }
            if (nLen > 0 && (ground == null || !ground.PointBeBlocked(info.goal)))
                AddStep(list, info.goal, dir);
            return list;
        }

        private static void AddStep(List<DirMove> list, LSVector pos, LSVector dir)
        {
            DirMove step = new DirMove();
            step.vecPos = pos;
            step.vecDir = dir;
            list.Add(step);
        }
    }

    /// <summary>
    /// Blob shadow of a town entity (the template's shadow asset at its shadow offset and
    /// scale), kept under the entity's feet.
    /// </summary>
    public class CityShadowComp : CityEntityComponent
    {
        private GameObject m_objShadow;
        private EntityTplData m_tplData;

        public override void Init(object obj)
        {
            if (obj is int)
                m_tplData = DataLayer.Instance.entityTempData.GetEntityTempByID((int)obj);
            if (m_tplData == null || string.IsNullOrEmpty(m_tplData.strShadow))
                return;
            AssetManager manager = AssetManager.globalAssetManager;
            if (manager != null)
                manager.LoadAssetObject(m_tplData.strShadow, OnShadowLoaded);
        }

        private void OnShadowLoaded(string strAssetID, Object asset)
        {
            if (asset == null || Parent == null)
                return;
            m_objShadow = Object.Instantiate(asset) as GameObject;
            if (m_objShadow == null)
                return;
            m_objShadow.transform.localScale = m_tplData.vecShadowScale.ToVector3();
            ChangeParent(WorldManager.WorldFoot, true);
        }

        /// <summary>Moves the shadow under another root (the UI model root, the world feet).</summary>
        public void ChangeParent(Transform parent, bool bKeepLocal)
        {
            if (m_objShadow != null)
                m_objShadow.transform.SetParent(parent, !bKeepLocal);
        }

        public override void Update()
        {
            if (m_objShadow == null || Parent == null || Parent.Transform == null || Parent.Transform.MainTrans == null)
                return;
            Vector3 pos = Parent.Transform.MainTrans.position + m_tplData.vecShadowPosition.ToVector3();
            pos.y = 0.01f;
            m_objShadow.transform.position = pos;
        }

        public override void Destroy()
        {
            if (m_objShadow != null)
                Object.Destroy(m_objShadow);
            m_objShadow = null;
            base.Destroy();
        }
    }

    /// <summary>
    /// Effects a town entity's actings play, kept so they end with their acting or animation.
    /// </summary>
    public class CityLSModel : CityEntityComponent
    {
        private readonly List<KeyValuePair<string, LSEffect>> m_listEffect = new List<KeyValuePair<string, LSEffect>>();

        public void AddActingEffect(LSEffect effect, string strAnim)
        {
            if (effect != null)
                m_listEffect.Add(new KeyValuePair<string, LSEffect>(strAnim ?? string.Empty, effect));
        }

        /// <summary>Stops the effects started by an acting that has ended.</summary>
        public void ClearWhileActingEndEffect(string strAnim)
        {
            StopAll(null);
        }

        /// <summary>Stops the effects tied to animation strAnim.</summary>
        public void ClearWhileAniEndEffect(string strAnim)
        {
            StopAll(strAnim ?? string.Empty);
        }

        private void StopAll(string strAnim)
        {
            for (int i = m_listEffect.Count - 1; i >= 0; --i)
            {
                if (strAnim != null && m_listEffect[i].Key != strAnim)
                    continue;
                m_listEffect[i].Value.Stop();
                m_listEffect.RemoveAt(i);
            }
        }

        public override void Destroy()
        {
            StopAll(null);
            base.Destroy();
        }
    }

    /// <summary>
    /// Delayed removal of a town entity (a player who left is shown a moment longer): the
    /// entity is hidden and removed when the delay has run out.
    /// </summary>
    public class CityDelayDestroyComp : CityEntityComponent
    {
        private float m_fLeft = -1f;

        public bool IsDelaying
        {
            get { return m_fLeft >= 0f; }
        }

        public void StartDelayDestroy(float fSeconds)
        {
            m_fLeft = Mathf.Max(0f, fSeconds);
        }

        public override void Update()
        {
            if (m_fLeft < 0f)
                return;
            m_fLeft -= Time.deltaTime;
            if (m_fLeft >= 0f)
                return;
            CityGame game = WorldManager.Instance().m_CityGame;
            if (game != null && game.city != null && game.city.entityManager != null && Parent != null)
                game.city.entityManager.RemoveEntity(Parent);
        }
    }

    #region 传送点与NPC
    /// <summary>
    /// Trigger area of a jump point: the own hero walking into it goes through the door.
    /// </summary>
    public class CityJumpPointEntityPickCheck : CityEntityPickCheck
    {
        public override void OnSomeoneInMe(CityEntity e)
        {
            base.OnSomeoneInMe(e);
            CityGame game = WorldManager.Instance().m_CityGame;
            if (game == null || game.city == null || game.city.entityManager.curEntity != e)
                return;
            CityJumpFunctionComp func = Parent.GetComponent<CityJumpFunctionComp>();
            if (func != null)
                func.EnterDoor();
        }
    }

    /// <summary>
    /// Trigger area of an NPC: the own hero walking into it opens the NPC's function.
    /// </summary>
    public class CityNpcEntityPickCheck : CityEntityPickCheck
    {
        public override void OnSomeoneInMe(CityEntity e)
        {
            base.OnSomeoneInMe(e);
            CityGame game = WorldManager.Instance().m_CityGame;
            if (game == null || game.city == null || game.city.entityManager.curEntity != e)
                return;
            CityNpcFunctionComp func = Parent.GetComponent<CityNpcFunctionComp>();
            if (func != null)
                func.OnHeroArrive();
        }
    }

    /// <summary>Effects of a jump point (the portal's effect on its hud).</summary>
    public class CityJumpPointEffectVisual : CityEffectVisual
    {
    }

    /// <summary>
    /// Function of a jump point: a tap sends the own hero to it; reaching it (or a tap while
    /// standing in it) switches to the door's destination map.
    /// </summary>
    public class CityJumpFunctionComp : CityEntityComponent
    {
        private CitySceneDoorInfo m_doorInfo;

        public override void Init(object obj)
        {
            m_doorInfo = obj as CitySceneDoorInfo;
            RegisterMsg((int)EntityMsgId.OnClick, OnClick);
        }

        private void OnClick()
        {
            CityGame game = WorldManager.Instance().m_CityGame;
            if (m_doorInfo == null || game == null || game.city == null || game.city.entityManager.curEntity == null)
                return;
            game.city.entityManager.curEntity.Behavior.TryFindPath(m_doorInfo.jumpPointPosition);
        }

        public void EnterDoor()
        {
            CityGame game = WorldManager.Instance().m_CityGame;
            if (m_doorInfo == null || game == null)
                return;
            game.SwitchScene(m_doorInfo.nId);
        }
    }

    /// <summary>
    /// Function of a town NPC: a tap sends the own hero to it and makes it talk; when the hero
    /// arrives the NPC talks to it.
    /// </summary>
    public class CityNpcFunctionComp : CityEntityComponent
    {
        private CitySceneNpcInfo m_npcInfo;

        public CitySceneNpcInfo NpcInfo
        {
            get { return m_npcInfo; }
        }

        public override void Init(object obj)
        {
            m_npcInfo = obj as CitySceneNpcInfo;
            RegisterMsg((int)EntityMsgId.OnClick, OnClick);
        }

        private void OnClick()
        {
            CityGame game = WorldManager.Instance().m_CityGame;
            if (m_npcInfo == null || game == null || game.city == null || game.city.entityManager.curEntity == null)
                return;
            Global.Messenger.Broadcast(DgMsgID.NPCCLICK_EFF);
            game.city.entityManager.curEntity.Behavior.TryFindPath(m_npcInfo.vecPos);
        }

        /// <summary>
        /// The hero is in the NPC's area: the NPC talks to it. (DM_UI_TASK_NPC_TALK_SHOW is the
        /// talk panel's own notice that it shows or hides, a bool, not this NPC.)
        /// </summary>
        public void OnHeroArrive()
        {
            if (m_npcInfo == null)
                return;
            Debug.Log("CityNpc " + m_npcInfo.nId + ": the hero has arrived");
            Parent.Behavior.StateMain.GotoSubState((int)EntityStateType.EST_NPCTalk);
        }
    }
    #endregion
}
