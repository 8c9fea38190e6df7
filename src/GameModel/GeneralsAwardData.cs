/*
 * Keeps the state of a limited-time draw activity: its schedule, rank rewards, score milestone
 * rewards, preview items, the live ranking and the player's score. UpdateGeneralsAwardData
 * rebuilds the reward lists from the activity data response and works out the time window through
 * TimeLimit. UpdateData then applies the player's score and claimed milestones to those lists, so
 * it has to run after the lists are built, or its flags are lost on the next rebuild.
 * UpdateRankData replaces the ranking, and both update paths recompute isHasRewardToReceive, which
 * HasNotice combines with the open window and bag contents. Reward strings use "id;count" pairs
 * separated by "|".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameData;
using protocol;
using System.Globalization;

namespace GameModel
{
    /// <summary>
    /// One score milestone; nNeedPoint is the score that unlocks it and also the value the server
    /// reports when it has been claimed.
    /// </summary>
    public class GeneralsAwardItemData
    {
        public int activity_id;
        public string reward;

        public int nIndex;
        public int nRank;
        public int nnextRank;
        public int lastRank;
        public bool bHasGiveOut;
        /// <summary>
        /// Set by RefreshcurScore when the current score reaches nNeedPoint; bHasGiveOut marks the
        /// milestone as claimed.
        /// </summary>
        public bool bCanGet;
        public int nNeedPoint;
        public List<ItemData> rewardList = new List<ItemData>(); 
    }

    public class GeneralsAwardData : ModelData
    {
        public int activityID;
        public int activitySortID;
        public int generalsID;
        public string activityName;
        /// <summary>
        /// Scores of the milestones already claimed, as sent by the server; CanReceiveAward also
        /// uses its Count as the index of the next milestone to claim.
        /// </summary>
        public List<int> pointList;
        public int curScore;

        public string zhanshituurl;
        public int resourceID;


        public string toggleTimeTips;
        public DateTime startDateTime;
        public DateTime endDateTime;
        public DateTime preDateTime;


        public int m_rank;


        public int mCostTicketsOneTime;


        public int mCostTicketsFiveTimes;


        public int mGeneralsTicketsExchangeYB;


        public int mAddPointWithOneDraw;

        private bool isGeneralsAwardReq = false;

        /// <summary>
        /// Number of milestone boxes; once this many are claimed, CanReceiveAward returns false.
        /// </summary>
        private const byte MAX_POINT_BOX_NUM = 4;

        public bool bGeneralsAwardTips = false;
        //活动开始时间  
        public string startTime = "";
        //活动结束时间
        public string endTime = "";
        //预显示时间
        public string preShowTime = "";

        public List<GeneralsAwardRankRewardData> rankRewardList = null;
        public List<GeneralsAwardItemData> pointRewardList = null;
        public List<ItemShowDefine> previewdataList = null;

        private List<GeneralsAwardRankData> m_rankList = null;

        public bool bShowGeneralsAwardPanel = false;
        public bool bFirstShowGeneralsAward = true;

        public bool isHasRewardToReceive = false;
        public bool bInEventOpen = false;
        public bool bEventShowTime = false;

        /// <summary>
        /// Copied from if_rule_viewed in UpdateData.
        /// </summary>
        public int bFirstShowPanel = 0;

        public GeneralsAwardData()
        {
            rankRewardList = new List<GeneralsAwardRankRewardData>();
            pointRewardList = new List<GeneralsAwardItemData>();
            previewdataList = new List<ItemShowDefine>();
            m_rankList = new List<GeneralsAwardRankData>();
        }

        /// <summary>
        /// Applies the player's progress. When data or data.info is null, the panel flag stays
        /// false, but isHasRewardToReceive is still recomputed.
        /// </summary>
        public void UpdateData(C2SActivityLimitingTableInfoResponse data)
        {
            bShowGeneralsAwardPanel = false;
            if (data != null && data.info != null)
            {
                activityID = data.info.activity_id;
                // An activity id of zero means there is no active activity.
                bShowGeneralsAwardPanel = activityID != 0 ? true : false;
                curScore = data.info.score;
                pointList = data.info.reward_list;
                bFirstShowPanel = data.if_rule_viewed;
                // Claimed flags are set before score flags; both only touch entries already
                // present in pointRewardList.
                RefreshRewardState(data.info.reward_list);
                RefreshcurScore();
            }
            isGeneralsAwardReq = true;
            isHasRewardToReceive = CanReceiveAward();
        }



        public void UpdateGeneralsAwardData(C2SActivityLimitingTableDataResponse data)
        {
            // Both flags are cleared first and only TimeLimit sets them again, so a null response
            // leaves the activity closed.
            bInEventOpen = false;
            bEventShowTime = false;
            if (data != null)
            {
                // With no activity entry, the string fields keep their previous values and are
                // still passed to TimeLimit.
                if (data.activity.Count != 0)
                {
                    startTime = data.activity[0].start_time;
                    endTime = data.activity[0].end_time;
                    generalsID = data.activity[0].show_id;
                    preShowTime = data.activity[0].preview_time;
                    activityName = data.activity[0].name;
                    activitySortID = data.activity[0].sort_id;
                    zhanshituurl = data.activity[0].pic;
                    mGeneralsTicketsExchangeYB = data.activity[0].price;

                    // Overwrites the value UpdateData set, this time from the activity
                    // definition's id.
                    bShowGeneralsAwardPanel = data.activity[0].id != 0 ? true : false;
                    mAddPointWithOneDraw = data.activity[0].score;

                    resourceID = data.activity[0].cost_id;
                }
                // Fixed ticket costs for a single draw and a five-draw.
                mCostTicketsOneTime = 1;
                mCostTicketsFiveTimes = 5;


                TimeLimit(startTime, endTime, preShowTime);



                // The lists are rebuilt from scratch, which resets every bCanGet and bHasGiveOut
                // flag until UpdateData runs again.
                rankRewardList.Clear();
                pointRewardList.Clear();
                previewdataList.Clear();

                // Each rank reward stores the rank of the previous one so that GetRankString can
                // print a range. Example: ranks 1, 3 and 10 get lastRank 0, 1 and 3. Null entries
                // are skipped and do not advance the chain.
                int lastRank = 0;

                for (int n = 0; n < data.rank_reward.Count; n++)
                {
                    if (data.rank_reward[n] == null)
                    {
                        continue;
                    }
                    GeneralsAwardRankRewardData rankData;
                    GeneralsAwardRankRewardData.AddData(data.rank_reward[n], out rankData);
                    rankData.lastRank = lastRank;
                    lastRank = rankData.rank;
                    rankRewardList.Add(rankData);
                }

                for (int i = 0; i < data.score_reward.Count; i++)
                {
                    GeneralsAwardItemData itemData = new GeneralsAwardItemData();
                    itemData.nNeedPoint = data.score_reward[i].score;

                    // Example: "101;2|205;1" gives two items. A piece that does not split into
                    // exactly two parts is skipped, and a non-numeric part makes int.Parse throw.
                    string[] strItemList = data.score_reward[i].reward.Split('|');
                    for (int j = 0; j < strItemList.Length; j++)
                    {
                        string[] strData = strItemList[j].Split(';');
                        if (strData.Length == 2)
                        {
                            ItemData item = new ItemData();
                            item.m_nItemID = int.Parse(strData[0]);
                            item.count = int.Parse(strData[1]);
                            item.UpdateItemData();
                            itemData.rewardList.Add(item);
                        }
                    }

                    pointRewardList.Add(itemData);
                }

                for (int i = 0; i < data.preview.Count; i++)
                {
                    string[] itemData = data.preview[i].reward.Split('|');
                    ItemShowDefine itemShowDef = null;
                    for (int j = 0; j < itemData.Length; j++)
                    {
                        // Each "|" piece of a preview reward becomes its own preview entry.
                        ItemShowDefine.AddData(itemData[j], out itemShowDef);
                        previewdataList.Add(itemShowDef);
                    }

                }

            }

            // Both broadcasts fire even when data is null.
            Global.Messenger.Broadcast((Enum)DgMsgID.MSG_UPDATE_TURNPLATE_INFO);
            Global.Messenger.Broadcast((Enum)DgMsgID.MSG_UPDATE_TURNPLATE_UI_TOGGLETAB);




            isHasRewardToReceive = CanReceiveAward();
        }

        public void UpdateScoreList(C2SActivityLimitingTableDataResponse data)
        {

            for (int i = 0; i < data.score_reward.Count; i++)
            {
                GeneralsAwardItemData itemData = new GeneralsAwardItemData();
                itemData.nNeedPoint = data.score_reward[i].score;

                string[] strItemList = data.score_reward[i].reward.Split('|');
                for (int j = 0; j < strItemList.Length; j++)
                {
                    string[] strData = strItemList[j].Split(';');
                    if (strData.Length == 2)
                    {
                        ItemData item = new ItemData();
                        item.m_nItemID = int.Parse(strData[0]);
                        item.count = int.Parse(strData[1]);
                        item.UpdateItemData();
                        itemData.rewardList.Add(item);
                    }
                }

          
            }
            // Recomputed from whatever pointRewardList and pointList currently hold.
            isHasRewardToReceive = CanReceiveAward();
        }


        /// <summary>
        /// Parses start and end only when both are non-empty, and sets bEventShowTime, bInEventOpen
        /// and toggleTimeTips only while bShowGeneralsAwardPanel is true. It never clears those
        /// flags itself; UpdateGeneralsAwardData does that before calling it.
        /// </summary>
        public void TimeLimit(string startTime, string endTime, string preTime)
        {
            if (!string.IsNullOrEmpty(startTime) && !string.IsNullOrEmpty(endTime))
            {
                startDateTime = DateTime.ParseExact(startTime, "yyyy:MM:dd-HH:mm:ss", CultureInfo.InvariantCulture);
                endDateTime = DateTime.ParseExact(endTime, "yyyy:MM:dd-HH:mm:ss", CultureInfo.InvariantCulture);
                DateTime curTime = TimeUtil.ConvertIntDateTime(TimeUtil.TimeStamp);

                TimeSpan validTimeToStart = curTime.Subtract(startDateTime);
                TimeSpan validTimeToEnd = endDateTime.Subtract(curTime);
                TimeSpan validTimePreStartToStart = new TimeSpan();

                if (bShowGeneralsAwardPanel == true)
                {
                    // An empty preTime leaves the preview span at zero, so the preview branch is
                    // skipped.
                    if (preTime != string.Empty)
                    {
                        preDateTime = DateTime.ParseExact(preTime, "yyyy:MM:dd-HH:mm:ss", CultureInfo.InvariantCulture);
                        validTimePreStartToStart = curTime.Subtract(preDateTime);
                    }

                    // Preview phase, with the preview time passed and the start still ahead.
                    // bInEventOpen is not set here, so HasNotice stays false during preview.
                    if (preTime != string.Empty && validTimePreStartToStart.TotalSeconds > 0 && validTimeToStart.TotalSeconds < 0)
                    {
                        bEventShowTime = true;
                        toggleTimeTips = string.Format(PromptData.GetPrompt("ActPreShowTimeDes"), startDateTime.Month, startDateTime.Day);
                    }
                    else if (validTimeToStart.TotalSeconds > 0 && validTimeToEnd.TotalSeconds > 0)
                    {
                        // Only this branch opens the event. The countdown text follows the same
                        // rule as ExchangeActivityData: a day prompt when the day count is
                        // nonzero, otherwise a formatted time.
                        bInEventOpen = true;
                        DataTimeObj dateTime = TimeUtil.GetDataTime((int)validTimeToEnd.TotalSeconds);
                        if (dateTime.Day != 0)
                        {
                            toggleTimeTips = string.Format(PromptData.GetPrompt("SomeDay"), dateTime.Day) +
                                             PromptData.GetPrompt("SericeActivityEnd");
                        }
                        else
                        {
                            toggleTimeTips = TimeUtil.formatLongTime((int)validTimeToEnd.TotalSeconds, eTimeFormat.TF_CHINAHMS) +
                                             PromptData.GetPrompt("SericeActivityEnd");
                        }
                    }
                    else if (validTimeToEnd.TotalSeconds < 0)
                    {
                        // An ended activity keeps bInEventOpen false and only changes the text; an
                        // activity that has not started and is outside the preview changes nothing
                        // here.
                        toggleTimeTips = PromptData.GetPrompt("ActivityEnd");
                    }
                }
            }
        }

        /// <summary>
        /// Empties the lists, but keeps the score, the claimed list and the schedule fields.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            bShowGeneralsAwardPanel = false;
            bGeneralsAwardTips = false;

            rankRewardList.Clear();
            pointRewardList.Clear();
            previewdataList.Clear();
            m_rankList.Clear();
        }

        /// <summary>
        /// Example: a score of 250 against milestones of 100, 200 and 400 marks the first two as
        /// reachable and the third as not.
        /// </summary>
        public void RefreshcurScore()
        {
            for (int i = 0; i < pointRewardList.Count; i++)
            {
                if (curScore < pointRewardList[i].nNeedPoint)
                {
                    pointRewardList[i].bCanGet = false;
                }
                else
                {
                    pointRewardList[i].bCanGet = true;
                }
            }
        }

        /// <summary>
        /// Sets bHasGiveOut on every milestone whose nNeedPoint equals a claimed score; flags are
        /// only set here, never cleared.
        /// </summary>
        public void RefreshRewardState(List<int> alreadyRewardList)
        {
            for (int i = 0; i < alreadyRewardList.Count; i++)
            {
                for (int j = 0; j < pointRewardList.Count; j++)
                {
                    if (alreadyRewardList[i] == pointRewardList[j].nNeedPoint)
                    {
                        pointRewardList[j].bHasGiveOut = true;
                    }
                }
            }
        }

        /// <summary>
        /// Marks the claimed milestone locally only; pointList and isHasRewardToReceive are left as
        /// they are.
        /// </summary>
        public void GetRewardDone(int score)
        {
            for (int i = 0; i < pointRewardList.Count; i++)
            {
                if (pointRewardList[i].nNeedPoint == score)
                    pointRewardList[i].bHasGiveOut = true;
            }
        }

        public void UpdateRankData(List<LimitingTableRankItem> rankList, int rankMe)
        {
            // Null or empty input leaves the previous ranking and m_rank unchanged and sends no
            // update.
            if(rankList == null || rankList.Count == 0)	return;

            m_rankList.Clear();
            for (int i = 0; i < rankList.Count; i++)
            {
                if (rankList[i] == null)
                {
                    continue;
                }

                GeneralsAwardRankData rankData;
                GeneralsAwardRankData.AddData(rankList[i], out rankData);
                m_rankList.Add(rankData);
            }

            m_rank = rankMe;

            Global.Messenger.Broadcast((Enum)DgMsgID.MSG_UPDATE_TURNPLATE_INFO);
        }

        private static void ParseRewardItems(string itemListStr, out List<ItemShowDefine> outItemList)
        {
            string[] itemPair = null;
            outItemList = null;
            // "0" is handled like an empty string and yields a null list rather than an empty one.
            if (!string.IsNullOrEmpty(itemListStr) && itemListStr != "0")
            {
                outItemList = new List<ItemShowDefine>();
                string[] itemList = itemListStr.Split('|');
                for (int i = 0; i < itemList.Length; ++i)
                {
                    if (string.IsNullOrEmpty(itemList[i]))
                    {
                        continue;
                    }
                    itemPair = itemList[i].Split(';');
                    if (itemPair != null && itemPair.Length == 2)
                    {
                        ItemShowDefine itemshow = new ItemShowDefine();
                        itemshow.id = int.Parse(itemPair[0]);
                        itemshow.count = int.Parse(itemPair[1]);
                        outItemList.Add(itemshow);
                    }
                }
            }
        }

        /// <summary>
        /// Relies on milestones being claimed in list order, so pointList.Count is the index of the
        /// next box. Example: with needs of 100, 200, 400 and 800, two claimed and curScore 450,
        /// index 2 (400) is checked and the result is true; with curScore 350 it is false. Four or
        /// more claimed, or no milestone list, gives false.
        /// </summary>
        public bool CanReceiveAward()
        {
            if (pointList != null)
            {
                if (pointList.Count < MAX_POINT_BOX_NUM)
                {

                    if (GetGeneralsAwardRewardList() == null || pointList.Count >= GetGeneralsAwardRewardList().Count)
                        return false;
                        
                    if (curScore < GetGeneralsAwardRewardList()[pointList.Count].nNeedPoint)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Maps a score onto 0..1, with each gap between milestones taking an equal share rather
        /// than a share proportional to points. Example: needs of 100, 200, 400 and 800 give a
        /// share of 1/3; a score of 300 lies halfway between 200 and 400, so the result is 1/3 +
        /// 0.5 × 1/3 = 0.5. Expects a non-empty list sorted ascending by nNeedPoint.
        /// </summary>
        public float GetActiveProgress(int curNum)
        {
            if (curNum >= pointRewardList[pointRewardList.Count - 1].nNeedPoint)
            {
                return 1.0f;
            }
            else
            {
                float progressNum = 0.0f;
                float progressUnit = 1.0f / (pointRewardList.Count - 1);
                for (int i = 0; i < pointRewardList.Count; i++)
                {
                    if (curNum < pointRewardList[i].nNeedPoint)
                    {
                        float basicNum = 0.0f;
                        if (i == 0)
                        {
                            // A score below the first milestone yields 0.
                            progressNum = 0.0f;
                        }
                        else
                        {
                            float tempA = (float)(curNum - pointRewardList[i - 1].nNeedPoint);
                            float tempB = (float)(pointRewardList[i].nNeedPoint - pointRewardList[i - 1].nNeedPoint);
                            progressNum = (float)(tempA / tempB) * progressUnit;
                            basicNum = (float)((i - 1) * progressUnit);
                        }

                        progressNum += basicNum;
                        break;
                    }
                }

                return progressNum;
            }
        }

        /// <summary>
        /// This getter and the two below it return null, not an empty list, when nothing is stored.
        /// </summary>
        public List<GeneralsAwardRankData> GetTurnplateRankList()
        {
            if (m_rankList != null && m_rankList.Count != 0)
            {
                return m_rankList;
            }

            return null;
        }

        public List<GeneralsAwardItemData> GetGeneralsAwardRewardList()
        {
            if (pointRewardList != null && pointRewardList.Count != 0)
            {
                return pointRewardList;
            }

            return null;
        }

        public List<GeneralsAwardRankRewardData> GetGeneralsRankRewardList()
        {
            if (rankRewardList != null && rankRewardList.Count != 0)
            {
                return rankRewardList;
            }

            return null;
        }

        public List<ItemShowDefine> GetGeneralsAwardDataById(int id)
        {
            if (previewdataList != null && previewdataList.Count != 0)
            {
                return previewdataList;
            }

            return null;
        }

        /// <summary>
        /// Always returns a single tab entry for this activity, even when activityID is 0.
        /// </summary>
        public List<RechargeEventTabInfo> GetRechargeEventTabInfos()
        {
            List<RechargeEventTabInfo> acList = new List<RechargeEventTabInfo>();
            acList.Add(new RechargeEventTabInfo(RechargeEventType.GeneralsAwardData, activityName, activityID, activitySortID));
            return acList;
        }

        /// <summary>
        /// Requires the open window, and then either at least one of item 321 in the bag or a
        /// claimable milestone.
        /// </summary>
        public bool HasNotice()
        {
            var model = ModelLayer.Instance.playerModel;
            long haveNum = model.bagModel.GetItemCountItemId(321);
            return bInEventOpen && (haveNum > 0 || isHasRewardToReceive);
        }


    }
}
