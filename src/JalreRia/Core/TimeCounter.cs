using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Countdown in seconds. Update takes the frame time off and returns true once the time is
    /// used up; it keeps returning true until Reset starts a new countdown.
    /// </summary>
    public class TimeCounter
    {
        private float m_fLeftTime;

        public TimeCounter(float fTime = 0.0f)
        {
            Reset(fTime);
        }

        public void Reset(float fTime)
        {
            m_fLeftTime = fTime;
        }

        /// <summary>
        /// Counts down by the scaled frame time (Time.deltaTime).
        /// </summary>
        public bool Update()
        {
            return Step(Time.deltaTime);
        }

        /// <summary>
        /// Counts down by the real frame time (Time.unscaledDeltaTime), unaffected by pause or
        /// slow motion.
        /// </summary>
        public bool UnscaledUpdate()
        {
            return Step(Time.unscaledDeltaTime);
        }

        private bool Step(float fDelta)
        {
            if (m_fLeftTime > 0.0f)
                m_fLeftTime -= fDelta;
            return m_fLeftTime <= 0.0f;
        }
    }

    /// <summary>
    /// Countdown in calls. Update counts one call and returns true once the count is used up; it
    /// keeps returning true until Reset starts a new count.
    /// </summary>
    public class Counter
    {
        private int m_nLeftCount;

        public Counter(int nCount = 0)
        {
            Reset(nCount);
        }

        public void Reset(int nCount)
        {
            m_nLeftCount = nCount;
        }

        public bool Update()
        {
            if (m_nLeftCount > 0)
                m_nLeftCount--;
            return m_nLeftCount <= 0;
        }
    }
}
