using System.Collections.Generic;
using protocol;

namespace GameModel
{
    /// <summary>
    /// Offline (async) PK state: the player's info and rank, the opponents offered and the
    /// battle reports. Each part arrives in its own notice.
    /// </summary>
    public class OfflinePkInfo
    {
        public int nMyRank = 0;
        public AsyncInfo asyncInfo = null;
        public List<AsyncPlayer> listPlayer = new List<AsyncPlayer>();
        public List<AsyncReport> listReport = new List<AsyncReport>();

        public void UpdateData(AsyncInfo data)
        {
            asyncInfo = data;
            nMyRank = data.rank;
        }

        public void UpdateData(List<AsyncPlayer> data)
        {
            listPlayer.Clear();
            listPlayer.AddRange(data);
        }

        public void UpdateData(List<AsyncReport> data)
        {
            listReport.Clear();
            listReport.AddRange(data);
        }
    }
}
