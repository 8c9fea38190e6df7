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
/// Receives the channel SDK's callbacks (an event name and its text argument, null for none) and hands
/// them to the game's handler once Init has registered it.
/// </summary>
public class SDKCallBack
{
    private static readonly SDKCallBack s_Instance = new SDKCallBack();

    public static SDKCallBack Instance
    {
        get { return s_Instance; }
    }

    /// <summary>The game's handler of SDK events.</summary>
    public Action<string, string> OnSdkEvent;

    public void Init()
    {
        Debug.Log("SDKCallBack: no channel SDK on this platform; only the stand-in's answers arrive.");
    }

    public void Send(string eventName, string arg)
    {
        Debug.Log("SDKCallBack: " + eventName + (arg != null ? " " + arg : ""));
        if (OnSdkEvent != null)
            OnSdkEvent(eventName, arg);
    }
}
