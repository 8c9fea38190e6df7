/*
 * Defines the row types that the tables are filled with. Each is a plain class with public int and
 * string fields and no methods. Each also has the implicit parameterless constructor that the
 * new() constraint on the table bases requires. Until something sets them, int fields hold 0 and
 * string fields hold null. Int fields are prefixed m_n and string fields m_str. String fields keep
 * text exactly as stored, and nothing in these classes parses lists, positions, times or numbers
 * out of them.
 */
using System.Collections.Generic;

namespace Tableload
{
    // Table rows: one field a column of the table file, the first field is the row key.

    public class StrucCTblAI
    {
        /// <summary>
        /// A public field with no logic behind it, so code may overwrite it after loading without
        /// the dictionary key changing to match.
        /// </summary>
        public int m_nID;
        public int m_nRestStandTimeRange;
        public int m_nWanderDistanceRange;
        public int m_nStandTime;
        public int m_nStandTimeRange;
        public int m_nApproachTimeOut;
        public int m_nPrimeTimeOut;
        public int m_nTargetLastAttackerTime;
        public int m_nApproachDist;
        /// <summary>
        /// Minimum and maximum are separate columns, and nothing here relates them, so any ordering
        /// between them rests on the data.
        /// </summary>
        public int m_nApproachDistMax;
        public int m_nApproachOffset;
        public int m_nApproachOffsetMax;
        public int m_nOppoAttackProb;
        public int m_nOppoAttackCheckStartDelay;
        public int m_nOppoAttackCheckCycle;
        public int m_nNeedRunDistance;
        public int m_nPrimeAttackCheckCycle;
        public int m_nBeHitCounterProb;
        /// <summary>
        /// Another minimum and maximum pair that is not checked against itself here.
        /// </summary>
        public int m_nAttackNumMin;
        public int m_nAttackNumMax;
        public int m_nStandProp;
        public int m_nProvokeProp;
        public int m_nProvokeDis;
        public int m_nApproachMinTime;
        public int m_nApproachMaxTime;
        public int m_nPkTargetGroundRunawayProb;
        public int m_nUseComboProb;
        public int m_nRestStandTime;
        /// <summary>
        /// The one text column in the AI row. Its allowed values are not defined in this code.
        /// </summary>
        public string m_strKind;
    }

    public class StrucCTblAchievement
    {
        public int m_nID;
        public string m_strDescription;
        public string m_strPeriod;
        public int m_nTabType;
        public string m_strShow;
        public string m_strPrize;
        public int m_nSortID;
        public int m_nType;
        /// <summary>
        /// Three separate condition columns rather than a list, so a fourth condition would need a
        /// new field and a matching column.
        /// </summary>
        public string m_strCondition1;
        public string m_strCondition2;
        public string m_strCondition3;
    }

    public class StrucCTblAchievementActiveDegree
    {
        public int m_nID;
        public int m_nType;
        public int m_nNeedActiveDegree;
        public int m_nLevel;
        public string m_strReward;
    }

    public class StrucCTblActCopy
    {
        /// <summary>
        /// The key field.
        /// </summary>
        public int m_nID;
        /// <summary>
        /// m_nId differs from m_nID only in case. C# names are case-sensitive, so these are two
        /// distinct fields, each holding its own column.
        /// </summary>
        public int m_nId;
        public string m_strName;
        public string m_strObjectName;
        public int m_nShowIndex;
        public int m_nGroupId;
        public int m_nCountDown;
        public string m_strActEnterBg;
        public string m_strShowPrize;
        public int m_nSystemID;
        public int m_nIsShow;
        public int m_nIsShowBuyBtn;
        public int m_nExtraCoef;
        public string m_strShowPrizeID;
        public int m_nPlayType;
        /// <summary>
        /// Kept as text here, while StrucCTblCompetition holds its OpenWeek column as an int. Code
        /// shared between the two rows must convert one way or the other.
        /// </summary>
        public string m_strOpenWeek;
    }

