// Stand-in for the Wwise Unity integration (Audiokinetic): AkSoundEngine, callbacks, AkGameObj, AkAudioListener.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AKRESULT
{
    AK_NotImplemented = 0,
    AK_Success = 1,
    AK_Fail = 2,
    AK_InvalidParameter = 31
}

[Flags]
public enum AkCallbackType
{
    AK_EndOfEvent = 0x0001,
    AK_EndOfDynamicSequenceItem = 0x0002,
    AK_Marker = 0x0004,
    AK_Duration = 0x0008
}

public class AkCallbackInfo
{
}

public class AkEventCallbackInfo : AkCallbackInfo
{
    public uint playingID;
    public uint eventID;
}

/// <summary>
/// Delivers the callbacks of posted events once per frame, as the Wwise integration does from
/// its frame update. Nothing is rendered here, so every posted event has ended by the next frame
/// and those that asked for AK_EndOfEvent get it then.
/// </summary>
public static class AkCallbackManager
{
    public delegate void EventCallback(object in_cookie, AkCallbackType in_type, AkCallbackInfo in_info);

    private struct Pending
    {
        public EventCallback Callback;
        public object Cookie;
        public AkEventCallbackInfo Info;
    }

    private static readonly List<Pending> s_Pending = new List<Pending>();

    static AkCallbackManager()
    {
        PlayerLoop.OnFrameTweens += PostCallbacks;
    }

    internal static void Queue(EventCallback callback, object cookie, uint playingId, uint eventId)
    {
        Pending p = new Pending();
        p.Callback = callback;
        p.Cookie = cookie;
        p.Info = new AkEventCallbackInfo();
        p.Info.playingID = playingId;
        p.Info.eventID = eventId;
        s_Pending.Add(p);
    }

    internal static void Cancel(uint playingId)
    {
        s_Pending.RemoveAll(p => p.Info.playingID == playingId);
    }

