// Stand-in for UnityEngine (Unity engine): PlayerPrefs, kept in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static Dictionary<string, object> s_Values;
        /// <summary>
        /// Every read and write takes this lock, so any thread may call in; Unity allows
        /// PlayerPrefs calls only on the main thread and throws elsewhere.
        /// </summary>
        private static readonly object s_Lock = new object();

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        // Each line: type letter (i, f, s), tab, escaped key, tab, escaped value.
        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null)
                {
                    return s_Values;
                }
                s_Values = new Dictionary<string, object>();
                string path = FilePath;
                if (!File.Exists(path))
                {
                    return s_Values;
                }
                foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3)
                    {
                        continue;
                    }
                    string key = Unescape(parts[1]);
                    string value = Unescape(parts[2]);
                    switch (parts[0])
                    {
                        case "i":
                            int i;
                            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                            {
                                s_Values[key] = i;
                            }
                            break;
                        case "f":
                            float f;
                            if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                            {
                                s_Values[key] = f;
                            }
                            break;
                        default:
                            s_Values[key] = value;
                            break;
                    }
                }
                return s_Values;
            }
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        public static void SetInt(string key, int value)
        {
            lock (s_Lock)
            {
                Values[key] = value;
            }
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            lock (s_Lock)
            {
                object v;
                return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
            }
        }

        public static void SetFloat(string key, float value)
        {
            lock (s_Lock)
            {
                Values[key] = value;
            }
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            lock (s_Lock)
            {
                object v;
                return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (s_Lock)
            {
                Values[key] = value ?? string.Empty;
            }
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (s_Lock)
            {
                object v;
                return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
            }
        }

        public static bool HasKey(string key)
        {
            lock (s_Lock)
            {
                return Values.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock)
            {
                Values.Remove(key);
            }
        }

        public static void DeleteAll()
        {
            lock (s_Lock)
            {
                Values.Clear();
            }
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, object> pair in Values)
                {
                    string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                    string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                    sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
                }
                try
                {
                    // One UTF-8 text file is rewritten whole on each Save, whereas Unity keeps
                    // PlayerPrefs in a platform store such as the registry on Windows or a plist
                    // on macOS.
                    File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
                }
                catch (Exception e)
                {
                    Debug.LogWarning("PlayerPrefs.Save failed: " + e.Message);
                }
            }
        }
    }
}
