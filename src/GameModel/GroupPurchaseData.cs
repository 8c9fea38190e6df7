/*
 * Builds and maintains the client state of one group purchase activity by merging a server
 * snapshot (cash back, score, per-product buy counts, received score rewards) with its
 * configuration (tab, times, level range, products, score rewards). AddData is the entry point: it
 * fills an instance, parses the config strings into product and score-reward lists, then filters
 * the result by player level and by the activity's time window. UpdateBuyingData later patches one
 * product's counts and the score after a purchase and re-derives that product's discount stage.
 * GetActivityRestTime both builds the countdown text and sets the bPreTime, bStarTime and bEndTime
 * flags that callers read afterwards.
 */
using System;
using System.Collections.Generic;
using protocol;
using GameData;

namespace GameModel
{
    /// <summary>
    /// AddData fills every private field; the read-only properties return the backing fields
    /// themselves, so the two lists they expose are the same objects that AddData clears and
    /// refills.
    /// </summary>
    public class GroupPurchaseData : GameData.DataBase
    {

        #region 属性
        public List<GroupPurchaseProductData> ProductList
        {
            get
            {
                return productList;
            }
        }

        public List<GroupPurchaseScoreRewardItemData> ScoreRewardList
        {
            get
            {
                return scoreRewardList;
            }
        }

        public int GoldIngotBack
        {
            get
            {
                return goldIngotBack;
            }
        }

        public int CurScore
        {
            get
            {
                return curScore;
            }
        }

        public int ActivityID
        {
            get
            {
                return activityID;
            }
        }

        public string ToggleName
        {
            get
            {
                return toggleName;
            }
        }

        public string StartTime
        {
            get
            {
                return startTime;
            }
        }

        public string EndTime
        {
            get
            {
                return endTime;
            }
        }

        public string PreTime
        {
            get
            {
                return preTime;
            }
        }

        public int StartLevel
        {
            get
            {
                return startLevel;
            }
        }

        public int EndLevel
        {
            get
            {
                return endLevel;
            }
        }

        public int ToggleSequenceID
        {
            get
            {
                return toggleSequenceID;
            }
        }


        #endregion
        /// <summary>
        /// bShowToggleNotice starts true and is switched off only by GetActivityRestTime, when the
        /// current time falls in the preview window.
        /// </summary>
        public bool bShowGroupPurchasePanel = false;
        public bool bShowToggleNotice = true;
        private int goldIngotBack;
        private int curScore;
        /// <summary>
        /// Per-product counts from the server; AddProductListData matches its entries to config
        /// rows by product_id.
        /// </summary>
        private List<GroupBuyingActivityProductInfo> productInfo;
        /// <summary>
        /// Received score rewards, kept as the list object from the server message.
        /// </summary>
        public List<int> receivedScoreRewards;

        private int activityID;
        private string toggleName;
        /// <summary>
        /// Raw config time strings; GetActivityRestTime parses them into the DateTime fields below
        /// on every call.
        /// </summary>
        private string startTime;
        private string endTime;
        private string preTime;
        private int startLevel;
        private int endLevel;
        private int toggleSequenceID;
        public DateTime startDateTime;
        public DateTime endDateTime;
        public DateTime preDateTime;

        private List<GroupPurchaseProductData> productList = new List<GroupPurchaseProductData>();
        private List<GroupPurchaseScoreRewardItemData> scoreRewardList = new List<GroupPurchaseScoreRewardItemData>();

        /// <summary>
        /// Kept after AddData so UpdateBuyingData can look up max_buy_count again.
        /// </summary>
        private List<GroupBuyingActivityProductConfig> productConfig;
        private List<GroupBuyingActivityScoreRewardConfig> scoreRewardConfig;

        /// <summary>
        /// GetActivityRestTime resets all three at the start of each call and then sets at most
        /// one, depending on where the current time falls.
        /// </summary>
        public bool bPreTime = false;
        public bool bStarTime = false;
        public bool bEndTime = false;

