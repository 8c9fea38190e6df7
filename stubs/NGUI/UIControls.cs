// Stand-in for NGUI (Tasharen Entertainment): controls, grid, scroll view, wrap content, event listener, tools.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
}

public class UIToggle : MonoBehaviour
{
}

public class UISlider : MonoBehaviour
{
}

/// <summary>
/// The touch-event receiver of a GameObject; Get finds it or adds one.
/// </summary>
public class UIEventListener : MonoBehaviour
{
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }
}

/// <summary>
/// Lays its children out in cells of cellWidth by cellHeight, in rows of maxPerLine (0: one
/// row), skipping inactive children when hideInactive is set.
/// </summary>
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;
    public bool hideInactive = true;

    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        Transform t = transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf)
            {
                list.Add(child);
            }
        }
        return list;
    }

    public void Reposition()
    {
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            int x = maxPerLine > 0 ? i % maxPerLine : i;
            int y = maxPerLine > 0 ? i / maxPerLine : 0;
            Vector3 p = list[i].localPosition;
            list[i].localPosition = new Vector3(cellWidth * x, -cellHeight * y, p.z);
        }
    }
}

/// <summary>
/// Moves its panel's content along one axis. ResetPosition puts the content and the clip offset
/// back where they were when the scroll view started.
/// </summary>
public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal = 0,
        Vertical = 1,
        Unrestricted = 2,
        Custom = 3
    }

    public Movement movement = Movement.Horizontal;

    [System.NonSerialized] private bool m_HasStart;
    [System.NonSerialized] private Vector3 m_StartPosition;
    [System.NonSerialized] private Vector2 m_StartClipOffset;

    public UIPanel panel
    {
        get { return GetComponent<UIPanel>(); }
    }

    private void Start()
    {
        KeepStart();
    }

    private void KeepStart()
    {
        if (m_HasStart)
        {
            return;
        }
        m_HasStart = true;
        m_StartPosition = transform.localPosition;
        UIPanel p = panel;
        m_StartClipOffset = p != null ? p.clipOffset : Vector2.zero;
    }

    public void ResetPosition()
    {
        KeepStart();
        transform.localPosition = m_StartPosition;
        UIPanel p = panel;
        if (p != null)
        {
            p.clipOffset = m_StartClipOffset;
        }
    }
}

/// <summary>
/// Reuses a few child items for a long list; onInitializeItem fills an item for a list index.
/// </summary>
public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    public OnInitializeItem onInitializeItem;
}

public static class NGUITools
{
    /// <summary>
    /// The path of the object from its root, e.g. "Root/Panel/Label".
    /// </summary>
    public static string GetHierarchy(GameObject obj)
    {
        if (obj == null)
        {
            return string.Empty;
        }
        string path = obj.name;
        Transform t = obj.transform.parent;
        while (t != null)
        {
            path = t.name + "/" + path;
            t = t.parent;
        }
        return path;
    }
}

public static class NGUIMath
{
    /// <summary>
    /// Moves from towards to as a spring of the given strength does over deltaTime: the gap
    /// shrinks by the factor exp(-strength * deltaTime).
    /// </summary>
    public static float SpringLerp(float from, float to, float strength, float deltaTime)
    {
        float keep = Mathf.Exp(-strength * deltaTime);
        return to + (from - to) * keep;
    }

    /// <summary>
    /// Lets velocity decay as exp(-strength * t) over deltaTime; gives the distance covered in
    /// that time and leaves the slowed velocity in velocity.
    /// </summary>
    public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
    {
        if (strength <= 0f)
        {
            return velocity * deltaTime;
        }
        float keep = Mathf.Exp(-strength * deltaTime);
        Vector3 moved = velocity * ((1f - keep) / strength);
        velocity = velocity * keep;
        return moved;
    }
}
