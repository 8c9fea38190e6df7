/*
 * Supplies the GameData layer with file access for the Unity client. Binary tables are read from
 * one asset bundle per file under the data path. Text, XML, model and behaviac files go through
 * the FileSystem singleton. Behaviac folder and log paths are built from config and platform.
 */
using System.IO;
using UnityEngine;
using GameFramework;
using GameData;

namespace JalreRia
{
    class CGameDataLoader : GameDataLoader
    {
        override public byte[] LoadBineryData(string bineryFileName)
        {
            // Strips the extension, so "skill/buff.bytes" maps to the bundle
            // "gamedata/skill/buff.unity3d" under GameUtil.GetDataPath. The name must contain a
            // dot: LastIndexOf returns -1 otherwise, and Substring throws.
            string strFileName = bineryFileName.Substring(0, bineryFileName.LastIndexOf("."));
            string strPath = GameUtil.GetDataPath(string.Format("gamedata/{0}.unity3d",strFileName));
            // The existence check runs only off mobile. On mobile, a missing bundle is left to
            // LoadFromFile, which then returns null.
            if (!Application.isMobilePlatform)
            {
                if (!File.Exists(strPath))
                {
                    return null;
                }
            }

            AssetBundle abDesc = AssetBundle.LoadFromFile(strPath);
            if (abDesc != null)
            {
                // 资源预处理
                string strName = Path.GetFileName(strFileName);
                // The text asset inside the bundle is named after the last part of the path,
                // "buff" in the example above.
                TextAsset ab = abDesc.LoadAsset<TextAsset>(strName);
                byte[] br = null;
                if (ab != null)
                {
                    br = ab.bytes;
                    if (br != null)
                    {
                        // The bytes are taken before the asset is destroyed and the bundle is
                        // unloaded with its objects, so the returned array outlives both.
                        Object.DestroyImmediate(ab,true);
                        ab = null;
                        abDesc.Unload(true);
                        return br;
                    }
                }
                
            }
            
            return null;
        }

        override public void LoadBineryData_Async(string bineryFileName,System.Action<byte[]> callback)
        {
            // Uses the same name-to-bundle mapping as LoadBineryData.
            string strFileName = bineryFileName.Substring(0, bineryFileName.LastIndexOf("."));
            string strPath = GameUtil.GetDataPath(string.Format("gamedata/{0}.unity3d", strFileName));
            if (!Application.isMobilePlatform)
            {
                if (!File.Exists(strPath))
                {
                    return;
                }
            }
            AssetBundle.LoadFromFileAsync(strPath);
        }

        override public bool FileExist(string strFile)
        {
            return FileSystem.Instance().FileExist(strFile);
        }

        override public string LoadTxtFile(string strFile)
        {
            return FileSystem.Instance().LoadTxt(strFile);
        }

        override public string LoadXmlFile(string strFile)
        {
            return FileSystem.Instance().LoadXml(strFile);
        }

        override public string GetDataPath(string childPath)
        {
            return GameUtil.GetDataPath(childPath);
        }

        override public string GetActingDataPath()
        {
            return FileSystem.Instance().GetGameDataPath();
        }

        override public MemoryStream GetModelData(string modelName)
        {
            return FileSystem.Instance().GetModelData(modelName);
        }

        override public string GetBehaviacPath()
        {
            if (ConfigData.Instance.m_strDataDir != "")
            {
                // The data directory is prefixed with no separator added, so it must end in one:
                // "Data/" gives "Data/behaviac/exported".
                return ConfigData.Instance.m_strDataDir + "behaviac/exported";
            }
            return "behaviac/exported";
        }

        override public string GetBehaviacLogPath(string strFile)
        {
            string logPath = "";
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                logPath = Application.persistentDataPath + "/behaviac_log";
            }
            else
            {
                // In the editor, dataPath ends in "/Assets", so removing it puts the log folder
                // beside Assets. Replace removes every occurrence of that text, not just the last
                // one.
                logPath = Application.dataPath.Replace("/Assets", "") + "/behaviac_log";
            }
            string fullName = logPath + "/" + strFile;

            // The folder is created on demand, so callers can write to the returned path without
            // creating it first.
            if (!Directory.Exists(logPath))
            {
                Directory.CreateDirectory(logPath);
            }

            return fullName;
        }

        override public byte[] LoadBehaviacFile(string strFile)
        {
            string str = FileSystem.Instance().LoadFile(strFile);
            // The text read by FileSystem is re-encoded with Encoding.Default, so bytes for
            // non-ASCII content depend on that platform default.
            return System.Text.Encoding.Default.GetBytes(str);
        }
    }
}
