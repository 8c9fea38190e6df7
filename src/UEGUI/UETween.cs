using System;
using System.Collections.Generic;
using UnityEngine;

namespace UEGUI
{
    /// <summary>
    /// A tween of the game's UI: runs for duration seconds after delay and calls its finished
    /// actions at the end (once per play).
    /// </summary>
    public abstract class UETween : MonoBehaviour
    {
        public float delay = 0f;
        public float duration = 0.3f;
        public bool ignoreTimeScale = true;

        private readonly List<Action> m_listFinished = new List<Action>();
        private Action m_onceFinished;
        private float m_fTime = 0f;
        private bool m_bPlaying = false;

        public bool IsPlaying
        {
            get { return m_bPlaying; }
        }

        public void AddOnFinished(Action action)
        {
            if (action != null && !m_listFinished.Contains(action))
                m_listFinished.Add(action);
        }

        public void RemoveOnFinished(Action action)
        {
            m_listFinished.Remove(action);
        }

        /// <summary>Plays from the start; onFinished is called once at the end of this play.</summary>
        public void Play(Action onFinished = null)
        {
            m_onceFinished = onFinished;
            m_fTime = 0f;
            m_bPlaying = true;
            Sample(0f);
        }

        /// <summary>Shows the object and plays the tween.</summary>
        public void OpenTween()
        {
            if (!gameObject.activeSelf)
                gameObject.SetActive(true);
            Play(null);
        }

        protected virtual void Update()
        {
            if (!m_bPlaying)
                return;
            m_fTime += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = m_fTime - delay;
            if (t < 0f)
                return;
            float fFactor = duration > 0f ? Mathf.Clamp01(t / duration) : 1f;
            Sample(fFactor);
            if (fFactor >= 1f)
                Finish();
        }

        private void Finish()
        {
            m_bPlaying = false;
            Action once = m_onceFinished;
            m_onceFinished = null;
            Action[] actions = m_listFinished.ToArray();
            for (int i = 0; i < actions.Length; ++i)
                actions[i]();
            if (once != null)
                once();
        }

        /// <summary>Applies the tween at factor 0..1.</summary>
        protected abstract void Sample(float fFactor);
    }

    /// <summary>Scales the object from one scale to another.</summary>
    public class UETweenScale : UETween
    {
        public Vector3 from = Vector3.zero;
        public Vector3 to = Vector3.one;

        protected override void Sample(float fFactor)
        {
            transform.localScale = Vector3.Lerp(from, to, fFactor);
        }
    }

    /// <summary>Moves the object between two local positions.</summary>
    public class UETweenPosition : UETween
    {
        public Vector3 from = Vector3.zero;
        public Vector3 to = Vector3.zero;

        protected override void Sample(float fFactor)
        {
            transform.localPosition = Vector3.Lerp(from, to, fFactor);
        }
    }

    /// <summary>
    /// The tweens of a panel's enter animation: PlayAll plays every tween under the object and
    /// calls onFinished once the last one has finished (at once when there is none).
    /// </summary>
    public class UETweenGroup : MonoBehaviour
    {
        private int m_nRunning = 0;
        private Action m_onFinished;

        public void PlayAll(Action onFinished)
        {
            UETween[] tweens = GetComponentsInChildren<UETween>(true);
            m_onFinished = onFinished;
            m_nRunning = tweens.Length;
            if (m_nRunning == 0)
            {
                CallFinished();
                return;
            }
            for (int i = 0; i < tweens.Length; ++i)
                tweens[i].Play(OnTweenFinished);
        }

        private void OnTweenFinished()
        {
            m_nRunning--;
            if (m_nRunning <= 0)
                CallFinished();
        }

        private void CallFinished()
        {
            Action call = m_onFinished;
            m_onFinished = null;
            if (call != null)
                call();
        }
    }
}
