using System;
using System.Collections.Generic;
using GameData;
using GameModel;
using UnityEngine;

namespace JalreRia
{
    /// <summary>Special rules of the current copy.</summary>
    public enum eCopyExtraType
    {
        None = 0,
        LimitTimeCopy,
        LimitTimeCopy_lose,
    }

    /// <summary>
    /// Makes the copy (stage) of a copy name: the copy class of that name when there is one,
    /// else by where the player is: the lobby copy in the lobby, the newbie stage in the newbie
    /// prologue, the team copy in a team battle, the normal battle copy otherwise.
    /// </summary>
    public class CopyFactory
    {
        public Copy Constract_Copy(string strCopy, StageLayer layer)
        {
            Type type = FindCopyType(strCopy);
            if (type == null)
            {
                WorldManager world = WorldManager.Instance();
                GameStateType state = world.m_stateGameMain != null ? world.m_stateGameMain.GetCurrentChildStateID() : GameStateType.NotSet;
                if (world.IsInLobby() || state == GameStateType.Hall || state == GameStateType.Cur_GameChild_State_Lobby)
                    type = typeof(LobbyStage);
                else if (world.IsInNewbie() || state == GameStateType.NewbieScene)
                    type = typeof(NewbieStage);
                else if (world.IsTeam)
                    type = typeof(TeamBattleCopy);
                else
                    type = typeof(NormalBattleCopy);
            }
            Copy copy = Activator.CreateInstance(type, layer) as Copy;
            if (copy != null)
                copy.SetCopyName(strCopy);
            return copy;
        }

        private static Type FindCopyType(string strCopy)
        {
            if (string.IsNullOrEmpty(strCopy))
                return null;
            Type[] types = typeof(Copy).Assembly.GetTypes();
            for (int i = 0; i < types.Length; ++i)
            {
                if (types[i].Name == strCopy && typeof(Copy).IsAssignableFrom(types[i]) && !types[i].IsAbstract)
                    return types[i];
            }
            return null;
        }
    }

    /// <summary>
    /// A copy (stage) of the stage layer: it owns the current scene of the copy, makes the hero
    /// and the scene's entities, loads their assets before they are built (the preload list),
    /// and tells the scene when everything is in. Subclasses add their components and their way
    /// to the next scene.
    /// </summary>
    public class Copy : IBase
    {
        protected StageLayer m_layer;
        protected string m_strCopyName = string.Empty;
        protected Scene m_CurScene = null;
        protected CopyStateCtrl m_stateCtrl = null;
        protected AutoFightData m_autoFightComp = null;
        protected ForceSyncReferee forceSyncReferee = null;
        protected TeamCollection m_teamCol = null;

        public int CopyTempID;
        public int GroupTempID;
        /// <summary>True once the fight of the current scene has started.</summary>
        public bool Fight_start = false;
        public AvatarLoad cAvatarLoad;

        private readonly List<PreLoadRes> m_listPreload = new List<PreLoadRes>();
        private bool m_bWaitPreload = false;
        private int m_nSceneAssetWait = 0;
        private bool m_bNtfGetScore = false;

        public Copy(StageLayer layer)
        {
            m_layer = layer;
            // The current scene's last part is cleared: the battle scene throws 592 up to its copy.
            RegisterMsg(592, OnCurStageOK);
            // A killed enemy of the hero (25, thrown up from the scene) is counted by the stage layer's fight score.
            RegisterMsg<EntityBase>((int)MsgIDEnum.MONSTER_KILLED, OnMonsterKilled);
        }

        public ForceSyncReferee g_ForceSyncReferee
        {
            get { return forceSyncReferee; }
        }

        #region 创建
        public void SetLayer(StageLayer layer)
        {
            m_layer = layer;
        }

        public void SetCopyName(string strName)
        {
            m_strCopyName = strName ?? string.Empty;
        }

        public string GetCopyName()
        {
            return m_strCopyName;
        }

