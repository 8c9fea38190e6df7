using System.Collections.Generic;

namespace GameModel
{
    /// <summary>
    /// Activity (campaign) counters the server reports after login: how many times each activity
    /// has been played.
    /// </summary>
    public class ActivityModel : ModelData
    {
        public List<protocol.CampaignNumInfo> m_listActiveInfo = new List<protocol.CampaignNumInfo>();

        public void refreshActiveActivityInfo(List<protocol.CampaignNumInfo> infos)
        {
            m_listActiveInfo.Clear();
            if (infos != null)
                m_listActiveInfo.AddRange(infos);
        }

        public override void Clear()
        {
            m_listActiveInfo.Clear();
        }
    }
}
