using System;
using System.Collections.Generic;
using GameData;

namespace BattleLogic
{
    /// <summary>
    /// Drives a lockstep battle: each engine update it hands the elapsed time to OnUpdate (the
    /// subclass decides how many frames to run) and then raises OnVisualUpdate with the time
    /// left over, so visuals can interpolate between logic frames.
    /// </summary>
    public abstract class LSFramework : IMsgPipe
    {
        protected LSGame game;
        protected double elapseTime = 0;
        protected bool isFrameChasing = true;
        protected bool bStopLockstep = false;
        private bool m_bInited = false;
        private bool m_bLoadFinished = false;
        private bool m_bShutdown = false;

        /// <summary>Leftover time (seconds) that counts as predicted; visuals lerp no further back.</summary>
        public double predictElapseTime = 0;
        public LSGameInput GameInput;

        public event Action<double> OnVisualUpdate;
        public event Action OnVisualLateUpdate;

        protected LSFramework(LSGame _game)
        {
            game = _game;
            GameInput = new LSGameInput(this);
            if (game != null)
            {
                game.lsFramework = this;
            }
        }

        public LSGame Game
        {
            get { return game; }
        }

        public double ElapseTime
        {
            get { return elapseTime; }
        }

        public bool IsStopLockstep
        {
            get { return bStopLockstep; }
            set { bStopLockstep = value; }
        }

        #region 生命周期
        public void Init()
        {
            if (m_bInited)
            {
                return;
            }
            m_bInited = true;
            OnInit();
        }

        /// <summary>Starts the fight: the game starts counting frames from now.</summary>
        protected void StartGame()
        {
            elapseTime = 0;
            if (game != null)
            {
                game.StartGame();
            }
        }

        /// <summary>The scene and entity preload finished: the framework may run frames.</summary>
        public void LoadFinished()
        {
            if (m_bLoadFinished)
            {
                return;
            }
            m_bLoadFinished = true;
            OnLoadFinished();
        }

        /// <summary>One engine update: run the logic frames, then the visual update.</summary>
        public void Update()
        {
            if (!m_bInited || m_bShutdown)
            {
                return;
            }
            OnAlwaysUpdate();
            if (game == null)
            {
                return;
            }
            game.UpdateLoad();
            if (!game.IsStarted)
            {
                return;
            }
            if (game.lsGameInputHelper != null)
            {
                game.lsGameInputHelper.Update();
            }
            double left = OnUpdate();
            if (OnVisualUpdate != null)
            {
                OnVisualUpdate(left);
            }
            if (game.Visual_EntityWorld != null)
            {
                game.Visual_EntityWorld.UpdateVisual();
            }
        }

        public void LateUpdate()
        {
            if (!m_bInited || m_bShutdown)
            {
                return;
            }
            if (OnVisualLateUpdate != null)
            {
                OnVisualLateUpdate();
            }
            if (game != null && game.Visual_EntityWorld != null)
            {
                game.Visual_EntityWorld.LateUpdateVisual();
            }
        }

        public void Shutdown()
        {
            if (m_bShutdown)
            {
                return;
            }
            m_bShutdown = true;
            OnShutdown();
        }

        public override void Destroy()
        {
            Shutdown();
            OnDestory();
            OnVisualUpdate = null;
            OnVisualLateUpdate = null;
            if (game != null)
            {
                game.Destroy();
                game = null;
            }
            base.Destroy();
        }
        #endregion

        #region 子类
        protected abstract void OnInit();
        protected abstract void OnDestory();
        protected abstract void OnShutdown();
        /// <summary>Runs the logic frames this update covers and returns the unused time (seconds).</summary>
        protected abstract double OnUpdate();
        protected abstract void OnLoadFinished();
        protected abstract void OnAlwaysUpdate();

        public virtual double GetEngineDeltaTime()
        {
            return UnityEngine.Time.deltaTime;
        }

        public abstract void InputCommand(Command cmd, bool highPriority = false, bool mustInputCmd = false, bool sendNow = false);

        public virtual void StartLostRateTest()
        {
        }

        public virtual void SaveVideo()
        {
        }

