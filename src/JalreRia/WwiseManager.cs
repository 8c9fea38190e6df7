using System.Collections.Generic;
using BattleLogic;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Sound through Wwise: 2D sounds on a listener-side emitter, 3D sounds on pooled emitters
    /// (Spawn / Recovery), one background music and one scenario music at a time (a new one stops
    /// the old), and the game parameters (RTPC) the mixes read. Init runs once per game.
    /// </summary>
    public class WwiseManager
    {
        private static WwiseManager s_Instance;

        public static WwiseManager Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new WwiseManager();
                return s_Instance;
            }
        }

        public static WwiseManager GetInstance()
        {
            return Instance;
        }

        private bool m_bInit = false;
        private GameObject m_root;
        private WwiseObjectPool m_pool;
        private WwiseEmitter m_globalEmitter;
        private WwiseEmitter m_bgmEmitter;
        private uint m_nBgmPlayingID = 0;
        private string m_strBgm = string.Empty;
        private uint m_nScenarioPlayingID = 0;
        private string m_strScenarioBgm = string.Empty;
        private readonly Dictionary<string, float> m_dictRTPC = new Dictionary<string, float>();
        private WwiseEventListener m_eventListener;

        /// <summary>
        /// Makes the sound root, the emitter pool, the 2D and music emitters and the battle's
        /// event listener; false when it already ran.
        /// </summary>
        public bool Init()
        {
            if (m_bInit)
                return false;
            m_bInit = true;

            m_root = new GameObject("WwiseRoot");
            Object.DontDestroyOnLoad(m_root);
            m_pool = new WwiseObjectPool(m_root.transform);
            m_globalEmitter = WwiseEmitter.CreateEmitter(m_root.transform, "GlobalEmitter");
            m_globalEmitter.state = eEmitterState.Used;
            m_bgmEmitter = WwiseEmitter.CreateEmitter(m_root.transform, "BgmEmitter");
            m_bgmEmitter.state = eEmitterState.Used;
            m_eventListener = new WwiseEventListener();
            m_eventListener.AddEvent();
            return true;
        }

        public void Update()
        {
            if (m_pool != null)
                m_pool.Update();
        }

        #region 发声体
        public WwiseEmitter Spawn(string name, Transform target)
        {
            if (m_pool == null)
                return null;
            return m_pool.Spawn(name, target);
        }

        public WwiseEmitter Spawn(string name, Vector3 position)
        {
            if (m_pool == null)
                return null;
            return m_pool.Spawn(name, position);
        }

        public WwiseEmitter SpawnEmitter(string name, Transform target)
        {
            return Spawn(name, target);
        }

        public void Recovery(WwiseEmitter emitter)
        {
            if (m_pool != null && emitter != null)
                m_pool.Recovery(emitter);
        }
        #endregion

        #region 播放
        /// <summary>A 2D sound; returns its playing id (0: not played).</summary>
        public uint PlayAudio(string eventName)
        {
            if (string.IsNullOrEmpty(eventName) || m_globalEmitter == null)
                return 0;
            return m_globalEmitter.PlayAudio(eventName);
        }

        public uint PlayAudio(WwiseEmitter emitter, string eventName)
        {
            if (string.IsNullOrEmpty(eventName))
                return 0;
            if (emitter == null)
                return PlayAudio(eventName);
            return emitter.PlayAudio(eventName);
        }

        public uint PlayAudioEx(WwiseEmitter emitter, string eventName)
        {
            return PlayAudio(emitter, eventName);
        }

        /// <summary>Stops every sound of the 2D emitter.</summary>
        public void StopAudio()
        {
            if (m_globalEmitter != null)
                m_globalEmitter.StopAll();
        }

        public void StopPlayingID(uint playingID)
        {
            if (playingID != 0)
                AkSoundEngine.StopPlayingID(playingID, 0);
        }

        /// <summary>Background music; the same music already playing is left running.</summary>
        public void PlayBgmAudio(string eventName)
        {
            if (string.IsNullOrEmpty(eventName) || m_bgmEmitter == null)
                return;
            if (eventName == m_strBgm && m_nBgmPlayingID != 0)
                return;
            StopBgmAudio();
            m_strBgm = eventName;
            m_nBgmPlayingID = m_bgmEmitter.PlayAudio(eventName);
        }

        public void StopBgmAudio()
        {
            StopPlayingID(m_nBgmPlayingID);
            m_nBgmPlayingID = 0;
            m_strBgm = string.Empty;
        }

        /// <summary>Music of a scenario (story) page, over the background music.</summary>
        public void PlayScenarioBgm(string eventName)
        {
            if (string.IsNullOrEmpty(eventName) || m_bgmEmitter == null)
                return;
            if (eventName == m_strScenarioBgm && m_nScenarioPlayingID != 0)
                return;
            StopScenarioBgm();
            m_strScenarioBgm = eventName;
            m_nScenarioPlayingID = m_bgmEmitter.PlayAudio(eventName);
        }

        public void StopScenarioBgm()
        {
            StopPlayingID(m_nScenarioPlayingID);
            m_nScenarioPlayingID = 0;
            m_strScenarioBgm = string.Empty;
        }
        #endregion

        /// <summary>Sets a game parameter (RTPC) read by the mixes.</summary>
        public void SetRTPCValue(string name, float value)
        {
            if (string.IsNullOrEmpty(name))
                return;
            m_dictRTPC[name] = value;
            AkSoundEngine.SetRTPCValue(name, value);
        }

        public float GetRTPCValue(string name)
        {
            float value;
            m_dictRTPC.TryGetValue(name, out value);
            return value;
        }
    }
}

namespace JalreRia
{
    /// <summary>Wwise switch groups the game sets on emitters.</summary>
    public static class AudioDefine
    {
        /// <summary>[0]: whose sound it is (the own player or another one).</summary>
        public static readonly string[] AudioSwitchGroup = { "Player_Type" };
    }

    /// <summary>Switch states of the sound banks' switch groups.</summary>
    public static class WwiseBankInfoData
    {
        public const string SWITCH_LOCAL_PLAYER = "Local";
        public const string SWITCH_OTHER_PLAYER = "Other";

        /// <summary>State of the player switch: own player's sounds are mixed apart from others'.</summary>
        public static string GetPlayerSwitch(bool bLocalPlayer)
        {
            return bLocalPlayer ? SWITCH_LOCAL_PLAYER : SWITCH_OTHER_PLAYER;
        }
    }
}