        public virtual bool Init()
        {
            // The team's last hero dead (no one left to swap in): the copy is over, lost.
            RegisterMsg((uint)MSG_CORE.BLACK_SCREEN_END, OnCopyLost);
            cAvatarLoad = AddComponent<AvatarLoad>();
            InitComponent();
            return true;
        }

        public virtual void InitComponent()
        {
        }

        /// <summary>The copy becomes the running one.</summary>
        public virtual void ActiveCopy()
        {
            Fight_start = false;
            m_bNtfGetScore = false;
        }

        /// <summary>
        /// Makes the scene of nSceneTempID the current one (the same scene stays); its entities
        /// load next and the scene learns when they are in.
        /// </summary>
        public virtual bool ActiveScene(int nSceneTempID)
        {
            if (m_CurScene != null && m_CurScene.GetStageID() == nSceneTempID)
                return true;

            Scene scene = CreateScene();
            if (scene == null)
                return true;

            DestroyCurScene();
            scene.SetStageID(nSceneTempID);
            scene.ParseSceneData();
            scene.SetType(GetSceneType());
            PlugInMsgPipe(scene);
            m_CurScene = scene;
            // NormalBattleScene.Init answers true whatever its base finds, so the part info is checked too.
            if (!scene.Init() || scene.GetCurPartInfo() == null)
            {
                LSLog.LogError("Copy.ActiveScene: scene " + nSceneTempID + " has no part info");
                DestroyCurScene();
                return false;
            }
            // The part's pick data and base scene load first; the scene is made once both are in.
            PartInfo part = scene.GetCurPartInfo();
            string[] assets = { part.strPickAssetID, part.strBaseAssetID };
            m_nSceneAssetWait = assets.Length;
            AssetManager manager = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
            for (int i = 0; i < assets.Length; ++i)
                manager.LoadAssetObject(assets[i], delegate (string strAssetID, UnityEngine.Object obj) { OnSceneAssetLoaded(scene); });
            return true;
        }

        private void OnSceneAssetLoaded(Scene scene)
        {
            if (scene != m_CurScene || --m_nSceneAssetWait > 0)
                return;
            scene.LoadAllFinished();
            scene.AddObject();
            m_bWaitPreload = true;
        }

        /// <summary>The scene class of this copy (none for the town copy).</summary>
        protected virtual Scene CreateScene()
        {
            if (this is CityStage)
                return null;
            if (this is LobbyStage)
                return new LobbyScene(this);
            if (this is NewbieStage)
                return new NewbieScene(this);
            if (this is TeamBattleCopy)
                return new TeamBattleScene(this);
            return new NormalBattleScene(this);
        }

        protected virtual eSceneType GetSceneType()
        {
            if (this is LobbyStage)
                return eSceneType.LOBBY_SCENE;
            if (this is NewbieStage)
                return eSceneType.NEWBIE_SCENE;
            return eSceneType.BATTLE_SCENE;
        }

        /// <summary>Makes the player's heroes for the scene.</summary>
        public void CreateHero(eSceneType type)
        {
            if (WorldManager.ms_TeamMgr != null)
                WorldManager.ms_TeamMgr.CreatePlayer(type);
        }

        /// <summary>Goes to another scene of this copy.</summary>
        protected void SwitchStage(int nSceneTempID)
        {
            ActiveScene(nSceneTempID);
        }

        protected virtual void GoToNextScene()
        {
        }

        protected virtual void ReqBattleReady()
        {
        }

        /// <summary>The current scene's stage is done.</summary>
        public virtual void OnCurStageOK()
        {
            GoToNextScene();
        }

        /// <summary>The scene and its entities are all made.</summary>
        public virtual void CreateFinished()
        {
            Fight_start = true;
            ReqBattleReady();
        }

        /// <summary>The copy is over (won, lost or left).</summary>
        public virtual void OnCopyOver()
        {
            Fight_start = false;
            m_bNtfGetScore = true;
        }

        private void OnMonsterKilled(EntityBase entity)
        {
            m_layer.ProcessMsg<EntityBase>((int)MsgIDEnum.MONSTER_KILLED, entity, MsgDispatchDir.FromParentToChild, this);
        }

