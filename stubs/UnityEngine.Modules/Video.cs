// Stand-in for UnityEngine.Video (Unity engine): VideoPlayer, VideoClip and their settings.
using System;

namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip = 0,
        Url = 1
    }

    public enum VideoRenderMode
    {
        CameraFarPlane = 0,
        CameraNearPlane = 1,
        RenderTexture = 2,
        MaterialOverride = 3,
        APIOnly = 4
    }

    public enum VideoAudioOutputMode
    {
        None = 0,
        AudioSource = 1,
        Direct = 2,
        APIOnly = 3
    }

    public enum VideoAspectRatio
    {
        NoScaling = 0,
        FitVertically = 1,
        FitHorizontally = 2,
        FitInside = 3,
        FitOutside = 4,
        Stretch = 5
    }

    public sealed class VideoClip : Object
    {
        public double length { get; set; }
    }

    /// <summary>
    /// Plays a clip (for its length) or a file by url over the frames of the Player. Nothing is
    /// decoded, so a url plays for no time. At the end it raises loopPointReached and either starts
    /// over (isLooping) or stops.
    /// </summary>
    public class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;

        public VideoSource source { get; set; }
        public string url { get; set; }
        public VideoClip clip { get; set; }
        public bool isLooping { get; set; }
        public bool playOnAwake { get; set; } = true;
        public VideoRenderMode renderMode { get; set; } = VideoRenderMode.MaterialOverride;
        public VideoAudioOutputMode audioOutputMode { get; set; } = VideoAudioOutputMode.Direct;
        public VideoAspectRatio aspectRatio { get; set; } = VideoAspectRatio.FitHorizontally;

        [NonSerialized] private bool m_Playing;
        [NonSerialized] private double m_Time;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public double time
        {
            get { return m_Time; }
        }

        public double length
        {
            get { return source == VideoSource.VideoClip && clip != null ? clip.length : 0.0; }
        }

        public void Play()
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Time = 0.0;
        }

        /// <summary>
        /// Does nothing here, while in Unity it routes the given audio track to that AudioSource.
        /// </summary>
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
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
            if (!m_Playing)
            {
                return;
            }
            m_Time += Time.deltaTime;
            // With a url or no clip, length is 0, so the end comes on the first played frame, and
            // with isLooping loopPointReached is raised every frame.
            if (m_Time < length)
            {
                return;
            }
            if (isLooping)
            {
                m_Time = 0.0;
            }
            else
            {
                m_Playing = false;
            }
            if (loopPointReached != null)
            {
                loopPointReached(this);
            }
        }
    }
}
