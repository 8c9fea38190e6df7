using System;
using System.Collections.Generic;
using GameData;

namespace BattleLogic
{
    /// <summary>Battle debug log: writes a line when the logger is enabled.</summary>
    public class LSGameLogManager
    {
        public void LogDebug(GameLogModule module, string strLog)
        {
            if (LSLogger.ENABLE_DEBUGLOG)
            {
                LSLog.Log("[" + module + "] " + strLog);
            }
        }

        public void LogDebug(string strLog)
        {
            LogDebug(GameLogModule.DebugNoFlag, strLog);
        }

        /// <summary>Logs a line stamped with the world's frame index.</summary>
        public void LogDebug(string strLog, LSEntityWorld world)
        {
            LogDebug(GameLogModule.DebugNoFlag, string.Format("Frame:{0} {1}", world != null ? world.GetFrameIndex() : 0, strLog));
        }

        /// <summary>Logs the text formatted with args, prefixed with the time of day in ms.</summary>
        public void LogDebugTimeFormat(string format, object[] args, GameLogModule module)
        {
            string text = args != null && args.Length > 0 ? string.Format(format, args) : format;
            LogDebug(module, DateTime.Now.ToString("HH:mm:ss.fff") + " " + text);
        }
    }

    /// <summary>Heartbeat settings of the battle connection (0 = no heartbeat).</summary>
    public class LSNetworkStatus
    {
        public int HEART_BEAT_MS = 3000;
    }

    /// <summary>Per-battle counters the lobby resets when a new battle starts.</summary>
    public class LSDataRecordManager
    {
        private readonly Dictionary<string, long> m_dictRecord = new Dictionary<string, long>();

        public void AddRecord(string key, long value)
        {
            long old;
            m_dictRecord.TryGetValue(key, out old);
            m_dictRecord[key] = old + value;
        }

        public long GetRecord(string key)
        {
            long value;
            return m_dictRecord.TryGetValue(key, out value) ? value : 0;
        }

        public void ResetDataReacord()
        {
            m_dictRecord.Clear();
            m_listOperate.Clear();
        }

        private readonly List<KeyValuePair<int, int>> m_listOperate = new List<KeyValuePair<int, int>>();

        /// <summary>Records one battle input (hero template and input id) for the battle report.</summary>
        public void AddBattleOperateData(int templateID, int input)
        {
            m_listOperate.Add(new KeyValuePair<int, int>(templateID, input));
            AddRecord("operate_" + input, 1);
        }

        public List<KeyValuePair<int, int>> GetBattleOperateData()
        {
            return m_listOperate;
        }
    }

    /// <summary>Model data (collision and bone files) read for the battle, cached by model name.</summary>
    public class LSDataCollection
    {
        private readonly Dictionary<string, byte[]> m_dictModelData = new Dictionary<string, byte[]>();

        /// <summary>
        /// Reader over the model's data file "modeldata/&lt;name&gt;", loaded once; null when the
        /// file is missing.
        /// </summary>
        public System.IO.BinaryReader GetModelReader(string modelName)
        {
            byte[] data;
            if (!m_dictModelData.TryGetValue(modelName, out data))
            {
                UnityEngine.TextAsset asset = UnityEngine.Resources.Load("modeldata/" + modelName) as UnityEngine.TextAsset;
                data = asset != null ? asset.bytes : null;
                m_dictModelData[modelName] = data;
            }
            return data != null ? new System.IO.BinaryReader(new System.IO.MemoryStream(data)) : null;
        }

        public void Clear()
        {
            m_dictModelData.Clear();
        }
    }

    /// <summary>
    /// Deterministic random numbers of the battle (same seed, same sequence on every client):
    /// a 32-bit linear congruential generator.
    /// </summary>
    public class LSRandom
    {
        private uint m_nSeed;

        public LSRandom(int seed)
        {
            m_nSeed = (uint)seed;
        }

        public int Next()
        {
            m_nSeed = m_nSeed * 1103515245u + 12345u;
            return (int)((m_nSeed >> 16) & 0x7FFF);
        }