        /// <summary>The copy is over, lost: the fail screen opens, as for a lost lockstep battle.</summary>
        private void OnCopyLost()
        {
            OnCopyOver();
            Global.Messenger.Broadcast<string, object>(DgMsgID.SHOW_UI_SECOND, "UIPvmWinAndFailCtrl", BattleLogic.LSGame.GameOverResult.RESULT_FAILED);
        }
        #endregion

        #region 场景与实体
        public Scene GetCurScene()
        {
            return m_CurScene;
        }

        public int GetCurSceneID()
        {
            return m_CurScene != null ? m_CurScene.GetStageID() : 0;
        }

        public PreLoadRes AddObjToScene(ObjInfo info)
        {
            if (info == null || m_CurScene == null)
                return null;
            EntityManager manager = m_CurScene.GetEntityManager();
            PreLoadRes res = manager != null ? manager.CreateEntity(info.nObjID, ref info) : null;
            AddPreloadEntity(res);
            return res;
        }

        public PreLoadRes AddObjToScene(sEntityConstructionParam param)
        {
            if (param == null || m_CurScene == null)
                return null;
            EntityManager manager = m_CurScene.GetEntityManager();
            PreLoadRes res = manager != null ? manager.CreateEntity(param) : null;
            AddPreloadEntity(res);
            return res;
        }

        /// <summary>Queues an entity whose assets load before it is built.</summary>
        public void AddPreloadEntity(PreLoadRes res)
        {
            if (res == null || m_listPreload.Contains(res))
                return;
            m_listPreload.Add(res);
            res.StartLoad();
        }

        /// <summary>Queues a hero of the team (its battle assets).</summary>
        public void AddPreLoadHero(PreLoadRes res)
        {
            AddPreloadEntity(res);
        }

        private void UpdatePreload()
        {
            for (int i = m_listPreload.Count - 1; i >= 0; --i)
            {
                PreLoadRes res = m_listPreload[i];
                if (!res.IsLoaded())
                    continue;
                m_listPreload.RemoveAt(i);
                res.Build();
                // Built, the entity is no longer pending (a monster's wake trigger starts).
                if (res.mEntity != null)
                    res.mEntity.ProcessMsg((int)MsgID.MSG_PENDING_END, MsgDispatchDir.FromParentToChild, null, 0);
            }

            if (m_bWaitPreload && m_listPreload.Count == 0 && m_CurScene != null)
            {
                m_bWaitPreload = false;
                m_CurScene.CreateFinished();
                CreateFinished();
                m_CurScene.ProcessMsg((int)GameMsg.MSG_NTF_ENTERITY_LOAD_FINISH, MsgDispatchDir.FromParentToChild, null, 0);
                m_CurScene.ProcessMsg((int)GameMsg.MSG_STAGE_LOAD_READY, MsgDispatchDir.FromParentToChild, null, 0);
            }
        }

        private void DestroyCurScene()
        {
            if (m_CurScene == null)
                return;
            PullOutMsgPipe(m_CurScene);
            m_CurScene.Destroy();
            m_CurScene = null;
            m_listPreload.Clear();
            m_bWaitPreload = false;
        }
        #endregion

        #region 状态查询
        private SceneStateType GetSceneStateType()
        {
            if (m_CurScene == null)
                return SceneStateType.SST_NONE;
            SceneStateCtrl ctrl = m_CurScene.GetComponent<SceneStateCtrl>();
            if (ctrl == null || ctrl._sceneState == null)
                return SceneStateType.SST_NONE;
            return ctrl._sceneState.GetCurrentChildStateID();
        }

        public bool IsInPvmNormal()
        {
            return GetSceneStateType() == SceneStateType.SST_NORMAL;
        }

        public bool IsInPvpNormal()
        {
            SceneStateType type = GetSceneStateType();
            return type == SceneStateType.SST_NORMAL || type == SceneStateType.SST_PVP_NORMAL;
        }

