/*
 * Plain data shared across the game model: value structs carrying reward, resource, round and
 * share results, one chat channel interface, and many enums that tag UI modes, ranking boards,
 * activities and states. The structs hold only public fields with no logic, so a default instance
 * has zeros and null strings or collections. Enums without explicit values number from zero in
 * order. Where values are set, the gaps and repeats come from those numbers and change meaning if
 * edited.
 */
using System.Collections.Generic;

namespace GameModel
{
	/// <summary>
	/// DayReward and TimeReward have the same two fields but are separate types, so one cannot be
	/// assigned to the other without copying field by field.
	/// </summary>
	public struct DayReward
	{
		public int rewardID;

		public int rewardAmount;
	}

	public struct ResourceKeepShowInfo
	{
		public int nId;

		public int nGoldCount;

		public int nExpCount;

		public int nExpNeedDiamond;

		public int nGoldNeedDiamond;
	}

	/// <summary>
	/// Each side has current and maximum HP as ints, so a fraction such as winner_Hp / winner_HpMax
	/// needs floating division; in integers 30 / 100 gives 0.
	/// </summary>
	public struct RoundResultData
	{
		public long recentWinner_UserId;

		public long recentLoser_UserId;

		public int winner_Hp;

		public int winner_HpMax;

		public int loser_Hp;

		public int loser_HpMax;
	}

	/// <summary>
	/// All four fields are strings and are null in a default struct.
	/// </summary>
	public struct ShareUrlInfo
	{
		public string openShare;

		public string shareType;

		public string shareQRPicUrl;

		public string shareUrl;
	}

	public struct TimeReward
	{
		public int rewardID;

		public int rewardAmount;
	}

    public enum AccessoryShowType
    {
        Accessory_Backpack,
        Accessory_Enhance,
        Accessory_Refine,
        Accessory_Casting,
        Accessory_Inherit
    }

    public enum ActivityDisplayType
	{
		None,
		Welfare,
		Activity
	}

    public enum ActivityGroupType
    {
        ActivityGroupType_none,
        ActivityGroupType_Normal,
        ActivityGroupType_OpenServer,
        ActivityGroupType_New
    }

    public enum AnswerOption
    {
        None,
        A,
        B,
        C,
        D
    }

    public enum BattlePassRewardType
    {
        BattlePassRewardType_none,
        BattlePassRewardType_Level1,
        BattlePassRewardType_Level2
    }
	
    public enum BattlePassTaskTagType
    {
        BattlePassTaskTagType_none,
        BattlePassTaskTagType_day,
        BattlePassTaskTagType_week,
        BattlePassTaskTagType_season
    }

    public enum BattlePassType
    {
        BattlePassType_none,
        BattlePassType_Common,
        BattlePassType_Season
    }

    public enum BindPhoneType
    {
        ACCOUNTBIND,
        GUESTBIND
    }

    public enum BraveryType
    {
        None,
        Pretect,
        AddUp
    }

    public enum BuddyTaskCondition
    {
        None,
        Star,
        Tupo,
        Sex,
        BuddyId
    }

    /// <summary>
    /// Values start at 100, above every ChatSimpleType value except Moba3v3ChooseHero, which is
    /// also 100.
    /// </summary>
    public enum ChatQuickMsgDefaultType
    {
        Custom = 100,
        DoublePerson = 101,
        Mob3V3 = 102
    }

    /// <summary>
    /// None through SecretArea take 0 to 5 and 6 to 8 have no name. The rest are pinned from 9 to
    /// 20, and Moba3v3ChooseHero jumps to 100.
    /// </summary>
    public enum ChatSimpleType
    {
        None,
        MainCity,
        WarCopy,
        Elimit,
        BadDream,
        SecretArea,
        ScorePk = 9,
        GuildCity = 10,
        GuildTeam = 11,
        GuildPk = 12,
        GuildMatch = 13,
        GuildPrepare = 14,
        GuildTrace = 15,
        GuildCopy = 16,
        Moba3v3 = 17,
        WordChatSimpleType = 18,
        PersonChatSimpleType = 19,
        FreeFight = 20,
        Moba3v3ChooseHero = 100
    }

    public enum ChatVoiceType
    {
        none,
        team,
        lobby,
        guild,
        world
    }

    public enum CollectionBuddySortType
    {
        BuddyPower,
        BuddyQ
    }

	/// <summary>
	/// CollectionRelic here is 1, while CollectionType.CollectionRelic is 2. The names match across
	/// the two enums but the values differ.
	/// </summary>
	public enum CollectionRelicType
	{
	    CollectionRelic = 1,
		CollectionMem = 2
	}

	public enum CollectionType
	{
		CollectionBuddy,
		CollectionTies,
		CollectionRelic
	}
	
