// Stand-in for UnityEngine (Unity engine): AudioSource and AudioListener (state holders, no sound).
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private bool m_Playing;
        private bool m_Paused;
        private float m_StartTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public AudioRolloffMode rolloffMode { get; set; }

        public bool isPlaying
        {
            get
            {
                if (m_Playing && !m_Paused && !loop && clip != null && Time.unscaledTime - m_StartTime >= clip.length / System.Math.Max(0.01f, System.Math.Abs(pitch)))
                {
                    m_Playing = false;
                }
                return m_Playing && !m_Paused;
            }
        }

        public float time
        {
            get { return m_Playing ? Time.unscaledTime - m_StartTime : 0f; }
            set { m_StartTime = Time.unscaledTime - value; }
        }

        public void Play()
        {
            m_Playing = true;
            m_Paused = false;
            m_StartTime = Time.unscaledTime;
        }

        /// <summary>
        /// The delay is ignored and playback starts at once, unlike Unity, which first waits that
        /// many samples at 44.1 kHz.
        /// </summary>
        public void Play(ulong delay)
        {
            Play();
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
        }

        public void Pause()
        {
            m_Paused = true;
        }

    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
