namespace JalreRia {
/// <summary>
/// Values start at 1, so a zero reward type matches no member.
/// </summary>
public enum eRewardType
{
	Type_YL = 1,//游历
	Type_EXP = 2,//经验
	Type_YB = 3,//元宝
	Type_Stuff = 4,//物品
	Type_Arena = 5,//竞技
	Type_Buddy = 6,//伙伴
	Type_Butility = 7,//实用物品
}

/// <summary>
/// Quality falls as the value rises: hight is 0 and low is 2.
/// </summary>
public enum eSetLevel
{
	hight=0,
	middle,
	low,
}

public enum eEmitterState
{
	None = 0,
	Used = 1,
	Recovery = 2,
}

public enum eDeathORAlive
{
	Alive = 0,
	Dying,
	Dead
}

/// <summary>
/// Efficiency is 0, so a default state reads as not full and not crowded.
/// </summary>
public enum eServerListState
{
	Efficiency = 0,//非满非拥挤
	Closed,
	Crowded,
	Full,
}

public enum eServerListTabType
{
	Normal = 0,	//普通服列表
	Mine,		//我的服务器
	Recommend,	//推荐服
}

public enum eServerListUrlType
{
	Normal = 0,			//普通服列表
	MyServer,			//我的服务器
	RecommendServer,	//推荐服
}
}