	public enum CommentState
	{
		None,
		Done,
		Later
	}

	public enum CompetitonType
	{
		CT_None,
		CT_Guild_Prelim,
		CT_Guild_Final
	}

	public enum EHeroPosState
	{
		State_OnFight,
		State_Assistance,
		State_NoFight,
		State_NoRecruit
	}
	
	/// <summary>
	/// ECT_Main is 0 and the other kinds are negative, so they sit below any non-negative type
	/// number.
	/// </summary>
	public enum EnChatType
	{
		ECT_Main = 0,
		ECT_VoiceMessage = -2,
		ECT_GuildInvite = -1,
		ECT_MobaInvite = -3
	}

	public enum EnGuildPkNoticeType
	{
		NT_None,
		NT_SingleHour,
		NT_Befor,
		NT_Start,
		NT_During,
		NT_End,
		NT_After
	}

	public enum EnGuildPkType
	{
		PT_None,
		PT_Prelim,
		PT_Eight,
		PT_Four,
		PT_Final
	}

	public enum EnGuildPk_TimeState
	{
		ETS_Closing,
		ETS_Opening,
		ETS_Previewing
	}

	public enum EnGuildPk_UiType
	{
		EUT_GuildPk_Main,
		EUT_GuildPk_PreWar
	}

	public enum EnGuildPromotion_UiType
	{
		EUT_GuildPromotion_Main,
		EUT_GuildPromotion_PreWar
	}
	
	public enum EnGuildRankType
	{
		EGRT_None,
		EGRT_Level,
		EGRT_Zhanli,
		EGRT_HeadCount
	}

	public enum EnHelpType
	{
		EHT_World,
		EHT_Guild
	}

	public enum EnLiveType
	{
		ELT_None,
		ELT_Online,
		ELT_Live,
		ELT_OneDayAgo,
		ELT_Between2And29DaysAgo,
		ELT_OneMonthAgo,
		ELT_TwoMonthAgo,
		ELT_BeyondTwoMonth
	}

	public enum EnMemberRankType
	{
		EMRT_None,
		EMRT_Live,
		EMRT_Position,
		EMRT_Level,
		EMRT_Offline
	}

	public enum EnPkType
	{
		EPT_None,
		EPT_EIGHT,
		EPT_FOUR,
		EPT_FINAL
	}

	public enum EnRankMode
	{
		ERM_Region,
		ERM_Friend,
		ERM_AllServer
	}
	
	/// <summary>
	/// The implicit members take ERT_None 0, ERT_Level 1, ERT_Fight_score 2 and ERT_PK 3.
	/// ERT_PK_winstreak and ERT_Arena are both 5, and ERT_AsyncPK and ERT_Star are both 6, so a
	/// cast 5 or 6 equals either name and a switch may carry only one label per pair. 7, 9 and 10
	/// have no name, the hex members run 11 to 23, and ERT_Guild is 40 and ERT_GuildTeamCopy 41.
	/// </summary>
	public enum EnRankType
	{
		ERT_None,
		ERT_Level,
		ERT_Fight_score,
		ERT_PK,
		ERT_PK_winstreak = 5,
		ERT_Team = 4,
		ERT_Arena = 5,
		ERT_AsyncPK = 6,
		ERT_Star = 6,
		ERT_GuildCopy = 8,
		ERT_SecretArea = 0xB, 
		ERT_BuddyGrade = 0xC,
		ERT_Moba3v3 = 0xD,
		ERT_SportPK = 0xE,
		ERT_Honor = 0xF,
		ERT_HelpBattleCount = 0x10,
		ERT_Tower = 0x11,
		ERT_MythicScore = 0x12,
		ERT_MythicTeamTime = 0x13,
		ERT_FreeFight_1v1 = 0x14,
		ERT_FreeFight_2v2 = 0x15,
		ERT_FreeFight_2v2_MVP = 0x16,
		ERT_WorldBoss = 0x17,
		ERT_Guild = 0x28,
		ERT_GuildTeamCopy = 0x29
	}
	
	public enum EnRewardState
	{
		ERS_CanNotGet,
		ERS_CanGet,
		ERS_HaveGeted
	}

	public enum En_SMRankType
	{
		ESMRT_Server,
		ESMRT_KuaServer
	}

	public enum FreeBattleType
	{
		Sigle_Plalyer,
		MultiPlayer,
		RandomPlayer
	}
	
	/// <summary>
	/// Count is 6, the number of members before it, so it can size an array indexed by the others.
	/// </summary>
	public enum FrinedTogType
	{
		Friend,
		Union,
		RecentTeam,
		Nearby,
		GuildHelp,
		WorldHelp,
		Count
	}