    private static void PostCallbacks()
    {
        if (s_Pending.Count == 0)
        {
            return;
        }
        Pending[] due = s_Pending.ToArray();
        s_Pending.Clear();
        foreach (Pending p in due)
        {
            AkSoundEngine.EndPlaying(p.Info.playingID);
            if (p.Callback == null)
            {
                continue;
            }
            try
            {
                p.Callback(p.Cookie, AkCallbackType.AK_EndOfEvent, p.Info);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}

/// <summary>
/// Keeps the playing events (id, event, game object), the switch state of each game object and the
/// global game parameters (RTPC).
/// Every call answers AK_Success; no sound is made.
/// </summary>
public static class AkSoundEngine
{
    private const uint AK_INVALID_PLAYING_ID = 0;

    private sealed class Playing
    {
        public uint EventId;
        public GameObject Owner;
    }

    private static uint s_NextPlayingId;
    private static readonly Dictionary<uint, Playing> s_Playing = new Dictionary<uint, Playing>();
    private static readonly Dictionary<GameObject, Dictionary<string, string>> s_Switches = new Dictionary<GameObject, Dictionary<string, string>>();
    private static readonly Dictionary<string, float> s_Rtpc = new Dictionary<string, float>();

    public static uint GetIDFromString(string in_pszString)
    {
        // FNV-1 32-bit hash of the lower-case name, as Wwise derives ids from names.
        uint hash = 2166136261;
        foreach (char c in (in_pszString ?? string.Empty).ToLowerInvariant())
        {
            hash *= 16777619;
            hash ^= (byte)c;
        }
        return hash;
    }

    public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID, uint in_uFlags, AkCallbackManager.EventCallback in_pfnCallback, object in_pCookie)
    {
        if (string.IsNullOrEmpty(in_pszEventName))
        {
            return AK_INVALID_PLAYING_ID;
        }
        return PostEvent(GetIDFromString(in_pszEventName), in_gameObjectID, in_uFlags, in_pfnCallback, in_pCookie);
    }

    public static uint PostEvent(uint in_eventID, GameObject in_gameObjectID, uint in_uFlags, AkCallbackManager.EventCallback in_pfnCallback, object in_pCookie)
    {
        // Any event id gets a playing id here, whereas Wwise returns AK_INVALID_PLAYING_ID (0) for
        // an event that is in no loaded bank.
        uint id = ++s_NextPlayingId;
        Playing p = new Playing();
        p.EventId = in_eventID;
        p.Owner = in_gameObjectID;
        s_Playing[id] = p;
        if (in_pfnCallback != null && (in_uFlags & (uint)AkCallbackType.AK_EndOfEvent) != 0)
        {
            AkCallbackManager.Queue(in_pfnCallback, in_pCookie, id, in_eventID);
        }
        else
        {
            AkCallbackManager.Queue(null, null, id, in_eventID);
        }
        return id;
    }

    /// <summary>The event of a playing id, 0 when nothing plays under it.</summary>
    public static uint GetEventIDFromPlayingID(uint in_playingID)
    {
        Playing p;
        return s_Playing.TryGetValue(in_playingID, out p) ? p.EventId : 0;
    }

    /// <summary>Sets a global game parameter.</summary>
    public static AKRESULT SetRTPCValue(string in_pszRtpcName, float in_value)
    {
        if (string.IsNullOrEmpty(in_pszRtpcName))
        {
            return AKRESULT.AK_InvalidParameter;
        }
        s_Rtpc[in_pszRtpcName] = in_value;
        return AKRESULT.AK_Success;
    }

    /// <summary>Reads a global game parameter; AK_Fail when it was never set.</summary>
    public static AKRESULT GetRTPCValue(string in_pszRtpcName, GameObject in_gameObjectID, uint in_playingID, out float out_rValue, ref int io_rValueType)
    {
        // Only global values are kept in this stub: the game object, the playing id and
        // io_rValueType are ignored, whereas Wwise reads the value at the scope the value type
        // asks for.
        if (in_pszRtpcName != null && s_Rtpc.TryGetValue(in_pszRtpcName, out out_rValue))
        {
            return AKRESULT.AK_Success;
        }
        out_rValue = 0f;
        return AKRESULT.AK_Fail;
    }

    internal static void EndPlaying(uint playingId)
    {
        s_Playing.Remove(playingId);
    }

    public static void StopPlayingID(uint in_playingID, int in_uTransitionDuration)
    {
        // The transition duration is ignored, so the stop takes effect at once, whereas Wwise
        // fades out over that duration; any queued AK_EndOfEvent callback for this id is also
        // dropped.
        s_Playing.Remove(in_playingID);
        AkCallbackManager.Cancel(in_playingID);
    }

    public static AKRESULT StopAll(GameObject in_gameObjectID)
    {
        List<uint> stopped = new List<uint>();
        foreach (KeyValuePair<uint, Playing> kv in s_Playing)
        {
            if (kv.Value.Owner == in_gameObjectID)
            {
                stopped.Add(kv.Key);
            }
        }
        foreach (uint id in stopped)
        {
            StopPlayingID(id, 0);
        }
        return AKRESULT.AK_Success;
    }

    public static AKRESULT SetSwitch(string in_pszSwitchGroup, string in_pszSwitchState, GameObject in_gameObjectID)
    {
        if (in_gameObjectID == null)
        {
            return AKRESULT.AK_InvalidParameter;
        }
        Dictionary<string, string> groups;
        if (!s_Switches.TryGetValue(in_gameObjectID, out groups))
        {
            groups = new Dictionary<string, string>();
            s_Switches[in_gameObjectID] = groups;
        }
        groups[in_pszSwitchGroup] = in_pszSwitchState;
        return AKRESULT.AK_Success;
    }

    internal static void UnregisterGameObj(GameObject gameObject)
    {
        StopAll(gameObject);
        s_Switches.Remove(gameObject);
    }
}

/// <summary>
/// Marks a GameObject as a Wwise game object (an emitter).
/// </summary>
public class AkGameObj : MonoBehaviour
{
    private void OnDestroy()
    {
        AkSoundEngine.UnregisterGameObj(gameObject);
    }
}

public class AkAudioListener : MonoBehaviour
{
    private static AkAudioListener s_Default;

    public void SetIsDefaultListener(bool isDefault)
    {
        if (isDefault)
        {
            // This stub keeps a single default listener, and a later call replaces the earlier
            // one, whereas Wwise keeps a list of default listeners.
            s_Default = this;
        }
        else if (s_Default == this)
        {
            s_Default = null;
        }
    }
}
