// Stand-in for the platform SDK bridge (native channel SDK plugin): SDKBridge queries and SDKCallBack.
using UnityEngine;

/// <summary>
/// Questions the game asks the channel SDK. A desktop run has no channel SDK, so no SDK feature is
/// supported and the package name is the application's own identifier.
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
}

/// <summary>
/// Receives the channel SDK's callbacks once Init has registered it. With no channel SDK none
/// arrive, and Init says so in the log.
/// </summary>
public class SDKCallBack
{
    private static readonly SDKCallBack s_Instance = new SDKCallBack();

    public static SDKCallBack Instance
    {
        get { return s_Instance; }
    }

    public void Init()
    {
        Debug.Log("SDKCallBack: no channel SDK on this platform; no SDK callbacks will arrive.");
    }
}
