/*
 * Holds the production activity configs the server sends; each update replaces the whole list, and
 * Clear empties it.
 */
using System.Collections.Generic;

namespace GameModel
{
    /// <summary>
    /// Production activities configured by the server.
    /// </summary>
    public class ProductEventData : ModelData
    {
        public List<protocol.ProductionActivityConfig> m_listConfig = new List<protocol.ProductionActivityConfig>();

        public void UpdateData(List<protocol.ProductionActivityConfig> data)
        {
            // Cleared before the null check, so a null update leaves an empty list rather than the
            // old configs.
            m_listConfig.Clear();
            if (data != null)
                m_listConfig.AddRange(data);
        }

        public override void Clear()
        {
            m_listConfig.Clear();
        }
    }
}
