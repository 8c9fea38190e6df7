// Stand-in for Spine runtime (Esoteric Software): Skeleton, AnimationState, TrackEntry, Event.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Event
    {
        public Event(float time, string name)
        {
            Time = time;
            Name = name;
        }

        public float Time { get; private set; }
        public string Name { get; private set; }
    }

    /// <summary>
    /// One animation playing on a track: its name, loop flag, speed and the time it has run.
    /// </summary>
    public class TrackEntry
    {
        public int TrackIndex { get; internal set; }
        public string AnimationName { get; internal set; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1f;
        public float TrackTime { get; set; }
    }

    public class Skeleton
    {
        private string m_SkinName;

        public string SkinName
        {
            get { return m_SkinName; }
        }

        public void SetSkin(string skinName)
        {
            m_SkinName = skinName;
        }

        /// <summary>
        /// Puts every slot back to the setup pose; this skeleton keeps no slot state of its own.
        /// </summary>
        public void SetSlotsToSetupPose()
        {
        }
    }

    /// <summary>
    /// Tracks of playing animations. Update advances each track's time by delta scaled by the
    /// state's and the track's TimeScale.
    /// </summary>
    public class AnimationState
    {
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        private TrackEntryEventDelegate m_Event;

        /// <summary>
        /// Raised for the events keyed in a playing animation; these stand-in skeletons carry no
        /// keyed events, so the handlers are only kept.
        /// </summary>
        public event TrackEntryEventDelegate Event
        {
            add { m_Event += value; }
            remove { m_Event -= value; }
        }

        private readonly List<TrackEntry> m_Tracks = new List<TrackEntry>();

        public float TimeScale { get; set; } = 1f;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (m_Tracks.Count <= trackIndex)
            {
                m_Tracks.Add(null);
            }
            TrackEntry entry = new TrackEntry();
            entry.TrackIndex = trackIndex;
            entry.AnimationName = animationName;
            entry.Loop = loop;
            m_Tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < m_Tracks.Count ? m_Tracks[trackIndex] : null;
        }

        public void Update(float delta)
        {
            foreach (TrackEntry entry in m_Tracks)
            {
                if (entry != null)
                {
                    entry.TrackTime += delta * TimeScale * entry.TimeScale;
                }
            }
        }

        /// <summary>
        /// Poses the skeleton for the current track times; true when any track is playing.
        /// </summary>
        public bool Apply(Skeleton skeleton)
        {
            return m_Tracks.Exists(t => t != null);
        }
    }
}
