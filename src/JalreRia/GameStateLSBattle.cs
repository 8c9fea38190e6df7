using System;
using BattleLogic;
using GameData;

namespace JalreRia
{
    /// <summary>
    /// Base of the game states that run a lockstep battle. OnStateBegin takes the battle seed
    /// (parameter[0], an LSBattleSeedData), builds the LSGame and the framework that matches the
    /// state's framework type, and makes them the world's current battle; OnUpdate and
    /// OnLateUpdate drive the framework; OnStateEnd stops it (the subclass destroys it).
    /// </summary>
    public class GameStateLSBattle : GameState
    {
        protected LSFramework lsFramework = null;
        protected LSGame lsGame = null;
        private bool m_bUILoadOK = false;

        public GameStateLSBattle(int stateid, State parent, FrameworkType frameworkType)
            : base(stateid, parent, frameworkType)
        {
        }

        /// <summary>A battle played for real on this client (FT_Real).</summary>
        public GameStateLSBattle(int stateid, State parent)
            : this(stateid, parent, FrameworkType.FT_Real)
        {
        }

        protected override void OnStateBegin(object[] parameter)
        {
            base.OnStateBegin(parameter);
            LSBattleSeedData seed = parameter != null && parameter.Length > 0 ? parameter[0] as LSBattleSeedData : null;
            if (seed == null)
            {
                LSLog.LogError("GameStateLSBattle.OnStateBegin: no LSBattleSeedData given");
                return;
            }
            m_bUILoadOK = false;
            lsGame = new LSGame();
            lsGame.Init(seed, m_frameworkType, CreateDelegate(seed));
            lsFramework = CreateFramework(lsGame);
            WorldManager.Instance().CurLSGame = lsGame;
            WorldManager.Instance().CurFramework = lsFramework;
            lsFramework.Init();
        }

        /// <summary>
        /// Watch and replay states get the watch framework; every other state runs the
        /// single-player framework on this client.
        /// </summary>
        protected virtual LSFramework CreateFramework(LSGame game)
        {
            if (m_frameworkType == FrameworkType.FT_Watch || m_frameworkType == FrameworkType.EFW_LookOn || m_frameworkType == FrameworkType.EFW_Video)
            {
                return new LSFramework_Watch(game);
            }
            return new LSFramework_Singleplayer(game);
        }

        /// <summary>
        /// The delegate kind of the battle, which picks its event handlers: the practice state
        /// gets the practice delegate; otherwise the seed's copy kind decides (team fights, free
        /// fights, arenas, the peak tournament, world bosses, trials, the stand-alone combat test),
        /// and every other copy is PvE.
        /// </summary>
        protected virtual LSGameDelegate CreateDelegate(LSBattleSeedData seed)
        {
            if (m_frameworkType == FrameworkType.FT_Practice)
            {
                return new LSDelegate_Practice();
            }
            switch ((CopyAndSceneType)seed.copySceneType)
            {
                case CopyAndSceneType.SceneTeamFight:
                case CopyAndSceneType.BattleTeam:
                    return new LSDelegate_Team();
                case CopyAndSceneType.FreeFight:
                    return new LSDelegate_FreeFight();
                case CopyAndSceneType.FreeFight22:
                    return new LSDelegate_FreeFight_2v2();
                case CopyAndSceneType.MoBaBattle3v3:
                    return new LSDelegate_Moba();
                case CopyAndSceneType.Arena:
                case CopyAndSceneType.OmegaArena:
                case CopyAndSceneType.Battle1v1:
                case CopyAndSceneType.Battle2v2:
                case CopyAndSceneType.Battle3v3:
                case CopyAndSceneType.Battle5v5:
                case CopyAndSceneType.RaidPvp:
                case CopyAndSceneType.PvpEquip:
                    return new LSDelegate_Pvp();
                case CopyAndSceneType.PeakTopLast:
                    return new LSDelegate_TSports();
                case CopyAndSceneType.WorldBoss:
                case CopyAndSceneType.WorldBossEx:
                    return new LSDelegate_BossWar();
                case CopyAndSceneType.Trial:
                    return new LSDelegate_Challenge();
                case CopyAndSceneType.CPYSCE_COMBATTEST:
                    return new LSDelegate_StandAlone();
            }
            if (m_frameworkType == FrameworkType.FT_Watch || m_frameworkType == FrameworkType.EFW_LookOn || m_frameworkType == FrameworkType.EFW_Video)
            {
                // Watched and replayed copies report nothing: they get the team watch and video handlers.
                return new LSDelegate_Team();
            }
            return new LSDelegate_Pvm();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            // The scene preload waits for the battle's UI: it is told once the panels opened
            // so far have loaded.
            if (!m_bUILoadOK && lsGame != null && UISystem.LoadUIOK())
            {
                m_bUILoadOK = true;
                Global.Messenger.Broadcast(DgMsgID.MSG_LS_ALL_UI_LOAD_OK);
            }
            if (lsFramework != null)
            {
                lsFramework.Update();
            }
        }

        protected override void OnLateUpdate()
        {
            base.OnLateUpdate();
            if (lsFramework != null)
            {
                lsFramework.LateUpdate();
            }
        }

        protected override void OnStateEnd()
        {
            if (lsFramework != null)
            {
                lsFramework.Shutdown();
            }
            if (WorldManager.Instance().CurLSGame == lsGame)
            {
                WorldManager.Instance().CurLSGame = null;
                WorldManager.Instance().CurFramework = null;
            }
            lsGame = null;
            base.OnStateEnd();
        }
    }
}
