/*
 * Keeps one group's copies in copyDic, keyed by copy id and fed by server notices. Each AddData
 * overload makes a new group object, stores it through the ref argument and hands the notice to
 * the matching UpdateData. UpdateData merges copies in place: unseen ids are created, known ones
 * are overwritten, and ids absent from the notice stay. Normal, elite and nightmare notices also
 * replace the reward chest list, while guild notices store GuildCopyData entries and leave the
 * chest list alone. The query methods scan copyDic on each call.
 */
using System.Collections.Generic;
using protocol;

namespace GameData
{
    /// <summary>
    /// One PvE group (chapter): its copies by copy id, the star chests already taken, and how many
    /// copies are open. Built from the normal, elite, nightmare and guild copy notices.
    /// </summary>
    public class GroupItemData
    {
        public int groupId;
        /// <summary>
        /// Values are CopyData or, for guild groups, GuildCopyData; this class adds or replaces
        /// entries but has no path that removes them.
        /// </summary>
        public Dictionary<int, CopyData> copyDic = new Dictionary<int, CopyData>();
        public List<GroupReward> rewardchest = new List<GroupReward>();

        public int openCount
        {
            // Counts every stored copy, so it equals GetCopyDataCount.
            get { return copyDic.Count; }
        }

        #region build and update
        public static void AddData(PlayerCopyInfo data, ref GroupItemData gdata)
        {
            // Whatever object gdata held is dropped, not updated; the caller keeps the new
            // instance.
            gdata = new GroupItemData();
            gdata.groupId = data.groupid;
            gdata.UpdateData(data);
        }

        public static void AddData(EliteTeamInfo data, ref GroupItemData gdata)
        {
            gdata = new GroupItemData();
            gdata.groupId = data.group_id;
            gdata.UpdateData(data);
        }

        public static void AddData(NightmareTeamInfo data, ref GroupItemData gdata)
        {
            gdata = new GroupItemData();
            gdata.groupId = data.group_id;
            gdata.UpdateData(data);
        }

        public static void AddData(GuildGroupInfo data, ref GroupItemData gdata)
        {
            gdata = new GroupItemData();
            gdata.groupId = data.id;
            gdata.UpdateData(data);
        }

        public static void AddData(int groupId, int copyId, int dayProgress, ref GroupItemData gdata)
        {
            gdata = new GroupItemData();
            gdata.groupId = groupId;
            // A group built from a progress push starts with isLoop false and progress at 0.
            gdata.UpdateSingleGuildCopyData(groupId, copyId, dayProgress, false);
        }

        public void UpdateData(PlayerCopyInfo data)
        {
            UpdateCopies(data.copy_list, data.rewardchest);
        }

        public void UpdateData(EliteTeamInfo data)
        {
            UpdateCopies(data.copy_list, data.rewardchest);
        }

        public void UpdateData(NightmareTeamInfo data)
        {
            UpdateCopies(data.copy_list, data.rewardchest);
        }

        public void UpdateData(GuildGroupInfo data)
        {
            foreach (var copy in data.copy_list)
            {
                GuildCopyData guildCopy = GetOrAddGuildCopy(copy.copy_id);
                guildCopy.progress = copy.progress;
                guildCopy.dayProgress = copy.day_progress;
                guildCopy.isLoop = copy.is_loop;
                // Cleared before refilling so the list mirrors the notice; null rewards leave it
                // empty.
                guildCopy.rewardIndexList.Clear();
                if (copy.rewards != null)
                    guildCopy.rewardIndexList.AddRange(copy.rewards);
            }
        }

        /// <summary>
        /// A guild copy's progress changed (progress push).
        /// </summary>
        public void UpdateSingleGuildCopyData(int groupId, int copyId, int dayProgress, bool isloop)
        {
            GuildCopyData guildCopy = GetOrAddGuildCopy(copyId);
            // Only the group id, day progress and loop flag are written; progress and rewards keep
            // their earlier values.
            guildCopy.groupId = groupId;
            guildCopy.dayProgress = dayProgress;
            guildCopy.isLoop = isloop;
        }

