using System;
using System.Collections.Generic;
using GameData;
using JalreRia;

namespace BattleLogic
{
    /// <summary>
    /// How the current lockstep frame is being run: a normal forward frame, a rollback replay
    /// (reverting to a confirmed frame) or a simulated prediction frame.
    /// </summary>
    public enum PredictUpdateType
    {
        Frame_Update_Normal = 0,
        Frame_Update_Rever = 1,
        Frame_Update_Simulate = 2,
    }

    /// <summary>
    /// One lockstep battle: the seed it started from, the logic entity world, the frame counter,
    /// the current copy and scene, the delegate that reports game events to the UI side and the
    /// framework that drives the frames.
    /// </summary>
    public class LSGame
    {
        public enum GameOverResult
        {
            None = 0,
            Win = 1,
            Lose = 2,
            Draw = 3,
            Passed = 4,
            RESULT_VITORY = Win,
            RESULT_FAILED = Lose,
        }

        #region 数据
        private LSBattleSeedData m_battleSeedData = null;
        private int m_nFrameIndex = 0;
        private bool m_bEnableInputCommand = true;
        private bool m_bStarted = false;

        public LSFramework lsFramework = null;
        public LSGameDelegate delegateStatic = null;
        public LSDelegateContainer delegateContainer = null;
        public AbstractVisual.LSGameInputHelper lsGameInputHelper = null;
        public LSNetworkStatus networkStatus = new LSNetworkStatus();
        public LSScenarioManager scenarioManager = null;
        public LSGameLogManager gameLogManager = new LSGameLogManager();
        public LSGameLogManager DebugLogger;
        public LSDataRecordManager dataRecordManager = new LSDataRecordManager();
        public LSDataCollection DataCollection = new LSDataCollection();
        public LSScoreManager ScoreManager = new LSScoreManager();
        public LSMatchFightTimer MatchFightTimer = new LSMatchFightTimer();
        public LSGroundPickManager GroundPickManager = new LSGroundPickManager();
        public LSRandom GlobalRandom = new LSRandom(0);

        public CopyAndSceneType seedType = CopyAndSceneType.None;
        public FrameworkType frameworkType = FrameworkType.FT_Real;
        public PredictUpdateType curUpdateType = PredictUpdateType.Frame_Update_Normal;
        public GameOverResult gameResult = GameOverResult.None;
        public bool m_bIsOfflinePk = false;

        /// <summary>Logic world: the authoritative entities the frames update.</summary>
        public LSEntityWorld Main_EntityWorld = null;
        /// <summary>World the visuals follow; the same as the logic world when nothing predicts.</summary>
        public LSEntityWorld Visual_EntityWorld = null;

        public LSCopy CurCopy = null;
        /// <summary>Loads the scene and battle assets (made by the class factory).</summary>
        public AbstractVisual.LSScenePreLoad ScenePreLoad = null;
        /// <summary>Ground warnings of the battle (made by the class factory).</summary>
        public AbstractVisual.LSWarningEffectManager WarningEffectManager = null;
        /// <summary>Scene guide (tutorial) of the battle (made by the class factory).</summary>
        public LSSceneGuideCtrlComp SceneGuideCtrl = null;
        private bool m_bLoadFinished = false;
        public LSGameModel GameModel = new LSGameModel();
        #endregion

        public LSGame()
        {
            DebugLogger = gameLogManager;
            scenarioManager = new LSScenarioManager(this);
        }

        #region 属性
        public LSBattleSeedData BattleSeedData
        {
            get { return m_battleSeedData; }
        }

        public LSScene CurScene
        {
            get { return CurCopy != null ? CurCopy.CurScene : null; }
        }

        public int FrameIndex
        {
            get { return m_nFrameIndex; }
        }

        public bool IsStarted
        {
            get { return m_bStarted; }
        }

        /// <summary>Input is taken only while the game runs and input has not been switched off.</summary>
        public bool IsCanInputCommand
        {
            get { return m_bStarted && m_bEnableInputCommand && gameResult == GameOverResult.None; }
        }

