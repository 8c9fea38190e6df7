using System;
using System.Collections.Generic;

public delegate void MsgCallback();
public delegate void MsgCallback<T>(T arg1);
public delegate void MsgCallback<T, U>(T arg1, U arg2);
public delegate void MsgCallback<T, U, V>(T arg1, U arg2, V arg3);
public delegate void MsgCallback<T, U, V, X>(T arg1, U arg2, V arg3, X arg4);

/// <summary>
/// Direction a local message travels from the pipe that processes it. The names come from the
/// several places that use the pipe; names with the same value mean the same thing.
/// </summary>
public enum MsgDispatchDir
{
    // Handled by the receiving pipe only.
    MDD_None = 0,

    // Handled by the receiving pipe, then passed on to its children (and theirs).
    FromParentToChild = 1,
    DIR_DOWN = FromParentToChild,
    DOWN = FromParentToChild,
    Down = FromParentToChild,
    Downward = FromParentToChild,
    DispatchToChild = FromParentToChild,
    toChildren = FromParentToChild,
    ToChildren = FromParentToChild,
    MSGDD_DOWN = FromParentToChild,
    MDD_Down = FromParentToChild,
    MDD_DOWN_ENTITY = FromParentToChild,
    SELF = FromParentToChild,
    MSG_DIR_FROM_SELF = FromParentToChild,
    eMsgDispatchDir_ChildBecomeOwner = FromParentToChild,
    Diff = FromParentToChild,

    // Handled by the receiving pipe, then passed on to its parent (and its parent's parent).
    DISPATCH_TO_PARENT = 2,
    Up = DISPATCH_TO_PARENT,
    EnMsgUp = DISPATCH_TO_PARENT,

    // Handled by the receiving pipe, then passed to its children and to its parent.
    MsgToAll = 3,
}

/// <summary>
/// Local message pipe. A pipe keeps handlers per message id and is linked to one parent pipe
/// and any number of child pipes (PlugInMsgPipe). ProcessMsg runs this pipe's handlers and then
/// passes the message on as MsgDispatchDir says. A handler that has run stops the message there
/// unless it calls SetDoEventReturnFlag(false), which lets the message go on to the other pipes.
/// </summary>
public class IMsgPipe
{
    private const int MAX_DISPATCH_DEPTH = 64;

    private Dictionary<int, List<Delegate>> m_dictMsgHandler = null;
    private IMsgPipe m_pipeParent = null;
    private List<IMsgPipe> m_listPipeChild = null;
    private bool m_bDoEventReturn = true;

    /// <summary>
    /// Calls one registered handler with the arguments of a ProcessMsg call.
    /// </summary>
    private delegate void MsgInvoker(Delegate handler);

    #region 管道连接
    /// <summary>
    /// Makes pipe a child of this pipe. A pipe that had another parent is moved here.
    /// </summary>
    public void PlugInMsgPipe(IMsgPipe pipe)
    {
        if (pipe == null || pipe == this)
            return;

        if (pipe.m_pipeParent != null && pipe.m_pipeParent != this)
            pipe.m_pipeParent.PullOutMsgPipe(pipe);

        if (m_listPipeChild == null)
            m_listPipeChild = new List<IMsgPipe>();
        if (!m_listPipeChild.Contains(pipe))
            m_listPipeChild.Add(pipe);
        pipe.m_pipeParent = this;
    }

    public void PullOutMsgPipe(IMsgPipe pipe)
    {
        if (pipe == null || m_listPipeChild == null)
            return;

        if (m_listPipeChild.Remove(pipe) && pipe.m_pipeParent == this)
            pipe.m_pipeParent = null;
    }

    /// <summary>
    /// Sets the pipe that ThrowMsg_Up and upward dispatch reach, without adding this pipe to the
    /// parent's children.
    /// </summary>
    protected void SetParentPipe(IMsgPipe parent)
    {
        m_pipeParent = parent;
    }

    /// <summary>
    /// The pipes a downward message goes to, in order.
    /// </summary>
    protected virtual void GetChildPipes(List<IMsgPipe> listPipe)
    {
        if (m_listPipeChild != null)
            listPipe.AddRange(m_listPipeChild);
    }
    #endregion

    #region 注册
    private void AddHandler(long msgId, Delegate handler)
    {
        if (handler == null)
            return;
        if (m_dictMsgHandler == null)
            m_dictMsgHandler = new Dictionary<int, List<Delegate>>();

        int nKey = unchecked((int)msgId);
        List<Delegate> list;
        if (!m_dictMsgHandler.TryGetValue(nKey, out list))
        {
            list = new List<Delegate>();
            m_dictMsgHandler.Add(nKey, list);
        }
        if (!list.Contains(handler))
            list.Add(handler);
    }

