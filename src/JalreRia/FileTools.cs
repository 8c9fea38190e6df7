using System.IO;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// File helpers of the local video store.
    /// </summary>
    public static class FileTools
    {
        /// <summary>
        /// Deletes a folder together with every file and folder in it; a missing folder is fine.
        /// </summary>
        public static void DeleteFilesWithFolder(string strFolder)
        {
            if (string.IsNullOrEmpty(strFolder) || !Directory.Exists(strFolder))
            {
                return;
            }

            try
            {
                Directory.Delete(strFolder, true);
            }
            catch (IOException e)
            {
                Debug.LogError("DeleteFilesWithFolder " + strFolder + ": " + e.Message);
            }
        }
    }
}
