/*
 * Wraps the NGUI UILabel on the same GameObject, forwarding its properties and resolving
 * localisation keys. Assigning text runs the value through ConvertText, which swaps "key_" text
 * for LanguageData translations. ConvertText then calls SpecialSetting, which strips "|"-separated
 * setting segments and applies them as font size, spacing or position. m_RecoderKeyValue caches
 * lookups, but AppendString and ConvertText clear it on the first miss of each call, and
 * FormatLabel clears it on every miss, so it mostly holds entries from recent calls. AppendString
 * and FormatLabel return translated strings without touching the label. CommonSetting applies
 * per-language font size and spacing from the nation resource model.
 */
using UnityEngine;
using System.Text;
using GameData;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using static BattleLogic.BattleTable;
using System;
using GameModel;
namespace JalreRia
{
    public class HDLabel :MonoBehaviour
    {
        public string m_lastLabelText = "";
        UILabel m_label;
        /// <summary>
        /// Maps a key string to its translation. The value may be null when LanguageData has no
        /// entry for the key.
        /// </summary>
        Dictionary<string, string> m_RecoderKeyValue = new Dictionary<string, string>();
        /// <summary>
        /// Looks up the UILabel lazily. If the GameObject has none, the field stays null and the
        /// lookup repeats on every access. Many forwarders below dereference the label without
        /// checking for null.
        /// </summary>
        public UILabel label
        {
            get
            {
                if (m_label == null)
                {
                    m_label = gameObject.GetComponent<UILabel>();
                }
                return m_label;
            }
        }
        #region Public Flag
        /// <summary>
        /// A null value clears the label. A missing UILabel is logged instead of throwing, but the
        /// getter does no such check.
        /// </summary>
        public string text
        {
            set
            {
                if(label != null)
                {
                    if(value != null)
                    {
                        string finalText = ConvertText(value);
                        label.text = finalText;
                    }
                    else
                    {
                        label.text = null;
                    }
                }
                else
                {
                    LSLog.LogFormat(LSLogTag.Engine, "{0} gameobject do not have UILabel", NGUITools.GetHierarchy(gameObject));
                }
            }
            get
            {
                return label.text;
            }
        }

        public int fontSize
        {
            set
            {
                label.fontSize = value;
            }
            get
            {
                return label.fontSize;
            }
        }

        public Color color
        {
            set {
                if(label != null)
                {
                    label.color = value;
                }
                else
                {
                    LSLog.LogFormat(LSLogTag.Animation, "{0} gameobject do not have UILabel", NGUITools.GetHierarchy(gameObject));
                }
            }
            get {
                return label.color;
            }
        }
        public Color effectColor
        {
            set {
                if (label != null)
                {
                    label.effectColor = value;
                }
                else
                {
                    LSLog.LogFormat(LSLogTag.Animation, "{0} gameobject do not have UILabel", NGUITools.GetHierarchy(gameObject));
                }
            }
            get {
                return label.effectColor;
            }
        }

        public float alpha
        {
            set {
                label.alpha = value;
            }
            get
            {
                return label.alpha;
            }
        }

        public int depth
        {
            set {
                label.depth = value;
            }
            get {
                return label.depth;
            }
        }

        /// <summary>
        /// Only the width getter guards against a missing UILabel, returning 0 in that case. The
        /// setter does not.
        /// </summary>
        public int width
        {
            set {
                label.width = value;
            }
            get {
                if(label != null)
                    return label.width;
                return 0;
            }
        }

        public int height
        {
            set {

                label.height = value;
            }
            get
            {
                return label.height;
            }
        }

        public INGUIFont bitmapFont
        {
            set {

                label.bitmapFont = value;
            }
            get {
                return label.bitmapFont;
            }
        }

        public NGUIText.Alignment alignment {
            set {

                label.alignment = value;
            }
            get {
                return label.alignment;
            }
        }

        public Font trueTypeFont {
            set {
                label.trueTypeFont = value;
            }
            get {
                return label.trueTypeFont;
            }
                }

        public bool supportEncoding {
            set {
                label.supportEncoding = value;
            }
            get {
                return label.supportEncoding;
            }
        }

        public UILabel.Overflow overflowMethod
        {
            set {
                label.overflowMethod = value;
            }
            get {
                return label.overflowMethod;
            }
        }

        public Color gradientTop {
            set {
                label.gradientTop = value;
            }
            get {
                return label.gradientTop;
            }
        }

        public Color gradientBottom {
            set {
                label.gradientBottom = value;
            }
            get {
                return label.gradientBottom;
            }
        }

        public int maxLineCount {
            set {
                label.maxLineCount = value;
            }
            get {
                return label.maxLineCount;
            }
        }

        public int spacingX {
            set {
                label.spacingX = value;
            }
            get {
                return label.spacingX;
            }
        }

        public Vector2 localSize{
            get {
                return label.localSize;
            }
        }

