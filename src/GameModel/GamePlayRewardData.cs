/*
 * Turns the play-period table into per-play reward groups and tracks their purchase state.
 * ParseGamePlayRewardData, which runs from Initialize and from Clear, builds one
 * OneGamePlayAllData per table key and parses the reward and cost strings. Keys 1, 2 and 4 are
 * also stored in dedicated fields that point to the same objects as the dictionary entries.
 * UpdateGamePlayRewardProgressData writes the server's buy states into the templates and
 * recomputes the three dedicated groups' statuses from the player, bag, nightmare and team-copy
 * models. It then re-sorts the lists and broadcasts UPDATE_GAMEPLAY_REWARD.
 */
using GameData;
using System;
using System.Collections.Generic;
using Tableload;
using UnityEngine;

namespace GameModel
{
    /// <summary>
    /// One play group built from one key of the play-period table; m_nType equals that key.
    /// </summary>
    public class OneGamePlayAllData
    {
        public int m_nType;//大分类key
        public string m_nName;//模板分类名称
        public List<GamePlayTemplateData> gamePlayDataList = new List<GamePlayTemplateData>();//子中大分类模板
        public bool bCanBuyAnyReward = false;//是否有能购买该玩法类型的奖励
    }

    public class GamePlayTemplateData
    {
        public int m_nType;//大分类
        public string m_nTypeName;//大分类名称
        public int m_nRewardID;//分类内物品唯一顺序ID
        public int m_nSeqID;//重要性排序
        public string m_nDesc;//描述
        public int m_nInnerType;//内层分类
        public string m_nCondition;//完成条件
        public string m_nReward;//奖励
        public string m_nPayCost;//付费花费
        public int m_nPayDiscount;//服务器计算的折扣
        public int m_nCostID;//Cost物品ID
        public int m_nCostAmount;//花费的数量
        /// <summary>
        /// Copied from the server value; the check methods treat 1 as bought and give such rows
        /// curStatus -1.
        /// </summary>
        public int buyStatus = 0;//付费状态,判断是否已经领取等（1为已领取）
        public List<ItemData> m_nRewardList = new List<ItemData>();
        public bool bCanBuyReward = false;
        /// <summary>
        /// -1 means bought, 0 means the condition is not met and 1 means available; only the check
        /// methods of the three dedicated groups set it, so rows in other groups stay 0.
        /// </summary>
        public int curStatus;//是否可领取
    }

    /// <summary>
    /// 活动管理
    /// </summary>
    public class GamePlayRewardData : ModelData
    {
      

        /// <summary>
        /// 所有玩法分类合集
        /// </summary>
        private Dictionary<int, OneGamePlayAllData> GamePlayRewardDataAllDic = null;

        /// <summary>
        /// 竞技场大厅-限时优惠数据,对应策划大厅
        /// </summary>
        private OneGamePlayAllData DuelCopyRewardData = null;

        /// <summary>
        /// 爬塔大厅-限时优惠数据,对应策划大厅
        /// </summary>
        private OneGamePlayAllData BattleCopyRewardData = null;

        /// <summary>
        /// 噩梦玩法大厅-限时优惠数据,对应策划大厅
        /// </summary>
        private OneGamePlayAllData NightMareCopyRewardData = null;

        /// <summary>
        /// Starts with empty groups so the check methods have non-null lists even before the table
        /// has been parsed.
        /// </summary>
        public GamePlayRewardData()
        {
            GamePlayRewardDataAllDic = new Dictionary<int, OneGamePlayAllData>();
            DuelCopyRewardData = new OneGamePlayAllData();
            BattleCopyRewardData = new OneGamePlayAllData();
            NightMareCopyRewardData = new OneGamePlayAllData();
        }

        public override bool Initialize()
        {
            ParseGamePlayRewardData();
            return true;
        }