    public class StrucCTblAnswerReward
    {
        public int m_nID;
        /// <summary>
        /// A lowercase m_nid beside the key m_nID, two distinct fields.
        /// </summary>
        public int m_nid;
        public string m_strreward;
    }

    public class StrucCTblArtifactBuddy
    {
        public int m_nID;
        /// <summary>
        /// Model, texture and effect ids are strings in this row, whereas other rows such as
        /// StrucCTblBuddy hold m_nModelID as an int.
        /// </summary>
        public string m_strModelId;
        public string m_strTextureId;
        public string m_strEffectId;
    }

    public class StrucCTblBuddy
    {
        public int m_nID;
        public string m_strDescription;
        public int m_nNPCtype;
        /// <summary>
        /// An int model id. It is kept apart from the row key and is not checked against the Model
        /// table here.
        /// </summary>
        public int m_nModelID;
        public string m_strKind;
    }

    public class StrucCTblBuddyAssistance
    {
        public int m_nID;
        public string m_strAttr;
        public int m_nType;
        public int m_nStar;
    }

    public class StrucCTblBuddyTSports
    {
        public int m_nID;
        public int m_nTemplateID;
        public int m_nSortID;
        public string m_strName;
        public int m_nCamp;
        public int m_nSuperHero;
    }

    public class StrucCTblBuddyTaskDesc
    {
        public int m_nID;
        public int m_nTaskID;
        public string m_strName;
        public string m_strDesc;
        public int m_nType;
        public int m_nBuddyCount;
        public int m_nStarLevel;
        public string m_strCondition;
        public int m_nConsumeTime;
        public string m_strReward;
    }

    public class StrucCTblChannelProduct
    {
        public int m_nID;
        /// <summary>
        /// m_nPayID also appears in StrucCTblVipPay. Nothing here links the two tables; any join is
        /// made by the code that reads them.
        /// </summary>
        public int m_nPayID;
        public string m_strChannelProductName;
    }

    public class StrucCTblChat
    {
        public int m_nID;
        public int m_nChannelID;
        public string m_strDesc;
        public int m_nMaxChar;
        public int m_nCD;
    }

    public class StrucCTblChatEmotion
    {
        public int m_nID;
        public string m_strSpriteName;
        /// <summary>
        /// An emotion id separate from the row key, so two rows can hold the same value.
        /// </summary>
        public int m_nEmotionID;
    }

    public class StrucCTblChatQuickMsg
    {
        public int m_nID;
        public int m_nChatTypeID;
        public string m_strEmotionOffset;
        /// <summary>
        /// An index column carried as data. The group table keeps its lists in reader order and
        /// does not sort by this.
        /// </summary>
        public int m_nIndex;
        public string m_strMessage;
    }

    public class StrucCTblChest
    {
        /// <summary>
        /// The row holds only its key, so a lookup can tell only whether an id is present.
        /// </summary>
        public int m_nID;
    }

    public class StrucCTblCollectionRelic
    {
        public int m_nID;
        public string m_strName;
    }

    public class StrucCTblCommentTip
    {
        public int m_nID;
        public int m_nOpenLv;
        public int m_nCopyID;
        public string m_strDescription;
    }

    public class StrucCTblCompetition
    {
        public int m_nID;
        /// <summary>
        /// A second m_nId beside m_nID, two separate columns differing only in case.
        /// </summary>
        public int m_nId;
        public string m_strName;
        public string m_strDescript;
        public int m_nShowIndex;
        public string m_strActEnterKuang;
        public string m_strActEnterBg;
        public string m_strShowPrize;
        public int m_nSystemID;
        public int m_nIsShow;
        /// <summary>
        /// An int here, unlike the string OpenWeek in StrucCTblActCopy.
        /// </summary>
        public int m_nOpenWeek;
        public string m_strOpenTime;
    }

