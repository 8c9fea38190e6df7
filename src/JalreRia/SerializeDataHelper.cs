/*
 * Editor-side export of game data. Each entry point sets the region, language and nation globals,
 * builds the world layers and the file system over Assets/GameData, then works on that shared
 * singleton state. CallByEditor loads every table for a nation and writes one binary per language
 * folder plus a combined binery.bytes under Assets/ToExport/gamedata, then tears the singletons
 * down. The two ParseNation methods instead read a nation's language or audio settings and hand
 * the results to a callback.
 */
using UnityEngine;
using GameData;
using System.Collections.Generic;
using System.IO;

namespace JalreRia
{
    public class SerializeDataHelper
    {
        public void CallByEditor(string strLan, int nation, System.Action<string, float> callback = null)
        {
            var dataPath = Application.dataPath;
            dataPath = dataPath + "/GameData/";

            RegionCode.ParseRegion();
            GameConfig.strLanguage = RegionCode.arrLan[RegionCode.nLan];
            GameConfig.nation = (eNation)RegionCode.nNation;
            WorldManager.Instance().InitSerializeHeler();
            WorldManager.Instance().InitLayer();

            Config.DefaultRegionStr = eAudioRegion.en.ToString().ToLower();

            FileSystem.CreateInstance();
            FileSystem.Instance().Initialization(dataPath);

            // The nation argument overrides the one ParseRegion set above, after the file system
            // is up and before tables load. Its enum name is what LoadAllTables receives.
            RegionCode.nNation = nation;
            eNation curNation = (eNation)nation;

            tablemgr.Instance.tableHelper = new CTableHelper();
            tablemgr.Instance.LoadAllTables(dataPath, curNation.ToString());

            GameConfig.strLanguage = strLan;
            SerializeLanguage();
            BuildBineryData();

            // Teardown runs only after both export steps have finished with the loaded tables.
            FileSystem.ReleaseInstance();
            tablemgr.empty();
        }

        public void ParseNationLangSetting(string nationId, System.Action<Dictionary<string, string>, Dictionary<string, string>, List<string>> callback)
        {
            var dataPath = Application.dataPath;
            dataPath = dataPath + "/GameData/";

            RegionCode.ParseRegion();
            GameConfig.strLanguage = RegionCode.arrLan[RegionCode.nLan];
            GameConfig.nation = (eNation)RegionCode.nNation;
            WorldManager.Instance().InitSerializeHeler();
            WorldManager.Instance().InitLayer();

            FileSystem.CreateInstance();
            FileSystem.Instance().Initialization(dataPath);

            // Convert.ToInt32 throws on a non-numeric id and gives 0 for null.
            RegionCode.nNation = System.Convert.ToInt32(nationId);
            var nationResData = new NationResData();
            nationResData.Initialize();

            nationResData.ParseLanguages(nationId, out Dictionary<string, string> dicDefaultLang, out Dictionary<string, string> dicSonLang);
            List<string> languagePathList = nationResData.GetLanguagePaths();
            // With a null callback the parsed dictionaries and path list are dropped.
            callback?.Invoke(dicDefaultLang, dicSonLang, languagePathList);
        }

        public void ParseNationAudioSetting(string nationId, System.Action<Dictionary<string, string>, Dictionary<string, string>, List<string>> callback)
        {
            var dataPath = Application.dataPath;
            dataPath = dataPath + "/GameData/";

            RegionCode.ParseRegion();
            GameConfig.strLanguage = RegionCode.arrLan[RegionCode.nLan];
            GameConfig.nation = (eNation)RegionCode.nNation;
            WorldManager.Instance().InitSerializeHeler();
            WorldManager.Instance().InitLayer();

            FileSystem.CreateInstance();
            FileSystem.Instance().Initialization(dataPath);

            RegionCode.nNation = System.Convert.ToInt32(nationId);
            var nationResData = new NationResData();
            nationResData.Initialize();

            nationResData.ParseAudios(nationId, out Dictionary<string, string> dicDefaultAudios, out Dictionary<string, string> dicSonAudios);
            List<string> audioPathList = nationResData.GetAudioPaths();
            callback?.Invoke(dicDefaultAudios, dicSonAudios, audioPathList);
        }

        public void SerializeLanguage()
        {
            string curLan = GameConfig.strLanguage;

            // Each subfolder of language/ is taken as one language, named by its last path
            // segment, and the xml folder is skipped. Directory.GetDirectories throws if language/
            // does not exist.
            string strCfgDir = ConfigData.Instance.m_strDataDir + "/language/";
            string[] arrSubDirs =  Directory.GetDirectories(strCfgDir);
            foreach (string subDir in arrSubDirs)
            {
                string strName = Path.GetFileName(subDir);
                if (strName == "xml")
                {
                    continue;
                }

                var data = new LanguageKey(strName);
                data.SetLanguageName(strName);
                // The binary target folder is set before Initialize and LoadGameData.
                // SaveStreamData runs last, after Serialize has produced the data.
                data.CreateBinery(string.Format("{0}/ToExport/gamedata", Application.dataPath));
                data.Initialize();
                data.LoadGameData();
                data.Serialize();
                data.SaveStreamData();
            }
        }

        public void BuildBineryData()
        {
            string strPath = string.Format("{0}/ToExport/gamedata/binery.bytes", Application.dataPath);
            // BuildSerialize gets the combined file path before any table is processed. SaveStream
            // runs only after every entry of dictStaticData has gone through the same steps, each
            // also written on its own by SerializeSingle.
            DataLayer.Instance.binerySerialize.BuildSerialize(strPath);
            foreach (DataBase data in DataLayer.Instance.dictStaticData.Values)
            {
                data.Initialize();
                data.LoadGameData();
                data.Serialize();
                data.SerializeSingle(string.Format("{0}/ToExport/gamedata", Application.dataPath));
            }

            DataLayer.Instance.binerySerialize.SaveStream();
        }

        public void ReadBineryData()
        {
            // Reads by bare file name, not by the ToExport path that BuildBineryData writes to.
            DataLayer.Instance.binerySerialize.ReadDeserialize("binery.bytes");
        }
    }
}