        /// <summary>
        /// Re-parses instead of emptying; the fresh template objects reset buyStatus and curStatus
        /// to 0.
        /// </summary>
        public override void Clear()
        {
            ParseGamePlayRewardData();
        }

        /// <summary>
        /// 解析数据
        /// </summary>
        public void ParseGamePlayRewardData()
        {
            Dictionary<int, List<StrucCTblPlayPeriod>> AllGamePlayData = tablemgr.Instance.g_oTblPlayPeriod.m_hTblPlayPeriod;
            GamePlayRewardDataAllDic.Clear();
            foreach (KeyValuePair<int, List<StrucCTblPlayPeriod>> keyPair in AllGamePlayData)
            {
                int kID = keyPair.Key;
                List<StrucCTblPlayPeriod> vlist = keyPair.Value;
                // Keys with a null list get no group in the dictionary.
                if (vlist != null)
                {
                    OneGamePlayAllData OneGamePlayAllD = new OneGamePlayAllData();




                    List<GamePlayTemplateData> OneGamePlayDataList = new List<GamePlayTemplateData>();
                    OneGamePlayDataList.Clear();
                    for (int j = 0; j < vlist.Count; j++)
                    {

                        GamePlayTemplateData gamePlayData = new GamePlayTemplateData();

                        gamePlayData.m_nType = vlist[j].m_nType;
                        gamePlayData.m_nTypeName = vlist[j].m_strName;
                        gamePlayData.m_nRewardID = vlist[j].m_nID;
                        gamePlayData.m_nSeqID = vlist[j].m_nSeqID;

                        gamePlayData.m_nDesc = vlist[j].m_strDesc;
                        gamePlayData.m_nInnerType = vlist[j].m_nTaskType;
                        gamePlayData.m_nCondition = vlist[j].m_strTaskCondition;
                        gamePlayData.m_nReward = vlist[j].m_strPayGift;
                        gamePlayData.m_nPayCost = vlist[j].m_strPayCost;
                        gamePlayData.m_nPayDiscount = vlist[j].m_nPayDiscount;
                        // Example: "3001;10|3002;2" gives two ItemData entries. An empty reward
                        // string splits into one empty entry, which is skipped because it has no
                        // ';'.
                        string[] rewardstrArr = gamePlayData.m_nReward.Split('|');
                        for (int i = 0; i < rewardstrArr.Length; i++)
                        {
                            string rewardsingle = rewardstrArr[i];
                            string[] rewardIDNum = rewardsingle.Split(';');
                            if (rewardIDNum.Length < 2)
                                continue;
                            ItemData item = new ItemData
                            {
                                m_nItemID = int.Parse(rewardIDNum[0]),
                                count = int.Parse(rewardIDNum[1])

                            };
                            item.UpdateItemData();
                            gamePlayData.m_nRewardList.Add(item);
                        }
                        // The cost is "itemId;amount"; with fewer than two parts, m_nCostID and
                        // m_nCostAmount stay 0.
                        string[] costArr = gamePlayData.m_nPayCost.Split(';');
                        if (costArr.Length >= 2)
                        {
                            gamePlayData.m_nCostID = int.Parse(costArr[0]);
                            gamePlayData.m_nCostAmount = int.Parse(costArr[1]);
                        }



                        OneGamePlayDataList.Add(gamePlayData);
                    }
                    OneGamePlayAllD.m_nType = kID;
                    // The group name comes from the first row, so every non-null list must hold at
                    // least one row.
                    OneGamePlayAllD.m_nName = OneGamePlayDataList[0].m_nTypeName;
                    OneGamePlayAllD.gamePlayDataList = OneGamePlayDataList;

                    // If the table has no row for one of these keys, that field keeps its earlier
                    // object and no longer matches the dictionary.
                    if (OneGamePlayAllD.m_nType == 1)//竞技场
                    {
                        DuelCopyRewardData = OneGamePlayAllD;
                    }
                    else if (OneGamePlayAllD.m_nType == 2)//爬塔
                    {
                        BattleCopyRewardData = OneGamePlayAllD;
                    }
                    else if (OneGamePlayAllD.m_nType == 4)//噩梦玩法
                    {
                        NightMareCopyRewardData = OneGamePlayAllD;
                    }



                    GamePlayRewardDataAllDic.Add(kID, OneGamePlayAllD);
                }
            }
            // Sorts each list in place and returns the same dictionary.
            GamePlayRewardDataAllDic = SorList(GamePlayRewardDataAllDic);

        }
        /// <summary>
        /// Returns null instead of an empty dictionary when no groups were parsed.
        /// </summary>
        public Dictionary<int, OneGamePlayAllData> GetGamePlayRewardDataAllData()
        {
            if (GamePlayRewardDataAllDic != null && GamePlayRewardDataAllDic.Count > 0)
            {

                return GamePlayRewardDataAllDic;

            }
            return null;
        }
        /// <summary>
        /// 获取竞技场数据
        /// </summary>
        /// <returns></returns>
        public OneGamePlayAllData GetDuelCopyRewardData()
        {
            if (DuelCopyRewardData != null)
            {

                return DuelCopyRewardData;

            }
            return null;
        }
        /// <summary>
        /// 获取爬塔大厅数据
        /// </summary>
        /// <returns></returns>
        public OneGamePlayAllData GetBattleCopyRewardData()
        {
            if (BattleCopyRewardData != null)
            {

                return BattleCopyRewardData;

            }
            return null;
        }
        /// <summary>
        /// 获取噩梦玩法大厅数据
        /// </summary>
        /// <returns></returns>
        public OneGamePlayAllData GetNightMareCopyRewardData()
        {
            if (NightMareCopyRewardData != null)
            {

                return NightMareCopyRewardData;

            }
            return null;
        }