        private void UpdateCopies(List<CopyLevelItem> copies, List<GroupReward> rewards)
        {
            foreach (var copy in copies)
            {
                CopyData copyData = GetOrAddCopy(copy.copyid);
                copyData.SetLevelInfo(copy.copy_level, copy.star, copy.times);
                copyData.bThreeStarRewardGetted = copy.three_star_reward;
            }
            // Runs even when the copy list is empty, so the chest list always reflects the latest
            // notice.
            SetRewardChest(rewards);
        }

        private void SetRewardChest(List<GroupReward> rewards)
        {
            rewardchest.Clear();
            if (rewards != null)
                rewardchest.AddRange(rewards);
        }

        private CopyData GetOrAddCopy(int copyId)
        {
            CopyData copy;
            if (!copyDic.TryGetValue(copyId, out copy))
            {
                copy = new CopyData();
                copy.groupId = groupId;
                copy.copyId = copyId;
                copyDic.Add(copyId, copy);
            }
            return copy;
        }

        private GuildCopyData GetOrAddGuildCopy(int copyId)
        {
            CopyData copy;
            copyDic.TryGetValue(copyId, out copy);
            // A plain CopyData already stored under this id is not converted: it is replaced by a
            // new GuildCopyData, and its level info is not carried over.
            GuildCopyData guildCopy = copy as GuildCopyData;
            if (guildCopy == null)
            {
                guildCopy = new GuildCopyData();
                guildCopy.groupId = groupId;
                guildCopy.copyId = copyId;
                copyDic[copyId] = guildCopy;
            }
            return guildCopy;
        }
        #endregion

        #region queries
        public void GetCopyData(int copyId, out CopyData data)
        {
            // data is null when the copy id is unknown.
            copyDic.TryGetValue(copyId, out data);
        }

        public int GetCopyDataCount()
        {
            return copyDic.Count;
        }

        /// <summary>
        /// The copy with the highest id, the furthest one reached in the group; null if none.
        /// </summary>
        public CopyData GetLastCopyData()
        {
            CopyData last = null;
            foreach (CopyData copy in copyDic.Values)
            {
                // Picks by id, not by insertion order; ids 101, 103, 102 give the copy with id
                // 103.
                if (last == null || copy.copyId > last.copyId)
                    last = copy;
            }
            return last;
        }

        /// <summary>
        /// Highest copy id opened on that level; 0 if none.
        /// </summary>
        public int GetLastCopyID(NewCopyLevel level)
        {
            int lastID = 0;
            foreach (CopyData copy in copyDic.Values)
            {
                // Copies not above the current best are skipped, so the result is the highest id
                // that has a level entry equal to level. With copy 3 on level 1 only and copy 5 on
                // level 2, level 1 gives 3.
                if (copy.copyId <= lastID)
                    continue;
                for (int i = 0; i < copy.copyLevelInfos.Count; i++)
                {
                    if (copy.copyLevelInfos[i].copyLevel == (int)level)
                    {
                        lastID = copy.copyId;
                        break;
                    }
                }
            }
            return lastID;
        }

        /// <summary>
        /// Stars won on that level over all copies of the group.
        /// </summary>
        public int GetStarNum(NewCopyLevel level)
        {
            int starNum = 0;
            foreach (CopyData copy in copyDic.Values)
            {
                // Each copy reports its own stars for the level; the sum covers stored copies
                // only.
                starNum += copy.GetStarLevel(level);
            }
            return starNum;
        }

        public bool HasGiveReward(int index, int level)
        {
            for (int i = 0; i < rewardchest.Count; i++)
            {
                // A chest counts as taken only when both index and level match one entry.
                if (rewardchest[i].index == index && rewardchest[i].level == level)
                    return true;
            }
            return false;
        }
        #endregion
    }
}
