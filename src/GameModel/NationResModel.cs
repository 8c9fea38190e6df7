using System.Collections.Generic;
using LitJson;

namespace GameModel
{
    /// <summary>
    /// Label settings of one language: font size and letter spacing, -100 where the label keeps
    /// its own.
    /// </summary>
    public class SettingData
    {
        public int font_size = -100;
        public int spacingX = -100;
    }

    /// <summary>
    /// The settings of one language.
    /// </summary>
    public class LanguageSetting
    {
        public string language;
        public SettingData data = new SettingData();
    }

    /// <summary>
    /// Per-language resources of the nation build, from the settings file LanguageSetting.json
    /// (streaming assets): { "&lt;language&gt;": { "font_size": n, "spacingX": n } }.
    /// </summary>
    public class NationResModel : ModelData
    {
        private const string CONFIG_NAME = "LanguageSetting.json";

        private bool m_bLoaded = false;
        private Dictionary<string, LanguageSetting> m_dictSetting = new Dictionary<string, LanguageSetting>();

        /// <summary>
        /// Settings of the game's current language; null when it has none.
        /// </summary>
        public LanguageSetting GetCurrentLanguageSetting()
        {
            LoadConfig();
            LanguageSetting setting;
            m_dictSetting.TryGetValue(GameConfig.strLanguage, out setting);
            return setting;
        }

        private void LoadConfig()
        {
            if (m_bLoaded)
                return;
            m_bLoaded = true;

            JsonData config = ModelSettings.LoadJson(CONFIG_NAME);
            if (config == null || !config.IsObject)
                return;

            foreach (string language in config.Keys)
            {
                JsonData item = config[language];
                LanguageSetting setting = new LanguageSetting();
                setting.language = language;
                JsonData fontSize = ModelSettings.Find(item, "font_size");
                if (fontSize != null && fontSize.IsInt)
                    setting.data.font_size = (int)fontSize;
                JsonData spacingX = ModelSettings.Find(item, "spacingX");
                if (spacingX != null && spacingX.IsInt)
                    setting.data.spacingX = (int)spacingX;
                m_dictSetting[language] = setting;
            }
        }
    }
}
