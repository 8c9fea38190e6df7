// Stand-in for DG.Tweening (DOTween): tweens advanced each frame of the Player by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// A running tween. It reads its start value on its first frame, moves towards the end value
    /// over its duration, and on the last frame sets the end value exactly, runs OnComplete and
    /// dies. A tween whose target has been destroyed dies without completing. The ease is
    /// DOTween's default, OutQuad.
    /// </summary>
    public abstract class Tween
    {
        internal float m_Duration;
        internal float m_Elapsed;
        internal bool m_Started;
        internal bool m_Active = true;
        internal TweenCallback m_OnComplete;

        internal abstract bool TargetAlive();
        internal abstract void Startup();
        internal abstract void Apply(float t);

        // Advances by dt seconds; false once the tween is over.
        internal bool Step(float dt)
        {
            if (!m_Active)
            {
                return false;
            }
            if (!TargetAlive())
            {
                m_Active = false;
                return false;
            }
            if (!m_Started)
            {
                m_Started = true;
                Startup();
            }
            m_Elapsed += dt;
            if (m_Duration <= 0f || m_Elapsed >= m_Duration)
            {
                Finish();
                return false;
            }
            Apply(OutQuad(m_Elapsed / m_Duration));
            return true;
        }

        private void Finish()
        {
            Apply(1f);
            m_Active = false;
            if (m_OnComplete != null)
            {
                m_OnComplete();
            }
        }

        // DOTween's default ease.
        internal static float OutQuad(float t)
        {
            return 1f - (1f - t) * (1f - t);
        }
    }

    /// <summary>
    /// A tween of one value of a Unity object, read through a getter and written through a setter.
    /// </summary>
    public abstract class Tweener : Tween
    {
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly UnityEngine.Object m_Owner;
        private readonly Func<T> m_Getter;
        private readonly Action<T> m_Setter;
        private readonly Func<T, T, float, T> m_Lerp;
        private readonly T m_End;
        private T m_Start;

        internal ValueTweener(UnityEngine.Object owner, Func<T> getter, Action<T> setter, Func<T, T, float, T> lerp, T end, float duration)
        {
            m_Owner = owner;
            m_Getter = getter;
            m_Setter = setter;
            m_Lerp = lerp;
            m_End = end;
            m_Duration = duration;
        }

        internal override bool TargetAlive()
        {
            return m_Owner != null;
        }

        internal override void Startup()
        {
            m_Start = m_Getter();
        }

        internal override void Apply(float t)
        {
            m_Setter(t >= 1f ? m_End : m_Lerp(m_Start, m_End, t));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.m_OnComplete = action;
            }
            return t;
        }
    }

    /// <summary>
    /// Holds the live tweens and advances them once per frame of the Player.
    /// </summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();

        static TweenManager()
        {
            PlayerLoop.OnFrameTweens += Update;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            s_Tweens.Add(tween);
            return tween;
        }

        private static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween tween in s_Tweens.ToArray())
            {
                bool alive;
                try
                {
                    alive = tween.Step(dt);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    alive = false;
                    tween.m_Active = false;
                }
                if (!alive)
                {
                    s_Tweens.Remove(tween);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<Vector3>(target, () => target.localPosition, v => target.localPosition = v, Vector3.Lerp, endValue, duration));
        }

        /// <summary>
        /// Turns the local rotation to the euler angles given, the shortest way round.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<Quaternion>(target, () => target.localRotation, q => target.localRotation = q, Quaternion.Slerp, Quaternion.Euler(endValue), duration));
        }
    }
}
