/*
 * Routes server data into client model stores through two channels. The first is a table of
 * JsonData handlers keyed by NetMsgType strings, which Init fills. The second is a set of typed
 * listeners on Global.Messenger, which InitMessages adds and OnDestory removes. Nearly every
 * handler passes its payload to one model on ModelLayer.Instance, or on the DataLayer fetched in
 * Init. Some handlers then broadcast a follow-up event, such as DataReady or SkillInfoChanged,
 * after the model is updated. ParseError handles transport failures separately: it shows a prompt
 * for two error types and always clears HttpManager.m_bLockReq.
 */
using System.Collections.Generic;
using UnityEngine;
using GameData;
using GameModel;
using LitJson;
using JalreRia;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Acts as the IMsgPipe that turns incoming data into model updates. Init must run before any
    /// lookup in m_dictMsg and before any handler that uses m_dataLayer, because both are null
    /// until then. Many handler names are overloaded. The delegate conversion in RigisterAllNetMsg
    /// picks the JsonData overload, and the generic arguments of each AddListener call pick the
    /// typed one.
    /// </summary>
    public class NetMsgRoute : IMsgPipe
    {
        /// <summary>
        /// Signature shared by every JSON-channel handler. It takes the parsed payload and the
        /// ProtoParam of the request, whose callBack is used only by OnResponse here.
        /// </summary>
        public delegate void NetMsgHandl(JsonData data, ProtoParam param);
        /// <summary>
        /// Maps a NetMsgType key to its handler. It is null until Init creates it. Keys stay unique
        /// because RigisterNetMsg refuses to add a second entry for a key, so the first handler
        /// registered for a key is the one that stays.
        /// </summary>
        public Dictionary<string, NetMsgHandl> m_dictMsg;

        /// <summary>
        /// DataLayer obtained from WorldManager in Init. It is used by the handlers that write to
        /// the data layer rather than ModelLayer (OnCopyInfo, the JSON OnPkInfo and
        /// OnScenarioList), and those throw if they run before Init.
        /// </summary>
        private DataLayer m_dataLayer = null;
        private Dictionary<string, JsonData>.Enumerator m_itor;

        /// <summary>
        /// Sets up both channels and always returns true. The order matters. The dictionary must
        /// exist before RigisterAllNetMsg adds to it, and the data layer is fetched before any
        /// listener is attached that could reach a handler using it.
        /// </summary>
        public bool Init()
        {
            // Each Init call replaces the table with a new, empty one, so entries registered
            // earlier are dropped before RigisterAllNetMsg fills it again.
            m_dictMsg = new Dictionary<string, NetMsgHandl>();

            // Cached once here. The JSON handlers read this field later instead of asking
            // WorldManager again.
            m_dataLayer = WorldManager.Instance().GetLayer<DataLayer>();
            // Must follow the dictionary creation above, because every registration calls
            // m_dictMsg.ContainsKey and Add.
            RigisterAllNetMsg();

            // Typed subscriptions are attached last, after the JSON table and the data layer are
            // ready.
            InitMessages();
            return true;
        }

        /// <summary>
        /// Subscribes one typed handler per DgMsgID. Every AddListener here has a RemoveListener in
        /// OnDestory with the same ID, type arguments and handler. A new subscription needs a
        /// matching removal there with exactly the same generic arguments. The generic arguments
        /// also decide which overload of a shared handler name is bound, and they fix the order in
        /// which a multi-argument broadcast must pass its values.
        /// </summary>
        private void InitMessages()
        {
            Global.Messenger.AddListener<List<protocol.ItemChange>>(DgMsgID.eBroadCast_NotifyItemData, NotifyItemData);
            Global.Messenger.AddListener<List<int>>(DgMsgID.eBroadCast_NotifyOpenSystemInfo, OnUpdateSystemOpenInfo);
            // The PlayerProfile type argument binds the typed OnProfile overload. The JsonData
            // overload is reached only through the NetMsgType.Profile entry in the JSON table.
            Global.Messenger.AddListener<PlayerProfile>(DgMsgID.eBroadCast_NotifyProfileData, OnProfile);
            Global.Messenger.AddListener<List<protocol.GuideInfo>>(DgMsgID.eBroadCast_NotifyFinishGuideList, OnFinishGuideList);
            Global.Messenger.AddListener<List<protocol.Item>>(DgMsgID.eBroadCast_NotifyFightSoulChange, OnFightSoulChange);
            // A two-argument subscription. The object[] is passed on to
            // bagModel.UpdatePutJewelryChangeData without being read here, so its layout is a
            // matter between the broadcaster and that model.
            Global.Messenger.AddListener<List<protocol.JewelryInfo>, object[]>(DgMsgID.eBroadCast_NotifyPutJewelryChange, OnJewelryChange);
            Global.Messenger.AddListener<TeamInfo>(DgMsgID.eBroadCast_NotifyTeamCopyInfo, OnTeamCopyInfo);
            Global.Messenger.AddListener<LevelTeamInfo>(DgMsgID.eBroadCast_NotifyLevelTeamCopyInfo, OnLevelTeamCopyInfo);
            Global.Messenger.AddListener<int>(DgMsgID.eBroadCast_NotifyLevelTeamCopyNtf, OnLevelTeamCopyNtf);
            Global.Messenger.AddListener<VipInfo>(DgMsgID.eBroadCast_NotifyVip, OnVIPInfoData);
            // The list form of the attribute update. The single-attribute form at
            // eBroadCast_NotifyOneBuddyAttr binds OnEntityAttrOne, which calls a different
            // UpdateData overload on heroModel.
            Global.Messenger.AddListener<List<protocol.BuddyAttribute>>(DgMsgID.eBroadCast_NotifyLastBuddyAttr, OnEntityAttr);

            Global.Messenger.AddListener<List<protocol.BuddyProp>>(DgMsgID.eBroadCast_NotifyListBuddyProp, OnEntityProp);
            Global.Messenger.AddListener<List<protocol.BuddyInfo>>(DgMsgID.eBroadCast_NotifyBuddyInfo, OnEntityBuddyInfo);
            Global.Messenger.AddListener<protocol.BuddyProp>(DgMsgID.eBroadCast_NotifyOneBuddyProp, OnOneEntityProp);
            Global.Messenger.AddListener<protocol.BuddyAttribute>(DgMsgID.eBroadCast_NotifyOneBuddyAttr, OnEntityAttrOne);
            Global.Messenger.AddListener<List<protocol.BuddyFight>>(DgMsgID.eBroadCast_NotifyListBuddyFight, OnEntityFight);

            Global.Messenger.AddListener<List<SkillDetailInfo>>(DgMsgID.eBroadCast_NotifySkillInfo, OnSkillInfo);

            Global.Messenger.AddListener<C2SGetGateInfoResponse>(DgMsgID.eBroadCast_NotifyGateItemList, OnGateItemList);
            Global.Messenger.AddListener<C2SGetPropInfoResponse>(DgMsgID.eBroadCast_NotifyPropItemList, OnPropItemList);
            Global.Messenger.AddListener<C2SGetJewelryInfoResponse>(DgMsgID.eBroadCast_NotifyJewelryItemList, OnJewelryItemList);
            Global.Messenger.AddListener<C2SGetFashionInfoResponse>(DgMsgID.eBroadCast_NotifyFashionItemList, OnFashionItemList);
            Global.Messenger.AddListener<C2SGetAccessoryInfoResponse>(DgMsgID.eBroadCast_NotifyAccessoryItemList, OnAccessoryItemList);
            Global.Messenger.AddListener<C2SGetWingInfoResponse>(DgMsgID.eBroadCast_NotifyWingItemList, OnWingItemList);
            Global.Messenger.AddListener<BuddyTask>(DgMsgID.eBroadCast_NotifyBuddyTaskList, OnBuddyTaskList);
            Global.Messenger.AddListener<List<ForgeSlotInfo>>(DgMsgID.eBroadCast_NotifyUpdateForge, OnUpdateForgeInfo);

            Global.Messenger.AddListener<C2SMasterGetAllResponse>(DgMsgID.eBroadCast_NotifyMasterEquip, OnMasterEquip);
            Global.Messenger.AddListener<MasterEquipInfo>(DgMsgID.eBroadCast_NotifyOneMasterEquip, OnOneMasterEquip);
            Global.Messenger.AddListener<MasterStoneInfo>(DgMsgID.eBroadCast_NotifyOneMasterStone, OnOneMasterStone);
            Global.Messenger.AddListener<List<MasterEquipStarInfo>>(DgMsgID.eBroadCast_NotifyMasterEquipStarUplevel, OnOneMasterStar);

            // The int that follows MatrixInfo is passed unchanged to heroModel.UpdateData as its
            // type argument.
            Global.Messenger.AddListener<MatrixInfo, int>(DgMsgID.eBroadCast_NotifyMatrix, OnMatrix);
            Global.Messenger.AddListener<MatrixFightInfo>(DgMsgID.eBroadCast_NotifyOtherMatrix, OnOtherMatrix);
            Global.Messenger.AddListener<List<EquipInfo>>(DgMsgID.eBroadCast_NotifyEquipChange, OnEquipChange);
            // Both the regular and the activity copy lists bind the same handler. Either broadcast
            // therefore rebuilds pvmModel group data and then recalculates the last group and
            // copy.
            Global.Messenger.AddListener<List<PlayerCopyInfo>>(DgMsgID.eBroadCast_NotifyCopyAllInfo, OnCopyAllInfo);
            Global.Messenger.AddListener<List<PlayerCopyInfo>>(DgMsgID.eBroadCast_NotifyActivityCopyAllInfo, OnCopyAllInfo);

            Global.Messenger.AddListener<NightmareTeamInfo>(DgMsgID.eBroadCast_NotifyNightmareCopyAllInfo, OnNightmareCopyAllInfo);
            Global.Messenger.AddListener<EliteTeamInfo>(DgMsgID.eBroadCast_NotifyEliteCopyAllInfo, OnEliteCopyAllInfo);

            Global.Messenger.AddListener<AchievementList>(DgMsgID.eBroadCast_NotifyAchieveList, OnAchieveList);
            Global.Messenger.AddListener<List<int>>(DgMsgID.eBroadCast_NotifyActiveDegree, OnActiveDegree);
            // Same payload type as the next subscription, but different handlers. This one stores
            // the list in drawCardModel, while eBroadCast_NotifyShowPrize turns each entry into a
            // get-item popup broadcast.
            Global.Messenger.AddListener<List<PrizeShowItem>>(DgMsgID.eBroadCast_NotifyPrizeShowItem, OnPrizeShowItem);
            Global.Messenger.AddListener<List<PrizeShowItem>>(DgMsgID.eBroadCast_NotifyShowPrize, OnShowPrizeShowItem);

            Global.Messenger.AddListener<EquipInfo>(DgMsgID.eBroadCast_NotifyEquipDevelop, OnEquipDevelop);
            Global.Messenger.AddListener<List<LotteryItem>>(DgMsgID.eBroadCast_NotifyFreeLottery, OnFreeLottery);
            Global.Messenger.AddListener<List<StoreInfo>>(DgMsgID.eBroadCast_NotifyStoreList, OnStoreList);
            Global.Messenger.AddListener<PKInfo>(DgMsgID.eBroadCast_NotifyPkInfo, OnPkInfo);
            // The int after RankInfo2 is the rank type that the broadcaster passes along with the
            // data.
            Global.Messenger.AddListener<RankInfo2, int>(DgMsgID.eBroadCast_NotifyRankInfo, OnRankInfo);

            Global.Messenger.AddListener<List<MailInfo>>(DgMsgID.eBroadCast_NotifyMailList, OnMailList);
            Global.Messenger.AddListener<SignInfo>(DgMsgID.eBroadCast_NotifySignInfo, OnSignData);

            Global.Messenger.AddListener<CardDrawInfo>(DgMsgID.eBroadCast_NotifyCardDrawInfo, OnCardInfoData);
            Global.Messenger.AddListener<C2SCardDrawInfoResponse>(DgMsgID.eBroadCast_NotifyNewCardDraw, OnCardDrawInfoData);
            Global.Messenger.AddListener<MissionInfo>(DgMsgID.eBroadCast_NotifyCardDrawMissionList, OnCardDrawTaskStatus);
            Global.Messenger.AddListener<S2CCardDrawInfoNtf>(DgMsgID.eBroadCast_NotifyOneCardDrawInfo, OnOneCardDrawInfo);

            Global.Messenger.AddListener<List<LevelTeamFriendInfo>>(DgMsgID.eBroadCast_NotifyLevelFriendList, OnLevelFriendListData);
            Global.Messenger.AddListener<List<RecentTeamer>>(DgMsgID.eBroadCast_NotifyRecentTeamList, OnRecentTeamListData);

            Global.Messenger.AddListener<DaysInfo>(DgMsgID.eBroadCast_NotifyDayRewardInfo, OnDayRewardData);
            Global.Messenger.AddListener<TimeInfo>(DgMsgID.eBroadCast_NotifyTimeRewardInfo, OnTimeRewardData);

            Global.Messenger.AddListener<AsyncInfo>(DgMsgID.eBroadCast_NotifyPkOffline, OnOfflinePkInfo);
            Global.Messenger.AddListener<MatrixInfo>(DgMsgID.eBroadCast_NotifyBuildMatrixInfo, OnOfflinePkMatrix);
            Global.Messenger.AddListener<List<AsyncPlayer>>(DgMsgID.eBroadCast_NotifyOfflinePkPlayerList, OnOfflinePkPlayerList);
            Global.Messenger.AddListener<List<AsyncReport>>(DgMsgID.eBroadCast_NotifyOfflinePkReportList, OnOfflinePkReportList);

            Global.Messenger.AddListener<RunningHeroInfo>(DgMsgID.eBroadCast_NotifyRunningHero, OnRunningHeroData);
            Global.Messenger.AddListener<List<RunningHeroBuddyInfo>>(DgMsgID.eBroadCast_NotifyRunningHeroBuddyList, OnRunningHeroDataBuddyList);

            // The argument order is info list first, then config list. A broadcaster that swaps
            // them fails to match these type arguments, because the two list types differ.
            Global.Messenger.AddListener<List<GroupBuyingActivityInfo>,List<GroupBuyingActivityConfig>>(DgMsgID.eBroadCast_NotifyGroupPurchaseMulData, OnGroupPurchaseMultiData);
            // Unlike the group-purchase subscription above, the config list comes first here and
            // the activity info list second.
            Global.Messenger.AddListener<List<VipPayActivityConfig>, List<VipPayActivityInfo>>(DgMsgID.eBroadCast_NotifyRechargeEvtData, OnReCostEventData);

            Global.Messenger.AddListener<OpenServerFundInfo>(DgMsgID.eBroadCast_NotifyOpenServerFundData, OnOpenServerFundData);

            Global.Messenger.AddListener<List<GiftPackInfo>>(DgMsgID.eBroadCast_NotifyLimitGiftBagInfo, OnLimitGiftBagData);
            Global.Messenger.AddListener<List<GiftSpecInfo>>(DgMsgID.eBroadCast_NotifyDiscountGiftBagInfo, OnDiscountGiftBagData);
            Global.Messenger.AddListener<List<MonthCardInfo>>(DgMsgID.eBroadCast_NotifyMonthCardInfo, OnMonthCardData);
            Global.Messenger.AddListener<List<VipCardInfo>>(DgMsgID.eBroadCast_NotifyVipCardInfo, OnVipCardData);
            Global.Messenger.AddListener<List<LevelGiftInfo>>(DgMsgID.eBroadCast_NotifyLevelRewardData, OnLevelRewardData);

            Global.Messenger.AddListener<C2SActivityTurnTableInfoResponse>(DgMsgID.eBroadCast_NotifyTurnplateLuckyDrawData, OnTurnplateLuckyDrawData);

            // The first two arguments share the type List<TurnTableRankReward>. A broadcaster that
            // swaps the high-rank list and the rank list still matches, and OnTurnplateRewardData
            // would receive them swapped.
            Global.Messenger.AddListener<List<TurnTableRankReward>, List<TurnTableRankReward>, List<TurnTableScoreReward>>(DgMsgID.eBroadCast_NotifyTurnplateRewardData, OnTurnplateRewardData);
            Global.Messenger.AddListener<List<TurnTableScoreReward>>(DgMsgID.eBroadCast_NotifyTurnplateRewardListData, OnTurnplateRewardListData);

            // The trailing int is the player's own rank, passed unchanged to
            // turpLuckDrawData.UpdateRankData.
            Global.Messenger.AddListener<List<TurnTableRankItem>, int>(DgMsgID.eBroadCast_NotifyTurnplateRankData, OnTurnplateRankData);
            
            Global.Messenger.AddListener<C2SDailyCostInfoResponse>(DgMsgID.eBroadCast_NotifyDailyCostInfoData, OnDailyCostInfoData);

            Global.Messenger.AddListener<List<ExchangeActivityInfo>>(DgMsgID.eBroadCast_NotifyExchangeInfoData, OnExchangeInfoData);

            Global.Messenger.AddListener<C2SWelcomePlayerActivityInfoResponse>(DgMsgID.eBroadCast_NotifyNewbieInfoData, OnNewbieInfoData);

            Global.Messenger.AddListener<C2SActivitysPreNoticeResponse>(DgMsgID.eBroadCast_NotifyPreShowNoticeInfoData, OnPreShowNoticeData);
            Global.Messenger.AddListener<C2SLimitShareActivityInfoResponse>(DgMsgID.eBroadCast_NotifyLimitShareInfoData, OnLimitShareData);
            Global.Messenger.AddListener<C2SActivityCommunityFollowConfigResponse>(DgMsgID.eBroadCast_NotifyCommunityConfigData, OnCommunityConfigData);
            Global.Messenger.AddListener<C2SActivityCommunityFollowInfoResponse>(DgMsgID.eBroadCast_NotifyCommunityData, OnCommunityData);

            Global.Messenger.AddListener<ResourceKeepInfo>(DgMsgID.eBroadCast_NotifyResourceKeepData, OnResourceKeepData);

            Global.Messenger.AddListener<C2SActivityLimitingTableInfoResponse>(DgMsgID.eBroadCast_NotifyGenelsAwardInfo, OnGeneralsAwardInfo);
            Global.Messenger.AddListener<C2SActivityLimitingTableDataResponse>(DgMsgID.eBroadCast_NotifyGenelsAwardData, OnGeneralsAwardData);

            Global.Messenger.AddListener<C2SGuildGuildListResponse>(DgMsgID.eBroadCast_NotifyGuildListInfo, OnGuildListInfo);
            Global.Messenger.AddListener<GuildDetailInfo>(DgMsgID.eBroadCast_NotifyMyGuildInfo, OnCreateMyGuild);
            // A GuildInfo plus an int title. guildMyModel.UpdateData has a second overload taking
            // GuildDetailInfo, which eBroadCast_NotifyMyGuildInfo reaches through OnCreateMyGuild.
            Global.Messenger.AddListener<GuildInfo, int>(DgMsgID.eBroadCast_UpdateMyGuildInfo_Title, OnUpdateMyGuildInfo);
            Global.Messenger.AddListener<List<ApplyInfo>>(DgMsgID.eBroadCast_UpdateMyApplyInfo, OnUpdateMyApplyInfo);
            Global.Messenger.AddListener<List<AuditInfo>>(DgMsgID.eBroadCast_UpdateMyGuildHandleInfo, OnUpdateMyGuildHandleInfo);
            Global.Messenger.AddListener<List<MemberInfo>>(DgMsgID.eBroadCast_UpdateMyGuildMemberInfo, OnUpdateMyGuildMemberInfo);
            Global.Messenger.AddListener<List<MemberInfo>>(DgMsgID.eBroadCast_UpdateMyGuildMemberDamageInfo, OnUpdateMyGuildMemberDamageInfo);
            // Two ints whose order matters: the quit count first, then the last quit time value.
            // Both have the same type, so a swapped broadcast would still match.
            Global.Messenger.AddListener<int, int>(DgMsgID.eBroadCast_UpdateQuitGuildInfo, OnUpdateQuitGuildInfo);
            Global.Messenger.AddListener<List<EventInfo>>(DgMsgID.eBroadCast_UpdateMyGuildLogInfo, OnUpdateMyGuildLogInfo);
            // Two ints: the player's own discussion count first, then the guild's. Their order is
            // not checked by type.
            Global.Messenger.AddListener<int, int>(DgMsgID.eBroadCast_UpdateGuildDiscussInfo, OnUpdateGuildDiscussInfo);
            Global.Messenger.AddListener<C2SGuildDonateResponse>(DgMsgID.eBroadCast_UpdateGuildDonate, OnUpdateGuildDonate);
            Global.Messenger.AddListener<List<TechInfo>>(DgMsgID.eBroadCast_UpdateGuildTechInfo, OnUpdateGuildTechInfo);
            // The guild info and the tech list arrive together. OnUpdateUpgradeTech drops the
            // update if either is null.
            Global.Messenger.AddListener<GuildInfo, List<TechInfo>>(DgMsgID.eBroadCast_UpdateGuildUpgradeTech, OnUpdateUpgradeTech);
            Global.Messenger.AddListener<List<GuildSkillInfo>>(DgMsgID.eBroadCast_UpdateGuildSkillInfo, OnUpdateGuildSkillInfo);
            Global.Messenger.AddListener<List<ExerciseSkillInfo>>(DgMsgID.eBroadCast_UpdateGuildPlayerSkillInfo, OnUpdateGuildPlayerSkillInfo);
            Global.Messenger.AddListener<GuildInfo>(DgMsgID.eBroadCast_UpdateGuildSimpleInfo, OnUpdateGuildSimpleInfo);

            Global.Messenger.AddListener<C2SGuildCopyAllInfoResponse>(DgMsgID.eBroadCast_UpdateGuildGroup_AllInfo, OnGuildGroupAllInfo);
            Global.Messenger.AddListener<C2SGuildCopyInfoResponse>(DgMsgID.eBroadCast_UpdateGuildGroup_SingleInfo, OnGuildGroupInfoSingle);
            Global.Messenger.AddListener<C2SGuildChallengeInfoResponse>(DgMsgID.eBroadCast_UpdateGuildChallenge_AllInfo, OnGuildChallengeCopyInfo);
            Global.Messenger.AddListener<GuildChallengeInfo>(DgMsgID.eBroadCast_UpdateGuildChallenge_SingleInfo, OnGuildChallengeCopyInfoSingle);
            Global.Messenger.AddListener<S2CCopyProgressNtf>(DgMsgID.eBroadCast_UpdateGuildCopyProgress, OnUpdateGuildCopyProgress);

            Global.Messenger.AddListener<List<GuildMemberPosInfo>>(DgMsgID.eBroadCast_UpdateGuildPromotion_BoardInfo, OnUpdateGuildPromotion_BoardInfo);
            Global.Messenger.AddListener<List<GuildMemberPosInfo>>(DgMsgID.eBroadCast_UpdateGuildPromotion_BoardInfoChanged, OnUpdateGuildPromotion_BoardInfoChanged);
            Global.Messenger.AddListener<List<GuildPkAginstUnit>>(DgMsgID.eBroadCast_UpdateGuildPromotion_VsList, OnUpdateGuildPromotion_VsList);
            Global.Messenger.AddListener<List<GuildPkWinUnit>>(DgMsgID.eBroadCast_UpdateGuildPromotion_WinTimsInfo, OnUpdateGuildPromotion_WinTimsInfo);
            // The config list comes first and the progress list second. They are different types,
            // so a broadcast in the wrong order does not match.
            Global.Messenger.AddListener<List<FestivalActivityConfig>, List<FestivalActivityInfo>>(DgMsgID.eBroadCast_NotifyFestivalEvtData, OnFestivalEventData);

            Global.Messenger.AddListener<C2SSlotMachineActivityInfoResponse>(DgMsgID.eBroadCast_UpdateSlotMachineAll_Info, OnUpdateSlotMachineAllInfo);

            Global.Messenger.AddListener<SlotMachineActivityInfo>(DgMsgID.eBroadCast_UpdateSlotMachineDraw_Info, OnUpdateSlotMachineDrawInfo);

            Global.Messenger.AddListener<C2SSlotMachineRankResponse>(DgMsgID.eBroadCast_UpdateSlotMachineRank_Info, OnUpdateSlotMachineRankInfo);

            Global.Messenger.AddListener<TreasureInfo>(DgMsgID.eBroadCast_NotifyTreaureAllInfo, OnTreasureAllInfo);
            Global.Messenger.AddListener<FairylandInfo>(DgMsgID.eBroadCast_NotifyFairylandAllInfo, OnFairylandAllInfo);
            Global.Messenger.AddListener<MysticCanyonInfo>(DgMsgID.eBroadCast_NotifyMysticCanyonAllInfo, OnMysticCanyonAllInfo);

            Global.Messenger.AddListener<List<PlayPeriodActivityInfo>>(DgMsgID.eBroadCast_UpdateGamePlayRewardData, OnUpdateGamePlayRewardData);
            Global.Messenger.AddListener<List<ProductionActivityConfig>>(DgMsgID.eBroadCast_UpdateProductionData, OnUpdateProductionData);

            // The merge-server config list comes first and the activity info list second, and both
            // go to mergeServerEvtData.UpdateAllData.
            Global.Messenger.AddListener<List<MergeServerActivityConfig>, List<MergeServerActivityInfo>>(DgMsgID.eBroadCast_UpdateMergeServerData, OnUpdateMergeServerData);

            Global.Messenger.AddListener<VIPWealInfo>(DgMsgID.eBroadCast_UpdateVipWealData, OnUpdateVIPWealData);
            Global.Messenger.AddListener<List<LobbyRoomInfo>>(DgMsgID.eBroadCast_UpdateSecretRoomListInfo, OnUpdateSecretRoomListInfo);
            Global.Messenger.AddListener<List<int>>(DgMsgID.eBroadCast_UpdateGuaidingHeroList, OnUpdateGuaidingHeroList);

            Global.Messenger.AddListener<C2SGetCommonMissionListResponse>(DgMsgID.eBroadCast_UpdateTaskList, OnGetTaskList);

            // A separate route into vipData.UpdateVipCardByServer. It unwraps card_list from the
            // notification, whereas eBroadCast_NotifyVipCardInfo delivers the list directly.
            Global.Messenger.AddListener<S2CVipCardInfoNtf>(DgMsgID.eBroadCast_NotifyVipCardInfoNtf, OnVipCardInfoNtf);
        }
        /// <summary>
        /// Removes every typed subscription that InitMessages added, so handlers stop being reached
        /// after teardown. The JSON table in m_dictMsg is not cleared here, and its entries stay in
        /// place. The removals have to repeat the exact type arguments and handlers used when
        /// adding.
        /// </summary>
        public void OnDestory()
        {
            Global.Messenger.RemoveListener<List<protocol.ItemChange>>(DgMsgID.eBroadCast_NotifyItemData, NotifyItemData);
            Global.Messenger.RemoveListener<List<int>>(DgMsgID.eBroadCast_NotifyOpenSystemInfo, OnUpdateSystemOpenInfo);
            Global.Messenger.RemoveListener<PlayerProfile>(DgMsgID.eBroadCast_NotifyProfileData, OnProfile);
            Global.Messenger.RemoveListener<List<protocol.GuideInfo>>(DgMsgID.eBroadCast_NotifyFinishGuideList, OnFinishGuideList);
            Global.Messenger.RemoveListener<List<protocol.Item>>(DgMsgID.eBroadCast_NotifyFightSoulChange, OnFightSoulChange);
            Global.Messenger.RemoveListener<List<protocol.JewelryInfo>, object[]>(DgMsgID.eBroadCast_NotifyPutJewelryChange, OnJewelryChange);
            Global.Messenger.RemoveListener<TeamInfo>(DgMsgID.eBroadCast_NotifyTeamCopyInfo, OnTeamCopyInfo);
            Global.Messenger.RemoveListener<LevelTeamInfo>(DgMsgID.eBroadCast_NotifyLevelTeamCopyInfo, OnLevelTeamCopyInfo);
            Global.Messenger.RemoveListener<int>(DgMsgID.eBroadCast_NotifyLevelTeamCopyNtf, OnLevelTeamCopyNtf);
            Global.Messenger.RemoveListener<VipInfo>(DgMsgID.eBroadCast_NotifyVip, OnVIPInfoData);
            Global.Messenger.RemoveListener<List<protocol.BuddyAttribute>>(DgMsgID.eBroadCast_NotifyLastBuddyAttr, OnEntityAttr);
            Global.Messenger.RemoveListener<List<protocol.BuddyProp>>(DgMsgID.eBroadCast_NotifyListBuddyProp, OnEntityProp);
            Global.Messenger.RemoveListener<List<protocol.BuddyInfo>>(DgMsgID.eBroadCast_NotifyBuddyInfo, OnEntityBuddyInfo);
            Global.Messenger.RemoveListener<protocol.BuddyProp>(DgMsgID.eBroadCast_NotifyOneBuddyProp, OnOneEntityProp);
            Global.Messenger.RemoveListener<protocol.BuddyAttribute>(DgMsgID.eBroadCast_NotifyOneBuddyAttr, OnEntityAttrOne);
            Global.Messenger.RemoveListener<List<protocol.BuddyFight>>(DgMsgID.eBroadCast_NotifyListBuddyFight, OnEntityFight);
            Global.Messenger.RemoveListener<List<SkillDetailInfo>>(DgMsgID.eBroadCast_NotifySkillInfo, OnSkillInfo);
            Global.Messenger.RemoveListener<C2SGetGateInfoResponse>(DgMsgID.eBroadCast_NotifyGateItemList, OnGateItemList);
            Global.Messenger.RemoveListener<C2SGetPropInfoResponse>(DgMsgID.eBroadCast_NotifyPropItemList, OnPropItemList);
            Global.Messenger.RemoveListener<C2SGetJewelryInfoResponse>(DgMsgID.eBroadCast_NotifyJewelryItemList, OnJewelryItemList);
            Global.Messenger.RemoveListener<C2SGetFashionInfoResponse>(DgMsgID.eBroadCast_NotifyFashionItemList, OnFashionItemList);
            Global.Messenger.RemoveListener<C2SGetAccessoryInfoResponse>(DgMsgID.eBroadCast_NotifyAccessoryItemList, OnAccessoryItemList);
            Global.Messenger.RemoveListener<C2SGetWingInfoResponse>(DgMsgID.eBroadCast_NotifyWingItemList, OnWingItemList);
            Global.Messenger.RemoveListener<BuddyTask>(DgMsgID.eBroadCast_NotifyBuddyTaskList, OnBuddyTaskList);
            Global.Messenger.RemoveListener<List<ForgeSlotInfo>>(DgMsgID.eBroadCast_NotifyUpdateForge, OnUpdateForgeInfo);

            Global.Messenger.RemoveListener<C2SMasterGetAllResponse>(DgMsgID.eBroadCast_NotifyMasterEquip, OnMasterEquip);
            Global.Messenger.RemoveListener<MasterEquipInfo>(DgMsgID.eBroadCast_NotifyOneMasterEquip, OnOneMasterEquip);
            Global.Messenger.RemoveListener<MasterStoneInfo>(DgMsgID.eBroadCast_NotifyOneMasterStone, OnOneMasterStone);
            Global.Messenger.RemoveListener<List<MasterEquipStarInfo>>(DgMsgID.eBroadCast_NotifyMasterEquipStarUplevel, OnOneMasterStar);

            // The removal carries the same two type arguments as the subscription, MatrixInfo and
            // int, so that it matches it.
            Global.Messenger.RemoveListener<MatrixInfo, int>(DgMsgID.eBroadCast_NotifyMatrix, OnMatrix);
            Global.Messenger.RemoveListener<MatrixFightInfo>(DgMsgID.eBroadCast_NotifyOtherMatrix, OnOtherMatrix);
            Global.Messenger.RemoveListener<List<EquipInfo>>(DgMsgID.eBroadCast_NotifyEquipChange, OnEquipChange);
            // Both copy-list IDs are unsubscribed because both were bound to OnCopyAllInfo.
            Global.Messenger.RemoveListener<List<PlayerCopyInfo>>(DgMsgID.eBroadCast_NotifyCopyAllInfo, OnCopyAllInfo);
            Global.Messenger.RemoveListener<List<PlayerCopyInfo>>(DgMsgID.eBroadCast_NotifyActivityCopyAllInfo, OnCopyAllInfo);
            Global.Messenger.RemoveListener<NightmareTeamInfo>(DgMsgID.eBroadCast_NotifyNightmareCopyAllInfo, OnNightmareCopyAllInfo);
            Global.Messenger.RemoveListener<EliteTeamInfo>(DgMsgID.eBroadCast_NotifyEliteCopyAllInfo, OnEliteCopyAllInfo);

            Global.Messenger.RemoveListener<AchievementList>(DgMsgID.eBroadCast_NotifyAchieveList, OnAchieveList);
            Global.Messenger.RemoveListener<List<int>>(DgMsgID.eBroadCast_NotifyActiveDegree, OnActiveDegree);
            Global.Messenger.RemoveListener<List<PrizeShowItem>>(DgMsgID.eBroadCast_NotifyPrizeShowItem, OnPrizeShowItem);
            Global.Messenger.RemoveListener<List<PrizeShowItem>>(DgMsgID.eBroadCast_NotifyShowPrize, OnShowPrizeShowItem);

            Global.Messenger.RemoveListener<EquipInfo>(DgMsgID.eBroadCast_NotifyEquipDevelop, OnEquipDevelop);
            Global.Messenger.RemoveListener<List<LotteryItem>>(DgMsgID.eBroadCast_NotifyFreeLottery, OnFreeLottery);
            Global.Messenger.RemoveListener<List<StoreInfo>>(DgMsgID.eBroadCast_NotifyStoreList, OnStoreList);
            Global.Messenger.RemoveListener<PKInfo>(DgMsgID.eBroadCast_NotifyPkInfo, OnPkInfo);
            Global.Messenger.RemoveListener<RankInfo2, int>(DgMsgID.eBroadCast_NotifyRankInfo, OnRankInfo);

            Global.Messenger.RemoveListener<List<MailInfo>>(DgMsgID.eBroadCast_NotifyMailList, OnMailList);
            Global.Messenger.RemoveListener<SignInfo>(DgMsgID.eBroadCast_NotifySignInfo, OnSignData);

            Global.Messenger.RemoveListener<CardDrawInfo>(DgMsgID.eBroadCast_NotifyCardDrawInfo, OnCardInfoData);
            Global.Messenger.RemoveListener<C2SCardDrawInfoResponse>(DgMsgID.eBroadCast_NotifyNewCardDraw, OnCardDrawInfoData);
            Global.Messenger.RemoveListener<MissionInfo>(DgMsgID.eBroadCast_NotifyCardDrawMissionList, OnCardDrawTaskStatus);
            Global.Messenger.RemoveListener<S2CCardDrawInfoNtf>(DgMsgID.eBroadCast_NotifyOneCardDrawInfo, OnOneCardDrawInfo);

            Global.Messenger.RemoveListener<List<LevelTeamFriendInfo>>(DgMsgID.eBroadCast_NotifyLevelFriendList, OnLevelFriendListData);
            Global.Messenger.RemoveListener<List<RecentTeamer>>(DgMsgID.eBroadCast_NotifyRecentTeamList, OnRecentTeamListData);

            Global.Messenger.RemoveListener<DaysInfo>(DgMsgID.eBroadCast_NotifyDayRewardInfo, OnDayRewardData);
            Global.Messenger.RemoveListener<TimeInfo>(DgMsgID.eBroadCast_NotifyTimeRewardInfo, OnTimeRewardData);

            Global.Messenger.RemoveListener<AsyncInfo>(DgMsgID.eBroadCast_NotifyPkOffline, OnOfflinePkInfo);
            Global.Messenger.RemoveListener<MatrixInfo>(DgMsgID.eBroadCast_NotifyBuildMatrixInfo, OnOfflinePkMatrix);
            Global.Messenger.RemoveListener<List<AsyncPlayer>>(DgMsgID.eBroadCast_NotifyOfflinePkPlayerList, OnOfflinePkPlayerList);
            Global.Messenger.RemoveListener<List<AsyncReport>>(DgMsgID.eBroadCast_NotifyOfflinePkReportList, OnOfflinePkReportList);

            Global.Messenger.RemoveListener<RunningHeroInfo>(DgMsgID.eBroadCast_NotifyRunningHero, OnRunningHeroData);
            Global.Messenger.RemoveListener<List<RunningHeroBuddyInfo>>(DgMsgID.eBroadCast_NotifyRunningHeroBuddyList, OnRunningHeroDataBuddyList);

            Global.Messenger.RemoveListener<List<GroupBuyingActivityInfo>, List<GroupBuyingActivityConfig>>(DgMsgID.eBroadCast_NotifyGroupPurchaseMulData, OnGroupPurchaseMultiData);
            Global.Messenger.RemoveListener<List<VipPayActivityConfig>, List<VipPayActivityInfo>>(DgMsgID.eBroadCast_NotifyRechargeEvtData, OnReCostEventData);

            Global.Messenger.RemoveListener<OpenServerFundInfo>(DgMsgID.eBroadCast_NotifyOpenServerFundData, OnOpenServerFundData);

            Global.Messenger.RemoveListener<List<GiftPackInfo>>(DgMsgID.eBroadCast_NotifyLimitGiftBagInfo, OnLimitGiftBagData);
            Global.Messenger.RemoveListener<List<GiftSpecInfo>>(DgMsgID.eBroadCast_NotifyDiscountGiftBagInfo, OnDiscountGiftBagData);
            Global.Messenger.RemoveListener<List<MonthCardInfo>>(DgMsgID.eBroadCast_NotifyMonthCardInfo, OnMonthCardData);
            Global.Messenger.RemoveListener<List<VipCardInfo>>(DgMsgID.eBroadCast_NotifyVipCardInfo, OnVipCardData);
            Global.Messenger.RemoveListener<List<LevelGiftInfo>>(DgMsgID.eBroadCast_NotifyLevelRewardData, OnLevelRewardData);

            Global.Messenger.RemoveListener<C2SActivityTurnTableInfoResponse>(DgMsgID.eBroadCast_NotifyTurnplateLuckyDrawData, OnTurnplateLuckyDrawData);

            // Three type arguments, as at subscription, including the repeated TurnTableRankReward
            // list type.
            Global.Messenger.RemoveListener<List<TurnTableRankReward>, List<TurnTableRankReward>, List<TurnTableScoreReward>>(DgMsgID.eBroadCast_NotifyTurnplateRewardData, OnTurnplateRewardData);
            Global.Messenger.RemoveListener<List<TurnTableScoreReward>>(DgMsgID.eBroadCast_NotifyTurnplateRewardListData, OnTurnplateRewardListData);

            Global.Messenger.RemoveListener<List<TurnTableRankItem>, int>(DgMsgID.eBroadCast_NotifyTurnplateRankData, OnTurnplateRankData);

            Global.Messenger.RemoveListener<C2SDailyCostInfoResponse>(DgMsgID.eBroadCast_NotifyDailyCostInfoData, OnDailyCostInfoData);

            Global.Messenger.RemoveListener<List<ExchangeActivityInfo>>(DgMsgID.eBroadCast_NotifyExchangeInfoData, OnExchangeInfoData);

            Global.Messenger.RemoveListener<C2SWelcomePlayerActivityInfoResponse>(DgMsgID.eBroadCast_NotifyNewbieInfoData, OnNewbieInfoData);

            Global.Messenger.RemoveListener<C2SActivitysPreNoticeResponse>(DgMsgID.eBroadCast_NotifyPreShowNoticeInfoData, OnPreShowNoticeData);
            Global.Messenger.RemoveListener<C2SLimitShareActivityInfoResponse>(DgMsgID.eBroadCast_NotifyLimitShareInfoData, OnLimitShareData);
            Global.Messenger.RemoveListener<C2SActivityCommunityFollowConfigResponse>(DgMsgID.eBroadCast_NotifyCommunityConfigData, OnCommunityConfigData);
            Global.Messenger.RemoveListener<C2SActivityCommunityFollowInfoResponse>(DgMsgID.eBroadCast_NotifyCommunityData, OnCommunityData);

            Global.Messenger.RemoveListener<ResourceKeepInfo>(DgMsgID.eBroadCast_NotifyResourceKeepData, OnResourceKeepData);
            
            Global.Messenger.RemoveListener<C2SActivityLimitingTableInfoResponse>(DgMsgID.eBroadCast_NotifyGenelsAwardInfo, OnGeneralsAwardInfo);
            Global.Messenger.RemoveListener<C2SActivityLimitingTableDataResponse>(DgMsgID.eBroadCast_NotifyGenelsAwardData, OnGeneralsAwardData);

            Global.Messenger.RemoveListener<C2SGuildGuildListResponse>(DgMsgID.eBroadCast_NotifyGuildListInfo, OnGuildListInfo);
            Global.Messenger.RemoveListener<GuildDetailInfo>(DgMsgID.eBroadCast_NotifyMyGuildInfo, OnCreateMyGuild);
            Global.Messenger.RemoveListener<GuildInfo, int>(DgMsgID.eBroadCast_UpdateMyGuildInfo_Title, OnUpdateMyGuildInfo);
            Global.Messenger.RemoveListener<List<ApplyInfo>>(DgMsgID.eBroadCast_UpdateMyApplyInfo, OnUpdateMyApplyInfo);
            Global.Messenger.RemoveListener<List<AuditInfo>>(DgMsgID.eBroadCast_UpdateMyGuildHandleInfo, OnUpdateMyGuildHandleInfo);
            Global.Messenger.RemoveListener<List<MemberInfo>>(DgMsgID.eBroadCast_UpdateMyGuildMemberInfo, OnUpdateMyGuildMemberInfo);
            Global.Messenger.RemoveListener<List<MemberInfo>>(DgMsgID.eBroadCast_UpdateMyGuildMemberDamageInfo, OnUpdateMyGuildMemberDamageInfo);
            Global.Messenger.RemoveListener<int, int>(DgMsgID.eBroadCast_UpdateQuitGuildInfo, OnUpdateQuitGuildInfo);
            Global.Messenger.RemoveListener<List<EventInfo>>(DgMsgID.eBroadCast_UpdateMyGuildLogInfo, OnUpdateMyGuildLogInfo);
            Global.Messenger.RemoveListener<int, int>(DgMsgID.eBroadCast_UpdateGuildDiscussInfo, OnUpdateGuildDiscussInfo);
            Global.Messenger.RemoveListener<C2SGuildDonateResponse>(DgMsgID.eBroadCast_UpdateGuildDonate, OnUpdateGuildDonate);
            Global.Messenger.RemoveListener<List<TechInfo>>(DgMsgID.eBroadCast_UpdateGuildTechInfo, OnUpdateGuildTechInfo);
            Global.Messenger.RemoveListener<GuildInfo, List<TechInfo>>(DgMsgID.eBroadCast_UpdateGuildUpgradeTech, OnUpdateUpgradeTech);
            Global.Messenger.RemoveListener<List<GuildSkillInfo>>(DgMsgID.eBroadCast_UpdateGuildSkillInfo, OnUpdateGuildSkillInfo);
            Global.Messenger.RemoveListener<List<ExerciseSkillInfo>>(DgMsgID.eBroadCast_UpdateGuildPlayerSkillInfo, OnUpdateGuildPlayerSkillInfo);
            Global.Messenger.RemoveListener<GuildInfo>(DgMsgID.eBroadCast_UpdateGuildSimpleInfo, OnUpdateGuildSimpleInfo);

            Global.Messenger.RemoveListener<C2SGuildCopyAllInfoResponse>(DgMsgID.eBroadCast_UpdateGuildGroup_AllInfo, OnGuildGroupAllInfo);
            Global.Messenger.RemoveListener<C2SGuildCopyInfoResponse>(DgMsgID.eBroadCast_UpdateGuildGroup_SingleInfo, OnGuildGroupInfoSingle);
            Global.Messenger.RemoveListener<C2SGuildChallengeInfoResponse>(DgMsgID.eBroadCast_UpdateGuildChallenge_AllInfo, OnGuildChallengeCopyInfo);
            Global.Messenger.RemoveListener<GuildChallengeInfo>(DgMsgID.eBroadCast_UpdateGuildChallenge_SingleInfo, OnGuildChallengeCopyInfoSingle);
            Global.Messenger.RemoveListener<S2CCopyProgressNtf>(DgMsgID.eBroadCast_UpdateGuildCopyProgress, OnUpdateGuildCopyProgress);

            Global.Messenger.RemoveListener<List<GuildMemberPosInfo>>(DgMsgID.eBroadCast_UpdateGuildPromotion_BoardInfo, OnUpdateGuildPromotion_BoardInfo);
            Global.Messenger.RemoveListener<List<GuildMemberPosInfo>>(DgMsgID.eBroadCast_UpdateGuildPromotion_BoardInfoChanged, OnUpdateGuildPromotion_BoardInfoChanged);
            Global.Messenger.RemoveListener<List<GuildPkAginstUnit>>(DgMsgID.eBroadCast_UpdateGuildPromotion_VsList, OnUpdateGuildPromotion_VsList);
            Global.Messenger.RemoveListener<List<GuildPkWinUnit>>(DgMsgID.eBroadCast_UpdateGuildPromotion_WinTimsInfo, OnUpdateGuildPromotion_WinTimsInfo);
            // Removes the festival subscription with its config and progress type arguments in the
            // original order.
            Global.Messenger.RemoveListener<List<FestivalActivityConfig>, List<FestivalActivityInfo>>(DgMsgID.eBroadCast_NotifyFestivalEvtData, OnFestivalEventData);

            Global.Messenger.RemoveListener<TreasureInfo>(DgMsgID.eBroadCast_NotifyTreaureAllInfo, OnTreasureAllInfo);
            Global.Messenger.RemoveListener<FairylandInfo>(DgMsgID.eBroadCast_NotifyFairylandAllInfo, OnFairylandAllInfo);
            Global.Messenger.RemoveListener<MysticCanyonInfo>(DgMsgID.eBroadCast_NotifyMysticCanyonAllInfo, OnMysticCanyonAllInfo);

            Global.Messenger.RemoveListener<List<PlayPeriodActivityInfo>>(DgMsgID.eBroadCast_UpdateGamePlayRewardData, OnUpdateGamePlayRewardData);
            Global.Messenger.RemoveListener<List<ProductionActivityConfig>>(DgMsgID.eBroadCast_UpdateProductionData, OnUpdateProductionData);

            Global.Messenger.RemoveListener<List<MergeServerActivityConfig>, List<MergeServerActivityInfo>>(DgMsgID.eBroadCast_UpdateMergeServerData, OnUpdateMergeServerData);

            Global.Messenger.RemoveListener<VIPWealInfo>(DgMsgID.eBroadCast_UpdateVipWealData, OnUpdateVIPWealData);
            // The three slot-machine removals are grouped here, away from where they sit in
            // InitMessages. Only matching ID, types and handler matter for removal.
            Global.Messenger.RemoveListener<C2SSlotMachineActivityInfoResponse>(DgMsgID.eBroadCast_UpdateSlotMachineAll_Info, OnUpdateSlotMachineAllInfo);
            Global.Messenger.RemoveListener<SlotMachineActivityInfo>(DgMsgID.eBroadCast_UpdateSlotMachineDraw_Info, OnUpdateSlotMachineDrawInfo);
            Global.Messenger.RemoveListener<C2SSlotMachineRankResponse>(DgMsgID.eBroadCast_UpdateSlotMachineRank_Info, OnUpdateSlotMachineRankInfo);

            Global.Messenger.RemoveListener<List<LobbyRoomInfo>>(DgMsgID.eBroadCast_UpdateSecretRoomListInfo, OnUpdateSecretRoomListInfo);
            Global.Messenger.RemoveListener<List<int>>(DgMsgID.eBroadCast_UpdateGuaidingHeroList, OnUpdateGuaidingHeroList);
            Global.Messenger.RemoveListener<C2SGetCommonMissionListResponse>(DgMsgID.eBroadCast_UpdateTaskList, OnGetTaskList);

            // The last removal pairs with the last subscription in InitMessages.
            Global.Messenger.RemoveListener<S2CVipCardInfoNtf>(DgMsgID.eBroadCast_NotifyVipCardInfoNtf, OnVipCardInfoNtf);

        }
        /// <summary>
        /// Adds one key-to-handler pair. If the key is already present, the existing handler stays
        /// and only a log line is written. This avoids the exception Dictionary.Add throws on a
        /// duplicate key. For example, registering a second handler under an existing key leaves
        /// the first handler routing that message.
        /// </summary>
        private void RigisterNetMsg(string strMsg, NetMsgHandl handle)
        {
            if (m_dictMsg.ContainsKey(strMsg)) 
            {
                // The duplicate is only logged, and the key itself is not included in the message.
                LSLog.Log(LSLogTag.LogCommon, "RigisterNetMsg key is same!");
            }
            else m_dictMsg.Add(strMsg, handle);
        }

        /// <summary>
        /// Fills the JSON routing table. Each method group converts to NetMsgHandl, which selects
        /// the (JsonData, ProtoParam) overload where the name is shared with a typed Messenger
        /// handler. Requires m_dictMsg to have been created, which Init does first.
        /// </summary>
        private void RigisterAllNetMsg()
        {
            RigisterNetMsg(NetMsgType.Response, OnResponse);
            // Binds the JSON OnProfile overload, which writes through
            // UpdateCollection<PlayerModel> rather than through the playerModel instance.
            RigisterNetMsg(NetMsgType.Profile, OnProfile);
            RigisterNetMsg(NetMsgType.OtherPlayer, OnOtherPlayer);
            RigisterNetMsg(NetMsgType.BattleInfo, OnBattleInfo);
            RigisterNetMsg(NetMsgType.ScoreInfo, OnScoreInfo);
            RigisterNetMsg(NetMsgType.CopyInfo, OnCopyInfo);
            RigisterNetMsg(NetMsgType.ActiveAllInfo, OnActCopyInfo);
            RigisterNetMsg(NetMsgType.SkillInfo, OnSkillInfo);
            // FreeLottery and ChargeLottery are separate keys pointing at the same handler, so
            // both are added unless the two constants hold the same string.
            RigisterNetMsg(NetMsgType.FreeLottery, OnChargeLottery);
            RigisterNetMsg(NetMsgType.ChargeLottery, OnChargeLottery);
            RigisterNetMsg(NetMsgType.Taskinfo, OnTaskInfo);
            RigisterNetMsg(NetMsgType.GuideFinishList, OnFinishGuideList);
            RigisterNetMsg(NetMsgType.CopyAllInfo, OnCopyAllInfo);
            RigisterNetMsg(NetMsgType.ScenarioList, OnScenarioList);
            RigisterNetMsg(NetMsgType.RankInfo, OnRankInfo);
            RigisterNetMsg(NetMsgType.MeltResponse, OnMeltResponse);
            RigisterNetMsg(NetMsgType.Reward_AchieveList, OnRewardAchieveList);
            RigisterNetMsg(NetMsgType.PlayerOtherList, OnPlayerOtherList);
            RigisterNetMsg(NetMsgType.OtherMatrix, OnOtherMatrix);
            // Server error codes go through OnErrorCode, which shows a prompt panel, or logs when
            // the code is -1.
            RigisterNetMsg(NetMsgType.ServerErrorCode, OnErrorCode);
            RigisterNetMsg(NetMsgType.PrizeShowItem, OnPrizeShowItem);
            // A level change refreshes the profile and then the skills from one payload, through
            // OnPlayerLevelChange.
            RigisterNetMsg(NetMsgType.PlayerLevelChange, OnPlayerLevelChange);
            RigisterNetMsg(NetMsgType.XilianList, OnXlList);
            RigisterNetMsg(NetMsgType.StoreList, OnStoreList);
            RigisterNetMsg(NetMsgType.MailList, OnMailList);
            RigisterNetMsg(NetMsgType.NoticeList, OnNoticeList);
            RigisterNetMsg(NetMsgType.ItemList, OnItemList);
            RigisterNetMsg(NetMsgType.ItemChange, OnItemChange);
            RigisterNetMsg(NetMsgType.SystemList, OnFinishSystemList);
            RigisterNetMsg(NetMsgType.ArenaInfo, OnArenaInfo);
            RigisterNetMsg(NetMsgType.TeamCopyInfo, OnTeamCopyInfo);
            RigisterNetMsg(NetMsgType.PkInfo, OnPkInfo);
        }

        /// <summary>
        /// Handles a transport-level failure identified by an integer type. Type 1 and type 2 each
        /// show the tips panel with a different prompt, read from PromptData by its key. Any other
        /// value only produces the log line. For example, nType = 2 logs "NetError : type=2", shows
        /// the prompt stored under "NetWorkErrorLong" and unlocks. nType = 5 logs and unlocks with
        /// no panel. The method returns true on every path.
        /// </summary>
        public bool ParseError(int nType)
        {
            LSLog.Log(LSLogTag.LogCommon, "NetError : type=" + nType);
            if (nType == 1)
            {
                // The prompt is passed as object through a two-argument broadcast, with the panel
                // name first, so the UI side receives the panel name and its content together.
                Global.Messenger.Broadcast<string, object>(DgMsgID.eUI_ShowPanel, "UGUI_Prompt_TipsCtrl", PromptData.GetPrompt("NetWorkErrorCode"));
            }
            else if (nType == 2)
            {
                Global.Messenger.Broadcast<string, object>(DgMsgID.eUI_ShowPanel, "UGUI_Prompt_TipsCtrl", PromptData.GetPrompt("NetWorkErrorLong"));
            }
            else 
            { }

            // Runs after every branch, including types that show nothing, so
            // HttpManager.m_bLockReq is false whenever this method returns.
            HttpManager.m_bLockReq = false;
            return true;
        }

        /// <summary>
        /// Passes the raw payload to the callback stored on the request's ProtoParam. When there is
        /// no callback, the response is dropped. param itself is read without a null check, so this
        /// route needs a non-null ProtoParam.
        /// </summary>
        private void OnResponse(JsonData data, ProtoParam param)
        {
            if (param.callBack != null)
            {
                param.callBack(data);
            }
        }
        /// <summary>
        /// Passes the list of open system ids straight to the login protocol data. The list is not
        /// checked or copied here.
        /// </summary>
        private void OnUpdateSystemOpenInfo(List<int> data)
        {
            ModelLayer.Instance.loginProtocolData.UpdateData(data);
        }
        /// <summary>
        /// Writes the JSON profile into the PlayerModel collection and then broadcasts DataReady.
        /// The broadcast comes after the update so that listeners read the new values.
        /// OnPlayerLevelChange also calls this with the "profile" member of its payload.
        /// </summary>
        private void OnProfile(JsonData data, ProtoParam param)
        {
            ModelLayer.Instance.UpdateCollection<PlayerModel>(data);

            Global.Messenger.Broadcast(DgMsgID.eBroadCast_DataReady);
        }
        /// <summary>
        /// The typed profile path. It updates the player model only when one exists, but it
        /// broadcasts DataReady in both cases. Listeners may therefore be notified even though
        /// nothing was written.
        /// </summary>
        private void OnProfile(PlayerProfile data)
        {
            if (ModelLayer.Instance.playerModel != null)
            {
                ModelLayer.Instance.playerModel.UpdateData(data);
            }
            Global.Messenger.Broadcast(DgMsgID.eBroadCast_DataReady);
        }
        /// <summary>
        /// Splits a level-change payload into its profile part and its skill list part. Both
        /// members are read by indexer without a presence check, so the payload must contain both.
        /// The profile goes first, which means DataReady is broadcast before SkillInfoChanged. A
        /// null payload does nothing.
        /// </summary>
        private void OnPlayerLevelChange(JsonData data, ProtoParam param)
        {
            if (data != null)
            {
                OnProfile(data["profile"], param);
                OnSkillInfo(data["skilllist"], param);
            }
        }
        /// <summary>
        /// Accepts only a JSON array. Null or any other JSON shape returns before the model update,
        /// and in that case DataReady_Notice is not broadcast.
        /// </summary>
        private void OnNoticeList(JsonData data, ProtoParam param)
        {
            if (data == null || !data.IsArray)
                return;

            ModelLayer.Instance.UpdateCollection<NoticeData>(data);
            Global.Messenger.Broadcast(DgMsgID.eBroadCast_DataReady_Notice);
        }
        /// <summary>
        /// The JSON mail route writes through UpdateCollection&lt;MailData&gt;. The typed overload
        /// below writes to the mailData instance instead.
        /// </summary>
        private void OnMailList(JsonData data, ProtoParam param)
        {
            ModelLayer.Instance.UpdateCollection<MailData>(data);
        }
        /// <summary>
        /// The typed mail route, bound through eBroadCast_NotifyMailList. The list goes to
        /// mailData.UpdateData without a null check.
        /// </summary>
        private void OnMailList(List<protocol.MailInfo> data)
        {
            ModelLayer.Instance.mailData.UpdateData(data);
        }
        private void OnNoticePointData(List<bool> data)
        {
            ModelLayer.Instance.noticePointData.m_NoticeList = data;
        }

        private void OnSignData(protocol.SignInfo data)
        {
            ModelLayer.Instance.signData.UpdateData(data);
        }
        /// <summary>
        /// Day-based login rewards go to the seven-day login model. The online time rewards handled
        /// next go to a different model, loginRewardData.
        /// </summary>
        private void OnDayRewardData(protocol.DaysInfo data)
        {
            ModelLayer.Instance.sevenDaysLoginModel.UpdateRewardData(data);
        }
        private void OnTimeRewardData(protocol.TimeInfo data)
        {
            ModelLayer.Instance.loginRewardData.UpdateOnlineTimeInfo(data);
        }

        /// <summary>
        /// The full card-draw response and the CardDrawInfo handled in OnCardInfoData both reach
        /// drawCardModel.UpdateCardDrawInfo, through two different overloads.
        /// </summary>
        private void OnCardDrawInfoData(protocol.C2SCardDrawInfoResponse response)
        {
            ModelLayer.Instance.drawCardModel.UpdateCardDrawInfo(response);
        }
        private void OnCardDrawTaskStatus(protocol.MissionInfo info)
        {
            ModelLayer.Instance.drawCardModel.UpdateCardDrawMissionInfo(info);
        }
        /// <summary>
        /// A single card-draw notification, applied through its own update method rather than
        /// through the full-info overloads.
        /// </summary>
        private void OnOneCardDrawInfo(protocol.S2CCardDrawInfoNtf ntf)
        {
            ModelLayer.Instance.drawCardModel.UpdateCardDrawInfoNtf(ntf);
        }
        private void OnCardInfoData(protocol.CardDrawInfo data)
        {
            ModelLayer.Instance.drawCardModel.UpdateCardDrawInfo(data);
        }

        private void OnLevelFriendListData(List<protocol.LevelTeamFriendInfo> data)
        {
            ModelLayer.Instance.friendModuleData.UpdateLevelTeamFriendListData(data);
        }
        private void OnRecentTeamListData(List<protocol.RecentTeamer> data)
        {
            ModelLayer.Instance.friendModuleData.UpdateRecentTeamListData(data);
        }
        /// <summary>
        /// The JSON refine list goes straight to the equipment model. There is no null check,
        /// unlike OnMeltResponse.
        /// </summary>
        private void OnXlList(JsonData data, ProtoParam param)
        {
            ModelLayer.Instance.equipModel.UpdateXlList(data);
        }
        /// <summary>
        /// The JSON StoreList entry ends here without touching a model. Store data reaches
        /// storeModelData only through the typed overload below.
        /// </summary>
        private void OnStoreList(JsonData data, ProtoParam param)
        {

        }
        private void OnStoreList(List<StoreInfo> data)
        {
            ModelLayer.Instance.storeModelData.UpdateData(data);
        }
        /// <summary>
        /// Passes the matrix together with the type int from the broadcast, so heroModel can tell
        /// which matrix the update belongs to.
        /// </summary>
        private void OnMatrix(protocol.MatrixInfo data, int type)
        {
            ModelLayer.Instance.heroModel.UpdateData(data, type);
        }
        /// <summary>
        /// Ignores a null payload. Otherwise it updates the MeltData collection and then broadcasts
        /// the melt notification, so listeners see the new data.
        /// </summary>
        private void OnMeltResponse(JsonData data, ProtoParam param)
        {
            if (data == null)
                return;
            ModelLayer.Instance.UpdateCollection<MeltData>(data);
            Global.Messenger.Broadcast(DgMsgID.eBroadCast_NotifyMeltResponse);
        }
        /// <summary>
        /// Other players' brief data arrives under the OtherPlayer key and is stored as the
        /// BriefCopyData collection.
        /// </summary>
        private void OnOtherPlayer(JsonData data, ProtoParam param)
        {
            ModelLayer.Instance.UpdateCollection<BriefCopyData>(data);
        }
        private void OnOtherMatrix(JsonData data, ProtoParam param)
        {

        }
        /// <summary>
        /// The typed matrix of another player is stored on playerOtherListData. The JSON overload
        /// above, registered under OtherMatrix, leaves it unchanged.
        /// </summary>
        private void OnOtherMatrix(MatrixFightInfo data)
        {
            ModelLayer.Instance.playerOtherListData.UpdateMatrix(data);
        }
        private void OnBattleInfo(JsonData data, ProtoParam param)
        {

        }
        private void OnScoreInfo(JsonData data, ProtoParam param)
        {

        }
        /// <summary>
        /// Writes to the DataLayer cached in Init, not to ModelLayer. Calling it before Init throws
        /// because m_dataLayer is still null.
        /// </summary>
        private void OnCopyInfo(JsonData data, ProtoParam param)
        {
            m_dataLayer.UpdateCollection<PvmData>(data);
        }
        private void OnActCopyInfo(JsonData data, ProtoParam param)
        {
            ModelLayer.Instance.UpdateCollection<ActCopyModel>(data);
        }

        /// <summary>
        /// The JSON team copy route updates through UpdateCollection&lt;TeamCopyModel&gt;. The
        /// typed route below calls teamCopyModel.UpdateData directly.
        /// </summary>
        private void OnTeamCopyInfo(JsonData data, ProtoParam param)
        {
            ModelLayer.Instance.UpdateCollection<TeamCopyModel>(data);
        }

        private void OnTeamCopyInfo(TeamInfo data)
        {
            ModelLayer.Instance.teamCopyModel.UpdateData(data);
        }

        private void OnLevelTeamCopyInfo(LevelTeamInfo data)
        {
            ModelLayer.Instance.teamCopyModel.UpdateLevelTeamData(data);
        }

        /// <summary>
        /// The unified battle count is set as a plain number on the team copy model. No check is
        /// made here.
        /// </summary>
        private void OnLevelTeamCopyNtf(int times)
        {
            ModelLayer.Instance.teamCopyModel.SetUnifyBattleTimes(times);
        }

        private void OnVIPInfoData(VipInfo data)
        {
            ModelLayer.Instance.vipData.UpdateData(data);
        }
        /// <summary>
        /// The JSON PK route writes PkModuleData into the DataLayer, while the typed route below
        /// writes ModelLayer's pkModuleModel. The two routes feed different stores.
        /// </summary>
        private void OnPkInfo(JsonData data, ProtoParam param)
        {
            m_dataLayer.UpdateCollection<PkModuleData>(data);
        }
        private void OnPkInfo(protocol.PKInfo data)
        {
            ModelLayer.Instance.pkModuleModel.UpdateData(data);
        }
        /// <summary>
        /// The three challenge modes (mystic canyon, treasure, fairyland) share
        /// challengeModuleData, and each handler calls its own update method on it.
        /// </summary>
        private void OnMysticCanyonAllInfo(MysticCanyonInfo data)
        {
            ModelLayer.Instance.challengeModuleData.UpdateMysticCanyonData(data);
        }

        private void OnTreasureAllInfo(TreasureInfo data)
        {
            ModelLayer.Instance.challengeModuleData.UpdateTreasureData(data);
        }

        private void OnFairylandAllInfo(FairylandInfo data)
        {
            ModelLayer.Instance.challengeModuleData.UpdateFairylandData(data);
        }

        /// <summary>
        /// officePKModuleModel.UpdateData is overloaded. This handler and the player-list and
        /// report-list handlers below each bind a different overload through their argument type
        /// (AsyncInfo, List&lt;AsyncPlayer&gt;, List&lt;AsyncReport&gt;).
        /// </summary>
        private void OnOfflinePkInfo(AsyncInfo data)
        {
            ModelLayer.Instance.officePKModuleModel.UpdateData(data); 
        }
        /// <summary>
        /// The matrix used for offline PK goes to its own update method, separate from the
        /// heroModel matrix in OnMatrix.
        /// </summary>
        private void OnOfflinePkMatrix(MatrixInfo data)
        {
            ModelLayer.Instance.officePKModuleModel.UpdateMatrixData(data);
        }
        private void OnOfflinePkPlayerList(List<AsyncPlayer> data)
        {
            ModelLayer.Instance.officePKModuleModel.UpdateData(data);
        }
        private void OnOfflinePkReportList(List<AsyncReport> data)
        {
            ModelLayer.Instance.officePKModuleModel.UpdateData(data);
        }
        private void OnRunningHeroData(RunningHeroInfo data)
        {
            ModelLayer.Instance.runningHeroModel.UpdateData(data);
        }
        private void OnRunningHeroDataBuddyList(List<RunningHeroBuddyInfo> data)
        {
            ModelLayer.Instance.runningHeroModel.UpdateDataBuddyList(data);
        }
        
        /// <summary>
        /// The parameter order matches the subscription's type arguments: info first, configs
        /// second. The model receives them in the same order.
        /// </summary>
        private void OnGroupPurchaseMultiData(List<GroupBuyingActivityInfo> info, List<GroupBuyingActivityConfig> configs) 
        {
            ModelLayer.Instance.groupPurchMulData.UpdateData(info, configs);
        }

        /// <summary>
        /// Configs come first here, the reverse of the group-purchase handler, and are passed to
        /// rechargeEvtData in that order.
        /// </summary>
        private void OnReCostEventData(List<VipPayActivityConfig> configData, List<VipPayActivityInfo> payData) 
        {
            ModelLayer.Instance.rechargeEvtData.UpdateData(configData,payData);
        }

        private void OnOpenServerFundData(OpenServerFundInfo data)
        {
            ModelLayer.Instance.openServerFundData.UpdateData(data);
        }

        /// <summary>
        /// The limited gift bag, month card and VIP card lists all land on vipData, each through
        /// its own update method.
        /// </summary>
        private void OnLimitGiftBagData(List<protocol.GiftPackInfo> data)
        {
            ModelLayer.Instance.vipData.UpdateLimitGiftBag(data);
        }

        private void OnDiscountGiftBagData(List<protocol.GiftSpecInfo> data)
        {
        }

        private void OnMonthCardData(List<protocol.MonthCardInfo> data)
        {
            ModelLayer.Instance.vipData.UpdateMonthCardGiftBag(data);
        }

        private void OnVipCardData(List<protocol.VipCardInfo> data)
        {
            ModelLayer.Instance.vipData.UpdateVipCardByServer(data);
        }

        private void OnLevelRewardData(List<protocol.LevelGiftInfo> data)
        {
            ModelLayer.Instance.loginRewardData.UpdateLevelGiftData(data);
        }

        private void OnTurnplateLuckyDrawData(protocol.C2SActivityTurnTableInfoResponse data) 
        {
            ModelLayer.Instance.turpLuckDrawData.UpdateData(data);
        }
        /// <summary>
        /// Passes all three reward lists through in order. The first two have the same type, so
        /// their meaning depends entirely on the order the broadcaster used.
        /// </summary>
        private void OnTurnplateRewardData(List<protocol.TurnTableRankReward> highRankList, List<protocol.TurnTableRankReward> rankList, List<protocol.TurnTableScoreReward> pointList)
        {
            ModelLayer.Instance.turpLuckDrawData.UpdateRewardData(highRankList, rankList, pointList);
        }

        private void OnTurnplateRewardListData(List<protocol.TurnTableScoreReward> pointList)
        {
            ModelLayer.Instance.turpLuckDrawData.UpdateRewardListData(pointList);
        }

        /// <summary>
        /// rankMe is passed next to the rank list so the model can show the player's own rank
        /// alongside it.
        /// </summary>
        private void OnTurnplateRankData(List<protocol.TurnTableRankItem> rankList, int rankMe)
        {
            ModelLayer.Instance.turpLuckDrawData.UpdateRankData(rankList, rankMe);
        }

        //=================== 名将榜相关 ======================

        private void OnGeneralsAwardInfo(C2SActivityLimitingTableInfoResponse data)
        {
            // The info response and the data response, handled next, each go to their own update
            // method on generalsAward.
            ModelLayer.Instance.generalsAward.UpdateData(data);
        }

        private void OnGeneralsAwardData(C2SActivityLimitingTableDataResponse data)
        {
            ModelLayer.Instance.generalsAward.UpdateGeneralsAwardData(data);
        }

        /// <summary>
        /// The daily spending response is passed whole to dailyCostInfoModel.UpdateDataByServer.
        /// </summary>
        private void OnDailyCostInfoData(protocol.C2SDailyCostInfoResponse payData) 
        {
            ModelLayer.Instance.dailyCostInfoModel.UpdateDataByServer(payData);
        }
        private void OnExchangeInfoData(List<protocol.ExchangeActivityInfo> data) 
        {
            ModelLayer.Instance.exchangeEvtData.UpdateData(data);
        }

        /// <summary>
        /// The newbie welcome activity response updates rechargeEvtNewbieData.
        /// </summary>
        private void OnNewbieInfoData(C2SWelcomePlayerActivityInfoResponse data) 
        {
            ModelLayer.Instance.rechargeEvtNewbieData.UpdateData(data);
        }

        private void OnPreShowNoticeData(C2SActivitysPreNoticeResponse data)
        {
            ModelLayer.Instance.rechargeNoticeData.UpdateData(data);
        }
        private void OnLimitShareData(C2SLimitShareActivityInfoResponse data)
        { 
            ModelLayer.Instance.rechargeLimitShareData.UpdateData(data);
        }
        /// <summary>
        /// Community config and community status both update communityMediaData, the config whole
        /// and the status through UpdateAllStatus.
        /// </summary>
        private void OnCommunityConfigData(C2SActivityCommunityFollowConfigResponse data)
        {
            ModelLayer.Instance.communityMediaData.UpdateData(data);
        }
        /// <summary>
        /// Only item_list is passed on. data is dereferenced without a null check, so a null
        /// response throws here.
        /// </summary>
        private void OnCommunityData(C2SActivityCommunityFollowInfoResponse data)
        {
            ModelLayer.Instance.communityMediaData.UpdateAllStatus(data.item_list);
        }

        private void OnResourceKeepData(ResourceKeepInfo data)
        {
            ModelLayer.Instance.resKeepData.UpdateData(data);
        }
        /// <summary>
        /// The config list and the progress list are handed together to UpdateAllData in the order
        /// received.
        /// </summary>
        private void OnFestivalEventData(List<FestivalActivityConfig> configList, List<FestivalActivityInfo> progressList) 
        {
            ModelLayer.Instance.festivalEvtData.UpdateAllData(configList, progressList);
        }
        private void OnUpdateGamePlayRewardData(List<PlayPeriodActivityInfo> infoList)
        {
            ModelLayer.Instance.gamePlayRewardData.UpdateGamePlayRewardProgressData(infoList);
        }
        private void OnUpdateProductionData(List<ProductionActivityConfig> infoList)
        {
            ModelLayer.Instance.productEvtData.UpdateData(infoList);
        }

        private void OnUpdateMergeServerData(List<MergeServerActivityConfig> config, List<MergeServerActivityInfo> info)
        {
            ModelLayer.Instance.mergeServerEvtData.UpdateAllData(config, info);
        }
        private void OnUpdateVIPWealData(VIPWealInfo data)
        {
            ModelLayer.Instance.vipWealData.UpdateData(data);
        }
        /// <summary>
        /// The room list is passed with the flag true. The flag is read by the arcade model.
        /// </summary>
        private void OnUpdateSecretRoomListInfo(List<LobbyRoomInfo> roomList)
        {
            ModelLayer.Instance.arcadeModel.UpdateSecretAreaGroupListInfo(roomList, true);
        }

        private void OnUpdateGuaidingHeroList(List<int> list)
        {
            ModelLayer.Instance.dtGuaidingAllModel.UpdateGuaidingHeroList(list);
        }

        /// <summary>
        /// The JSON CopyAllInfo entry makes no model update. Copy group data comes only through the
        /// typed overload below.
        /// </summary>
        private void OnCopyAllInfo(JsonData data, ProtoParam param)
        {
        }
        /// <summary>
        /// Rebuilds the group data first and then derives the last group and copy. Reversing the
        /// two calls would compute the last group from stale data. Both the regular and the
        /// activity copy broadcasts arrive here.
        /// </summary>
        private void OnCopyAllInfo(List<PlayerCopyInfo> data)
        {
            ModelLayer.Instance.pvmModel.UpdateGroupData(data);
            ModelLayer.Instance.pvmModel.UpdateLastGroupAndCopy();
        }
        private void OnNightmareCopyAllInfo(NightmareTeamInfo data)
        {
            ModelLayer.Instance.pvmModel.UpdateNightmareGrounpData(data);
        }
        private void OnEliteCopyAllInfo(EliteTeamInfo data)
        {
            ModelLayer.Instance.pvmModel.UpdateEliteGrounpData(data);
        }
        /// <summary>
        /// The JSON skill route. It returns on null, otherwise it updates the SkillModelData
        /// collection and broadcasts SkillInfoChanged with true. OnPlayerLevelChange reaches this
        /// with the "skilllist" member.
        /// </summary>
        private void OnSkillInfo(JsonData data, ProtoParam param)
        {
            if (data == null)
                return;

            ModelLayer.Instance.UpdateCollection<SkillModelData>(data);
            Global.Messenger.Broadcast(DgMsgID.eBroadCast_SkillInfoChanged, true);
        }
        /// <summary>
        /// The typed skill route has the same shape as the JSON one: a null list is ignored,
        /// otherwise skillModelData is updated and then the same SkillInfoChanged broadcast is
        /// sent.
        /// </summary>
        private void OnSkillInfo(List<SkillDetailInfo> data)
        {
            if (data == null)
                return;
            ModelLayer.Instance.skillModelData.UpdateData(data);
            Global.Messenger.Broadcast(DgMsgID.eBroadCast_SkillInfoChanged, true);
        }
        private void OnBuddyTaskList(protocol.BuddyTask data)
        {
            ModelLayer.Instance.achievementModel.UpdateBuddyTask(data);
        }
        /// <summary>
        /// Reaches through playerModel to its master model with no null check, unlike the typed
        /// OnProfile, so a forge update needs the player model to exist.
        /// </summary>
        private void OnUpdateForgeInfo(List<ForgeSlotInfo> slotinfolist)
        {
            ModelLayer.Instance.playerModel.m_MasterModel.UpdateForegeInfo(slotinfolist);
        }
        /// <summary>
        /// Replaces the bag collection from JSON and then broadcasts the item-change notification
        /// with true.
        /// </summary>
        private void OnItemList(JsonData data, ProtoParam param)
        {
            ModelLayer.Instance.UpdateCollection<BagModelData>(data);
            Global.Messenger.Broadcast(DgMsgID.eBroadCast_NotifyItemChange, true);
        }
        /// <summary>
        /// Each bag category (gate, prop, jewelry, fashion, accessory, wing) has its own handler
        /// and its own bagModel update method. Each receives the full response object.
        /// </summary>
        private void OnGateItemList(protocol.C2SGetGateInfoResponse data)
        {
            ModelLayer.Instance.bagModel.UpdateDataGate(data);
        }
        private void OnPropItemList(protocol.C2SGetPropInfoResponse data)
        {
            ModelLayer.Instance.bagModel.UpdateDataProp(data);
        }
        private void OnJewelryItemList(protocol.C2SGetJewelryInfoResponse data)
        {
            ModelLayer.Instance.bagModel.UpdateDataJewelry(data);
        }
        private void OnFashionItemList(protocol.C2SGetFashionInfoResponse data)
        {
            ModelLayer.Instance.bagModel.UpdateDataFashion(data);
        }
        private void OnAccessoryItemList(protocol.C2SGetAccessoryInfoResponse data)
        {
            ModelLayer.Instance.bagModel.UpdateDataAccessory(data);
        }
        private void OnWingItemList(protocol.C2SGetWingInfoResponse data)
        {
            ModelLayer.Instance.bagModel.UpdateDataWing(data);
        }
        /// <summary>
        /// Rebuilds the master model from the full equipment response. InitProperty resets it
        /// first. The equipment level, equips, equipment stars, stones, halidoms, fight souls and
        /// display info are then loaded. UpdateMaterJewelryAttr and UpdateAllFightSoul run only
        /// after all inputs are set, because they derive values from them. The talisman data goes
        /// to a separate model. equips_info and halidoms_info are dereferenced without checks, so
        /// both must be present.
        /// </summary>
        private void OnMasterEquip(C2SMasterGetAllResponse data)
        {
            PlayerModel playerModel = ModelLayer.Instance.playerModel;

            // The reset has to come before the updates below. Otherwise values left from an
            // earlier full load would mix with the new ones.
            playerModel.m_MasterModel.InitProperty();

            playerModel.m_MasterModel.MasterEquipLevel = data.equips_info.intensify_master_level;
            playerModel.m_MasterModel.UpdateEquip(data.equips_info.equip_list);
            playerModel.m_MasterModel.UpdateEquipStar(data.master_equip_star_info);
            playerModel.m_MasterModel.UpdateStone(data.stonelist);
            playerModel.m_MasterModel.UpdateHalidom(data.halidoms_info.halidom_list);

            playerModel.m_MasterModel.UpdateFightSoul(data.fight_souls_info);
            playerModel.m_MasterModel.UpdatePlayerShow(data.show_info);
            // The derived recalculations come after every input update. If they moved earlier,
            // they would work from incomplete data.
            playerModel.m_MasterModel.UpdateMaterJewelryAttr();
            playerModel.m_MasterModel.UpdateAllFightSoul();

            ModelLayer.Instance.fiveEleTalismanModel.SetTalismanInfo(data.wuxinglus_info);
        }
        /// <summary>
        /// A single-equipment update applied on top of the current master model, with no reset. It
        /// relies on an earlier full load from OnMasterEquip.
        /// </summary>
        private void OnOneMasterEquip(MasterEquipInfo info)
        {
            PlayerModel playerModel = ModelLayer.Instance.playerModel;

            playerModel.m_MasterModel.UpdateEquip(info);
        }
        private void OnOneMasterStone(MasterStoneInfo info)
        {
            PlayerModel playerModel = ModelLayer.Instance.playerModel;

            playerModel.m_MasterModel.UpdateStone(info);
        }
        /// <summary>
        /// Applies only the first star entry. For a list of three entries, only infoList[0] reaches
        /// UpdateEquipStarByEquipAddStar. A null or empty list returns before any update.
        /// </summary>
        private void OnOneMasterStar(List<MasterEquipStarInfo> infoList)
        {
            PlayerModel playerModel = ModelLayer.Instance.playerModel;
            if (infoList == null || infoList.Count == 0)
            {
                return;
            }
            playerModel.m_MasterModel.UpdateEquipStarByEquipAddStar(infoList[0]);
        }
        private void OnItemChange(JsonData data, ProtoParam param)
        {

        }
        private void OnFinishGuideList(JsonData data, ProtoParam param)
        {
        }
        private void OnFinishGuideList(List<protocol.GuideInfo> data)
        {

        }
        /// <summary>
        /// All hero-side handlers below write to heroModel, and the method called is chosen by
        /// payload: buddy info, attribute list, prop list, a single prop, a single attribute, or
        /// fight values.
        /// </summary>
        private void OnEntityBuddyInfo(List<protocol.BuddyInfo> data)
        {
            ModelLayer.Instance.heroModel.UpdateAllHeroBuddyInfo(data);
        }
        private void OnEntityAttr(List<protocol.BuddyAttribute> data)
        {
            ModelLayer.Instance.heroModel.UpdateData(data);
        }
        private void OnEntityProp(List<protocol.BuddyProp> data)
        {
            ModelLayer.Instance.heroModel.UpdateListPropData(data);
        }
        private void OnOneEntityProp(protocol.BuddyProp data)
        {
            ModelLayer.Instance.heroModel.UpdatePropData(data);
        }
        /// <summary>
        /// Calls the single-attribute UpdateData overload. The list handler above and OnMatrix
        /// reach other overloads of the same name.
        /// </summary>
        private void OnEntityAttrOne(protocol.BuddyAttribute data)
        {
            ModelLayer.Instance.heroModel.UpdateData(data);
        }
        private void OnEntityFight(List<protocol.BuddyFight> data)
        {
            ModelLayer.Instance.heroModel.UpdateHeroFight(data);
        }
        private void OnFreeLottery(List<LotteryItem> data)
        {
            ModelLayer.Instance.pvmModel.UpdateFreeLottery(data);
        }
        private void OnChargeLottery(JsonData data, ProtoParam param)
        {

        }
        private void OnTaskInfo(JsonData data, ProtoParam param)
        {
            ModelLayer.Instance.UpdateCollection<TaskModelData>(data);
        }
        /// <summary>
        /// A null equipment is ignored. Otherwise the development result goes to equipModel.
        /// </summary>
        private void OnEquipDevelop(protocol.EquipInfo data)
        {
            if (data == null)
                return;
            ModelLayer.Instance.equipModel.UpdateEquipDevelop(data);
        }
        /// <summary>
        /// A null change list is ignored. An empty list is still passed on to
        /// equipModel.UpdateEquipChange.
        /// </summary>
        private void OnEquipChange(List<EquipInfo> data)
        {
            if (data == null)
                return;
            ModelLayer.Instance.equipModel.UpdateEquipChange(data);
        }
        private void OnJewelryChange(List<JewelryInfo> jewelryList, object[] obj)
        {
            ModelLayer.Instance.bagModel.UpdatePutJewelryChangeData(jewelryList, obj);
        }
        /// <summary>
        /// A fight soul change updates three places in order: the bag's fight soul data, then the
        /// fight soul data held with the master's equipment, then the full fight soul
        /// recalculation. That last step is the one OnMasterEquip also ends with, and it must run
        /// after both inputs are updated.
        /// </summary>
        private void OnFightSoulChange(List<Item> soullist)
        {
            PlayerModel playerModel = ModelLayer.Instance.playerModel;

            ModelLayer.Instance.bagModelData.UpdateFightSoulData(soullist);
            playerModel.m_MasterModel.UpdateEquipFightSoulData(soullist);
            playerModel.m_MasterModel.UpdateAllFightSoul();
        }
        /// <summary>
        /// A null payload is ignored. Otherwise scenario data goes into the DataLayer, like
        /// OnCopyInfo, and so requires Init to have run.
        /// </summary>
        private void OnScenarioList(JsonData data, ProtoParam param)
        {
            if (data == null)
                return;

            m_dataLayer.UpdateCollection<ScenarioData>(data);
        }
        private void OnRankInfo(JsonData data, ProtoParam param)//弃用
        {
        }
        private void OnRankInfo(protocol.RankInfo2 data, int rankType)
        {
            if (data == null)
            {
                return;
            }
        }
        /// <summary>
        /// A null response is ignored. Otherwise the page of guilds is passed together with the
        /// total guild count, which the list model receives separately from the page itself.
        /// </summary>
        private void OnGuildListInfo(protocol.C2SGuildGuildListResponse data)
        {
            if (data == null)
                return;
            ModelLayer.Instance.guildListModel.UpdateData(data.guild_list, data.all_guild_count);
        }
        private void OnCreateMyGuild(protocol.GuildDetailInfo data)
        {
            if (data == null)
                return;
            ModelLayer.Instance.guildMyModel.UpdateData(data);
        }
        /// <summary>
        /// Calls the GuildInfo-plus-title overload of guildMyModel.UpdateData, not the detail-info
        /// overload used when the guild is created or loaded.
        /// </summary>
        private void OnUpdateMyGuildInfo(protocol.GuildInfo data, int title)
        {
            ModelLayer.Instance.guildMyModel.UpdateData(data, title);
        }
        private void OnUpdateQuitGuildInfo(int quitCount, int lastQuitTimes)
        { 
            ModelLayer.Instance.guildMyModel.UpdateQuitData(quitCount, lastQuitTimes);
        }
        /// <summary>
        /// Applications the player has sent belong to the guild list model. The audit list handled
        /// next belongs to the player's own guild model.
        /// </summary>
        private void OnUpdateMyApplyInfo(List<protocol.ApplyInfo> data)
        {
            if (data == null)
                return;
            ModelLayer.Instance.guildListModel.UpdateApplyData(data);
        }
        private void OnUpdateMyGuildHandleInfo(List<protocol.AuditInfo> data)
        {
            if (data == null)
                return;
            ModelLayer.Instance.guildMyModel.UpdateHandleData(data);
        }
        private void OnUpdateMyGuildMemberInfo(List<protocol.MemberInfo> data)
        {
            if (data == null)
                return;
            ModelLayer.Instance.guildMyModel.UpdateMemberData(data);
        }
        /// <summary>
        /// Member damage uses the same MemberInfo list type as the member list update, but goes to
        /// a separate UpdateDamageData method.
        /// </summary>
        private void OnUpdateMyGuildMemberDamageInfo(List<protocol.MemberInfo> data)
        {
            if (data == null)
                return;
            ModelLayer.Instance.guildMyModel.UpdateDamageData(data);
        }
        private void OnUpdateMyGuildLogInfo(List<protocol.EventInfo> data)
        {
            if (data == null)
                return;
            ModelLayer.Instance.guildMyModel.UpdateLogData(data);
        }
        private void OnUpdateGuildDiscussInfo(int myDiscussTimes, int guildDiscussTimes)
        { 
            ModelLayer.Instance.guildMyModel.UpdateDiscussInfo(myDiscussTimes, guildDiscussTimes);
        }
        /// <summary>
        /// A null response is ignored. The donation response is forwarded to
        /// guildMyModel.UpdateDiscussData.
        /// </summary>
        private void OnUpdateGuildDonate(protocol.C2SGuildDonateResponse data)
        {
            if (data == null)
                return;
            ModelLayer.Instance.guildMyModel.UpdateDiscussData(data);
        }
        private void OnUpdateGuildTechInfo(List<protocol.TechInfo> data)
        {
            if (data == null)
                return;
            ModelLayer.Instance.guildMyModel.UpdateTechInfoData(data);
        }
        /// <summary>
        /// Both arguments are required. If either is null, nothing is applied, so the guild info
        /// and the tech list are never updated one without the other here.
        /// </summary>
        private void OnUpdateUpgradeTech(protocol.GuildInfo guildInfo, List<protocol.TechInfo> techInfo)
        {
            if (guildInfo == null || techInfo == null)
                return;
            ModelLayer.Instance.guildMyModel.UpdateUpgradeTechData(guildInfo, techInfo);
        }
        private void OnUpdateGuildSkillInfo(List<protocol.GuildSkillInfo> guildSkillInfo)
        {
            if (guildSkillInfo == null)
                return;
            ModelLayer.Instance.guildMyModel.UpdateGuildSkill(guildSkillInfo);
        }
        private void OnUpdateGuildPlayerSkillInfo(List<protocol.ExerciseSkillInfo> exerciseSkillInfo)
        {
            if (exerciseSkillInfo == null)
                return;
            ModelLayer.Instance.guildMyModel.UpdateGuildPlayerSkill(exerciseSkillInfo);
        }
        private void OnUpdateGuildSimpleInfo(protocol.GuildInfo data)
        {
            if (data == null)
                return;
            ModelLayer.Instance.guildMyModel.UpdateGuildSimpleData(data);
        }
        /// <summary>
        /// The full and single guild copy updates go to pvmModel. The guild challenge updates below
        /// go to guildMyModel.
        /// </summary>
        private void OnGuildGroupAllInfo(protocol.C2SGuildCopyAllInfoResponse data)
        { 
            ModelLayer.Instance.pvmModel.UpdateGuildGroupDataAll(data);
        }
        private void OnGuildGroupInfoSingle(protocol.C2SGuildCopyInfoResponse data)
        {
            ModelLayer.Instance.pvmModel.UpdateGuildGroupDataSingle(data);
        }
        private void OnGuildChallengeCopyInfo(protocol.C2SGuildChallengeInfoResponse data)
        {
            ModelLayer.Instance.guildMyModel.UpdateGuildChallengeInfo(data);
        }
        /// <summary>
        /// The single challenge info and the full response handled above both reach
        /// guildMyModel.UpdateGuildChallengeInfo, through different overloads.
        /// </summary>
        private void OnGuildChallengeCopyInfoSingle(protocol.GuildChallengeInfo data)
        { 
            ModelLayer.Instance.guildMyModel.UpdateGuildChallengeInfo(data);
        }
        /// <summary>
        /// Updates the copy progress in pvmModel first, then broadcasts the copy_id of the updated
        /// copy. Listeners reacting to the id therefore read the new progress.
        /// </summary>
        private void OnUpdateGuildCopyProgress(protocol.S2CCopyProgressNtf data)
        {
            if (data == null)
                return;
            ModelLayer.Instance.pvmModel.UpdateGuildCopyProgress(data);
            Global.Messenger.Broadcast(DgMsgID.eBroadCast_UpdateGuildCopy_Progress, data.copy_id);
        }

        /// <summary>
        /// The promotion model is fetched by type and cast. If the collection returned is of
        /// another type, the cast throws InvalidCastException. If it is null, the call on the next
        /// line throws.
        /// </summary>
        private void OnUpdateGuildPromotion_BoardInfo(List<protocol.GuildMemberPosInfo> data)
        {
            GuildPromotionModel GJBModel = (GuildPromotionModel)ModelLayer.Instance.GetCollection<GuildPromotionModel>();
            GJBModel.UpdateMemberPosInfo(data);
        }

        /// <summary>
        /// Same lookup and cast as above. The changed-positions list goes to a separate update
        /// method from the full board.
        /// </summary>
        private void OnUpdateGuildPromotion_BoardInfoChanged(List<protocol.GuildMemberPosInfo> data)
        {
            GuildPromotionModel GJBModel = (GuildPromotionModel)ModelLayer.Instance.GetCollection<GuildPromotionModel>();
            GJBModel.UpdateMemberPosInfo_Changed(data);
        }

        private void OnUpdateGuildPromotion_VsList(List<protocol.GuildPkAginstUnit> data)
        {
            GuildPromotionModel GJBModel = (GuildPromotionModel)ModelLayer.Instance.GetCollection<GuildPromotionModel>();
            GJBModel.UpdateVsGuildInfo(data);
        }

        private void OnUpdateGuildPromotion_WinTimsInfo(List<protocol.GuildPkWinUnit> data)
        {
            GuildPromotionModel GJBModel = (GuildPromotionModel)ModelLayer.Instance.GetCollection<GuildPromotionModel>();
            GJBModel.UpdateGuildWinTimes(data);
        }

        /// <summary>
        /// A null response is ignored. Otherwise three of its fields (rule-viewed flag, activity
        /// infos, config) are passed separately to the slot machine model.
        /// </summary>
        private void OnUpdateSlotMachineAllInfo(C2SSlotMachineActivityInfoResponse data)
        {
            if (data == null)
            {
                return;
            }
            ModelLayer.Instance.slotMachineData.UpdateData(data.if_rule_viewed, data.activity_infos, data.config);
        }

        /// <summary>
        /// A single draw result. Unlike the full-info and rank handlers, it is passed on without a
        /// null check.
        /// </summary>
        private void OnUpdateSlotMachineDrawInfo(SlotMachineActivityInfo data)
        {
            ModelLayer.Instance.slotMachineData.UpdateDrawData(data);
        }

        /// <summary>
        /// Unwraps card_list and sends it to the same vipData method as OnVipCardData. Both VIP
        /// card routes end in one model call. The notification is dereferenced unguarded.
        /// </summary>
        private void OnVipCardInfoNtf(S2CVipCardInfoNtf s2CVipCardInfoNtf)
        {
            ModelLayer.Instance.vipData.UpdateVipCardByServer(s2CVipCardInfoNtf.card_list);
        }

        /// <summary>
        /// A null response is ignored. Otherwise the whole response goes to
        /// missionModelData.onGetTaskList.
        /// </summary>
        private void OnGetTaskList(protocol.C2SGetCommonMissionListResponse data)
        {
            if (data == null)
                return;
            ModelLayer.Instance.missionModelData.onGetTaskList(data);
        }

        /// <summary>
        /// A null response is ignored. Otherwise the rank list and the player's own entry are
        /// passed separately.
        /// </summary>
        private void OnUpdateSlotMachineRankInfo(C2SSlotMachineRankResponse data)
        {
            if (data == null)
            {
                return;
            }
            ModelLayer.Instance.slotMachineData.UpdateRankData(data.rank_list, data.rank_me);
        }

        /// <summary>
        /// The whole achievement list object is handed to achievementModel.UpdateData.
        /// </summary>
        private void OnAchieveList(protocol.AchievementList list)
        {
            ModelLayer.Instance.achievementModel.UpdateData(list);
        }
        private void OnAchieveList(List<protocol.AchievementInfo> data)
        {
            ModelLayer.Instance.achievementModel.UpdateAchievements(data);
        }
        /// <summary>
        /// The active degree id list is forwarded as received.
        /// </summary>
        private void OnActiveDegree(List<int> list)
        {
            ModelLayer.Instance.achievementModel.UpdateActiveDegree(list);
        }
        private void OnPointRewardDegree(List<int> list)
        {
            ModelLayer.Instance.achievementModel.UpdatePointRewardHasGetList(list);
        }
        private void OnRewardAchieveList(List<protocol.AchievementInfo> data)
        {
            ModelLayer.Instance.achievementModel.UpdateRewardAchievements(data);
        }
        private void OnRewardAchieveList(JsonData data, ProtoParam param)
        {
        }
        /// <summary>
        /// A null payload is ignored. Otherwise the PlayerOtherListData collection is updated from
        /// JSON.
        /// </summary>
        private void OnPlayerOtherList(JsonData data, ProtoParam param)
        {
            if (data == null)
                return;
            ModelLayer.Instance.UpdateCollection<PlayerOtherListData>(data);
        }
        /// <summary>
        /// The JSON prize list updates the DrawCardModel collection. The typed overload below goes
        /// through the drawCardModel instance's UpdateData instead.
        /// </summary>
        private void OnPrizeShowItem(JsonData data, ProtoParam param)
        {
            if (data == null)
                return;
            ModelLayer.Instance.UpdateCollection<DrawCardModel>(data);
        }

        private void OnPrizeShowItem(List<protocol.PrizeShowItem> data)
        {
            if (data == null)
                return;
            ModelLayer.Instance.drawCardModel.UpdateData(data);
        }
        /// <summary>
        /// Creates a new ItemData for each prize and broadcasts ShowGetItem once per entry, in list
        /// order. For two entries, item_id and count are copied into two separate ItemData objects.
        /// Each one is refreshed with UpdateItemData(false) before its own broadcast. An empty list
        /// broadcasts nothing, and a null list returns.
        /// </summary>
        private void OnShowPrizeShowItem(List<protocol.PrizeShowItem> data)
        {
            if (data == null)
                return;
            for (int i = 0; i < data.Count; ++i)
            {
                // A new object for each entry, so each broadcast carries its own ItemData and
                // later entries do not overwrite earlier ones.
                ItemData id = new ItemData();
                id.m_nItemID = data[i].item_id;
                id.count = data[i].count;
                id.UpdateItemData(false);

                Global.Messenger.Broadcast(DgMsgID.eBroadCast_ShowGetItem, id);
            }
        }
        /// <summary>
        /// Applies one item change list to two bag stores. First it builds ItemInfo records (guid,
        /// template id, count) from each change's item and sends them to bagModel.UpdateStuffData
        /// with false. Then it passes the raw list to bagModelData.UpdateItemData. For two changes,
        /// tmp holds two ItemInfo objects in the same order. Each change's item must be non-null.
        /// </summary>
        private void NotifyItemData(List<protocol.ItemChange> list)
        {
            if (list == null)
                return;
            List<ItemInfo> tmp = new List<ItemInfo>();
            for (int i = 0; i < list.Count; ++i)
            {
                ItemInfo info = new ItemInfo();
                // The explicit cast converts guid to the long expected by ItemInfo.item_guid.
                info.item_guid = (long)list[i].item.guid;
                info.template_id = list[i].item.item_id;
                info.count = list[i].item.count;
                tmp.Add(info);
            }

            ModelLayer.Instance.bagModel.UpdateStuffData(tmp, false);

            ModelLayer.Instance.bagModelData.UpdateItemData(list);
        }
        private void OnFinishSystemList(JsonData data, ProtoParam param)
        {
            ModelLayer.Instance.UpdateCollection<SystemOpenModel>(data);
        }
        private void OnArenaInfo(JsonData data, ProtoParam param)
        {
            ModelLayer.Instance.UpdateCollection<ArenaModel>(data);
        }
        /// <summary>
        /// Turns the server error code into either a console error or a prompt. A null payload
        /// returns. A non-integer payload is logged and leaves errorCode at 0, which still shows
        /// the prompt with 0. A value of -1 is logged as an internal error with no panel. For
        /// example, data 5 opens the tips panel with 5, and data -1 only logs.
        /// </summary>
        private void OnErrorCode(JsonData data, ProtoParam param)
        {
            if (data == null)
            {
                return;
            }

            int errorCode = 0;
            if (data.IsInt)
            {
                // The explicit JsonData-to-int conversion is valid only for integer values, which
                // is why IsInt is checked first.
                errorCode = (int)data;
            }
            else
            {
                LSLog.LogError(data);
            }

            if (errorCode == -1)
            {
                Debug.LogError("server internal error");
            }
            else
            {
                // The code is passed as a boxed int in the object slot, the same slot ParseError
                // uses for prompt text.
                Global.Messenger.Broadcast<string, object>(DgMsgID.eUI_ShowPanel, "UGUI_Prompt_TipsCtrl", errorCode);
            }
        }
        private void QuiteTheGame()
        {
            Application.Quit();
        }
    }
}
