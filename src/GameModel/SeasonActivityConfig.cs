/*
 * Models the season challenge: tasks, level rewards and an exchange store, each built from a
 * server definition record and then updated with per-player server state. At construction a task
 * parses its condition string into QuestProgressInfo steps. Refresh matches server progress to
 * those steps by id, and the task's state and sort key follow from the resulting finished and got
 * flags. Level rewards come in Free and Recharge kinds, and SeasonActivityRewardCollect pairs the
 * two for one level and passes lock and purchase state down to them. Store entries track purchases
 * against a per-item limit.
 */
using System;
using System.Collections.Generic;
using protocol;
using GameData;
using JalreRia;

namespace GameModel
{
    public class SeasonActivityTaskInfo : IComparable<SeasonActivityTaskInfo>
    {
        public int id { get; protected set; }
        public string name { get; protected set; }
        public string description { get; protected set; }
        public int conditionType { get; protected set; }
        public string condition { get; protected set; }
        public int openPlayerLv { get; protected set; }
        public bool isGot { get; protected set; }
        public bool isFinish { get; protected set; }
        public GoToUIPathParam goToParam { get; protected set; }

        public List<ItemDataStruct> rewardList { get; protected set; }
        public List<QuestProgressInfo> progressInfos { get; protected set; }

        // 赛季挑战任务类型
        public SeasonActTaskType type = SeasonActTaskType.None;

        // 免费/付费
        public SeasonActTaskSubType subType = SeasonActTaskSubType.Free;

        /// <summary>
        /// One Sorter is reused across CompareTo calls and is cleared at the start of each
        /// comparison, so rules never carry over.
        /// </summary>
        private GameData.Sorter sorter;

        public SeasonActivityTaskInfo(SeasonTreasureDataTask serverInfo)
        {
            id = serverInfo.id;
            name = serverInfo.name;
            description = serverInfo.description;
            type = (SeasonActTaskType)serverInfo.type;
            // subType decides whether the task depends on the season pass type; see CheckUnlock.
            subType = (SeasonActTaskSubType)serverInfo.task_type;
            condition = serverInfo.condition;
            conditionType = serverInfo.condition_type;
            openPlayerLv = serverInfo.level;

            goToParam = new GoToUIPathParam(serverInfo.jump_type);

            progressInfos = new List<QuestProgressInfo>();
            // progressInfos must exist before ParseCondition runs, because ParseCondition appends
            // to it.
            ParseCondition(conditionType, condition);
            rewardList = ItemDataStruct.ParseReward(serverInfo.reward);

            sorter = new GameData.Sorter();
        }

        public virtual void Refresh(SeasonTreasureTask serverData)
        {
            // Any positive finish_count from the server means the reward was already claimed.
            isGot = (serverData.finish_count > 0);
            // The flag starts true and any unfinished step clears it, so a task with no steps
            // counts as finished.
            isFinish = true;
            for (int a = 0; a < progressInfos.Count; a++)
            {
                QuestProgressInfo progressInfo = progressInfos[a];
                // Server entries are matched to steps by id. A step with no matching entry is
                // never refreshed, so it stays inactive and keeps the task unfinished. If several
                // entries share an id, the last one wins.
                for (int i = 0; i < serverData.progress.Count; i++)
                {
                    TaskProgress serverProgress = serverData.progress[i];
                    if (progressInfo.id == serverProgress.id)
                    {
                        progressInfo.Refresh(serverProgress);
                    }
                }

                if (!progressInfo.IsFinish())
                {
                    isFinish = false;
                }
            }
        }

        public virtual void SetGot()
        {
            isGot = true;
        }

        public bool CheckUnlock()
        {
            // Free tasks are always unlocked; other tasks unlock only when the season model's
            // current type is anything other than Free.
            return subType == SeasonActTaskSubType.Free || ModelLayer.Instance.seasonAvtModel.curType != SeasonType.Free;
        }

        public virtual eTaskState GetTaskState()
        {
            // Claimed takes precedence over finished, so a claimed task reports Got even though
            // its steps are also finished.
            if (isGot)
            {
                return eTaskState.Got;
            }
            else if (isFinish)
            {
                return eTaskState.Finish;
            }
            else
            {
                return eTaskState.NotFinish;
            }
        }

