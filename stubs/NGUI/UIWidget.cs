// Stand-in for NGUI (Tasharen Entertainment): widgets, panel, draw call, label, sprite, texture, root, camera.
using System.Collections.Generic;
using UnityEngine;

public interface INGUIFont
{
}

public interface INGUIAtlas
{
}

public static class NGUIText
{
    public enum Alignment
    {
        Automatic = 0,
        Left = 1,
        Center = 2,
        Right = 3,
        Justified = 4
    }
}

/// <summary>
/// One batch of a panel's widgets and the render queue it is drawn in.
/// </summary>
public class UIDrawCall
{
    public int renderQueue;
}

/// <summary>
/// Holds the widgets below it; its single draw call sits at startingRenderQueue. The clip
/// region is width by height, shifted by clipOffset.
/// </summary>
public class UIPanel : MonoBehaviour
{
    [SerializeField] private int m_Depth;
    [SerializeField] private int m_SortingOrder;
    [SerializeField] private Vector2 m_ClipOffset = Vector2.zero;
    [SerializeField] private Vector2 m_ClipSize = new Vector2(300f, 200f);
    public bool useSortingOrder;
    public int startingRenderQueue = 3000;
    [System.NonSerialized] private UIDrawCall m_DrawCall;
    [System.NonSerialized] private List<UIDrawCall> m_DrawCalls;

    public int depth
    {
        get { return m_Depth; }
        set { m_Depth = value; }
    }

    public int sortingOrder
    {
        get { return m_SortingOrder; }
        set { m_SortingOrder = value; }
    }

    public Vector2 clipOffset
    {
        get { return m_ClipOffset; }
        set { m_ClipOffset = value; }
    }

    public float width
    {
        get { return m_ClipSize.x; }
    }

    public float height
    {
        get { return m_ClipSize.y; }
    }

    internal UIDrawCall drawCall
    {
        get
        {
            if (m_DrawCall == null)
            {
                m_DrawCall = new UIDrawCall();
            }
            m_DrawCall.renderQueue = startingRenderQueue;
            return m_DrawCall;
        }
    }

    public List<UIDrawCall> drawCalls
    {
        get
        {
            if (m_DrawCalls == null)
            {
                m_DrawCalls = new List<UIDrawCall>();
            }
            UIDrawCall dc = drawCall;
            if (!m_DrawCalls.Contains(dc))
            {
                m_DrawCalls.Add(dc);
            }
            return m_DrawCalls;
        }
    }
}

/// <summary>
/// A rectangle of the UI with a color, a depth and a size; it draws in its panel's draw call.
/// </summary>
public class UIWidget : MonoBehaviour
{
    [SerializeField] private Color m_Color = Color.white;
    [SerializeField] private int m_Depth;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;

    public Color color
    {
        get { return m_Color; }
        set { m_Color = value; }
    }

    public float alpha
    {
        get { return m_Color.a; }
        set
        {
            Color c = m_Color;
            c.a = value;
            m_Color = c;
        }
    }

    public int depth
    {
        get { return m_Depth; }
        set { m_Depth = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = Mathf.Max(2, value); }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = Mathf.Max(2, value); }
    }

    public Vector2 localSize
    {
        get { return new Vector2(mWidth, mHeight); }
    }

    /// <summary>
    /// The draw call of the panel the widget sits under; null outside any panel.
    /// </summary>
    public UIDrawCall drawCall
    {
        get
        {
            UIPanel panel = GetComponentInParent<UIPanel>();
            return panel != null ? panel.drawCall : null;
        }
    }

    /// <summary>
    /// Puts the widget on whole pixels.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
    }

    /// <summary>
    /// Fits the widget's box collider to its size.
    /// </summary>
    public void ResizeCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box != null)
        {
            box.center = Vector3.zero;
            box.size = new Vector3(mWidth, mHeight, 0f);
        }
    }
}

public class UISprite : UIWidget
{
    [SerializeField] private string mSpriteName;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }
}

public class UITexture : UIWidget
{
}

/// <summary>
/// Text widget. Nothing is rendered, so all text fits: Wrap gives the text back unchanged and
/// no link sits under any point.
/// </summary>
public class UILabel : UIWidget
{
    public enum Overflow
    {
        ShrinkContent = 0,
        ClampContent = 1,
        ResizeFreely = 2,
        ResizeHeight = 3
    }

    [SerializeField] private string mText = string.Empty;
    [SerializeField] private int mFontSize = 16;
    [SerializeField] private Color mEffectColor = Color.black;
    [SerializeField] private Font mTrueTypeFont;
    [SerializeField] private bool mEncoding = true;
    [SerializeField] private Overflow mOverflow = Overflow.ShrinkContent;
    [SerializeField] private NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
    [SerializeField] private Color mGradientTop = Color.white;
    [SerializeField] private Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
    [SerializeField] private int mMaxLineCount;
    [SerializeField] private int mSpacingX;
    [System.NonSerialized] private INGUIFont mFont;

    public string text
    {
        get { return mText; }
        set { mText = value ?? string.Empty; }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { mFontSize = Mathf.Clamp(value, 0, 256); }
    }

    public int defaultFontSize
    {
        get { return mFontSize; }
    }

    public Color effectColor
    {
        get { return mEffectColor; }
        set { mEffectColor = value; }
    }

    public INGUIFont bitmapFont
    {
        get { return mFont; }
        set { mFont = value; }
    }

    public Font trueTypeFont
    {
        get { return mTrueTypeFont; }
        set { mTrueTypeFont = value; }
    }

    public bool supportEncoding
    {
        get { return mEncoding; }
        set { mEncoding = value; }
    }

    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set { mOverflow = value; }
    }

    public NGUIText.Alignment alignment
    {
        get { return mAlignment; }
        set { mAlignment = value; }
    }

    public Color gradientTop
    {
        get { return mGradientTop; }
        set { mGradientTop = value; }
    }

    public Color gradientBottom
    {
        get { return mGradientBottom; }
        set { mGradientBottom = value; }
    }

    public int maxLineCount
    {
        get { return mMaxLineCount; }
        set { mMaxLineCount = value; }
    }

    public int spacingX
    {
        get { return mSpacingX; }
        set { mSpacingX = value; }
    }

    /// <summary>
    /// Loads the label's settings into the text layout; nothing is laid out here.
    /// </summary>
    public void UpdateNGUIText()
    {
    }

    public string GetUrlAtPosition(Vector3 worldPos)
    {
        return null;
    }

    public string GetUrlAtPosition(Vector2 worldPos)
    {
        return null;
    }

    public bool Wrap(string text, out string final)
    {
        return Wrap(text, out final, 1000000);
    }

    public bool Wrap(string text, out string final, int height)
    {
        final = text ?? string.Empty;
        return true;
    }
}

public class UIRoot : MonoBehaviour
{
}

/// <summary>
/// The camera that draws the NGUI layer; the first one enabled becomes currentCamera.
/// </summary>
public class UICamera : MonoBehaviour
{
    public static Camera currentCamera;

    private void OnEnable()
    {
        if (currentCamera == null)
        {
            currentCamera = GetComponent<Camera>();
        }
    }

    private void OnDisable()
    {
        if (currentCamera != null && currentCamera == GetComponent<Camera>())
        {
            currentCamera = null;
        }
    }
}