        /// <summary>
        /// 更新数据并提示红点
        /// </summary>
        public void UpdateGamePlayRewardProgressData(List<protocol.PlayPeriodActivityInfo> serviceInfoList)
        {

            // Unknown play ids and unknown item ids are ignored; for each item, only the first
            // template with a matching m_nRewardID is updated.
            for (int i = 0; i < serviceInfoList.Count; i++)
            {
                int serviceInfoID = serviceInfoList[i].play_id;
                if (GamePlayRewardDataAllDic.ContainsKey(serviceInfoID))
                {


                    OneGamePlayAllData allD = GamePlayRewardDataAllDic[serviceInfoID];
                    List<protocol.PlayPeriodActivityItemInfo> ListEventItemProgress = serviceInfoList[i].play_list;
                    for (int j = 0; j < ListEventItemProgress.Count; j++)
                    {
                        int curItemID = ListEventItemProgress[j].id;
                        int curbuyNum = ListEventItemProgress[j].value;
                        for (int k = 0; k < allD.gamePlayDataList.Count; k++)
                        {
                            if (allD.gamePlayDataList[k].m_nRewardID == curItemID)
                            {
                                allD.gamePlayDataList[k].buyStatus = curbuyNum;
                                break;
                            }
                        }

                    }
                }
            }




            // Recomputes curStatus and bCanBuyAnyReward. Because the dedicated groups are the
            // dictionary's own objects, the dictionary sort below sees the new statuses.
            bool bIsDuelCopy = CheckDuelCopyCanBuyAnyReward();
            bool bIsBattle = CheckBattleCopyCanBuyAnyReward();
            bool bIsNightMare = CheckNightMareCopyCanBuyAnyReward();

            GamePlayRewardDataAllDic = SorList(GamePlayRewardDataAllDic);
            // Broadcast only after sorting, so listeners read lists that are already ordered.
            Global.Messenger.Broadcast(DgMsgID.UPDATE_GAMEPLAY_REWARD);
        }