    public class StrucCTblCopy
    {
        public int m_nID;
        public int m_nShowSmallMap;
        public int m_nGroupID;
        public string m_strName;
        public string m_strIndex;
        public int m_nType;
        public int m_nLevelStar;
    }

    public class StrucCTblDelegateTask
    {
        public int m_nID;
        public string m_strThirdPrize;
        public string m_strFirstPrize;
        public string m_strSecondPrize;
        public int m_nSpecialBuddyId;
        public int m_nExtraPrize;
        public int m_nRatio;
    }

    public class StrucCTblDevicecpufrequency
    {
        public int m_nID;
        /// <summary>
        /// Names are lowercase after the prefix, used as they stand.
        /// </summary>
        public string m_strdevicetype;
        public int m_ncpufrequency;
    }

    public class StrucCTblDropPrize
    {
        /// <summary>
        /// Key only, like StrucCTblChest. Grouped lists of these rows carry nothing but the id.
        /// </summary>
        public int m_nID;
    }

    public class StrucCTblError
    {
        public int m_nID;
        public string m_strDescribe;
    }

    public class StrucCTblGameConfig
    {
        public int m_nID;
        public string m_strName;
        /// <summary>
        /// Values are stored as strings whatever they represent. Converting them to numbers is left
        /// to the code that reads the row.
        /// </summary>
        public string m_strValue;
    }

    public class StrucCTblGateItemDev
    {
        public int m_nID;
        public string m_strForbidEnterMatchType;
    }

    public class StrucCTblGateitemPandect
    {
        public int m_nID;
        public int m_nLevel;
        /// <summary>
        /// An int column. Any relation between level and exp across rows is not enforced here.
        /// </summary>
        public int m_nExp;
    }

    public class StrucCTblGroup
    {
        public int m_nID;
        public int m_nType;
        public int m_nMaxCount;
        public string m_strName;
        public string m_strReward;
        public string m_strEliteReward;
    }

    public class StrucCTblGuildPkInspire
    {
        public int m_nID;
        public string m_strConsume;
        public int m_nAttrID;
        public int m_nLimit;
        public string m_strReward;
    }

    public class StrucCTblGuildPkNotice
    {
        public int m_nID;
        public int m_nNoticeType;
        public string m_strTimePoint;
        public string m_strInfo;
    }

    public class StrucCTblGuildPkScoreReward
    {
        public int m_nID;
        public string m_strReward;
        public int m_nScore;
    }

    public class StrucCTblGuildQuitTimes
    {
        public int m_nID;
        public int m_nTimes;
        public int m_nHours;
    }

    public class StrucCTblHotMisc
    {
        public int m_nID;
        /// <summary>
        /// Both an int and a string value column exist. Which one a given row fills is not fixed by
        /// this class.
        /// </summary>
        public int m_nValue;
        public string m_strValue;
    }

    public class StrucCTblInviteAchievement
    {
        public int m_nID;
        public int m_nTimes;
        public string m_strPrize;
        public string m_strName;
        public string m_strDescription;
    }

    public class StrucCTblItem
    {
        public int m_nID;
        public int m_nUseNow;
        public int m_nConvertID;
        /// <summary>
        /// An item id column that is separate from the key used by CTblItem.Get.
        /// </summary>
        public int m_nItemID;
        public string m_strName;
        public string m_strIcon;
        public string m_strAtlas;
        public int m_nQuality;
        public int m_nType;
        public string m_strDescription;
    }

    public class StrucCTblItemGet
    {
        public int m_nID;
        /// <summary>
        /// A lowercase m_nitemid beside the key, used as it stands.
        /// </summary>
        public int m_nitemid;
    }

    public class StrucCTblJumpPoint
    {
        public int m_nID;
        public int m_nJumpType;
        public int m_nBornDirection;
        /// <summary>
        /// Stored as text and not parsed by this class.
        /// </summary>
        public string m_strPosition;
        public string m_strBornPos;
        public string m_strDestinationId;
    }

