using System;
using System.Collections.Generic;

/// <summary>
/// Game-wide message broadcaster. Listeners are kept per message id and per listener signature,
/// so a Broadcast reaches every listener that was added for the same id with the same type
/// arguments. A listener may add or remove listeners (itself included) while a broadcast runs:
/// a removed listener is not called any more, a listener added during the broadcast is called
/// from the next broadcast on.
/// </summary>
public class LSMessenger
{
    protected LSMessenger()
    {
    }

    /// <summary>
    /// Listeners of one id and one signature, in the order they were added.
    /// </summary>
    private class ListenerList
    {
        public List<Delegate> m_listDelegate = new List<Delegate>();
        public int m_nDispatchDepth = 0;
        public bool m_bHasRemoved = false;

        public void Add(Delegate handler)
        {
            m_listDelegate.Add(handler);
        }

        /// <summary>
        /// Removes the last entry equal to handler. While a broadcast runs the slot is only
        /// cleared and the list is compacted when the broadcast ends.
        /// </summary>
        public bool Remove(Delegate handler)
        {
            for (int i = m_listDelegate.Count - 1; i >= 0; i--)
            {
                if (m_listDelegate[i] != null && m_listDelegate[i].Equals(handler))
                {
                    if (m_nDispatchDepth > 0)
                    {
                        m_listDelegate[i] = null;
                        m_bHasRemoved = true;
                    }
                    else
                    {
                        m_listDelegate.RemoveAt(i);
                    }
                    return true;
                }
            }
            return false;
        }

        public void Compact()
        {
            if (m_nDispatchDepth == 0 && m_bHasRemoved)
            {
                m_listDelegate.RemoveAll(d => d == null);
                m_bHasRemoved = false;
            }
        }
    }

    private struct ListenerKey : IEquatable<ListenerKey>
    {
        public uint m_nMsgID;
        public Type m_typeDelegate;

        public ListenerKey(uint msgID, Type typeDelegate)
        {
            m_nMsgID = msgID;
            m_typeDelegate = typeDelegate;
        }

        public bool Equals(ListenerKey other)
        {
            return m_nMsgID == other.m_nMsgID && m_typeDelegate == other.m_typeDelegate;
        }

        public override bool Equals(object obj)
        {
            return obj is ListenerKey && Equals((ListenerKey)obj);
        }

        public override int GetHashCode()
        {
            return ((int)m_nMsgID * 397) ^ m_typeDelegate.GetHashCode();
        }
    }

    private static Dictionary<ListenerKey, ListenerList> m_dictListener = new Dictionary<ListenerKey, ListenerList>();

    #region 内部实现
    private static void OnListenerAdding(uint eventType, Delegate handler)
    {
        if (handler == null)
            return;

        ListenerKey key = new ListenerKey(eventType, handler.GetType());
        ListenerList list;
        if (!m_dictListener.TryGetValue(key, out list))
        {
            list = new ListenerList();
            m_dictListener.Add(key, list);
        }
        list.Add(handler);
    }

    private static void OnListenerRemoving(uint eventType, Delegate handler)
    {
        if (handler == null)
            return;

        ListenerKey key = new ListenerKey(eventType, handler.GetType());
        ListenerList list;
        if (!m_dictListener.TryGetValue(key, out list))
            return;

        list.Remove(handler);
        if (list.m_listDelegate.Count == 0 && list.m_nDispatchDepth == 0)
        {
            m_dictListener.Remove(key);
        }
    }

    /// <summary>
    /// Calls invoke on every listener of the id whose type is D. Only the listeners present when
    /// the broadcast starts are visited; an exception in one listener is logged and the others
    /// still run.
    /// </summary>
    private static void Dispatch<D>(uint eventType, Action<D> invoke) where D : class
    {
        ListenerList list;
        if (!m_dictListener.TryGetValue(new ListenerKey(eventType, typeof(D)), out list))
            return;

        list.m_nDispatchDepth++;
        try
        {
            int nCount = list.m_listDelegate.Count;
            for (int i = 0; i < nCount && i < list.m_listDelegate.Count; i++)
            {
                D handler = list.m_listDelegate[i] as D;
                if (handler == null)
                    continue;

                try
                {
                    invoke(handler);
                }
                catch (Exception e)
                {
                    LSLog.LogError("Messenger.Broadcast " + eventType + " : " + e);
                }
            }
        }
        finally
        {
            list.m_nDispatchDepth--;
            list.Compact();
            if (list.m_nDispatchDepth == 0 && list.m_listDelegate.Count == 0)
            {
                m_dictListener.Remove(new ListenerKey(eventType, typeof(D)));
            }
        }
    }
    #endregion

    /// <summary>
    /// Ids of every id set share one table by value; the id sets use separate value ranges.
    /// </summary>
    private static uint ToKey(Enum eventType)
    {
        return unchecked((uint)Convert.ToInt64(eventType));
    }

    #region AddListener
    public static void AddListener(Enum eventType, Callback handler)
    {
        OnListenerAdding(ToKey(eventType), handler);
    }

    public static void AddListener(uint eventType, Callback handler)
    {
        OnListenerAdding(eventType, handler);
    }

    public static void AddListener<T>(Enum eventType, Callback<T> handler)
    {
        OnListenerAdding(ToKey(eventType), handler);
    }

