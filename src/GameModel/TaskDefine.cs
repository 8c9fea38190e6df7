namespace GameModel
{
    /// <summary>
    /// NotFinish is 0, so a new task state defaults to not finished.
    /// </summary>
    public enum eTaskState
    {
        NotFinish,//未完成
        Finish,//完成
        Got,//领取
        TimeOut,//超时	
        Locked,//锁定
    }

    /// <summary>
    /// Only the first member is numbered. The rest count up from 1, so Type_GuideUpTimes is 23.
    /// </summary>
    public enum earlyDaysRewardType
    {
        Type_Login = 1,//累计登陆天数
        Type_RechargeOnce,//单笔充值
        Type_RechargeTotal,//总充值
        Type_WinArena,//竞技场胜利
        Type_Level,//娱乐等级
        Type_FightPower,//战力排行
        Type_SellProp,//主角出售道具次数
        Type_YBLottery,//元宝抽奖次数
        Type_FightSoulAwake,//战魂觉醒次数
        Type_EliteCopy,//精英副本通关次数
        Type_JiFenSai,//秦岭之巅类型的胜利场数
        Type_JueDouChang,//绝豆场类型的胜利场数
        Type_EntityBreak,//英雄突破
        Type_NightMareCopyTimes,//噩梦剧情类型的副本战斗次数
        Type_JueDouChangWinTimes,//绝豆场类型的胜利场次
        Type_JiFenSaiWinTimes,//秦岭之巅类型的胜利场次
        Type_RunningHeroTimes,//奔跑英雄战斗次数
        Type_LevelTeamCopyWinTimes,//段位排位赛胜利次数
        Type_TurnplateDrawTimes,//轮盘抽奖次数
        Type_SkillLevelUpTimes,//技能升级次数
        Type_EntityBreakThroughTimes,//英雄突破次数
        Type_EquipStarLevelUpTimes,//完成装备升星次数
        Type_GuideUpTimes,//指引升级次数
    }

    /// <summary>
    /// The same member names carry different numbers across these enums. For example, Type_WinArena
    /// is 7 here but 4 in earlyDaysRewardType, so casting one enum to another pairs different
    /// events.
    /// </summary>
    public enum mergeServerEventType
    {
        Type_Login = 1,//累计登陆天数
        Type_RechargeOnce,//单笔充值
        Type_RechargeTotal,//总充值
        Type_LevelTeamCopyWinTimes,//段位排位赛胜利次数
        Type_NightMareCopyTimes,//噩梦剧情类型的副本（今日）通关次数
        Type_JueDouChangWinTimes,//绝豆场战斗胜利场次
        Type_WinArena,//竞技场胜利
    }

    /// <summary>
    /// Values run from 1 to 21, and Type_AdvanceNotice is 21.
    /// </summary>
    public enum evntTaskType
    {
        Type_Login = 1,//累计登陆天数
        Type_RechargeOnce,//单笔充值
        Type_RechargeTotal,//总充值
        Type_MainLineCopy,//主线剧情类型的副本类型的通关次数
        Type_EliteCopy,//精英副本类型的副本类型的挑战次数
        Type_WinArena,//竞技场胜利
        Type_YBLottery,//元宝抽奖次数
        Type_FightSoulAwake,//战魂觉醒次数
        Type_SellProp,//主角出售道具次数
        Type_ExchangeProp,//每日商店的物品兑换类型的物品兑换次数
        Type_NightMareCopyTimes,//噩梦剧情类型的副本（今日）通关次数
        Type_JueDouChangWinTimes,//绝豆场战斗胜利场次
        Type_JiFenSaiWinTimes,//秦岭之颠战斗胜利场次
        Type_RunningHeroTimes,//奔跑英雄战斗次数
        Type_LevelTeamCopyWinTimes,//段位排位赛胜利次数
        Type_TurnplateDrawTimes,//轮盘抽奖次数
        Type_SkillLevelUpTimes,//技能升级次数
        Type_EntityBreakThroughTimes,//英雄突破次数
        Type_EquipStarLevelUpTimes,//完成装备升星次数
        Type_GuideUpTimes,//指引升级次数
        Type_AdvanceNotice,//预告
    }

    public enum productionEventType
    {
        Type_RunningHeroOutPut = 1,//奔跑英雄单局产出
        Type_LevelTeamOutPut,//段位排位赛单局产出
        Type_NormalCopyPutPut,//主线副本单局产出
        Type_EliteCopyOutput,//精英副本单局产出
        Type_NightMareCopyOutput,//噩梦恐袭单局产出
        Type_GuideOutPut,//新手引导关卡产出
        Type_JueDouOutPut,//绝豆场单局产出
        Type_WuDouOutPut,//五豆冡单局产出
        Type_CangBaoOutPut,//藏宝阁单局产出
        Type_LianBingOutPut,//炼兵阵单局产出
    }

    /// <summary>
    /// Values are 1, 2 and 4, and each one is a single bit.
    /// </summary>
    public enum gamePlayRewardPanelType
    {
        Type_DuelCopy = 1,//段位排位赛
        Type_BattleCopy = 2,//主副本
        Type_NightMareCopy = 4,//噩梦恐袭
    }

    /// <summary>
    /// Values mirror gamePlayRewardPanelType member for member: 1, 2 and 4.
    /// </summary>
    public enum gamePlayRewardType
    {
        Type_DuelCopyRank = 1,//段位排位赛排名
        Type_BattleCopyPassTime = 2,//主副本通关时间
        Type_NightMareCopyStarNum = 4,//噩梦恐袭通关时间
    }
}
