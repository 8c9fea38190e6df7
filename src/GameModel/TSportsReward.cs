using System.Collections.Generic;
using protocol;

namespace GameModel
{
	// 青云竞技排行奖励
	public class TSportsReward
	{
		// 奖励起始排名
		public int rank_begin { get; set; }

		// 奖励截止排名
		public int rank_end { get; set; }

		// 具体奖励列表
		public List<ItemInfo> rewards;
	}
}