        /// <summary>
        /// The sort key is 0 for finished but unclaimed, 1 for in progress, 2 for claimed and 3 for
        /// locked. The lock check comes first, so a locked task gets 3 whatever its progress.
        /// </summary>
        public int GetSortId()
        {
            if (!CheckUnlock())
            {
                return 3;
            }

            if (isGot)
            {
                return 2;
            }
            else if (isFinish)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        //根据任务条件及类型解析条件值及条件完成形式
        void ParseCondition(int questType, string condition)
        {
            // The first three types ignore the condition and get a single step with target 1.
            // PASS_COPY_IN_TIME finishes when the value is at or below the target. Every type
            // listed in the switch shows its progress on a 0/1 scale.
            eActivityQuestType compareType = (eActivityQuestType)questType;
            string error = "";
            bool bNoCondition = false;
            eQuestProgressFinishType finishType = eQuestProgressFinishType.GreaterEqual;
            eQuestProgressType progressType = eQuestProgressType.Normal;
            switch (compareType)
            {
                case eActivityQuestType.PSSS_COPY_NO_WOUND:
                case eActivityQuestType.PVP_SECTION:
                case eActivityQuestType.ASYNC_RANK:
                    bNoCondition = true;
                    progressType = eQuestProgressType.Onece;
                    break;
                case eActivityQuestType.PASS_COPY_IN_TIME:
                    finishType = eQuestProgressFinishType.Less;
                    progressType = eQuestProgressType.Onece;
                    break;
                case eActivityQuestType.PVE_COMBO:
                case eActivityQuestType.PVP_WINS:
                    progressType = eQuestProgressType.Onece;
                    break;
                default:
                    break;
            }

            int intCondition = 0;
            // TryParse runs even when the condition is ignored; its result only decides the
            // plain-count branch.
            bool isIntCondition = int.TryParse(condition, out intCondition);
            if (bNoCondition) //无条件
            {
                // An ignored condition yields one step with id 0 and target 1.
                AddToProgressInfoList(0, 1, progressType, finishType);
            }
            else if (isIntCondition) //次数
            {
                // A bare integer such as "10" gives one step with id 0 and target 10.
                AddToProgressInfoList(0, intCondition, progressType, finishType);
            }
            else 
            {
                // Otherwise the string is a '|'-separated list of 'id;count' pairs, so
                // "101;3|102;5" gives step 101 with target 3 and step 102 with target 5. A
                // malformed pair still yields an entry, with 0 in each part that failed to parse.
                List<int[]> intList = ParseIntArrParamList(condition, '|', ';', ref error);
                for (int i = 0; i < intList.Count; i++)
                {
                    AddToProgressInfoList(intList[i], progressType, finishType);
                }
            }

            // error holds only the message from the last failing pair, and it is logged once
            // together with the quest type.
            if (!string.IsNullOrEmpty(error))
            {
                LSLog.LogError(error + " type:" + compareType.ToString());
            }
        }

        void AddToProgressInfoList(int id, int finishCount, eQuestProgressType progressType, eQuestProgressFinishType finishType)
        {
            QuestProgressInfo progressInfo = new QuestProgressInfo(id);
            progressInfo.SetFinishCount(finishCount);
            progressInfo.SetProgressType(progressType);
            progressInfo.SetFinishType(finishType);
            progressInfos.Add(progressInfo);
        }

        void AddToProgressInfoList(int[] param, eQuestProgressType progressType, eQuestProgressFinishType finishType)
        {
            // Only two-element arrays are accepted; anything else is dropped without logging.
            if (param == null || param.Length != 2)
            {
                return;
            }

            int id = param[0];
            int intCondition = param[1];

            AddToProgressInfoList(id, intCondition, progressType, finishType);
        }

        int[] ParseIntArrParam(string str, char separator, ref string error)
        {
            // The flag is set when the piece does not split into exactly two parts or either part
            // fails to parse, and a set flag causes the error message to be written.
            bool parseSuccess = false;
            int param1 = 0;
            int param2 = 0;
            string[] split = str.Split(separator);
            for (int i = 0; i < split.Length; i++)
            {
                if (split.Length == 2)
                {
                    if (!int.TryParse(split[0], out param1))
                        parseSuccess = true;
                    if (!int.TryParse(split[1], out param2))
                        parseSuccess = true;
                }
                else
                {
                    parseSuccess = true;
                }
            }

            if (parseSuccess)
                error = GetType().Name + " ParseIntArrParam() error : str=" + str + " separator=" + separator;

            // Always returns a two-element array, with 0 for any part that was missing or failed
            // to parse; for example, "7;x" gives [7, 0].
            return new int[] { param1, param2 };
        }

        List<int[]> ParseIntArrParamList(string str, char separator, char separator2, ref string error)
        {
            List<int[]> intArrList = new List<int[]>();
            // Each '|' piece becomes one pair, so an empty string still produces one entry, [0,
            // 0], from its single empty piece.
            string[] split = str.Split(separator);
            for (int i = 0; i < split.Length; i++)
            {
                intArrList.Add(ParseIntArrParam(split[i], separator2, ref error));
            }

            return intArrList;
        }

        public virtual bool IsShowInUI()
        {
            // Overridable visibility hook; the base task always reports true.
            return true;
        }

        /// <summary>
        /// Sums the displayed value of every step, so a one-shot step adds 0 or 1 and a finished
        /// step adds its target.
        /// </summary>
        public int GetCurrentValue()
        {
            int current = 0;
            for (int i = 0; i < progressInfos.Count; i++)
            {
                QuestProgressInfo info = progressInfos[i];
                current += info.GetCurrent();
            }

            return current;
        }

        /// <summary>
        /// The sum of the step targets, with each one-shot step counting as 1.
        /// </summary>
        public int GetFinishCount()
        {
            int count = 0;
            for (int i = 0; i < progressInfos.Count; i++)
            {
                QuestProgressInfo info = progressInfos[i];
                count += info.GetFinishCount();
            }

            return count;
        }

        public float GetProgress()
        {
            int current = 0;
            int finCount = 0;
            for (int i = 0; i < progressInfos.Count; i++)
            {
                QuestProgressInfo info = progressInfos[i];
                current += info.GetCurrent();
                finCount += info.GetFinishCount();
            }

            // The fallback divisor avoids division by zero when there are no steps. For example, 3
            // done out of 5 gives 0.6. Because finished steps are clamped, the ratio is exactly 1
            // once every step finishes.
            return 1.0f * current / (finCount <= 0 ? 0.0000001f : finCount);
        }

        public string GetProgressString()
        {
            // The prompt text is a format string that takes the current total and the target total
            // as its two arguments.
            return string.Format(PromptData.GetPrompt("SeasonActivityQuestProcess"), DataUtil.NumberParseToString(GetCurrentValue()), DataUtil.NumberParseToString(GetFinishCount()));
        }

        public int CompareTo(SeasonActivityTaskInfo other)
        {
            // Ordering uses the sort key first, then id. With a null other, no rules are added and
            // the result is whatever Sorter returns for an empty rule set.
            sorter.Clear();
            if (other != null)
            {
                sorter.AddSortRule<int>(GetSortId(), other.GetSortId(), true);
                sorter.AddSortRule<int>(id, other.id, true);
            }
            return sorter.DoSort();
        }
    }


