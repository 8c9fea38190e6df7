using BattleVisual;
using GameData;
using GameModel;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace JalreRia
{
    public class WorldManager
    {

        public GameState_Main m_stateGameMain = null;
        public bool IsInCityNormal = false;
        bool m_bTeam = false;
        Dictionary<System.Type, BaseLayer> m_dictLayer = null;
        List<Manager> m_listManager = null;
        int m_nManagerNum = 0;
        private int nLayerNum = 0;
        DataLayer m_layerData = null;
        StageLayer m_layerStage = null;
        bool m_bMirror = true;
        bool m_bLock = false;
        public bool m_bCanSwitchScene = false;
        public sPVMParamInfo m_NextCityParam = sPVMParamInfo.Clear;
        public Vector3 m_vecHeroJumpPoint = Vector3.zero;
        public bool m_bIsJumpPoint = false;
        public sPVMParamInfo m_LastCityParam = sPVMParamInfo.Clear;
        public bool m_bNewVersion = true;

        float timeDown = 30.0f;
        System.Action<ScriptableRenderContext, Camera[]> sortCameAct =
            new System.Action<ScriptableRenderContext, Camera[]>(JalreRia.CCameraManager.SortCameraStack);

        public BattleLogic.LSGame CurLSGame { get; set; }

        public BattleLogic.LSFramework CurFramework { get; set; }

        public SerializeDataHelper SerializeHelper { get; set; }

        public CityGame m_CityGame { get; set; }
        
        public static bool g_bIsFiertEnterGame = true;

        public static bool g_bIsMainUIShowNotice = true;

        /*
        * 创建
        */
        static WorldManager m_tSingleton = null;

        public static int CreatRoleTplID = -1;
        public static WorldManager CreateInstance()
        {
            // The previous instance is only dereferenced. Destroy is not called on it, so its
            // listeners and the static managers it set up stay alive.
            if (m_tSingleton != null)
            {
                m_tSingleton = null;
            }
            m_tSingleton = new WorldManager();

            return m_tSingleton;
        }

        /*
         * 创建
         */
        public static WorldManager Instance()
        {
            // Creates a bare instance without CreateWorld, so layers, state and managers are
            // absent until CreateWorld and InitGame run on it.
            if (m_tSingleton == null)
            {
                m_tSingleton = new WorldManager();
            }
            return m_tSingleton;
        }
        public static void ReleaseInstance()
        {
            if (m_tSingleton != null)
            {
                m_tSingleton = null;
            }
        }
        //  Call Once When Start
        bool bInitGame = false;

        public static int g_nItemSelectModle = 0;

        public enum ITEM_SELECT_MODLE
        {
            ISM_RIGHT,              //靠右
            ISM_LEFT,               //靠左
            ISM_CLICK,              //跟随点击
            ISM_CLICK_NEXT,         //跟随点击未激活一格
        }

        public static int skillLayout = 0;

        public enum SKILL_LAYOUT
        {
            TYPE1,                  //型1
            TYPE2,                  //型2
        }

        public static void TimeCostBegin()
        {
        }

        public static void TimeCostEnd(string strName)
        {
        }

        //创建函数
        public virtual bool CreateWorld()
        {
            string strUserID = "";
            
            // The same delegate is removed before it is added, so calling CreateWorld again leaves
            // one SortCameraStack subscription per frame instead of stacking duplicates.
            RenderPipelineManager.beginFrameRendering -= sortCameAct;
            RenderPipelineManager.beginFrameRendering += sortCameAct;

            try
            {
                strUserID = GameConfig.strTDID;
            }
            catch (Exception e)
            {
                Debug.LogError("TalkingDataError : " + e + " " + e.StackTrace);
            }

            if (ShaderManager.CreateInstance() != null)
                ShaderManager.Instance().Initialized();

            if (GameSetManager.CreateInstance() != null)
                GameSetManager.Instance().Initialized();

            // Keeps the device display from dimming or sleeping while the game runs.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            // InitGame fills this list in CreateAndInitManager, so CreateWorld must run before
            // InitGame.
            m_listManager = new List<Manager>();

            unityCompManager = UnityCompManager.CreateInstance();

            InitSerializeHeler();

            screenUnit = new ScreenUnit();

            unityCompManager.Initrilization();
            unityCompManager.InitUIRoot();

            BuryPointManager.Instance().strTDID = GameConfig.strTDID;

            InitLayer();
            CreateMainState();
            curOrientation = Screen.orientation;

            GraphicsQualityConfig.InitSettings();

            PrintPlateformString();

            // Each listener added here is removed in Destroy; add and remove them in pairs with
            // the same handler.
            Global.Messenger.AddListener(DgMsgID.ON_START_GAME, StartGame);
            Global.Messenger.AddListener(DgMsgID.BATTLE_LOADING_FINISH, BattleLoadingFinish);
            Global.Messenger.AddListener<string,Dictionary<string,string>>(DgMsgID.ON_BUG_POINT_STEP, OnBuryPointStep);
            Global.Messenger.AddListener(DgMsgID.HIDE_JOY_AND_KEY_SKILL_UI, HideJoyAndKeySkillUI);

            InitBuryPoint();

            // Prediction is switched back on at every start, so a SetUsePredict(false) from an
            // earlier run does not survive a restart of the world.
            PlayerPrefs.SetInt("Setting_UsePredict", 1);

            return true;
        }

        public void StartGameState()
        {
            InitPerfSight();
            InitUWAGPM();
            InitGameDataConfig();

            m_stateGameMain.StartGame();
        }

        /// <summary>
        /// Report setup runs before InitGameDataConfig and before the main state starts. All calls
        /// go through the Audio message channel.
        /// </summary>
        void InitPerfSight()
        {
            bool bInternational = false;
            bool bGlobal = false;


            // 区分 国服、国际服、Global
            if(RegionCode.CheckNation(eNation.eChina)||
               RegionCode.CheckNation(eNation.eKorean)||
               RegionCode.CheckNation(eNation.eGlobal))
            {
                bInternational = true;
                bGlobal = true;
            }

            Global.Messenger.Broadcast<string, object>(GMsgID.Audio, "PerfSight_Init", new object[] { bInternational, bGlobal });

            Debug.Log("InitPerfSight GameConfig.localShowVersion:" + GameConfig.localShowVersion);
            Global.Messenger.Broadcast<string,object>(GMsgID.Audio, "PerfSight_SetVersion", GameConfig.localShowVersion);
            // The reported device level is one higher than the quality level, so quality level 0
            // is sent as 1.
            Global.Messenger.Broadcast<string, object>(GMsgID.Audio, "PerfSight_SetDeviceLevel", (QualityLevelCheck.Instance.GetQualityLevel() + 1));
            Global.Messenger.Broadcast<string, object>(GMsgID.Audio, "PerfSight_PostValueStr", new object[] { "header", "quality_level", GraphicsQualityConfig.GetQualityScheme().ToString() });   //核心画质配置，无用可以去掉
            Global.Messenger.Broadcast<string, object>(GMsgID.Audio, "PerfSight_PostValueStr", new object[] { "header", "quality_plane", QualityLevelCheck.Instance.GetQualityPlane().ToString() });   //GPU单项得分
            Global.Messenger.Broadcast<string, object>(GMsgID.Audio, "PerfSight_PostValueStr", new object[] { "header", "quality_score", QualityLevelCheck.Instance.GetQualityScore().ToString() });    // GPU 总分
            GraphicsQualityConfig.ReportQuality();
        }

        void InitUWAGPM()
        {
            bool bGlobal = false;

            // Unlike InitPerfSight, China is not treated as global here; only Global and Korea
            // are.
            if (RegionCode.CheckNation(eNation.eGlobal) || RegionCode.CheckNation(eNation.eKorean))
            {
                bGlobal = true;
            }

            Global.Messenger.Broadcast<string, object>(GMsgID.Audio, "GPM_Init", new object[] { bGlobal, GameConfig.localShowVersion });
        }

        void InitBuryPoint()
        {
            BuryPointManager.Instance().strGPUModel = SystemInfo.graphicsDeviceName;
            BuryPointManager.Instance().strDeviceLevel = QualityLevelCheck.Instance.GetQualityLevel().ToString();
            BuryPointManager.Instance().strQualityPlane = QualityLevelCheck.Instance.GetQualityPlane().ToString();
            BuryPointManager.Instance().strQualityScore = QualityLevelCheck.Instance.GetQualityScore().ToString(); 
            BuryPointManager.Instance().strQualityLevel = GraphicsQualityConfig.GetQualityScheme().ToString();
        }

        void PrintPlateformString()
        {
        }

        static int nIndexTeam = 0;
        /// <summary>
        /// The counter is static and shared by all callers. A restart logs the description followed
        /// by 0, and each later call increments first, so the next logs end in 1, 2 and so on.
        /// </summary>
        public static void OnLogMsg(bool bRestart, string strDes)
        {
            if (bRestart)
                nIndexTeam = 0;
            else
                nIndexTeam++;

            LSLog.LogError(strDes + nIndexTeam);
        }

        NetMsgRoute m_netMsgRoute = null;

        public void InitLayer()
        {
            InitDataLayer();

            // Server notices reach the models through the router, so it starts with their layers.
            m_netMsgRoute = new NetMsgRoute();
            m_netMsgRoute.Init();
    
            InitBattleLayer();

            InitManagerLayer();

            CreateLayer();
        }

        //返回 Layer
        bool InitDataLayer()
        {
            if (DataLayer.Instance == null)
            {
                DataLayer.Instance = AddLayerToDict<DataLayer>();
            }

            if (ModelLayer.Instance == null)
            {
                ModelLayer.Instance = AddLayerToDict<ModelLayer>();
            }

            return true;
        }

        public void InitBattleLayer()
        {
            AbstractVisual.LSClassFactory.Instance = new BattleVisual.CLSClassFactory();
        }

        public void InitManagerLayer()
        {
            if (ManagerLayer.Instance == null)
            {
                // Loader and utils are assigned only when the layer is first created. A manager
                // layer that already exists keeps whatever it had.
                ManagerLayer.Instance = AddLayerToDict<ManagerLayer>();
                ManagerLayer.Instance.dataLoader = new CGameDataLoader();
                ManagerLayer.Instance.abstractUtils = new CAbstractUtils();
            }
        }

        public void CreateLayer()
        {
            DoCreateLayer();
        }

        #region 辅助函数
        public bool InitGameFinished
        {
            get { return bInitGame; }
        }
        /// <summary>
        /// The flag is set first. Update checks it only between frames, so the rest of this method
        /// finishes before any manager update runs.
        /// </summary>
        public void InitGame()
        {
            bInitGame = true;

            timeCounter = new TimeCounter(0);
            //初始化
            CreateAndInitManager();

            // The managers must exist before SetMirror, which uses ms_TeamMgr and needs the stage
            // layer in the dictionary.
            DelegateConcentrate();
            InputDelegatePipeline();
            CollisionDelegatePipeline();

            // Both ghosting features start disabled. GetFeature returns null for a name the
            // renderer lacks, hence the checks.
            DrawGhostingFeature ghostEff1 = GetFeature("DrawGhostingFeature") as DrawGhostingFeature;
            DrawGhostingFeature ghostEff2 = GetFeature("DrawAerationGhostingFeature") as DrawGhostingFeature;
            if (ghostEff1 != null)
            {
                ghostEff1.SetActive(false);
            }

            if(ghostEff2 != null)
            {
                ghostEff2.SetActive(false);
            }

            SetMirror(m_bMirror);

            //buglist:2546
            Global.Messenger.Broadcast(DgMsgID.GAME_DATA_READYED);
            CreateWorldNode();

            GameSetManager.Instance().SetGameSupportedFrameRate();

            RpcNet.Instance.CreateServer(ServerType.Gate, new GateServerConnection());
            RpcNet.Instance.CreateServer(ServerType.Watch, new WatchServerConnection());

            // This is overwritten with ISM_CLICK_NEXT on every InitGame; nothing is read from
            // preferences for it.
            g_nItemSelectModle = (int)ITEM_SELECT_MODLE.ISM_CLICK_NEXT;
            // When no value is stored, the layout falls back to TYPE2.
            skillLayout = PlayerPrefs.GetInt("skillLayout", (int)SKILL_LAYOUT.TYPE2);

            // The default is captured before the stored value is read, and the stored value falls
            // back to the current quality setting. Neither line changes QualitySettings.
            g_default_nAtliasing = QualitySettings.antiAliasing;
            g_nAliasing = PlayerPrefs.GetInt("AntiAliasing", QualitySettings.antiAliasing);

            IsShowInputDelay = false;
        }

        #endregion

        public UICityEntityManager uiEntityManager;

        /// <summary>
        /// Each frame adds its instantaneous rate scaled by timeScale. When the counter fires, the
        /// sum is divided by the frame count. Example: 30 frames at deltaTime 0.0333 and timeScale
        /// 1 add up to about 900, giving 30.0 with one decimal. A zero deltaTime still counts as a
        /// frame, which lowers the average.
        /// </summary>
        void UpdateFPS()
        {
            if (Time.deltaTime != 0)
                accum   += Time.timeScale / Time.deltaTime;
            ++frames;
            // Before InitGame creates the counter, frames keep adding to accum and frames, so the
            // first report averages them as well.
            if(timeCounter != null)
            {
                if (timeCounter.Update())
                {
                    float fps = accum / frames;
                    // The clamp keeps the format specifier between "f0" and "f10".
                    sFPS = fps.ToString("f" + Mathf.Clamp(nbDecimal, 0, 10));

                    accum = 0.0F;
                    frames = 0;
                    timeCounter.Reset(frequency);
                }
            }
        }

        public float GetFPS()
        {
            // sFPS is empty until the first report, so TryParse fails and this returns 0.
            // Formatting and parsing both use the current culture.
            fFPS = 0.0f;
            float.TryParse(sFPS, out fFPS);

            return fFPS;
        }

        //循环处理 Update函数
        public virtual void Update()
        {
            // A lock stops the whole update, including the network, FPS and scene switching.
            // LateUpdate is not stopped.
            if (m_bLock)
                return;

            // The network and report timer run even before InitGame has finished.
            if (manConnect != null)
            {
                manConnect.Update();
                UpdateReportData();
            }

            UpdateFPS();

            // The scene switch is applied here, one Update after SetSwitchSceneParam, and before
            // the main state updates.
            if (m_bCanSwitchScene == true)
            {
                if (null != m_NextCityParam)
                {
                    // Without a jump point, the hero position comes from the birth point. With
                    // one, the value the caller stored in m_vecHeroJumpPoint is kept.
                    if (!m_bIsJumpPoint)
                        m_vecHeroJumpPoint = m_NextCityParam.borthPoint.ToVector3();
                    // The flag is cleared before switching, so a new request made during
                    // SwitchScene is not lost.
                    m_bCanSwitchScene = false;
                    SwitchScene(m_NextCityParam.nGroupTempID, m_NextCityParam.nCopyTempID, m_NextCityParam.nStageTempID, m_NextCityParam.strName, 0);
                }
            }

            if (m_stateGameMain != null)
            {
                m_stateGameMain.Update();
            }

            if (FileSystem.Instance() != null)
                FileSystem.Instance().Update();

            // Everything below needs the managers and timers that InitGame creates.
            if (bInitGame == false)
                return;

            UpdateManager();
            UpdateLayer();

            if (pickManager != null)
            {
                pickManager.Update();
            }

            if(m_gameTimer != null)
            {
                m_gameTimer.Update();
            }

            if(m_CityGame != null)
            {
                m_CityGame.Update();
            }
            GuideManager.Update();

            // Orientation is polled each frame. The callback runs once per detected change, with
            // the new value.
            if (curOrientation != Screen.orientation)
            {
                curOrientation = Screen.orientation;
                if (OrientationCallBack != null)
                    OrientationCallBack(curOrientation);
            }

            TimerUtil.Update();
        }

        public void SetOrientation(ScreenOrientation orientation, Action<ScreenOrientation> callback = null)
        {
            Screen.orientation = orientation;
            // This replaces any earlier callback; passing null removes it.
            OrientationCallBack = callback;
        }

        void UpdateReportData()
        {
            // The first period is 30 seconds. After that, the timer reloads from m_fReportDataTime
            // each time it drops below zero.
            if (timeDown >= 0.0f)
            {
                timeDown -= Time.deltaTime;
            }
            else
            {
                timeDown = DataLayer.Instance.gameConfigData.m_fReportDataTime;
            }
        }

        public virtual void LateUpdate()
        {
            //ManagerLayer 的 管理层
            LateUpdateManager();
            LateUpdateLayer();
            if (m_stateGameMain != null)
            {
                m_stateGameMain.LateUpdate();
            }

            if(m_CityGame != null)
                m_CityGame.LateUpdate();
        }

        #region  获取
        /// <summary>
        /// Returns null when no layer of that exact type was added.
        /// </summary>
        public T GetLayer<T>() where T : BaseLayer
        {
            BaseLayer layer = null;
            bool bRtn = m_dictLayer.TryGetValue(typeof(T), out layer);
            if (bRtn)
            {
                return layer as T;
            }
            return null;
        }

        PlayerModel m_playerData;

        public PlayerModel playerData
        {
            get
            {
                // The first non-null player model is cached and never refreshed.
                // ModelLayer.Instance must exist.
                if (m_playerData == null)
                    m_playerData = ModelLayer.Instance.playerModel;
                return m_playerData;
            }
        }
        #endregion

        #region
        public long GetPlayerGUID()
        {
            // Returns 0 when there is no player model.
            if (playerData != null)
                return playerData.GetPlayerAttrInt64(PlayerAttrID.AttrID_ProtoInstID);

            return 0;
        }

        public void ProcessMsg(int msgId)
        {
            // Layers receive the message in dictionary enumeration order, and the team manager
            // receives it last. Adding a layer from a handler here would break the enumeration.
            foreach (KeyValuePair<System.Type, BaseLayer> pair in m_dictLayer)
            {
                pair.Value.ProcessMsg(msgId, MsgDispatchDir.FromParentToChild, null, 0);
            }

            if (ms_TeamMgr != null)
            {
                ms_TeamMgr.ProcessMsg(msgId, MsgDispatchDir.FromParentToChild, null, 0);
            }
        }

        /// <summary>
        /// The message is silently dropped when layer T is not in the dictionary.
        /// </summary>
        public void ProcessMsg<T>(int msgId)
        {
            if (m_dictLayer.ContainsKey(typeof(T)))
            {
                m_dictLayer[typeof(T)].ProcessMsg(msgId, MsgDispatchDir.FromParentToChild, null, 0);
            }
        }

        public void ProcessMsg<L, T>(int msgId, T arg)
        {
            if (m_dictLayer.ContainsKey(typeof(L)))
            {
                m_dictLayer[typeof(L)].ProcessMsg<T>(msgId, arg, MsgDispatchDir.FromParentToChild, null, 0);
            }
        }

        public void ProcessMsg<L, T, U>(int msgId, T arg1, U arg2)
        {
            if (m_dictLayer.ContainsKey(typeof(L)))
            {
                m_dictLayer[typeof(L)].ProcessMsg<T, U>(msgId, arg1, arg2, MsgDispatchDir.FromParentToChild, null, 0);
            }
        }

        public void ProcessMsg<L, T, U, V>(int msgId, T arg1, U arg2, V arg3)
        {
            if (m_dictLayer.ContainsKey(typeof(L)))
            {
                m_dictLayer[typeof(L)].ProcessMsg<T, U, V>(msgId, arg1, arg2, arg3, MsgDispatchDir.FromParentToChild, null, 0);
            }
        }

        public void ProMsgToState(int msgId)
        {
            // Messages are dropped before CreateMainState has run.
            if (m_stateGameMain == null)
                return;

            m_stateGameMain.ProcessMsg(msgId, MsgDispatchDir.FromParentToChild, null, 0);
        }

        public void ProMsgToState<T>(int msgId, T arg)
        {
            if (m_stateGameMain == null)
                return;

            m_stateGameMain.ProcessMsg<T>(msgId, arg, MsgDispatchDir.FromParentToChild, null, 0);
        }

        public void ProMsgToState<T, U>(int msgId, T arg1, U arg2)
        {
            if (m_stateGameMain == null)
                return;

            m_stateGameMain.ProcessMsg<T, U>(msgId, arg1, arg2, MsgDispatchDir.FromParentToChild, null, 0);
        }

        public void StageCuteEnd()
        {
            if (m_dictLayer.ContainsKey(typeof(StageLayer)))
            {
                m_dictLayer[typeof(StageLayer)].ProcessMsg((int)StoryDelegateDefine.STORY_FINISHED, MsgDispatchDir.FromParentToChild, null, 0);
            }
        }

        /// <summary>
        /// Returns true even when there is no stage layer and nothing switched.
        /// </summary>
        public bool SwitchScene(int nGroupTempID, int nCopyTempID, int nStageTempID, string strCopy, int nStageIndex)
        {
            StageLayer stage = GetLayer<StageLayer>();
            if (stage != null)
            {
                stage.SwitchScene(nGroupTempID, nCopyTempID, nStageTempID, strCopy, nStageIndex);
            }
            return true;
        }
        #endregion

        public void InitSerializeHeler()
        {
            if (SerializeHelper == null)
            {
                SerializeHelper = new SerializeDataHelper();
            }
        }

        /// <summary>
        /// The stage layer goes through AddLayerToDict, but the asset layer is written by indexer,
        /// so a second call replaces the asset layer with a new one. m_layerStage stays null until
        /// this runs, and GetCurCopy and the scene queries depend on it.
        /// </summary>
        void DoCreateLayer()
        {
            m_layerStage = AddLayerToDict<StageLayer>();
            AssetLayer asset = new AssetLayer();
            asset.Initialize();
            m_dictLayer[typeof(AssetLayer)] = asset;

            // This is a count taken at this moment and does not follow layers added later.
            nLayerNum = m_dictLayer.Count;
        }

        /*
         *  初始化测试数据
         */
        void InitGameDataConfig()
        {
            Config.LanguageLower = GameConfig.strLanguage.ToLower();
            Config.DefaultRegionStr = AudioRegion.GetDefaultRegion().ToString().ToLower();
            Config.m_bUseIxvovelLogin = GameConfig.bIsUseIxvovelLogin;

            //这三个值可能会发生变化，需要手动刷新给下游
            Config.deviceModel = SystemInfo.deviceModel;
            Config.deviceName = SystemInfo.deviceName;
            Config.deviceType = SystemInfo.deviceType.ToString();
            Config.processorFrequency = SystemInfo.processorFrequency;

            SetLogConfig();
        }

        void SetLogConfig()
        {
            //file路径
            BattleLogic.LoggerConfig.FileBasePath = Application.persistentDataPath;
        }

        /// <summary>
        /// Each call makes new objects and overwrites the static references. Every node is marked
        /// DontDestroyOnLoad while it is still a root object, and it survives scene loads.
        /// </summary>
        void CreateWorldNode()
        {
            GameObject node = new GameObject("WorldHudUI");
            UIPanel panel = node.AddComponent<UIPanel>();
            // Depth and sorting order -2 place this panel below panels with higher values.
            panel.depth = -2;
            panel.useSortingOrder = true;
            panel.sortingOrder = -2;
            node.layer = JalreRia.CameraLayer.Getlayer(JalreRia.CameraLayer.SelfUI);
            UnityEngine.Object.DontDestroyOnLoad(node);
            WorldHudUI = node.transform;
            JalreRia.UISystem.AddToUIRoot(WorldHudUI);

            node = new GameObject("WorldFoot");
            UnityEngine.Object.DontDestroyOnLoad(node);
            WorldFoot = node.transform;

            node = new GameObject("Foot_Yuan");
            UnityEngine.Object.DontDestroyOnLoad(node);
            WorldFoot_Yuan = node.transform;
            WorldFoot_Yuan.SetParent(WorldFoot);

            node = new GameObject("Foot_Fang");
            UnityEngine.Object.DontDestroyOnLoad(node);
            WorldFoot_Fang = node.transform;
            WorldFoot_Fang.SetParent(WorldFoot);

            // Unlike Yuan and Fang, this node is not parented under WorldFoot.
            node = new GameObject("Foot_Wing");
            UnityEngine.Object.DontDestroyOnLoad(node);
            WorldFoot_Wing = node.transform;
        }

        /// <summary>
        /// Creates the dictionary on first use and builds each layer type at most once. Initialize
        /// runs only for a new layer; an existing one is returned unchanged. The key from GetType
        /// equals typeof(T) because the instance comes from new T().
        /// </summary>
        T AddLayerToDict<T>() where T : BaseLayer, new()
        {
            if (m_dictLayer == null)
                m_dictLayer = new Dictionary<System.Type, BaseLayer>();

            BaseLayer layer;
            bool bRtn = m_dictLayer.TryGetValue(typeof(T), out layer);
            if (!bRtn)
            {
                layer = new T();
                layer.Initialize();
                m_dictLayer.Add(layer.GetType(), layer);
            }
            return layer as T;
        }

        public static Transform WorldHudUI;

        public static Transform WorldFoot;
        public static Transform WorldFoot_Yuan;
        public static Transform WorldFoot_Fang;
        public static Transform WorldFoot_Wing;

        public LSGuideManager GuideManager;
        public LoadingUIManager loadingManager;
        public UISceneManager uiSceneManager;
        public static RpcNet manConnect;

        public static HttpManager manHttp;
        //组队管理器
        public static TeamManager ms_TeamMgr;

        private int g_default_nAtliasing;
        public int Default_Atliasing
        {
            get { return g_default_nAtliasing; }
        }

        private int g_nAliasing;
        public int Aliasing
        {
            get { return g_nAliasing; }
        }

        /// <summary>
        /// Order of m_listManager is the order of Update, LateUpdate and Finalized calls: team,
        /// HTTP, UI scene, loading, off-screen effects, cost info.
        /// </summary>
        void CreateAndInitManager()
        {
            pickManager = new GroundPickManager();
            // An existing guide manager is kept along with its messenger.
            if (GuideManager == null)
            {
                GuideManager = new LSGuideManager();
            }
            m_gameTimer = new GameTimer();
            uiEntityManager = new UICityEntityManager();
            // The result of Init is ignored; the steps below run either way.
            if (WwiseManager.Instance.Init())  //整个游戏（生命周期）只执行一次
            {
            }

            LSSingleton<CameraManager>.Instance.Initialization();

            LSSingleton<AudioManager>.Instance.Initialized();
            if (GMManager.CreateInstance() != null)
                GMManager.Instance().Initialization();

            if (AbstractVisual.EffectManager.CreateInstance() != null)
                AbstractVisual.EffectManager.Instance().Initialized();

            if (HitCrackManager.CreateInstance() != null)
                HitCrackManager.Instance().Initialized();


            if (UITimerManager.CreateInstance() != null)
                UITimerManager.Instance().Initialized();

            if (DayTimeManager.CreateInstance() != null)
                DayTimeManager.Instance().Initialized();

            if (GameNoticeManager.CreateInstance() != null)
                GameNoticeManager.Instance().Initialized();

            if (PoolManager.CreateInstance() != null)
                PoolManager.Instance().Initialized();

            if (UIOperateManager.CreateInstance() != null)
                UIOperateManager.Instance().Initialized();

            if (GlobalMessageManager.CreatInstance() != null)
                GlobalMessageManager.Instance().OnStart();

            manConnect = RpcNet.Instance;
            manConnect.Initialized();

            ms_TeamMgr = new TeamManager();
            ms_TeamMgr.Initialized();
            m_listManager.Add(ms_TeamMgr);

            manHttp = new HttpManager();
            manHttp.Initialized();
            m_listManager.Add(manHttp);

            uiSceneManager = new UISceneManager();
            uiSceneManager.Initialized();
            m_listManager.Add(uiSceneManager);

            loadingManager = LoadingUIManager.Instance();
            m_listManager.Add(loadingManager);

            OutScreenEffMgr outScreenEffMgr = new OutScreenEffMgr();
            outScreenEffMgr.Initialized();
            m_listManager.Add(outScreenEffMgr);

            m_listManager.Add(CostInfoOrderManager.Instance);
            // The loops use this count, so managers appended to the list after this point are
            // never updated, late-updated or finalized.
            m_nManagerNum = m_listManager.Count;
        }

        private void DelegateConcentrate()
        {

        }

        private void InputDelegatePipeline()
        {

        }

        private void CollisionDelegatePipeline()
        {

        }

        /// <summary>
        /// The managers in the list are updated only once manConnect is set, which happens in
        /// CreateAndInitManager.
        /// </summary>
        void UpdateManager()
        {
            if (UnityCompManager.Instance() != null)
                UnityCompManager.Instance().Update();

            if (LSSingleton<CameraManager>.Instance != null)
            {
                LSSingleton<CameraManager>.Instance.Update();
            }

            if (LSSingleton<AudioManager>.Instance != null)
            {
                LSSingleton<AudioManager>.Instance.Update();
            }
            if (AbstractVisual.EffectManager.Instance() != null)
            {
                AbstractVisual.EffectManager.Instance().Update();
            }

            if (HitCrackManager.Instance() != null)
            {
                HitCrackManager.Instance().Update();
            }

            if (UITimerManager.Instance() != null)
            {
                UITimerManager.Instance().Update();
            }

            if (DayTimeManager.Instance() != null)
            {
                DayTimeManager.Instance().Update();
            }

            if (GameNoticeManager.Instance() != null)
            {
                GameNoticeManager.Instance().Update();
            }
            if (PoolManager.Instance() != null)
            {
                PoolManager.Instance().Update();
            }

            if (TransfigurationManager.Instance() != null)
            {
                TransfigurationManager.Instance().Update();
            }
            WwiseManager.Instance.Update();
            //update Manager in state

            if (manConnect != null)
            {
                for (int i = 0; i < m_nManagerNum; i++)
                {
                    m_listManager[i].Update();
                }
            }
        }

        Dictionary<System.Type, BaseLayer>.Enumerator m_itor;

        void UpdateLayer()
        {
            if (m_dictLayer == null)
                return;

            // The enumerator is kept in a field. Adding or removing a layer during these updates
            // makes MoveNext throw.
            m_itor = m_dictLayer.GetEnumerator();
            while (m_itor.MoveNext())
            {
                m_itor.Current.Value.Update();
            }
        }

        void LateUpdateManager()
        {
            //update Manager in state

            if (manConnect != null)
            {
                for (int i = 0; i < m_nManagerNum; i++)
                {
                    m_listManager[i].LateUpdate();
                }
            }  

            if (LSSingleton<AudioManager>.Instance != null)
            {
                LSSingleton<AudioManager>.Instance.LateUpdate();
            }
        }

        /// <summary>
        /// The same rule holds here: the layer dictionary must not change while layers run
        /// LateUpdate.
        /// </summary>
        void LateUpdateLayer()
        {
            if (m_dictLayer == null)
                return;

            foreach (BaseLayer layer in m_dictLayer.Values)
            {
                layer.LateUpdate();
            }
        }

        void CreateMainState()
        {
            // GetGameChildStateID and the IsIn state queries use this object with no null check,
            // so they need CreateWorld to have run.
            m_stateGameMain = new GameState_Main((int)GameStateType.GST_GAME_MAIN, null);
            if (m_stateGameMain != null)
            {
                m_stateGameMain.Init();
            }
        }
        void AssetBundleManager_OnAllLoadFinished()
        {
        }

        public void SetHudRootActive(bool bActive)
        {
            if (WorldHudUI != null)
            {
                if (WorldHudUI.gameObject.activeSelf != bActive)
                    WorldHudUI.gameObject.SetActive(bActive);
            }
        }

        public UnityCompManager unityCompManager;
        public ScreenUnit screenUnit;

        /// <summary>
        /// Needs a stage layer in the dictionary; GetLayer returns null otherwise.
        /// </summary>
        public EntityManager GetCurEntityMgr()
        {
            return GetLayer<StageLayer>().GetEntityManager();
        }

        public GroundPickManager pickManager;

        public Copy GetCurCopy()
        {
            return m_layerStage.GetCurCopy();
        }

        public Scene GetCurScene()
        {
            if (GetCurCopy() == null)
                return null;
            return GetCurCopy().GetCurScene();
        }

        //选择角色镜像模式
        //m_bMirror : true( 镜像 ), false( 不镜像 )
        public void SetMirror(bool bMirror)
        {
            // Without an entity manager, m_bMirror keeps its old value and nothing is sent.
            // ms_TeamMgr must already exist.
            EntityManager manager = GetLayer<StageLayer>().GetEntityManager();
            if (manager == null)
                return;

            m_bMirror = bMirror;
            manager.ProcessMsg(DynamicDelegateDefine.SET_MIRROR, bMirror, MsgDispatchDir.FromParentToChild, null, 0);
            ms_TeamMgr.SetShader();
        }

        public bool IsMirror()
        {
            return m_bMirror;
        }

        void DestroyLayer()
        {
            if (m_dictLayer == null)
                return;
            // Layers made later use the earlier ones (the stage layer's entities read the data
            // layer), so they are finalized first.
            List<BaseLayer> listLayer = new List<BaseLayer>(m_dictLayer.Values);
            for (int i = listLayer.Count - 1; i >= 0; --i)
            {
                listLayer[i].Finalized();
            }
        }

        public virtual void Destroy()
        {
            // Listeners are removed first, so no message handler runs on this instance while it is
            // being torn down.
            Global.Messenger.RemoveListener(DgMsgID.ON_START_GAME, StartGame);
            Global.Messenger.RemoveListener(DgMsgID.BATTLE_LOADING_FINISH, BattleLoadingFinish);
            Global.Messenger.RemoveListener<string, Dictionary<string, string>>(DgMsgID.ON_BUG_POINT_STEP, OnBuryPointStep);
            Global.Messenger.RemoveListener(DgMsgID.HIDE_JOY_AND_KEY_SKILL_UI, HideJoyAndKeySkillUI);

            if (m_netMsgRoute != null)
                m_netMsgRoute.OnDestory();
            DestroyLayer();

            if (GMManager.Instance() != null)
                GMManager.Instance().Destroy();

            if (UnityCompManager.Instance() != null)
                UnityCompManager.Instance().Destroy();

            if (AbstractVisual.EffectManager.Instance() != null)
            {
                AbstractVisual.EffectManager.Instance().Destroy();
            }
            if (LSSingleton<CameraManager>.Instance != null)
            {
                LSSingleton<CameraManager>.Instance.Destroy();
            }
            if (LSSingleton<AudioManager>.Instance != null)
            {
                (LSSingleton<AudioManager>.Instance as CAudioManager).Destroy();
            }
            if (HitCrackManager.Instance() != null)
            {
                HitCrackManager.Instance().Destroy();
            }
            if (UITimerManager.Instance() != null)
            {
                UITimerManager.Instance().Destroy();
            }

            if (GameSetManager.Instance() != null)
            {
                GameSetManager.Instance().Destroy();
            }

            if (ShaderManager.Instance() != null)
            {
                ShaderManager.Instance().Destroy();
            }

            if (GameNoticeManager.Instance() != null)
            {
                GameNoticeManager.Instance().Destroy();
            }

            if (GlobalMessageManager.CreatInstance() != null)
            {
                GlobalMessageManager.Instance().Destroy();
            }

            if (TransfigurationManager.Instance() != null)
            {
                TransfigurationManager.Instance().Destroy();
            }

            if (FileSystem.Instance() != null)
                FileSystem.Instance().Destroy();

            if (unityCompManager != null)
            {
                unityCompManager.Destroy();
            }

            // The network is finalized before the listed managers. The list is cleared and
            // released only when manConnect was set.
            if (manConnect != null)
            {
                manConnect.Finalized();

                for (int i = 0; i < m_nManagerNum; i++)
                {
                    m_listManager[i].Finalized();
                }
                m_listManager.Clear();
                m_listManager = null;
            }

            // Runs last, so Instance() keeps returning this object throughout teardown.
            ReleaseInstance();
        }

        /// <summary>
        /// Takes effect on the next Update. With bIsJumpPoint true, set m_vecHeroJumpPoint
        /// beforehand, because the birth point is then not used.
        /// </summary>
        public void SetSwitchSceneParam(ref sPVMParamInfo Info, bool bIsJumpPoint = false)
        {
            m_NextCityParam = Info;
            m_bCanSwitchScene = true;
            m_bIsJumpPoint = bIsJumpPoint;
        }

        public sPVMParamInfo GetLastCityParam()
        {
            return m_LastCityParam;
        }

        public void SetLastCityParam(ref sPVMParamInfo Info)
        {
            m_LastCityParam = Info;
        }

        public void SetLock(bool bLock)
        {
            m_bLock = bLock;
        }

        public Dictionary<int, double> GetEntityAttr(EntityBase entity)
        {
            return null;
        }

        /// <summary>
        /// Members of the local hero team use the local player's master model. Others are looked up
        /// by PlayerGuid, which gives null when unknown.
        /// </summary>
        public MasterModel GetEntityMaster(EntityBase entity)
        {
            if (entity == null)
            {
                return null;
            }
            else  if (ModelLayer.Instance.heroModel.IsMyMember(entity.NetID))
            {
                return ModelLayer.Instance.playerModel.m_MasterModel;
            }
            else
            {
                PlayerCommonInfo playercommonInfo = ModelLayer.Instance.playerOtherListData.GetPlayerCommonInfo(entity.PlayerGuid);
                if (playercommonInfo == null)
                    return null;
                else
                    return playercommonInfo.MasterModelData;
            }
        }

        public CharacterEntity GetCurHero()
        {

            return ms_TeamMgr.GetCurHero();
        }


        public void AddTeamMember()
        {
            ms_TeamMgr.AddTeamMember();
        }

        public GameStateType GetGameChildStateID()
        {
            return m_stateGameMain.GetCurrentChildStateID();
        }

        public bool NeedSync()
        {
            return Config.bNeedSync;
        }

        public void SetNeedSync(bool bNeedSync)
        {
            Config.bNeedSync = bNeedSync;
            Global.Messenger.Broadcast(DgMsgID.UPDATE_SHIP_DATA);
        }

        public bool IsTeam
        {
            set { m_bTeam = value; }
            get { return m_bTeam; }
        }

        public bool InLastInPvm()
        {
            return m_stateGameMain.GetLastChildStateID() == GameStateType.GST_PVM_PLAY;
        }

        public bool IsInPvm()
        {
            return m_stateGameMain.GetCurrentChildStateID() == GameStateType.GST_PVM_PLAY;
        }

        public bool IsInChallenge()
        {
            return m_stateGameMain.GetCurrentChildStateID() == GameStateType.GST_CHALLENGE;
        }

   public bool IsInActive()
        {
            return m_stateGameMain.GetCurrentChildStateID() == GameStateType.GST_ACTIVE_PLAY_ROOM;
        }

        public bool IsInLobby()
        {
            return m_stateGameMain.GetCurrentChildStateID() == GameStateType.GST_LOBBY_ROOM;
        }

        public bool IsInLogin()
        {
            return m_stateGameMain.GetCurrentChildStateID() == GameStateType.GST_LOGIN;
        }

        public bool IsInNewbie()
        {
            return m_stateGameMain.GetCurrentChildStateID() == GameStateType.GST_NEWBIE_PVE;
        }

        public bool IsCreateRole()
        {
            return m_stateGameMain.GetCurrentChildStateID() == GameStateType.GST_CREATROLE;
        }

        //根据状态是否是PVP状态
        public bool IsInPVP()
        {
            return (m_stateGameMain.GetCurrentChildStateID() == GameStateType.GST_PVP_PLAY || m_stateGameMain.GetCurrentChildStateID() == GameStateType.GST_PVP_READY) ||
                m_stateGameMain.GetCurrentChildStateID() == GameStateType.GST_WORLD_BOSS;
        }

        //根据状态是否是PVP状态
        public bool IsInCanotUseMagic()
        {
            return m_stateGameMain.GetCurrentChildStateID() == GameStateType.GST_PVP_READY || m_stateGameMain.GetCurrentChildStateID() == GameStateType.GST_WORLD_BOSS;
        }

        public bool IsInPVR()
        {
            return m_stateGameMain.GetCurrentChildStateID() == GameStateType.GST_PVP_READY;
        }

        public bool IsInAsyncPVP()
        {
            return m_stateGameMain.GetCurrentChildStateID() == GameStateType.GST_ASYNC_PVP;
        }

        public bool IsInQuickRunGame()
        {
            return m_stateGameMain.GetCurrentChildStateID() == GameStateType.GST_QUICK_RUN_GAME;
        }

        //珍珑小游戏
        public bool IsInLobbyRoomNormal()
        {
            return m_stateGameMain.GetCurrentChildStateID() == GameStateType.GST_CHESS_GAME;
        }

        public bool IsInQuickRunCopy()
        {
            return false;
        }

        public GameStateType GetLastGameSubState()
        {
            return m_stateGameMain.GetLastChildStateID();
        }

        /// <summary>
        /// The state is checked first. The copy is queried only inside PVP, and a missing copy
        /// gives false.
        /// </summary>
        public bool IsInPVPNomarl()
        {
            if (!IsInPVP())
                return false;

            Copy copy = GetLayer<StageLayer>().GetCurCopy();
            if (copy == null)
                return false;

            return copy.IsInPvpNormal();
        }

        public bool IsInPvmWaitScore()
        {
            if (!IsInPvm())
                return false;

            Copy copy = GetLayer<StageLayer>().GetCurCopy();
            if (copy == null)
                return false;

            return copy.IsInPvmWaitScore();
        }

        public bool IsInPvmNomarl()
        {
            if (!IsInPvm())
                return false;

            Copy copy = GetLayer<StageLayer>().GetCurCopy();
            if (copy == null)
                return false;

            return copy.IsInPvmNormal();
        }

        //这两个函数分开的原因是剧情中断部分 需要用到这两个判断
        public bool IsInNewbieNomarl()
        {
            if (!IsInNewbie())
                return false;

            Copy copy = GetLayer<StageLayer>().GetCurCopy();
            if (copy == null)
                return false;

            return copy.IsInNewbieNormal();
        }

        /// <summary>
        /// True only in the PVM ready or enter scene state. Any missing link from copy to scene
        /// state gives false.
        /// </summary>
        public bool IsInPVMSceneReady()
        {
            Copy copy = GetLayer<StageLayer>().GetCurCopy();
            if (copy == null)
                return false;

            Scene scene = copy.GetCurScene();
            if (scene == null)
                return false;

            SceneStateCtrl stateCtrl = scene.GetComponent<SceneStateCtrl>();
            if (stateCtrl == null)
                return false;
            if (stateCtrl._sceneState == null)
                return false;

            SceneStateType curState = stateCtrl._sceneState.GetCurrentChildStateID();
            if (curState == SceneStateType.SST_PVM_READY ||
                curState == SceneStateType.SST_ENTER)
                return true;

            return false;
        }

        public bool IsInNewbieCopyState()
        {
            Copy copy = GetLayer<StageLayer>().GetCurCopy();
            if (copy == null)
                return false;

            Scene scene = copy.GetCurScene();
            if (scene == null)
                return false;

            return false;
        }

        public bool IsSecretScene()
        {
            Copy copy = m_layerStage.GetCurCopy();
            if (copy == null)
                return false;
            Scene scene = copy.GetCurScene();
            if (scene == null)
                return false;

            return scene.IsSecretScene();
        }

        public bool IsSceneAllowAI()
        {
            Copy copy = m_layerStage.GetCurCopy();
            if (copy == null)
                return false;
            Scene scene = copy.GetCurScene();
            if (scene == null)
                return false;

            return scene.IsSceneAllowAI();
        }

        public bool IsSceneAllowSwop()
        {
            Copy copy = m_layerStage.GetCurCopy();
            if (copy == null)
                return false;
            Scene scene = copy.GetCurScene();
            if (scene == null)
                return false;

            return scene.IsSceneAllowSwop();
        }

        public bool IsInScenario()
        {
            if (m_CityGame != null)
            {
                return m_CityGame.performManager.bIsInPerform;
            }
            return false;
        }

        /// <summary>
        /// Without a current copy or team collection, the call does nothing and the getters below
        /// return 0.
        /// </summary>
        public void SetPlayerTeamCurEnergy(long PlayerGuid, float value)
        {
            Copy copy = GetCurCopy();
            if (copy == null)
                return;

            TeamCollection collect = copy.GetComponent<TeamCollection>();
            if (collect == null)
                return;

            collect.SetPlayerTeamCurEnergy(PlayerGuid, value);
        }

        public float GetPlayerTeamCurRage(long PlayerGuid)
        {
            Copy copy = GetCurCopy();
            if (copy == null)
                return 0.0f;

            TeamCollection collect = copy.GetComponent<TeamCollection>();
            if (collect == null)
                return 0.0f;

            return collect.GetPlayerTeamCurRage(PlayerGuid);
        }

        public float GetPlayerTeamCurEnergy(long PlayerGuid)
        {
            Copy copy = GetCurCopy();
            if (copy == null)
                return 0.0f;

            TeamCollection collect = copy.GetComponent<TeamCollection>();
            if (collect == null)
                return 0.0f;

            return collect.GetPlayerTeamCurEnergy(PlayerGuid);
        }

        public int GetPlayerTeamMaxEnergy(long PlayerGuid)
        {
            Copy copy = GetCurCopy();
            if (copy == null)
                return 0;

            TeamCollection collect = copy.GetComponent<TeamCollection>();
            if (collect == null)
                return 0;

            return collect.GetPlayerTeamMaxEnergy(PlayerGuid);
        }

        private GameTimer m_gameTimer;

        public GameTimer GetGameTimer()
        {
            return m_gameTimer;
        }

        /// <summary>
        /// Resume always sets the speed to 1, whatever it was before the pause.
        /// </summary>
        public void PauseGame()
        {
            if (m_gameTimer != null)
            {
                m_gameTimer.SetSpeed(0.0f);
            }
        }

        public bool IsPauseGame()
        {
            if (m_gameTimer != null)
            {
                return m_gameTimer.IsPauseGame();
            }
            return false;
        }

        public void StartGame()
        {
            if (m_gameTimer != null)
            {
                m_gameTimer.StartGame();
            }
        }

        public void ResumeGame()
        {
            if (m_gameTimer != null)
            {
                m_gameTimer.SetSpeed(1.0f);
            }
        }

        /// <summary>
        /// This reads the singleton's team flag, not this instance's.
        /// </summary>
        public bool IsInGuildTeamCopy()
        {
            if (Instance().IsTeam)
            {
                MatchModuleModel gameMatch = ModelLayer.Instance.matchModuleModel;
                if (gameMatch.m_curSubMatchType == MatchSubType.TypeGuild)
                return true;
            }
            return false;
        }

        public void ShowTeamUI()
        {
        }

        public void HideTeamUI()
        {
        }

        public void BattleLoadingFinish()
        {
            // The newbie-copy step is reported once, and the flag is cleared so later battle loads
            // do not report it again.
            if (ConfigData.bEnterNewbieCopy)
            {
                BuryPointManager.Instance().Step("Game_Enter_NewbieCopy", null);
                ConfigData.bEnterNewbieCopy = false;
            }
        }

        public void ShowJoyAndKeySkillUI()
        {
            Global.Messenger.Broadcast(DgMsgID.LOCAL_SHOW_UI, "UGUI_JoystickCtrl");
            Global.Messenger.Broadcast(DgMsgID.LOCAL_SHOW_UI, "UINewBattleSkillControl");
        }

        public void HideJoyAndKeySkillUI()
        {
            Global.Messenger.Broadcast(DgMsgID.LOCAL_HIDE_UI, "UGUI_JoystickCtrl");
            Global.Messenger.Broadcast(DgMsgID.LOCAL_HIDE_UI, "UINewBattleSkillControl");
            Global.Messenger.Broadcast(DgMsgID.LOCAL_HIDE_UI, "UIBattleMainCtrl");

            HideOtherGameUI();
        }

        //当游戏结束 战斗结束后  隐藏一些UI
        public void HideOtherGameUI() 
        {
            Global.Messenger.Broadcast(DgMsgID.LOCAL_HIDE_UI, "UIBattleWatchControlCtrl");//buglist:3662

            Global.Messenger.Broadcast(DgMsgID.LOCAL_HIDE_UI, "UITeamFightHeadAndFunCtrl");
            Global.Messenger.Broadcast(DgMsgID.LOCAL_HIDE_UI, "UIFightHeadCtrl");
            Global.Messenger.Broadcast(DgMsgID.LOCAL_HIDE_UI, "UGUIBattleFightHeadCtrl");
            Global.Messenger.Broadcast(DgMsgID.LOCAL_HIDE_UI, "UICopyFunCtrl");
            Global.Messenger.Broadcast(DgMsgID.LOCAL_HIDE_UI, "UILeaveBattleCtrl");
            Global.Messenger.Broadcast(DgMsgID.UI_LEVEL_MAP_CLOSE_BATTLE);
            Global.Messenger.Broadcast(DgMsgID.SHOW_FAIL_PANEL);
            GameUtility.HideLevelSmallMap();
        }

        public bool IsInLimitTimeCopy()
        {
            Copy copy = Instance().GetCurCopy();
            if (copy == null)
                return false;

            eCopyExtraType type = copy.GetCurCopyExtraType();
            if (type == eCopyExtraType.LimitTimeCopy_lose || type == eCopyExtraType.LimitTimeCopy)
                return true;

            return false;
        }

        public bool IsInLimitTimeLoseCopy()
        {
            Copy copy = Instance().GetCurCopy();
            if (copy == null)
                return false;

            eCopyExtraType type = copy.GetCurCopyExtraType();
            if (type == eCopyExtraType.LimitTimeCopy_lose)
                return true;

            return false;
        }

        /// <summary>
        /// Values are unchanged outside async PVP and for any id other than attack, defense and HP.
        /// </summary>
        public double AddAsyncAttrParam(AttrID id, double value)
        {
            if (!IsInAsyncPVP())
                return value;

            switch (id)
            {
                case AttrID.attack:
                    value = DataLayer.Instance.officePkMouduleData.AddAttackParam(value);
                    break;
                case AttrID.def:
                    value = DataLayer.Instance.officePkMouduleData.AddDefenseParam(value);							
                    break;
                case AttrID.hp:
                    value = DataLayer.Instance.officePkMouduleData.AddHpParam(value);
                    break;
            }

            return value;
        }

        public bool InForceSyncCopy()
        {
            // The newbie state always reports false, even when the copy has a force-sync referee.
            if (Instance().IsInNewbie())
            {
                return false;
            }
            else if (GetCurCopy() != null && GetCurCopy().g_ForceSyncReferee != null)
                return true;

            return false;
        }

        /// <summary>
        /// Keeps the text before the first '(' so "1.2.3(456)" becomes "1.2.3". A value without '('
        /// is returned whole, and null or empty is returned unchanged.
        /// </summary>
        public string GetGameShowVersion()
        {
            string version = GameConfig.localShowVersion;

            if (!string.IsNullOrEmpty(version))
            {
                string[] parts = version.Split('(');
                version = parts[0];
            }

            return version;
        }

        public string GetGameVersion()
        {
            string version = GameConfig.localVersion;

            if (!string.IsNullOrEmpty(version))
            {
                string[] parts = version.Split('(');
                version = parts[0];
            }

            return version;
        }

        public void SelecCallBack()
        {
            Global.Messenger.Broadcast(DgMsgID.OnClose_ChangeNameUI);
        }

        public static void StaticPost(string url, byte[] data, Dictionary<string, string> headers)
        {
            try
            {
                // The request starts when the object is built, and its result is never read. Only
                // exceptions thrown by the constructor are caught and logged.
                WWW http = new WWW(url, data, headers);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        private void OnBuryPointStep(string step,Dictionary<string,string> args)
        {
            BuryPointManager.Instance().Step(step, args);
        }

        /// <summary>
        /// Only the stored value and the preference change here. PlayerPrefs.Save writes it to disk
        /// at once.
        /// </summary>
        public void SetAntiAliasing(int nAliasing)
        {
            g_nAliasing = nAliasing;
            PlayerPrefs.SetInt("AntiAliasing", nAliasing);
            PlayerPrefs.Save();
        }

        public int GetCacheNewBieCopyOver()
        {
            // Keys are per player, so player id 1001 uses "NewBieCopyOver1001". A missing key
            // reads as 0. The player model must exist.
            return PlayerPrefs.GetInt("NewBieCopyOver" + this.playerData.m_nPlayerID, 0);
        }

        public void SetCacheNewBieCopyOver()
        {
            // No PlayerPrefs.Save follows, so the value is written by a later save or on
            // application quit.
            PlayerPrefs.SetInt("NewBieCopyOver" + this.playerData.m_nPlayerID, 1);
        }

        public int GetCacheNewBieVideoOver()
        {
            return PlayerPrefs.GetInt("NewBieVideoOver" + this.playerData.m_nPlayerID, 0);
        }

        public void SetCacheNewBieVideoOver()
        {
            PlayerPrefs.SetInt("NewBieVideoOver" + ModelLayer.Instance.playerModel.m_nPlayerID, 1);
        }

        public void SetUsePredict(bool isUse)
        {
            if (isUse)
                PlayerPrefs.SetInt("Setting_UsePredict", 1);
            else
                PlayerPrefs.SetInt("Setting_UsePredict", 0);
        }

        public bool GetUsePredict()
        {
            // A missing key counts as enabled.
            return PlayerPrefs.GetInt("Setting_UsePredict", 1) == 1;
        }

        // 开关Bloom后期
        public bool SwitchBloomEnable()
        {
            // Returns false both when Bloom is missing and when it was just turned off.
            Bloom cityBloom = URP_VolumeManager.instance.GetVolumeComp<Bloom>("Bloom");
            if (cityBloom != null)
            {
                cityBloom.active = !cityBloom.active;
                return cityBloom.active;
            }
            return false;
        }

        static Dictionary<string, ScriptableRendererFeature> m_RendererFeatures;
        /// <summary>
        /// On first use, the map is built through reflection from the non-public rendererFeatures
        /// of the current renderer and cached statically. It is not rebuilt if the pipeline asset
        /// changes. A later feature with the same name overwrites an earlier one, and an unknown
        /// name logs and returns null.
        /// </summary>
        public static ScriptableRendererFeature GetFeature(string name)
        {
            ScriptableRendererFeature feature;
            if (m_RendererFeatures == null)
            {
                m_RendererFeatures = new Dictionary<string, ScriptableRendererFeature>();
                var renderer = URP_asset.scriptableRenderer;
                var property = renderer.GetType().GetProperty("rendererFeatures", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                List<ScriptableRendererFeature> features = (List<ScriptableRendererFeature>)property.GetValue(renderer);
                foreach (var feat in features)
                {
                    m_RendererFeatures[feat.name] = feat;
                }
            }
            if (m_RendererFeatures.TryGetValue(name, out feature))
                return feature;
            else
            {
                LSLog.LogError("<WorldManager.GetFeature> feature is null, name:" + name);
                return null;
            }
        }

        public const string drawSceneRoleFeatureName = "RenderSceneRole";
        public const string drawCharacterDepthFeatureName = "DrawCharacterDepth";
        public const string uiBlurFeatureName = "UIBlurRenderFeature";
        public static UniversalRenderPipelineAsset URP_asset
        {
            get
            {
                // Null when the active pipeline asset is not URP, and GetFeature then fails on
                // first use.
                return GraphicsSettings.renderPipelineAsset as UniversalRenderPipelineAsset;
            }
        }

        public static bool NetDelayLogOpen = true;
        System.Action<ScreenOrientation> OrientationCallBack;
        ScreenOrientation curOrientation;

        public static bool testOpenAtlasDebug = false;
        TimeCounter timeCounter;
        float tmpTime = 0f;

        #region FPS calculate

        public static bool IsShowInputDelay;

        //Calculate FPS
        float frequency = 0.5f; // The update frequency of the fps 
        /// <summary>
        /// Seconds between FPS reports after the first one; it is passed to timeCounter.Reset.
        /// </summary>
        float accum = 0.0f;     // FPS accumulated over the interval
        int frames = 0;         // Frames drawn over the interval
        int nbDecimal = 1;

        string sFPS = "";
        float fFPS = 0.0f;
        #endregion
    }
}