	public enum GameNoticeType
	{
		SystemN,
		ActivityN
	}

	public enum GetFriendGiftReqType
	{
		None,
		Gain,
		GainAndGive,
		AllGainAndGive
	}

	public enum GuaidingHeroState
	{
		Rhs_NoRecruit,
		Rhs_Guaiding,
		Rhs_NoGuaiding,
		Rhs_GuaidingSelect
	}

	public enum HeroCategoryType
	{
		RareType,
		CombatPowerType
	}
	
	public enum HeroFarmTipType
	{
		EnsureHelp,
		GetReward
	}

	public enum HeroLayOutType
	{
		HeroExhibit,
		SingleExhibit
	}

	public enum HeroesWarReportType
	{
		None,
		StageType,
		CityType
	}

	/// <summary>
	/// Holds chat messages of one MessageType with an unread counter and flag. Every property has
	/// both accessors, so code outside an implementation can reset NewMsgNum and IsNewMsgIn.
	/// </summary>
	public interface IMessageChannel
	{
		int NewMsgNum
		{
			set;
			get;
		}

		bool IsNewMsgIn
		{
			set;
			get;
		}

		MessageType MessageType
		{
			set;
			get;
		}

		void AddMessage(protocol.Cht2CChatMessageNtf _message);

		List<protocol.Cht2CChatMessageNtf> GetMessages();
	}

	public enum LevelTeamType
	{
		normal,
		hard
	}

	/// <summary>
	/// Idle is 0, Battle is pinned to 2 and Disband follows as 3, so 1 has no name.
	/// </summary>
	public enum LobbyRoomStatus
	{
		Idle,
		Battle = 2,
		Disband
	}
	
	/// <summary>
	/// Invalid is 0, Lobby_Practice 1 and Lobby_FreeFight 2. Lobby_SecretArea jumps to 11,
	/// Lobby_LevelTeam is 13, Lobby_GuildCopy 14, and Max is 15, one past the last room type.
	/// </summary>
	public enum LobbyRoomType
	{
		Invalid,
		Lobby_Practice,
		Lobby_FreeFight,
		Lobby_SecretArea = 11,
		Lobby_LevelTeam = 13,
		Lobby_GuildCopy,
		Max
	}

	public struct LuckyItem
	{
		public int id;

		public int count;
	}

	/// <summary>
	/// itemList is a List, so it is null in a default LuckyItemData. Copying the struct copies only
	/// the reference, so both copies share one list.
	/// </summary>
	public struct LuckyItemData
	{
		public int index;

		public int optional;

		public int super;

		public List<LuckyItem> itemList;
	}

	public struct MVPData
	{
		public long userId;

		public int totalDamage;

		public int killPlayerCount;
	}

	public enum MessageType
	{
		None_Type,
		System_Type,
		World_Type,
		Zone_Type,
		Team_Type,
		Guild_Type,
		Near_Type,
		Room_Type,
		Private_Type
	}
	
	public enum MissionStatus
	{
		NOT_FINISH,
		CAN_DRAW,
		FINISHED
	}

	public enum MonthCardType
	{
		normal,
		super
	}
	
	public enum NoticeGameJump
	{
		none,
		activityView,
		westMarket,
		recruit,
		pk,
		challenge
	}
	
	public enum NoticeJumpType
	{
		None,
		Game,
		ExternalLink
	}
	
	public enum NoticeTipType
	{
		None,
		New,
		Hot,
		Dot
	}
	
	/// <summary>
	/// Values run 1 to 5 with Perfect at 1, so default(PassStatusType) is 0 and matches no member.
	/// </summary>
	public enum PassStatusType
	{
		Perfect = 1,
		Master = 2,
		Medium = 3,
		Advance = 4,
		Normal = 5
	}
	
	/// <summary>
	/// Each value equals the number in its name: 1, 2, 4 and 8, not an index. 3, 5, 6 and 7 have no
	/// member.
	/// </summary>
	public enum PromotionRewardLevel
	{
		PromotionRewardLevel_1 = 1,
		PromotionRewardLevel_2 = 2,
		PromotionRewardLevel_4 = 4,
		PromotionRewardLevel_8 = 8
	}

	public enum RankBoardRewardType
	{
		Section_Week_Reward = 1,
		Section_Month_Reward,
		OfflinePk_Rank_Reward,
		FightScoreActivity_Rank_Reward,
		PKActivity_Rank_Reward,
		OfflinePkActivity_Rank_Reward
	}
	
	public enum ReceiveType
	{
		hasReceived,
		cantReceive,
		canReceive
	}