    public class SeasonActivityRewardInfo
    {
        public int id { get; private set; }
        public eSeasonActivityRewardInfoType type { get; private set; }
        public bool isGot { get; private set; }
        public bool isLocked { get; private set; }
        public bool isBuy { get; private set; }
        public int openTreasureLv { get; private set; }
        public bool isBigShow { get; private set; }
        public int chosenId = 0;

        public List<ItemDataClass> rewardList { get; private set; }

        public eSeasonActivityRwdPreviewType previewType;

        public SeasonActivityRewardInfo(SeasonTreasureDataReward serverData)
        {
            id = serverData.id;
            // Only reward_level 1 marks the reward for prominent display.
            isBigShow = serverData.reward_level == 1;
            // is_cost is cast directly to the reward kind, Free or Recharge.
            type = (eSeasonActivityRewardInfoType)serverData.is_cost;
            openTreasureLv = serverData.level;
            rewardList = ItemDataClass.ParseReward(serverData.reward);
            previewType = (eSeasonActivityRwdPreviewType)serverData.display;
            // The preview setting flags which items are special: the first, the second, or all of
            // them. An index past the end of the list is left unflagged.
            if (previewType == eSeasonActivityRwdPreviewType.First && rewardList.Count > 0)
            {
                rewardList[0].SetSpecial(true);
            }
            else if (previewType == eSeasonActivityRwdPreviewType.Second && rewardList.Count > 1)
            {
                rewardList[1].SetSpecial(true);
            }
            else if (previewType == eSeasonActivityRwdPreviewType.All)
            {
                foreach (var item in rewardList)
                {
                    item.SetSpecial(true);
                }
            }
        }