        public bool EnableInputCommand
        {
            get { return m_bEnableInputCommand; }
            set { m_bEnableInputCommand = value; }
        }
        #endregion

        #region 生命周期
        /// <summary>
        /// Sets the battle up from its seed: the seed type, the logic world with one player team
        /// per seat, and the copy whose first scene the battle starts in.
        /// </summary>
        public void Init(LSBattleSeedData seed, FrameworkType type, LSGameDelegate gameDelegate)
        {
            m_battleSeedData = seed;
            frameworkType = type;
            seedType = seed != null ? (CopyAndSceneType)seed.copySceneType : CopyAndSceneType.None;
            m_nFrameIndex = 0;
            gameResult = GameOverResult.None;
            curUpdateType = PredictUpdateType.Frame_Update_Normal;

            GameModel.Init(seed);
            GlobalRandom = new LSRandom(seed != null ? seed.randomSeed : 0);
            Main_EntityWorld = new LSEntityWorld(this);
            Visual_EntityWorld = Main_EntityWorld;
            if (seed != null)
            {
                Main_EntityWorld.PlayerTeamManager.InitTeams(seed);
            }
            CurCopy = new LSCopy(this, seed != null ? seed.copyID : 0);

            delegateStatic = gameDelegate;
            if (delegateStatic != null)
            {
                delegateStatic.Init(this);
                delegateContainer = LSDelegateContainerFactory.CreateContainer(this, delegateStatic, seedType, type);
                if (delegateContainer != null)
                {
                    delegateContainer.RegisterEvents();
                }
            }
            if (AbstractVisual.LSClassFactory.Instance != null)
            {
                lsGameInputHelper = AbstractVisual.LSClassFactory.Instance.CreateClass<AbstractVisual.LSGameInputHelper>(this);
                ScenePreLoad = AbstractVisual.LSClassFactory.Instance.CreateClass<AbstractVisual.LSScenePreLoad>(this);
                WarningEffectManager = AbstractVisual.LSClassFactory.Instance.CreateClass<AbstractVisual.LSWarningEffectManager>(this);
                SceneGuideCtrl = AbstractVisual.LSClassFactory.Instance.CreateClass<LSSceneGuideCtrlComp>(this);
                if (CurCopy.CurScene != null)
                {
                    CurCopy.CurScene.SceneAnimator = AbstractVisual.LSClassFactory.Instance.CreateClass<AbstractVisual.LSSceneAnimator>(CurCopy.CurScene);
                }
            }
            m_bLoadFinished = false;
            if (ScenePreLoad != null)
            {
                ScenePreLoad.OnLoadFinished += OnScenePreLoadFinished;
                if (seed != null)
                {
                    ScenePreLoad.LoadSceneCommonAsset(seed.copyID);
                    ScenePreLoad.StartSceneLoad(seed.levelID);
                }
            }
            else
            {
                // Without a visual side there is nothing to load: the heroes are made at once.
                CreateAllPlayerHero();
                m_bLoadFinished = true;
            }
        }

        public bool IsLoadFinished
        {
            get { return m_bLoadFinished; }
        }

        /// <summary>Drives the scene preload until it reports that everything is loaded.</summary>
        public void UpdateLoad()
        {
            if (!m_bLoadFinished && ScenePreLoad != null)
            {
                ScenePreLoad.Update();
            }
        }

        private void OnScenePreLoadFinished()
        {
            m_bLoadFinished = true;
            if (lsFramework != null)
            {
                lsFramework.LoadFinished();
            }
        }

        /// <summary>Starts frame counting; the framework calls it once loading has finished.</summary>
        public void StartGame()
        {
            m_bStarted = true;
            MatchFightTimer.Start(this);
            if (SceneGuideCtrl != null)
            {
                SceneGuideCtrl.Active();
            }
            if (delegateStatic != null)
            {
                delegateStatic.ReqStartFightCountDown(false);
                delegateStatic.ReqShowFightContrlUI();
            }
        }

        public int GetFrameIndex()
        {
            return m_nFrameIndex;
        }

