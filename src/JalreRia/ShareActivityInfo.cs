/*
 * Client-side state for one share promotion activity. Display fields come from the config at
 * construction, and progress fields come from the server through Refresh.
 */
using protocol;

namespace JalreRia
{
    public class ShareActivityInfo
    {
        public int id;
        public string bgUrl;
        public string bgUrl2;
        public string tabName;
        public string startTime;
        public string endTime;
        public int finishCount;
        public int progress;
        public int taskId;

        /// <summary>
        /// Claimable only when progress is 1 and finishCount is 0; after GetRewardDone this returns
        /// false and IsDone returns true.
        /// </summary>
        public bool CanGet()
        {
            return progress == 1 && finishCount == 0;
        }

        public bool IsDone()
        {
            return finishCount == 1;
        }

        public void GetRewardDone()
        {
            finishCount = 1;
            progress = 1;
        }

        public ShareActivityInfo(SharePromotionActivityConfig config)
        {
            id = config.id;
            bgUrl = config.share_url;
            bgUrl2 = config.share_reward_url;
            tabName = config.tab_name;
            startTime = config.start_time;
            endTime = config.end_time;
        }

        public void Refresh(SharePromotionActivityInfo serverInfo)
        {
            // Only the first task of the server info is read; a null info or an empty task list
            // leaves the previous values unchanged.
            if (serverInfo != null && serverInfo.tasks != null && serverInfo.tasks.Count > 0)
            {
                SharePromotionActivityTaskInfo info = serverInfo.tasks[0];
                finishCount = info.finish_count;
                progress = info.progress;
                taskId = info.task_id;
            }
        }
    }
}