    public class StrucCTblLevelGift
    {
        public int m_nID;
        /// <summary>
        /// m_nId again appears beside m_nID as a distinct column.
        /// </summary>
        public int m_nId;
        public int m_nNeedLevel;
        public int m_nShowLevel;
        public string m_strFreeGift;
        public string m_strPayGift;
        public int m_nCostCate;
        public int m_nPayCost;
        public int m_nPayDiscount;
        /// <summary>
        /// The second purchase option. These four fields ending in 2 repeat the types of
        /// m_strPayGift, m_nCostCate, m_nPayCost and m_nPayDiscount one for one.
        /// </summary>
        public string m_strPayGift2;
        public int m_nCostCate2;
        public int m_nPayCost2;
        public int m_nPayDiscount2;
    }

    public class StrucCTblLoginDaysReward
    {
        public int m_nID;
        public string m_strReward;
        public int m_nRewardIsUseSprite;
        public string m_strItemDesc;
    }

    public class StrucCTblLoginTimeReward
    {
        public int m_nID;
        public int m_nTargetTime;
        public string m_strReward;
    }

    public class StrucCTblMap
    {
        public int m_nID;
        public int m_nSceneID;
        public int m_nJumpPoint;
        public int m_nType;
    }

    public class StrucCTblMasterAccessoryAttrCoefficient
    {
        public int m_nID;
        public int m_nLevel;
        public int m_nIntensifyCoefficientForRefine;
    }

    public class StrucCTblMasterAccessoryRefineLock
    {
        public int m_nID;
        /// <summary>
        /// Four numbered lock columns are held as strings, not as an array, so the count is fixed
        /// by the class.
        /// </summary>
        public string m_strLockNum1;
        public string m_strLockNum2;
        public string m_strLockNum3;
        public string m_strLockNum4;
        public int m_nRefineScoreRate;
        public int m_nCastScoreRate;
    }

    public class StrucCTblMasterEquipQuality
    {
        public int m_nID;
        public int m_nLevel;
    }

    public class StrucCTblMasterWuXingLuLevel
    {
        public int m_nID;
        public int m_nLevel;
        public string m_strAttr;
        public int m_nElement;
    }

    public class StrucCTblMasterWuXingLuStar
    {
        public int m_nID;
        public int m_nLevelMax;
        public int m_nStar;
        public string m_strAttr;
        public int m_nElement;
    }

    public class StrucCTblMasterWuXingLuStudy
    {
        public int m_nID;
        public string m_strAttr;
    }

    public class StrucCTblMisc
    {
        public int m_nID;
        public string m_strName;
        public string m_strValue;
        public string m_strDesc;
        public int m_nParamID;
    }

    public class StrucCTblModel
    {
        public int m_nID;
        /// <summary>
        /// Every model column here ends in _High, and the row has no second set of fields with
        /// another suffix.
        /// </summary>
        public int m_nAvatarType_High;
        public string m_strMainAssetID_High;
        public string m_strShadowTextureAssetID_High;
        public string m_strIMLTextureAssetID_High;
        public string m_strSpecularTextureAssetID_High;
        public string m_strRealModelID_High;
        public string m_strModelName_High;
    }

    public class StrucCTblNewPlayerActivity
    {
        /// <summary>
        /// Key only, so rows mark which ids exist.
        /// </summary>
        public int m_nID;
    }

    public class StrucCTblPkTitle
    {
        public int m_nID;
        public int m_nNeedExp;
        /// <summary>
        /// m_nPostionID and m_nPositon are distinct fields, used as they stand.
        /// </summary>
        public int m_nPostionID;
        public string m_strDesc;
        public int m_nPositon;
        public int m_nStar;
    }