        ///
        /// 活动状态不同状态下开启列表排序
        ///
        private Dictionary<int, OneGamePlayAllData> SorList(Dictionary<int, OneGamePlayAllData> curAllData)
        {
            foreach (KeyValuePair<int, OneGamePlayAllData> keyPair in curAllData)
            {
                List<GamePlayTemplateData> curAllList = keyPair.Value.gamePlayDataList;
                curAllList.Sort((s1, s2) =>
                {
                    if (s1.curStatus > s2.curStatus)
                    {
                        return -1;
                    }
                    else if (s1.curStatus < s2.curStatus)
                    {
                        return 1;
                    }
                    else
                    {
                        if (s1.m_nSeqID < s2.m_nSeqID)
                        {
                            return -1;
                        }
                        else if (s1.m_nSeqID > s2.m_nSeqID)
                        {
                            return 1;
                        }
                    }
                    return 0;
                });
            }
            return curAllData;
        }

        /// <summary>
        /// 活动状态不同状态下开启列表排序,单个是否可购买排序
        /// </summary>
        private OneGamePlayAllData SortOneList(OneGamePlayAllData curOneData)
        {
            List<GamePlayTemplateData> curAllList = curOneData.gamePlayDataList;
            curAllList.Sort((s1, s2) =>
            {
                if (s1.curStatus > s2.curStatus)
                {
                    return -1;
                }
                else if (s1.curStatus < s2.curStatus)
                {
                    return 1;
                }
                else
                {
                    if (s1.m_nSeqID < s2.m_nSeqID)
                    {
                        return -1;
                    }
                    else if (s1.m_nSeqID > s2.m_nSeqID)
                    {
                        return 1;
                    }
                }
                return 0;
            });
            return curOneData;
        }

        /// <summary>
        /// Only inner type 1 rows are evaluated; rows of other types keep their previous curStatus.
        /// The condition is an upper bound on the player's grade. Example: with condition "100",
        /// grade 80 gives 1 and grade 120 gives 0. The group flag also needs bag item 18 to be at
        /// least the row's cost amount.
        /// </summary>
        public bool CheckDuelCopyCanBuyAnyReward()
        {
            DuelCopyRewardData.bCanBuyAnyReward = false;
            int myLevel = playerModel.GetPlayerAttrInt(PlayerAttrID.PlayerAttrID_Grade);
            List<GamePlayTemplateData> RewardList = DuelCopyRewardData.gamePlayDataList;
            for (int k = 0; k < RewardList.Count; k++)
            {
                int InnetType = RewardList[k].m_nInnerType;
                string curTypeCond = RewardList[k].m_nCondition;
                int curBuyStatus = RewardList[k].buyStatus;
                if (curBuyStatus == 1)
                {
                    RewardList[k].curStatus = -1;
                    continue;
                }
                switch (InnetType)
                {
                    case 1:
                        if (myLevel <= int.Parse(curTypeCond) && myLevel > 0)
                        {
                            RewardList[k].curStatus = 1;
                        }
                        else
                        {
                            RewardList[k].curStatus = 0;
                        }
                        if (RewardList[k].curStatus == 1)
                        {
                            if (bagModuleData.GetBagItemNum(18) >= RewardList[k].m_nCostAmount)
                            {
                                DuelCopyRewardData.bCanBuyAnyReward = true;
                            }
                        }
                        break;

                    default:
                        break;
                }
            }
            DuelCopyRewardData = SortOneList(DuelCopyRewardData);
            return DuelCopyRewardData.bCanBuyAnyReward;
        }
        private BagModelData bagModuleData { get { return ModelLayer.Instance.bagModel; } }

