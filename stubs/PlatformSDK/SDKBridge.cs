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
/// Receives the channel SDK's callbacks once Init has registered it. With no channel SDK on this
/// platform, the only callbacks are the ones the host delivers (the Player's input file), each
/// handed to the game as the broadcast of its name (a DgMsgID, e.g. DM_PLATFORM_LOGIN_OUT) on the
/// game's messenger, found by name as Unity's UnitySendMessage finds its receiver.
/// </summary>
public class SDKCallBack
{
    private static readonly SDKCallBack s_Instance = new SDKCallBack();
    private bool m_bInit;

    public static SDKCallBack Instance
    {
        get { return s_Instance; }
    }

    public void Init()
    {
        m_bInit = true;
        Debug.Log("SDKCallBack: no channel SDK on this platform; only the host's SDK callbacks will arrive.");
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
