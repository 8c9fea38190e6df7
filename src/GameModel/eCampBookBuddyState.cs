namespace GameModel
{
	// 添加阅历任务头奖励状态
	public enum eCampBookBuddyState
	{
		/// <summary>
		/// None is 0, so an unset state reads as nothing to claim.
		/// </summary>
		None,//无任务可领取
		CanAct,//可领取
		Activated,//已领取
	}

}