    public class StrucCTblPlayPeriod
    {
        public int m_nID;
        public int m_nType;
        public string m_strName;
        /// <summary>
        /// A sequence column carried as data. The group list is not ordered by it here.
        /// </summary>
        public int m_nSeqID;
        public string m_strDesc;
        public int m_nTaskType;
        public string m_strTaskCondition;
        public string m_strPayGift;
        /// <summary>
        /// Held as a string here, while StrucCTblLevelGift keeps its pay cost as an int.
        /// </summary>
        public string m_strPayCost;
        public int m_nPayDiscount;
    }

    public class StrucCTblPlayerLevel
    {
        public int m_nID;
        public int m_nShengJiJingYan;
    }

    public class StrucCTblRankCapacity
    {
        public int m_nID;
        public int m_nRankId;
        public int m_nCapacity;
    }

    public class StrucCTblResourceKeep
    {
        public int m_nID;
        /// <summary>
        /// Another m_nId beside m_nID.
        /// </summary>
        public int m_nId;
        public int m_nLevel;
        public int m_nExp;
        public int m_nExpDiamond;
        public int m_nGold;
        public int m_nGoldDiamond;
        public int m_nDaysLimit;
        public int m_nMaxDiamond;
    }

    public class StrucCTblSeptAward
    {
        public int m_nID;
        public string m_strAward;
        public string m_strCondition;
        public string m_strSimpleDesc;
        public string m_strDetailDesc;
        public string m_strItemDesc;
    }

    public class StrucCTblServiceActivity
    {
        public int m_nID;
        public int m_nActivityID;
        public int m_nActType;
        public int m_nActCondition;
        public int m_nActConditionCount;
        public string m_strActAward;
        public int m_nAwardCount;
        public int m_nAwardTime;
        public int m_nSortID;
        public int m_nSystemID;
    }

    public class StrucCTblSign
    {
        public int m_nID;
        public int m_nDayId;
        public string m_strReward;
        public int m_nDoubleVip;
        public string m_strTotalReward;
    }

    public class StrucCTblStage
    {
        public int m_nID;
        public int m_nIsBiSha;
        public string m_strName;
        public string m_strSceneAsset;
        public int m_nSecret;
    }

    public class StrucCTblStore
    {
        public int m_nID;
        public string m_strStoreName;
        /// <summary>
        /// A sort column carried as data. Get does not order the store list by it.
        /// </summary>
        public int m_nSortID;
        public int m_nIsShow;
        public int m_nSystemID;
        public int m_nStoreID;
        public string m_strGridID;
        public int m_nMount;
        public int m_nItemID;
        public string m_strDesc;
        public int m_nItemCount;
        public int m_nMinLevel;
        public int m_nMaxLevel;
        /// <summary>
        /// Minimum and maximum columns again, with no check between them in this class.
        /// </summary>
        public int m_nMinRouse;
        public int m_nMaxRouse;
        public int m_nProp;
        public int m_nMaxBuyCount;
        public int m_nBuyType;
        public int m_nOriginPrice;
        public int m_nBuyPrice;
        public int m_nDiscount;
        /// <summary>
        /// Text kept as stored, not parsed here.
        /// </summary>
        public string m_strBuyLimit;
    }

    public class StrucCTblStoreTask
    {
        public int m_nID;
        public string m_strStoreName;
        public int m_nSystemID;
        public string m_strMoney;
        public int m_nSecStoreID;
        public int m_nRefreshMax;
        public int m_nIsShowBtn;
        public int m_nIsShowRefeshTime;
    }

    public class StrucCTblTask
    {
        public int m_nID;
        /// <summary>
        /// Stored as text and not parsed by this class.
        /// </summary>
        public string m_strStartCondition;
    }

    public class StrucCTblTaskActivation
    {
        public int m_nID;
        public int m_nType;
    }