    public static void AddListener<T>(uint eventType, Callback<T> handler)
    {
        OnListenerAdding(eventType, handler);
    }

    public static void AddListener<T, U>(Enum eventType, Callback<T, U> handler)
    {
        OnListenerAdding(ToKey(eventType), handler);
    }

    public static void AddListener<T, U>(uint eventType, Callback<T, U> handler)
    {
        OnListenerAdding(eventType, handler);
    }

    public static void AddListener<T, U, V>(Enum eventType, Callback<T, U, V> handler)
    {
        OnListenerAdding(ToKey(eventType), handler);
    }

    public static void AddListener<T, U, V>(uint eventType, Callback<T, U, V> handler)
    {
        OnListenerAdding(eventType, handler);
    }

    public static void AddListener<T, U, V, X>(Enum eventType, Callback<T, U, V, X> handler)
    {
        OnListenerAdding(ToKey(eventType), handler);
    }

    public static void AddListener<T, U, V, X>(uint eventType, Callback<T, U, V, X> handler)
    {
        OnListenerAdding(eventType, handler);
    }
    #endregion

    #region RemoveListener
    public static void RemoveListener(Enum eventType, Callback handler)
    {
        OnListenerRemoving(ToKey(eventType), handler);
    }

    public static void RemoveListener(uint eventType, Callback handler)
    {
        OnListenerRemoving(eventType, handler);
    }

    public static void RemoveListener<T>(Enum eventType, Callback<T> handler)
    {
        OnListenerRemoving(ToKey(eventType), handler);
    }

    public static void RemoveListener<T>(uint eventType, Callback<T> handler)
    {
        OnListenerRemoving(eventType, handler);
    }

    public static void RemoveListener<T, U>(Enum eventType, Callback<T, U> handler)
    {
        OnListenerRemoving(ToKey(eventType), handler);
    }

    public static void RemoveListener<T, U>(uint eventType, Callback<T, U> handler)
    {
        OnListenerRemoving(eventType, handler);
    }

    public static void RemoveListener<T, U, V>(Enum eventType, Callback<T, U, V> handler)
    {
        OnListenerRemoving(ToKey(eventType), handler);
    }

    public static void RemoveListener<T, U, V>(uint eventType, Callback<T, U, V> handler)
    {
        OnListenerRemoving(eventType, handler);
    }

    public static void RemoveListener<T, U, V, X>(Enum eventType, Callback<T, U, V, X> handler)
    {
        OnListenerRemoving(ToKey(eventType), handler);
    }

    public static void RemoveListener<T, U, V, X>(uint eventType, Callback<T, U, V, X> handler)
    {
        OnListenerRemoving(eventType, handler);
    }
    #endregion

    #region Broadcast
    public static void Broadcast(Enum eventType)
    {
        Dispatch<Callback>(ToKey(eventType), h => h());
    }

    public static void Broadcast(uint eventType)
    {
        Dispatch<Callback>(eventType, h => h());
    }

    public static void Broadcast<T>(Enum eventType, T arg1)
    {
        Dispatch<Callback<T>>(ToKey(eventType), h => h(arg1));
    }

    public static void Broadcast<T>(uint eventType, T arg1)
    {
        Dispatch<Callback<T>>(eventType, h => h(arg1));
    }

    public static void Broadcast<T, U>(Enum eventType, T arg1, U arg2)
    {
        Dispatch<Callback<T, U>>(ToKey(eventType), h => h(arg1, arg2));
    }

    public static void Broadcast<T, U>(uint eventType, T arg1, U arg2)
    {
        Dispatch<Callback<T, U>>(eventType, h => h(arg1, arg2));
    }

    public static void Broadcast<T, U, V>(Enum eventType, T arg1, U arg2, V arg3)
    {
        Dispatch<Callback<T, U, V>>(ToKey(eventType), h => h(arg1, arg2, arg3));
    }

    public static void Broadcast<T, U, V>(uint eventType, T arg1, U arg2, V arg3)
    {
        Dispatch<Callback<T, U, V>>(eventType, h => h(arg1, arg2, arg3));
    }

    public static void Broadcast<T, U, V, X>(Enum eventType, T arg1, U arg2, V arg3, X arg4)
    {
        Dispatch<Callback<T, U, V, X>>(ToKey(eventType), h => h(arg1, arg2, arg3, arg4));
    }

    public static void Broadcast<T, U, V, X>(uint eventType, T arg1, U arg2, V arg3, X arg4)
    {
        Dispatch<Callback<T, U, V, X>>(eventType, h => h(arg1, arg2, arg3, arg4));
    }
    #endregion
}

/// <summary>
/// The name the files use without a namespace; same listener table as LSMessenger.
/// </summary>
public class Messenger : LSMessenger
{
    protected Messenger()
    {
    }
}

namespace Global
{
    /// <summary>
    /// Global.Messenger: the same listener table as LSMessenger.
    /// </summary>
    public class Messenger : LSMessenger
    {
        protected Messenger()
        {
        }
    }

    /// <summary>
    /// Helper functions of the Global namespace; the model files only alias it (GFunc).
    /// </summary>
    public static class GlobalFunctionNew
    {
    }

    /// <summary>
    /// Global.Global.Messenger: the same listener table as LSMessenger.
    /// </summary>
    public class Global
    {
        public class Messenger : LSMessenger
        {
            protected Messenger()
            {
            }
        }
    }
}
