// Stand-in for the game's iOS native plugin bridges (iOSPlugin, IOSUtils).
using UnityEngine;

/// <summary>
/// Calls into the iOS plugin. Off iOS the log goes to the console, the device id is the
/// machine's own, and the advertising id is the all-zero one iOS gives when ad tracking is off.
/// </summary>
public static class iOSPlugin
{
    private const string ZeroIdfa = "00000000-0000-0000-0000-000000000000";

    public static void NSLog(string message)
    {
        Debug.Log(message);
    }

    public static string GetDeviceID(string identifier)
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static string GetiOSIDFA()
    {
        return ZeroIdfa;
    }
}

public static class IOSUtils
{
    private static string s_Clipboard = string.Empty;

    internal static string Clipboard
    {
        get { return s_Clipboard; }
    }

    /// <summary>
    /// Puts the text on the clipboard (kept in the process here).
    /// </summary>
    public static void CopyTextToClip(string text)
    {
        s_Clipboard = text ?? string.Empty;
    }
}