    public class StrucCTblTimeReward
    {
        public int m_nID;
        public string m_strStartTime;
        public string m_strEndTime;
        public string m_strReward;
        public int m_nVIPLevel;
        public int m_nType;
        public string m_strReplaceCost;
    }

    public class StrucCTblTimesCost
    {
        public int m_nID;
        /// <summary>
        /// Apart from the key, m_nTimes, m_nBuyGoldLevelParam and m_nBuyFightSoulExpAdd are the
        /// only int columns. Every other field is a string.
        /// </summary>
        public int m_nTimes;
        public int m_nBuyGoldLevelParam;
        public string m_strBuyThewCost;
        public string m_strBuyFightSoulExpCost;
        public int m_nBuyFightSoulExpAdd;
        public string m_strBuyGoldCost;
        public string m_strShenMiStoreRefreshCost;
        public string m_strArenaStoreRefreshCost;
        public string m_strTeamStoreRefreshCost;
        public string m_strLevelTeamStoreRefreshCost;
        public string m_strTreasureStoreRefreshCost;
        public string m_strFightSoulStoreRefreshCost;
        public string m_strForgingBankStoreRefreshCost;
        public string m_strRunningHeroStoreRefreshCost;
        public string m_strStoneStoreRefreshCost;
        public string m_strTopstoneStoreRefreshCost;
        public string m_strResignCost;
        public string m_strBuyAsyncTimesCost;
        public string m_strLevelTeamChallengeBuyCost;
        public string m_strTreaSureBuyCost;
        public string m_strContestBuyCost;
        /// <summary>
        /// The name is used as it stands.
        /// </summary>
        public string m_strFairylanBuyCost;
        public string m_strEffectivePKBuyCost;
        public string m_strBuyBreakthroughStoneCost;
        public string m_strRunningHeroReviveCost;
        public string m_strYBFightSoulRefineCost;
        public string m_strGuildTimesBuyCost;
        public string m_strBuyVigorCost;
        public string m_strBuyResetCost;
        public string m_strMythicBuyCost;
        public string m_strMoba3v3BuyCost;
        public string m_strSeasonTreasureExpCost;
        public string m_strGuildChallengeBuyCost;
        public string m_strWorldBossBuyCost;
        /// <summary>
        /// The last cost column of the row. A new column must be added as a new field.
        /// </summary>
        public string m_strHerosWarBuyCost;
    }

    public class StrucCTblTitle
    {
        public int m_nID;
        public string m_strAtlas;
        public string m_strIcon;
    }

    public class StrucCTblTown
    {
        public int m_nID;
        public string m_strTransmitTip;
        public int m_nTownType;
        public string m_strTownName;
        public int m_nMapType;
        public string m_strCondition;
        public string m_strBornPosition;
        public string m_strJumpPoint;
    }

    public class StrucCTblTownNpc
    {
        public int m_nID;
        public string m_strPosition;
    }

    public class StrucCTblTreasureReward
    {
        public int m_nID;
        public string m_strPrizeID;
        public int m_nTimes;
    }