    protected static long ToMsgId(Enum msgId)
    {
        return Convert.ToInt64(msgId);
    }

    public void RegisterMsg(long msgId, MsgCallback handler) { AddHandler(msgId, handler); }
    public void RegisterMsg<T>(long msgId, MsgCallback<T> handler) { AddHandler(msgId, handler); }
    public void RegisterMsg<T, U>(long msgId, MsgCallback<T, U> handler) { AddHandler(msgId, handler); }
    public void RegisterMsg<T, U, V>(long msgId, MsgCallback<T, U, V> handler) { AddHandler(msgId, handler); }
    public void RegisterMsg<T, U, V, X>(long msgId, MsgCallback<T, U, V, X> handler) { AddHandler(msgId, handler); }

    public void RegisterMsg(Enum msgId, MsgCallback handler) { AddHandler(ToMsgId(msgId), handler); }
    public void RegisterMsg<T>(Enum msgId, MsgCallback<T> handler) { AddHandler(ToMsgId(msgId), handler); }
    public void RegisterMsg<T, U>(Enum msgId, MsgCallback<T, U> handler) { AddHandler(ToMsgId(msgId), handler); }
    public void RegisterMsg<T, U, V>(Enum msgId, MsgCallback<T, U, V> handler) { AddHandler(ToMsgId(msgId), handler); }
    public void RegisterMsg<T, U, V, X>(Enum msgId, MsgCallback<T, U, V, X> handler) { AddHandler(ToMsgId(msgId), handler); }

    // Handlers taking one object, registered without type arguments.
    public void RegisterMsg(long msgId, MsgCallback<object> handler) { AddHandler(msgId, handler); }
    public void RegisterMsg(Enum msgId, MsgCallback<object> handler) { AddHandler(ToMsgId(msgId), handler); }
    #endregion

    /// <summary>
    /// Called by a handler. false lets the message go on to the next pipes after this handler.
    /// </summary>
    public void SetDoEventReturnFlag(bool bReturn)
    {
        m_bDoEventReturn = bReturn;
    }

    #region 分发
    /// <summary>
    /// Runs this pipe's handlers for the id. Returns true when a handler ran and left the return
    /// flag set, which stops the message.
    /// </summary>
    private bool DoEvent(int msgId, MsgInvoker invoke)
    {
        if (m_dictMsgHandler == null)
            return false;

        List<Delegate> list;
        if (!m_dictMsgHandler.TryGetValue(msgId, out list) || list.Count == 0)
            return false;

        // A handler may process another message on this pipe; the flag of the outer handler is
        // kept across it.
        bool bSavedFlag = m_bDoEventReturn;
        bool bReturn = false;
        Delegate[] handlers = list.ToArray();
        for (int i = 0; i < handlers.Length; i++)
        {
            m_bDoEventReturn = true;
            try
            {
                invoke(handlers[i]);
            }
            catch (Exception e)
            {
                LSLog.LogError("IMsgPipe.ProcessMsg " + msgId + " (" + GetType().Name + ") : " + e);
            }
            if (m_bDoEventReturn)
            {
                bReturn = true;
                break;
            }
        }
        m_bDoEventReturn = bSavedFlag;
        return bReturn;
    }

    private bool Dispatch(long msgId, MsgInvoker invoke, MsgDispatchDir dir, IMsgPipe sender, int depth)
    {
        if (depth > MAX_DISPATCH_DEPTH)
        {
            LSLog.LogError("IMsgPipe.ProcessMsg too deep, msg " + msgId);
            return false;
        }

        if (DoEvent(unchecked((int)msgId), invoke))
            return true;

        if (dir == MsgDispatchDir.FromParentToChild || dir == MsgDispatchDir.MsgToAll)
        {
            List<IMsgPipe> listChild = new List<IMsgPipe>();
            GetChildPipes(listChild);
            MsgDispatchDir childDir = MsgDispatchDir.FromParentToChild;
            for (int i = 0; i < listChild.Count; i++)
            {
                IMsgPipe child = listChild[i];
                if (child == null || child == sender)
                    continue;
                if (child.Dispatch(msgId, invoke, childDir, this, depth + 1))
                    return true;
            }
        }

        if (dir == MsgDispatchDir.DISPATCH_TO_PARENT || dir == MsgDispatchDir.MsgToAll)
        {
            if (m_pipeParent != null && m_pipeParent != sender)
                return m_pipeParent.Dispatch(msgId, invoke, MsgDispatchDir.DISPATCH_TO_PARENT, this, depth + 1);
        }
        return false;
    }