        public bool IsInNewbieNormal()
        {
            return this is NewbieStage && GetSceneStateType() == SceneStateType.SST_NORMAL;
        }

        /// <summary>The fight is over and the score is awaited.</summary>
        public bool IsInPvmWaitScore()
        {
            SceneStateType type = GetSceneStateType();
            return type == SceneStateType.SST_END || type == SceneStateType.SST_LEAVE;
        }

        /// <summary>True once the score of the copy has been announced.</summary>
        public bool IsNtfGetScore()
        {
            return m_bNtfGetScore;
        }

        /// <summary>True when notices cached during a rejoin must be replayed (set by the rejoin).</summary>
        public bool bNeedExecuteCacheNtf = false;

        public bool NeedExecuteCacheNtf()
        {
            return bNeedExecuteCacheNtf;
        }

        public virtual void CheckAutoFight(ref Vector3 vec)
        {
        }

        public bool GetCurAutoFightMode()
        {
            return m_autoFightComp != null && m_autoFightComp.IsAutoFight;
        }

        public eCopyExtraType GetCurCopyExtraType()
        {
            return eCopyExtraType.None;
        }
        #endregion

        public override void Update()
        {
            base.Update();
            UpdatePreload();
            if (m_CurScene != null)
                m_CurScene.Update();
        }

        public override void LateUpdate()
        {
            base.LateUpdate();
            if (m_CurScene != null)
                m_CurScene.LateUpdate();
        }

        public override void Destroy()
        {
            DestroyCurScene();
            RemoveAllComp();
            m_stateCtrl = null;
            m_autoFightComp = null;
            forceSyncReferee = null;
            m_teamCol = null;
            cAvatarLoad = null;
            base.Destroy();
        }
    }

    /// <summary>
    /// Auto fight of a battle copy (set from the battle seed's is_autofight): while it is on,
    /// the hero's move input is taken over and turned toward the nearest enemy.
    /// </summary>
    public class AutoFightData : GameComponent
    {
        public bool IsAutoFight = false;

        public void SetAutoFight(bool bAuto)
        {
            IsAutoFight = bAuto;
        }

        /// <summary>Sets vec to the direction toward the nearest living enemy while auto fight is on.</summary>
        public void CheckAutoFight(ref Vector3 vec)
        {
            if (!IsAutoFight)
                return;
            EntityBase hero = WorldManager.Instance().GetCurHero();
            EntityManager manager = WorldManager.Instance().GetCurEntityMgr();
            if (hero == null || manager == null)
                return;
            EntityBase target = null;
            float fBest = float.MaxValue;
            foreach (KeyValuePair<long, EntityBase> pair in manager.GetAllEntity())
            {
                EntityBase entity = pair.Value;
                if (entity == null || entity == hero || !entity.IsAlive() || !manager.IsEnemy(entity, hero))
                    continue;
                float fDis = (entity.GetPos() - hero.GetPos()).sqrMagnitude;
                if (fDis < fBest)
                {
                    fBest = fDis;
                    target = entity;
                }
            }
            if (target == null)
                return;
            Vector3 dir = target.GetPos() - hero.GetPos();
            dir.y = 0f;
            if (dir.sqrMagnitude > 0.01f)
                vec = dir.normalized;
        }
    }

    /// <summary>
    /// Damage meter of a battle copy: damage dealt per entity net id, cleared with the copy.
    /// </summary>
    public class Recount : GameComponent
    {
        private readonly Dictionary<long, long> m_dictDamage = new Dictionary<long, long>();

        public void AddDamage(long nNetID, long nDamage)
        {
            long nOld;
            m_dictDamage.TryGetValue(nNetID, out nOld);
            m_dictDamage[nNetID] = nOld + nDamage;
        }

        public long GetDamage(long nNetID)
        {
            long nDamage;
            m_dictDamage.TryGetValue(nNetID, out nDamage);
            return nDamage;
        }

        public override void Destroy()
        {
            m_dictDamage.Clear();
            base.Destroy();
        }
    }
}