        /// <summary>Whole number from min (inclusive) to max (exclusive).</summary>
        public int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return min + Next() % (max - min);
        }
    }

    /// <summary>Fight score of each player, by player guid.</summary>
    public class LSScoreManager
    {
        private readonly Dictionary<long, int> m_dictScore = new Dictionary<long, int>();

        public void AddPlayerGameScore(long playerGUID, int score)
        {
            int old;
            m_dictScore.TryGetValue(playerGUID, out old);
            m_dictScore[playerGUID] = old + score;
        }

        public int GetPlayerGameScore(long playerGUID)
        {
            int score;
            return m_dictScore.TryGetValue(playerGUID, out score) ? score : 0;
        }
    }

    /// <summary>
    /// Fight clock counted in lockstep frames from the start of the fight. When the match the
    /// seed names has a time limit, the battle ends undecided (Draw) once the limit is reached.
    /// </summary>
    public class LSMatchFightTimer
    {
        private LSGame m_game;
        private int m_nStartFrame;
        private int m_nCurFrame;
        private int m_nLimitFrame;
        private bool m_bRunning;

        public bool IsRunning
        {
            get { return m_bRunning; }
        }

        public void Start(LSGame game)
        {
            m_game = game;
            m_nStartFrame = game.GetFrameIndex();
            m_nCurFrame = m_nStartFrame;
            int limitSeconds = game.BattleSeedData != null && DataLayer.Instance != null && DataLayer.Instance.matchModuleData != null
                ? DataLayer.Instance.matchModuleData.GetMatchLimitTime(game.BattleSeedData.matchmakingID) : 0;
            m_nLimitFrame = limitSeconds * Math.Max(1, (int)libLockstep.Config.FRAME_RATE);
            m_bRunning = true;
        }

        public void Stop()
        {
            m_bRunning = false;
        }

        public void UpdateLockstep()
        {
            if (m_bRunning)
            {
                m_nCurFrame++;
                if (m_nLimitFrame > 0 && GetPassingFrame() >= m_nLimitFrame)
                {
                    LSLog.Log("LSMatchFightTimer: the match time is up at frame " + m_nCurFrame);
                    m_game.GameOver(LSGame.GameOverResult.Draw);
                }
            }
        }

        public int GetPassingFrame()
        {
            return m_nCurFrame - m_nStartFrame;
        }

        public int GetPassingTimeToSecond()
        {
            return GetPassingFrame() / Math.Max(1, (int)libLockstep.Config.FRAME_RATE);
        }
    }

    /// <summary>Ground height of the battle scene (flat ground at the scene's base height).</summary>
    public class LSGroundPickManager
    {
        public long BaseHeight;

        /// <summary>Height of the ground under pos; pos.y is set to it as well.</summary>
        public long CalculatePointHeight(ref LSVector pos)
        {
            pos.y = BaseHeight;
            return BaseHeight;
        }
    }

    /// <summary>The battle's copy, level and match kind, taken from the seed.</summary>
    public class LSGameModel
    {
        /// <summary>Frame the logic is on (kept in step by LSGame).</summary>
        public int CurFrameIndex;
        public int CopyID;
        public int LevelID;
        public GameData.MatchType matchType;

        public void Init(LSBattleSeedData seed)
        {
            if (seed == null)
            {
                return;
            }
            CopyID = seed.copyID;
            LevelID = seed.levelID;
            matchType = (GameData.MatchType)seed.type;
        }
    }

    /// <summary>Scenario (story) triggers of a battle; its state is broadcast to the UI side.</summary>
    public class LSScenarioManager
    {
        private readonly LSGame m_game;
        private bool m_bRegistered;
        private bool m_bActive;
        private int m_nScenarioID;

        public int CurScenarioID
        {
            get { return m_nScenarioID; }
        }

        public LSScenarioManager(LSGame game)
        {
            m_game = game;
        }

        public bool IsActive
        {
            get { return m_bActive; }
        }

        public void RegisterEvents()
        {
            m_bRegistered = true;
        }

        public void UnRegisterEvents()
        {
            m_bRegistered = false;
            m_bActive = false;
        }

        /// <summary>
        /// Starts a scenario (triggerType says what started it: 0 = guide step): AI pauses and the
        /// UI hears DgMsgID_ScenarioStateChanged(true).
        /// </summary>
        public void OnStartScenarioTrigger(int triggerType, int scenarioID)
        {
            if (!m_bRegistered)
            {
                return;
            }
            m_bActive = true;
            m_nScenarioID = scenarioID;
            if (m_game.Main_EntityWorld != null)
            {
                m_game.Main_EntityWorld.EntityCollection.SetAllEntityAIPause(true);
            }
            Global.Messenger.Broadcast<bool>(DgMsgID.DgMsgID_ScenarioStateChanged, true);
        }

        /// <summary>Ends the running scenario and resumes the AI.</summary>
        public void HideScenario()
        {
            if (!m_bActive)
            {
                return;
            }
            m_bActive = false;
            if (m_game.Main_EntityWorld != null)
            {
                m_game.Main_EntityWorld.EntityCollection.SetAllEntityAIPause(false);
            }
            Global.Messenger.Broadcast<bool>(DgMsgID.DgMsgID_ScenarioStateChanged, false);
        }
    }
}
