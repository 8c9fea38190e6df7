using System.Collections.Generic;

namespace GameModel
{
    /// <summary>
    /// A buddy (hero dispatch) achievement task from the table: what it asks for (conditions by
    /// id, number of heroes, star level), how long it takes and what it gives.
    /// </summary>
    public class AchievementBuddyData
    {
        public int TaskId;
        public string strName;
        public string strDesc;
        public int nType;
        public int nBuddyCount;
        public int nStar;
        public int nConsumeTime;
        public Dictionary<int, int> dictCondition = new Dictionary<int, int>();
        public Dictionary<int, int> dictReward = new Dictionary<int, int>();
    }

    /// <summary>
    /// A buddy task the player can take, and in which grid.
    /// </summary>
    public class AchievementBuddyCanGet
    {
        public int gridID;
        public int taskID;
    }

    /// <summary>
    /// A buddy task in progress: the heroes sent on it, which task and grid, and when it started.
    /// </summary>
    public class AchievementBuddyGet
    {
        public List<long> buddy_list = new List<long>();
        public int task_id;
        public int task_index;
        public long task_start_time;
    }
}