        /// <summary>
        /// Uses the Easy star count of the nightmare group, or 0 when the group is missing. Inner
        /// type 4 rows become available once the stars reach the condition; for example condition
        /// "30" with 45 stars gives 1. No cost check is made before the flag is set.
        /// </summary>
        public bool CheckNightMareCopyCanBuyAnyReward()
        {
            NightMareCopyRewardData.bCanBuyAnyReward = false;
            int myNightMareNum = 0;
            GroupItemData nightgroupData = pvmModel.GetNightmareGrounpData();
            if (nightgroupData != null)
            {
                myNightMareNum = nightgroupData.GetStarNum(NewCopyLevel.Easy);
            }
            else
            {
                myNightMareNum = 0;
            }
            List<GamePlayTemplateData> RewardList = NightMareCopyRewardData.gamePlayDataList;
            for (int k = 0; k < RewardList.Count; k++)
            {
                int InnetType = RewardList[k].m_nInnerType;
                string curTypeCond = RewardList[k].m_nCondition;
                int curBuyStatus = RewardList[k].buyStatus;
                if (curBuyStatus == 1)
                {
                    RewardList[k].curStatus = -1;
                    continue;
                }
                switch (InnetType)
                {
                    case 4:
                        if (myNightMareNum >= int.Parse(curTypeCond))
                        {
                            RewardList[k].curStatus = 1;
                            NightMareCopyRewardData.bCanBuyAnyReward = true;
                        }
                        else
                        {
                            RewardList[k].curStatus = 0;
                        }
                        break;

                    default:
                        break;
                }
            }
            NightMareCopyRewardData = SortOneList(NightMareCopyRewardData);
            return NightMareCopyRewardData.bCanBuyAnyReward;
        }
        /// <summary>
        /// The condition is "copyId;limit". The row is available when that copy's history value is
        /// positive and at most the limit. Example: with "3;20", a value of 15 gives 1 and 25 gives
        /// 0. A value of 0 or -1 always gives 0.
        /// </summary>
        public bool CheckBattleCopyCanBuyAnyReward()
        {
            BattleCopyRewardData.bCanBuyAnyReward = false;
            int nType = 0;
            int myBestNum = teamcopyModel.GetLevelTeamBattleHistoryTimesByCopyID(nType);
            List<GamePlayTemplateData> RewardList = BattleCopyRewardData.gamePlayDataList;
            for (int k = 0; k < RewardList.Count; k++)
            {
                int InnetType = RewardList[k].m_nInnerType;
                string curTypeCond = RewardList[k].m_nCondition;
                int curBuyStatus = RewardList[k].buyStatus;
                int curStageNum = 0;
                int curIDNum = 0;
                // Parsed before the bought check; a condition without ';' leaves copyId and limit
                // at 0, so any positive history value exceeds the limit.
                string[] strlist = curTypeCond.Split(';');
                if (strlist.Length >= 2)
                {
                    curStageNum = int.Parse(strlist[0]);
                    curIDNum = int.Parse(strlist[1]);
                }

                if (curBuyStatus == 1)
                {
                    RewardList[k].curStatus = -1;
                    continue;
                }
                switch (InnetType)
                {
                    case 2:
                        int fenshu = teamcopyModel.GetLevelTeamBattleHistoryTimesByCopyID(curStageNum);

                        if (fenshu == -1 || fenshu == 0 || fenshu > curIDNum)
                        {
                            RewardList[k].curStatus = 0;
                        }
                        else
                        {
                            RewardList[k].curStatus = 1;
                            BattleCopyRewardData.bCanBuyAnyReward = true;
                        }
                        break;

                    default:
                        break;
                }
            }
            BattleCopyRewardData = SortOneList(BattleCopyRewardData);
            return BattleCopyRewardData.bCanBuyAnyReward;
        }

        /// <summary>
        /// These model properties are looked up from ModelLayer on every access, so they follow
        /// whatever instance it holds at that moment.
        /// </summary>
        private PlayerModel playerModel { get { return ModelLayer.Instance.playerModel; } }

        private PvmModel pvmModel { get { return ModelLayer.Instance.pvmModel; } }

        private TeamCopyModel teamcopyModel { get { return ModelLayer.Instance.teamCopyModel; } }
    }

}