        /// <summary>
        /// Returns null through outdata when info or config is null, when a level range is set and
        /// the player's level lies outside it, or when JudgeTimeLimit rejects the time window. A
        /// given indata is updated in place and becomes the result, and it is still modified even
        /// when the outcome is null.
        /// </summary>
        public static void AddData(GroupBuyingActivityInfo info, GroupBuyingActivityConfig config, GroupPurchaseData indata, out GroupPurchaseData outdata)
        {
            if (info != null && config != null)
            {
                GroupPurchaseData tempData;
                if (indata == null)
                {
                    tempData = new GroupPurchaseData();
                }
                else
                {
                    tempData = indata;
                }

                tempData.goldIngotBack = info.cash_back;
                tempData.curScore = info.score;
                tempData.productInfo = info.product_infos;
                tempData.receivedScoreRewards = info.received_score_rewards;


                tempData.activityID = config.id;
                tempData.toggleName = config.tab_name;
                tempData.startTime = config.start_time;
                tempData.endTime = config.end_time;
                tempData.preTime = config.pre_show_time;
                tempData.startLevel = config.start_level;
                tempData.endLevel = config.end_level;
                tempData.toggleSequenceID = config.seq_id;
                tempData.productConfig = config.products;
                tempData.scoreRewardConfig = config.score_rewards;

                // Both rebuilds read productConfig, productInfo and scoreRewardConfig from the
                // instance, so they must run after the assignments above.
                tempData.AddProductListData(tempData);
                tempData.AddScoreRewardListData(tempData);

                // A zero in either bound turns the level check off. Example: start 10 and end 50
                // accept levels 10 through 50, while a level 51 player gets null.
                if (tempData.startLevel != 0 && tempData.endLevel != 0)
                {
                    int nLevel = ModelLayer.Instance.playerModel.GetPlayerAttrInt(PlayerAttrID.playerInfo_level);
                    if (tempData.startLevel > nLevel || tempData.endLevel < nLevel)
                        outdata = null;
                    else
                        outdata = tempData.JudgeTimeLimit(tempData);
                } else
                {
                    outdata = tempData.JudgeTimeLimit(tempData);
                }
            }
            else
            {
                outdata = null;
            }
        }

        /// <summary>
        /// Applies a purchase result for one product. maxBuy comes from the last config entry with
        /// this product id, or 0 if none matches; the remaining count is maxBuy minus
        /// selfRestBuyCount, so 5 and 2 give 3. Score and cash back are overwritten even when
        /// either list is empty.
        /// </summary>
        public void UpdateBuyingData(int productID, int buyCount, int selfRestBuyCount, int score, int goldBack)
        {
            int maxBuy = 0;
            if(productConfig != null && productConfig.Count != 0 && productList != null && productList.Count != 0)
            {
                foreach (var config in productConfig)
                {
                    if (config.product_id == productID)
                    {
                        maxBuy = config.max_buy_count;
                    }
                }

                foreach (var product in productList)
                {
                    if (product.m_productID == productID)
                    {
                        product.m_totalBoughtTimes = buyCount;
                        product.m_selfRestBuyTimes = maxBuy - selfRestBuyCount;
                        this.UpdateProductCurDiscountStage(product);
                    }
                }
            }
            curScore = score;
            goldIngotBack = goldBack;
        }
        #region 添加物品
        /// <summary>
        /// Rebuilds productList from productConfig, one entry per config row in config order. Buy
        /// counts come from the last matching server entry and stay 0 when the server sent none.
        /// int.Parse throws on a non-numeric field, and the exception leaves AddData without a
        /// result.
        /// </summary>
        private void AddProductListData(GroupPurchaseData info)
        {
            info.productList.Clear();
            for (int i = 0; i < info.productConfig.Count; i++)
            {
                GroupPurchaseProductData productData = new GroupPurchaseProductData();
                productData.m_productID = info.productConfig[i].product_id;
                foreach(var productInfo in info.productInfo)
                {
                    if(productInfo.product_id == productData.m_productID)
                    {
                        productData.m_totalBoughtTimes = productInfo.buy_count;
                        productData.m_selfRestBuyTimes = info.productConfig[i].max_buy_count - productInfo.self_buy_count;
                    }
                }
                productData.m_originPrice = info.productConfig[i].origin_price;

                // product_item is split into item id and count on ';'; any other number of parts
                // leaves m_productItemInfo null. The product id is stored as the item's guid.
                string[] singleProductInfo = info.productConfig[i].product_item.Split(';');

                if (singleProductInfo.Length == 2)
                {
                    ItemData temp = new ItemData();
                    temp.m_nItemID = int.Parse(singleProductInfo[0]);
                    temp.count = int.Parse(singleProductInfo[1]);
                    temp.guid = productData.m_productID;
                    temp.UpdateItemData();
                    productData.m_productItemInfo = temp;
                }
                // price holds stages separated by '|', each as need times, price and discount
                // joined by ';'. For example "0;100;100|10;80;80" yields two stages, and entries
                // without exactly three parts are skipped.
                string[] singleProductPriceInfo = info.productConfig[i].price.Split('|');
                for (int j = 0; j < singleProductPriceInfo.Length; j++)
                {
                    string[] singleTempInfo = singleProductPriceInfo[j].Split(';');
                    if (singleTempInfo.Length == 3)
                    {
                        GroupPurchaseProductDiscountData discountData = new GroupPurchaseProductDiscountData();
                        discountData.m_nNeedTimes = int.Parse(singleTempInfo[0]);
                        discountData.m_price = int.Parse(singleTempInfo[1]);
                        discountData.m_discount = int.Parse(singleTempInfo[2]);
                        productData.m_discountInfoList.Add(discountData);
                    }
                }

                // The stage scan reads m_discountInfoList, so it runs only after the price entries
                // are parsed.
                UpdateProductCurDiscountStage(productData);

                info.productList.Add(productData);
            }
        }

