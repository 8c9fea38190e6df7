/*
 * Three VIP enums. VIPCostCate starts at 1 and VIPMisc at 1001, so 0 is unnamed in both.
 */
using UnityEngine;
using protocol;
using JalreRia;

namespace GameModel
{
	public enum VIPCostCate
	{
		VPT_Normal = 1,
		VPT_MonthCard,
		VPT_Direct
	}

	public enum VipCardType
	{
		normal,
		high
	}

	public enum VIPMisc
	{
		VIP_FirstCostPrize = 1001,
		VIP_MonthCardDayPrize,
		VIP_MonthCardFirstCostPrize
	}
}