        /// <summary>Advances the frame counter by one lockstep frame.</summary>
        public void UpdateFrameIndex()
        {
            m_nFrameIndex++;
            GameModel.CurFrameIndex = m_nFrameIndex;
        }

        /// <summary>
        /// Runs one lockstep frame: queued commands are applied, every entity and the scene are
        /// updated, the fight clock advances and the container reacts to the new state.
        /// </summary>
        public void UpdateLockstep()
        {
            if (Main_EntityWorld == null)
            {
                return;
            }
            Main_EntityWorld.UpdateLockstep(m_nFrameIndex);
            if (CurCopy != null)
            {
                CurCopy.UpdateLockstep();
            }
            MatchFightTimer.UpdateLockstep();
            if (WarningEffectManager != null)
            {
                WarningEffectManager.UpdateLockstep();
            }
            if (SceneGuideCtrl != null)
            {
                SceneGuideCtrl.UpdateLockstep();
            }
            if (delegateContainer != null)
            {
                delegateContainer.OnUpdate();
            }
        }

        /// <summary>
        /// Ends the battle once with the given result; the delegate reports it to the registered
        /// container (settlement, UI).
        /// </summary>
        public void GameOver(GameOverResult result)
        {
            if (gameResult != GameOverResult.None)
            {
                return;
            }
            MatchFightTimer.Stop();
            if (delegateStatic != null)
            {
                delegateStatic.GameOver(result);
            }
            if (gameResult == GameOverResult.None)
            {
                gameResult = result;
            }
        }

        public void Destroy()
        {
            if (delegateContainer != null)
            {
                delegateContainer.UnRegisterEvents();
                LSDelegateContainerFactory.DestroyContainer(delegateContainer);
                delegateContainer = null;
            }
            if (CurCopy != null)
            {
                CurCopy.Destroy();
                CurCopy = null;
            }
            if (Main_EntityWorld != null)
            {
                Main_EntityWorld.Destroy();
                Main_EntityWorld = null;
                Visual_EntityWorld = null;
            }
            if (SceneGuideCtrl != null)
            {
                SceneGuideCtrl.Deactive();
                SceneGuideCtrl = null;
            }
            if (WarningEffectManager != null)
            {
                WarningEffectManager.Destroy();
                WarningEffectManager = null;
            }
            if (ScenePreLoad != null)
            {
                ScenePreLoad.OnLoadFinished -= OnScenePreLoadFinished;
                ScenePreLoad.Destroy();
                ScenePreLoad = null;
            }
            DataCollection.Clear();
            m_bStarted = false;
        }
        #endregion

        #region 辅助
        /// <summary>
        /// Creates the hero entity of every player seed that has none yet (called when the scene
        /// preload has finished).
        /// </summary>
        public void CreateAllPlayerHero()
        {
            if (Main_EntityWorld == null || m_battleSeedData == null)
            {
                return;
            }
            for (int i = 0; i < m_battleSeedData.listPlayerSeeds.Count; i++)
            {
                Main_EntityWorld.PlayerTeamManager.CreatePlayerHero(m_battleSeedData.listPlayerSeeds[i]);
            }
        }

        /// <summary>True while a rollback or prediction frame is being re-run.</summary>
        public bool IsInRollbackRange()
        {
            return curUpdateType != PredictUpdateType.Frame_Update_Normal;
        }

        /// <summary>Points the camera at the local player's entity of the given world.</summary>
        public void CheckSelfCamera(LSEntityWorld world, bool immediately)
        {
            if (world == null || world.EntitySelf == null || delegateStatic == null)
            {
                return;
            }
            delegateStatic.OnCameraFollow(immediately, world.EntitySelf.SeatIndex);
        }

        /// <summary>Clears every key-up flag the input helper collected this frame.</summary>
        public void ResetKeyBoardKeyUp()
        {
            if (lsGameInputHelper != null)
            {
                lsGameInputHelper.ResetKeyUp();
            }
        }

        /// <summary>Log line of the watch (spectate) connection flow.</summary>
        public static void WatchLog(string strLog)
        {
            LSLog.Log("[Watch] " + strLog);
        }
        #endregion
    }
}
