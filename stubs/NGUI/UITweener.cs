// Stand-in for NGUI (Tasharen Entertainment): UITweener, TweenAlpha, TweenPosition.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a value from its start (factor 0) to its end (factor 1) over duration seconds of real
/// time while enabled, forwards or in reverse. On reaching the end it disables itself and runs the
/// finished callbacks.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;

    [NonSerialized] private float m_Factor;
    [NonSerialized] private int m_Direction = 1;
    [NonSerialized] private List<Action> m_OnFinished = new List<Action>();

    public void AddOnFinished(Action callback)
    {
        if (callback != null)
        {
            m_OnFinished.Add(callback);
        }
    }

    public void PlayForward()
    {
        m_Direction = 1;
        enabled = true;
    }

    public void PlayReverse()
    {
        m_Direction = -1;
        enabled = true;
    }

    /// <summary>
    /// Goes back to the start of the current direction and shows that value.
    /// </summary>
    public void ResetToBeginning()
    {
        m_Factor = m_Direction > 0 ? 0f : 1f;
        Sample(m_Factor);
    }

    protected abstract void Sample(float factor);

    private void Update()
    {
        float step = duration > 0f ? Time.unscaledDeltaTime / duration : 1f;
        m_Factor = Mathf.Clamp01(m_Factor + m_Direction * step);
        Sample(m_Factor);
        bool done = m_Direction > 0 ? m_Factor >= 1f : m_Factor <= 0f;
        if (!done)
        {
            return;
        }
        enabled = false;
        foreach (Action callback in m_OnFinished.ToArray())
        {
            callback();
        }
    }
}

/// <summary>
/// Fades the alpha of the widget on its GameObject from from to to.
/// </summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Sample(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.alpha = Mathf.Lerp(from, to, factor);
        }
    }
}

/// <summary>
/// Moves the local position of its transform from from to to.
/// </summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }
}
