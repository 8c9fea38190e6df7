// Stand-in for the platform SDK bridge (native channel SDK plugin): SDKBridge queries and commands, and
// SDKCallBack, through which the SDK's answers come back to the game.
using System;
using UnityEngine;

/// <summary>
/// Questions and commands the game gives the channel SDK. A desktop run has no channel SDK, so no SDK
/// feature is supported, the package name is the application's own identifier, every command is logged
/// and not done, and a command the game waits on is answered: unsupported, not signed in, unpaid.
/// </summary>
public static class SDKBridge
{
    public static string GetNetAnalysisPackageName()
    {
        return Application.identifier;
    }

    public static bool IsGameUserSupport(string feature)
    {
        return false;
    }

    /// <summary>
    /// A command of the game on one of its SDK channels (channel, command name, its argument).
    /// </summary>
    public static void Call(string channel, string command, object arg)
    {
        switch (command)
        {
            case "Voice_Init":
                Debug.Log("SDKBridge: " + channel + " " + command + ": voice unsupported");
                SDKCallBack.Instance.Send("SDKEvent_VoiceInitializedFail", "unsupported");
                break;
            case "antiAddictionQuery":
            case "login":
            case "submitLoginGameRole":
                Debug.Log("SDKBridge: " + channel + " " + command + ": not signed in");
                break;
            case "finishTranscationById":
                Debug.Log("SDKBridge: " + channel + " " + command + " " + arg + ": unpaid, no such transaction");
                break;
            default:
                Debug.Log("SDKBridge: " + channel + " " + command + ": unsupported");
                break;
        }
    }
}

/// <summary>
/// Receives the channel SDK's callbacks once Init has registered it. With no channel SDK on this
/// platform, the only callbacks are the ones the host delivers (the Player's input file), each
/// handed to the game as the broadcast of its name (a DgMsgID, e.g. DM_PLATFORM_LOGIN_OUT) on the
/// game's messenger, found by name as Unity's UnitySendMessage finds its receiver, and the
/// stand-in's own answers to the game's commands (an SDK event name and its text argument, null for
/// none), handed to the game's handler of SDK events.
/// </summary>
public class SDKCallBack
{
    private static readonly SDKCallBack s_Instance = new SDKCallBack();
    private bool m_bInit;

    public static SDKCallBack Instance
    {
        get { return s_Instance; }
    }

    /// <summary>The game's handler of SDK events.</summary>
    public Action<string, string> OnSdkEvent;

    public void Init()
    {
        m_bInit = true;
        Debug.Log("SDKCallBack: no channel SDK on this platform; only the host's SDK callbacks and the stand-in's answers will arrive.");
    }

    /// <summary>An answer of the stand-in to a command of the game.</summary>
    public void Send(string eventName, string arg)
    {
        Debug.Log("SDKCallBack: " + eventName + (arg != null ? " " + arg : ""));
        if (OnSdkEvent != null)
            OnSdkEvent(eventName, arg);
    }

    /// <summary>Delivers one SDK callback; dropped, as on a device, while the game has not registered.</summary>
    public void Deliver(string callback)
    {
        if (!m_bInit)
        {
            Debug.LogWarning("SDKCallBack: " + callback + " dropped, the game has not registered for SDK callbacks");
            return;
        }
        System.Type ids = FindType("DgMsgID");
        System.Type messenger = FindType("LSMessenger");
        if (ids == null || messenger == null || !System.Enum.IsDefined(ids, callback))
        {
            Debug.LogError("SDKCallBack: no broadcast " + callback + " in the game");
            return;
        }
        System.Reflection.MethodInfo broadcast = messenger.GetMethod("Broadcast", new System.Type[] { typeof(System.Enum) });
        Debug.Log("SDKCallBack: " + callback);
        broadcast.Invoke(null, new object[] { System.Enum.Parse(ids, callback) });
    }

    private static System.Type FindType(string name)
    {
        foreach (System.Reflection.Assembly assembly in System.AppDomain.CurrentDomain.GetAssemblies())
        {
            System.Type type = assembly.GetType(name);
            if (type != null)
            {
                return type;
            }
        }
        return null;
    }
}
