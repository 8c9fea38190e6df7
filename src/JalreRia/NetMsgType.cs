/*
 * Gathers the message-type keys as string constants. Because they are const, each value is copied
 * into every assembly that reads it at compile time, so a changed value takes effect there only
 * after a rebuild. The constants can also serve as case labels in a switch. None of them is empty,
 * and no two share a value.
 */
namespace JalreRia
{
    /// <summary>
    /// Type keys of the JSON notices that NetMsgRoute maps to its handlers; each key is its own name.
    /// </summary>
    public static class NetMsgType
    {
        public const string Response = "Response";
        public const string Profile = "Profile";
        public const string OtherPlayer = "OtherPlayer";
        public const string BattleInfo = "BattleInfo";
        public const string ScoreInfo = "ScoreInfo";
        public const string CopyInfo = "CopyInfo";
        public const string ActiveAllInfo = "ActiveAllInfo";
        public const string SkillInfo = "SkillInfo";
        public const string FreeLottery = "FreeLottery";
        public const string ChargeLottery = "ChargeLottery";
        /// <summary>
        /// Ordinary string equality is case-sensitive, so this key matches only text spelled
        /// exactly "Taskinfo", with a lower-case i.
        /// </summary>
        public const string Taskinfo = "Taskinfo";
        public const string GuideFinishList = "GuideFinishList";
        public const string CopyAllInfo = "CopyAllInfo";
        public const string ScenarioList = "ScenarioList";
        public const string RankInfo = "RankInfo";
        public const string MeltResponse = "MeltResponse";
        /// <summary>
        /// The underscore is part of the key, so matching text must carry it too.
        /// </summary>
        public const string Reward_AchieveList = "Reward_AchieveList";
        public const string PlayerOtherList = "PlayerOtherList";
        public const string OtherMatrix = "OtherMatrix";
        public const string ServerErrorCode = "ServerErrorCode";
        public const string PrizeShowItem = "PrizeShowItem";
        public const string PlayerLevelChange = "PlayerLevelChange";
        public const string XilianList = "XilianList";
        public const string StoreList = "StoreList";
        public const string MailList = "MailList";
        public const string NoticeList = "NoticeList";
        public const string ItemList = "ItemList";
        public const string ItemChange = "ItemChange";
        public const string SystemList = "SystemList";
        public const string ArenaInfo = "ArenaInfo";
        public const string TeamCopyInfo = "TeamCopyInfo";
        public const string PkInfo = "PkInfo";
    }
}
