/*
 * Counts hit-crack effects and sounds playing at once so callers can check them against the
 * configured maxima before starting another. Effects are counted up and down by callers. Each
 * sound is counted with its length and expires on its own in Update, which must be called each
 * frame. A PvM-over message resets both counts. Initialized must run before Update, because the
 * list of remaining sound times is created there.
 */
using System.Collections.Generic;
using GameData;
using UnityEngine;

namespace JalreRia
{
    class HitCrackManager
    {
        private static HitCrackManager m_tSingleton;

        private int m_nEffectCount = 0;
        private int m_nAudioCount = 0;
        /// <summary>
        /// Remaining playback time of each counted sound; one entry per IncreaseAudioCount call.
        /// </summary>
        private List<float> m_audioList;

        public static HitCrackManager CreateInstance()
        {
            if(m_tSingleton != null)
            {
                m_tSingleton = null;
            }

            m_tSingleton = new HitCrackManager();
            return m_tSingleton;
        }

        /// <summary>
        /// Returns null until CreateInstance has been called.
        /// </summary>
        public static HitCrackManager Instance()
        {
            return m_tSingleton;
        }

        public static void ReleaseInstance()
        {
            if(m_tSingleton != null)
            {
                m_tSingleton = null;
            }
        }

        public bool Initialized()
        {
            Global.Messenger.AddListener(DgMsgID.NotifyPvmOver, OnPvmOver);
            m_audioList = new List<float>();
            return true;
        }

        public void Update()
        {
            if (m_audioList.Count == 0)
                return;

            // Runs backwards so RemoveAt does not shift entries still to be visited. Unscaled time
            // keeps sounds expiring during slow motion or pause. For example, sounds of 0.5 s and
            // 1.2 s after 0.6 s leave one entry and a count of 1.
            for(int i = m_audioList.Count - 1; i >= 0; i--)
            {
                m_audioList[i] -= Time.unscaledDeltaTime;
                if(m_audioList[i] <= 0)
                {
                    m_audioList.RemoveAt(i);
                    DecreaseAudioCount();
                }
            }
        }

        public void Destroy()
        {
            Global.Messenger.RemoveListener(DgMsgID.NotifyPvmOver, OnPvmOver);
        }


        /// <summary>
        /// Clears everything at PvM end, so sounds still timing down no longer count.
        /// </summary>
        void OnPvmOver()
        {
            m_nAudioCount = 0;
            m_nEffectCount = 0;
            m_audioList.Clear();
        }
        
        public void IncreaseEffectCount()
        {
            m_nEffectCount ++;
        }

        /// <summary>
        /// Clamped at zero so extra decrements, such as after a reset, cannot make the count
        /// negative.
        /// </summary>
        public void DecreaseEffectCount()
        {
            m_nEffectCount --;
            if (m_nEffectCount < 0)
                m_nEffectCount = 0;
        }

        public int GetEffectCount()
        {
            return m_nEffectCount;
        }

        /// <summary>
        /// At the limit already counts as over, e.g. a maximum of 3 blocks a fourth effect once 3
        /// are active.
        /// </summary>
        public bool IsEffectOverMaxCount()
        {
            if (GetEffectCount() >= DataLayer.Instance.gameConfigData.m_nHitCrackEffectMax)
            {
                return true;
            }
            
            return false;
        }

        public void IncreaseAudioCount(float fAudioLength)
        {
            m_nAudioCount ++;
            m_audioList.Add(fAudioLength);
        }

        public void DecreaseAudioCount()
        {
            m_nAudioCount --;
            if (m_nAudioCount < 0)
                m_nAudioCount = 0;
        }

        public int GetAudioCount()
        {
            return m_nAudioCount;
        }

        public bool IsAudioOverMaxCount()
        {
            if (GetAudioCount() >= DataLayer.Instance.gameConfigData.m_nHitCrackSoundMax)
            {
                return true;
            }

            return false;
        }
    }
}
