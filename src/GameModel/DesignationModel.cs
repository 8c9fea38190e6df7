using System.Collections.Generic;

namespace GameModel
{
    /// <summary>
    /// The player's charm (total and level) and owned designations, filled by the designation
    /// query response and the designation push.
    /// </summary>
    public class DesignationModel : ModelData
    {
        public long m_nCharmExp = 0;
        public int m_nCharmLevel = 0;
        public List<protocol.DesignationInfo> m_listDesignation = new List<protocol.DesignationInfo>();

        public void SetCharmExp(long charmExp)
        {
            m_nCharmExp = charmExp;
        }

        public void SetCharmLevel(int charmLevel)
        {
            m_nCharmLevel = charmLevel;
        }

        /// <summary>
        /// Full list from the query response; replaces what was held.
        /// </summary>
        public void SetDesignationInfo(List<protocol.DesignationInfo> designation)
        {
            m_listDesignation.Clear();
            if (designation != null)
            {
                m_listDesignation.AddRange(designation);
            }
        }

        /// <summary>
        /// The push carries the current list too.
        /// </summary>
        public void UpdateDesignationInfoNtf(List<protocol.DesignationInfo> designation)
        {
            SetDesignationInfo(designation);
        }

        public override void Clear()
        {
            m_nCharmExp = 0;
            m_nCharmLevel = 0;
            m_listDesignation.Clear();
        }
    }
}
