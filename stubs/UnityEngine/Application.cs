// Stand-in for UnityEngine (Unity engine): Application (platform, data folders, quit) and its enums.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        French = 14,
        German = 15,
        Japanese = 22,
        Korean = 23,
        Russian = 30,
        Spanish = 34,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }

    public static class Application
    {
        private static string s_DataPath;
        private static string s_PersistentDataPath;
        private static string s_TemporaryCachePath;

        public static event Action quitting;

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Always true and never the editor here, while Unity reports the real play mode and host.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.game.client";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; } = true;
        /// <summary>
        /// A settable fixed default here, while in Unity this property is read-only and comes from
        /// the device.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.ChineseSimplified;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static bool isMobilePlatform
        {
            get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
        }

        // GAME_DATA_PATH if set, else a folder "GameData" beside the running program.
        public static string dataPath
        {
            get
            {
                if (s_DataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    s_DataPath = !string.IsNullOrEmpty(env) ? Path.GetFullPath(env) : Path.Combine(AppContext.BaseDirectory, "GameData");
                    s_DataPath = s_DataPath.Replace('\\', '/').TrimEnd('/');
                }
                return s_DataPath;
            }
        }

        public static string streamingAssetsPath
        {
            get { return dataPath + "/StreamingAssets"; }
        }

        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH");
                    string path = !string.IsNullOrEmpty(env) ? Path.GetFullPath(env) : Path.Combine(AppContext.BaseDirectory, "PersistentData");
                    s_PersistentDataPath = EnsureFolder(path);
                }
                return s_PersistentDataPath;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                if (s_TemporaryCachePath == null)
                {
                    s_TemporaryCachePath = EnsureFolder(Path.Combine(Path.GetTempPath(), identifier));
                }
                return s_TemporaryCachePath;
            }
        }

        private static string EnsureFolder(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
            }
            catch (Exception e)
            {
                Debug.LogWarning("Cannot create folder " + path + ": " + e.Message);
            }
            return path.Replace('\\', '/').TrimEnd('/');
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            PlayerLoop.RequestQuit();
        }

        /// <summary>
        /// The exit code is dropped here.
        /// </summary>
        public static void Quit(int exitCode)
        {
            Quit();
        }

        /// <summary>
        /// Only logs the address, while Unity opens it with the system.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        internal static void RaiseQuitting()
        {
            Action q = quitting;
            if (q != null)
            {
                q();
            }
        }
    }
}
