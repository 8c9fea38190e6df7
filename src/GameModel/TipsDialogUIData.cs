/*
 * Carries the text and callbacks for a tip dialog with a confirm choice and a cancel choice. The
 * constructors fall into four families by callback shape: plain Callback, Callback<object> with a
 * separate parameter object for each side, Callback<bool>, and Callback<bool, object> with
 * parameter objects. Within each family, a title that is not supplied comes from
 * PromptData.GetPrompt("TipText"). Confirm and cancel texts that are not supplied are looked up in
 * the language data under KEY_71 and KEY_69. Each constructor fills exactly one pair of callback
 * fields, so the other three pairs stay null.
 */
using GameData;

namespace GameModel
{
    /// <summary>
    /// 提示框数据
    /// </summary>
    public class TipsDialogUIData
    {        
        /// <summary>
        /// Message body, title and the two choice labels; every constructor sets all four, either
        /// from its arguments or from the lookups.
        /// </summary>
        public string m_strTipWords;
        public string m_strTipTitle;
        public string m_strTipComfirmText;
        public string m_strTipCancelText;

        /// <summary>
        /// Parameterless pair, set only by the constructors that take plain Callback arguments.
        /// </summary>
        public Callback ComfirmEvent;
        public Callback CancelEvent;
        /// <summary>
        /// Pair taking a bool, set only by the Callback&lt;bool&gt; constructors; nothing in this
        /// class supplies the bool value.
        /// </summary>
        public Callback<bool> ComfirmToggleEvent;
        public Callback<bool> CancelToggleEvent;

        /// <summary>
        /// Parameter objects kept alongside the Callback&lt;object&gt; and Callback&lt;bool,
        /// object&gt; pairs; only those constructors set them, and a null argument is stored as is.
        /// </summary>
        public object m_objComfirmParam;
        public object m_objCancelParam;

        /// <summary>
        /// Callback&lt;object&gt; pair, set only by the four constructors that take
        /// Callback&lt;object&gt;; the Callback&lt;bool, object&gt; pair below is set only by the
        /// last four constructors.
        /// </summary>
        public Callback<object> ComfirmEventWithParam;
        public Callback<object> CancelEventWithParam;
        public Callback<bool, object> ComfirmToggleEventWithParam;
        public Callback<bool, object> CancelToggleEventWithParam;


        /// <summary>
        /// Default title and default labels. Each language lookup writes into a local string by
        /// ref, and the results become the labels: KEY_71 for confirm and KEY_69 for cancel.
        /// </summary>
        public TipsDialogUIData(string tipWords, Callback Comfirm, Callback Cancel)
        {
            string comfitmText = "";
            DataLayer.Instance.languageData.GetLanguageTextValue("KEY_71", ref comfitmText);
            string cancelText = "";
            DataLayer.Instance.languageData.GetLanguageTextValue("KEY_69", ref cancelText);

            m_strTipWords = tipWords;
            m_strTipTitle = PromptData.GetPrompt("TipText");
            m_strTipComfirmText = comfitmText;
            m_strTipCancelText = cancelText;
            ComfirmEvent = Comfirm;
            CancelEvent = Cancel;

        }

        /// <summary>
        /// Same as the first constructor but with a caller-supplied title; it is the only
        /// constructor that sets _bClose.
        /// </summary>
        public TipsDialogUIData(string tipWords, Callback Comfirm, Callback Cancel, string tipTitle, bool bClose = false)
        {
            string comfitmText = "";
            DataLayer.Instance.languageData.GetLanguageTextValue("KEY_71", ref comfitmText);
            string cancelText = "";
            DataLayer.Instance.languageData.GetLanguageTextValue("KEY_69", ref cancelText);

            m_strTipWords = tipWords;
            m_strTipTitle = tipTitle;
            m_strTipComfirmText = comfitmText;
            m_strTipCancelText = cancelText;
            ComfirmEvent = Comfirm;
            CancelEvent = Cancel;
            _bClose = bClose;

        }
        /// <summary>
        /// Stays false unless the five-argument title constructor is given true; no other member of
        /// this class writes it.
        /// </summary>
        public bool _bClose = false;
        /// <summary>
        /// Set true by every constructor that takes parameter objects, in both the
        /// Callback&lt;object&gt; and the Callback&lt;bool, object&gt; families. It marks a dialog
        /// as carrying parameters but does not tell whether its callbacks take a bool.
        /// </summary>
        public bool bEventParam = false;
        
