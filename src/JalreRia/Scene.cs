#if UNITY_5_3
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
#endif

namespace JalreRia
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;
    using GameData;
    using Global;
    using GameModel;

    /// <summary>
    /// 场景基类
    /// </summary>
    public class Scene : IBase
    {
        #region PublicAttributes
        public bool _bIsCopyOk
        {
            get { return m_bIsCopyOk; }
            set { m_bIsCopyOk = value; }
        }
 	    #endregion

        #region ProtectedAttributes
        protected Dictionary<int, ObjInfo> m_curBatchList;
        protected Copy m_CopyStage = null;	
        protected Dictionary<int, string> m_PartDict = null;
        protected int m_nSceneID;
        protected SceneConfigData m_configData;
        protected SceneInfo m_sceneInfo;
        protected AssetManager m_maAsset;
        protected eSceneType m_type;
        protected float m_BackGroundSpeed = 0;
        protected float m_MedGroundSpeed = 0;
        protected int m_nLastPartID = 0;
        protected int m_nCurPartID = 1;
        protected int m_nCurBatch = 1;
        protected bool m_bFirstPartBatch = false;
        protected int m_nPartNum;
        protected PartInfo m_curPartInfo = null;
        protected GameObject m_objScene;
        protected DoorData m_doorData;
        protected bool firstSceneFlag = false;
        protected int m_nMonsterNum = 0;
        protected int m_nBatchNum = 0;
        protected AsyncOperation asyn = null;
        protected float el = 0;
        protected float m_fWaitToSwitch = 0;

        protected Vector3 m_heroBornPos = Vector3.zero;
        //其他人添加进来的Hero，记录他原本的位置信息
        protected BornParam m_heroEnterInfo = null;
        /// <summary>
        /// 场景是否被创建
        /// </summary>
        protected bool m_bCreated = false;
        /// <summary>
        /// 副本的逻辑是否都已经走完（章节的boss被打死了——副本成功）
        /// </summary>
        protected bool m_bIsStageOk = false;
        /// <summary>
        /// 副本怪物是否都已经走完（副本成功）
        /// </summary>
        protected bool m_bIsCopyOk = false;
        /// <summary>
        /// 表示副本当前章节是否都已经走完（当前章节成功）
        /// </summary>
        protected bool m_bIsPartOk = false;
        /// <summary>
        /// 标记是否进入新的Stage后是否能手动攻击
        /// </summary>
        protected bool m_bIsSceneAllowAttack = false;
        /// <summary>
        /// 标记是否进入新的Stage后是否能手动跳跃和移动
        /// </summary>
        protected bool m_bIsSceneAllowMoveAndJump = false;
        /// <summary>
        /// 标记是否进入新的Stage后是否能想队员出招(扔队员指令、超必杀)
        /// </summary>
        protected bool m_bIsSceneAllowSwop = true;
        protected bool m_bIsSceneNowAllowAI = true;
        private EntityManager m_entityManager = null;

        //切换地图 缓存逻辑信息
        protected List<sEntityConstructionParam> m_listEntityParam = null;
        protected List<sEntityConstructionParam> m_listTeampEntityParam = null;

        private SceneStateCtrl m_compSceneStateCtrl = null;
        #endregion

        protected bool isSecretScene = false;  //是否乱舞关卡
        #region PublicMethod
        public Scene(Copy scene)
        {
            //通知
            RegisterMsg((int)ENTITY_MSG.MSG_ENTERMAP_EVERYTHINGOK, this.OnStageCuteOK);
            RegisterMsg((int)ENTITY_MSG.MSG_ENTERSCENE_ENTITYOK, this.OnStageEntityOK);
            m_CopyStage = scene;
            m_PartDict = new Dictionary<int, string>();
            m_configData = DataLayer.Instance.sceneConfigData;
            m_doorData = DataLayer.Instance.doorData;
            m_maAsset = (AssetManager)WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
            m_entityManager = AddComponent<EntityManager>();

            m_listEntityParam = new List<sEntityConstructionParam>();
            m_listTeampEntityParam = new List<sEntityConstructionParam>();
        }
        /// <summary>
        /// Set the stage parameters
        /// </summary>
        public virtual bool Init()
        {
            m_nCurPartID = 1;
            m_nCurBatch = 1;
            m_nMonsterNum = 0;

            m_curPartInfo = m_configData.GetPartInfo(m_nSceneID, m_nCurPartID);
            m_sceneInfo = m_configData.GetStageInfo(m_nSceneID);

            if (m_curPartInfo == null)
                return false;

            if (m_curPartInfo.dictStageBatch != null)
                m_nBatchNum = m_curPartInfo.dictStageBatch.Count;
            m_nPartNum = m_PartDict.Count;

            SetCurStageOk(false);
            m_bIsCopyOk = false;
            m_bIsSceneAllowAttack = m_curPartInfo.bCanAttack;
            m_bIsSceneAllowMoveAndJump = m_curPartInfo.bCanFreeMove;
            m_bIsSceneAllowSwop = true;
            return true;

        }
        /// <summary>
        /// 创建场景 场景加入 主角添加进入 场景状态机启动恢复
        /// </summary>
        public virtual bool Create()
        {
            bool bneedSync = WorldManager.Instance().NeedSync();
            if (bneedSync)
                WorldManager.Instance().SetNeedSync(false);
            // init map
            AddSceneBase();
            
            if (m_bCreated && m_entityManager != null)
            {
                m_entityManager.OnRestore();
            }
            
            m_heroEnterInfo = GetSceneEnterParam();
            if (m_heroEnterInfo != null)
            {
                m_heroBornPos = Vector3.zero;
            }
            else
            {
                m_heroBornPos = WorldManager.Instance().pickManager.GetGoToMapWalkPoint(m_curPartInfo.nWalkBoundLeft - 2, (m_curPartInfo.fWalkBoundUp + m_curPartInfo.fWalkBoundDown) / 2f);
            }

            //Create Hero
            m_CopyStage.CreateHero(m_type);
            EntityBase heroEntity = WorldManager.ms_TeamMgr.GetCurHero();
            if (heroEntity != null && heroEntity.stateMain != null)
            {
                heroEntity.stateMain.GotoSubState((int)EntityStateType.EST_Idle);
                if (heroEntity is CharacterEntity)
                    (heroEntity as CharacterEntity).ClearSlinkState();
            }
            InitComponent();

            m_compSceneStateCtrl = GetComponent<SceneStateCtrl>();

      
            if (bneedSync)
                WorldManager.Instance().SetNeedSync(true);
            return true;
        }

        public void SetFirstSceneFlag(bool firstSceneFlag)
        {
            this.firstSceneFlag = firstSceneFlag;
        }

        public bool IsCopyFirstScene()
        {
            return firstSceneFlag;
        }

        public bool IsSecretScene()
        {
            if (m_sceneInfo != null)
                return m_sceneInfo.isSecretScene;
            return false;
        }

        /// <summary>
        /// 设置场景类型
        /// </summary>
        public void SetType( eSceneType type )
        {
            m_type = type;
        }

        /// <summary>
        /// 取得场景类型
        /// </summary>
        public eSceneType GetSceneType()
        {
            return m_type;
        }


        public Copy GetCopy()
        {
            return m_CopyStage;
        }

        public int GetCopyID()
        {
            int id = 0;
            if (m_CopyStage != null)
            {
                id = m_CopyStage.CopyTempID;
            }
            return id;
        }

        public int GetGruopID()
        {
            int id = 0;
            if (m_CopyStage != null)
            {
                id = m_CopyStage.GroupTempID;
            }
            return id;
        }




        public virtual void InitComponent()
        {

        }

        //添加PVP的template玩家到场景中
        //子类实现，每个Scene可能不一样
        public virtual bool AddPVPPlayerToScene()
        {
            return true;
        }
        public virtual bool AddOtherPlayerToScene()
        {
            return true;
        }

        public virtual void AddPVPPlayerToScene(long playerID) { }
        public virtual void RemovePlayerToScene(long playerID) { }

        /// <summary>
        /// 添加服务器同步到的其他玩家信息
        /// </summary>
        /// <param name="playerID"></param>
        public virtual void AddPlayerToScene(long playerID) { }

        public virtual void ReStartStageInit() { }

        public EntityManager GetEntityManager()
        {
            return m_entityManager;
        }
        //获得当前场景主角初次进入场景信息
        public BornParam GetSceneEnterParam()
        {
            return ModelLayer.Instance.doorModel.GetDoorEnterParam(m_nSceneID);
        }
        public BornParam GetSceneLeaveParam()
        {
            return ModelLayer.Instance.doorModel.GetDoorLeaveParam(m_nSceneID);
        }

        public UnityEngine.GameObject GetObjectScene()
        {
            return m_objScene;
        }

        public void UpdateDoorState(object obj)
        {
            m_entityManager.UpdateDoorState(obj , m_nSceneID );
        }
        public void UpdateReconnectDoorState(List<int> list)
        {
            m_entityManager.UpdateDoorState(list);
        }

        public virtual void CreateFinished()
        {
            if (WorldManager.Instance().GetCurHero() == null)
            {
                LSLog.LogError("Scene.cs GetcCurHero == null");
                return;
            }
            SetHeroBornPos();
            if (m_entityManager != null)
            {
                m_entityManager.StageCreateFinished();
            }
            SetHeroHudName();

            OnEntityEnterScene(WorldManager.Instance().GetCurHero());
            WorldManager.Instance().GetCurHero().ResetAI();
        }

        public virtual void OnEntityEnterScene(EntityBase entity) { }
        // 预加载下一场景的新资源
        public void PreLoad(IPreLoad preload, eUseEnvir envir)
        {
            MatchType matchType = ModelLayer.Instance.matchModuleModel.m_curMatchType;

            m_configData.PreLoad(m_nSceneID, m_nLastPartID, preload, envir, matchType);
        }
        public override void Update()
        {
            base.Update();
        }

        public virtual void AddObject()
        {

            // 添加资源

            AddPartNpc();
            AddJumpPoint();
            if (!AddPVPPlayerToScene())
            {
                LSLog.LogError("PVP角色没有添加成功！");
            }
        }

        public void PlayBossBGM()
        {
            WwiseManager.Instance.PlayBgmAudio(m_curPartInfo.strBossBGM);
        }

        public void PlayAwardBGM()
        {
            WwiseManager.Instance.PlayBgmAudio(m_curPartInfo.strAwardBGM);
        }

        public void PlayLoseBGM()
        {
            WwiseManager.Instance.PlayBgmAudio(m_curPartInfo.strLoseBGM);
        }

        //	播放BGM和音效
        public void PlaySceneBGM()
        {
            WwiseManager.Instance.PlayBgmAudio(m_curPartInfo.strBGMID);
            WwiseManager.Instance.PlayAudio(m_curPartInfo.strSoundAmb);
        }

        //	停止BGM和音效
        public void StopSceneBGM()
        {
            WwiseManager.Instance.StopBgmAudio();
        }
        public void AddFriendStriker()
        {
            sEntityConstructionParam assistParam = WorldManager.ms_TeamMgr._friendAssist;
            if (assistParam != null)
            {
                Vector3 pos = GetBornPos();
                GetBindOnOwnerAroundPos(ref pos);
                assistParam.vecPos = pos.ToLVector3();
                m_CopyStage.AddObjToScene(assistParam);
            }
        }

        public void GetBindOnOwnerAroundPos(ref Vector3 vecPos)
        {
            vecPos = vecPos + new Vector3(-UnityEngine.Random.Range(1f, 2f), 0, 0);
            vecPos = WorldManager.Instance().pickManager.FormatWalkBoundVec(vecPos);
        }

        public Vector3 GetBornPos()
        {
            return m_heroBornPos;
        }

        public PartInfo GetCurPartInfo()
        {
            return m_curPartInfo;
        }

        public SceneInfo GetSceneData()
        {
            return m_sceneInfo;
        }

        private Vector3 getHeroPt()
        {
            Vector3 heroPt = WorldManager.Instance().m_vecHeroJumpPoint;
            if (heroPt == Vector3.zero)
                return m_heroBornPos;
            else
                return heroPt;
        }

        private void ShowOrHideSceneObjects()
        {
            if (m_objScene != null)
            {
                List<SceneObjectShowOrHide> list = m_curPartInfo.sceneObjectShowList;
                if (list != null)
                {
                    for (int i = 0; i < list.Count; ++i)
                    {
                        SceneObjectShowOrHide info = list[i];
                        Transform objTran = m_objScene.transform.Find(info.strObjectRes);
                        if (objTran != null && objTran.gameObject.activeSelf != info.bIsShow)
                        {
                            objTran.gameObject.SetActive(info.bIsShow);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Add screen begin
        /// </summary>
        public virtual void AddSceneBase()
        {
            // Load Pick Config Data, and send to Pick Manager	
            UnityEngine.Object obj = m_maAsset.UseCachedObj(m_curPartInfo.strPickAssetID);
            if (obj)
                AssetManager.AddToUsedAssets(this, m_curPartInfo.strPickAssetID);

            WorldManager.Instance().pickManager.ParsePickData(obj);

            obj = m_maAsset.UseCachedObj(m_curPartInfo.strBaseAssetID);
            if (obj)
                AssetManager.AddToUsedAssets(this, m_curPartInfo.strBaseAssetID);

            m_objScene = GameObject.Instantiate(obj) as GameObject;

            //check mine scroll speed
            Transform sceneTrans = m_objScene.transform.Find("Bundlescene");
            if (sceneTrans != null)
            {
                Bundle_Scene sceneCom = sceneTrans.GetComponent<Bundle_Scene>();
                if (sceneCom != null && sceneCom.bUseMine)
                {
                    SetStageBackSpeed(sceneCom.backSpeed);
                    SetStageMedSpeed(sceneCom.medSpeed);
                }
            }

            ShowOrHideSceneObjects();
            //Anti-block
            WorldManager.Instance().pickManager.SetBoundMode(m_curPartInfo.nWalkBoundLeft, m_curPartInfo.nWalkBoundRight, true);

            (CameraManager.Instance as CCameraManager)._nDeltaX_L = Mathf.Abs(m_curPartInfo.nWalkBoundLeft - m_curPartInfo.nCameraBoundLeft);
            (CameraManager.Instance as CCameraManager)._nDeltaX_R = Mathf.Abs(m_curPartInfo.nWalkBoundRight - m_curPartInfo.nCameraBoundRight);
        }

        /// <summary>
        /// 静态方式合并网格，预防前面动态合并的目标不一致的问题
        /// </summary>
        public void SceneCombine()
        {
            if (m_objScene != null)
            {
                Transform combineTrans = m_objScene.transform.Find(SceneConfigData.strCombinName);
                if (combineTrans != null)
                {
                    StaticBatchingUtility.Combine(combineTrans.gameObject);
                }
            }
        }

        //加载指定章节的怪物
        public void AddPartMonster()
        {
            if (m_curPartInfo.dictStageBatch == null)
                return;

            foreach (KeyValuePair<int, ObjInfo> pair in m_curPartInfo.dictStageBatch[m_nCurBatch].dictEntityInfo)
            {
                ObjInfo monsterInfo = pair.Value;
                monsterInfo.nNetID = monsterInfo.nObjID;
                EntityBase entityB = m_CopyStage.AddObjToScene(monsterInfo).mEntity;
                ++m_nMonsterNum;
            }
        }

        //加载指定章节的损坏道具
        public void AddPartBroken()
        {
            if (m_curPartInfo.DictBroken == null)
                return;
            foreach (KeyValuePair<int, ObjInfo> pair in m_curPartInfo.DictBroken)
            {
                ObjInfo brokenInfo = pair.Value;
                m_CopyStage.AddObjToScene(brokenInfo);
            }
        }

        //加载指定章节的
        public void AddPartPit()
        {
            if (m_curPartInfo.DictPit == null)
                return;
            foreach (KeyValuePair<int, ObjInfo> pair in m_curPartInfo.DictPit)
            {
                ObjInfo pitInfo = pair.Value;
                m_CopyStage.AddObjToScene(pitInfo);
            }
        }

        public void AddJumpPoint()
        {
            List<ObjInfo> lisJumpObj = m_configData.GetJumpPoint(m_nSceneID);
            if (lisJumpObj == null)
            {
                return;
            }
            int count = lisJumpObj.Count;
            for (int i = 0; i < count; i++)
            {
                ObjInfo objInfo = lisJumpObj[i];
                PreLoadRes jp = m_CopyStage.AddObjToScene(objInfo);
            }

        }

        //增加一章的NPC(down)
        public void AddPartNpc()
        {
            //先载入要任务是小鸟的
            List<ObjInfo> lisBirdObj = m_configData.GetStageNpcInfo(m_nSceneID);
            for (int i = 0; i < lisBirdObj.Count; i++)
            {
                ObjInfo npcInfo = lisBirdObj[i]; 
                m_CopyStage.AddObjToScene(npcInfo);
            }
        }

        public void AddToDict(int nPartID, string strPartName)
        {
            if (m_PartDict.ContainsKey(nPartID))
            {
                LSLog.LogError("Stage:AddToDict error: same key!");
                return;
            }

            m_PartDict.Add(nPartID, strPartName);

        }

        #region 껍윌

        public virtual void SetHeroBornPos()
        {
            Vector3 heroPt = WorldManager.Instance().m_vecHeroJumpPoint;
            if (heroPt == Vector3.zero)
            {
                WorldManager.ms_TeamMgr.SetHeroPos(m_heroBornPos);
            }
            else
            {
                WorldManager.ms_TeamMgr.SetHeroPos(heroPt);
            }
            if (m_heroEnterInfo != null)
                WorldManager.ms_TeamMgr.SetFaceRight(m_heroEnterInfo.bFaceRight);
        }

        public void SetHeroHudName()
        {
            WorldManager.ms_TeamMgr.SetHeroHudName();
        }

        public void OnCameraAni(bool bReset, string strResName)
        {
            SceneCamera sc = GetComponent<SceneCamera>();
            if (sc != null)
            {
                sc.OnCameraAni(bReset, strResName);
            }
        }

        public String GetPartName(int nPartID)
        {
            if (!m_PartDict.ContainsKey(nPartID))
                return null;

            return m_PartDict[nPartID];
        }

        public void SetStageID(int nStageID)
        {
            m_nSceneID = nStageID;
        }

        public void SetStageBackSpeed(float speed)
        {
            m_BackGroundSpeed = speed;
        }

        public void SetStageMedSpeed(float speed)
        {
            m_MedGroundSpeed = speed;
        }

        public float GetMedGroundSpeed()
        {
            return m_MedGroundSpeed;
        }

        public float GetBackGroundSpeed()
        {
            return m_BackGroundSpeed;
        }

        public int GetStageID()
        {
            return m_nSceneID;
        }
        /// <summary>
        /// 解析default地图数据，不关联PickAsset等
        /// </summary>
        public void ParseSceneData()
        {
            string path = "Map/";
            path += m_CopyStage.GetCopyName();
            path += "/";

            m_configData.LoadStageInfo(m_nSceneID, path, ref m_PartDict);
        }

        public virtual void LoadAllFinished()
        {
            Create();
        }

        public void ShowEnemyAssistAniUI()
        {
            Messenger.Broadcast<string>(DgMsgID.SHOW_Anim_Form, "UIEnemyAssistAniCtrl");
        }

        public void OnStageCuteOK()
        {
            CheckTrigger();

            // fb_delta
            (CameraManager.Instance as CCameraManager)._nDeltaX_L = Mathf.Abs(m_curPartInfo.nWalkBoundLeft - m_curPartInfo.nCameraBoundLeft);
            (CameraManager.Instance as CCameraManager)._nDeltaX_R = Mathf.Abs(m_curPartInfo.nWalkBoundRight - m_curPartInfo.nCameraBoundRight);
        }
        //为了胜利后继续走起
        protected virtual void CheckTrigger()
        {

        }

        public void SetCurStageOk(bool bIsStageOk)
        {
            m_bIsStageOk = bIsStageOk;
        }

        public bool IsCurStageOk()
        {
            return m_bIsStageOk;
        }


        public void SetCurPartOk(bool bIsPartOk)
        {
            m_bIsPartOk = bIsPartOk;
        }

        public bool IsCurPartOk()
        {
            return m_bIsPartOk;
        }

        public bool IsPvmOver()
        {
            return m_bIsCopyOk;
        }

        public bool IsNeedReadyUI()
        {
            return m_curPartInfo.bNeedReadyUI;
        }

        public void SetNeedReadyUI(bool bNeedReadyUI)
        {
            m_curPartInfo.bNeedReadyUI = bNeedReadyUI;
        }

        public bool IsNeedCopyName()
        {
            return m_curPartInfo.bNeedCopyName;
        }

        /// <summary>
        /// 改变状态下场景是否允许换人
        /// </summary>
        public void SetSceneAllowSwop(bool bAllow)
        {
            m_bIsSceneAllowSwop = bAllow;
        }
        /// <summary>
        /// 当前场景状态是否允许换人
        /// </summary>
        public bool IsSceneAllowSwop()
        {
            return m_bIsSceneAllowSwop;
        }
        /// <summary>
        /// 修改场景允许AI状态（根据当前场景类型进一步验证是否真实允许AI）
        /// </summary>
        /// <param name="bAllow"></param>
        public virtual void SetSceneAllowAI(bool bAllow)
        {
            m_bIsSceneNowAllowAI = bAllow;
        }
        /// <summary>
        /// 当前场景状态是否允许AI生效
        /// </summary>
        public bool IsSceneAllowAI()
        {
            if(m_compSceneStateCtrl == null)
                return false;
            if(m_compSceneStateCtrl._sceneState == null)
                return false;

            SceneStateType stateType = m_compSceneStateCtrl._sceneState.GetCurrentChildStateID();
            if(stateType == SceneStateType.SST_PVM_READY || stateType == SceneStateType.SST_ENTER)
                return false;

            return m_bIsSceneNowAllowAI;
        }

        public bool IsSceneAllowAttack()
        {
            return m_bIsSceneAllowAttack;
        }
        public bool IsSceneAllowFreeMove()
        {
            return m_bIsSceneAllowMoveAndJump;
        }
        public void OnStageEntityOK()
        {
            m_entityManager.SetAllMonsterAIEnable(true);
        }
        public virtual void OnHeroPushMap(bool bRight, float fDeltaX)
        {

        }
        public void OnPushMapBegin()
        {
            //去掉副屏
            Messenger.Broadcast<object, object, DgMsgID>(DgMsgID.INTER_SCREENTYPE_CHANGE, false, m_nCurPartID, DgMsgID.INTER_SCREENTYPE_CHANGE);

            ThrowMsg_Down((int)SCENE_MSG.MSG_BEGIN_CHANGE_PART);
            // fb_delta
            (CameraManager.Instance as CCameraManager)._nDeltaX_L = Mathf.Abs(m_curPartInfo.nWalkBoundLeft - m_curPartInfo.nCameraBoundLeft);
            (CameraManager.Instance as CCameraManager)._nDeltaX_R = Mathf.Abs(m_curPartInfo.nWalkBoundRight - m_curPartInfo.nCameraBoundRight);

        }
        public void OnPushMapEnd()
        {
            WorldManager.Instance().pickManager.SetBoundVCute(m_curPartInfo.nWalkBoundLeft, m_curPartInfo.nWalkBoundRight);

            List<EntityBase> connList = WorldManager.Instance().GetCurEntityMgr().GetCharacterList();
            List<EntityBase> allcharacter = new List<EntityBase>(connList.ToArray());
            allcharacter.Add(WorldManager.Instance().GetCurEntityMgr().GetCurHero());
            for (int nIndex = 0; nIndex < allcharacter.Count; nIndex++)
            {
                allcharacter[nIndex].ProcessMsg((int)SCENE_MSG.MSG_OVER_PLOT, MsgDispatchDir.MDD_DOWN_ENTITY, null, 0);

            }
            //打开副屏
            Messenger.Broadcast<object, object, DgMsgID>(DgMsgID.INTER_SCREENTYPE_CHANGE, true, m_nCurPartID, DgMsgID.INTER_SCREENTYPE_CHANGE);

            ThrowMsg_Down((int)SCENE_MSG.MSG_END_CHANGE_PART);
            ReqChangePartEnd();
        }

        protected virtual void ReqChangePartEnd()
        { }

        public virtual void Destroy()
        {
            RemoveAllComp();

            AssetManager.UnloadAndRemoveUsedAsset(this);
            GameObject.DestroyImmediate(m_objScene);
            m_objScene = null;

            m_listEntityParam.Clear();
            m_listTeampEntityParam.Clear();

            m_listEntityParam = null;
            m_listTeampEntityParam = null;
        }

        public void UnLoad()
        {
            GameObject.DestroyImmediate(m_objScene);
            RemoveComponentToDel();

            m_entityManager.UnLoad();
            m_bCreated = false;
        }


        public virtual void RemoveComponentToDel()
        {

        }

        public void AddOtherPlayerEntity(sEntityConstructionParam infoTemp)
        {
            bool bSame = false;
            EntityManager entityMgr = WorldManager.Instance().GetCurEntityMgr();
            if (entityMgr == null)
                return;
 
            Dictionary<long, EntityBase> dicEntity = entityMgr.GetAllEntity();
            foreach (KeyValuePair<long, EntityBase> kvp in dicEntity)
            {
                if (bSame) break;

                if (kvp.Value.PlayerGuid == infoTemp.nNetID && kvp.Value is CharacterEntity)
                {
                    bSame = true;
                }
            }

            if (bSame)
                return;

            bSame = false;

            for (int m = 0; m < m_listEntityParam.Count; m++)
            {
                if (bSame) break;

                if (m_listEntityParam[m].nPlayerGuid == infoTemp.nNetID)
                {
                    bSame = true;
                }
            }
            if (bSame) return;

            for (int i = 0; i < m_listTeampEntityParam.Count; i++)
            {
                if (bSame) break;

                if (m_listTeampEntityParam[i].nPlayerGuid == infoTemp.nNetID)
                {
                    bSame = true;
                }
            }

            if (bSame)
                return;

            m_listTeampEntityParam.Add(infoTemp);
        }

        public virtual NamePositionInfo GetNamePositionInfo(eCampKind nCamp, int nTeamId)
        {
            string sName = "";
            if (nCamp == eCampKind.ETEAM_TYPE_1)
            {
                sName = "Team1_" + nTeamId;
            }
            else if(nCamp == eCampKind.ETEAM_TYPE_2)
            {
                sName = "Team2_" + nTeamId;
            }
            else
            {
                LSLog.LogError("pvpscene no team camp");
            }

            NamePositionInfo namePosInfo = m_configData.GetNamePositionInfo(m_nSceneID, sName);
            if (namePosInfo == null)
            {
                LSLog.LogError("没有配置TeamPos name:"+sName);
                namePosInfo = m_configData.GetNamePositionInfo(m_nSceneID, SceneConfigData.PVP_Default_Pos);
            }
            return namePosInfo;
        }

        public virtual GameData.MatchSubType GetMatchSubType()
        {
            return GameData.MatchSubType.MST_NULL;
        }

        public Vector3 GetCameraInitPos()
        {
            if (m_curPartInfo != null)
                return m_curPartInfo.vecCameraInitPos.ToVector3();
            return Vector3.zero;
        }

        public virtual void EntityFinish()
        { }
        

        #endregion



        #endregion
    }

    class SceneFactory
    {
    }

}
