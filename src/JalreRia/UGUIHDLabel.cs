/*
 * Sets a UEText's text through language keys: strings beginning with key_ are looked up in the
 * language data, and translated text may carry layout settings that are applied to the label and
 * removed from the text. AppendString, FormatLabel and ConvertText share a per-component cache of
 * key-to-text lookups that is emptied on the first miss of a call, so it holds only recent keys.
 * ConvertText ends by passing its result through SpecialSetting.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using GameData;
using UEGUI;
using UnityEngine;
using UnityEngine.UI;

namespace  JalreRia
{
	public class UGUIHDLabel : MonoBehaviour
	{	
		private UEText m_label;

		public UEText label
		{
			get
			{
				// Fetched lazily and cached; Unity's null check makes a destroyed component be
				// looked up again.
				if (m_label == null)
				{
					m_label = gameObject.GetComponent<UEText>();
				}
				return m_label;
			}
		}

		public string text
		{
			get
			{
				return label.text;
			}
			set
			{
				if (label != null)
				{
					// Null or empty values leave the current text as it is.
					if (string.IsNullOrEmpty(value))
						return;
					// The prefix is matched case-insensitively; the key is stored in textKey even
					// when lookup fails, in which case the displayed text stays unchanged.
					if (value.ToLower().StartsWith("key_"))
					{
						label.textKey = value;
						string languageText = "";
						if (languageData.GetLanguageTextValue(value, ref languageText))
						{
							label.text = languageText;
						}
					}
					else
					{
						label.text = value;
					}
				}
				else
				{
					LSLog.LogFormat(LSLogTag.UI, "{0} gameobject do not have UILabel", NGUITools.GetHierarchy(gameObject));
				}
			}
		}
		
		public int fontSize
		{
			get
			{
				Text NGUILabel = label.GetComponent<Text>();
				return NGUILabel.fontSize;
			}
			set
			{
				Text NGUILabel = label.GetComponent<Text>();
				NGUILabel.fontSize = value;
			}
		}

		public string m_lastLabelText = "";
		/// <summary>
		/// Key和Value对应的字典(用于对应key和Value,以减低对配置表的访问性能消耗)
		/// </summary>
		private Dictionary<string, string> m_RecoderKeyValue = new Dictionary<string, string>();

		GameData.LanguageData languageData
		{
			get
			{
				return DataLayer.Instance.languageData;
			}
		}

		void Awake()
		{
		}
		/// <summary>
		/// 格式字符串生成器,能很大降低消耗
		/// </summary>
		/// <param name="args">参数</param>
		/// <returns>返回生成的文本</returns>
		public string AppendString(params object[] args)
		{
			StringBuilder builder = new StringBuilder(args.Length * 8);
			int temp = 1;
			for (int i = 0; i < args.Length; i++)
			{
				// Null arguments are replaced inside the args array itself, so a caller passing an
				// array sees the change.
				if(args[i] == null)
				{
					args[i] = "";
				}
				string text = args[i].ToString();
				// An argument containing key_ anywhere is looked up whole; temp limits the cache
				// reset to the first miss of this call.
				if (text.Contains("key_"))
				{
					string languageText;
					if (!m_RecoderKeyValue.TryGetValue(text, out languageText))
					{
						if (temp == 1)
						{
							m_RecoderKeyValue.Clear();
							temp++;
						}
						languageText = languageData.GetLanguageText(text);
						m_RecoderKeyValue.Add(text, languageText);
					}
					// A missing entry is logged and adds nothing; a result that still contains
					// key_ is logged but used.
					if (languageText == null)
					{
						Debug.LogError("配置表中未找到多语言Value:" + text);
						languageText = "";
					}
					if (languageText.Contains("key_"))
					{
						LSLog.Log(LSLogTag.UI, "配置表中未找到多语言key:" + languageText);
					}
					text = languageText;
				}
				builder.Append(text);
			}
			return builder.ToString();
		}

		/// <summary>
		/// 格式化文本(尽量避免该方法的使用) 
		/// 非Key需要格式化的文本需要在代码中加载后赋值，不能配置在mono上
		/// </summary>
		/// <param name="text">文本(带自定义格式化标识)</param>
		/// <param name="args">参数</param>
		/// <returns>返回格式化后的文本</returns>
		public string FormatLabel(string text, params object[] args)
		{
			// Only a leading key_ is translated, and every cache miss here empties the cache; the
			// result then goes through string.Format, so braces in it must be valid placeholders
			// for args.
			if (text.StartsWith("key_"))
			{
				string tempStr;
				if (!m_RecoderKeyValue.TryGetValue(text, out tempStr))
				{
					m_RecoderKeyValue.Clear();
					tempStr = languageData.GetLanguageText(text);
					m_RecoderKeyValue.Add(text, tempStr);
				}
				if (tempStr == null)
				{
					Debug.LogError("配置表中未找到多语言Value:" + text);
					tempStr = "";
				}
				if (tempStr.Contains("key_"))
				{
					LSLog.Log(LSLogTag.UI, "配置表中未找到多语言key:" + tempStr);
				}
				text = tempStr;
			}
			text = string.Format(text,args);
			return text;
		}
		/// <summary>
		/// 多语言替换
		/// </summary>
		/// <param name="text">需要替换的文本</param>
		/// <param name="regex">是否走正则(表述高亮属性)</param>
		/// <returns>返回替换后的文本(多语言或者原始文本)</returns>
		public string ConvertText(string text, bool regex =false)
		{
			int temp = 1;
			// Stopping when a looked-up value still contains key_ keeps this loop from repeating
			// forever on an untranslated key.
			while (text.Contains("key_"))
			{
				string targetKey;
				string matchKey;
				if (regex)
				{
					// With regex, each pass replaces only the first
					// key_<word>_<digits>_<lowercase> match, looked up lowercased. Without regex, the whole
					// text is taken as the key.
					matchKey = RegexTextKey(text);
					// Lookup uses the lowercased key while Replace uses the key exactly as matched
					// in the text.
					targetKey = matchKey.ToLower();
				}
				else
				{
					targetKey = text;
					matchKey = text;
				}
				string value;
				if (!m_RecoderKeyValue.TryGetValue(targetKey, out value))
				{
					if (temp == 1)
					{
						m_RecoderKeyValue.Clear();
						temp++;

					}
					value = languageData.GetLanguageText(targetKey);
					m_RecoderKeyValue.Add(targetKey, value);
				}
				if (value == null)
				{
					Debug.LogError("配置表中未找到多语言Value:" + text);
					value = "";
				}
				if (value.Contains("key_"))
				{
					LSLog.Log(LSLogTag.UI, "配置表中未找到多语言key:" + value);
					break;
				}
				text = text.Replace(matchKey, value);
			}
			return SpecialSetting(text);
		}
		/// <summary>
		/// 文本高亮属性转换
		/// </summary>
		/// <param name="msg">文本</param>
		/// <returns>原始文本</returns>
		private string RegexTextKey(string msg)
		{
			Regex temp = new Regex(@"key_(\w+)_(\d+)_([a-z\d_]+)");
			// Split keeps capture groups, so the first match's three groups sit at indices 1 to 3.
			// Example: 'Win key_ui_title_2_en!' splits into 'Win ', 'ui_title', '2', 'en', '!' and
			// gives 'key_ui_title_2_en'; with no match the whole message is returned.
			string[] array = temp.Split(msg);
			string result = msg;
			if (array.Length > 3)
			{
				string regexStr1 = array[1];
				string regexStr2 = array[2];
				string regexStr3 = array[3];
				result = string.Format("key_{0}_{1}_{2}", regexStr1, regexStr2, regexStr3);
			}

			return result;
		}
		/// <summary>
		/// 解析多语言文本在level表中的配置数据
		/// </summary>
		/// <param name="info">解析的数据</param>
		private void ParseSettingInfo(string info)
		{
			// Each ;-separated entry must be name=integer: int.Parse throws on a non-integer
			// value, an entry without exactly one = is logged, and unknown names are ignored.
			// Example: 'font=24;posY=-10' sets font size 24 and local y -10.
			string[] paramsList = info.Split(';');
			for (int i=0;i<paramsList.Length;i++)
			{
				string[] data = paramsList[i].Trim().Split('=');
				if (data.Length == 2)
				{
					string key = data[0];
					int value = int.Parse(data[1]);
					// Position is read again for each entry, so posX and posY given in one setting
					// both take effect.
					Vector3 pos = label.transform.localPosition;
					switch (key)
					{
						case "font":
							{
								Text text = label.GetComponent<Text>();
								text.fontSize = value;
							}
							break;
						case "spacingX":
							{
								Text text = label.GetComponent<Text>();
								text.lineSpacing = value;
							}
							break;
						case "posX":
							label.transform.localPosition = new Vector3(value, pos.y, pos.z);
							break;
						case "posY":
							label.transform.localPosition = new Vector3(pos.x, value, pos.z);
							break;

					}
				}
				else
				{
					LSLog.LogError("UI适配多语言表配置格式错误:" + info);
				}
			}
		}
		/// <summary>
		/// level表配置解析
		/// </summary>
		/// <param name="text">多语言文本</param>
		/// <returns>原始文本</returns>
		public string SpecialSetting(string text)
		{
			if (string.IsNullOrEmpty(text)) return "";
			if (text.Contains("|"))
			{
				string result = "";
				string[] array = text.Split('|');
				for(int i=0;i<array.Length;i++)
				{
					// Segments containing both ; and = are applied as settings and dropped; the
					// rest are joined without the separator. Example: 'Hello|font=24;posX=10'
					// displays 'Hello'.
					if (array[i].Contains(";") && array[i].Contains("="))
					{
						ParseSettingInfo(array[i]);
					}
					else
					{
						result += array[i];
					}
				}
				text = result;
			}
			return text;
		}
	}
}
