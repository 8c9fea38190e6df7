using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Rates the device once: a GPU score and plane from the graphics device and the processor,
    /// and from the score a quality level 0 (low) .. 3 (very high), which GraphicsQualityConfig
    /// uses when the player has chosen none. A stored "QualityLevelOverride" preference (0..3)
    /// wins over the rating.
    /// </summary>
    public class QualityLevelCheck
    {
        private static QualityLevelCheck s_Instance;

        public static QualityLevelCheck Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new QualityLevelCheck();
                    s_Instance.Check();
                }
                return s_Instance;
            }
        }

        private int m_nQualityLevel = 1;
        private int m_nQualityPlane = 0;
        private int m_nQualityScore = 0;

        private void Check()
        {
            // A device without a real GPU ("Null Device") rates as plane 0.
            bool bNullGpu = string.IsNullOrEmpty(SystemInfo.graphicsDeviceName) || SystemInfo.graphicsDeviceName == "Null Device";
            m_nQualityPlane = bNullGpu ? 0 : 1;
            m_nQualityScore = SystemInfo.processorCount * 100 + m_nQualityPlane * 400;

            if (m_nQualityScore >= 1200)
                m_nQualityLevel = 3;
            else if (m_nQualityScore >= 800)
                m_nQualityLevel = 2;
            else if (m_nQualityScore >= 400)
                m_nQualityLevel = 1;
            else
                m_nQualityLevel = 0;

            int nOverride = PlayerPrefs.GetInt("QualityLevelOverride", -1);
            if (nOverride >= 0 && nOverride <= 3)
                m_nQualityLevel = nOverride;
        }

        public int GetQualityLevel()
        {
            return m_nQualityLevel;
        }

        public int GetQualityPlane()
        {
            return m_nQualityPlane;
        }

        public int GetQualityScore()
        {
            return m_nQualityScore;
        }
    }
}
