using System.Collections.Generic;
using JalreRia;
using LitJson;

namespace GameModel
{
    /// <summary>
    /// Platform SDK module settings per nation, read from the settings file PlatformSdkConfig.json
    /// shipped with the game (streaming assets):
    /// { "&lt;nation&gt;": { "&lt;sys type&gt;": { "&lt;module&gt;": { "appid": "...", ... } } } }.
    /// </summary>
    public class PlatformSdkModel : ModelData
    {
        private const string CONFIG_NAME = "PlatformSdkConfig.json";

        private JsonData m_config = null;
        private bool m_bLoaded = false;
        private Dictionary<string, PlatformModuleData> m_dictModule = new Dictionary<string, PlatformModuleData>();

        /// <summary>
        /// Settings of a module for a nation; an unknown module gives empty settings.
        /// </summary>
        public PlatformModuleData GetModuleData(eSDKSysType sysType, string moduleName, int nation)
        {
            string key = nation + "/" + sysType + "/" + moduleName;
            PlatformModuleData data;
            if (m_dictModule.TryGetValue(key, out data))
                return data;

            data = new PlatformModuleData();
            JsonData module = ModelSettings.Find(ModelSettings.Find(ModelSettings.Find(LoadConfig(), nation.ToString()), sysType.ToString()), moduleName);
            if (module != null && module.IsObject)
            {
                foreach (string name in module.Keys)
                {
                    data.SetString(name, module[name].ToString());
                }
            }
            m_dictModule.Add(key, data);
            return data;
        }

        private JsonData LoadConfig()
        {
            if (!m_bLoaded)
            {
                m_bLoaded = true;
                m_config = ModelSettings.LoadJson(CONFIG_NAME);
            }
            return m_config;
        }

        public override void Clear()
        {
            m_dictModule.Clear();
        }
    }
}
