using System.Collections.Generic;

namespace GameData
{
    /// <summary>
    /// A guild copy: the guild's progress on it (10000 is cleared), today's progress, whether it
    /// loops, and which progress rewards the player took.
    /// </summary>
    public class GuildCopyData : CopyData
    {
        public const int FINISHED_PROGRESS = 10000;

        public int progress = 0;
        public int dayProgress = 0;
        public bool isLoop = false;
        public List<int> rewardIndexList = new List<int>();

        public bool IsCopyFinished()
        {
            return progress >= FINISHED_PROGRESS;
        }

        public bool IsCopyNotAttack()
        {
            return progress <= 0;
        }

        public bool HaveGetCopyRewardByIndex(int index)
        {
            return rewardIndexList.Contains(index);
        }
    }
}
