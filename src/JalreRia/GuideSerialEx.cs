/*
 * Turns the condition rows of a guide serial into condition objects. Both public getters pass one
 * of the serial's row lists to CreateConditions, which calls CreateCondition for each row and
 * keeps only the rows that produced an object. Each object gets its own row as CheckData, so the
 * row's parameters travel with it. A null serial, or a missing or empty row list, gives null
 * instead of an empty list.
 */
using System.Collections.Generic;
using GameData;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Builds the condition objects of a guide serial from its condition rows
    /// (GuideTriCheckData.Type names the condition class, Param holds its parameters).
    /// </summary>
    public static class GuideSerialEx
    {
        /// <summary>Conditions that must all pass before the serial starts (null: none).</summary>
        public static List<ITriggerCondition> GetTriggerConditions(GuideSerialData data)
        {
            return data != null ? CreateConditions(data.triggerCheckList) : null;
        }

        /// <summary>Conditions of which any one passing keeps the serial from starting (null: none).</summary>
        public static List<ITriggerCondition> GetExceptionConditions(GuideSerialData data)
        {
            return data != null ? CreateConditions(data.exceptCheckList) : null;
        }

        private static List<ITriggerCondition> CreateConditions(List<GuideTriCheckData> checks)
        {
            // Null and zero rows both return null, so callers must treat null as no conditions. A
            // list whose rows are all unknown still comes back, but empty.
            if (checks == null || checks.Count == 0)
            {
                return null;
            }

            // Capacity is the row count, and the result can be shorter: three rows with one
            // unknown Type give a list of two conditions.
            List<ITriggerCondition> list = new List<ITriggerCondition>(checks.Count);
            for (int i = 0; i < checks.Count; ++i)
            {
                ITriggerCondition condition = CreateCondition(checks[i]);
                if (condition != null)
                {
                    list.Add(condition);
                }
            }
            return list;
        }

        private static ITriggerCondition CreateCondition(GuideTriCheckData check)
        {
            if (check == null)
            {
                return null;
            }

            ITriggerCondition condition;
            // Type must equal a case label exactly, with the same letter case. Any other value,
            // null included, falls to default, which logs the type and drops the row.
            switch (check.Type)
            {
                case "GuideStepTriggerCondition": condition = new GuideStepTriggerCondition(); break;
                case "FinishCountTriggerCondition": condition = new FinishCountTriggerCondition(); break;
                case "CheckLastPvm": condition = new CheckLastPvm(); break;
                case "CheckCurrentCopyCondition": condition = new CheckCurrentCopyCondition(); break;
                case "CheckMainHeroAddStar": condition = new CheckMainHeroAddStar(); break;
                case "CheckVIPLevel": condition = new CheckVIPLevel(); break;
                case "CheckMasterEquipLevel": condition = new CheckMasterEquipLevel(); break;
                case "CheckMasterEquipLevelUp": condition = new CheckMasterEquipLevelUp(); break;
                case "CheckMasterEquipStoneInfo": condition = new CheckMasterEquipStoneInfo(); break;
                default:
                    Debug.LogError("GuideSerialEx: unknown guide condition " + check.Type);
                    return null;
            }
            // CheckData is assigned after construction, so a condition reads its row and Param
            // only once this line has run.
            condition.CheckData = check;
            return condition;
        }
    }
}
