using System.Collections.Generic;
using System.IO;
using System.Text;
using Tableload;

namespace GameData
{
    /// <summary>
    /// One text of a language file: a key and its text.
    /// </summary>
    public class TextRow
    {
        public string strKey;
        public string strText;
    }

    /// <summary>
    /// Reads the text files of the current language: "language/&lt;strLanguage&gt;/&lt;file&gt;" in the
    /// data folder, table text format with columns strKey and strText.
    /// </summary>
    public static class TextFile
    {
        public static Dictionary<string, string> Load(string strFile)
        {
            Dictionary<string, string> texts = new Dictionary<string, string>();
            if (FileSystem.Instance() == null)
            {
                return texts;
            }
            string strPath = string.Format("language/{0}/{1}", GameConfig.strLanguage, strFile);
            if (!FileSystem.Instance().FileExist(strPath))
            {
                return texts;
            }
            string strText = FileSystem.Instance().LoadTxt(strPath);
            List<TextRow> rows = TableReader.ReadRows<TextRow>(Encoding.UTF8.GetBytes(strText));
            if (rows == null)
            {
                return texts;
            }
            for (int i = 0; i < rows.Count; i++)
            {
                if (!string.IsNullOrEmpty(rows[i].strKey))
                {
                    texts[rows[i].strKey] = rows[i].strText ?? "";
                }
            }
            return texts;
        }
    }

    /// <summary>
    /// The language texts ("language.txt"). Table cells that hold a text key are shown through it.
    /// </summary>
    public class LanguageData : DataBase
    {
        public const string FileName = "language.txt";

        private Dictionary<string, string> m_dictText = new Dictionary<string, string>();

        public override void LoadGameData()
        {
            m_dictText = TextFile.Load(FileName);
        }

        /// <summary>
        /// The text of a key; a key without text is returned as it is.
        /// </summary>
        public string GetLanguageText(string strKey)
        {
            string strValue;
            if (strKey != null && m_dictText.TryGetValue(strKey, out strValue))
            {
                return strValue;
            }
            return strKey;
        }

        /// <summary>
        /// Sets strValue to the text of a key; false (strValue unchanged) when there is none.
        /// </summary>
        public bool GetLanguageTextValue(string strKey, ref string strValue)
        {
            string strText;
            if (strKey != null && m_dictText.TryGetValue(strKey, out strText))
            {
                strValue = strText;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Joins the parts; a part that is a text key is replaced by its text.
        /// </summary>
        public string AppendString(params object[] parts)
        {
            StringBuilder sb = new StringBuilder();
            if (parts == null)
            {
                return "";
            }
            for (int i = 0; i < parts.Length; i++)
            {
                string str = parts[i] as string;
                sb.Append(str != null ? GetLanguageText(str) : (parts[i] != null ? parts[i].ToString() : ""));
            }
            return sb.ToString();
        }

        /// <summary>
        /// string.Format with the format taken as a text key when it is one.
        /// </summary>
        public string FormatLabel(string strFormat, params object[] args)
        {
            string strText = GetLanguageText(strFormat) ?? "";
            try
            {
                return string.Format(strText, args);
            }
            catch (System.FormatException)
            {
                return strText;
            }
        }
    }

    /// <summary>
    /// The prompt texts ("prompt.txt"), kept by DataLayer.
    /// </summary>
    public class PromptSet : DataBase
    {
        public const string FileName = "prompt.txt";

        private Dictionary<string, string> m_dictText = new Dictionary<string, string>();

        public override void LoadGameData()
        {
            m_dictText = TextFile.Load(FileName);
        }

        public bool TryGetPrompt(string strKey, out string strText)
        {
            strText = null;
            return strKey != null && m_dictText.TryGetValue(strKey, out strText);
        }

        /// <summary>
        /// The prompt text of a key; a key without text is returned as it is.
        /// </summary>
        public string GetPrompt(string strKey)
        {
            string strText;
            return TryGetPrompt(strKey, out strText) ? strText : strKey;
        }
    }

    /// <summary>
    /// Prompt texts by key.
    /// </summary>
    public static class PromptData
    {
        public static string GetPrompt(string strKey)
        {
            if (DataLayer.Instance == null || DataLayer.Instance.PromptData == null)
            {
                return strKey;
            }
            return DataLayer.Instance.PromptData.GetPrompt(strKey);
        }

        /// <summary>
        /// strPrompt is the text of the key, or the key when it has none.
        /// </summary>
        public static void MakePormpt(string strKey, out string strPrompt)
        {
            strPrompt = GetPrompt(strKey);
        }

        /// <summary>
        /// Name of a week day, 1 (Monday) to 7 (Sunday): prompt "WeekDay_&lt;n&gt;".
        /// </summary>
        public static string GetDayOfWeekPrompt(int nWeekDay)
        {
            return GetPrompt("WeekDay_" + nWeekDay);
        }
    }

    public static class DataExtension
    {
        /// <summary>
        /// The language text of a key (the key itself when there is none).
        /// </summary>
        public static string GetLanguageStr(this string strKey)
        {
            if (DataLayer.Instance == null || DataLayer.Instance.languageData == null)
            {
                return strKey;
            }
            return DataLayer.Instance.languageData.GetLanguageText(strKey);
        }

        /// <summary>
        /// The text of a key: prompt texts first, then language texts.
        /// </summary>
        public static string GetLanguage(string strKey)
        {
            string strText;
            if (DataLayer.Instance != null && DataLayer.Instance.PromptData != null && DataLayer.Instance.PromptData.TryGetPrompt(strKey, out strText))
            {
                return strText;
            }
            return GetLanguageStr(strKey);
        }
    }
}
