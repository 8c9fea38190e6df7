using System;
using System.Collections.Generic;
using GameData;
using UnityEngine;

namespace JalreRia
{
    /// <summary>Where an audio entry's sound comes from.</summary>
    public class AudioResInfo
    {
        public string strAudioID = string.Empty;
        public string strAssetID = string.Empty;
    }

    /// <summary>
    /// The game's non-Wwise audio side: the background music source (muted when the player
    /// muted music) and sounds played by id. Sounds are Wwise events: PlayAudioByID posts the
    /// event; a source given with canBreak=false keeps the sound it is already playing.
    /// AudioManager is the one instance (LSSingleton&lt;AudioManager&gt; and
    /// AudioManager.Instance are the same object).
    /// </summary>
    public class CAudioManager
    {
        /// <summary>Music muted by the player's setting.</summary>
        public static bool b_bgmMute = false;

        private GameObject m_objRoot = null;
        private AudioSource m_bgmSource = null;
        private readonly Dictionary<AudioSource, string> m_dictPlaying = new Dictionary<AudioSource, string>();
        private bool m_bInitialized = false;

        /// <summary>Makes the object that holds the music source; true once ready.</summary>
        public bool Initialized()
        {
            if (m_bInitialized)
            {
                return true;
            }
            m_objRoot = new GameObject("AudioManager");
            UnityEngine.Object.DontDestroyOnLoad(m_objRoot);
            m_bgmSource = m_objRoot.AddComponent<AudioSource>();
            m_bgmSource.loop = true;
            m_bgmSource.playOnAwake = false;
            m_bgmSource.mute = b_bgmMute;
            m_bInitialized = true;
            return true;
        }

        public AudioSource GetAudioBgmSource()
        {
            if (!m_bInitialized)
            {
                Initialized();
            }
            return m_bgmSource;
        }

        /// <summary>Plays the music unless it is muted.</summary>
        public void PlayBGM()
        {
            AudioSource source = GetAudioBgmSource();
            source.mute = b_bgmMute;
            if (!b_bgmMute && !source.isPlaying)
            {
                source.Play();
            }
        }

        public void PauseBGM()
        {
            AudioSource source = GetAudioBgmSource();
            if (source.isPlaying)
            {
                source.Pause();
            }
        }

        /// <summary>Posts the sound's Wwise event; an empty id or "0" plays nothing.</summary>
        public void PlayAudioByID(string strAudioID)
        {
            if (string.IsNullOrEmpty(strAudioID) || strAudioID == "0")
            {
                return;
            }
            WwiseManager.Instance.PlayAudio(strAudioID);
        }

        /// <summary>
        /// Plays the sound for an object's source: with bCanBreak the new sound replaces what the
        /// source plays; without it a source still playing keeps its sound.
        /// </summary>
        public void PlayAudioByID(string strAudioID, AudioSource source, bool bCanBreak = true)
        {
            if (string.IsNullOrEmpty(strAudioID) || strAudioID == "0")
            {
                return;
            }
            if (source != null)
            {
                if (!bCanBreak && source.isPlaying)
                {
                    return;
                }
                if (source.isPlaying)
                {
                    source.Stop();
                }
                m_dictPlaying[source] = strAudioID;
            }
            PlayAudioByID(strAudioID);
        }

        /// <summary>The hit-crack sound always interrupts the source's current sound.</summary>
        public void PlayHitCrackAudioByID(string strAudioID, AudioSource source)
        {
            PlayAudioByID(strAudioID, source, true);
        }

        /// <summary>The sound id a source played last, or null.</summary>
        public string GetPlayingAudioID(AudioSource source)
        {
            string id;
            return source != null && m_dictPlaying.TryGetValue(source, out id) ? id : null;
        }

        /// <summary>Asset of an audio table entry (the entry's own asset id).</summary>
        public AudioResInfo GetAudioResInfo(AudioResBase resData)
        {
            AudioResInfo info = new AudioResInfo();
            if (resData != null)
            {
                info.strAudioID = resData.strAudioID;
                info.strAssetID = resData.strAssetID;
            }
            return info;
        }

        /// <summary>Keeps the music source's mute in step with the setting.</summary>
        public void Update()
        {
            if (m_bgmSource != null && m_bgmSource.mute != b_bgmMute)
            {
                m_bgmSource.mute = b_bgmMute;
            }
        }

        /// <summary>Forgets sources that were destroyed.</summary>
        public void LateUpdate()
        {
            if (m_dictPlaying.Count == 0)
            {
                return;
            }
            List<AudioSource> dead = null;
            foreach (AudioSource source in m_dictPlaying.Keys)
            {
                if (source == null)
                {
                    if (dead == null)
                    {
                        dead = new List<AudioSource>();
                    }
                    dead.Add(source);
                }
            }
            if (dead != null)
            {
                for (int i = 0; i < dead.Count; i++)
                {
                    m_dictPlaying.Remove(dead[i]);
                }
            }
        }

        public void Destroy()
        {
            m_dictPlaying.Clear();
            if (m_objRoot != null)
            {
                UnityEngine.Object.Destroy(m_objRoot);
                m_objRoot = null;
            }
            m_bgmSource = null;
            m_bInitialized = false;
        }
    }

    /// <summary>
    /// The audio manager instance: LSSingleton&lt;AudioManager&gt;.Instance, also reached as
    /// AudioManager.Instance.
    /// </summary>
    public class AudioManager : CAudioManager
    {
        public static AudioManager Instance
        {
            get { return LSSingleton<AudioManager>.Instance; }
        }
    }
}