    /// <summary>
    /// Calls handler when its parameters accept args; a handler without parameters is called
    /// for any args.
    /// </summary>
    private static void InvokeLoose(Delegate handler, object[] args)
    {
        System.Reflection.ParameterInfo[] param = handler.Method.GetParameters();
        if (param.Length == 0)
        {
            handler.DynamicInvoke(null);
            return;
        }
        if (param.Length != args.Length)
            return;
        for (int i = 0; i < param.Length; i++)
        {
            if (args[i] != null && !param[i].ParameterType.IsInstanceOfType(args[i]))
                return;
            if (args[i] == null && param[i].ParameterType.IsValueType)
                return;
        }
        handler.DynamicInvoke(args);
    }

    // The forms without arguments are written out without optional parameters, so a call
    // ProcessMsg(id, dir) never looks like ProcessMsg<T>(id, arg).
    public bool ProcessMsg(long msgId)
    {
        return ProcessMsg(msgId, MsgDispatchDir.FromParentToChild, null, 0);
    }

    public bool ProcessMsg(long msgId, MsgDispatchDir dir)
    {
        return ProcessMsg(msgId, dir, null, 0);
    }

    public bool ProcessMsg(long msgId, MsgDispatchDir dir, IMsgPipe sender)
    {
        return ProcessMsg(msgId, dir, sender, 0);
    }

    public bool ProcessMsg(long msgId, MsgDispatchDir dir, IMsgPipe sender, int depth)
    {
        return Dispatch(msgId, h =>
        {
            MsgCallback cb = h as MsgCallback;
            if (cb != null) cb();
            else InvokeLoose(h, new object[0]);
        }, dir, sender, depth);
    }

    public bool ProcessMsg<T>(long msgId, T arg1, MsgDispatchDir dir = MsgDispatchDir.FromParentToChild, IMsgPipe sender = null, int depth = 0)
    {
        return Dispatch(msgId, h =>
        {
            MsgCallback<T> cb = h as MsgCallback<T>;
            if (cb != null) cb(arg1);
            else InvokeLoose(h, new object[] { arg1 });
        }, dir, sender, depth);
    }

    public bool ProcessMsg<T, U>(long msgId, T arg1, U arg2, MsgDispatchDir dir = MsgDispatchDir.FromParentToChild, IMsgPipe sender = null, int depth = 0)
    {
        return Dispatch(msgId, h =>
        {
            MsgCallback<T, U> cb = h as MsgCallback<T, U>;
            if (cb != null) cb(arg1, arg2);
            else InvokeLoose(h, new object[] { arg1, arg2 });
        }, dir, sender, depth);
    }

    public bool ProcessMsg<T, U, V>(long msgId, T arg1, U arg2, V arg3, MsgDispatchDir dir = MsgDispatchDir.FromParentToChild, IMsgPipe sender = null, int depth = 0)
    {
        return Dispatch(msgId, h =>
        {
            MsgCallback<T, U, V> cb = h as MsgCallback<T, U, V>;
            if (cb != null) cb(arg1, arg2, arg3);
            else InvokeLoose(h, new object[] { arg1, arg2, arg3 });
        }, dir, sender, depth);
    }

    public bool ProcessMsg<T, U, V, X>(long msgId, T arg1, U arg2, V arg3, X arg4, MsgDispatchDir dir = MsgDispatchDir.FromParentToChild, IMsgPipe sender = null, int depth = 0)
    {
        return Dispatch(msgId, h =>
        {
            MsgCallback<T, U, V, X> cb = h as MsgCallback<T, U, V, X>;
            if (cb != null) cb(arg1, arg2, arg3, arg4);
            else InvokeLoose(h, new object[] { arg1, arg2, arg3, arg4 });
        }, dir, sender, depth);
    }

    public bool ProcessMsg(Enum msgId)
    {
        return ProcessMsg(ToMsgId(msgId), MsgDispatchDir.FromParentToChild, null, 0);
    }

    public bool ProcessMsg(Enum msgId, MsgDispatchDir dir)
    {
        return ProcessMsg(ToMsgId(msgId), dir, null, 0);
    }

    public bool ProcessMsg(Enum msgId, MsgDispatchDir dir, IMsgPipe sender)
    {
        return ProcessMsg(ToMsgId(msgId), dir, sender, 0);
    }

    public bool ProcessMsg(Enum msgId, MsgDispatchDir dir, IMsgPipe sender, int depth)
    {
        return ProcessMsg(ToMsgId(msgId), dir, sender, depth);
    }

    public bool ProcessMsg<T>(Enum msgId, T arg1, MsgDispatchDir dir = MsgDispatchDir.FromParentToChild, IMsgPipe sender = null, int depth = 0)
    {
        return ProcessMsg<T>(ToMsgId(msgId), arg1, dir, sender, depth);
    }