        /// <summary>
        /// Keeps the last index, in list order, whose m_nNeedTimes is reached by
        /// m_totalBoughtTimes. With thresholds 0, 10 and 20 and 15 bought, stages 0 and 1 qualify
        /// and 1 is kept. If no stage qualifies, m_curDiscountStage keeps its previous value, which
        /// is 0 for a newly built product.
        /// </summary>
        private void UpdateProductCurDiscountStage(GroupPurchaseProductData tempData)
        {
            if (tempData != null)
            {
                for (int j = 0; j < tempData.m_discountInfoList.Count; j++)
                {
                    if (tempData.m_totalBoughtTimes >= tempData.m_discountInfoList[j].m_nNeedTimes)
                    {
                        tempData.m_curDiscountStage = j;
                    }
                }
            }
            else
            {
                tempData.m_curDiscountStage = -1;
            }
        }

        /// <summary>
        /// Rebuilds scoreRewardList from scoreRewardConfig; each reward string lists items as id
        /// and count joined by ';' and separated by '|', and entries without two parts are dropped
        /// without an error.
        /// </summary>
        private void AddScoreRewardListData(GroupPurchaseData info)
        {
            info.scoreRewardList.Clear();
            for (int i = 0; i < info.scoreRewardConfig.Count; i++)
            {
                GroupPurchaseScoreRewardItemData scoreRewardItem = new GroupPurchaseScoreRewardItemData();
                scoreRewardItem.m_scoreRewardID = info.scoreRewardConfig[i].reward_id;
                scoreRewardItem.m_nNeedPoint = info.scoreRewardConfig[i].score;

                string[] singleScoreRewardInfo = info.scoreRewardConfig[i].reward.Split('|');
                for (int j = 0; j < singleScoreRewardInfo.Length; j++)
                {
                    string[] singleRewardInfo = singleScoreRewardInfo[j].Split(';');
                    if (singleRewardInfo.Length == 2)
                    {
                        ItemData temp = new ItemData();
                        temp.m_nItemID = int.Parse(singleRewardInfo[0]);
                        temp.count = int.Parse(singleRewardInfo[1]);
                        temp.UpdateItemData();
                        scoreRewardItem.rewardList.Add(temp);
                    }
                }
                info.scoreRewardList.Add(scoreRewardItem);
            }
        }

        #endregion

        #region 时间限制

        /// <summary>
        /// The window is checked only when start, end and preview times are all non-empty;
        /// otherwise the data is kept whatever the clock says. An empty rest-time string means the
        /// current time is before the preview or outside start to end, and the activity is dropped.
        /// </summary>
        private GroupPurchaseData JudgeTimeLimit(GroupPurchaseData info)
        {
            if(info.startTime != null && info.startTime != "" && info.endTime != null && info.endTime != "" && preTime != null && preTime != "")
            {
                string restTime = GetActivityRestTime();
                if (restTime == "")
                    return null;
                else
                    return info;
            }
            else
            {
                return info;
            }
        }

