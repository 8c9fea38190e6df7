/*
 * Keeps the client-side state for achievements, active-degree reward tiers and buddy dispatch
 * tasks. Initialize reads the static tables once: active-degree rows are grouped into up to six
 * slots, and buddy task descriptions are parsed into entityAchievementDict. Server messages then
 * refresh this state. UpdateData splits an AchievementList into five per-category dictionaries,
 * each rebuilt through AchievementData.AddData and reordered by ItemSort; UpdateActiveDegree picks
 * each slot's row by player level and marks claimed ones; UpdateBuddyTask replaces the task lists.
 * AchievementData and the condition classes below turn table strings split on ';' and '|' into
 * typed progress targets, which GetValue reads back.
 */
using System.Collections.Generic;
using protocol;
using JalreRia;
using GameData;
using GameSystemManager;
using Tableload;

namespace GameModel
{
    /// <summary>
    /// The Update methods overwrite the dictionaries and lists held here, while the getters only
    /// read them and return null or false when an id is absent.
    /// </summary>
    public class AchievementModel : ModelData
    {
        /// <summary>
        /// The five category dictionaries below are keyed by achievement aid. Each is cleared and
        /// refilled by its Update method and then replaced by the new instance that ItemSort
        /// returns. Because ItemSort also empties the old instance, a reference taken earlier goes
        /// stale and empty.
        /// </summary>
        public Dictionary<int, AchievementData> dayAchieveDict;
        public Dictionary<int, AchievementData> challengeAchieveDict;
        public Dictionary<int, AchievementData> growUpAchievementDict;
        public Dictionary<int, AchievementData> pkAchievementDict;
        public Dictionary<int, AchievementData> septAwardDict;  // 军团宣言奖励的成就数据

        /// <summary>
        /// Keyed by TaskId and filled only by ParseEntityAchievement; a later table row with the
        /// same TaskId overwrites an earlier one.
        /// </summary>
        public Dictionary<int, AchievementBuddyData> entityAchievementDict; // 配置表的加载数据

        public List<AchievementBuddyCanGet> m_NowCanGetBuddyList;           // 当前可接任务
        public List<AchievementBuddyGet> m_NowGetedBuddyList;                 // 当前进行中的任务
        public long TaskNextFreshTime = 0;                  // 下次刷新时间
        public int TaskCount = 0;     // 当前任务数量
        /// <summary>
        /// Copied from task_refresh_count on each UpdateBuddyTask; nothing else in this class
        /// changes it.
        /// </summary>
        public int nCurBuddyTaskRefreshCount = 0;

        public const byte MAX_ACTIVEDEGREE_NUM = 6;//最大成就活跃档位（包括日，每周）
        /// <summary>
        /// Maps a group index to every row of that group. The index is the position of a key in the
        /// active-degree table's enumeration (0 to 5), not the key itself. UpdateActiveDegree picks
        /// one of these rows per group.
        /// </summary>
        private Dictionary<int, List<ActiveDegreeData>> m_allDegreeDic = new Dictionary<int, List<ActiveDegreeData>>();
        public List<ActiveDegreeData> dayActiveDegreeList = new List<ActiveDegreeData>();
        public List<ActiveDegreeData> weekActiveDegreeList = new List<ActiveDegreeData>();
        /// <summary>
        /// Six slots, one per group, each holding the row currently in force. ParseData seeds a
        /// slot with the last row of its group, and UpdateActiveDegree replaces it by player level.
        /// Slots past the number of table groups stay null.
        /// </summary>
        private ActiveDegreeData[] m_activeDegreeList;

        /// <summary>
        /// Four slots whose bHasGiveOut flags are matched against claimed point values by
        /// UpdatePointRewardHasGetList.
        /// </summary>
        private TurnplateRewardItem[] m_bHasGetList;
        private const byte MAX_POINT_BOX_NUM = 4;//成就满意度奖励数量

        /// <summary>
        /// Status codes carried in AchievementInfo.sta. Three of the Update methods rewrite DONE to
        /// -1, a value outside this enum, so finished entries sort after NOT_FINISH.
        /// </summary>
        public enum state : int
        {
            NOT_FINISH = 0,
            CAN_DRAW = 1,
            DONE = 2
        }

        /// <summary>
        /// Creates every collection empty and allocates the fixed-size slot arrays with default
        /// elements.
        /// </summary>
        public AchievementModel()
        {
            dayAchieveDict = new Dictionary<int, AchievementData>();
            challengeAchieveDict = new Dictionary<int, AchievementData>();
            growUpAchievementDict = new Dictionary<int, AchievementData>();
            pkAchievementDict = new Dictionary<int, AchievementData>();
            septAwardDict = new Dictionary<int, AchievementData>();
            entityAchievementDict = new Dictionary<int, AchievementBuddyData>();
            m_NowCanGetBuddyList = new List<AchievementBuddyCanGet>();
            m_NowGetedBuddyList = new List<AchievementBuddyGet>();

            m_activeDegreeList = new ActiveDegreeData[MAX_ACTIVEDEGREE_NUM];
            m_bHasGetList = new TurnplateRewardItem[MAX_POINT_BOX_NUM];
        }

        /// <summary>
        /// Looks only in challengeAchieveDict and returns null when the id is absent.
        /// </summary>
        public AchievementData GetAchieveData(int id)
        {
            AchievementData ad;
            challengeAchieveDict.TryGetValue(id, out ad);
            return ad;
        }

