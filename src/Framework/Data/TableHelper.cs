using System;
using System.Collections.Generic;
using System.IO;

namespace Framework
{
    /// <summary>
    /// Reads table files for tablemgr. This base reads only from disk; the game's helper
    /// (CTableHelper) adds the table bundle.
    /// </summary>
    public class TableHelper
    {
        /// <summary>
        /// A table from the bundle, or null when there is none.
        /// </summary>
        public virtual byte[] LoadBundleFile(string strFile)
        {
            return null;
        }

        public virtual void LoadBundleFileAsync(string strFile, Action<byte[]> callback)
        {
            if (callback != null)
            {
                callback(LoadBundleFile(strFile));
            }
        }

        /// <summary>
        /// Hands finished asynchronous loads to their callbacks; called once a frame.
        /// </summary>
        public virtual void UpdateLoadFile()
        {
        }

        /// <summary>
        /// Reads path + name + ".txt", where name is filename without its first 9 characters
        /// ("gamedata/").
        /// </summary>
        public virtual byte[] LoadTableTxt(string path, string filename)
        {
            string tempPath = path + filename.Substring(9) + ".txt";
            if (File.Exists(tempPath))
            {
                return File.ReadAllBytes(tempPath);
            }
            return null;
        }
    }
}