    public class StrucCTblVIP
    {
        public int m_nID;
        public int m_nBuyGoldTimes;
        public int m_nBuyThewTimes;
        public int m_nLevel;
        public int m_nExp;
        public int m_nExpParam;
        public int m_nBuyThewAdd;
        public int m_nBuyVigorTimes;
        public int m_nBuyVigorAdd;
        /// <summary>
        /// A string, while the other Add columns in this row are ints.
        /// </summary>
        public string m_strBuyGoldAdd;
        public int m_nBuyBreakthroughStoneTimes;
        public int m_nBuyBreakthroughStoneAdd;
        public int m_nBuyFightSoulExpTimes;
        public int m_nResignTimes;
        public int m_nMaxSkillPoint;
        public int m_nBuySkillPointLimit;
        public int m_nExtraTimes;
        public int m_nEffectivePKTimes;
        public int m_nAsyncBuyTimes;
        public int m_nAsyncRefreshTimes;
        public int m_nAsyncChallengeTimes;
        public int m_nMoba3v3BuyTimes;
        public int m_nMoba3v3RewardTimes;
        public int m_nLevelTeamChallengeBuyTimes;
        public int m_nTreasureBuyTimes;
        public int m_nContestBuyTimes;
        public int m_nFairylandBuyTimes;
        public int m_nMysticCanyonBuyTimes;
        public int m_nEffectivePKBuyTimes;
        public int m_nTeamResetTimes;
        /// <summary>
        /// Flag-like int columns. Any meaning of their values is not defined here.
        /// </summary>
        public int m_nCanSingleWipeoutNightmare;
        public int m_nCanResetEliteCopy;
        public int m_nCanResetCopy;
        public string m_strVIPSpriteName;
        public string m_strVIPPictureName;
        public string m_strVIPReward;
        public string m_strVIPRewardCost;
        public string m_strVIPRewardCostPrice;
        public int m_nLevelTeamChallengeNum;
        public int m_nTreasureTimes;
        public int m_nContestTimes;
        public int m_nFairylandTimes;
        public int m_nMysticCanyonTimes;
        public int m_nUseYBCombine;
        public int m_nRunningHeroResetTimes;
        public int m_nLevelTeamBuyTimes;
        public int m_nYBFightSoulRefineTimes;
        public int m_nBlackStoreRate;
        public int m_nBuyGuildTimesLimit;
        public int m_nBuyGuildChallengeTimes;
        public int m_nGuildPkTimesLimit;
        public int m_nTreasureAddRatio;
        public int m_nContestAddRatio;
        public int m_nFairylandAddRatio;
        public int m_nReduceLoseGrade;
        public int m_nKofLoseGrade;
        /// <summary>
        /// A string column. Any colour format is parsed elsewhere, if at all.
        /// </summary>
        public string m_strChatColor;
        public int m_nMythicBuyTimes;
        public int m_nSeasonTreasureExpBuyTimes;
        public int m_nSeasonTreasureExpAdd;
        public int m_nHeroFarmAddTime;
        public int m_nWorldBossTimes;
        /// <summary>
        /// The last of the VIP columns. Every field is public, so any reader can change a loaded
        /// VIP row in place.
        /// </summary>
        public int m_nWorldBossBuyTimes;
    }

    public class StrucCTblVIPDescription
    {
        public int m_nID;
        public string m_strDescription;
    }

    public class StrucCTblVIPWeal
    {
        public int m_nID;
        /// <summary>
        /// m_nVIPLevel sits between the minimum and maximum level columns, and no check between the
        /// three is made here.
        /// </summary>
        public int m_nMinLevel;
        public int m_nVIPLevel;
        public int m_nMaxLevel;
        public string m_strReward;
    }

    public class StrucCTblVipPay
    {
        public int m_nID;
        public int m_nPayID;
        public int m_nPrice;
        public int m_nType;
        public int m_nDiamond;
        public int m_nFirstExtraDiamond;
        public int m_nExtraDiamond;
        /// <summary>
        /// The same column name as in StrucCTblChannelProduct. Nothing here links the two tables.
        /// </summary>
        public string m_strChannelProductName;
    }

    public class StrucCTblVipPaySpecial
    {
        public int m_nID;
        public int m_nPayID;
        public int m_nPrice;
        public int m_nType;
        public int m_nDiamond;
        public int m_nFirstExtraDiamond;
        public int m_nExtraDiamond;
        public string m_strChannelProductName;
        /// <summary>
        /// The fields above match StrucCTblVipPay one for one, with m_strCurrency added. The two
        /// are separate classes, so one cannot be passed where the other is expected.
        /// </summary>
        public string m_strCurrency;
    }

    public class StrucCTblpeak
    {
        /// <summary>
        /// Key only, so each grouped list holds nothing but ids.
        /// </summary>
        public int m_nID;
    }
}
