/*
 * Turns a config string into unlock condition objects and evaluates each against server time,
 * player level, stage progress or the mission list. Conditions are separated by '|', and each one
 * is ';'-separated with an integer type first, followed by its arguments. The base class IsUnlock
 * returns true, and each subclass overrides it with its own check.
 */
using System.Collections.Generic;
using GameData;
using GameModel;
using Global;
using System;
using System.Globalization;

namespace JalreRia
{
    public class UnlockCondition
    {
        public UnlockConditionType type;

        public virtual bool IsUnlock()
        {
            return true;
        }

        public static List<UnlockCondition> CreateAllCondition(string param)
        {
            List<UnlockCondition> allCondition = new List<UnlockCondition>();
            if (string.IsNullOrEmpty(param))
            {
                // A null or empty string yields exactly one condition, built from "0".
                allCondition.Add(CreateCondition("0"));
            }
            else
            {
                string[] paras = param.Split('|');
                foreach (var para in paras)
                {
                    // Every piece adds one entry, so an unknown type or too few fields puts a null
                    // into the list.
                    allCondition.Add(CreateCondition(para));
                }
            }

            return allCondition;
        }

        public static UnlockCondition CreateCondition(string param)
        {
            UnlockCondition data = null;
            string[] paramArr = param.Split(';');
            // The type field goes through int.Parse, so a non-numeric type throws rather than
            // being logged.
            UnlockConditionType type = (UnlockConditionType) int.Parse(paramArr[0]);
            switch (type)
            {
                case UnlockConditionType.None:
                    data = new UnlockCondition_None();
                    break;
                case UnlockConditionType.Time:
                    // A time condition needs a type plus a start and an end; extra fields are
                    // ignored.
                    if (paramArr.Length >= 3)
                    {
                        data = new UnlockCondition_Time(paramArr[1], paramArr[2]);
                    }
                    else
                    {
                        LSLog.LogError("Error : UnlockCondition_Time Length Not 3 !");
                    }

                    break;
                case UnlockConditionType.Level:
                    if (paramArr.Length >= 2)
                    {
                        data = new UnlockCondition_Level(paramArr[1]);
                    }
                    else
                    {
                        LSLog.LogError("Error : UnlockCondition_Level Length Not 2 !");
                    }

                    break;
                case UnlockConditionType.Copy:
                    if (paramArr.Length >= 2)
                    {
                        data = new UnlockCondition_Copy(paramArr[1]);
                    }
                    else
                    {
                        LSLog.LogError("Error : UnlockCondition_Copy Length Not 2 !");
                    }

                    break;
                case UnlockConditionType.HasTask:
                    if (paramArr.Length >= 2)
                    {
                        data = new UnlockCondition_HasTask(paramArr[1]);
                    }
                    else
                    {
                        LSLog.LogError("Error : UnlockCondition_HasTask Length Not 2 !");
                    }

                    break;
            }

            // Null for types not handled above and for entries with too few fields; the error is
            // logged only in the second case.
            return data;
        }
    }

    /// <summary>
    /// 无条件,直接解锁
    /// </summary>
    public class UnlockCondition_None : UnlockCondition
    {
        public override bool IsUnlock()
        {
            return true;
        }
    }

    /// <summary>
    /// 时间解锁
    /// </summary>
    public class UnlockCondition_Time : UnlockCondition
    {
        private DateTime startDateTime;
        private DateTime endDateTime;

        public UnlockCondition_Time(string startTime, string endTime)
        {
            type = UnlockConditionType.Time;
            // ParseExact with the invariant culture accepts only this exact dash-separated layout
            // and throws on anything else.
            startDateTime = DateTime.ParseExact(startTime, "yyyy-MM-dd-HH-mm-ss", CultureInfo.InvariantCulture);
            endDateTime = DateTime.ParseExact(endTime, "yyyy-MM-dd-HH-mm-ss", CultureInfo.InvariantCulture);
        }

        public override bool IsUnlock()
        {
            // The window is half-open: unlocked from the start instant up to, but not at, the end
            // instant, using server time.
            return startDateTime <= TimeUtil.ServerNow && TimeUtil.ServerNow < endDateTime;
        }
    }

    /// <summary>
    /// 等级解锁
    /// </summary>
    public class UnlockCondition_Level : UnlockCondition
    {
        private int needLevel = 0;

        public UnlockCondition_Level(string level)
        {
            // On a parse failure TryParse leaves needLevel at 0, so the condition then passes for
            // every level.
            if (!int.TryParse(level, out needLevel))
            {
                LSLog.LogError(string.Format("Error: UnlockCondition_Level Not Int:{0} ", level));
            }
        }

        public override bool IsUnlock()
        {
            PlayerModel playerModel = ModelLayer.Instance.playerModel;
            int playerLevel = playerModel.GetPlayerAttrInt(PlayerAttrID.ePA_ActLv);
            return playerLevel >= needLevel;
        }
    }

    /// <summary>
    /// 关卡解锁
    /// </summary>
    public class UnlockCondition_Copy : UnlockCondition
    {
        private int copyId = 0;

        public UnlockCondition_Copy(string id)
        {
            // A parse failure leaves copyId at 0, which is then looked up like any other id.
            if (!int.TryParse(id, out copyId))
            {
                LSLog.LogError(string.Format("Error: UnlockCondition_Copy Not Int:{0} ", id));
            }
        }

        public override bool IsUnlock()
        {
            PvmModel pvmModel = ModelLayer.Instance.pvmModel;
            // The stage's group id is looked up first because bOpenCopy takes both group and stage
            // id.
            int groupId = DataLayer.Instance.sceneDirInfo.GetCopyGroupId(copyId);
            return pvmModel.bOpenCopy(groupId, copyId);
        }
    }

    /// <summary>
    /// 有一个任务解锁
    /// </summary>
    public class UnlockCondition_HasTask : UnlockCondition
    {
        private int taskId = 0;

        public UnlockCondition_HasTask(string id)
        {
            if (!int.TryParse(id, out taskId))
            {
                LSLog.LogError(string.Format("Error: UnlockCondition_HasTask Not Int:{0} ", id));
            }
        }

        public override bool IsUnlock()
        {
            MissionModel model = ModelLayer.Instance.missionModelData;
            Dictionary<int, protocol.MissionInfo> missionInfos = model.getAllTaskList();
            // A task missing from the mission list fails; a present one passes only while its
            // status is E_PROGRESS.
            if (missionInfos.ContainsKey(taskId))
            {
                return missionInfos[taskId].status == (int) TaskStatus.E_PROGRESS;
            }

            return false;
        }
    }
}