        public int defaultFontSize {
            get {
                return label.defaultFontSize;
            }
        }

        /// <summary>
        /// Access to the cached draw call this widget is assigned to.
        /// </summary>

        public UIDrawCall drawCall {
            get { return label.drawCall; }
        }

        #endregion

        #region Private Flag
        /// <summary>
        /// Always reads the current DataLayer language data, so a language switch takes effect on
        /// the next lookup.
        /// </summary>
        private LanguageData languageData
        {
            get
            {
                return DataLayer.Instance.languageData;
            }
        }
        private void Awake()
        {
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Concatenates all arguments into one string. Any argument whose text contains "key_"
        /// anywhere is replaced by its translation. Null entries are overwritten with "" in the
        /// caller's array. The builder capacity assumes about 8 characters per argument.
        /// </summary>
        public string AppendString(params object[] args)
        {
            StringBuilder tempBuilder = new StringBuilder((args.Length) * 8);
            int tIndex = 1;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == null)
                {
                    args[i] = "";
                }
                string tempStr = args[i].ToString();
                bool isKey = tempStr.Contains("key_");
                if (isKey)
                {
                    string textLangKey;
                    bool findValue = m_RecoderKeyValue.TryGetValue(tempStr, out textLangKey);
                    if (!findValue)
                    {
                        // tIndex makes only the first cache miss of this call clear the cache.
                        // Later misses in the same call just add their entries.
                        if (tIndex == 1)
                        {
                            tIndex++;
                            m_RecoderKeyValue.Clear();
                        }
                        textLangKey = languageData.GetLanguageText(tempStr);
                        m_RecoderKeyValue.Add(tempStr, textLangKey);
                    }

                    // A missing translation is logged and treated as empty text.
                    if (textLangKey == null)
                    {
                        Debug.LogError("配置表中未找到多语言Value:" + tempStr);
                        textLangKey = "";
                    }

                    // A translation that still contains "key_" is logged but used as it is.
                    if (textLangKey.Contains("key_"))
                    {
                        LSLog.Log(LSLogTag.Engine, "配置表中未找到多语言key:" + textLangKey);
                    }
                    tempStr = textLangKey;
                }

                tempBuilder.Append(tempStr);
            }
            return tempBuilder.ToString();
        }
        /// <summary>
        /// Translates only when the whole text starts with "key_", and clears the cache on every
        /// miss. The result is then passed to string.Format, so its placeholders must match args or
        /// string.Format throws.
        /// </summary>
        public string FormatLabel(string text, params object[] args)
        {
            if (text.StartsWith("key_"))
            {
                string textLangKey;
                bool findValue = m_RecoderKeyValue.TryGetValue(text, out textLangKey);
                if (!findValue)
                {
                    m_RecoderKeyValue.Clear();
                    textLangKey = languageData.GetLanguageText(text);
                    m_RecoderKeyValue.Add(text, textLangKey);
                }

                if (textLangKey == null)
                {
                    Debug.LogError("配置表中未找到多语言Value:" + text);
                    textLangKey = "";
                }

                if (textLangKey.Contains("key_"))
                {
                    LSLog.Log(LSLogTag.Engine, "配置表中未找到多语言key:" + textLangKey);
                }

                text = textLangKey;
            }
            text = string.Format(text, args);
            return text;
        }

        public string ConvertText(string text, bool regex = false)
        {
            // Example without regex: "key_ui_1_title" is looked up once. Its translation replaces
            // the whole text, and SpecialSetting then processes any "|" segments in it.
            int tIndex = 1;
            // Without regex, the whole text is the key and is replaced by its translation in one
            // pass. With regex, each pass picks one key_<type>_<id>_<name>, looks it up lower-cased
            // and replaces it, until no "key_" remains.
            while (text.Contains("key_"))
            {
                string tempText;
                string lookupKey;
                if(regex)
                {
                    tempText = RegexTextKey(text);
                    lookupKey = tempText.ToLower();
                }
                else
                {
                    tempText = text;
                    lookupKey = text;
                }

                string textLangKey;
                bool findValue = m_RecoderKeyValue.TryGetValue(lookupKey, out textLangKey);
                if (!findValue)
                {
                    if (tIndex == 1)
                    {
                        tIndex++;
                        m_RecoderKeyValue.Clear();
                    }
                    textLangKey = languageData.GetLanguageText(lookupKey);
                    m_RecoderKeyValue.Add(lookupKey, textLangKey);
                }

                // A failed lookup makes the replacement empty. This removes the key text, so the
                // loop still ends.
                if (textLangKey == null)
                {
                    Debug.LogError("配置表中未找到多语言Value:" + text);
                    textLangKey = "";
                }

                // The break stops the loop when a translation reintroduces "key_", which would
                // otherwise repeat forever. That text is then kept as it is.
                if (textLangKey.Contains("key_"))
                {
                    LSLog.Log(LSLogTag.Engine, "配置表中未找到多语言key:" + textLangKey);
                    break;
                }
                text = text.Replace(tempText, textLangKey);
            }
            return SpecialSetting(text);
        }

