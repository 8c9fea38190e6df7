using System;
using System.Collections.Generic;

/// <summary>
/// Log areas. SetLogTrigger switches the tagged logs of one area on or off.
/// </summary>
public enum LSLogTag
{
    Default = 0,
    NONE = Default,
    Null = Default,
    All,
    Animation,
    CommonLogic,
    DataTable,
    Engine,
    EntityAI,
    EntityManager,
    FightRecord,
    FotGuildPromotion,
    LTPredict,
    LogCommon,
    LogNotice,
    LogTest,
    LogicRefactor,
    ModelData,
    MultiLanguage,
    Record,
    Temp,
    UI,
    User,
    fatal,
    TAG_AB_UPDATE,
    TAG_BATTLE,
    TAG_DATATABLE,
    TAG_DEBUG,
    TAG_DEBUG_EX,
    TAG_DGE,
    TAG_GFX,
    TAG_MSG,
    TAG_NET,
    TAG_PERFA,
    TAG_PLAYBACK,
    TAG_PROTOCOL,
    TAG_SERICHECK,
    Tag_SDK,
}

/// <summary>
/// Game log. Untagged calls always go to the engine log; tagged calls go there unless their
/// tag was switched off with SetLogTrigger.
/// </summary>
public static class LSLog
{
    private static HashSet<LSLogTag> m_setTagOff = new HashSet<LSLogTag>();

    /// <summary>
    /// When set, every line this class logs is also appended to LSLog.txt in the persistent
    /// data folder.
    /// </summary>
    public static bool bLogRecord = false;

    public static void SetLogTrigger(LSLogTag tag, bool bOpen)
    {
        if (bOpen)
            m_setTagOff.Remove(tag);
        else
            m_setTagOff.Add(tag);
    }

    private static bool IsLogOpen(LSLogTag tag)
    {
        return !m_setTagOff.Contains(tag);
    }

    public static void Log(object message)
    {
        Write(0, message);
    }

    public static void Log(LSLogTag tag, object message)
    {
        if (IsLogOpen(tag))
            Write(0, "[" + tag + "] " + message);
    }

    public static void LogFormat(string format, params object[] args)
    {
        Write(0, Format(format, args));
    }

    public static void LogFormat(LSLogTag tag, string format, params object[] args)
    {
        if (IsLogOpen(tag))
            Write(0, "[" + tag + "] " + Format(format, args));
    }

    public static void LogWarning(object message, params object[] args)
    {
        Write(1, args == null || args.Length == 0 ? message : Format(message as string, args));
    }

    public static void LogError(object message)
    {
        Write(2, message);
    }

    public static void LogErrorFormat(string format, params object[] args)
    {
        Write(2, Format(format, args));
    }

    /// <summary>
    /// An error that must stand out in the log.
    /// </summary>
    public static void LogErrorEmphasis(object message)
    {
        Write(2, "**** " + message + " ****");
    }

    /// <summary>
    /// An error of one area, logged only while that area's tag is on.
    /// </summary>
    public static void LogFilterError(LSLogTag tag, object message)
    {
        if (IsLogOpen(tag))
            Write(2, "[" + tag + "] " + message);
    }

    public static void LogException(Exception e)
    {
        UnityEngine.Debug.LogException(e);
    }

    private static void Write(int nLevel, object message)
    {
        if (nLevel == 0)
            UnityEngine.Debug.Log(message);
        else if (nLevel == 1)
            UnityEngine.Debug.LogWarning(message);
        else
            UnityEngine.Debug.LogError(message);

        if (bLogRecord)
        {
            try
            {
                string strPath = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "LSLog.txt");
                System.IO.File.AppendAllText(strPath, DateTime.Now.ToString("HH:mm:ss.fff") + " " + message + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }

    private static string Format(string format, object[] args)
    {
        if (args == null || args.Length == 0)
            return format;
        try
        {
            return string.Format(format, args);
        }
        catch (FormatException)
        {
            return format;
        }
    }
}

/// <summary>
/// One shared instance of T, made on first use.
/// </summary>
public class LSSingleton<T> where T : class, new()
{
    private static T m_instance = null;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
                m_instance = new T();
            return m_instance;
        }
    }
}
