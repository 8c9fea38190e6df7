using System.Collections.Generic;

namespace GameModel
{
    /// <summary>
    /// Settings of one platform SDK module (app id, key, server url ...) by name.
    /// </summary>
    public class PlatformModuleData
    {
        private Dictionary<string, string> m_dictValue = new Dictionary<string, string>();

        public void SetString(string key, string value)
        {
            m_dictValue[key] = value;
        }

        /// <summary>
        /// Empty when the module has no such setting.
        /// </summary>
        public string GetString(string key)
        {
            string value;
            if (m_dictValue.TryGetValue(key, out value))
                return value;
            return string.Empty;
        }
    }
}
