/*
 * Plain counters with no logic: caps and current numbers of monsters attacking or assaulting the
 * hero.
 */
namespace JalreRia
{
    public class Blackboard
    {
        #region AI 脚本 向 引擎 报告 的数据
        public int AssignMax; //可攻击主角的最大怪物数量
        public int AssaultMax; // 可攻击主角的最大突击怪物数量
        public int AssignCount; //已经在攻击主角的怪物数量
        public int AssaultCount; //已经突击主角的怪物数量
        #endregion
        #region 引擎 向 AI 脚本 报告 的数据
        #endregion
    }
}
