// Stand-in for TMPro (TextMesh Pro): TMP_Text and TextMeshProUGUI as text holders.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = string.Empty;
        [SerializeField] private float m_fontSize = 36f;

        public virtual string text
        {
            get { return m_text; }
            // Only stores the text; TextMesh Pro also rebuilds the text mesh.
            set { m_text = value ?? string.Empty; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
