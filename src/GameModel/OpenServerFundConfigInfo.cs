using System.Collections.Generic;
using GameData;

namespace GameModel
{
    /// <summary>
    /// 开服基金配置数据
    /// </summary>
    public class OpenServerFundConfigInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        public int nID;
        /// <summary>
        /// 需要的玩家等级
        /// </summary>
        public int nNeddLevel;
        /// <summary>
        /// 奖励物品
        /// </summary>
        public List<DoubleIntClass> reward;
        /// <summary>
        /// 按钮的状态  0未开启  1已开启
        /// </summary>
        public int nBtnState;

    }
}
