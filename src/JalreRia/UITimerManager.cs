/*
 * Runs per-panel timers on real time. A UITimerNew registers itself with the UITimerManager
 * singleton when it is built, and Destroy unregisters it. Each frame UITimerManager.Update reads
 * the unscaled frame time, counts down the upload cooldown, and passes that time to each
 * registered set. Each set then fires the actions that are due. A set built before CreateInstance
 * is never registered and never runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Timers of one panel (UIBase.uiTimer): repeating or one-shot calls on unscaled time. The
    /// panel stops them when it hides and destroys them with itself; UITimerManager updates
    /// every live set.
    /// </summary>
    public class UITimerNew
    {
        /// <summary>
        /// fLeft counts down toward the next call. nRepeat holds the calls still to come, and a
        /// value of 0 or below repeats until stopped.
        /// </summary>
        private class TimerItem
        {
            public int nID;
            public float fInterval;
            public float fLeft;
            public int nRepeat;
            public System.Action action;
        }

        private readonly List<TimerItem> m_listTimer = new List<TimerItem>();
        private int m_nNextID = 1;
        private bool m_bDestroyed = false;

        public UITimerNew()
        {
            if (UITimerManager.Instance() != null)
                UITimerManager.Instance().Register(this);
        }

        /// <summary>
        /// Calls action every fInterval seconds, nRepeat times (0: until stopped); returns the id.
        /// </summary>
        public int AddTimer(float fInterval, System.Action action, int nRepeat = 1)
        {
            if (action == null || m_bDestroyed)
                return 0;
            TimerItem item = new TimerItem();
            item.nID = m_nNextID++;
            // A negative interval becomes 0. Then fLeft never rises above 0, so the action fires
            // on every Update.
            item.fInterval = Mathf.Max(0f, fInterval);
            item.fLeft = item.fInterval;
            item.nRepeat = nRepeat;
            item.action = action;
            m_listTimer.Add(item);
            return item.nID;
        }

        public void StopTimer(int nID)
        {
            m_listTimer.RemoveAll(t => t.nID == nID);
        }

        public void StopAll()
        {
            m_listTimer.Clear();
        }

        public void Update(float dt)
        {
            if (m_listTimer.Count == 0)
                return;
            // Works on a copy, so an action can add or stop timers without breaking the loop.
            TimerItem[] items = m_listTimer.ToArray();
            for (int i = 0; i < items.Length; ++i)
            {
                TimerItem item = items[i];
                item.fLeft -= dt;
                if (item.fLeft > 0f)
                    continue;
                // A timer fires at most once per Update, and the overshoot carries over. For
                // example, with an interval of 1, fLeft of 0.2 and dt of 0.5, fLeft goes to -0.3
                // and then to 0.7.
                item.fLeft += item.fInterval;
                // A one-shot timer (nRepeat 1) is removed before its action runs, so the action
                // can reuse its slot.
                if (item.nRepeat > 0 && --item.nRepeat == 0)
                    m_listTimer.Remove(item);
                item.action();
            }
        }

        public void Destroy()
        {
            m_listTimer.Clear();
            // After this, AddTimer returns 0 and adds nothing.
            m_bDestroyed = true;
            if (UITimerManager.Instance() != null)
                UITimerManager.Instance().Unregister(this);
        }
    }

    /// <summary>
    /// Updates the panel timers each frame and keeps the UI cooldowns that outlive a panel
    /// (video upload cooldown, counted down in seconds).
    /// </summary>
    public class UITimerManager
    {
        private static UITimerManager m_tSingleton = null;

        /// <summary>Seconds before the next video upload is allowed.</summary>
        public float _uploadVideoFileCDTime = 0f;

        private readonly List<UITimerNew> m_listTimer = new List<UITimerNew>();

        public static UITimerManager CreateInstance()
        {
            if (m_tSingleton == null)
                m_tSingleton = new UITimerManager();
            return m_tSingleton;
        }

        public static UITimerManager Instance()
        {
            return m_tSingleton;
        }

        public bool Initialized()
        {
            // Drops every registered set, so their timers stop running until those sets register
            // again.
            m_listTimer.Clear();
            _uploadVideoFileCDTime = 0f;
            return true;
        }

        public void Register(UITimerNew timer)
        {
            if (timer != null && !m_listTimer.Contains(timer))
                m_listTimer.Add(timer);
        }

        public void Unregister(UITimerNew timer)
        {
            m_listTimer.Remove(timer);
        }

        public void Update()
        {
            // Unscaled time keeps UI timers running while the game is paused or slowed.
            float dt = Time.unscaledDeltaTime;
            if (_uploadVideoFileCDTime > 0f)
                _uploadVideoFileCDTime = Mathf.Max(0f, _uploadVideoFileCDTime - dt);
            // Works on a copy, because a timer action may destroy a panel and unregister its set
            // mid-loop.
            UITimerNew[] timers = m_listTimer.ToArray();
            for (int i = 0; i < timers.Length; ++i)
                timers[i].Update(dt);
        }

        public void Destroy()
        {
            m_listTimer.Clear();
            // Instance() returns null after this, so new sets skip registration.
            m_tSingleton = null;
        }
    }
}
