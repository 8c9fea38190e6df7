namespace JalreRia
{
    /// <summary>
    /// Town scenario performances (short staged scenes): tells whether one is playing, which
    /// keeps the town from other scenario entries while it runs.
    /// </summary>
    public class ScenarioPerformManager
    {
        public bool bIsInPerform = false;
        private int m_nCurPerformId = 0;

        public bool Initialized()
        {
            bIsInPerform = false;
            m_nCurPerformId = 0;
            return true;
        }

        /// <summary>A performance counts as playing while it has an id.</summary>
        public void Update()
        {
            bIsInPerform = m_nCurPerformId != 0;
        }

        public void Finalized()
        {
            m_nCurPerformId = 0;
            bIsInPerform = false;
        }
    }
}
