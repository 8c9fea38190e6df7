/*
 * Decides which scenario performances can play and builds the NPC menu buttons for them.
 * Initialize reads the perform table twice: once for menu buttons of Npc_Menu-triggered
 * performances, and once for each performance's unlock conditions. Play counts come from the
 * server through UpdateScenarioPerform and grow locally through SetPerformTimes. CheckCanPlay
 * joins the unlock check with the show-count limit, and GetNpcMenuList offers one NPC's playable
 * buttons. Clear drops the play counts but keeps the parsed table data.
 */
using System.Collections.Generic;
using UnityEngine;
using Protocol;
using GameData;
using JalreRia;

namespace GameModel
{
    public class ScenarioPerformModel : ModelData
    {
        /// <summary>
        /// Pairs a menu button with its NPC and performance id so GetNpcMenuList can filter by NPC
        /// and check the performance.
        /// </summary>
        private class ScenarioPerformNpcMenu
        {
            public int npcId;
            public int performId;
            public CityNpcMenuFunInfo menuBtn;
        }
        public override bool Initialize()
        {
            // Both parse steps must run before the menu and unlock queries; until then there are
            // no buttons, and every performance counts as unlocked.
            ParseAllNpcMenuBtn();
            ParseAllPerformCondition();
            return base.Initialize();
        }
        public override void Clear()
        {
            dictPerformTimes.Clear();
            base.Clear();
        }

        private void ParseAllNpcMenuBtn()
        {
            // Clearing first lets Initialize run again without Add throwing on keys already
            // present.
            dictMenuBtn.Clear();
            foreach (var iter in DataLayer.Instance.performData.dictPerformData)
            {
                PerformCellData performData = iter.Value;
                if (performData.trigger.eType == PerformTriggerType.Npc_Menu)
                {
                    // The Npc_Menu trigger type is relied on to mean the object is a
                    // PerformTrigger_Npc_Menu; otherwise the as-cast gives null and the next line
                    // throws.
                    PerformTrigger_Npc_Menu npcMenu = performData.trigger as PerformTrigger_Npc_Menu;
                    ScenarioPerformNpcMenu item = new ScenarioPerformNpcMenu();
                    item.npcId = npcMenu.nNpcId;
                    item.performId = performData.nPerformId;
                    item.menuBtn = new CityNpcMenuFunInfo();
                    item.menuBtn.nNpcId = item.npcId;
                    item.menuBtn.strBtnName = performData.strTitle;
                    item.menuBtn.strBtnIcon = performData.strbtnIcon;
                    item.menuBtn.nParam = item.performId;
                    item.menuBtn.eType = FunType.ScenePerform;
                    // Keyed by performance id, so each performance gets at most one button.
                    dictMenuBtn.Add(item.performId, item);
                }
            }
        }

        private void ParseAllPerformCondition()
        {
            dictPerformCondition.Clear();
            foreach (var iter in DataLayer.Instance.performData.dictPerformData)
            {
                PerformCellData performData = iter.Value;
                List<UnlockCondition> conditionList = new List<UnlockCondition>();

                //遍历演出的解锁配置 创建解锁条件

                foreach (var kv in performData.dictCondition)
                {
                    // Each table entry becomes a condition string of key and value joined by a
                    // semicolon, so key 3 and value 10 give "3;10", which CreateCondition turns
                    // into one UnlockCondition.
                    string conditionStr = kv.Key + ";" + kv.Value;
                    UnlockCondition condition = UnlockCondition.CreateCondition(conditionStr);
                    conditionList.Add(condition);
                }
                // Every performance gets an entry, with an empty list when it has no conditions.
                dictPerformCondition.Add(performData.nPerformId, conditionList);
            }
        }
        /// <summary>
        /// 服务器更新演出播放次数
        /// </summary>
        public void UpdateScenarioPerform(List<ScenarioPerform> list)
        {
            // The server list replaces all counts; a repeated id keeps the last times value.
            dictPerformTimes.Clear();
            foreach (var info in list)
            {
                dictPerformTimes[info.id] = info.times;
            }
        }
        /// <summary>
        /// 演出执行功能
        /// </summary>
        public void SetPerformTimes(int performId)
        {
            // Counts a local play: an existing count goes up by one, and a first play sets it to
            // 1.
            if (dictPerformTimes.ContainsKey(performId))
            {
                dictPerformTimes[performId]++;
            }
            else
            {
                dictPerformTimes[performId] = 1;
            }
        }

        public int GetPerformTimes(int performId)
        {
            int times = 0;
            dictPerformTimes.TryGetValue(performId, out times);
            return times;
        }

        #region npcMenu
        public List<CityNpcMenuFunInfo> GetNpcMenuList(int npc)
        {
            List<CityNpcMenuFunInfo> menuList = new List<CityNpcMenuFunInfo>();
            foreach (var iter in dictMenuBtn)
            {
                if (iter.Value.npcId == npc)
                {
                    if (CheckCanPlay(iter.Value.performId)) 
                    { 
                            menuList.Add(iter.Value.menuBtn);
                    }
                }
            }
            return menuList;
        }

        #endregion

        public bool CheckCanPlay(int performId)
        {
            return CheckPerformIsUnlock(performId) && !CheckPerformShowTimesOver(performId);
        }
        /// <summary>
        /// 解锁表内条件
        /// </summary>
        /// <returns></returns>
        public bool CheckPerformIsUnlock(int performId)
        {
            // All conditions must pass. A performance with no entry or an empty list counts as
            // unlocked, and after the first failing condition && skips the remaining IsUnlock
            // calls.
            bool result = true;
            List<UnlockCondition> conditionList = null;
            if (dictPerformCondition.TryGetValue(performId, out conditionList))
            {
                foreach (var condition in conditionList)
                {
                    result = result && condition.IsUnlock();
                }
            }
            return result;
        }

        /// <summary>
        /// PerformTime数据
        /// </summary>
        /// <param name="performId"></param>
        /// <returns></returns>
        public bool CheckPerformShowTimesOver(int performId)
        {
            // With no recorded count the limit is never reached. An nShowTimes of 0 or less means
            // no limit; otherwise a limit of 3 is reached at 3 plays and not at 2.
            int serverTimes = 0;
            if (dictPerformTimes.TryGetValue(performId, out serverTimes))
            {
                PerformCellData tableData = DataLayer.Instance.performData.GetPerformData(performId);
                if (tableData.nShowTimes > 0 && serverTimes >= tableData.nShowTimes)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
                return false;
        }

        //记录演出播放次数
        private Dictionary<int, int> dictPerformTimes = new Dictionary<int, int>();
        //城市NPC菜单
        private Dictionary<int, ScenarioPerformNpcMenu> dictMenuBtn = new Dictionary<int, ScenarioPerformNpcMenu>();

        //演出解锁条件，序列化的条件由配置表的PerformCell的dictCondition配置
        private Dictionary<int, List<UnlockCondition>> dictPerformCondition = new Dictionary<int, List<UnlockCondition>>();
    }
}
