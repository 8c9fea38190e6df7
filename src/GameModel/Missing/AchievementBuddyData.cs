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
}
