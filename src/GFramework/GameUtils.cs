using System.IO;
using UnityEngine;

namespace GFramework
{
    /// <summary>
    /// Paths of the game's files: the read-only files shipped with the game (streaming assets)
    /// and the writable folder where downloaded updates and settings live (persistent data).
    /// A resource is read from the persistent folder when an update put it there, else from the
    /// shipped files.
    /// </summary>
    public static class GameUtils
    {
        public static string strStreamingAssetsDir
        {
            get { return Application.streamingAssetsPath + "/"; }
        }

        public static string strPersistentDir
        {
            get { return Application.persistentDataPath + "/"; }
        }

        /// <summary>Full path of a resource file given relative to the resource root.</summary>
        public static string GetResourcePath(string strRelative)
        {
            if (string.IsNullOrEmpty(strRelative))
                return strRelative;
            string strUpdated = strPersistentDir + strRelative;
            if (File.Exists(strUpdated))
                return strUpdated;
            return strStreamingAssetsDir + strRelative;
        }
    }
}
