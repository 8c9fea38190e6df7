using System.Collections.Generic;
using GameData;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Region of the build: the nation (eNation value) and the language (index into arrLan),
    /// taken from the settings and the player's stored language choice.
    /// </summary>
    public static class RegionCode
    {
        public const string KEY_LANGUAGE = "RegionLanguage";

        public static string[] arrLan = { "cn", "en", "kr", "jp", "tw", "vn", "id" };
        public static int nNation = (int)GameConfig.nation;
        public static int nLan = 0;

        /// <summary>Reads the nation from the settings and the language (stored choice, else the settings').</summary>
        public static void ParseRegion()
        {
            nNation = (int)GameConfig.nation;
            string strLan = PlayerPrefs.GetString(KEY_LANGUAGE, GameConfig.strLanguage);
            nLan = 0;
            for (int i = 0; i < arrLan.Length; ++i)
            {
                if (string.Equals(arrLan[i], strLan, System.StringComparison.OrdinalIgnoreCase))
                {
                    nLan = i;
                    break;
                }
            }
        }

        public static bool CheckNation(eNation nation)
        {
            return nNation == (int)nation;
        }
    }

    /// <summary>Voice-over regions of the music and voice assets.</summary>
    public enum eAudioRegion
    {
        cn = 0,
        en = 1,
        kr = 2,
        jp = 3,
    }

    /// <summary>
    /// Voice region: the player's stored choice, else the one of the build's nation.
    /// </summary>
    public static class AudioRegion
    {
        public const string KEY_AUDIO_REGION = "AudioRegion";

        public static eAudioRegion GetDefaultRegion()
        {
            switch ((eNation)RegionCode.nNation)
            {
                case eNation.eChina:
                case eNation.Tencent:
                    return eAudioRegion.cn;
                case eNation.eKorean:
                    return eAudioRegion.kr;
                case eNation.JAPAN:
                    return eAudioRegion.jp;
            }
            return eAudioRegion.en;
        }

        public static eAudioRegion GetCurrentAudioRegion()
        {
            int nStored = PlayerPrefs.GetInt(KEY_AUDIO_REGION, -1);
            if (System.Enum.IsDefined(typeof(eAudioRegion), nStored))
                return (eAudioRegion)nStored;
            return GetDefaultRegion();
        }

        public static string GetCurrentAudioRegionStr()
        {
            return GetCurrentAudioRegion().ToString().ToLower();
        }
    }

    /// <summary>The language the game shows.</summary>
    public static class LanguageRegion
    {
        public static string currentLanguage
        {
            get { return GameConfig.strLanguage; }
        }
    }

    /// <summary>
    /// Game speed: pause (speed 0), resume, and slow motion for a moment (a finishing blow),
    /// after which the speed returns to what it was.
    /// </summary>
    public class GameTimer
    {
        private float m_fSpeed = 1f;
        private float m_fSlowLeft = 0f;

        public void SetSpeed(float fSpeed)
        {
            m_fSpeed = Mathf.Max(0f, fSpeed);
            m_fSlowLeft = 0f;
            Time.timeScale = m_fSpeed;
        }

        public bool IsPauseGame()
        {
            return m_fSpeed <= 0f;
        }

        public void StartGame()
        {
            SetSpeed(1f);
        }

        /// <summary>Runs the game at fScale for fSeconds of real time.</summary>
        public void SlowCameraForMoment(float fScale, float fSeconds)
        {
            if (IsPauseGame())
                return;
            m_fSlowLeft = fSeconds;
            Time.timeScale = Mathf.Clamp(fScale, 0.01f, 1f) * m_fSpeed;
        }

        public void Update()
        {
            if (m_fSlowLeft <= 0f)
                return;
            m_fSlowLeft -= Time.unscaledDeltaTime;
            if (m_fSlowLeft <= 0f)
                Time.timeScale = m_fSpeed;
        }
    }

    /// <summary>
    /// Scrolling notices (server announcements, system notices): shown one after another in the
    /// floating notice window, each for its display time and as often as asked.
    /// </summary>
    public class GameNoticeManager
    {
        public const string NOTICE_WINDOW = "UIFloatingWindowCtrl";
        private const float SHOW_SECONDS = 8f;

        private class Notice
        {
            public string strText;
            public int nTimes;
        }

        private static GameNoticeManager m_tSingleton = null;
        private readonly Queue<Notice> m_queue = new Queue<Notice>();
        private float m_fShowLeft = 0f;

        public static GameNoticeManager CreateInstance()
        {
            if (m_tSingleton == null)
                m_tSingleton = new GameNoticeManager();
            return m_tSingleton;
        }

        public static GameNoticeManager Instance()
        {
            return m_tSingleton;
        }

        public bool Initialized()
        {
            m_queue.Clear();
            m_fShowLeft = 0f;
            return true;
        }

        public void AddNotice(string strText, int nTimes = 1)
        {
            if (string.IsNullOrEmpty(strText) || nTimes <= 0)
                return;
            Notice notice = new Notice();
            notice.strText = strText;
            notice.nTimes = nTimes;
            m_queue.Enqueue(notice);
        }

        public void Update()
        {
            if (m_fShowLeft > 0f)
            {
                m_fShowLeft -= Time.unscaledDeltaTime;
                if (m_fShowLeft <= 0f && m_queue.Count == 0)
                    Global.Messenger.Broadcast<string>(DgMsgID.UICTRL_CLOSE, NOTICE_WINDOW);
                return;
            }
            if (m_queue.Count == 0)
                return;
            Notice notice = m_queue.Peek();
            if (--notice.nTimes <= 0)
                m_queue.Dequeue();
            m_fShowLeft = SHOW_SECONDS;
            Global.Messenger.Broadcast<string, object>(DgMsgID.UICTRL_OPEN_WITHPARAM, NOTICE_WINDOW, notice.strText);
        }

        public void Destroy()
        {
            m_queue.Clear();
            m_tSingleton = null;
        }
    }

    /// <summary>
    /// Hero transformation presentation: the sound and effect played when the hero
    /// transforms without its transformation action.
    /// </summary>
    public class TransfigurationManager
    {
        private static TransfigurationManager m_tSingleton = null;

        public string audioTranStr = "Play_Transfiguration";
        public string effTransStr = "eff_transfiguration";

        public static TransfigurationManager Instance()
        {
            if (m_tSingleton == null)
                m_tSingleton = new TransfigurationManager();
            return m_tSingleton;
        }

        public void Update()
        {
        }

        public void Destroy()
        {
            m_tSingleton = null;
        }
    }

    /// <summary>
    /// Markers of entities outside the screen (enemies coming in, team mates left behind): each
    /// registered marker is kept at the screen edge toward its entity and hidden while the
    /// entity is on screen.
    /// </summary>
    public class OutScreenEffMgr : Manager
    {
        private readonly Dictionary<EntityBase, GameObject> m_dictMarker = new Dictionary<EntityBase, GameObject>();

        public void Register(EntityBase entity, GameObject marker)
        {
            if (entity != null && marker != null)
                m_dictMarker[entity] = marker;
        }

        public void Unregister(EntityBase entity)
        {
            m_dictMarker.Remove(entity);
        }

        public override void Update()
        {
            if (m_dictMarker.Count == 0)
                return;
            Camera cam = Camera.main;
            if (cam == null)
                return;
            List<EntityBase> dead = null;
            foreach (KeyValuePair<EntityBase, GameObject> pair in m_dictMarker)
            {
                if (pair.Key == null || pair.Value == null || !pair.Key.IsAlive())
                {
                    if (dead == null)
                        dead = new List<EntityBase>();
                    dead.Add(pair.Key);
                    continue;
                }
                Vector3 screen = cam.WorldToScreenPoint(pair.Key.GetPos());
                bool bOn = screen.z > 0f && screen.x >= 0f && screen.x <= Screen.width && screen.y >= 0f && screen.y <= Screen.height;
                pair.Value.SetActive(!bOn);
                if (!bOn)
                {
                    screen.x = Mathf.Clamp(screen.x, 0f, Screen.width);
                    screen.y = Mathf.Clamp(screen.y, 0f, Screen.height);
                    pair.Value.transform.position = new Vector3(screen.x, screen.y, 0f);
                }
            }
            if (dead != null)
            {
                for (int i = 0; i < dead.Count; ++i)
                    m_dictMarker.Remove(dead[i]);
            }
        }

        public override void Finalized()
        {
            m_dictMarker.Clear();
        }
    }
}
