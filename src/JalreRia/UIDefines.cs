using System.Collections.Generic;
using GameData;
using UEGUI;
using UnityEngine;

namespace JalreRia
{
    /// <summary>Loading screens of the PvP loading panel (UIPvpCommonLoadingCtrl).</summary>
    public enum LoadingType
    {
        LOADING_TYPE_ARENA = 0,
        LOADING_TYPE_ARENA_TEAM = 1,
        Loading_KOF = 2,
        Loading_PEAK = 3,
        Loading_Prelim = 4,
    }

    /// <summary>When a UI guide trigger fires (UITriggerData.DispatchType).</summary>
    public enum EUIGuideType
    {
        OnOpen = 0,
        OnClose = 1,
        OnClick = 2,
        OnPointClick = 3,
        OnEnter = 4,
    }

    /// <summary>Control mode of the player (how much of the battle is automatic).</summary>
    public enum eCaozuoMode
    {
        /// <summary>Managed: the game helps with skills.</summary>
        GUANSHUI = 0,
        /// <summary>Full: every skill by hand.</summary>
        QUANMIAN = 1,
        /// <summary>Free: the player's own setup.</summary>
        ZIYOU = 2,
    }

    /// <summary>Newbie guide mode chosen by the player.</summary>
    public enum eGuide_Mode
    {
        /// <summary>Self-study: short hints only.</summary>
        ZIXIU = 0,
        /// <summary>Nanny: step-by-step guide.</summary>
        BAOMU = 1,
    }

    /// <summary>
    /// Guide anchors of a panel: nodes by path with the guide indexes that point at them, so a
    /// guide can name a node by number.
    /// </summary>
    public class AutoNodePath : MonoBehaviour
    {
        [System.Serializable]
        public class NodeInfo
        {
            public string m_Path = string.Empty;
            public List<int> m_GuideIndex = new List<int>();
        }

        public NodeInfo[] m_nodeArray;
    }

    /// <summary>
    /// TextMeshPro counterpart of UGUIHDLabel: text given as a language key ("key_...") shows
    /// the key's text of the current language, other text shows as it is.
    /// </summary>
    public class UGUITMPHDLabel : MonoBehaviour
    {
        private UETMPText m_label;

        public UETMPText label
        {
            get
            {
                if (m_label == null)
                    m_label = gameObject.GetComponent<UETMPText>();
                return m_label;
            }
        }

        public string text
        {
            get { return label != null ? label.text : null; }
            set
            {
                if (label == null || string.IsNullOrEmpty(value))
                    return;
                if (value.ToLower().StartsWith("key_"))
                {
                    label.textKey = value;
                    string languageText = "";
                    LanguageData languageData = DataLayer.Instance.languageData;
                    if (languageData != null && languageData.GetLanguageTextValue(value, ref languageText))
                        label.text = languageText;
                }
                else
                {
                    label.text = value;
                }
            }
        }
    }

    /// <summary>Helpers of the UI code for engine objects.</summary>
    public static class UIObjectExtension
    {
        /// <summary>The object's path from its root, "Root/Child/Node".</summary>
        public static string PathFromRoot(this Transform trans)
        {
            if (trans == null)
                return string.Empty;
            string path = trans.name;
            Transform parent = trans.parent;
            while (parent != null)
            {
                path = parent.name + "/" + path;
                parent = parent.parent;
            }
            return path;
        }

        /// <summary>The colour with its alpha replaced by a.</summary>
        public static Color SetA(this Color color, float a)
        {
            color.a = a;
            return color;
        }

        /// <summary>The component T on the child at path (null when either is missing).</summary>
        public static T FindComponent<T>(this GameObject go, string path) where T : Component
        {
            if (go == null)
                return null;
            Transform child = string.IsNullOrEmpty(path) ? go.transform : go.transform.Find(path);
            return child != null ? child.GetComponent<T>() : null;
        }

        /// <summary>A sprite covering the whole texture.</summary>
        public static Sprite CreateSprite(this Texture2D texture)
        {
            if (texture == null)
                return null;
            return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
    }
}
