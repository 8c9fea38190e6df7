// Stand-in for UnityEngine.UI (Unity UI): Graphic, MaskableGraphic, Image, RawImage, Text.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A drawable UI element: keeps its color, material and raycast flag. Nothing is drawn.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        [SerializeField] protected Material m_Material;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public virtual Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual Texture mainTexture
        {
            get { return null; }
        }

        /// <summary>
        /// Sizes the rect to the natural pixel size of what the graphic shows.
        /// </summary>
        public virtual void SetNativeSize()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] private bool m_Maskable = true;

        public bool maskable
        {
            get { return m_Maskable; }
            set { m_Maskable = value; }
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        [SerializeField] private Sprite m_Sprite;
        [NonSerialized] private Sprite m_OverrideSprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
            set { m_OverrideSprite = value; }
        }

        public Type type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public override Texture mainTexture
        {
            // With no sprite this gives null, where Unity gives the material's main texture or a
            // white texture.
            get { return overrideSprite != null ? overrideSprite.texture : null; }
        }

        public override void SetNativeSize()
        {
            Sprite s = overrideSprite;
            RectTransform rt = rectTransform;
            if (s != null && rt != null)
            {
                // Sets the sprite's raw pixel size, while Unity divides it by the sprite's
                // pixelsPerUnit over the canvas's referencePixelsPerUnit and first sets anchorMax
                // to anchorMin.
                rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }

        public Rect uvRect
        {
            get { return m_UVRect; }
            set { m_UVRect = value; }
        }

        public override Texture mainTexture
        {
            get { return m_Texture; }
        }

        public override void SetNativeSize()
        {
            RectTransform rt = rectTransform;
            if (m_Texture != null && rt != null)
            {
                // Unlike Unity, the sides are not rounded to whole pixels and the anchors are left
                // as they are.
                rt.sizeDelta = new Vector2(m_Texture.width * m_UVRect.width, m_Texture.height * m_UVRect.height);
            }
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private float m_LineSpacing = 1f;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public float lineSpacing
        {
            get { return m_LineSpacing; }
            set { m_LineSpacing = value; }
        }
    }
}
