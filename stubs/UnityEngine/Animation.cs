// Stand-in for UnityEngine (Unity engine): Animator, Animation and their data (state holders; no clips are evaluated).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        CullCompletely = 2
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public struct AnimatorStateInfo
    {
        private int m_FullPath;
        private int m_Name;
        private float m_NormalizedTime;
        private float m_Length;
        private float m_Speed;
        private bool m_Loop;

        internal AnimatorStateInfo(string name, float normalizedTime, float length, float speed, bool loop)
        {
            m_Name = Animator.StringToHash(name ?? string.Empty);
            m_FullPath = Animator.StringToHash("Base Layer." + (name ?? string.Empty));
            m_NormalizedTime = normalizedTime;
            m_Length = length;
            m_Speed = speed;
            m_Loop = loop;
        }

        public int fullPathHash { get { return m_FullPath; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        public bool loop { get { return m_Loop; } }

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == m_Name || hash == m_FullPath;
        }
    }

    public class Animator : Behaviour
    {
        // Without clip data every state lasts this long (seconds at speed 1).
        internal const float StateLength = 1f;

        private string m_State = string.Empty;
        private float m_StateTime;
        private float m_StartNormalized;
        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();

        public float speed { get; set; } = 1f;
        public AnimatorCullingMode cullingMode { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name ?? string.Empty)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return hash;
            }
        }

        private float NormalizedTime
        {
            // Time since Play, scaled by the current speed, plus the start offset, with no
            // wrapping. Played at time 2 with speed 2, at time 2.5 this gives 0 + 0.5 × 2 / 1 = 1.
            get { return m_StartNormalized + (Time.time - m_StateTime) * speed / StateLength; }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_State, NormalizedTime, StateLength, speed, false);
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName ?? string.Empty;
            m_StateTime = Time.time;
            m_StartNormalized = float.IsInfinity(normalizedTime) || float.IsNaN(normalizedTime) ? 0f : normalizedTime;
        }

        /// <summary>
        /// The transition time is ignored and the new state starts at once, where Unity blends from
        /// the old state.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            Play(stateName, -1, 0f);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer)
        {
            Play(stateName, layer, 0f);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
        {
            Play(stateName, layer, normalizedTimeOffset);
        }

        public void Rebind()
        {
            m_State = string.Empty;
            m_StateTime = Time.time;
            m_StartNormalized = 0f;
        }

        /// <summary>
        /// Does nothing here, while Unity advances the Animator by deltaTime; this stub reads state
        /// time from Time.time instead.
        /// </summary>
        public void Update(float deltaTime)
        {
        }

        public void SetFloat(string name, float value) { m_Floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_Floats[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }

        public float GetFloat(int id)
        {
            float v;
            return m_Floats.TryGetValue(id, out v) ? v : 0f;
        }

    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = Animator.StateLength;
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        private bool m_Playing;
        private float m_StartTime;

        public AnimationClip clip { get; set; }

        public bool isPlaying
        {
            get
            {
                if (m_Playing && clip != null && Time.time - m_StartTime >= clip.length)
                {
                    m_Playing = false;
                }
                return m_Playing;
            }
        }

        public bool Play()
        {
            m_Playing = true;
            m_StartTime = Time.time;
            return true;
        }

        /// <summary>
        /// The clip name is ignored and this always returns true; Unity plays the named clip and
        /// returns false when there is none.
        /// </summary>
        public bool Play(string animation)
        {
            return Play();
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void Rewind()
        {
            m_StartTime = Time.time;
        }

        public IEnumerator GetEnumerator()
        {
            return new object[0].GetEnumerator();
        }
    }
}