	public enum RechargeEventType
	{
		None,
		TurnplateData,
		SlotMachine,
		HalfMonth,
		MonthCard,
		GroupPurchase,
		Festival,
		RechargeEvent,
		ProductionEvent,
		VipDailyCost,
		Share,
		ExchangeEvent,
		NewbieLiveness,
		PreShowNotice,
		GeneralsAwardData,
		LimitShare,
		LuckyDraw,
		AccumulateTopUp,
		DoubleRecharge,
		CommunityMedia,
		HighRecruitRebate
	}

	public enum RecordingType
	{
		Recording,
		ShortTips,
		CancelRecording,
		None
	}

	public enum RecruitCenterType
	{
		RecruitCenterType_none,
		RecruitCenterType_new,
		RecruitCenterType_normal,
		RecruitCenterType_permanent,
		RecruitCenterType_high,
		RecruitCenterType_limitTime
	}

	/// <summary>
	/// Time_Ten is 2, not 10, so the value picks the mode and does not give the count.
	/// </summary>
	public enum RecruitTimes
	{
		Time_One = 1,
		Time_Ten = 2
	}

	public enum RecruitType
	{
		Normal = 1,
		Friend = 2,
		High = 3,
		TimeLimit = 4
	}

	/// <summary>
	/// Slots are 1 to 6 and RSSI_MAX is 7, one past the last. A loop from RSSI_YB while below
	/// RSSI_MAX visits six slots.
	/// </summary>
	public enum RefineSoulSlotID
	{
		RSSI_YB = 1,
		RSSI_Green = 2,
		RSSI_Blue = 3,
		RSSI_Purple = 4,
		RSSI_Orange = 5,
		RSSI_Gold = 6,
		RSSI_MAX = 7
	}

	public enum RelicType
	{
		RelicPrecious = 1,
		RelicMem = 2
	}

	public enum SeasonActTaskSubType
	{
		Free = 0,
		Cost = 1
	}

	public enum SeasonActTaskType
	{
		None,
		Daily,
		Week,
		Challenge
	}

	public enum SeasonDirectBuyType
	{
		None,
		Normal,
		High,
		HighSubNormal
	}

	public enum SeasonType
	{
		Free,
		High,
		SuperHigh
	}

	public enum SectionLevelType
	{
		SectionLevel_NoChange,
		SectionLevel_Up,
		SectionLevel_Down
	}

	public enum ServiceActType
	{
		None,
		FightPower,
		Copy,
		Buddy,
		BuddyCount,
		StoneLevel,
		FightSoulLevel,
		EquipLevel
	}

	public enum SlotMachineOpenState
	{
		SMOS_ActivityNotOpen,
		SMOS_ActivityIsOpening,
		SMOS_ActivityEnd
	}

	/// <summary>
	/// SpellPosition_Count is 5, the number of positions before it.
	/// </summary>
	public enum SpellPosition
	{
		SpellPosition_center,
		SpellPosition_left,
		SpellPosition_right,
		SpellPosition_up,
		SpellPosition_down,
		SpellPosition_Count
	}

	/// <summary>
	/// m_nID holds an EnPkType value such as EPT_FOUR, not a numeric id, despite its prefix.
	/// </summary>
	public struct StrucGuildPkBattleOrder4
	{
		public EnPkType m_nID;

		public int m_nGroup;

		public int m_nBattleGroup;
	}

	public struct StrucGuildPkBattleOrder8
	{
		public EnPkType m_nID;

		public int m_nRank;

		public int m_nBattleRank;

		public int m_nGroup;
	}

	public enum TSportsState
	{
		TS_NotStart,
		TS_WillStart,
		TS_Processing,
		TS_Ended
	}

	public enum TipsDialogType
	{
		TipsDialogType_BugTimes,
		TipsDialogType_BugTimesWithToggle,
		TipsDialogType_TipsWords,
		TipsDialogType_TipsWordsWithToggle
	}

	public enum TipsType
	{
		TT_None,
		TT_Thew,
	}

	public struct UILanLabelItem
	{
		public string strPath;

		public string strDes;
	}

	/// <summary>
	/// queDesItem is a Queue reference: null in a default struct and shared by every copy.
	/// Dequeuing through one copy empties it for all.
	/// </summary>
	public struct UILanPopItem
	{
		public string strPath;

		public Queue<string> queDesItem;
	}

	public enum UIShareQRType
	{
		Close,
		BottomLeft,
		BottomRight
	}
	
	/// <summary>
	/// Count is 12, the number of members before it, including None.
	/// </summary>
	public enum UIShareType
	{
		None,
		Invite,
		GetHero,
		CopyWin,
		Activity,
		RunningHero,
		OfflinePK,
		RankPK,
		SectionUp,
		Moba3v3,
		LimitShareActivity,
		HonorShare,
		Count
	}
}
