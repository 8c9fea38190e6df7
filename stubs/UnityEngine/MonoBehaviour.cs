// Stand-in for UnityEngine (Unity engine): MonoBehaviour with messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        #region Messages

        internal sealed class MessageSet
        {
            public MethodInfo Awake;
            public MethodInfo Start;
            public MethodInfo Update;
            public MethodInfo LateUpdate;
            public MethodInfo OnEnable;
            public MethodInfo OnDisable;
            public MethodInfo OnDestroy;
            public MethodInfo OnApplicationQuit;
            public MethodInfo OnApplicationPause;
            public MethodInfo OnApplicationFocus;
        }

        private static readonly Dictionary<Type, MessageSet> s_Messages = new Dictionary<Type, MessageSet>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static bool s_BehavioursDirty;

        [EngineState] private MessageSet m_Messages;
        [EngineState] internal bool m_Awoken;
        [EngineState] internal bool m_Started;
        [EngineState] private bool m_EnableCalled;
        [EngineState] private bool m_DestroyCalled;

        internal MessageSet Messages
        {
            get
            {
                if (m_Messages == null)
                {
                    m_Messages = GetMessages(GetType());
                }
                return m_Messages;
            }
        }

        private static MessageSet GetMessages(Type type)
        {
            MessageSet set;
            if (s_Messages.TryGetValue(type, out set))
            {
                return set;
            }
            set = new MessageSet();
            set.Awake = FindMessage(type, "Awake", null);
            set.Start = FindMessage(type, "Start", null);
            set.Update = FindMessage(type, "Update", null);
            set.LateUpdate = FindMessage(type, "LateUpdate", null);
            set.OnEnable = FindMessage(type, "OnEnable", null);
            set.OnDisable = FindMessage(type, "OnDisable", null);
            set.OnDestroy = FindMessage(type, "OnDestroy", null);
            set.OnApplicationQuit = FindMessage(type, "OnApplicationQuit", null);
            set.OnApplicationPause = FindMessage(type, "OnApplicationPause", typeof(bool));
            set.OnApplicationFocus = FindMessage(type, "OnApplicationFocus", typeof(bool));
            s_Messages[type] = set;
            return set;
        }

        private static MethodInfo FindMessage(Type type, string name, Type parameter)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsAbstract || m.ContainsGenericParameters)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (parameter == null ? ps.Length == 0 : (ps.Length == 1 && ps[0].ParameterType == parameter))
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        internal object CallMessage(MethodInfo m, object[] args = null)
        {
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, this);
            }
            catch (Exception e)
            {
                Debug.LogException(e, this);
            }
            return null;
        }

        internal static void RegisterBehaviour(MonoBehaviour mb)
        {
            s_Behaviours.Add(mb);
        }

        internal static MonoBehaviour[] BehaviourSnapshot()
        {
            if (s_BehavioursDirty)
            {
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
                s_BehavioursDirty = false;
            }
            return s_Behaviours.ToArray();
        }

        internal static void ClearBehaviours()
        {
            s_Behaviours.Clear();
        }

        // The game object became active in the hierarchy (or the component was added to an active one).
        internal void OnBecameActive()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (!m_Awoken)
            {
                m_Awoken = true;
                CallMessage(Messages.Awake);
            }
            if (enabled && !m_EnableCalled && !m_Destroyed && m_GameObject.activeInHierarchy)
            {
                m_EnableCalled = true;
                CallMessage(Messages.OnEnable);
            }
        }

        // The game object left the active hierarchy: OnDisable, and its coroutines stop.
        internal void OnBecameInactive()
        {
            if (m_EnableCalled)
            {
                m_EnableCalled = false;
                CallMessage(Messages.OnDisable);
            }
            StopAllCoroutines();
        }

        internal void OnEnabledChanged(bool value)
        {
            if (value)
            {
                OnBecameActive();
            }
            else if (m_EnableCalled)
            {
                m_EnableCalled = false;
                CallMessage(Messages.OnDisable);
            }
        }

        internal void OnDestroyed()
        {
            if (m_DestroyCalled)
            {
                return;
            }
            m_DestroyCalled = true;
            if (m_EnableCalled)
            {
                m_EnableCalled = false;
                CallMessage(Messages.OnDisable);
            }
            if (m_Awoken)
            {
                CallMessage(Messages.OnDestroy);
            }
            StopAllCoroutines();
            CancelInvoke();
            m_Destroyed = true;
            s_BehavioursDirty = true;
        }

        internal void CallStart()
        {
            m_Started = true;
            IEnumerator routine = CallMessage(Messages.Start) as IEnumerator;
            if (routine != null && !m_Destroyed)
            {
                StartCoroutine(routine);
            }
        }

        #endregion

        #region Coroutines

        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutineInternal(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
                    {
                        continue;
                    }
                    int count = m.GetParameters().Length;
                    if (count > 1 || (count == 1 && value == null && m.GetParameters()[0].ParameterType.IsValueType))
                    {
                        continue;
                    }
                    IEnumerator routine = (IEnumerator)m.Invoke(this, count == 0 ? null : new object[] { value });
                    return StartCoroutineInternal(routine, methodName);
                }
            }
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        private Coroutine StartCoroutineInternal(IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (m_GameObject == null || !m_GameObject.activeInHierarchy || m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, methodName);
            s_Coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Owner == this && c.m_Root == routine)
                {
                    c.Finish();
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this)
            {
                routine.Finish();
            }
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Owner == this && c.m_MethodName == methodName)
                {
                    c.Finish();
                }
            }
        }

        public void StopAllCoroutines()
        {
            if (s_Coroutines.Count == 0)
            {
                return;
            }
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Owner == this)
                {
                    c.Finish();
                }
            }
        }

        internal static void RunCoroutines(bool endOfFrame)
        {
            if (s_Coroutines.Count == 0)
            {
                return;
            }
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (!c.m_Finished && c.IsReady(endOfFrame))
                {
                    c.Step();
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Finished);
        }

        internal static void ClearCoroutines()
        {
            s_Coroutines.Clear();
        }

        #endregion

        #region Invoke

        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Rate;
            public bool Cancelled;
        }

        private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();

        public void Invoke(string methodName, float time)
        {
            AddInvoke(methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            AddInvoke(methodName, time, repeatRate);
        }

        private void AddInvoke(string methodName, float time, float repeatRate)
        {
            InvokeEntry e = new InvokeEntry();
            e.Owner = this;
            e.Method = methodName;
            e.Time = Time.time + Math.Max(0f, time);
            e.Rate = repeatRate;
            s_Invokes.Add(e);
        }

        public void CancelInvoke()
        {
            foreach (InvokeEntry e in s_Invokes)
            {
                if (e.Owner == (object)this)
                {
                    e.Cancelled = true;
                }
            }
        }

        public void CancelInvoke(string methodName)
        {
            foreach (InvokeEntry e in s_Invokes)
            {
                if (e.Owner == (object)this && e.Method == methodName)
                {
                    e.Cancelled = true;
                }
            }
        }

        public bool IsInvoking()
        {
            foreach (InvokeEntry e in s_Invokes)
            {
                if (e.Owner == (object)this && !e.Cancelled)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsInvoking(string methodName)
        {
            foreach (InvokeEntry e in s_Invokes)
            {
                if (e.Owner == (object)this && !e.Cancelled && e.Method == methodName)
                {
                    return true;
                }
            }
            return false;
        }

        internal static void RunInvokes()
        {
            if (s_Invokes.Count == 0)
            {
                return;
            }
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.Cancelled || e.Time > Time.time)
                {
                    continue;
                }
                if (e.Owner.m_Destroyed)
                {
                    e.Cancelled = true;
                    continue;
                }
                if (e.Rate > 0f)
                {
                    e.Time += e.Rate;
                }
                else
                {
                    e.Cancelled = true;
                }
                if (!GameObject.InvokeMessage(e.Owner, e.Method, null))
                {
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                    e.Cancelled = true;
                }
            }
            s_Invokes.RemoveAll(e => e.Cancelled);
        }

        internal static void ClearInvokes()
        {
            s_Invokes.Clear();
        }

        #endregion
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly string m_MethodName;
        internal bool m_Finished;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private object m_Wait;
        private int m_WaitFrame;
        private List<Coroutine> m_Waiters;
        private float m_ResumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_Root = routine;
            m_MethodName = methodName;
            m_Stack.Push(routine);
        }

        internal void Finish()
        {
            m_Finished = true;
            m_Stack.Clear();
            m_Wait = null;
        }

        internal bool IsReady(bool endOfFrame)
        {
            if (m_Wait is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || Time.frameCount <= m_WaitFrame)
            {
                return false;
            }
            if (m_Wait == null)
            {
                return true;
            }
            if (m_Wait is WaitForSeconds)
            {
                return Time.time >= m_ResumeTime;
            }
            CustomYieldInstruction custom = m_Wait as CustomYieldInstruction;
            if (custom != null)
            {
                return !custom.keepWaiting;
            }
            AsyncOperation op = m_Wait as AsyncOperation;
            if (op != null)
            {
                return op.isDone;
            }
            Coroutine other = m_Wait as Coroutine;
            if (other != null)
            {
                return other.m_Finished;
            }
            // WaitForFixedUpdate and any other yielded value not matched above fall through to
            // here and resume on the next frame, unlike Unity, which resumes a WaitForFixedUpdate
            // only after the next physics step.
            return true;
        }

        internal void Step()
        {
            while (m_Stack.Count > 0 && !m_Finished)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, m_Owner);
                    Finish();
                    return;
                }
                if (m_Finished)
                {
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null && !(current is CustomYieldInstruction))
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = current;
                m_WaitFrame = Time.frameCount;
                Coroutine awaited = current as Coroutine;
                if (awaited != null && !awaited.m_Finished)
                {
                    if (awaited.m_Waiters == null)
                    {
                        awaited.m_Waiters = new List<Coroutine>();
                    }
                    awaited.m_Waiters.Add(this);
                }
                WaitForSeconds seconds = current as WaitForSeconds;
                if (seconds != null)
                {
                    m_ResumeTime = Time.time + seconds.m_Seconds;
                }
                return;
            }
            Finish();
            // Like Unity, a coroutine that waited on this one goes on in the same frame.
            if (m_Waiters != null)
            {
                List<Coroutine> waiters = m_Waiters;
                m_Waiters = null;
                foreach (Coroutine w in waiters)
                {
                    if (!w.m_Finished && w.m_Wait == this)
                    {
                        w.m_Wait = null;
                        w.Step();
                    }
                }
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float m_WaitUntil = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f)
                {
                    m_WaitUntil = Time.realtimeSinceStartup + waitTime;
                }
                if (Time.realtimeSinceStartup < m_WaitUntil)
                {
                    return true;
                }
                m_WaitUntil = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_Predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return m_Predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool m_IsDone;
        private float m_Progress;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_IsDone)
                {
                    value(this);
                }
                else
                {
                    m_Completed += value;
                }
            }
            remove { m_Completed -= value; }
        }

        private Action<AsyncOperation> m_Completed;

        public bool isDone
        {
            get { return m_IsDone; }
        }

        public float progress
        {
            get { return m_IsDone ? 1f : m_Progress; }
        }

        public int priority { get; set; }

        internal void SetProgress(float value)
        {
            m_Progress = value;
        }

        internal void SetDone()
        {
            if (m_IsDone)
            {
                return;
            }
            m_IsDone = true;
            Action<AsyncOperation> done = m_Completed;
            m_Completed = null;
            if (done != null)
            {
                done(this);
            }
        }
    }
}