        private string RegexTextKey(string msg)
        {
            // Regex.Split puts captured groups into the result. For example, "Hi key_ui_12_name!"
            // splits into ["Hi ", "ui", "12", "name", "!"], and only the first match is rebuilt.
            // The name part matches only lowercase letters, digits and underscores.
            Regex regex = new Regex(@"key_(\w+)_(\d+)_([a-z\d_]+)");
            string[] s = regex.Split(msg);
            string retStr = msg;
            // When there is no match, Split returns just the original string, so the whole message
            // is used as the key.
            if (s.Length > 3)
            {
                string type = s[1];
                string id = s[2];
                string textKey = s[3];
                // The rebuilt text equals the matched substring, so ConvertText's Replace swaps
                // every occurrence of that key in the text.
                retStr = "" + string.Format("key_{0}_{1}_{2}",type, id, textKey);
            }
            return retStr;
        }

        public void UpdateNGUIText()
        {
            if (label != null)
            {
                label.UpdateNGUIText();
            }
        }

        public string GetUrlAtPosition(Vector3 worldPos)
        {
            if (label != null)
            {
                return label.GetUrlAtPosition(worldPos);
            }
            return null;
        }

        public string GetUrlAtPosition(Vector2 worldPos)
        {
            if (label != null)
            {
                return label.GetUrlAtPosition(worldPos);
            }
            return null;
        }

        public void MakePixelPerfect()
        {
            if (label != null)
            {
                label.MakePixelPerfect();
            }
        }

        public void ResizeCollider()
        {
            if (label != null)
            {
                label.ResizeCollider();
            }
        }

        /// <summary>
        /// Unlike the methods above, both Wrap overloads call the label without a null check.
        /// </summary>
        public bool Wrap(string text, out string final)
        {
            return label.Wrap(text, out final);
        }

        public bool Wrap(string text, out string final, int height)
        {
            return label.Wrap(text, out final, height);
        }
        #endregion

        #region MyRegion

        /// <summary>
        /// Parses entries separated by ';', each written as name=integer. int.Parse throws on a
        /// non-integer value. An entry without exactly one '=' is logged, including the empty entry
        /// left by a trailing ';'. Unknown names are skipped.
        /// </summary>
        void ParseSettingInfo(string info)
        {
            string[] infoList = info.Split(';');

            for (int i = 0; i < infoList.Length; i++)
            {
                string[] typeList = infoList[i].Trim().Split('=');
                if (typeList.Length == 2)
                {
                    string settingType = typeList[0];
                    int param = int.Parse(typeList[1]);
                    // posX and posY each replace one coordinate of localPosition and keep the
                    // other two.
                    Vector3 localPos = label.transform.localPosition;
                    switch (settingType)
                    {
                        case "font":
                            label.fontSize = param;
                            break;
                        case "spacingX":
                            label.spacingX = param;
                            break;
                        case "posX":
                            label.transform.localPosition = new Vector3(param, localPos.y, localPos.z);
                            break;
                        case "posY":
                            label.transform.localPosition = new Vector3(localPos.x, param, localPos.z);
                            break;
                        default:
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
        /// Loads the current language's setting data once and caches it. If no setting is available
        /// yet, it returns and tries again on the next call. A value of -100 in either field leaves
        /// that property alone.
        /// </summary>
        public void CommonSetting()
        {
            if (settingData == null)
            {
                var model = ModelLayer.Instance.nationResModel.GetCurrentLanguageSetting();
                if (model != null)
                {
                    settingData = model.data;
                }
                else
                {
                    return;
                }
            }

            if (settingData != null)
            {
                if (settingData.font_size != -100)
                {
                    // The font size is replaced only when the label's size is exactly 40, so sizes
                    // already set to any other value are kept.
                    if (label.fontSize == 40)
                        label.fontSize = settingData.font_size;
                }

                if (settingData.spacingX != -100)
                {
                    label.spacingX = settingData.spacingX;
                }
            }
        }
        #endregion

        #region Old_BindText&&KeyText
        /// <summary>
        /// Filled on the first successful CommonSetting call and not refreshed afterwards.
        /// </summary>
        SettingData settingData;
        /// <summary>
        /// 特殊符号定制设置
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public string SpecialSetting(string text)
        {
            if (string.IsNullOrEmpty(text))
                return "";

            if (text.Contains("|"))
            {
                string finalText = "";
                string[] infos = text.Split('|');
                for (int i = 0; i < infos.Length; i++)
                {
                    if (infos[i].Contains(";") && infos[i].Contains("="))
                    {
                        ParseSettingInfo(infos[i]);
                    }
                    else
                    {
                        finalText += infos[i];
                    }
                }
                text = finalText;
            }
            return text;
        }
        #endregion
    }

}