        //可领取
        public bool IsCanReward()
        {
            // Recharge rewards also need isBuy set. Both kinds must be unclaimed and unlocked.
            if (type == eSeasonActivityRewardInfoType.Recharge)
            {
                return !isGot && !isLocked && isBuy;
            }
            return !isGot && !isLocked;
        }

        public void SetGot(bool b)
        {
            isGot = b;
        }

        /// <summary>
        /// isBuy defaults to true, so free rewards, which are set without it, are never blocked by
        /// purchase state.
        /// </summary>
        public void SetLockState(bool isLocked, bool isBuy = true)
        {
            this.isLocked = isLocked;
            this.isBuy = isBuy;
        }

        /// <summary>
        /// 预览时 用
        /// </summary>
        public List<ItemData> GetPreviewRewards()
        {
            // Mirrors the special flags set in the constructor. It returns all items, the single
            // item at index 0 or 1, or an empty list when that index is missing or the preview
            // type is none of these.
            if (previewType == eSeasonActivityRwdPreviewType.All)
            {
                return ItemData.GetItemDatas(rewardList);
            }
            else
            {
                List<ItemData> showRewards = new List<ItemData>();
                ItemData reward = null;
                if (previewType == eSeasonActivityRwdPreviewType.First)
                {
                    reward = GetRewardItemDataByIndex(0);
                }
                else if (previewType == eSeasonActivityRwdPreviewType.Second)
                {
                    reward = GetRewardItemDataByIndex(1);
                }
                if (reward != null)
                {
                    showRewards.Add(reward);
                }
                return showRewards;
            }
        }

        /// <summary>
        /// 第几个道具
        /// </summary>
        public ItemData GetRewardItemDataByIndex(int index)
        {
            // Returns null instead of throwing for an index past the end of the list.
            if (rewardList.Count > index)
            {
                return ItemData.GetItemData(rewardList[index]);
            }
            return null;
        }
    }


    public class SeasonActivityRewardCollect : IComparable<SeasonActivityRewardCollect>
    {
        public bool isLocked { get; private set; }
        public int lv { get; private set; }
        /// <summary>
        /// Each level holds at most one reward of each kind; a later SetData of the same kind
        /// replaces the earlier one.
        /// </summary>
        SeasonActivityRewardInfo freeRewardInfo;
        SeasonActivityRewardInfo rechargeRewardInfo;

        Sorter m_sorter;


        public SeasonActivityRewardCollect(int lv)
        {
            m_sorter = new Sorter();
            this.lv = lv;
        }

        public void SetData(SeasonActivityRewardInfo info)
        {
            if (info.type == eSeasonActivityRewardInfoType.Recharge)
            {
                rechargeRewardInfo = info;
            }
            else
            {
                freeRewardInfo = info;
            }
        }

        /// <summary>
        /// The level lock applies to both rewards, but only the Recharge one receives isRecharge as
        /// its purchase flag; the free one keeps the default of true.
        /// </summary>
        public void SetLockState(bool isLocked, bool isRecharge)
        {
            this.isLocked = isLocked;
            if (freeRewardInfo != null)
            {
                freeRewardInfo.SetLockState(isLocked);
            }
            if (rechargeRewardInfo != null)
            {
                rechargeRewardInfo.SetLockState(isLocked, isRecharge);
            }
        }