        /// <summary>
        /// Caller supplies both labels, so no language lookup is made; the title still comes from
        /// PromptData.
        /// </summary>
        public TipsDialogUIData(string tipWords, Callback Comfirm, Callback Cancel, string tipComfirmText, string tipCancelText)
        {
            m_strTipWords = tipWords;
            m_strTipTitle = PromptData.GetPrompt("TipText");
            m_strTipComfirmText = tipComfirmText;
            m_strTipCancelText = tipCancelText;
            ComfirmEvent = Comfirm;
            CancelEvent = Cancel;

        }
        /// <summary>
        /// Title and labels all come from the caller, so neither PromptData nor the language data
        /// is consulted.
        /// </summary>
        public TipsDialogUIData(string tipWords, Callback Comfirm, Callback Cancel, string tipComfirmText, string tipCancelText, string tipTitle)
        {
            m_strTipWords = tipWords;
            m_strTipTitle = tipTitle;
            m_strTipComfirmText = tipComfirmText;
            m_strTipCancelText = tipCancelText;
            ComfirmEvent = Comfirm;
            CancelEvent = Cancel;

        }
        /// <summary>
        /// First of the Callback&lt;object&gt; family: both parameter objects are stored next to
        /// the callbacks and bEventParam is set. The variants that follow differ only in which of
        /// title and labels the caller supplies.
        /// </summary>
        public TipsDialogUIData(string tipWords,Callback<object> Comfirm,object ComfirmParam, Callback<object> Cancel, object CancelParam)
        {
            string comfitmText = "";
            DataLayer.Instance.languageData.GetLanguageTextValue("KEY_71", ref comfitmText);
            string cancelText = "";
            DataLayer.Instance.languageData.GetLanguageTextValue("KEY_69", ref cancelText);

            m_strTipWords = tipWords;
            m_strTipTitle = PromptData.GetPrompt("TipText");
            m_strTipComfirmText = comfitmText;
            m_strTipCancelText = cancelText;
            bEventParam = true;
            m_objComfirmParam = ComfirmParam;
            m_objCancelParam = CancelParam;
            ComfirmEventWithParam = Comfirm;
            CancelEventWithParam = Cancel;

        }
        /// <summary>
        /// Caller-supplied title with labels from the KEY_71 and KEY_69 lookups.
        /// </summary>
        public TipsDialogUIData(string tipWords, Callback<object> Comfirm, object ComfirmParam, Callback<object> Cancel, object CancelParam, string tipTitle)
        {
            string comfitmText = "";
            DataLayer.Instance.languageData.GetLanguageTextValue("KEY_71", ref comfitmText);
            string cancelText = "";
            DataLayer.Instance.languageData.GetLanguageTextValue("KEY_69", ref cancelText);

            m_strTipWords = tipWords;
            m_strTipTitle = tipTitle;
            m_strTipComfirmText = comfitmText;
            m_strTipCancelText = cancelText;
            bEventParam = true;
            m_objComfirmParam = ComfirmParam;
            m_objCancelParam = CancelParam;
            ComfirmEventWithParam = Comfirm;
            CancelEventWithParam = Cancel;

        }
        public TipsDialogUIData(string tipWords, Callback<object> Comfirm, object ComfirmParam, Callback<object> Cancel, object CancelParam, string tipComfirmText, string tipCancelText)
        {
            m_strTipWords = tipWords;
            m_strTipTitle = PromptData.GetPrompt("TipText");
            m_strTipComfirmText = tipComfirmText;
            m_strTipCancelText = tipCancelText;
            bEventParam = true;
            m_objComfirmParam = ComfirmParam;
            m_objCancelParam = CancelParam;
            ComfirmEventWithParam = Comfirm;
            CancelEventWithParam = Cancel;
        }
        public TipsDialogUIData(string tipWords, Callback<object> Comfirm, object ComfirmParam, Callback<object> Cancel, object CancelParam, string tipComfirmText, string tipCancelText, string tipTitle)
        {
            m_strTipWords = tipWords;
            m_strTipTitle = tipTitle;
            m_strTipComfirmText = tipComfirmText;
            m_strTipCancelText = tipCancelText;
            bEventParam = true;
            m_objComfirmParam = ComfirmParam;
            m_objCancelParam = CancelParam;
            ComfirmEventWithParam = Comfirm;
            CancelEventWithParam = Cancel;
        }
        //带参数的 提示框
        public TipsDialogUIData(string tipWords, Callback<bool> Comfirm, Callback<bool> Cancel)
        {
            // Labels come from the same KEY_71 and KEY_69 lookups as the plain constructors;
            // bEventParam stays false because no parameter objects are taken.
            string comfitmText = "";
            DataLayer.Instance.languageData.GetLanguageTextValue("KEY_71", ref comfitmText);
            string cancelText = "";
            DataLayer.Instance.languageData.GetLanguageTextValue("KEY_69", ref cancelText);

            m_strTipWords = tipWords;
            m_strTipTitle = PromptData.GetPrompt("TipText");
            m_strTipComfirmText = comfitmText;
            m_strTipCancelText = cancelText;
            ComfirmToggleEvent = Comfirm;
            CancelToggleEvent = Cancel;
        }