        /// <summary>Sends this client's frame state (a check value of the frame) to the server.</summary>
        public virtual void SendFrameState(bool bForce)
        {
        }

        public virtual void SendFrameStateNet(object state)
        {
        }
        #endregion

        /// <summary>Queues the "scene preloaded" command so every client starts on the same frame.</summary>
        protected void InputPreloadSceneFinishCommand()
        {
            Command cmd = new Command();
            cmd.type = (byte)Command_Type.PreloadSceneFinish;
            InputCommand(cmd, true, true, true);
        }
    }

    /// <summary>
    /// Turns UI stick and skill button events into commands for the framework.
    /// </summary>
    public class LSGameInput
    {
        private readonly LSFramework m_framework;
        private readonly Command m_command = new Command();

        public LSGameInput(LSFramework framework)
        {
            m_framework = framework;
        }

        /// <summary>Stick moved to angle (degrees); released sends the stop command (-1).</summary>
        public void OnjoyStickChange(int angle, bool released)
        {
            m_command.Reset();
            m_command.type = (byte)Command_Type.Joystick;
            m_command.moveAngle = released ? -1 : angle;
            m_framework.InputCommand(m_command);
        }

        /// <summary>A skill button of the UI was pressed (or released).</summary>
        public void OnUIKeySkill(int inputID, bool press)
        {
            m_command.Reset();
            m_command.type = (byte)Command_Type.Keyboard_KeyUp;
            m_command.input = (ushort)inputID;
            m_command.isKeyPress = press;
            m_framework.InputCommand(m_command, true);
        }
    }

    /// <summary>
    /// Framework of a watched (or replayed) battle: frames come from a recorded or relayed
    /// frame list and are played at the battle's frame rate; the viewer sends no commands.
    /// </summary>
    public class LSFramework_Watch : LSFramework
    {
        private readonly Queue<cs_relay.CSFrame> m_queFrames = new Queue<cs_relay.CSFrame>();
        private int m_nPlayedFrames;
        private int m_nLostFrames;

        public LSFramework_Watch(LSGame game) : base(game)
        {
            game.networkStatus.HEART_BEAT_MS = 0;
        }

        public void AddFrames(IEnumerable<cs_relay.CSFrame> frames)
        {
            foreach (cs_relay.CSFrame frame in frames)
            {
                m_queFrames.Enqueue(frame);
            }
        }

        protected override void OnInit()
        {
            StartGame();
        }

        protected override void OnDestory()
        {
            m_queFrames.Clear();
        }

        protected override void OnShutdown()
        {
        }

        /// <summary>Plays one stored frame per frame time while frames are available.</summary>
        protected override double OnUpdate()
        {
            elapseTime += GetEngineDeltaTime();
            while (elapseTime > libLockstep.Config.FRAME_TIME)
            {
                if (m_queFrames.Count == 0)
                {
                    m_nLostFrames++;
                    break;
                }
                elapseTime -= libLockstep.Config.FRAME_TIME;
                cs_relay.CSFrame frame = m_queFrames.Dequeue();
                for (int i = 0; i < frame.commands.Count; i++)
                {
                    game.Main_EntityWorld.CommandManager.InputCommand(frame.commands[i].ToCommand(), frame.commands[i].seatIndex);
                }
                if (!bStopLockstep)
                {
                    game.UpdateFrameIndex();
                    game.UpdateLockstep();
                }
                m_nPlayedFrames++;
            }
            return elapseTime;
        }

        protected override void OnLoadFinished()
        {
        }

        protected override void OnAlwaysUpdate()
        {
        }

        /// <summary>Watchers never input commands.</summary>
        public override void InputCommand(Command cmd, bool highPriority = false, bool mustInputCmd = false, bool sendNow = false)
        {
        }

        /// <summary>Writes how many frames were played and how often the stream ran dry.</summary>
        public void ReportWatchLog()
        {
            LSGame.WatchLog(string.Format("played frames:{0} waiting updates:{1} queued:{2}", m_nPlayedFrames, m_nLostFrames, m_queFrames.Count));
        }
    }
}