        /// <summary>
        /// Returns null when this level has no reward of that kind, or for any other enum value.
        /// </summary>
        public SeasonActivityRewardInfo GetInfo(eSeasonActivityRewardInfoType type)
        {
            switch (type)
            {
                case eSeasonActivityRewardInfoType.Free:
                    return freeRewardInfo;
                case eSeasonActivityRewardInfoType.Recharge:
                    return rechargeRewardInfo;
            }
            return null;
        }

        public List<ItemDataClass> GetRewardData(eSeasonActivityRewardInfoType type)
        {
            List<ItemDataClass> rewards = new List<ItemDataClass>();
            if (type == eSeasonActivityRewardInfoType.Free)
            {
                if (freeRewardInfo != null)
                {
                    rewards.AddRange(freeRewardInfo.rewardList);
                }
            }
            else if (type == eSeasonActivityRewardInfoType.Recharge)
            {
                if (rechargeRewardInfo != null)
                {
                    rewards.AddRange(rechargeRewardInfo.rewardList);
                }
            }
            return rewards;
        }

        /// <summary>
        /// Recharge rewards are added for any season type except Free. For example, a level with 2
        /// free items and 1 Recharge item returns 3 items when the type is not Free and 2 when it
        /// is.
        /// </summary>
        public List<ItemDataClass> GetAllReward(SeasonType type)
        {
            List<ItemDataClass> rewards = new List<ItemDataClass>();
            if(freeRewardInfo != null)
            {
                rewards.AddRange(freeRewardInfo.rewardList);
            }
            if(type != SeasonType.Free && rechargeRewardInfo != null)
            {
                rewards.AddRange(rechargeRewardInfo.rewardList);
            }
            return rewards;
        }

        public bool IsCanGet(eSeasonActivityRewardInfoType type)
        {
            var info = GetInfo(type);
            return info != null && info.IsCanReward();
        }

        public bool IsNotGet(eSeasonActivityRewardInfoType type)
        {
            var info = GetInfo(type);
            // Unlike IsCanGet, this ignores lock and purchase state and only checks the claim
            // flag.
            return info != null && !info.isGot;
        }

        /// <summary>
        /// Collections are ordered by level alone.
        /// </summary>
        public int CompareTo(SeasonActivityRewardCollect obj)
        {
            m_sorter.Clear();
            if (obj != null)
            {
                m_sorter.AddSortRule<int>(lv, obj.lv, true);
            }
            return m_sorter.DoSort();
        }
    }


    public class SeasonActivityStoreInfo
    {
        public int id { get; private set; }
        public int unlockLv { get; private set; }
        public int cost { get; private set; }
        public int costItemId { get; private set; }
        public int timesLimit { get; private set; }
        public ItemDataStruct reward { get; private set; }
        public bool isLocked { get; private set; }
        public int buyTimes { get; private set; }
        public bool isChosen { get; private set; }

        /// <summary>
        /// The purchase count, lock state and chosen state stay at their defaults until Refresh,
        /// SetState and SetChosen are called.
        /// </summary>
        public SeasonActivityStoreInfo(SeasonTreasureDataExchange serverData)
        {
            id = serverData.id;
            unlockLv = serverData.level;
            cost = serverData.cost;
            timesLimit = serverData.times;
            reward = new ItemDataStruct(serverData.reward);
        }

        public void Refresh(SeasonTreasureExchange serverInfo)
        {
            buyTimes = serverInfo.count;
        }

        /// <summary>
        /// Sets the count directly, without a server record.
        /// </summary>
        public void Refresh(int buyTimes)
        {
            this.buyTimes = buyTimes;
        }

        public void SetState(bool isLocked)
        {
            this.isLocked = isLocked;
        }

        public void SetChosen(bool chosen)
        {
            isChosen = chosen;
        }


        public string GetLockString()
        {
            return string.Format(PromptData.GetPrompt("SeasonActivityStoreLockTip"), unlockLv);
        }

        public bool IsSellOut()
        {
            // A limit of 0 counts as sold out from the start.
            return buyTimes >= timesLimit;
        }

        public int GetCanBuyTimes()
        {
            // The result is not clamped: with a limit of 5 and 2 bought it gives 3, and a count
            // above the limit gives a negative number.
            return timesLimit - buyTimes;
        }
    }
}
