using System.Collections.Generic;
using System.IO;

namespace GameData
{
    /// <summary>
    /// One language pack of the data export: every text file of "language/&lt;name&gt;/" in the data
    /// folder, packed into "language_&lt;name&gt;.bytes" (one entry per file, named by file).
    /// </summary>
    public class LanguageKey : DataBase
    {
        private string m_strLanguage;
        private readonly BinerySerialize m_binery = new BinerySerialize();
        private readonly Dictionary<string, string> m_dictFile = new Dictionary<string, string>();

        public LanguageKey(string strLanguage)
        {
            m_strLanguage = strLanguage;
        }

        public void SetLanguageName(string strLanguage)
        {
            m_strLanguage = strLanguage;
        }

        /// <summary>Starts the pack file in strDir.</summary>
        public void CreateBinery(string strDir)
        {
            m_binery.BuildSerialize(Path.Combine(strDir, "language_" + m_strLanguage + ".bytes"));
        }

        public override void LoadGameData()
        {
            m_dictFile.Clear();
            if (FileSystem.Instance() == null)
            {
                return;
            }
            string strDir = Path.Combine(FileSystem.Instance().GetGameDataPath(), "language", m_strLanguage);
            if (!Directory.Exists(strDir))
            {
                return;
            }
            foreach (string strFile in Directory.GetFiles(strDir, "*.txt"))
            {
                m_dictFile[Path.GetFileName(strFile)] = File.ReadAllText(strFile);
            }
        }

        public override void Serialize()
        {
            foreach (KeyValuePair<string, string> pair in m_dictFile)
            {
                m_binery.Write(pair.Key, pair.Value);
            }
        }

        public void SaveStreamData()
        {
            m_binery.SaveStream();
        }
    }

    /// <summary>
    /// The language and voice files a nation's package ships. The default set is the current
    /// language's folder ("language/&lt;GameConfig.strLanguage&gt;/", "audio/&lt;Config.DefaultRegionStr&gt;/");
    /// the nation's own (son) set is the folder named after the nation ("language/&lt;eNation&gt;/",
    /// "audio/&lt;eNation&gt;/"), whose files replace default files of the same name. Each dictionary
    /// maps a file name to its path.
    /// </summary>
    public class NationResData : DataBase
    {
        private string m_strDataDir = string.Empty;
        private readonly List<string> m_listLanguagePath = new List<string>();
        private readonly List<string> m_listAudioPath = new List<string>();

        public override bool Initialize()
        {
            m_strDataDir = FileSystem.Instance() != null ? FileSystem.Instance().GetGameDataPath() : string.Empty;
            m_listLanguagePath.Clear();
            m_listAudioPath.Clear();
            return base.Initialize();
        }

        public void ParseLanguages(string nationId, out Dictionary<string, string> dicDefault, out Dictionary<string, string> dicSon)
        {
            dicDefault = ListFiles(Path.Combine(m_strDataDir, "language", GameConfig.strLanguage ?? string.Empty));
            dicSon = ListFiles(Path.Combine(m_strDataDir, "language", NationName(nationId)));
            Merge(dicDefault, dicSon, m_listLanguagePath);
        }

        public List<string> GetLanguagePaths()
        {
            return m_listLanguagePath;
        }

        public void ParseAudios(string nationId, out Dictionary<string, string> dicDefault, out Dictionary<string, string> dicSon)
        {
            dicDefault = ListFiles(Path.Combine(m_strDataDir, "audio", Config.DefaultRegionStr ?? string.Empty));
            dicSon = ListFiles(Path.Combine(m_strDataDir, "audio", NationName(nationId)));
            Merge(dicDefault, dicSon, m_listAudioPath);
        }

        public List<string> GetAudioPaths()
        {
            return m_listAudioPath;
        }

        private static string NationName(string nationId)
        {
            int nNation;
            if (int.TryParse(nationId, out nNation))
            {
                return ((eNation)nNation).ToString();
            }
            return nationId ?? string.Empty;
        }

        private static Dictionary<string, string> ListFiles(string strDir)
        {
            Dictionary<string, string> files = new Dictionary<string, string>();
            if (Directory.Exists(strDir))
            {
                foreach (string strFile in Directory.GetFiles(strDir))
                {
                    files[Path.GetFileName(strFile)] = strFile;
                }
            }
            return files;
        }

        /// <summary>The paths the package takes: the son file where there is one, else the default.</summary>
        private static void Merge(Dictionary<string, string> dicDefault, Dictionary<string, string> dicSon, List<string> listPath)
        {
            listPath.Clear();
            foreach (KeyValuePair<string, string> pair in dicDefault)
            {
                if (!dicSon.ContainsKey(pair.Key))
                {
                    listPath.Add(pair.Value);
                }
            }
            listPath.AddRange(dicSon.Values);
        }
    }
}
