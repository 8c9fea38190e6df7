/*
 * Abstract source of game files for the data and battle code; each subclass decides how a file
 * name or path turns into bytes, text, a stream or a full path.
 */
using System;
using System.IO;

namespace GameFramework
{
    /// <summary>
    /// Where the battle and data code reads its files from. The game supplies CGameDataLoader.
    /// </summary>
    public abstract class GameDataLoader
    {
        public abstract byte[] LoadBineryData(string bineryFileName);

        /// <summary>
        /// Hands the file's bytes to the callback rather than returning them; when the callback
        /// runs depends on the subclass.
        /// </summary>
        public abstract void LoadBineryData_Async(string bineryFileName, Action<byte[]> callback);

        public abstract bool FileExist(string strFile);

        public abstract string LoadTxtFile(string strFile);

        public abstract string LoadXmlFile(string strFile);

        public abstract string GetDataPath(string childPath);

        public abstract string GetActingDataPath();

        public abstract MemoryStream GetModelData(string modelName);

        public abstract string GetBehaviacPath();

        public abstract string GetBehaviacLogPath(string strFile);

        public abstract byte[] LoadBehaviacFile(string strFile);
    }
}
