using UnityEngine;
using UnityEngine.UI;

namespace UEGUI
{
    /// <summary>
    /// Image slot of the game's UI: the Image on the same object, found once.
    /// </summary>
    public class UEImage : MonoBehaviour
    {
        private Image m_image;

        public Image image
        {
            get
            {
                if (m_image == null)
                    m_image = GetComponent<Image>();
                return m_image;
            }
        }
    }

    /// <summary>
    /// Texture slot of the game's UI: the RawImage on the same object, found once.
    /// </summary>
    public class UERawImage : MonoBehaviour
    {
        private RawImage m_rawImage;

        public RawImage rawImage
        {
            get
            {
                if (m_rawImage == null)
                    m_rawImage = GetComponent<RawImage>();
                return m_rawImage;
            }
        }
    }

    /// <summary>
    /// Text of the game's UI; textKey is the language key the text was made from (set by the
    /// language pass of UGUIBase).
    /// </summary>
    public class UEText : Text
    {
        public string textKey = string.Empty;
    }

    /// <summary>
    /// TextMeshPro text slot of the game's UI: Text is the TextMeshProUGUI on the same object;
    /// text reads and writes its string; textKey is the language key.
    /// </summary>
    public class UETMPText : MonoBehaviour
    {
        public string textKey = string.Empty;
        private TMPro.TextMeshProUGUI m_text;

        public TMPro.TextMeshProUGUI Text
        {
            get
            {
                if (m_text == null)
                    m_text = GetComponent<TMPro.TextMeshProUGUI>();
                return m_text;
            }
        }

        public string text
        {
            get { return Text != null ? Text.text : null; }
            set
            {
                if (Text != null)
                    Text.text = value;
            }
        }
    }
}