    public bool ProcessMsg<T, U>(Enum msgId, T arg1, U arg2, MsgDispatchDir dir = MsgDispatchDir.FromParentToChild, IMsgPipe sender = null, int depth = 0)
    {
        return ProcessMsg<T, U>(ToMsgId(msgId), arg1, arg2, dir, sender, depth);
    }

    public bool ProcessMsg<T, U, V>(Enum msgId, T arg1, U arg2, V arg3, MsgDispatchDir dir = MsgDispatchDir.FromParentToChild, IMsgPipe sender = null, int depth = 0)
    {
        return ProcessMsg<T, U, V>(ToMsgId(msgId), arg1, arg2, arg3, dir, sender, depth);
    }

    /// <summary>
    /// Sends the message to the parent pipe, which handles it and passes it further up.
    /// </summary>
    public void ThrowMsg_Up(long msgId)
    {
        if (m_pipeParent != null)
            m_pipeParent.ProcessMsg(msgId, MsgDispatchDir.DISPATCH_TO_PARENT, this, 0);
    }

    public void ThrowMsg_Up(Enum msgId)
    {
        ThrowMsg_Up(ToMsgId(msgId));
    }

    /// <summary>
    /// Sends the message to every child pipe, which handle it and pass it further down.
    /// </summary>
    public void ThrowMsg_Down(long msgId)
    {
        List<IMsgPipe> listChild = new List<IMsgPipe>();
        GetChildPipes(listChild);
        for (int i = 0; i < listChild.Count; i++)
        {
            if (listChild[i] != null && listChild[i].ProcessMsg(msgId, MsgDispatchDir.FromParentToChild, this, 0))
                break;
        }
    }

    public void ThrowMsg_Down<T>(long msgId, T arg1)
    {
        List<IMsgPipe> listChild = new List<IMsgPipe>();
        GetChildPipes(listChild);
        for (int i = 0; i < listChild.Count; i++)
        {
            if (listChild[i] != null && listChild[i].ProcessMsg<T>(msgId, arg1, MsgDispatchDir.FromParentToChild, this, 0))
                break;
        }
    }

    public void ThrowMsg_Down<T>(Enum msgId, T arg1)
    {
        ThrowMsg_Down<T>(ToMsgId(msgId), arg1);
    }

    /// <summary>
    /// Hands the message to the parent pipe, which processes it with dir.
    /// </summary>
    public void DispatchMsg_Up(long msgId)
    {
        DispatchMsg_Up(msgId, MsgDispatchDir.DISPATCH_TO_PARENT);
    }

    public void DispatchMsg_Up(long msgId, MsgDispatchDir dir)
    {
        if (m_pipeParent != null)
            m_pipeParent.ProcessMsg(msgId, dir, this, 0);
    }

    public void DispatchMsg_Up<T>(long msgId, T arg1, MsgDispatchDir dir = MsgDispatchDir.DISPATCH_TO_PARENT)
    {
        if (m_pipeParent != null)
            m_pipeParent.ProcessMsg<T>(msgId, arg1, dir, this, 0);
    }

    public void DispatchMsg_Up<T, U>(long msgId, T arg1, U arg2, MsgDispatchDir dir = MsgDispatchDir.DISPATCH_TO_PARENT)
    {
        if (m_pipeParent != null)
            m_pipeParent.ProcessMsg<T, U>(msgId, arg1, arg2, dir, this, 0);
    }
    #endregion

    /// <summary>
    /// Drops every handler and unlinks the pipe from its parent and children.
    /// </summary>
    public virtual void Destroy()
    {
        if (m_dictMsgHandler != null)
            m_dictMsgHandler.Clear();

        if (m_pipeParent != null)
            m_pipeParent.PullOutMsgPipe(this);
        m_pipeParent = null;

        if (m_listPipeChild != null)
        {
            for (int i = 0; i < m_listPipeChild.Count; i++)
            {
                if (m_listPipeChild[i] != null && m_listPipeChild[i].m_pipeParent == this)
                    m_listPipeChild[i].m_pipeParent = null;
            }
            m_listPipeChild.Clear();
        }
    }

    #region Unity object calls that the components make without naming UnityEngine.Object
    protected static UnityEngine.Object Instantiate(UnityEngine.Object original)
    {
        return UnityEngine.Object.Instantiate(original);
    }

    protected static UnityEngine.Object Instantiate(UnityEngine.Object original, UnityEngine.Vector3 position, UnityEngine.Quaternion rotation)
    {
        return UnityEngine.Object.Instantiate(original, position, rotation);
    }

    protected static void DestroyImmediate(UnityEngine.Object obj)
    {
        UnityEngine.Object.DestroyImmediate(obj);
    }
    #endregion
}
