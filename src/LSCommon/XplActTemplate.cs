using System;
using System.Collections.Generic;
using GameData.XplCommon;

namespace LSCommon
{
    /// <summary>
    /// Acting (performance) templates: an acting is a list of frame entries, each saying what
    /// starts on that frame (animation, play speed, sounds, effects, camera shake).
    /// </summary>
    public class XplActTemplate
    {
        public class StructActTemplate
        {
            public string m_strActID = string.Empty;
            /// <summary>Length of the acting in frames.</summary>
            public int m_nActingFrameLength;
            /// <summary>Frame entries sorted by ascending m_nFrameIndex.</summary>
            public List<FrameData> m_oFrameDatas = new List<FrameData>();

            /// <summary>What starts on one frame of the acting; absent parts are null.</summary>
            public class FrameData
            {
                public int m_nFrameIndex;
                public AnimationData m_oAnimationData;
                public ActFrequency m_oActFrequency;
                public List<ActSound> m_oActSounds;
                public List<ActEffect> m_oActEffects;
                public ActCameraShake m_oActCameraShake;
            }

            /// <summary>Animation to play from this frame.</summary>
            public class AnimationData
            {
                public string m_strAnimationId = string.Empty;
            }

            /// <summary>Play speed from this frame (1000 = normal).</summary>
            public class ActFrequency
            {
                public int m_nFrequency = 1000;
            }

            /// <summary>Inserts a frame entry keeping the list sorted by frame.</summary>
            public void AddFrameData(FrameData data)
            {
                int index = m_oFrameDatas.Count;
                while (index > 0 && m_oFrameDatas[index - 1].m_nFrameIndex > data.m_nFrameIndex)
                {
                    index--;
                }
                m_oFrameDatas.Insert(index, data);
                if (data.m_nFrameIndex >= m_nActingFrameLength)
                {
                    m_nActingFrameLength = data.m_nFrameIndex + 1;
                }
            }
        }
    }
}
