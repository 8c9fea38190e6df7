using System.Collections.Generic;
using JalreRia;

namespace GameModel
{
    /// <summary>
    /// Share activities: whether the player shared this week, and the share promotion activities
    /// built from the server config and refreshed from the per-activity progress.
    /// </summary>
    public class ShareModel : ModelData
    {
        public bool m_bWeekShared = false;
        private List<ShareActivityInfo> m_listActivity = new List<ShareActivityInfo>();

        public void SetWeekShareState(bool bShared)
        {
            m_bWeekShared = bShared;
        }

        /// <summary>
        /// Rebuilds the activity list from the config; progress comes with RefreshActivity.
        /// </summary>
        public void InitActivity(List<protocol.SharePromotionActivityConfig> configs)
        {
            m_listActivity.Clear();
            if (configs == null)
                return;
            for (int i = 0; i < configs.Count; i++)
            {
                m_listActivity.Add(new ShareActivityInfo(configs[i]));
            }
        }

        public void RefreshActivity(List<protocol.SharePromotionActivityInfo> infos)
        {
            if (infos == null)
                return;
            for (int i = 0; i < infos.Count; i++)
            {
                for (int j = 0; j < m_listActivity.Count; j++)
                {
                    if (m_listActivity[j].id == infos[i].id)
                    {
                        m_listActivity[j].Refresh(infos[i]);
                    }
                }
            }
        }

        /// <summary>
        /// A reward was claimed: every activity that could be claimed is marked done locally until
        /// the next refresh from the server.
        /// </summary>
        public void GetRewardDone()
        {
            for (int i = 0; i < m_listActivity.Count; i++)
            {
                if (m_listActivity[i].CanGet())
                {
                    m_listActivity[i].GetRewardDone();
                }
            }
        }

        public override void Clear()
        {
            m_bWeekShared = false;
            m_listActivity.Clear();
        }
    }
}
