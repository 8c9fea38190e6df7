using System.Collections.Generic;

namespace GameData
{
    /// <summary>
    /// One copy of a PvE group as the server reports it: the entry of each difficulty level the
    /// player opened (copyLevelInfos) and the entry of the group's own level (levelInfo).
    /// </summary>
    public class CopyData
    {
        public int groupId;
        public int copyId;
        public sLevelInfo levelInfo;
        public List<sLevelInfo> copyLevelInfos = new List<sLevelInfo>();
        public bool bThreeStarRewardGetted = false;

        /// <summary>
        /// Sets the entry of one level; the first entry (or one matching the group's level) is
        /// also levelInfo.
        /// </summary>
        public void SetLevelInfo(int copyLevel, int star, int times)
        {
            sLevelInfo info = new sLevelInfo();
            info.copyLevel = copyLevel;
            info.star = star;
            info.times = times;
            info.bActive = true;

            bool bReplaced = false;
            for (int i = 0; i < copyLevelInfos.Count; i++)
            {
                if (copyLevelInfos[i].copyLevel == copyLevel)
                {
                    copyLevelInfos[i] = info;
                    bReplaced = true;
                    break;
                }
            }
            if (!bReplaced)
                copyLevelInfos.Add(info);

            if (copyLevelInfos.Count == 1 || levelInfo.copyLevel == copyLevel)
                levelInfo = info;
        }

        /// <summary>
        /// Whether the reward for three stars on the copy has been taken.
        /// </summary>
        public bool IsThreeStarRewardGetted()
        {
            return bThreeStarRewardGetted;
        }

        /// <summary>
        /// Number of stars won on a level: the stars are bits of the star value.
        /// </summary>
        public int GetStarLevel(int star)
        {
            int count = 0;
            while (star > 0)
            {
                count += star & 1;
                star >>= 1;
            }
            return count;
        }

        public int GetStarLevel(NewCopyLevel level)
        {
            for (int i = 0; i < copyLevelInfos.Count; i++)
            {
                if (copyLevelInfos[i].copyLevel == (int)level)
                    return GetStarLevel(copyLevelInfos[i].star);
            }
            return 0;
        }
    }
}