        /// <summary>
        /// Caller-supplied title with the default looked-up labels, for the Callback&lt;bool&gt;
        /// pair.
        /// </summary>
        public TipsDialogUIData(string tipWords, Callback<bool> Comfirm, Callback<bool> Cancel, string tipTitle)
        {
            string comfitmText = "";
            DataLayer.Instance.languageData.GetLanguageTextValue("KEY_71", ref comfitmText);
            string cancelText = "";
            DataLayer.Instance.languageData.GetLanguageTextValue("KEY_69", ref cancelText);

            m_strTipWords = tipWords;
            m_strTipTitle = tipTitle;
            m_strTipComfirmText = comfitmText;
            m_strTipCancelText = cancelText;
            ComfirmToggleEvent = Comfirm;
            CancelToggleEvent = Cancel;

        }

        /// <summary>
        /// Caller-supplied labels with the default PromptData title, for the Callback&lt;bool&gt;
        /// pair.
        /// </summary>
        public TipsDialogUIData(string tipWords, Callback<bool> Comfirm, Callback<bool> Cancel, string tipComfirmText, string tipCancelText)
        {
            m_strTipWords = tipWords;
            m_strTipTitle = PromptData.GetPrompt("TipText");
            m_strTipComfirmText = tipComfirmText;
            m_strTipCancelText = tipCancelText;
            ComfirmToggleEvent = Comfirm;
            CancelToggleEvent = Cancel;

        }
        public TipsDialogUIData(string tipWords, Callback<bool> Comfirm, Callback<bool> Cancel, string tipComfirmText, string tipCancelText, string tipTitle)
        {
            m_strTipWords = tipWords;
            m_strTipTitle = tipTitle;
            m_strTipComfirmText = tipComfirmText;
            m_strTipCancelText = tipCancelText;
            ComfirmToggleEvent = Comfirm;
            CancelToggleEvent = Cancel;

        }

        /// <summary>
        /// Like the Callback&lt;object&gt; family, this family stores both parameter objects and
        /// sets bEventParam, but it fills the Callback&lt;bool, object&gt; pair instead.
        /// </summary>
        public TipsDialogUIData(string tipWords, Callback<bool, object> Comfirm, object ComfirmParam, Callback<bool, object> Cancel, object CancelParam)
        {
            string comfitmText = "";
            DataLayer.Instance.languageData.GetLanguageTextValue("KEY_71", ref comfitmText);
            string cancelText = "";
            DataLayer.Instance.languageData.GetLanguageTextValue("KEY_69", ref cancelText);

            m_strTipWords = tipWords;
            m_strTipTitle = PromptData.GetPrompt("TipText");
            m_strTipComfirmText = comfitmText;
            m_strTipCancelText = cancelText;
            bEventParam = true;
            m_objComfirmParam = ComfirmParam;
            m_objCancelParam = CancelParam;
            ComfirmToggleEventWithParam = Comfirm;
            CancelToggleEventWithParam = Cancel;

        }
        public TipsDialogUIData(string tipWords, Callback<bool, object> Comfirm, object ComfirmParam, Callback<bool, object> Cancel, object CancelParam, string tipTitle)
        {
            string comfitmText = "";
            DataLayer.Instance.languageData.GetLanguageTextValue("KEY_71", ref comfitmText);
            string cancelText = "";
            DataLayer.Instance.languageData.GetLanguageTextValue("KEY_69", ref cancelText);

            m_strTipWords = tipWords;
            m_strTipTitle = tipTitle;
            m_strTipComfirmText = comfitmText;
            m_strTipCancelText = cancelText;
            bEventParam = true;
            m_objComfirmParam = ComfirmParam;
            m_objCancelParam = CancelParam;
            ComfirmToggleEventWithParam = Comfirm;
            CancelToggleEventWithParam = Cancel;

        }
        /// <summary>
        /// Explicit labels skip the language lookup; the title still falls back to PromptData.
        /// </summary>
        public TipsDialogUIData(string tipWords, Callback<bool, object> Comfirm, object ComfirmParam, Callback<bool, object> Cancel, object CancelParam, string tipComfirmText, string tipCancelText)
        {
            m_strTipWords = tipWords;
            m_strTipTitle = PromptData.GetPrompt("TipText");
            m_strTipComfirmText = tipComfirmText;
            m_strTipCancelText = tipCancelText;
            bEventParam = true;
            m_objComfirmParam = ComfirmParam;
            m_objCancelParam = CancelParam;
            ComfirmToggleEventWithParam = Comfirm;
            CancelToggleEventWithParam = Cancel;
        }
        public TipsDialogUIData(string tipWords, Callback<bool, object> Comfirm, object ComfirmParam, Callback<bool, object> Cancel, object CancelParam, string tipComfirmText, string tipCancelText, string tipTitle)
        {
            m_strTipWords = tipWords;
            m_strTipTitle = tipTitle;
            m_strTipComfirmText = tipComfirmText;
            m_strTipCancelText = tipCancelText;
            bEventParam = true;
            m_objComfirmParam = ComfirmParam;
            m_objCancelParam = CancelParam;
            ComfirmToggleEventWithParam = Comfirm;
            CancelToggleEventWithParam = Cancel;
        }
    }
}
