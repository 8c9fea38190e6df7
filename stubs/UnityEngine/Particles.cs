// Stand-in for UnityEngine (Unity engine): ParticleSystem and its renderer (state holders; nothing is simulated).
namespace UnityEngine
{
    public enum ParticleSystemRenderMode
    {
        Billboard = 0,
        Stretch = 1,
        HorizontalBillboard = 2,
        VerticalBillboard = 3,
        Mesh = 4,
        None = 5
    }

    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            private float m_Constant;

            public MinMaxCurve(float constant)
            {
                m_Constant = constant;
            }

            public float constant
            {
                get { return m_Constant; }
                set { m_Constant = value; }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxCurve startSize { get { return m_System.m_StartSize; } set { m_System.m_StartSize = value; } }
            public MinMaxCurve startSizeX { get { return m_System.m_StartSizeX; } set { m_System.m_StartSizeX = value; } }
            public MinMaxCurve startSizeY { get { return m_System.m_StartSizeY; } set { m_System.m_StartSizeY = value; } }
            public MinMaxCurve startSizeZ { get { return m_System.m_StartSizeZ; } set { m_System.m_StartSizeZ = value; } }
            public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
            public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
            public bool playOnAwake { get { return m_System.m_PlayOnAwake; } set { m_System.m_PlayOnAwake = value; } }
        }

        private MinMaxCurve m_StartSize = 1f;
        private MinMaxCurve m_StartSizeX = 1f;
        private MinMaxCurve m_StartSizeY = 1f;
        private MinMaxCurve m_StartSizeZ = 1f;
        private float m_Duration = 5f;
        private bool m_Loop = true;
        private bool m_PlayOnAwake = true;
        private bool m_Playing;
        private bool m_Paused;
        private float m_StartTime;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public bool isPlaying
        {
            get
            {
                if (m_Playing && !m_Paused && !m_Loop && Time.time - m_StartTime >= m_Duration)
                {
                    m_Playing = false;
                }
                return m_Playing && !m_Paused;
            }
        }

        public float time
        {
            get { return m_Playing ? Time.time - m_StartTime : 0f; }
            set { m_StartTime = Time.time - value; }
        }

        private ParticleSystem[] Targets(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                if (!ps.m_Playing || ps.m_Paused)
                {
                    ps.m_StartTime = ps.m_Paused ? ps.m_StartTime : Time.time;
                }
                ps.m_Playing = true;
                ps.m_Paused = false;
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.m_Playing = false;
                ps.m_Paused = false;
            }
        }

        public void Pause()
        {
            Pause(true);
        }

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.m_Paused = true;
            }
        }

        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// The body is empty: this stub keeps no particles, so nothing is removed, whereas Unity's
        /// Clear removes every live particle.
        /// </summary>
        public void Clear(bool withChildren)
        {
        }

        /// <summary>
        /// Gives only the play state, so a paused or stopped system reports false; Unity's IsAlive
        /// is also true while emitted particles are still alive, such as just after Stop or during
        /// a pause.
        /// </summary>
        public bool IsAlive()
        {
            return isPlaying;
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public Mesh mesh { get; set; }
        public ParticleSystemRenderMode renderMode { get; set; }
        public Vector3 pivot { get; set; }
    }
}
