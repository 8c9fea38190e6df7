using System.IO;
using LitJson;
using UnityEngine;

namespace GameModel
{
    /// <summary>
    /// Reads the JSON settings files that ship with the game in streaming assets (beside
    /// GameConfig.txt).
    /// </summary>
    public static class ModelSettings
    {
        /// <summary>
        /// The parsed file, or null when it is missing or not valid JSON.
        /// </summary>
        public static JsonData LoadJson(string fileName)
        {
            string strDir = Application.streamingAssetsPath;
            if (string.IsNullOrEmpty(strDir))
                return null;

            string strFile = Path.Combine(strDir, fileName);
            if (!File.Exists(strFile))
            {
                Debug.LogWarning("ModelSettings: no settings file at " + strFile);
                return null;
            }

            try
            {
                return JsonMapper.ToObject(File.ReadAllText(strFile));
            }
            catch (JsonException e)
            {
                Debug.LogError("ModelSettings: " + fileName + " is not valid JSON: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// The member of a JSON object, or null.
        /// </summary>
        public static JsonData Find(JsonData data, string key)
        {
            if (data == null || !data.IsObject || !data.ContainsKey(key))
                return null;
            return data[key];
        }
    }
}
