using System.IO;
using System.Text;
using GameData;
using JalreRia;
using UnityEngine;

/// <summary>
/// The game's view of its shipped data folder (streaming assets, with a writable persistent copy
/// in front of it). Initialization finds the folder and reads the resource list; the next Update
/// broadcasts MSG_FILESYSTEM_OK.
/// </summary>
public class FileSystem
{
    public const int MaxCountPerFramInCity = 5;
    public const int MaxCountPerFramInBattle = 2;

    public const string ResourceListFile = "resourcelist.txt";

    /// <summary>
    /// Font given to UI texts that have none.
    /// </summary>
    public static Font UIDyFont = null;

    private static FileSystem s_instance = null;
    private static bool s_bAbMode = false;

    private string m_strDataPath = null;
    private string m_strPersistentPath = null;
    private ResourselistData m_resData = null;
    private int m_nCountPerFrame = MaxCountPerFramInCity;
    private bool m_bInitialized = false;
    private bool m_bNotifyReady = false;

    public static void CreateInstance()
    {
        if (s_instance == null)
        {
            s_instance = new FileSystem();
        }
    }

    public static FileSystem Instance()
    {
        return s_instance;
    }

    public static void ReleaseInstance()
    {
        if (s_instance != null)
        {
            s_instance.Destroy();
            s_instance = null;
        }
    }

    /// <summary>
    /// True when assets come from bundles listed in the resource list.
    /// </summary>
    public static bool IsAbModeLoad()
    {
        return s_bAbMode;
    }

    /// <summary>
    /// strPath is the data folder; null means the streaming assets folder.
    /// </summary>
    public void Initialization(string strPath)
    {
        if (string.IsNullOrEmpty(strPath))
        {
            strPath = Application.streamingAssetsPath;
        }
        m_strDataPath = NormalizeDir(strPath);
        m_strPersistentPath = string.IsNullOrEmpty(Application.persistentDataPath) ? null : NormalizeDir(Application.persistentDataPath);
        ConfigData.Instance.m_strDataDir = m_strDataPath;

        m_resData = new ResourselistData();
        string strList = GetResDirByPath(ResourceListFile) + ResourceListFile;
        if (File.Exists(strList))
        {
            m_resData.Load(File.ReadAllBytes(strList), m_strDataPath);
        }
        s_bAbMode = m_resData.GetResourceList().Count > 0;

        m_bInitialized = true;
        m_bNotifyReady = true;
        Debug.Log("FileSystem initialised at " + m_strDataPath);
    }

    public void Update()
    {
        if (m_bNotifyReady)
        {
            m_bNotifyReady = false;
            Global.Messenger.Broadcast(DgMsgID.MSG_FILESYSTEM_OK);
        }
    }

    public void Destroy()
    {
        m_bInitialized = false;
        m_bNotifyReady = false;
        m_resData = null;
    }

    public bool IsInitialized()
    {
        return m_bInitialized;
    }

    public void SetCountFrame(int nCount)
    {
        m_nCountPerFrame = nCount;
    }

    public int GetCountFrame()
    {
        return m_nCountPerFrame;
    }

    public string GetGameDataPath()
    {
        return m_strDataPath;
    }

    public ResourselistData GetResData()
    {
        return m_resData;
    }

    /// <summary>
    /// The folder that holds a data file: the persistent folder when the file is there, else the
    /// shipped data folder.
    /// </summary>
    public string GetResDirByPath(string strPath)
    {
        if (m_strPersistentPath != null && File.Exists(m_strPersistentPath + strPath))
        {
            return m_strPersistentPath;
        }
        return m_strDataPath;
    }

    /// <summary>
    /// Full path of a listed bundle (its file from the resource list), or of the name itself.
    /// </summary>
    public string GetResPathByName(string strName)
    {
        string strFile = strName;
        if (m_resData != null)
        {
            string strListed = m_resData.GetFileByName(strName);
            if (!string.IsNullOrEmpty(strListed))
            {
                strFile = strListed;
            }
        }
        return GetResDirByPath(strFile) + strFile;
    }

    public bool FileExist(string strFile)
    {
        return File.Exists(GetResDirByPath(strFile) + strFile);
    }

    /// <summary>
    /// The text of a data file, or "" when it is missing.
    /// </summary>
    public string LoadFile(string strFile)
    {
        string strFull = GetResDirByPath(strFile) + strFile;
        if (!File.Exists(strFull))
        {
            Debug.LogWarning("FileSystem: missing " + strFull);
            return "";
        }
        return File.ReadAllText(strFull, Encoding.UTF8);
    }

    public string LoadTxt(string strFile)
    {
        return LoadFile(strFile);
    }

    public string LoadXml(string strFile)
    {
        return LoadFile(strFile);
    }

    /// <summary>
    /// A model file under "model/", or null when it is missing.
    /// </summary>
    public MemoryStream GetModelData(string strModelName)
    {
        string strFile = "model/" + strModelName;
        string strFull = GetResDirByPath(strFile) + strFile;
        if (!File.Exists(strFull))
        {
            return null;
        }
        return new MemoryStream(File.ReadAllBytes(strFull));
    }

    static string NormalizeDir(string strPath)
    {
        strPath = strPath.Replace('\\', '/');
        if (!strPath.EndsWith("/"))
        {
            strPath += "/";
        }
        return strPath;
    }
}
