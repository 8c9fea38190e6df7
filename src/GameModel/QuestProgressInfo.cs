/*
 * Tracks one measurable step of a quest. The server pushes the current value through Refresh, and
 * IsFinish compares it with a target count in the direction that finishType sets. GetCurrent and
 * GetFinishCount feed progress displays, and they reduce one-shot steps to a 0/1 scale.
 */
using protocol;

namespace GameModel
{
    /// <summary>
    /// 任务进度信息
    /// </summary>
    public class QuestProgressInfo
    {
        public int id { get; private set; } //进度子类型型
        public eQuestProgressType progressType { get; private set; } //进度类型
        public eQuestProgressFinishType finishType { get; private set; } //完成进度类型

        int current; //当前进度
        int finishCount; //完成的进度
        bool isActive; //是否激活

        public QuestProgressInfo()
        {
            // Only the parameterless constructor defaults the target to 1; the id constructor
            // leaves it at 0 until SetFinishCount is called.
            finishCount = 1;
        }

        public QuestProgressInfo(int id)
        {
            this.id = id;
        }

        /// <summary>
        /// 是否完成
        /// </summary>
        public bool IsFinish()
        {
            // A step counts as unfinished until Refresh has delivered server data at least once,
            // whatever the counts hold.
            if (!isActive)
            {
                return false;
            }

            if (finishType == eQuestProgressFinishType.Less)
            {
                return current <= finishCount;
            }
            else
            {
                return current >= finishCount;
            }
        }

        public void SetFinishCount(int count)
        {
            finishCount = count;
        }

        public void SetProgressType(eQuestProgressType type)
        {
            progressType = type;
        }

        public void SetFinishType(eQuestProgressFinishType finishType)
        {
            this.finishType = finishType;
        }

        public void Refresh(TaskProgress serverData)
        {
            current = serverData.value;
            isActive = true;
        }

        public int GetCurrent()
        {
            if (progressType == eQuestProgressType.Onece)
            {
                return IsFinish() ? 1 : 0;
            }

            if (IsFinish())
            {
                // Once finished, the value is clamped to the target, so a value of 7 against a
                // target of 5 reports 5.
                return finishCount;
            }
            else
            {
                return current;
            }
        }

        public int GetFinishCount()
        {
            if (progressType == eQuestProgressType.Onece)
            {
                return 1;
            }

            return finishCount;
        }
    }
}
