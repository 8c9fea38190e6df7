// Stand-in for UnityEngine (Unity engine): Debug, writing to the console.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        private static readonly object s_Lock = new object();

        /// <summary>
        /// Always true, unlike Unity, where a player built without the development option gives
        /// false.
        /// </summary>
        public static bool isDebugBuild
        {
            get { return true; }
        }

        private static void Write(LogType logType, string message)
        {
            lock (s_Lock)
            {
                switch (logType)
                {
                    case LogType.Log:
                        Console.Out.WriteLine("[Log] " + message);
                        break;
                    case LogType.Warning:
                        Console.Out.WriteLine("[Warning] " + message);
                        break;
                    case LogType.Exception:
                        Console.Error.WriteLine("[Exception] " + message);
                        break;
                    default:
                        Console.Error.WriteLine("[Error] " + message);
                        break;
                }
            }
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Write(LogType.Log, Text(message));
        }

        public static void Log(object message, Object context)
        {
            Write(LogType.Log, Text(message));
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, Text(message));
        }

        public static void LogWarning(object message, Object context)
        {
            Write(LogType.Warning, Text(message));
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write(LogType.Warning, string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, Text(message));
        }

        public static void LogError(object message, Object context)
        {
            Write(LogType.Error, Text(message));
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write(LogType.Error, string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.ToString());
        }

        public static void LogException(Exception exception, Object context)
        {
            Write(LogType.Exception, exception.ToString());
        }

        /// <summary>
        /// Draws nothing, where Unity draws the line in the Scene view; the color and duration
        /// overloads below are empty too.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }
}
