// Stand-in for UnityEngine.Playables (Unity engine): PlayableDirector and PlayableAsset.
using System;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused = 0,
        Playing = 1
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public virtual double duration
        {
            // A plain asset lasts 0 seconds here, unlike Unity, where the base duration is
            // PlayableBinding.DefaultDuration (infinity), so a director playing it stops on its
            // first frame.
            get { return 0.0; }
        }
    }

    /// <summary>
    /// Runs its timeline asset over the frames of the Player: time grows by Time.deltaTime while
    /// playing; at duration the director stops and raises stopped.
    /// </summary>
    public class PlayableDirector : MonoBehaviour
    {
        public event Action<PlayableDirector> stopped;

        public PlayableAsset playableAsset { get; set; }
        public bool playOnAwake { get; set; } = true;

        [NonSerialized] private PlayState m_State = PlayState.Paused;
        [NonSerialized] private double m_Time;

        public PlayState state
        {
            get { return m_State; }
        }

        public double time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public double duration
        {
            get { return playableAsset != null ? playableAsset.duration : 0.0; }
        }

        public void Play()
        {
            m_State = PlayState.Playing;
        }

        public void Pause()
        {
            if (m_State != PlayState.Playing)
            {
                return;
            }
            m_State = PlayState.Paused;
        }

        public void Resume()
        {
            if (m_State == PlayState.Playing)
            {
                return;
            }
            m_State = PlayState.Playing;
        }

        public void Stop()
        {
            m_State = PlayState.Paused;
            m_Time = 0.0;
            if (stopped != null)
            {
                stopped(this);
            }
        }

        private void Start()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        private void Update()
        {
            if (m_State != PlayState.Playing)
            {
                return;
            }
            m_Time += Time.deltaTime;
            if (m_Time >= duration)
            {
                m_Time = duration;
                Stop();
            }
        }
    }
}