        /// <summary>
        /// Returns the text for the activity's time state and records that state in the flags.
        /// Times use the exact pattern year:month:day-hour:minute:second with the invariant
        /// culture, and ParseExact throws when a config string does not match it.
        /// </summary>
        public string GetActivityRestTime()
        {
            bPreTime = false;
            bStarTime = false;
            bEndTime = false;
            if (startTime != null && startTime != "" && endTime != null && endTime != "")
            {
                startDateTime = DateTime.ParseExact(startTime, "yyyy:MM:dd-HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                endDateTime = DateTime.ParseExact(endTime, "yyyy:MM:dd-HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

                DateTime curTime = TimeUtil.ConvertIntDateTime(TimeUtil.TimeStamp);

                // A positive startTimecheck means the start has passed; a positive endTimecheck
                // means the end is still ahead.
                TimeSpan startTimecheck = curTime.Subtract(startDateTime);
                TimeSpan endTimecheck = endDateTime.Subtract(curTime);

                if (preTime != "")
                {
                    preDateTime = DateTime.ParseExact(preTime, "yyyy:MM:dd-HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    TimeSpan preTimecheck = curTime.Subtract(preDateTime);
                    // Preview applies strictly after the preview time and strictly before the
                    // start, and the prompt shows the start's month and day.
                    if (preTimecheck.TotalSeconds > 0 && startTimecheck.TotalSeconds < 0)
                    {
                        bPreTime = true;
                        bShowToggleNotice = false;
                        return string.Format(PromptData.GetPrompt("ActPreShowTimeDes"), startDateTime.Month, startDateTime.Day);

                    }
                }
                // Reached before the start with no active preview, or after the end; both cases
                // set bEndTime and return the empty string that JudgeTimeLimit treats as
                // rejection.
                if (startTimecheck.TotalSeconds < 0 || endTimecheck.TotalSeconds < 0)
                {
                    this.bEndTime = true;
                    return "";
                }
                bStarTime = true;
                // Inside the window the countdown shows a day count when TimeUtil.GetDataTime
                // reports a nonzero day part, otherwise hours and minutes, each followed by the
                // end prompt.
                DataTimeObj dateTimeObj = TimeUtil.GetDataTime((long)endTimecheck.TotalSeconds);
                if (dateTimeObj.Day != 0)
                    return string.Format(PromptData.GetPrompt("SomeDay"), dateTimeObj.Day) + PromptData.GetPrompt("SericeActivityEnd");
                else
                    return TimeUtil.formatLongTime((int)endTimecheck.TotalSeconds, eTimeFormat.TimeType_HH_MM) + PromptData.GetPrompt("SericeActivityEnd");
            }
            else
            {
                return "";
            }
        }

        #endregion

    }

    /// <summary>
    /// One purchasable product: server counts, the parsed item and the discount stages from its
    /// price string, with m_curDiscountStage indexing m_discountInfoList.
    /// </summary>
    public class GroupPurchaseProductData
    {
        public int m_productID;
        public int m_totalBoughtTimes;
        public int m_selfRestBuyTimes;

        public int m_originPrice;
        public ItemData m_productItemInfo;
        public List<GroupPurchaseProductDiscountData> m_discountInfoList = new List<GroupPurchaseProductDiscountData>();

        public int m_curDiscountStage;
    }

    /// <summary>
    /// One discount stage parsed from a price entry; m_nNeedTimes is compared with the product's
    /// total bought count.
    /// </summary>
    public class GroupPurchaseProductDiscountData
    {
        public int m_nNeedTimes;
        public int m_price;
        public int m_discount;
    }

    /// <summary>
    /// One score reward tier: the score it needs and the items parsed from its reward string.
    /// </summary>
    public class GroupPurchaseScoreRewardItemData
    {
        public int m_scoreRewardID;
        public int m_nNeedPoint;
        public List<ItemData> rewardList = new List<ItemData>();
    }
}