        /// <summary>
        /// Returns false when the id is missing from challengeAchieveDict.
        /// </summary>
        public bool IsFinishedAchieve(int id)
        {
            bool ret = false;
            AchievementData ad;
            challengeAchieveDict.TryGetValue(id, out ad);
            if (ad != null)
            {
                if (ad.status == (int)state.DONE)
                    ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Looks in dayAchieveDict, which UpdateData fills from achievement_schedule_list; returns
        /// null when the id is absent.
        /// </summary>
        public AchievementData GetRewardAchieveData(int id)
        {
            AchievementData ad;
            dayAchieveDict.TryGetValue(id, out ad);

            return ad;
        }

        /// <summary>
        /// Scans every in-progress task's buddy_list for the net id. Returns true at the first
        /// match, and false when no task is running.
        /// </summary>
        public bool IsBuddyInTask(long netid)
        {
            for (int i = 0; i < m_NowGetedBuddyList.Count; ++i)
            {
                if (m_NowGetedBuddyList[i].buddy_list.Contains(netid))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Time left until the next buddy-task refresh, clamped at 0. Example: next refresh 1000
        /// and TimeStamp 400 give 600; TimeStamp 1200 gives 0.
        /// </summary>
        public long GetLeftTime()
        {
            if (TaskNextFreshTime <= TimeUtil.TimeStamp)
                return 0;
            return TaskNextFreshTime - TimeUtil.TimeStamp;
        }

        /// <summary>
        /// Replaces the buddy-task state wholesale from a BuddyTask message. The counters are
        /// overwritten and both lists cleared before refilling, so entries absent from the message
        /// disappear.
        /// </summary>
        public void UpdateBuddyTask(BuddyTask data)
        {
            TaskNextFreshTime = data.task_next_refresh_time;
            TaskCount = data.task_count;
            nCurBuddyTaskRefreshCount = data.task_refresh_count;

            m_NowCanGetBuddyList.Clear();
            m_NowGetedBuddyList.Clear();

            // A null task_list leaves the available-task list empty rather than keeping old
            // entries, because the clear above already ran.
            if (data.task_list != null)
            {
                for (int i = 0; i < data.task_list.Count; ++i)
                {
                    AchievementBuddyCanGet record = new AchievementBuddyCanGet();
                    record.gridID = data.task_list[i].grid_id;
                    record.taskID = data.task_list[i].task_id;

                    m_NowCanGetBuddyList.Add(record);
                }
            }

            if (data.task_on_list != null)
            {
                for (int i = 0; i < data.task_on_list.Count; ++i)
                {
                    AchievementBuddyGet record = new AchievementBuddyGet();
                    record.buddy_list = data.task_on_list[i].buddy_list;
                    record.task_id = data.task_on_list[i].task_id;
                    record.task_index = data.task_on_list[i].task_index;
                    record.task_start_time = data.task_on_list[i].task_start_time;

                    m_NowGetedBuddyList.Add(record);
                }
            }
        }

        /// <summary>
        /// Parses the active-degree table, then the buddy task table, and returns true
        /// unconditionally.
        /// </summary>
        public override bool Initialize()
        {
            ParseData();
            ParseEntityAchievement();
            return true;
        }

        /// <summary>
        /// Rebuilds the active-degree groups from the table. Each key of the table's dictionary
        /// becomes one group, numbered by enumeration order rather than by key value.
        /// </summary>
        private void ParseData()
        {
            dayActiveDegreeList.Clear();
            weekActiveDegreeList.Clear();
            m_allDegreeDic.Clear();

            Dictionary<int, List<StrucCTblAchievementActiveDegree>>.Enumerator iter = tablemgr.Instance.g_oTblAchievementActiveDegree.m_hTblAchievementActiveDegree.GetEnumerator();
            int nGroup = 0;
            // tempData carries the last row built. A group with no rows therefore gets the
            // previous group's last row, or this blank object for the first group.
            ActiveDegreeData tempData = new ActiveDegreeData();
            while (iter.MoveNext())
            {
                // Only six groups fit in m_activeDegreeList, so any later keys are ignored.
                if (nGroup >= MAX_ACTIVEDEGREE_NUM)
                    break;
                int nNum = 0;
                for (; nNum < iter.Current.Value.Count; ++nNum)
                {
                    ActiveDegreeData data = new ActiveDegreeData();
                    // Table ids and types are narrowed to byte here; UpdateActiveDegree later
                    // compares id against the int values the server sends.
                    data.id = (byte)iter.Current.Value[nNum].m_nID;
                    data.type = (byte)iter.Current.Value[nNum].m_nType;
                    data.activeDegree = iter.Current.Value[nNum].m_nNeedActiveDegree;
                    data.level = iter.Current.Value[nNum].m_nLevel;
                    data.rewards = RewardData.GetListItems(iter.Current.Value[nNum].m_strReward);
                    // Every row starts unclaimed; UpdateActiveDegree sets the real flags.
                    data.bHasGet = false;

                    if (m_allDegreeDic.ContainsKey(nGroup))
                    {
                        m_allDegreeDic[nGroup].Add(data);
                    }
                    else
                    {
                        m_allDegreeDic.Add(nGroup, new List<ActiveDegreeData> { data });
                    }

                    
                    tempData = data;
                }

                // Until a level is known, a slot shows the last row of its group. Example: a group
                // with rows at levels 1, 10 and 20 starts with the level-20 row.
                m_activeDegreeList[nGroup] = tempData;
                nGroup += 1;
            }
        }

        /// <summary>
        /// Builds one AchievementBuddyData per buddy task row. Condition and reward strings use '|'
        /// between pairs and ';' between key and value. Each pair becomes a dictionary entry, and a
        /// repeated key keeps the last value.
        /// </summary>
        private void ParseEntityAchievement()
        {
            Dictionary<int, StrucCTblBuddyTaskDesc>.Enumerator iter = tablemgr.Instance.g_oTblBuddyTaskDesc.m_hTblBuddyTaskDesc.GetEnumerator();
            while (iter.MoveNext())
            {
                AchievementBuddyData data = new AchievementBuddyData();
                data.TaskId = iter.Current.Value.m_nTaskID;
                data.strName = iter.Current.Value.m_strName;
                data.strDesc = iter.Current.Value.m_strDesc;
                data.nType = iter.Current.Value.m_nType;
                data.nBuddyCount = iter.Current.Value.m_nBuddyCount;
                data.nStar = iter.Current.Value.m_nStarLevel;
                // String.Split never returns null and yields at least one element, so this guard
                // always passes. Example: "1;5|2;10" gives {1:5, 2:10}.
                string[] strinfoarr = iter.Current.Value.m_strCondition.Split('|');
                int nlen = 0, i = 0;
                if (strinfoarr != null && strinfoarr.Length > 0)
                {
                    nlen = strinfoarr.Length;
                    for (i = 0; i < nlen; i++)
                    {
                        string[] substrarr = strinfoarr[i].Split(';');
                        // Each pair needs at least two ';'-separated parts; fields beyond the
                        // second are ignored.
                        data.dictCondition[int.Parse(substrarr[0])] = int.Parse(substrarr[1]);
                    }
                }

                data.nConsumeTime = iter.Current.Value.m_nConsumeTime;
                strinfoarr = iter.Current.Value.m_strReward.Split('|');
                if (strinfoarr != null && strinfoarr.Length > 0)
                {
                    nlen = strinfoarr.Length;
                    for (i = 0; i < nlen; i++)
                    {
                        string[] substrarr = strinfoarr[i].Split(';');
                        data.dictReward[int.Parse(substrarr[0])] = int.Parse(substrarr[1]);
                    }
                }

                entityAchievementDict[data.TaskId] = data;
            }
        }

        /// <summary>
        /// True when any slot has reached its threshold and is still unclaimed. Rows of type 0
        /// compare with the player's daily active value; every other type compares with the weekly
        /// value. Example: a daily value of 60 against a type-0 row needing 50, with bHasGet false,
        /// returns true.
        /// </summary>
        public bool CanDrawReward()
        {
            if(m_activeDegreeList != null)
            {
                for(int i = 0; i < m_activeDegreeList.Length; i++)
                {
                    if(m_activeDegreeList[i].type == 0)//日
                    {
                        if (playerData.GetPlayerAttrInt(PlayerAttrID.PLAYER_ATTR_ACTIVEDAY) >= m_activeDegreeList[i].activeDegree && !m_activeDegreeList[i].bHasGet)
                            return true;
                    }
                    else//周
                    {
                        if (playerData.GetPlayerAttrInt(PlayerAttrID.PLAYER_ATTR_ACTIVEWEEK) >= m_activeDegreeList[i].activeDegree && !m_activeDegreeList[i].bHasGet)
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null when the task id has no table row.
        /// </summary>
        public AchievementBuddyData GetAchievementBuddyData(int taskid)
        {
            if (entityAchievementDict.ContainsKey(taskid))
                return entityAchievementDict[taskid];

            return null;
        }

        /// <summary>
        /// Returns null for an index outside 0..5; an index in range can still return null when the
        /// table had fewer groups.
        /// </summary>
        public ActiveDegreeData GetActiveDegreeData(int nIndex)
        {
            if (nIndex < 0 || nIndex >= MAX_ACTIVEDEGREE_NUM)
                return null;

            return m_activeDegreeList[nIndex];
        }

        /// <summary>
        /// Routes each server list to its category: schedule to dayAchieveDict, challenge to
        /// challengeAchieveDict, development to growUpAchievementDict, pk to pkAchievementDict and
        /// crusade to septAwardDict. A null list leaves its dictionary untouched, because each
        /// Update method returns before clearing.
        /// </summary>
        public void UpdateData(AchievementList dataList)
        {
            List<AchievementInfo> arg = dataList.achievement_schedule_list;
            UpdateRewardAchievements(arg);
            arg = dataList.achievement_challenge_list;
            UpdateAchievements(arg);
            arg = dataList.achievement_development_list;
            UpdateGrowUpAchievements(arg);
            arg = dataList.achievement_pk_list;
            UpdatePKAchievements(arg);
            arg = dataList.achievement_crusade_list;
            UpdateSeptAward(arg);
        }

        /// <summary>
        /// 竞技场
        /// </summary>
        public void UpdatePKAchievements(List<AchievementInfo> arg)
        {
            // Unlike the day, challenge and grow-up updates, this one does not rewrite DONE to -1.
            // ItemSort therefore drops finished PK entries unless their table tab type is 10.
            if (arg == null) return;
            pkAchievementDict.Clear();
            int ts = 0;
            AchievementData data;
            for (int i = 0; i < arg.Count; i++)
            {
                ts = arg[i].aid;
                // The dictionary was just cleared, so a hit here only happens when the same aid
                // appears twice in one message; the later entry's status and count then win.
                pkAchievementDict.TryGetValue(ts, out data);
                if (data == null)
                {
                    AchievementData.AddData(arg[i], out data);
                    pkAchievementDict.Add(ts, data);
                }
                else
                {
                    data.UpdateData(arg[i]);
                }
            }
            pkAchievementDict = ItemSort(pkAchievementDict);
        }

      
        /// <summary>
        /// Linear search that returns the first entry, in dictionary enumeration order, whose table
        /// period string equals strPeriod; returns null when none match.
        /// </summary>
        public AchievementData GetPKAchievementData(string strPeriod)
        {
            AchievementData ret = null;
            Dictionary<int, AchievementData>.Enumerator iter = pkAchievementDict.GetEnumerator();
            while(iter.MoveNext())
            {
                if(iter.Current.Value.tblData.m_strPeriod == strPeriod)
                {
                    ret = iter.Current.Value;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Same rebuild pattern as the PK update, except that a DONE status is rewritten to -1
        /// before sorting. Finished entries therefore survive ItemSort's DONE filter and sort after
        /// unfinished ones.
        /// </summary>
        public void UpdateGrowUpAchievements(List<AchievementInfo> arg)
        {
            if (arg == null) return;
            growUpAchievementDict.Clear();
            int id;
            AchievementData data;
            for (int i = 0; i < arg.Count; i++)
            {
                id = arg[i].aid;
                growUpAchievementDict.TryGetValue(id, out data);
                if (data == null)
                {
                    AchievementData.AddData(arg[i], out data);
                    growUpAchievementDict.Add(id, data);
                }
                else
                {
                    data.UpdateData(arg[i]);
                }
                // Example: statuses 1, 2 and 0 become 1, -1 and 0, and ItemSort then orders them
                // 1, 0, -1.
                if (data.status == (int)state.DONE)
                {
                    data.status = -1;
                }
            }
            growUpAchievementDict = ItemSort(growUpAchievementDict);
        }

        /// <summary>
        /// Challenge counterpart of the grow-up update; DONE becomes -1 here too, so these entries
        /// are kept and placed last.
        /// </summary>
        public void UpdateAchievements(List<AchievementInfo> arg)
        {
            if (arg == null) return;
            challengeAchieveDict.Clear();
            int id;
            AchievementData data;
            for (int i = 0; i < arg.Count; i++)
            {
                id = arg[i].aid;
                challengeAchieveDict.TryGetValue(id, out data);
                if (data == null)
                {
                    AchievementData.AddData(arg[i], out data);
                    challengeAchieveDict.Add(id, data);
                }
                else
                {
                    data.UpdateData(arg[i]);
                }
                if (data.status == (int)state.DONE)
                {
                    data.status = -1;
                }
            }
            challengeAchieveDict = ItemSort(challengeAchieveDict);
        }

        /// <summary>
        /// Crusade-list rebuild. Like the PK update it keeps DONE, so ItemSort removes finished
        /// entries whose tab type is not 10.
        /// </summary>
        public void UpdateSeptAward(List<AchievementInfo> arg)
        {
            if (arg == null) return;
            septAwardDict.Clear();
            int id;
            AchievementData data;
            for (int i = 0; i < arg.Count; i++)
            {
                id = arg[i].aid;
                septAwardDict.TryGetValue(id, out data);
                if (data == null)
                {
                    AchievementData.AddData(arg[i], out data);
                    septAwardDict.Add(id, data);
                }
                else
                {
                    data.UpdateData(arg[i]);
                }
            }
            septAwardDict = ItemSort(septAwardDict);
        }

        /// <summary>
        /// Schedule-list rebuild into dayAchieveDict; DONE is rewritten to -1, so finished entries
        /// stay and sort last.
        /// </summary>
        public void UpdateRewardAchievements(List<AchievementInfo> arg)
        {
            if (arg == null) return;
            dayAchieveDict.Clear();
            int id;
            AchievementData data;
            for (int i = 0; i < arg.Count; i++)
            {
                id = arg[i].aid;
                dayAchieveDict.TryGetValue(id, out data);
                if (data == null)
                {
                    AchievementData.AddData(arg[i], out data);
                    dayAchieveDict.Add(id, data);
                }
                else
                {
                    data.UpdateData(arg[i]);
                }
                if (data.status == (int)state.DONE)
                {
                    data.status = -1;
                }
            }
            dayAchieveDict = ItemSort(dayAchieveDict);
        }

        /// <summary>
        /// 成就排序
        /// </summary>
        /// <param name="dataDict"></param>
        /// <returns></returns>
        private Dictionary<int, AchievementData> ItemSort(Dictionary<int, AchievementData> dataDict)
        {
            //排序
            List<KeyValuePair<int, AchievementData>> infoList = new List<KeyValuePair<int, AchievementData>>(dataDict);
            // Sort order is higher status first, then lower sortId, then lower id. Example:
            // (status 1, sortId 5) precedes (status 0, sortId 1), and two status-0 entries that
            // share sortId 3 fall back to id 12 before id 40.
            infoList.Sort(delegate (KeyValuePair<int, AchievementData> s1, KeyValuePair<int, AchievementData> s2)
            {
                AchievementData data1 = s1.Value;
                AchievementData data2 = s2.Value;

                if (data1.status > data2.status)
                {
                    return -1;
                }
                else if (data1.status < data2.status)
                {
                    return 1;
                }

                if( data1.sortId < data2.sortId)
                {
                    return -1;
                }
                else if(data1.sortId > data2.sortId)
                {
                    return 1;
                }

                if (data1.id < data2.id)
                {
                    return -1;
                }
                else if (data1.id == data2.id)
                {
                    return 0;
                }
                return 1;
            });
            // Clear empties the dictionary object passed in, which is the same instance the
            // caller's field held. A fresh dictionary is then built and returned for the caller to
            // assign.
            dataDict.Clear();//先清空
            dataDict = new Dictionary<int, AchievementData>();//重新赋值
            //过滤去掉已完成
            foreach (KeyValuePair<int, AchievementData> item in infoList)
            {
                // Entries with table tab type 10 are always kept; otherwise a DONE status drops
                // the entry. A status already rewritten to -1 is not DONE and passes.
                if (item.Value.tblData.m_nTabType == 10)//大活动永久保留
                {
                }
                else if (item.Value.status == (int)state.DONE)//成就活动
                {
                    continue;//成就已完成
                }
                dataDict.Add(item.Key, item.Value);
            }
            return dataDict;
        }

        /// <summary>
        /// For each group, chooses the row that matches the player's active-degree level, then
        /// marks claimed rows from the server's list of claimed ids. A null list returns before any
        /// slot changes.
        /// </summary>
        public void UpdateActiveDegree(List<int> list)//活跃
        {
            if (list == null) return;

            int count = list.Count;
            int nIndex = -1;
            int nGridLevel = playerData.GetPlayerAttrInt(PlayerAttrID.PLAYER_ATTR_ACTIVEDEGREELEVEL);

            foreach (KeyValuePair<int, List<ActiveDegreeData>> pair in m_allDegreeDic)
            {
                nIndex = -1;
                // The scan stops at the first row whose level exceeds the player's, so the result
                // is the last row of the leading run that fits. Example: levels 1, 10 and 20 with
                // player level 15 give index 1.
                for (int i = 0; i < pair.Value.Count; ++i)
                {
                    if (nGridLevel >= pair.Value[i].level)
                    {
                        // nIndex is reset per group. If the first row of a group is already
                        // above the player's level, the group's first row is used.
                        nIndex = i;
                        continue;
                    }
                    else
                        break;//后续都不管了
                    
                }

                // Example: levels 1, 10 and 20 with player level 0 leave nIndex at -1, and the
                // level-1 row is used.
                if (nIndex < 0)
                    nIndex = 0;
                // The slot receives the same object stored in m_allDegreeDic, so the bHasGet flags
                // set below are also visible through that dictionary.
                m_activeDegreeList[pair.Key] = pair.Value[nIndex];
            }
            

            // Each of the six slots is reset to unclaimed and set again only if its id appears in
            // the list. Example: list [3, 7] marks the slots whose row ids are 3 and 7.
            for (byte i = 0; i < MAX_ACTIVEDEGREE_NUM; ++i)
            {
                m_activeDegreeList[i].bHasGet = false;
                for (int j = 0; j < count; j++)
                {
                    if (m_activeDegreeList[i].id == list[j])
                        m_activeDegreeList[i].bHasGet = true;
                }
            }
        }

        /// <summary>
        /// Resets each of the four point slots and marks it given out when its nNeedPoint appears
        /// in the list; a null list leaves the flags unchanged.
        /// </summary>
        public void UpdatePointRewardHasGetList(List<int> list)
        {
            if (list == null) return;
            int count = list.Count;
            for (byte i = 0; i < MAX_POINT_BOX_NUM; ++i)
            {
                m_bHasGetList[i].bHasGiveOut = false;
                for (int j = 0; j < count; j++)
                {
                    if (m_bHasGetList[i].nNeedPoint == list[j])
                        m_bHasGetList[i].bHasGiveOut = true;
                }
            }
        }

        /// <summary>
        /// Looked up on every access, so it follows whatever player model ModelLayer holds at that
        /// moment.
        /// </summary>
        private PlayerModel playerData
        {
            get { return ModelLayer.Instance.playerModel; }
        }
    }

    /// <summary>
    /// One active-degree tier row. activeDegree is the threshold compared in CanDrawReward, level
    /// is the minimum player level used by UpdateActiveDegree, and type 0 means daily while any
    /// other value means weekly.
    /// </summary>
    public class ActiveDegreeData
    {
        public byte id;
        public byte type;
        public int activeDegree;
        public int level;
        public List<ItemData> rewards;
        public bool bHasGet;
    }

    /// <summary>
    /// One achievement as the client sees it: server progress (status and count) joined with its
    /// table row, reward items and parsed conditions.
    /// </summary>
    public class AchievementData : System.IComparable
    {
        public int id;
        public int status;
        public int count;
        public int sortId;

        public StrucCTblAchievement tblData;
        public ItemData showItem;
        public List<ItemData> rewards;
        public List<AchieveConditionData> conditions;

        /// <summary>
        /// Refreshes only server progress; the table data, rewards and conditions keep the values
        /// set by AddData.
        /// </summary>
        public void UpdateData(AchievementInfo arg)
        {
            status = arg.sta;
            count = arg.count;
        }

        /// <summary>
        /// Builds an entry from a server record and its table row. When the table has no row for
        /// the aid, an error is logged and outdata is null.
        /// </summary>
        public static void AddData(AchievementInfo arg, out AchievementData outdata)
        {
            AchievementData target = new AchievementData();
            int aid = arg.aid;
            target.id = aid;
            target.status = arg.sta;
            target.count = arg.count;

            StrucCTblAchievement tbl = tablemgr.Instance.g_oTblAchievement.Get(aid);
            if (tbl == null)
            {
                LSLog.LogError(string.Format("ahievement.txt have no this AchievementID:{0}", aid));
                outdata = null;
                return;
            }
            target.tblData = tbl;
            RewardData rewardData = DataLayer.Instance.rewardData;
            // showItem and rewards come from table strings through RewardData's static helpers;
            // sortId becomes ItemSort's second sort key.
            target.showItem = RewardData.GetItemData(tbl.m_strShow);
            target.rewards = RewardData.GetListItems(tbl.m_strPrize);
            target.sortId = tbl.m_nSortID;

            // The table type decides which condition parser applies: copy types read three
            // condition columns, the others one. The parsers return null for the string "0", and
            // that null is still added, so the list can hold null entries. Types not named below
            // leave the list empty.
            target.conditions = new List<AchieveConditionData>();
            AchieveConditionData condition;
            //解析Codition条件数据
            switch ((eAchieveType)tbl.m_nType)
            {
                case eAchieveType.TYPE_COPY:
                case eAchieveType.Type_PassNightmareCopy://噩梦秘境
                    AchieveCopyConditionData.AddData(tbl.m_strCondition1,out condition);
                    target.conditions.Add(condition);
                    AchieveCopyConditionData.AddData(tbl.m_strCondition2,out condition);
                    target.conditions.Add(condition);
                    AchieveCopyConditionData.AddData(tbl.m_strCondition3,out condition);
                    target.conditions.Add(condition);
                    break;
                case eAchieveType.TYPE_SP:
                case eAchieveType.TYPE_BUDDYLEVEL:  //武将等级
                case eAchieveType.Type_AccessoryQuilty:
                case eAchieveType.Type_WingQuilty:
                    AchieveThreeParameterConditionData.AddData(tbl.m_strCondition1, out condition);
                    target.conditions.Add(condition);
                    break;
                case eAchieveType.TYPE_ARENA:  //竞技场章节数             
                case eAchieveType.TYPE_SKILL:
                case eAchieveType.TYPE_BUYTHEW:
                case eAchieveType.TYPE_BUYGOLD:
                case eAchieveType.TYPE_OFFICIALLEVEL:
                case eAchieveType.TYPE_USE_ANYCOPYITEM:
                case eAchieveType.TYPE_PASSTEAMCOPY:
                case eAchieveType.TYPE_OFFICIALLPRICE:
                case eAchieveType.TYPE_TREASURE:
                case eAchieveType.TYPE_FAIRYLAND:
                case eAchieveType.TYPE_LEVELTEAM:
                case eAchieveType.TYPE_ASYNCPK:
                case eAchieveType.TYPE_ANY_PVM:
                case eAchieveType.TYPE_ELITE:
                case eAchieveType.Type_RunningHero:
                case eAchieveType.Type_NightMareCopy:
                case eAchieveType.Type_DanQi:
                case eAchieveType.Type_FightSoulAwake:
                case eAchieveType.Type_SendPower:
                case eAchieveType.Type_BuddyTupo:
                case eAchieveType.Type_BuddyAwakeRune:
                case eAchieveType.Type_TreasureCount:
                case eAchieveType.Type_ELITE_TEAM:
                case eAchieveType.Type_GuildDonate:
                case eAchieveType.Type_GuildExpedition:
                case eAchieveType.Type_AnySecretArea:
                case eAchieveType.Type_Moba3v3:
                case eAchieveType.Type_HelpBattle:
                    AchieveTimesConditionData.AddData(tbl.m_strCondition1, out condition);
                    target.conditions.Add(condition);
                    break;
                case eAchieveType.TYPE_ITEM:
                    AchieveItemConditionData.AddData(tbl.m_strCondition1, out condition);
                    target.conditions.Add(condition);
                    break;
                case eAchieveType.TYPE_QH:
                    AchieveQHConditionData.AddData(tbl.m_strCondition1, out condition);
                    target.conditions.Add(condition);
                    break;
                case eAchieveType.TYPE_STONE_LEVEL:
                    AchieveStoneLevelConditionData.AddData(tbl.m_strCondition1, out condition);
                    target.conditions.Add(condition);
                    break;
                case eAchieveType.TYPE_JINJIE:
                case eAchieveType.TYPE_EquipAddStar:
                case eAchieveType.TYPE_STRENGTHEN:// 品质；星级；等级x件
                    AchieveThreeParameterConditionData.AddData(tbl.m_strCondition1, out condition);
                    target.conditions.Add(condition);
                    break;
                case eAchieveType.TYPE_SECTION:
                    AchieveTimesConditionData.AddData(tbl.m_strCondition1, out condition);
                    target.conditions.Add(condition);
                    break;
                case eAchieveType.TYPE_LEVEL:
                case eAchieveType.Type_AsyncPkRank:
                    AchieveLevelConditionData.AddData(tbl.m_strCondition1, out condition);
                    target.conditions.Add(condition);
                    break;
                case eAchieveType.TYPE_BUDDY:
                    AchieveBuddyConditionData.AddData(tbl.m_strCondition1, out condition);
                    target.conditions.Add(condition);
                    break;
                case eAchieveType.TYPE_CARD:
                    AchieveCardConditionData.AddData(tbl.m_strCondition1, out condition);
                    target.conditions.Add(condition);
                    break;
                default:
                    break;
            }

            outdata = target;
        }

        /// <summary>
        /// Higher status first, then lower id; unlike ItemSort, this ignores sortId. Example:
        /// status 1 with id 9 precedes status 0 with id 2.
        /// </summary>
        public int CompareTo(object data)
        {
            AchievementData thiz = this;
            AchievementData other = (AchievementData)data;

            if (thiz.status > other.status)
            {
                return -1;
            }
            else if (thiz.status < other.status)
            {
                return 1;
            }
            else if (thiz.id < other.id)
            {
                return -1;
            }
            else if (thiz.id == other.id)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Reads the type from the table again by id instead of using tblData; returns None when
        /// the id has no row.
        /// </summary>
        public eAchieveType GetAchieveType()
        {
            StrucCTblAchievement tbl = tablemgr.Instance.g_oTblAchievement.Get(id);
            if (tbl != null)
            {
                return (eAchieveType)tbl.m_nType;
            }
            return eAchieveType.None;
        }

        // 条件类型的特殊处理，将当前进度返回，目前只可以返回数值类型的进度
        private float GetValue<T>()  where T :AchieveConditionData
        {
            // Only the first condition is read; if it is null or of another class, the progress
            // value is 0.
            T conditionData = conditions[0] as T;
            if (conditionData != null)
                return conditionData.value;

            return 0;
        }
        /// <summary>
        /// Maps the table type to the condition class AddData used for it and returns that
        /// condition's value. TYPE_SECTION, TYPE_OFFICIALLPRICE and Type_AsyncPkRank are parsed by
        /// AddData yet return 0 here, and unlisted types fall through to the default 0.
        /// </summary>
        public float GetValue()
        {
            switch ((eAchieveType)tblData.m_nType)
            {
                case eAchieveType.TYPE_COPY:
                    return GetValue<AchieveCopyConditionData>();
                case eAchieveType.TYPE_ITEM:
                    return GetValue<AchieveItemConditionData>();
                case eAchieveType.TYPE_QH:
                    return GetValue<AchieveQHConditionData>();
                case eAchieveType.TYPE_STONE_LEVEL:
                    return GetValue<AchieveStoneLevelConditionData>();
                case eAchieveType.TYPE_JINJIE:
                case eAchieveType.TYPE_EquipAddStar:
                case eAchieveType.TYPE_STRENGTHEN:
                    return GetValue<AchieveThreeParameterConditionData>();
                case eAchieveType.TYPE_SP:
                case eAchieveType.TYPE_BUDDYLEVEL:  //武将等级
                case eAchieveType.Type_AccessoryQuilty:
                case eAchieveType.Type_WingQuilty:
                    return GetValue<AchieveThreeParameterConditionData>();
                case eAchieveType.TYPE_BUDDY:
                    return GetValue<AchieveBuddyConditionData>();
                case eAchieveType.TYPE_LEVEL:
                    return GetValue<AchieveLevelConditionData>();
                case eAchieveType.TYPE_CARD:
                    return GetValue<AchieveCardConditionData>();
				case eAchieveType.TYPE_PLAYER:
                case eAchieveType.TYPE_ROBBERY:
                case eAchieveType.TYPE_GUILD:
                case eAchieveType.TYPE_FRIEND:
                case eAchieveType.TYPE_THEW:
                case eAchieveType.TYPE_OFFICIALLPRICE:
                case eAchieveType.TYPE_SECTION:
                case eAchieveType.Type_AsyncPkRank:
                case eAchieveType.Type_SecretArea:
                    return 0;
                case eAchieveType.TYPE_ARENA:  //竞技场章节数                
                case eAchieveType.TYPE_SKILL:
                case eAchieveType.TYPE_BUYTHEW:
                case eAchieveType.TYPE_BUYGOLD:
                case eAchieveType.TYPE_OFFICIALLEVEL:
                case eAchieveType.TYPE_USE_ANYCOPYITEM:
                case eAchieveType.TYPE_PASSTEAMCOPY:
                case eAchieveType.TYPE_TREASURE:
                case eAchieveType.TYPE_FAIRYLAND:
                case eAchieveType.TYPE_LEVELTEAM:
                case eAchieveType.TYPE_ASYNCPK:
                case eAchieveType.TYPE_ANY_PVM:
                case eAchieveType.TYPE_ELITE:
                case eAchieveType.Type_RunningHero:
                case eAchieveType.Type_NightMareCopy:
                case eAchieveType.Type_DanQi:
                case eAchieveType.Type_FightSoulAwake:
                case eAchieveType.Type_SendPower:
                case eAchieveType.Type_BuddyTupo:
                case eAchieveType.Type_BuddyAwakeRune:
                case eAchieveType.Type_TreasureCount:
                case eAchieveType.Type_ELITE_TEAM:
                case eAchieveType.Type_GuildDonate:
                case eAchieveType.Type_GuildExpedition:
                case eAchieveType.Type_AnySecretArea:
                case eAchieveType.Type_Moba3v3:
                    return GetValue<AchieveTimesConditionData>();
                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// Parses a copy condition whose fields are ';'-separated; the first field picks the layout of
    /// the rest.
    /// </summary>
    public class AchieveCopyConditionData : AchieveConditionData
    {
        public static void AddData(string strInfo,out AchieveConditionData outdata)
        {
            // The literal "0" marks an empty condition column and produces null instead of an
            // object.
            if (strInfo == "0")
            {
                outdata = null;
                return;
            }
            AchieveCopyConditionData target = new AchieveCopyConditionData();
            string[] substr = strInfo.Split(';');
            target.type = int.Parse(substr[0]);
            // Example: "1;3;12;2;5" gives groupId 3, copyId 12, level 2 and value 5. Types 6 to 8
            // add a targetId before the value, type 11 has only level and value, type 139 has no
            // value, and any other type sets only type.
            switch (target.type)
            {
                case 1:         
                case 2:
                case 3:
                case 4:
                case 9:
                case 10:
                    target.groupId = int.Parse(substr[1]);
                    target.copyId = int.Parse(substr[2]);
                    target.level = int.Parse(substr[3]);
                    target.value = float.Parse(substr[4]);
                    break;
                case 5:
                    target.groupId = int.Parse(substr[1]);
                    target.copyId = int.Parse(substr[2]);
                    target.level = int.Parse(substr[3]);
                    // Type 5's fifth field lists hero ids joined by '|', which stays whole after
                    // the ';' split. Example: "5;3;12;2;101|102" gives heroIds [101, 102].
                    substr = substr[4].Split('|');
                    target.heroIds = new List<int>();
                    for(int i=0;i<substr.Length;i++)
                        target.heroIds.Add(int.Parse(substr[i]));
                    break;
                case 6:
                case 7:
                case 8:
                    target.groupId = int.Parse(substr[1]);
                    target.copyId = int.Parse(substr[2]);
                    target.level = int.Parse(substr[3]);
                    target.targetId = int.Parse(substr[4]);
                    target.value = float.Parse(substr[5]);
                    break;
                case 11:
                    target.level = int.Parse(substr[1]);
                    target.value = float.Parse(substr[2]);
                    break;
                case 139://噩梦远征需要根据小关卡ID区分
                    target.groupId = int.Parse(substr[1]);
                    target.copyId = int.Parse(substr[2]);
                    target.level = int.Parse(substr[3]);
                    break;
            }
            outdata = target;
        }

        public int groupId = 0;
        public int copyId = 0;
        public int level = 0;
        public int targetId = 0;
        public List<int> heroIds = null;
    }

    /// <summary>
    /// Count-style condition in the form "type;value" or "type;x;value", where the middle field is
    /// skipped. Example: "4;8;20" gives type 4 and value 20; any other field count leaves only the
    /// defaults.
    /// </summary>
    public class AchieveTimesConditionData : AchieveConditionData
    {
        public static void AddData(string strInfo, out AchieveConditionData outdata)
        {
            if (strInfo == "0")
            {
                outdata = null;
                return;
            }
            AchieveTimesConditionData target = new AchieveTimesConditionData();
            string[] substr = strInfo.Split(';');
            if (substr.Length == 2)
            {
                target.type = int.Parse(substr[0]);
                target.value = int.Parse(substr[1]);
            }
            else if (substr.Length == 3)
            {
                target.type = int.Parse(substr[0]);
                target.value = int.Parse(substr[2]);
            }

            outdata = target;
        }
    }

    /// <summary>
    /// Parses "type;value" with an optional third field as level. Example: "2;5;30" gives type 2,
    /// value 5 and level 30; with only two fields, level stays 0.
    /// </summary>
    public class AchieveThreeParameterConditionData : AchieveConditionData
    {
        public static void AddData(string strInfo, out AchieveConditionData outdata)
        {
            if (strInfo == "0")
            {
                outdata = null;
                return;
            }
            AchieveThreeParameterConditionData target = new AchieveThreeParameterConditionData();
            string[] substr = strInfo.Split(';');
            target.type = int.Parse(substr[0]);
            target.value = int.Parse(substr[1]);
            if (substr.Length == 3)
            {
                target.level = int.Parse(substr[2]);
            }
            outdata = target;
        }

        public int level = 0;
    }

    /// <summary>
    /// Parses "type;item_id;value" with all three fields required. Example: "1;1001;10" gives
    /// item_id 1001 and value 10.
    /// </summary>
    public class AchieveItemConditionData : AchieveConditionData
    {
        public static void AddData(string strInfo, out AchieveConditionData outdata)
        {
            if (strInfo == "0")
            {
                outdata = null;
                return;
            }
            AchieveItemConditionData target = new AchieveItemConditionData();
            string[] substr = strInfo.Split(';');
            target.type = int.Parse(substr[0]);
            target.item_id = int.Parse(substr[1]);
            target.value = int.Parse(substr[2]);
            outdata = target;
        }

        public int item_id = 0;
    }

    /// <summary>
    /// Parses "type;value"; any fields after the second are ignored.
    /// </summary>
    public class AchieveQHConditionData : AchieveConditionData
    {
        public static void AddData(string strInfo, out AchieveConditionData outdata)
        {
            if (strInfo == "0")
            {
                outdata = null;
                return;
            }
            AchieveQHConditionData target = new AchieveQHConditionData();
            string[] substr = strInfo.Split(';');
            target.type = int.Parse(substr[0]);
            target.value = int.Parse(substr[1]);
            outdata = target;
        }
    }

    /// <summary>
    /// Uses the same "type;value" layout as the QH parser, and the "0" string likewise yields null.
    /// </summary>
    public class AchieveXilianConditionData : AchieveConditionData
    {
        public static void AddData(string strInfo, out AchieveConditionData outdata)
        {
            if (strInfo == "0")
            {
                outdata = null;
                return;
            }
            AchieveXilianConditionData target = new AchieveXilianConditionData();
            string[] substr = strInfo.Split(';');
            target.type = int.Parse(substr[0]);
            target.value = int.Parse(substr[1]);
            outdata = target;
        }
    }
}
