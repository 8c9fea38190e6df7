using System;
using System.Collections.Generic;
using LitJson;

namespace GameModel
{
    /// <summary>
    /// Background textures of the loading view, from the settings file LoadingConfig.json
    /// (streaming assets): { "first": "&lt;texture&gt;", "textures": [ "&lt;texture&gt;", ... ] }.
    /// The first loading after start shows "first"; later ones pick one of "textures".
    /// </summary>
    public class LoadingConfigData : ModelData
    {
        private const string CONFIG_NAME = "LoadingConfig.json";

        private bool m_bLoaded = false;
        private string m_strFirstTexture = string.Empty;
        private List<string> m_listTexture = new List<string>();
        private Random m_random = new Random();

        public string GetLoadTexture(bool bFirst)
        {
            LoadConfig();
            if (bFirst || m_listTexture.Count == 0)
                return m_strFirstTexture;
            return m_listTexture[m_random.Next(m_listTexture.Count)];
        }

        private void LoadConfig()
        {
            if (m_bLoaded)
                return;
            m_bLoaded = true;

            JsonData config = ModelSettings.LoadJson(CONFIG_NAME);
            JsonData first = ModelSettings.Find(config, "first");
            if (first != null && first.IsString)
                m_strFirstTexture = (string)first;

            JsonData textures = ModelSettings.Find(config, "textures");
            if (textures != null && textures.IsArray)
            {
                for (int i = 0; i < textures.Count; i++)
                {
                    if (textures[i].IsString)
                        m_listTexture.Add((string)textures[i]);
                }
            }
        }
    }
}
