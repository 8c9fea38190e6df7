/*
 * Holds the client's VIP and payment model. Initialize turns the loaded config tables (VIP levels,
 * sign-in, times-cost, descriptions, pay, special pay, misc rewards, channel products and time
 * rewards) into lookup dictionaries, then subscribes three messenger handlers; Finalized removes
 * the same three. Server packets arrive through the Update and Refresh methods, which replace pay
 * records, gift bags, month cards, VIP cards and mall data. Getters answer UI questions by VIP
 * level, purchase count or id. The payment helpers combine pay-table rows, platform store product
 * strings and player attributes into SDK parameter objects. Several parsers null their source
 * table after reading it, so ParseTables must run only once per table load.
 */
namespace GameModel
{
    using GameData;
    using protocol;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using JalreRia;
    using UnityEngine;
    using LS;


    public class VIPData : ModelData
    {
        /// <summary>
        /// Largest key seen in the VIP table, set by ParseCTblVIP. It starts at 0, unlike
        /// MaxVIPLevel below, which tracks the row's m_nLevel field and starts at 1.
        /// </summary>
        public int maxVIPLevel = 0;
        /// <summary>
        /// Count of stamina purchases already made, copied from the server in UpdateData. It is
        /// compared against the per-level limits held in the VIP table.
        /// </summary>
        public int buyThewTimes = 0;
        /// <summary>
        /// Highest m_nBuyThewTimes across every VIP row, found during ParseCTblVIP before the
        /// duplicate-key check, so every row counts.
        /// </summary>
        public int maxbuyThewTimes = 0;
        /// <summary>
        /// Gold purchases made so far, overwritten on each UpdateData.
        /// </summary>
        public int buyGoldTimes = 0;
        /// <summary>
        /// Highest m_nBuyGoldTimes across all VIP rows. Like maxbuyThewTimes, it only grows,
        /// because ParseCTblVIP keeps the larger value.
        /// </summary>
        public int maxbuyGoldTimes = 0;
        public int buyBreakthroughStoneTimes = 0;        //突破丹购买次数
        public int buyFightSoulExpTimes = 0;             //斗魂经验购买次数
        /// <summary>
        /// Vigor purchases made so far, copied from buy_vigor_times in UpdateData.
        /// </summary>
        public int buyVigorTimes = 0;
        /// <summary>
        /// Replaced by the server's level_reward_info list reference in UpdateData; nothing else
        /// here writes it.
        /// </summary>
        public List<int> viplist = new List<int>();              //item id
        public List<int> payIDList = new List<int>();
        /// <summary>
        /// Pay ids of records that carry a direct-buy id. UpdateData fills it without duplicates,
        /// so two direct ids sharing one pay id add that pay id once.
        /// </summary>
        public List<int> payIDDirectList = new List<int>();
        /// <summary>
        /// Only records without a direct-buy id land here, keyed by pay id. IsMonthPay tests this
        /// dictionary for key 1.
        /// </summary>
        public Dictionary<int, PayInfoFromServer> payInfoDic = new Dictionary<int, PayInfoFromServer>();//<PayId,PayinfoServer>
        /// <summary>
        /// Keyed by direct-buy id. A later record with the same direct id replaces the earlier one
        /// during UpdateData.
        /// </summary>
        public Dictionary<int, DirectFromServer> directDic = new Dictionary<int, DirectFromServer>();//<DirectId,DirectServer>
        /// <summary>
        /// Overwritten by first_pay_reward_received on each UpdateData; the true default holds only
        /// until the first VIP packet arrives.
        /// </summary>
        public bool bFirstCostRewardReceived = true;
        public bool isShowSignPanel = true;
        public bool bFirstClickRecharge = true;
        public bool bFirstClickTimeReward = true;
        public bool bFirstClickWelfare = true;
        public bool bFirstClickServiceActive = true;
        public bool bFirstClickDrawCard = true;
        public bool bFirstClickStore = true;
        public bool bFirstClickFriend = true;
        /// <summary>
        /// The only first-click flag that Clear resets to true; the others keep their values across
        /// a Clear.
        /// </summary>
        public bool bFirstOpenMonthCard = true;
        /// <summary>
        /// Largest m_nLevel read from the VIP rows that were actually added to m_dictVIPInfo.
        /// </summary>
        public int MaxVIPLevel = 1;  //VIP最大等级

        /// <summary>
        /// VIP rows keyed by VIP level. Every per-level getter below returns 0 and logs when a
        /// level is missing here.
        /// </summary>
        private Dictionary<int, VIPDataInfo> m_dictVIPInfo = new Dictionary<int, VIPDataInfo>();
        /// <summary>
        /// Sign-in data: outer key is the sign table's chapter key, inner key is the day id.
        /// GetSignDict maps any month number onto these chapters.
        /// </summary>
        private Dictionary<int, Dictionary<int, SignInDataInfo>> m_dictSignDict = new Dictionary<int, Dictionary<int, SignInDataInfo>>();
        /// <summary>
        /// Purchase-cost rows keyed by purchase count, starting wherever the table starts.
        /// GetTimesCostInfo clamps requests above maxKey.
        /// </summary>
        private Dictionary<int, TimesCostDataInfo> m_dictTimesCostInfo = new Dictionary<int, TimesCostDataInfo>();
        /// <summary>
        /// Description lines per key. GetDescriptionList reads key VIPlevel + 1.
        /// </summary>
        private Dictionary<int, List<string>> m_dictVIPDescriptionInfo = new Dictionary<int, List<string>>();
        private Dictionary<int, VIPPayDataInfo> m_dictVIPPayinfo = new Dictionary<int, VIPPayDataInfo>();
        /// <summary>
        /// Pay entries from the zone VIP pay response, rebuilt from scratch each time
        /// onC2SZoneVipPayResponse runs.
        /// </summary>
        private Dictionary<int, VIPPayDataInfo> m_zonePayInfoDict = new Dictionary<int, VIPPayDataInfo>();
        /// <summary>
        /// Special-price rows grouped per table key. The first list for a key wins.
        /// </summary>
        private Dictionary<int, List<VIPPayDataInfo>> m_paySpecialAll = new Dictionary<int, List<VIPPayDataInfo>>();
        private Dictionary<int, VIPPayDataInfo> m_paySpecialDic = new Dictionary<int, VIPPayDataInfo>();
        /// <summary>
        /// Misc-table rewards keyed by param key. The month-card and first-payment reward getters
        /// read fixed keys 1001, 1002 and 1003.
        /// </summary>
        private Dictionary<int, MiscDataInfo> m_dictMiscDataInfo = new Dictionary<int, MiscDataInfo>();
        /// <summary>
        /// Per channel id, a map from pay id to that channel's product name. It is used to build
        /// the SDK Product_Id.
        /// </summary>
        private Dictionary<int, ChannelProductInfo> m_dictChannelProduct = new Dictionary<int, ChannelProductInfo>();
        private Dictionary<int, GreengageCookWineInfo> m_dictGreengageCookWine = new Dictionary<int, GreengageCookWineInfo>();
        /// <summary>
        /// Same GreengageCookWineInfo objects as m_dictGreengageCookWine, kept in table iteration
        /// order for list display.
        /// </summary>
        private List<GreengageCookWineInfo> m_greengageCookWineList = new List<GreengageCookWineInfo>();
        /// <summary>
        /// Stays null until set from outside; IsNoticeGreengageCookWine returns false while it is
        /// null.
        /// </summary>
        public List<TimeRewardInfo> thewRewardInfoList = null;
        /// <summary>
        /// Store products parsed from the platform string by GetSomeData. Once it holds any entry,
        /// GetSomeData does not parse again.
        /// </summary>
        public List<ProductInfo> curChanelProInfoList = new List<ProductInfo>();

        /// <summary>
        /// Replaced wholesale by OnGetVipRandPayInfo and emptied by Clear.
        /// </summary>
        private List<VipRandPayNtfInfo> m_vipRandPayInfoList = new List<VipRandPayNtfInfo>();
        /// <summary>
        /// Order ids announced through MSG_RandPayment_Done, appended as they arrive and emptied by
        /// Clear.
        /// </summary>
        private List<string> m_randpayDoneOrderIdList = new List<string>();



        public List<DiscountGiftSpecInfo> discountGift = new List<DiscountGiftSpecInfo>();
        public List<MonthCardInfo> monthCardGift = new List<MonthCardInfo>();
        /// <summary>
        /// One entry per card type. UpdateVipCardByServer throws if the server sends the same type
        /// twice.
        /// </summary>
        public Dictionary<VipCardType, VipCardUnitInfo> vipCardDict = new Dictionary<VipCardType, VipCardUnitInfo>();
        public string payZoneAbbrName { get; private set; }
        /// <summary>
        /// Unix timestamp stamped by UpdateMonthCardGiftBag. GetMonthCardInfoDailyChange compares
        /// it with server time to detect the daily refresh.
        /// </summary>
        private long lastDataTime = 0;
        public List<MallConfigInfo> baseMallList = new List<MallConfigInfo>();
        /// <summary>
        /// Detailed mall data from RefreshMallGiftData, keyed by mall id. RefreshMallListData
        /// empties it.
        /// </summary>
        public Dictionary<int, MallConfigInfo> MallListDic = new Dictionary<int, MallConfigInfo>();
        /// <summary>
        /// Per-mall purchase records. They are replaced whole on each mall info or buy response,
        /// never merged.
        /// </summary>
        public Dictionary<int, List<ProductBuyInfo>> ProductBuyInfoListDic = new Dictionary<int, List<ProductBuyInfo> >();
        /// <summary>
        /// Per mall, whether SetMallOpen has marked it. RefreshMallListData resets every listed
        /// mall to false.
        /// </summary>
        public Dictionary<int, bool> MallOpenDic = new Dictionary<int, bool>();
        /// <summary>
        /// Highest key in the times-cost table. It is the ceiling GetTimesCostInfo clamps purchase
        /// counts to.
        /// </summary>
        private int maxKey = 0;

        /// <summary>
        /// Copied from month_card_expired_time on each UpdateData.
        /// </summary>
        public long monthCardExpiredTime;
        public bool bFirstMonthPayRewardReceived;
        public bool monthCardRewardReceived;
        public int monthCardLeftTimes;

        /// <summary>
        /// Page url delivered with the random-pay notice.
        /// </summary>
        public string m_RandPayurl = "";

        public override bool Initialize()
        {
            // Tables are parsed before the handlers are attached. An exception while parsing
            // leaves no listeners registered, and Initialize otherwise returns true
            // unconditionally.
            this.ParseTables();

            // Each listener here is removed in Finalized with the same delegate. A handler added
            // without its matching removal would keep this instance reachable after it is
            // finalized.
            Global.Messenger.AddListener<string>(DgMsgID.MSG_RandPayment_Done, TurnOverRandPayList);
            Global.Messenger.AddListener<C2SZoneVipPayResponse>(DgMsgID.MSG_S2C_GetZoneVipBuyInfo_Response, onC2SZoneVipPayResponse);
            Global.Messenger.AddListener<S2CVipPayProductNtf>(DgMsgID.MSG_ShopNotify_Response, OnCostSuccessNtf);

            return true;
        }

        public override void Finalized()
        {
            Global.Messenger.RemoveListener<string>(DgMsgID.MSG_RandPayment_Done, TurnOverRandPayList);
            Global.Messenger.RemoveListener<C2SZoneVipPayResponse>(DgMsgID.MSG_S2C_GetZoneVipBuyInfo_Response, onC2SZoneVipPayResponse);
            Global.Messenger.RemoveListener<S2CVipPayProductNtf>(DgMsgID.MSG_ShopNotify_Response, OnCostSuccessNtf);
        }

        public void OnGetVipRandPayInfo(S2CVipRandPayAskNtf ntf)
        {
            // A null notice leaves the previous list and url untouched.
            if (ntf == null)
                return;
            // Keeps the notice's own list object; later changes to ntf.rand_pay_infos show through
            // here.
            m_vipRandPayInfoList = ntf.rand_pay_infos;
            m_RandPayurl = ntf.draw_page_url;
        }

        #region 限购礼包
        public void UpdateLimitGiftBag(List<GiftPackInfo> serverInfos)
        {
            // serverInfos is read without a null check, so callers must pass a list; each
            // element's fields are copied one by one into a new LimitGiftBagInfo.
            for (int i = 0; i < serverInfos.Count; i++)
            {
                LimitGiftBagInfo tmp = new LimitGiftBagInfo();
                tmp.giftID = serverInfos[i].giftid;
                tmp.type = serverInfos[i].type;
                tmp.refresh = serverInfos[i].refresh;
                tmp.rewardState = serverInfos[i].reward;
                tmp.buyTimes = serverInfos[i].buytimes;
                tmp.useTimes = serverInfos[i].usetimes;
                tmp.endTime = serverInfos[i].endtime;
                tmp.directId = serverInfos[i].direct_buy_id;
                tmp.sortId = serverInfos[i].sortid;
                tmp.name = serverInfos[i].name;
            }
        }

        private int SortLimitGift(LimitGiftBagInfo info1, LimitGiftBagInfo info2)
        {
            // Orders by ascending sortId; equal sortIds return -1.
            return info1.sortId > info2.sortId ? 1 : -1;
        }
        #endregion

        #region 特价礼包
        public void UpdateDiscountGiftBag(List<GiftSpecInfo> serverInfos)
        {
            // The list is rebuilt from scratch, so gifts missing from the new server list
            // disappear.
            discountGift.Clear();
            for (int i = 0; i < serverInfos.Count; i++)
            {
                DiscountGiftSpecInfo tmp = new DiscountGiftSpecInfo();
                tmp.giftid = serverInfos[i].giftid;
                tmp.type = serverInfos[i].type;
                tmp.refresh = serverInfos[i].refresh;
                tmp.rewardState = serverInfos[i].reward;
                tmp.usetimes = serverInfos[i].usetimes;
                tmp.endTime = serverInfos[i].endtime;
                tmp.directId = serverInfos[i].direct_buy_id;
                tmp.sortid = serverInfos[i].sortid;
                tmp.name = serverInfos[i].name;

                discountGift.Add(tmp);
            }
            // Ascending by sortid: server sortids 3, 1, 2 end up ordered 1, 2, 3.
            discountGift.Sort(SortDiscountGift);
        }

        private int SortDiscountGift(DiscountGiftSpecInfo info1, DiscountGiftSpecInfo info2)
        {
            // Ascending comparer. It returns 1 only when the first sortid is larger, otherwise -1,
            // including for equal values.
            return info1.sortid > info2.sortid ? 1 : -1;
        }
        #endregion

        #region 月卡礼包
        public bool GetMonthCardInfoDailyChange()
        {
            bool bChange = false;
            // lastDataTime is stamped by UpdateMonthCardGiftBag. The check is meaningful only
            // after at least one month-card update.
            DateTime lastTime = GameData.TimeUtil.ConvertIntDateTime(lastDataTime);            
            DateTime curTime = GameData.TimeUtil.ServerNow;

            // Only the day-of-month field is compared; month and year are not. A different day
            // number counts as a new day.
            if (curTime.Day == lastTime.Day)
            {
                // Same day: a refresh has happened only if the last update was before 03:00 and
                // now is at or after it. Last 02:30 and now 03:10 gives true; last 04:00 and now
                // 23:00 gives false.
                if (lastTime.Hour < 3 && curTime.Hour >= 3)//超过凌晨三点刷新
                {
                    bChange = true;
                }
            }
            else 
            {
                bChange = true;
            }

            return bChange;
        }

        public void UpdateMonthCardGiftBag(List<MonthCardInfo> serverInfos)
        {
            // Stamping before storing lets GetMonthCardInfoDailyChange measure from this moment.
            // The server list reference itself is kept, not copied.
            lastDataTime = TimeUtil.TimeStamp;
            monthCardGift = serverInfos;
        }
        #endregion

        #region 道具商店
        public void RefreshMallListData(C2SMallListResponse response)
        {
            // A null response leaves all mall state unchanged.
            if (response != null)
            {
                baseMallList = response.mall_list;
                // Every mall in the new list starts as not opened. A duplicate mall_id in
                // mall_list makes Add throw.
                MallOpenDic.Clear();
                foreach (var item in baseMallList)
                {
                    MallOpenDic.Add(item.mall_id, false);
                }
                // Detailed data is dropped, so GetMallListById returns null for every mall until
                // its RefreshMallGiftData arrives.
                MallListDic.Clear();
            }
        }
        /// <summary>
        /// 获取显示的商店按钮信息
        /// </summary>
        /// <returns></returns>
        public List<MallConfigInfo> GetMallConfigInfos()
        {
            // Builds a new list each call from baseMallList entries whose is_show equals 1, sorted
            // by ascending show_sort_id through SortTargetList; the shared base list itself is not
            // reordered.
            List<MallConfigInfo> showMallConfig = new List<MallConfigInfo>();
            foreach (var item in baseMallList)
            {
                if (item.is_show == 1)
                {
                    showMallConfig.Add(item);
                }
            }
            showMallConfig.Sort((data1, data2) => SortTargetList(data1, data2));
            return showMallConfig;
        }

        private int SortTargetList(MallConfigInfo data1, MallConfigInfo data2)
        {
            // Three-way comparison on show_sort_id, so malls with equal sort ids compare as equal.
            if (data1.show_sort_id < data2.show_sort_id)
            {
                return -1;
            }
            else if (data1.show_sort_id > data2.show_sort_id)
            {
                return 1;
            }
            else return 0;
        }

        /// <summary>
        /// 刷新商店数据;
        /// </summary>
        /// <param name="response"></param>
        public void RefreshMallGiftData(C2SMallInfoResponse response)
        {
            // A null response is ignored; otherwise mall_info must be present, because its mall_id
            // is read directly.
            if (response != null)
            {
                MallConfigInfo mallConfigInfo = response.mall_info;

                // Upsert: the mall's config and its product_buy_info list each replace any earlier
                // entry for this mall id.
                if (MallListDic.ContainsKey(mallConfigInfo.mall_id))
                {
                    MallListDic[mallConfigInfo.mall_id] = mallConfigInfo;
                }
                else
                {
                    MallListDic.Add(mallConfigInfo.mall_id, mallConfigInfo);
                }

                if (!ProductBuyInfoListDic.ContainsKey(mallConfigInfo.mall_id))
                {
                    ProductBuyInfoListDic.Add(mallConfigInfo.mall_id, response.product_buy_info);
                }
                else
                {
                    ProductBuyInfoListDic[mallConfigInfo.mall_id] = response.product_buy_info;
                }

                
            }
        }

        public void RefreshMallProductBuyInfo(C2SMallBuyResponse response)
        {
            // After a purchase, only that mall's buy records are swapped in; the mall config in
            // MallListDic is left as it was.
            if(response != null)
            {
                if (!ProductBuyInfoListDic.ContainsKey(response.mall_id))
                {
                    ProductBuyInfoListDic.Add(response.mall_id, response.product_buy_info);
                }
                else
                {
                    ProductBuyInfoListDic[response.mall_id] = response.product_buy_info;
                }
            }
        }
        /// <summary>
        /// 通过商店id获取商店数据
        /// </summary>
        /// <param name="mallId"></param>
        /// <returns></returns>
        public MallConfigInfo GetMallListById(int mallId = 0)
        {
            // Looks only in the detailed cache, so it returns null both for an unknown mall and
            // for a known mall whose info has not arrived since the last list refresh.
            return MallListDic.ContainsKey(mallId) ? MallListDic[mallId] : null;
        }

        /// <summary>
        /// 通过商店id获取基础商店数据
        /// </summary>
        /// <param name="mallId"></param>
        /// <returns></returns>
        public MallConfigInfo GetBaseMallListById(int mallId = 0)
        {
            // Linear scan of the base list. The first entry with a matching id wins, and null is
            // returned when none matches.
            MallConfigInfo baseMallListById = null;
            foreach (var item in baseMallList)
            {
                if(item.mall_id == mallId )
                {
                    baseMallListById = item;
                    break;
                }
            }
            return baseMallListById;
        }


        /// <summary>
        /// 设置是否刷新商店的数据
        /// </summary>
        /// <param name="mallId"></param>
        public void  SetMallOpen(int mallId)
        {
            // Ids not present in the last mall list are ignored, so a mall must appear in
            // RefreshMallListData before it can be marked.
            if (MallOpenDic.ContainsKey(mallId))
            {
                MallOpenDic[mallId] = true;
            }
        }

        /// <summary>
        /// 获取数据刷新状态
        /// </summary>
        /// <param name="mallId"></param>
        /// <returns></returns>
        public bool GetMallOpen(int mallId = 0)
        {
            // Unknown ids read as false, the same as a listed mall not yet marked by SetMallOpen.
            return MallOpenDic.ContainsKey(mallId) ? MallOpenDic[mallId] : false;
        }

        /// <summary>
        /// 获取物品的购买信息
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public ProductBuyInfo GetProductBuyInfoByProductInfo(ProductItem item)
        {
            // The item's mall must have buy records loaded. A record matches only when product_id,
            // seat_id and group_index all agree, so the same product in another seat or group does
            // not match.
            ProductBuyInfo buyInfo = null;
            if (ProductBuyInfoListDic.ContainsKey(item.mall_id))
            {
                foreach (var productinfo in ProductBuyInfoListDic[item.mall_id])
                {
                    if(productinfo.product_id == item.product_id && productinfo.seat_id == item.seat_id && productinfo.group_index == item.group_index)
                    {
                        buyInfo = productinfo;
                        break;
                    }
                }
            }
            return buyInfo;
        }

        /// <summary>
        /// 校验商品是否可购买
        /// </summary>
        /// <param name="conditionStr"></param>
        /// <returns></returns>
        public bool ProductConditionOpen(string condition,out string conditionStr)
        {
            // An empty or null condition string means no restriction: it returns true with an
            // empty prompt.
            conditionStr = "";
            bool isOpen = true;
            if (string.IsNullOrEmpty(condition))
            {
                return isOpen;
            }

            // Conditions are separated by '|'. For example "2;30;keyA|4;7;keyB" yields two items,
            // and a trailing '|' would yield an empty item that the next loop drops.
            List<string> conditionArr = condition.Trim().Split('|').ToList();

            // The loop walks backwards so RemoveAt does not shift the indexes still to be visited.
            for (int i = conditionArr.Count - 1; i > -1; i--)
            {
                if (string.IsNullOrEmpty(conditionArr[i]))
                {
                    conditionArr.RemoveAt(i);
                }
            }

            // Every item is evaluated, with no early exit, so each one adds its prompt text even
            // after an earlier item has failed.
            foreach (var conditionItem in conditionArr)
            {
                string itemStr = "";
                bool bOpen = ProductConditionOpenItem(conditionItem, out itemStr);
                // The results are ANDed: one failing item makes the whole product unavailable.
                isOpen &= bOpen;
                // The first prompt is added without a separator and later ones after a CRLF. If
                // the first item yields empty text, the next one is appended without a leading
                // newline.
                if (conditionStr == "")
                {
                    conditionStr += string.Format("{0}", itemStr);
                }
                else
                {
                    conditionStr += string.Format("\r\n{0}", itemStr);
                }

            }
            return isOpen;
        }

        /// <summary>
        /// One condition is "type;param[;param];promptKey". The first field picks the check, and
        /// the last field is always a language key whose text is a format string filled by the
        /// case.
        /// </summary>
        public bool ProductConditionOpenItem(string condition, out string conditionStr)
        {
            conditionStr = "";
            bool isOpen = true;
            if (string.IsNullOrEmpty(condition))
            {
                return isOpen;
            }

            // int.Parse throws on a non-numeric type field. A type not handled by the switch
            // returns true with an empty prompt.
            string[] strList = condition.Split(';');
            int conditionType = int.Parse(strList[0]);
            int templateId;
            int roleLevel;
            int pkSectionID;
            int pkPreSectionID;
            int nGuide;
            int pkType;
            CollectionRelicInfo relicInfo;
            int relicId;
            bool bFind;
            int nStar;
            string strPromt = "";
            // The prompt key is the last segment whatever the case. For the five-part example in
            // case 5, strList[3] is the key.
            DataLayer.Instance.languageData.GetLanguageTextValue(strList[strList.Length - 1], ref strPromt);
            switch (conditionType)
            {
                case 1://武将
                    // Type 1 takes a hero template id. The prompt is formatted with that hero's
                    // localized name from the buddy template table, so the template must exist
                    // there.
                    templateId = int.Parse(strList[1]);
                    List<HeroPosState> heroPosList = ModelLayer.Instance.heroModel.GetAllHeroStateList(MatrixType.NOPK, false, false);
                    foreach (var heroPos in heroPosList)
                    {
                        if (templateId == heroPos.templateId)
                        {
                            isOpen = true;
                            break;
                        }
                    }

                    BuddyJH buday = GameData.DataLayer.Instance.entityTempData.GetBuddyJhByTplID(templateId);
                    string name = "";
                    DataLayer.Instance.languageData.GetLanguageTextValue(buday.strName, ref name);
                    conditionStr = string.Format(strPromt, name);
                    break;
                case 2://等级
                    // Type 2 is a level requirement: "2;30;key" with the player at level 28 gives
                    // false, and the prompt is formatted with 30.
                    roleLevel = int.Parse(strList[1]);
                    int curRoleLevel = ModelLayer.Instance.playerModel.GetPlayerAttrInt(PlayerAttrID.dwLevel);
                    if (roleLevel <= curRoleLevel)
                    {
                        isOpen = true;
                    }
                    else
                    {
                        isOpen = false;
                    }
                    conditionStr = string.Format(strPromt, roleLevel);
                    break;
                case 3://pk
                    // Type 3 compares the required section id with the player's dwPKPreSectionID,
                    // so a required section lower than or equal to it passes.
                    pkSectionID = int.Parse(strList[1]);
                    pkPreSectionID = playerData.GetPlayerAttrInt(PlayerAttrID.dwPKPreSectionID);
                    if (pkSectionID <= pkPreSectionID)
                    {
                        isOpen = true;
                    }
                    else
                    {
                        isOpen = false;
                    }
                    // The prompt names the player's own section (pkPreSectionID), not the required
                    // one.
                    string sectionName = (pkModuleData.GetSectionName(pkPreSectionID)).GetLanguageStr();
                    conditionStr = string.Format(strPromt, sectionName);
                    break;
                case 4://神器
                    // Type 4 passes only when the relic id is in the player's collection relic
                    // list. A null collection info counts as not found.
                    relicInfo = ModelLayer.Instance.collectionModel.GetCollectionRelicInfo();
                    relicId = int.Parse(strList[1]);
                    bFind = false;
                    if (relicInfo != null)
                    {
                        foreach (var curRelicInfo in relicInfo.relics)
                        {
                            if (curRelicInfo.id == relicId)
                            {
                                bFind = true;
                                break;
                            }
                        }
                    }
                    if (bFind)
                    {
                        isOpen = true;
                    }
                    else
                    {
                        isOpen = false;
                    }
                    // The relic's name comes from the collection relic table, so the id must exist
                    // there for the name lookup to work.
                    Tableload.StrucCTblCollectionRelic StrucCTblCollectionRelic = tablemgr.Instance.g_oTblCollectionRelic.Get(relicId);
                    string relicName = "";
                    DataLayer.Instance.languageData.GetLanguageTextValue(StrucCTblCollectionRelic.m_strName, ref relicName);
                    conditionStr = string.Format(strPromt, relicName);
                    break;
                case 5://武将星数据;例：5;111;4;武将能到达4星才能购买
                    // Type 5 needs both the template id and the star count. The star is derived
                    // from the hero's level through GetCurIndexStar, not read directly.
                    templateId = int.Parse(strList[1]);
                    nStar = int.Parse(strList[2]);
                    List<HeroPosState> heroPosStates = ModelLayer.Instance.heroModel.GetAllHeroStateList(MatrixType.NOPK, false, false);
                    BuddyJH buddydata = GameData.DataLayer.Instance.entityTempData.GetBuddyJhByTplID(templateId);
                    foreach (var heroPosState in heroPosStates)
                    {
                        if (templateId == heroPosState.templateId)
                        {
                            int lv = ModelLayer.Instance.heroModel.GetAttrValueInt(templateId, (int)GameData.HeroAttrID.eLevel);//武将等级 
                            int curStar = DataLayer.Instance.roleData.GetCurIndexStar(lv, 1);//武将星级
                            if (nStar <= curStar)
                            {
                                isOpen = true;
                            }
                            // The scan stops at the first hero with a matching template, whether
                            // or not its star count is enough.
                            break;
                        }
                    }
    
                    string heroName = "";
                    DataLayer.Instance.languageData.GetLanguageTextValue(buddydata.strName, ref heroName);
                    // The format string receives two arguments, the hero name and the star count,
                    // in that order.
                    conditionStr = string.Format(strPromt,heroName,nStar);

                    break;

            }

            return isOpen;
        }

        #endregion



        public void UpdateVipCardByServer(List<VipCardInfo> serverInfos)
        {
            // The dictionary is rebuilt from scratch, so card types the server stops sending are
            // dropped.
            vipCardDict.Clear();
            for (int i = 0; i < serverInfos.Count; i++)
            {
                VipCardUnitInfo unitInfo = new VipCardUnitInfo();
                unitInfo.directId = serverInfos[i].direct_id;
                unitInfo.type = (VipCardType)serverInfos[i].type;
                unitInfo.maxDays = serverInfos[i].max_days;
                unitInfo.endTime = serverInfos[i].expire_time;
                unitInfo.name = serverInfos[i].name;

                if (serverInfos[i].rewards != null)
                {
                    foreach (var reward in serverInfos[i].rewards)
                    {
                        // Rewards are keyed by template id; two rewards with the same template id
                        // in one card make Add throw.
                        unitInfo.dictReward.Add(reward.template_id, reward.count);
                    }
                }

                unitInfo.rewardSort = new List<int>();
                // sort_list is ';'-separated integers. For example "3;1;x" gives rewardSort [3, 1]
                // and logs one error for "x".
                if (!string.IsNullOrEmpty(serverInfos[i].sort_list))
                {
                    string[] sortList = serverInfos[i].sort_list.Split(';');
                    for (int j = 0; j < sortList.Length; j++)
                    {
                        int sort = 0;
                        bool bInt = int.TryParse(sortList[j], out sort);
                        if (bInt)
                        {
                            unitInfo.rewardSort.Add(sort);
                        }
                        else {
                            Debug.LogError("Error : sort_list  VipCardRewardType  Not Int !");
                        }
                    }
                }
                // The key is the cast card type, so two server cards of the same type throw here.
                vipCardDict.Add(unitInfo.type, unitInfo);
            }
        }

        /// <summary>
        /// 是否拥有特权
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public bool GetVipPrivilege(out List<VipCardType> list)
        {
            // It uses one of two sources. With no VIP cards it falls back to month cards;
            // otherwise only VIP cards count and month cards are ignored.
            bool bPrivilege = false;
            list = new List<VipCardType>();
            if (vipCardDict.Count == 0)
            {
                foreach (var curinfo in monthCardGift)
                {
                    if (curinfo != null)
                    {
                        // A month card counts only if expire_at is set and still in the future.
                        // Each type is listed once, even if several cards share it.
                        if (curinfo.expire_at != 0 && curinfo.expire_at > TimeUtil.TimeStamp)
                        {
                            bPrivilege = true;
                            if (!list.Contains((VipCardType)(curinfo.type)))
                            {
                                list.Add((VipCardType)(curinfo.type));
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (var pair in vipCardDict)
                {
                    // A card is active while its endTime is after the current timestamp. With end
                    // 1000 and now 999 it counts; with now 1000 it does not.
                    if (pair.Value.endTime > TimeUtil.TimeStamp)
                    {
                        bPrivilege = true;
                        list.Add(pair.Key);
                    }
                }
            }
            return bPrivilege;
        }

        public Dictionary<int, int> GetVipCardRewardDicByType(VipCardType type)
        {
            Dictionary<int, int> dict = new Dictionary<int, int>();
            // Returns the card's own reward dictionary, not a copy, or a new empty dictionary when
            // the type is unknown.
            if (vipCardDict.ContainsKey(type))
            {
                dict = vipCardDict[type].dictReward;
            }
            return dict;
        }

        private void OnCostSuccessNtf(S2CVipPayProductNtf ntf)
        {
            // Both the notice and its pay_info must be present, although pay_info itself is not
            // read further here.
            if (ntf == null)
                return;
            if (ntf.pay_info == null)
                return;
            // Runs before the reward popup, so month-card state and the daily-change timestamp are
            // already current when the dialog opens.
            UpdateMonthCardGiftBag(ntf.card_list);

            if (ntf.prize_show_item != null && ntf.prize_show_item.Count > 0)
            {
                // The convert list may be null; it is passed to the dialog as null in that case.
                List<ConvertItem> convertItemList = null;
                if (ntf.prize_convert_item != null)
                {
                    convertItemList = ntf.prize_convert_item;
                }
                // Opens the common item dialog with a three-element array: the shown items, the
                // converted items (possibly null) and the title key.
                Global.Messenger.Broadcast<string, object>(DgMsgID.MSG_ActionOpen, "UE_Common_ItemDialogCtrl",
                    new object[] { ntf.prize_show_item, convertItemList, "text_Rewards" });
            }
        }

        public bool GetMonthCardReward(out List<ItemData> rewardList)
        {
            bool bList = false;
            Dictionary<int, ItemData> rewardDic = new Dictionary<int, ItemData>();
            // Only cards with pending daily rewards contribute. A card with daily_reward_count 0
            // adds nothing, even if its first or buy reward flag is set.
            foreach (var curInfo in monthCardGift)
            {
                if (curInfo.daily_reward_count > 0)
                {
                    // The return value is true as soon as any card has pending days, even if all
                    // its reward lists turn out empty.
                    bList = true;
                    if (curInfo.first_reward_can_receive)
                    {
                        foreach (var firstReward in curInfo.first_reward)
                        {
                            ItemData rewardData = new ItemData();
                            rewardData.m_nItemID = firstReward.template_id;
                            rewardData.UpdateItemData(false);
                            rewardData.count = firstReward.count;
                            // Rewards are merged by item id. A first reward of 100 gold plus a buy
                            // reward of 20 gold gives one entry of 120.
                            if (rewardDic.ContainsKey(rewardData.m_nItemID))
                            {
                                rewardDic[rewardData.m_nItemID].count += rewardData.count; 
                            }
                            else
                            {
                                rewardDic.Add(rewardData.m_nItemID, rewardData);
                            }
                     
                        }

                    }

                    if (curInfo.buy_reward_can_receive)
                    {
                        foreach (var buyReward in curInfo.reward_list)
                        {
                            ItemData rewardData = new ItemData();
                            rewardData.m_nItemID = buyReward.template_id;
                            rewardData.UpdateItemData(false);
                            rewardData.count = buyReward.count;
                            if (rewardDic.ContainsKey(rewardData.m_nItemID))
                            {
                                rewardDic[rewardData.m_nItemID].count += rewardData.count;
                            }
                            else
                            {
                                rewardDic.Add(rewardData.m_nItemID, rewardData);
                            }

                        }
                    }

                    foreach (var dayReward in curInfo.daily_reward)
                    {
                        ItemData rewardData = new ItemData();
                        rewardData.m_nItemID = dayReward.template_id;
                        rewardData.UpdateItemData(false);
                        // Daily rewards are multiplied by the pending day count: 50 gold with
                        // daily_reward_count 3 adds 150 gold.
                        rewardData.count = dayReward.count * curInfo.daily_reward_count;
                        if (rewardDic.ContainsKey(rewardData.m_nItemID))
                        {
                            rewardDic[rewardData.m_nItemID].count += rewardData.count;
                        }
                        else
                        {
                            rewardDic.Add(rewardData.m_nItemID, rewardData);
                        }
                    }
                }

            }
            // The order of the result follows the dictionary's insertion order of first
            // occurrence.
            rewardList = rewardDic.Values.ToList();
            return bList; 
        }

        public MonthCardInfo GetMonthCardInfo(MonthCardType type)
        {
            // Returns the first card whose type equals the enum value, or null when none matches
            // or the list is empty.
            foreach (var curInfo in monthCardGift)
            {
                if (curInfo.type == (int)type)
                {
                    return curInfo;
                }
            }
            return null;
        }

        public bool IsUseYuan()
        { 
            // Returns true only when the hot-misc switch value is 0; any nonzero value returns
            // false.
            return GameHotMiscManager.Instance().GetHotMiscIntValue(GameHotMiscType.GOOGLE_REVIEW_SWITCH_RMB)!=0?false:true;
        }


        private void TurnOverRandPayList(string rId)
        {
            // Duplicate order ids are kept; nothing here removes an id except Clear.
            m_randpayDoneOrderIdList.Add(rId);
        }

        /// <summary>
        /// 解析数据表;
        /// </summary>
        private void ParseTables()
        {
            // Each parser reads its own table from tablemgr. Several of them null that table
            // afterwards, so a second call would find those tables gone.
            this.ParseCTblVIP();
            this.ParseCTblSign();
            this.ParseCTblTimesCost();
            this.ParseCTblVIPDescription();
            this.ParseCTblVIPPay();
            this.ParseCTblVIPPaySpecial();
            this.ParseCblMisc();
            this.ParseCTblChannelProduct();
            this.ParseCTblGreengageCookWine();
        }

        /// <summary>
        /// 是否提示清酒
        /// </summary>
        /// <returns></returns>
        public bool IsNoticeGreengageCookWine()
        {
            // Requires a reward status list and system 36 open. Otherwise it returns false without
            // looking at any entry.
            if (thewRewardInfoList != null && systemModelData.IsSystemOpen(36))
            {
                GreengageCookWineInfo info = null;
                for (int i = 0; i < thewRewardInfoList.Count; ++i)
                {
                    // An entry qualifies only when status is 0 and in_time is 1. The player must
                    // also reach that entry's configured VIP level. The first qualifying entry
                    // returns true.
                    if (thewRewardInfoList[i].status == 0 && thewRewardInfoList[i].in_time == 1)
                    {
                        info = GetGreengageCookWineInfo(thewRewardInfoList[i].id);
                        if (info != null)
                        { 
                            if (playerData.GetPlayerAttrInt(PlayerAttrID.dwVIPLevel) >= info.vipLevel)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 获取缅怀青梅酒数据
        /// </summary>
        public List<GreengageCookWineInfo> GetGreengageCookWineList()
        {
            // Returns null rather than an empty list when nothing was parsed, so callers must
            // null-check.
            if (m_greengageCookWineList != null && m_greengageCookWineList.Count > 0)
            {
                return m_greengageCookWineList;
            }
            return null;
        }

        public Dictionary<int, GreengageCookWineInfo> GetGreengageCookWineDict()
        {
            // Returns the live dictionary; changes made by callers affect this model.
            return m_dictGreengageCookWine;
        }

        public GreengageCookWineInfo GetGreengageCookWineInfo(int nKey)
        {
            GreengageCookWineInfo info;
            // TryGetValue leaves info null for an unknown key, so a null return means the id was
            // not in the time-reward table.
            m_dictGreengageCookWine.TryGetValue(nKey, out info);

            return info;
        }

        /// <summary>
        /// 解析时间奖励表;提示清酒
        /// </summary>
        private void ParseCTblGreengageCookWine()
        {
            // The source is the time-reward table; each row becomes one GreengageCookWineInfo
            // stored in both the list and the dictionary.
            Dictionary<int, Tableload.StrucCTblTimeReward>.Enumerator enumerator = tablemgr.Instance.g_oTblTimeReward.m_hTblTimeReward.GetEnumerator();
            while (enumerator.MoveNext())
            {
                GreengageCookWineInfo greenngageInfo = new GreengageCookWineInfo();
                greenngageInfo.ID = enumerator.Current.Value.m_nID;
                greenngageInfo.startTime = enumerator.Current.Value.m_strStartTime;
                greenngageInfo.endTime = enumerator.Current.Value.m_strEndTime;
                greenngageInfo.rewardList = DataUtil.GetDoubleIntList(enumerator.Current.Value.m_strReward);
                greenngageInfo.vipLevel = enumerator.Current.Value.m_nVIPLevel;
                // Type 1 marks a VIP-card entry; any other value is treated as plain VIP.
                greenngageInfo.IsVipCard = enumerator.Current.Value.m_nType == 1; //1-vip卡类；0-vip；
                greenngageInfo.strConsume = enumerator.Current.Value.m_strReplaceCost;
                // The replacement cost is "itemId;count". With fewer than two parts the ids stay
                // at their defaults, and int.Parse throws on a non-numeric part.
                string[] arrReplaceCost = greenngageInfo.strConsume.Split(';');
                if (arrReplaceCost.Length >= 2)
                {
                    greenngageInfo.nConsumId = int.Parse(arrReplaceCost[0]);
                    greenngageInfo.nConsumCount = int.Parse(arrReplaceCost[1]);
                }

                m_greengageCookWineList.Add(greenngageInfo);
                m_dictGreengageCookWine[enumerator.Current.Key] = greenngageInfo;
            }

            // The source dictionary is dropped after parsing, so this parser cannot run a second
            // time on the same table object.
            tablemgr.Instance.g_oTblTimeReward.m_hTblTimeReward = null;
        }

        /// <summary>
        /// 解析充值表;
        /// </summary>
        private void ParseCTblVIPPay()
        {
            // Built fresh each call, sized to the table, then filled with one VIPPayDataInfo per
            // pay row.
            Dictionary<int, Tableload.StrucCTblVipPay> hTblVipPay = tablemgr.Instance.g_oTblVipPay.m_hTblVipPay;
            this.m_dictVIPPayinfo = new Dictionary<int, VIPPayDataInfo>(hTblVipPay.Count);

            foreach (KeyValuePair<int, Tableload.StrucCTblVipPay> var in hTblVipPay)
            {
                int nKey = var.Key;
                if (!this.m_dictVIPPayinfo.ContainsKey(nKey))
                {
                    VIPPayDataInfo vipPayInfo = new VIPPayDataInfo();
                    Tableload.StrucCTblVipPay struVipPayInfo = var.Value;
                    // Only these fields are copied. Unlike the special-price parser, no currency
                    // field is set here.
                    vipPayInfo.m_nPayID = struVipPayInfo.m_nPayID;
                    vipPayInfo.m_nPrice = struVipPayInfo.m_nPrice;
                    vipPayInfo.m_nType = struVipPayInfo.m_nType;
                    vipPayInfo.m_nDiamond = struVipPayInfo.m_nDiamond;
                    vipPayInfo.m_nFirstExtraDiamond = struVipPayInfo.m_nFirstExtraDiamond;
                    vipPayInfo.m_nExtraDiamond = struVipPayInfo.m_nExtraDiamond;
                    vipPayInfo.m_nStrChannelProductName = struVipPayInfo.m_strChannelProductName;
                    m_dictVIPPayinfo.Add(nKey, vipPayInfo);
                }
            }
        }

        /// <summary>
        /// 特价价格表;
        /// </summary>
        private void ParseCTblVIPPaySpecial()
        {
            // Cleared first so re-parsing does not leave stale groups behind.
            m_paySpecialAll.Clear();
            Dictionary<int, List<Tableload.StrucCTblVipPaySpecial>> hTblVipPaySpecial = tablemgr.Instance.g_oTblVipPaySpecial.m_hTblVipPaySpecial;
            foreach (KeyValuePair<int, List<Tableload.StrucCTblVipPaySpecial>> var in hTblVipPaySpecial)
            {
                int nKey = var.Key;
                List<Tableload.StrucCTblVipPaySpecial> specialList = var.Value;
                List<VIPPayDataInfo> payInfoList = new List<VIPPayDataInfo>();
                for (int i = 0; i < specialList.Count; i++)
                {
                    VIPPayDataInfo vipPayInfo = new VIPPayDataInfo();
                    Tableload.StrucCTblVipPaySpecial struVipPayInfo = specialList[i];
                    vipPayInfo.m_nPayID = struVipPayInfo.m_nPayID;
                    vipPayInfo.m_nPrice = struVipPayInfo.m_nPrice;
                    vipPayInfo.m_nType = struVipPayInfo.m_nType;
                    vipPayInfo.m_nDiamond = struVipPayInfo.m_nDiamond;
                    vipPayInfo.m_nFirstExtraDiamond = struVipPayInfo.m_nFirstExtraDiamond;
                    vipPayInfo.m_nExtraDiamond = struVipPayInfo.m_nExtraDiamond;
                    vipPayInfo.m_nStrChannelProductName = struVipPayInfo.m_strChannelProductName;
                    // The special table also carries a currency string, stored in m_hwCurrency.
                    vipPayInfo.m_hwCurrency = struVipPayInfo.m_strCurrency;
                    payInfoList.Add(vipPayInfo);
                }

                // If a key were seen again, the earlier list would be kept and the new one
                // discarded.
                if (!m_paySpecialAll.ContainsKey(nKey))
                {
                    m_paySpecialAll.Add(nKey, payInfoList);
                }
            }
        }
        /// <summary>
        /// 选出当前显示列表;竖版审核需要屏蔽限购充值
        /// </summary>
        private void GetCurrentPayData()
        {
            if (m_paySpecialDic.Count > 0)
            {
              
            }


        }

        /// <summary>
        /// 获取排序后的数据;
        /// </summary>
        public List<VIPPayDataInfo> GetPaySortList()
        {
            // Only pay rows of type 1 are returned, sorted by ascending pay id: types-1 ids 6, 2,
            // 4 come back as 2, 4, 6.
            GetCurrentPayData();
            List<VIPPayDataInfo> lstTemp = new List<VIPPayDataInfo>();
            foreach (VIPPayDataInfo info in m_dictVIPPayinfo.Values)
            {
                // Contains skips an entry already added, so the result has each row at most once.
                if (!lstTemp.Contains(info) && info.m_nType == 1)
                {
                    lstTemp.Add(info);
                }
            }

            lstTemp.Sort(delegate (VIPPayDataInfo info0, VIPPayDataInfo info1) { return info0.m_nPayID.CompareTo(info1.m_nPayID); });
            List<VIPPayDataInfo> lstRet = lstTemp;
            return lstRet;
        }
        /// <summary>
        /// 获取排序后的数据;
        /// </summary>
        public List<VIPPayDataInfo> GetAllCostList()
        {
            // Same as GetPaySortList but keeps every type, sorted by ascending pay id.
            GetCurrentPayData();
            List<VIPPayDataInfo> lstTemp = new List<VIPPayDataInfo>();
            foreach (VIPPayDataInfo info in m_dictVIPPayinfo.Values)
            {
                if (!lstTemp.Contains(info))
                {
                    lstTemp.Add(info);
                }
            }
            lstTemp.Sort(delegate (VIPPayDataInfo info0, VIPPayDataInfo info1) { return info0.m_nPayID.CompareTo(info1.m_nPayID); });
            List<VIPPayDataInfo> lstRet = lstTemp;
            return lstRet;
        }
        /// <summary>
        /// 获取支付参数;
        /// </summary>
        public VipPayParam GetPayParam(int payID, string directID = "")
        {
            // Makes sure the store product list is loaded before any localized price is matched
            // against it.
            GetSomeData();
            VipPayParam param = new VipPayParam();
            // An unknown payID still returns a VipPayParam, only with default fields, after
            // logging an error.
            VIPPayDataInfo info = GetVIPPayInfo(payID);
            if (info != null)
            {
                param.payDataInfo = info;
                param.directID = directID;
                param.payID = info.m_nPayID;
                param.prize = info.m_nPrice;
                // The default price text uses the "Yuan" prompt format with the table price. The
                // branches below may replace it.
                param.curPayPriceInfo = string.Format(PromptData.GetPrompt("Yuan"), info.m_nPrice.ToString());

                // Zone pay entries carry their own currency symbol and code, so their text is
                // symbol plus price, e.g. "$" and 4.99 give "$4.99".
                if (info.dataType == eVipPayDataType.ZoneVipPay)
                {
                    param.curPayPriceInfo = info.currencySymbol + info.m_nPrice.ToString();

                    param.curPriceFromApp = info.m_nPrice.ToString();
                    param.curCurrencyCodeFromApp = info.currencyCode;
                }
                else if (RegionCode.nNation != 0 && RegionCode.nNation != 1)
                {
                    for (int i = 0; i < curChanelProInfoList.Count; i++)
                    {

                        string strProductIdentifier = info.m_nStrChannelProductName;
                        if (curChanelProInfoList[i]._productIdentifier != null && curChanelProInfoList[i]._productIdentifier == strProductIdentifier)
                        {
                            param.curPayPriceInfo = curChanelProInfoList[i]._currencySymbol + curChanelProInfoList[i]._price;
                            param.curPriceFromApp = curChanelProInfoList[i]._price;
                            param.curCurrencyCodeFromApp = curChanelProInfoList[i]._currencyCode;
                            break;
                        }
                    }
                }
            }
            else
            {
                LSLog.LogError("支付表配置了无效的PayID:" + payID);
            }
            return param;
        }
        private void GetSomeData()
        {
            // Parsing happens once: any loaded product stops further work. A null platform string
            // leaves the list empty, so the next call tries again.
            if (curChanelProInfoList.Count > 0)
            {
                return;
            }
            curChanelProInfoList.Clear();
            string productinfolist = GFramework.GameIOSUtils._GetUsefulProInfoList();
            if (productinfolist != null)
            {
                // Products are '|'-separated, and each has six ';'-separated fields in this order:
                // description, title, price, identifier, currency code, currency symbol. An entry
                // with fewer fields is skipped.
                string[] allproductinfos = productinfolist.Split('|');
                for (int k = 0; k < allproductinfos.Length; ++k)
                {
                    string[] curproductinfos = allproductinfos[k].Split(';');
                    if (curproductinfos.Length < 6)
                    {
                        continue;
                    }
                    ProductInfo productinfo = new ProductInfo();
                    productinfo._localizedDescription = curproductinfos[0];
                    productinfo._localizedTitle = curproductinfos[1];
                    productinfo._price = curproductinfos[2];
                    productinfo._productIdentifier = curproductinfos[3];
                    productinfo._currencyCode = curproductinfos[4];
                    productinfo._currencySymbol = curproductinfos[5];
                    curChanelProInfoList.Add(productinfo);
                }
            }
        }
        /// <summary>
        /// 获取购买信息;
        /// </summary>
        public VIPPayDataInfo GetVIPPayInfo(int payID)
        {
            // Looks only in the main pay table, so zone and special-price entries are not found
            // here.
            if (m_dictVIPPayinfo != null)
            {
                if (m_dictVIPPayinfo.ContainsKey(payID))
                {
                    return m_dictVIPPayinfo[payID];
                }
            }
            return null;
        }

        /// <summary>
        /// 解析奖励表;
        /// </summary>
        private void ParseCblMisc()
        {
            // Each misc value has the form "itemId;count|itemId;count". For example "5;100|6;2"
            // becomes two TotalReward entries.
            Dictionary<int, Tableload.StrucCTblMisc> hTblMisc = tablemgr.Instance.g_oTblMisc.m_hTblMisc;
            this.m_dictMiscDataInfo = new Dictionary<int, MiscDataInfo>(hTblMisc.Count);
            foreach (KeyValuePair<int, Tableload.StrucCTblMisc> var in hTblMisc)
            {
                int nKey = var.Key;
                if (!this.m_dictMiscDataInfo.ContainsKey(nKey))
                {
                    MiscDataInfo miscInfo = new MiscDataInfo();
                    Tableload.StrucCTblMisc struMiscInfo = var.Value;
                    miscInfo.m_nParamID = struMiscInfo.m_nParamID;
                    miscInfo.m_nDesc = struMiscInfo.m_strDesc;
                    string[] arrReward = struMiscInfo.m_strValue.Split('|');
                    miscInfo.m_nValue.Capacity = arrReward.Length;
                    for (int i = 0; i < arrReward.Length; i++)
                    {
                        string[] tempValue = arrReward[i].Split(';');
                        // Pairs with fewer than two parts are skipped. TryParse leaves a field at
                        // 0 when the text is not a number.
                        if (tempValue.Length >= 2)
                        {
                            TotalReward reward = new TotalReward();
                            int.TryParse(tempValue[0], out reward.m_totalRewardID);
                            int.TryParse(tempValue[1], out reward.m_totalReawardNumber);
                            miscInfo.m_nValue.Add(reward);
                        }
                    }

                    this.m_dictMiscDataInfo.Add(nKey, miscInfo);

                }
            }
        }
        /// <summary>
        /// 获取月卡每日奖励;
        /// </summary>
        /// <returns>奖励列表</returns>
        public List<TotalReward> GetMonthCardDayPeize()
        {
            // Returns the stored list itself for misc key 1002, or null when that key is absent.
            if (m_dictMiscDataInfo.ContainsKey(1002))
            {
                return m_dictMiscDataInfo[1002].m_nValue;
            }
            return null;
        }
        /// <summary>
        /// 获取月卡每日奖励数量;
        /// </summary>
        public int GetMonthCardDayPrizeCount()
        {
            // Only the first reward's count is used. It gives 0 when key 1002 is missing or its
            // list is empty.
            if (m_dictMiscDataInfo.ContainsKey(1002))
            {
                List<TotalReward> lstArd = m_dictMiscDataInfo[1002].m_nValue;
                if (lstArd.Count < 1)
                {
                    return 0;
                }
                else
                {
                    TotalReward curArd = lstArd[0];
                    return curArd.m_totalReawardNumber;
                }
            }
            else { return 0; }
        }

        /// <summary>
        /// 获取首次充值奖励;
        /// </summary>
        /// <returns></returns>
        public List<TotalReward> GetFirstCostReward()
        {
            // Misc key 1001 holds the reward list returned here, or null when absent.
            if (m_dictMiscDataInfo.ContainsKey(1001))
            {
                return m_dictMiscDataInfo[1001].m_nValue;
            }
            return null;
        }
        /// <summary>
        /// 获取月卡首次充值奖励;
        /// </summary>
        public List<TotalReward> GetMonthCardFirstCostReward()
        {
            // Misc key 1003; same null rule as the other misc getters.
            if (m_dictMiscDataInfo.ContainsKey(1003))
            {
                return m_dictMiscDataInfo[1003].m_nValue;
            }
            return null;
        }

        /// <summary>
        /// 检测充值中心的红点;
        /// </summary>
        public bool HasNotice()
        {
            // The red dot shows in two cases: no month payment yet while the month-card
            // first-click flag is still set, or a month payment exists but its reward is not yet
            // collected.
            bool bMonthPay = IsMonthPay();
            RechargeEventData rechargeEventData = ModelLayer.Instance.rechargeEvtData;
            return ((!bMonthPay && rechargeEventData.bFirstClickMonthCard) || (bMonthPay && !monthCardRewardReceived));

        }
        /// <summary>
        /// 检测月卡是否已经购买;
        /// </summary>
        private bool IsMonthPay()
        {
            // Only key 1 in payInfoDic counts. A pay id 1 bought through a direct-buy id sits in
            // directDic instead and is not seen here.
            foreach (KeyValuePair<int, PayInfoFromServer> var in payInfoDic)
            {
                if (var.Key == 1)
                {
                    return true;
                }
            }
            return false;
        }



        /// <summary>
        /// 解析Vip表;
        /// </summary>
        private void ParseCTblVIP()
        {
            // For every VIP row, the three maxima are updated before the duplicate check; the row
            // is then converted into a VIPDataInfo keyed by level.
            Dictionary<int, Tableload.StrucCTblVIP> hTblVIP = tablemgr.Instance.g_oTblVIP.m_hTblVIP;
            this.m_dictVIPInfo = new Dictionary<int, VIPDataInfo>(hTblVIP.Count);
            foreach (KeyValuePair<int, Tableload.StrucCTblVIP> var in hTblVIP)
            {
                int nKey = var.Key;
                if (nKey > maxVIPLevel)
                {
                    maxVIPLevel = nKey;
                }

                if (var.Value.m_nBuyGoldTimes > this.maxbuyGoldTimes)
                {
                    this.maxbuyGoldTimes = var.Value.m_nBuyGoldTimes;
                }

                if (var.Value.m_nBuyThewTimes > this.maxbuyThewTimes)
                {
                    this.maxbuyThewTimes = var.Value.m_nBuyThewTimes;
                }

                if (!this.m_dictVIPInfo.ContainsKey(nKey))
                {
                    VIPDataInfo vipInfo = new VIPDataInfo();
                    Tableload.StrucCTblVIP struVIP = var.Value;
                    vipInfo.m_nLevel = struVIP.m_nLevel;
                    vipInfo.m_nExp = struVIP.m_nExp;
                    vipInfo.m_nExpParam = struVIP.m_nExpParam;
                    vipInfo.m_nBuyThewTimes = struVIP.m_nBuyThewTimes;
                    vipInfo.m_nBuyThewAdd = struVIP.m_nBuyThewAdd;
                    vipInfo.m_nBuyVigorTimes = struVIP.m_nBuyVigorTimes;
                    vipInfo.m_nBuyVigorAdd = struVIP.m_nBuyVigorAdd;
                    vipInfo.m_nBuyGoldTimes = struVIP.m_nBuyGoldTimes;
                    // The gold bonus is "key;value|key;value" and is parsed with int.Parse without
                    // a length check. A segment without ';' throws, and a repeated key throws on
                    // Add.
                    string[] goldAddArr = struVIP.m_strBuyGoldAdd.Split('|');
                    for (int i = 0; i < goldAddArr.Length; i++)
                    {
                        string[] tempValue = goldAddArr[i].Split(';');
                        vipInfo.dictBuyGoldAdd.Add(int.Parse(tempValue[0]), int.Parse(tempValue[1]));
                        vipInfo.dictBuyGoldAddKey.Add(int.Parse(tempValue[0]));
                    }
                    vipInfo.buyBreakthroughStoneTimes = struVIP.m_nBuyBreakthroughStoneTimes;
                    vipInfo.buyBreakthroughAdd = struVIP.m_nBuyBreakthroughStoneAdd;
                    vipInfo.buyFightSoulExpTimes = struVIP.m_nBuyFightSoulExpTimes;
                    vipInfo.m_nResignTimes = struVIP.m_nResignTimes;
                    vipInfo.m_nMaxSkillPoint = struVIP.m_nMaxSkillPoint;
                    vipInfo.m_nBuySkillPointLimit = struVIP.m_nBuySkillPointLimit;
                    vipInfo.m_nBuyGoodsExtraTimes = struVIP.m_nExtraTimes;
                    vipInfo.effectivePKTimes = struVIP.m_nEffectivePKTimes;
                    vipInfo.AsyncBuyTimes = struVIP.m_nAsyncBuyTimes;
                    vipInfo.AsyncRefreshTimes = struVIP.m_nAsyncRefreshTimes;
                    vipInfo.AsyncChallengeTimes = struVIP.m_nAsyncChallengeTimes;
                    vipInfo.MobaBuyTimes = struVIP.m_nMoba3v3BuyTimes;
                    vipInfo.MobaRewardTimes = struVIP.m_nMoba3v3RewardTimes;
                    vipInfo.m_nLevelTeamChallengeBuyTimes = struVIP.m_nLevelTeamChallengeBuyTimes;
                    vipInfo.m_nTreasureBuyTimes = struVIP.m_nTreasureBuyTimes;
                    vipInfo.m_nStruggleBuyTimes = struVIP.m_nContestBuyTimes;
                    vipInfo.m_nFairylandBuyTimes = struVIP.m_nFairylandBuyTimes;
                    vipInfo.m_nMysticCanyonBuyTimes = struVIP.m_nMysticCanyonBuyTimes;
                    vipInfo.effectivePKBuyTimes = struVIP.m_nEffectivePKBuyTimes;
                    vipInfo.m_nTeamResetTimes = struVIP.m_nTeamResetTimes;
                    // Table integers become booleans here: 0 is false, anything else true.
                    if (struVIP.m_nCanSingleWipeoutNightmare == 0)
                    {
                        vipInfo.m_nCanSingleWipeoutNightmare = false;
                    }
                    else
                    {
                        vipInfo.m_nCanSingleWipeoutNightmare = true;
                    }
                    vipInfo.m_nCanResetEliteCopy = struVIP.m_nCanResetEliteCopy;
                    vipInfo.m_nCanResetNightmareTimes = struVIP.m_nCanResetCopy;
                    vipInfo.m_strVIPSpriteName = struVIP.m_strVIPSpriteName;
                    vipInfo.m_strVIPPictureName = struVIP.m_strVIPPictureName;
                    // VIP rewards use the same "id;count|…" format as the misc table. Malformed
                    // pairs are skipped and non-numbers read as 0.
                    string[] arrReward = struVIP.m_strVIPReward.Split('|');
                    vipInfo.m_totalReward.Capacity = arrReward.Length;
                    for (int i = 0; i < arrReward.Length; i++)
                    {
                        string[] tempValue = arrReward[i].Split(';');
                        if (tempValue.Length >= 2)
                        {

                            TotalReward reward = new TotalReward();
                            int.TryParse(tempValue[0], out reward.m_totalRewardID);
                            int.TryParse(tempValue[1], out reward.m_totalReawardNumber);
                            vipInfo.m_totalReward.Add(reward);
                        }
                    }
                    // The reward purchase cost is "moneyType;cost". With fewer than two parts
                    // rewardCost keeps its default, and non-numbers throw.
                    string[] priceArr = struVIP.m_strVIPRewardCost.Split(';');
                    if (priceArr.Length >= 2)
                    {
                        rewardPrize prize = new rewardPrize();
                        prize.m_rewardMoneyType = int.Parse(priceArr[0]);
                        prize.m_rewardCost = int.Parse(priceArr[1]);
                        vipInfo.rewardCost = prize;
                    }

                    string[] showPriceArr = struVIP.m_strVIPRewardCostPrice.Split(';');
                    if (showPriceArr.Length >= 2)
                    {
                        vipInfo.rewardShowCost.m_rewardMoneyType = int.Parse(showPriceArr[0]);
                        vipInfo.rewardShowCost.m_rewardCost = int.Parse(showPriceArr[1]);
                    }

                    vipInfo.m_nLevelTeamChallengeTimes = struVIP.m_nLevelTeamChallengeNum;
                    vipInfo.m_nTreasureTimes = struVIP.m_nTreasureTimes;
                    vipInfo.m_nStruggleTimes = struVIP.m_nContestTimes;
                    vipInfo.m_nFairylandTimes = struVIP.m_nFairylandTimes;
                    vipInfo.m_nMysticCanyonTimes = struVIP.m_nMysticCanyonTimes;
                    if (struVIP.m_nUseYBCombine == 0)
                    {
                        vipInfo.m_nCanCombineByYB = false;
                    }
                    else
                    {
                        vipInfo.m_nCanCombineByYB = true;
                    }
                    vipInfo.runningHeroResetTimes = struVIP.m_nRunningHeroResetTimes;
                    vipInfo.m_nLevelTeamBuyTimes = struVIP.m_nLevelTeamBuyTimes;
                    vipInfo.m_nYBFightSoulRefineTimes = struVIP.m_nYBFightSoulRefineTimes;
                    vipInfo.m_nBlackStoreRate = struVIP.m_nBlackStoreRate;
                    vipInfo.m_nBuyGuildTimesLimit = struVIP.m_nBuyGuildTimesLimit;
                    vipInfo.m_nBuyGuildChallengeTimesLimit = struVIP.m_nBuyGuildChallengeTimes;
                    vipInfo.m_nGuildPk_InspireTimesLimit = struVIP.m_nGuildPkTimesLimit;
                    vipInfo.m_nTreasureAddRatio = struVIP.m_nTreasureAddRatio;
                    vipInfo.m_nContestAddRatio = struVIP.m_nContestAddRatio;
                    vipInfo.m_nFairylandAddRatio = struVIP.m_nFairylandAddRatio;
                    vipInfo.m_nReduceLoseGrade = struVIP.m_nReduceLoseGrade;
                    vipInfo.m_nKofLoseGrade = struVIP.m_nKofLoseGrade;
                    vipInfo.m_ChatColor = struVIP.m_strChatColor;
                    vipInfo.nMythicBuyTimes = struVIP.m_nMythicBuyTimes;
                    vipInfo.seasonTreasureExpBuyTimes = struVIP.m_nSeasonTreasureExpBuyTimes;
                    vipInfo.seaesonTreasureAddExp = struVIP.m_nSeasonTreasureExpAdd;
                    vipInfo.herofarmAddTime = struVIP.m_nHeroFarmAddTime;
                    this.m_dictVIPInfo.Add(nKey, vipInfo);
                    // MaxVIPLevel only grows; it ends as the largest m_nLevel among added rows.
                    if (MaxVIPLevel < vipInfo.m_nLevel)
                    {
                        MaxVIPLevel = vipInfo.m_nLevel;
                    }
                    vipInfo.bossWarBattleMaxTimes = struVIP.m_nWorldBossTimes;
                    vipInfo.bossWarBuyMaxTimes = struVIP.m_nWorldBossBuyTimes;

                }
            }
            // The VIP table is dropped here, so only m_dictVIPInfo holds this data afterwards.
            tablemgr.Instance.g_oTblVIP.m_hTblVIP = null;

        }

        public int GetEffectivePKTimes(int viplevel)
        {
            // This and the per-level getters below share one rule: an unknown VIP level logs an
            // error and returns 0 instead of throwing.
            if (m_dictVIPInfo.ContainsKey(viplevel))
            {
                return m_dictVIPInfo[viplevel].effectivePKTimes;
            }
            else
            {
                LSLog.LogError("Please check the vip level!");
                return 0;
            }

        }

        public int GetOfflinePkRefreshTimes(int viplevel)
        {
            if (m_dictVIPInfo.ContainsKey(viplevel))
            {
                return m_dictVIPInfo[viplevel].AsyncRefreshTimes;
            }
            else
            {
                LSLog.LogError("Please check the AsyncRefreshTimes vip level!");
                return 0;
            }
        }

        public int GetBossWarPkTimes(int viplevel)
        {
            if (m_dictVIPInfo.ContainsKey(viplevel))
            {
                return m_dictVIPInfo[viplevel].bossWarBattleMaxTimes;
            }
            else
            {
                LSLog.LogError("Please check the bossWarBattleMaxTimes vip level!");
                return 0;
            }
        }

        public int GetOfflinePkTimes(int viplevel)
        {
            if (m_dictVIPInfo.ContainsKey(viplevel))
            {
                return m_dictVIPInfo[viplevel].AsyncChallengeTimes;
            }
            else
            {
                LSLog.LogError("Please check the AsyncChallengeTimes vip level!");
                return 0;
            }
        }

        public int GetMysticCanyonBuyTimes(int viplevel)
        {
            if (m_dictVIPInfo.ContainsKey(viplevel))
            {
                return m_dictVIPInfo[viplevel].m_nMysticCanyonBuyTimes;
            }
            else
            {
                LSLog.LogError("Please check the vip level!");
                return 0;
            }

        }

        public int GetMysticCanyonTimes(int viplevel)
        {
            if (m_dictVIPInfo.ContainsKey(viplevel))
            {
                return m_dictVIPInfo[viplevel].m_nMysticCanyonTimes;
            }
            else
            {
                LSLog.LogError("Please check the vip level!");
                return 0;
            }
        }


        /// <summary>
        /// Same rule as the other getters, but this one logs through Unity's Debug.LogError rather
        /// than LSLog.
        /// </summary>
        public int GetStruggleBuyTimes(int vipLevel)
        {
            if (m_dictVIPInfo.ContainsKey(vipLevel))
            {
                return m_dictVIPInfo[vipLevel].m_nStruggleBuyTimes;
            }
            else
            {
                Debug.LogError("Please check the vip level!");
                return 0;
            }
        }

        public int GetStruggleTimes(int vipLevel)
        {
            if (m_dictVIPInfo.ContainsKey(vipLevel))
            {
                return m_dictVIPInfo[vipLevel].m_nStruggleTimes;
            }
            else
            {
                LSLog.LogError("Please check the vip level!");
                return 0;
            }
        }

        public int GetTreasureBuyTimes(int viplevel)
        {
            if (m_dictVIPInfo.ContainsKey(viplevel))
            {
                return m_dictVIPInfo[viplevel].m_nTreasureBuyTimes;
            }
            else
            {
                LSLog.LogError("Please check the vip level!");
                return 0;
            }
        }


        public int GetTreasureTimes(int viplevel)
        {
            if (m_dictVIPInfo.ContainsKey(viplevel))
            {
                return m_dictVIPInfo[viplevel].m_nTreasureTimes;
            }
            else
            {
                LSLog.LogError("Please check the vip level!");
                return 0;
            }
        }


        public int GetFairylandBuyTimes(int viplevel)
        {
            if (m_dictVIPInfo.ContainsKey(viplevel))
            {
                return m_dictVIPInfo[viplevel].m_nFairylandBuyTimes;
            }
            else
            {
                LSLog.LogError("Please check the vip level!");
                return 0;
            }
        }

        public int GetFairylandTimes(int viplevel)
        {
            if (m_dictVIPInfo.ContainsKey(viplevel))
            {
                return m_dictVIPInfo[viplevel].m_nFairylandTimes;
            }
            else
            {
                LSLog.LogError("Please check the vip level!");
                return 0;
            }
        }

        /// <summary>
        /// 是否首次充值;
        /// </summary>
        private bool IsFirstCost()
        {
            // Returns true as soon as either a plain pay record or a direct-buy record exists from
            // the last UpdateData.
            if (payInfoDic.Count > 0 || directDic.Count > 0)
            {
                return true;
            }
            return false;
        }

        public int GetBuyGoodsTimes(int viplevel)
        {
            if (m_dictVIPInfo.ContainsKey(viplevel))
            {
                return m_dictVIPInfo[viplevel].m_nBuyGoodsExtraTimes;
            }
            else
            {
                LSLog.LogError("Please check the vip level!");
                return 0;
            }
        }
        public VIPDataInfo GetVIPInfo(int vipLevel)
        {
            // Returns null for an unknown level without logging, unlike the count getters.
            if (m_dictVIPInfo.ContainsKey(vipLevel))
            {
                return m_dictVIPInfo[vipLevel];
            }
            else
            {
                return null;
            }
        }

        public int GetMaxSkillPoint(int viplevel)
        {
            // Goes through GetVIPInfo, so a missing level returns 0 without an error log.
            VIPDataInfo info = GetVIPInfo(viplevel);
            if (info != null)
            {
                return info.m_nMaxSkillPoint;
            }
            return 0;
        }

        public int GetRunningHeroResetCopyTimes(int viplevel)
        {
            if (m_dictVIPInfo.ContainsKey(viplevel))
            {
                return m_dictVIPInfo[viplevel].runningHeroResetTimes;
            }
            else
            {
                LSLog.LogError("Please check the vip level!");
                return 0;
            }
        }
        /// <summary>
        /// 解析Vip卡描述表;
        /// </summary>
        private void ParseCTblVIPDescription()
        {
            // Rows with a null list are skipped entirely; they get no key in the result.
            Dictionary<int, List<Tableload.StrucCTblVIPDescription>> hTblVIP = tablemgr.Instance.g_oTblVIPDescription.m_hTblVIPDescription;
            this.m_dictVIPDescriptionInfo = new Dictionary<int, List<string>>(hTblVIP.Count);
            foreach (KeyValuePair<int, List<Tableload.StrucCTblVIPDescription>> var in hTblVIP)
            {
                int nKey = var.Key;
                List<Tableload.StrucCTblVIPDescription> lstTemp = var.Value;
                List<string> lstDescriptionInfo = new List<string>();
                if (lstTemp != null)
                {
                    lstDescriptionInfo.Capacity = lstTemp.Count;
                    for (int i = 0; i < lstTemp.Count; i++)
                    {
                        lstDescriptionInfo.Add(lstTemp[i].m_strDescription);
                    }

                    if (!this.m_dictVIPDescriptionInfo.ContainsKey(nKey))
                    {
                        this.m_dictVIPDescriptionInfo.Add(nKey, lstDescriptionInfo);
                    }
                }
            }
            tablemgr.Instance.g_oTblVIPDescription.m_hTblVIPDescription = null;
        }
        /// <summary>
        /// 获取指定VIPLevel的描述表数据;
        /// </summary>
        /// <param name="VIPlevel">Vip等级</param>
        public List<string> GetDescriptionList(int VIPlevel)
        {
            // Reads the entry one above the given level: level 0 reads key 1, level 5 reads key 6.
            // Null comes back when that key is missing.
            if (m_dictVIPDescriptionInfo.ContainsKey(VIPlevel + 1))
            {
                return m_dictVIPDescriptionInfo[VIPlevel + 1];
            }
            return null;
        }

        /// <summary>
        /// 解析签到表;
        /// </summary>
        private void ParseCTblSign()
        {
            // The outer key is the chapter and the inner key the day id. Within a chapter the
            // first row for a day id wins.
            Dictionary<int, List<Tableload.StrucCTblSign>> hTblSign = tablemgr.Instance.g_oTblSign.m_hTblSign;
            this.m_dictSignDict = new Dictionary<int, Dictionary<int, SignInDataInfo>>(hTblSign.Count);
            foreach (KeyValuePair<int, List<Tableload.StrucCTblSign>> var in hTblSign)
            {
                int nKey = var.Key;
                List<Tableload.StrucCTblSign> signList = var.Value;
                if (signList != null)
                {
                    if (!this.m_dictSignDict.ContainsKey(nKey))
                    {
                        Dictionary<int, SignInDataInfo> dictSignDay = new Dictionary<int, SignInDataInfo>(signList.Count);
                        for (int j = 0; j < signList.Count; j++)
                        {
                            if (!dictSignDay.ContainsKey(signList[j].m_nDayId))
                            {


                                SignInDataInfo signInfo = new SignInDataInfo();
                                signInfo.m_nDayId = signList[j].m_nDayId;
                                // The daily reward is "id;count"; with fewer than two parts both
                                // stay 0.
                                string[] rewardArr = signList[j].m_strReward.Split(';');
                                if (rewardArr.Length >= 2)
                                {
                                    int.TryParse(rewardArr[0], out signInfo.m_rewardID);
                                    int.TryParse(rewardArr[1], out signInfo.m_rewardNumber);
                                }
                                // The double-VIP value is narrowed to a byte, so only values 0 to
                                // 255 survive unchanged.
                                signInfo.m_bDoubleVip = (byte)signList[j].m_nDoubleVip;
                                string[] allRewardArr = signList[j].m_strTotalReward.Split('|');
                                signInfo.m_totalReward.Capacity = allRewardArr.Length;
                                for (int i = 0; i < allRewardArr.Length; i++)
                                {
                                    string[] tempValue = allRewardArr[i].Split(';');
                                    if (tempValue.Length >= 2)
                                    {
                                        TotalReward reward = new TotalReward();
                                        int.TryParse(tempValue[0], out reward.m_totalRewardID);
                                        int.TryParse(tempValue[1], out reward.m_totalReawardNumber);
                                        signInfo.m_totalReward.Add(reward);
                                    }
                                }

                                dictSignDay.Add(signList[j].m_nDayId, signInfo);
                            }
                        }
                        this.m_dictSignDict.Add(nKey, dictSignDay);
                    }
                }
            }
            // The sign table is dropped after parsing.
            tablemgr.Instance.g_oTblSign.m_hTblSign = null;
        }

        /// <summary>
        /// 获取签到章节数据;
        /// </summary>
        public Dictionary<int, SignInDataInfo> GetSignDict(int monthid)
        {
            // Months cycle through the chapters. With 3 chapters, month 1 maps to 1, 3 to 3, 4 to
            // 1 and 5 to 2. Month 0 gives (-1 % 3) + 1 = 0, usually a missing chapter, and an
            // empty table divides by zero.
            int chapterId = (monthid - 1) % m_dictSignDict.Count + 1;

            if (m_dictSignDict.ContainsKey(chapterId))
            {
                return m_dictSignDict[chapterId];
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 获取签到数据;
        /// </summary>
        public SignInDataInfo GetSignInfo(int monthid, int dayid)
        {
            // Returns null when either the chapter or the day is missing.
            Dictionary<int, SignInDataInfo> curChapter = GetSignDict(monthid);
            if (curChapter != null)
            {
                if (curChapter.ContainsKey(dayid))
                {
                    return curChapter[dayid];
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// 签到是否累计;
        /// </summary>
        public bool IsSignFilled(int month, int times)
        {

            // The month must map to an existing chapter; the chapter is dereferenced without a
            // null check.
            Dictionary<int, SignInDataInfo> signDict = GetSignDict(month);
            int signNum = 0;
            // The last day's id is found by key: either Count (day ids 1..N) or Count-1 (day ids
            // 0..N-1). With 30 days keyed 1..30, signNum is 30.
            if (signDict.ContainsKey(signDict.Count))
            {
                signNum = signDict[signDict.Count].m_nDayId;
            }
            else if (signDict.ContainsKey(signDict.Count - 1))
            {
                signNum = signDict[signDict.Count - 1].m_nDayId;
            }
            // Filled once the count of signed days reaches the last day id: 30 gives true, 29
            // false. If neither key exists, signNum stays 0 and any non-negative count passes.
            return (times - signNum >= 0);

        }


        /// <summary>
        /// 解析次数相关的表格;
        /// </summary>
        private void ParseCTblTimesCost()
        {
            // Each row is keyed by purchase count; maxKey tracks the largest key so later lookups
            // can clamp.
            Dictionary<int, Tableload.StrucCTblTimesCost> hTblTimesCost = tablemgr.Instance.g_oTblTimesCost.m_hTblTimesCost;
            this.m_dictTimesCostInfo = new Dictionary<int, TimesCostDataInfo>(hTblTimesCost.Count);
            foreach (KeyValuePair<int, Tableload.StrucCTblTimesCost> var in hTblTimesCost)
            {
                int nKey = var.Key;
                if (nKey > maxKey)
                {
                    maxKey = nKey;
                }
                if (!this.m_dictTimesCostInfo.ContainsKey(nKey))
                {
                    TimesCostDataInfo timesCostInfo = new TimesCostDataInfo();
                    Tableload.StrucCTblTimesCost struTimesCost = var.Value;
                    timesCostInfo.m_nTimes = struTimesCost.m_nTimes;
                    timesCostInfo.m_nBuyGoldLevelParam = struTimesCost.m_nBuyGoldLevelParam;
                    // Every cost column is "itemId;count". With fewer than two parts both fields
                    // keep their defaults, and TryParse yields 0 for non-numbers.
                    string[] arrThewCost = struTimesCost.m_strBuyThewCost.Split(';');
                    if (arrThewCost.Length >= 2)
                    {
                        int.TryParse(arrThewCost[0], out timesCostInfo.m_buyThewCostItem);
                        int.TryParse(arrThewCost[1], out timesCostInfo.m_buyThewCost);
                    }
                    string[] arrFightSoulExpCost = struTimesCost.m_strBuyFightSoulExpCost.Split(';');
                    if (arrFightSoulExpCost.Length >= 2)
                    {
                        int.TryParse(arrFightSoulExpCost[0], out timesCostInfo.m_buyFightSoulExpCostItem);
                        int.TryParse(arrFightSoulExpCost[1], out timesCostInfo.m_buyFightSoulExpCost);
                    }
                    timesCostInfo.m_buyFightSoulExpGet = struTimesCost.m_nBuyFightSoulExpAdd;
                    string[] arrGoldCost = struTimesCost.m_strBuyGoldCost.Split(';');

                    if (arrGoldCost.Length >= 2)
                    {
                        int.TryParse(arrGoldCost[0], out timesCostInfo.m_buyGoldCostItem);
                        int.TryParse(arrGoldCost[1], out timesCostInfo.m_buyGoldCost);
                    }



                    string[] arrShenMiCost = struTimesCost.m_strShenMiStoreRefreshCost.Split(';');
                    if (arrShenMiCost.Length >= 2)
                    {
                        int.TryParse(arrShenMiCost[0], out timesCostInfo.m_shenMiStoreRefeshCostItem);
                        int.TryParse(arrShenMiCost[1], out timesCostInfo.m_shenMiStoreRefeshCost);
                    }
                    string[] arrArenaCost = struTimesCost.m_strArenaStoreRefreshCost.Split(';');
                    if (arrArenaCost.Length >= 2)
                    {
                        int.TryParse(arrArenaCost[0], out timesCostInfo.m_arenaStoreRefreshCostItem);
                        int.TryParse(arrArenaCost[1], out timesCostInfo.m_arenaStoreRefreshCost);
                    }
                    string[] arrTeamCost = struTimesCost.m_strTeamStoreRefreshCost.Split(';');
                    if (arrTeamCost.Length >= 2)
                    {
                        int.TryParse(arrTeamCost[0], out timesCostInfo.m_teamStoreRefreshCostItem);
                        int.TryParse(arrTeamCost[1], out timesCostInfo.m_teamStoreRefreshCost);
                    }
                    string[] arrLevelTeamCost = struTimesCost.m_strLevelTeamStoreRefreshCost.Split(';');
                    if (arrLevelTeamCost.Length >= 2)
                    {
                        int.TryParse(arrLevelTeamCost[0], out timesCostInfo.m_levelTeamStoreRefreshCostItem);
                        int.TryParse(arrLevelTeamCost[1], out timesCostInfo.m_levelTeamStoreRefreshCost);
                    }
                    string[] arrTreasureCost = struTimesCost.m_strTreasureStoreRefreshCost.Split(';');
                    if (arrTreasureCost.Length >= 2)
                    {
                        int.TryParse(arrTreasureCost[0], out timesCostInfo.m_treasureStoreRefreshCostItem);
                        int.TryParse(arrTreasureCost[1], out timesCostInfo.m_treasureStoreRefreshCost);
                    }
                    string[] arrFightSoulCost = struTimesCost.m_strFightSoulStoreRefreshCost.Split(';');
                    if (arrFightSoulCost.Length >= 2)
                    {
                        int.TryParse(arrFightSoulCost[0], out timesCostInfo.m_fightSoulStoreRefreshCostItem);
                        int.TryParse(arrFightSoulCost[1], out timesCostInfo.m_fightSoulStoreRefreshCost);
                    }
                    string[] arrForgingBankCost = struTimesCost.m_strForgingBankStoreRefreshCost.Split(';');
                    if (arrForgingBankCost.Length >= 2)
                    {
                        int.TryParse(arrForgingBankCost[0], out timesCostInfo.m_forgingBankStoreRefreshCostItem);
                        int.TryParse(arrForgingBankCost[1], out timesCostInfo.m_forgingBankStoreRefreshCost);
                    }
                    string[] arrRunningHeroCost = struTimesCost.m_strRunningHeroStoreRefreshCost.Split(';');
                    if (arrRunningHeroCost.Length >= 2)
                    {
                        int.TryParse(arrRunningHeroCost[0], out timesCostInfo.m_runningHeroStoreRefreshCostItem);
                        int.TryParse(arrRunningHeroCost[1], out timesCostInfo.m_runningHeroStoreRefreshCost);
                    }
                    string[] arrStoneCost = struTimesCost.m_strStoneStoreRefreshCost.Split(';');
                    if (arrStoneCost.Length >= 2)
                    {
                        int.TryParse(arrStoneCost[0], out timesCostInfo.m_stoneStoreRefreshCostItem);
                        int.TryParse(arrStoneCost[1], out timesCostInfo.m_stoneStoreRefreshCost);
                    }
                    string[] arrTopstoneCost = struTimesCost.m_strTopstoneStoreRefreshCost.Split(';');
                    if (arrTopstoneCost.Length >= 2)
                    {
                        int.TryParse(arrTopstoneCost[0], out timesCostInfo.m_topStoneStoreRefreshCostItem);
                        int.TryParse(arrTopstoneCost[1], out timesCostInfo.m_topStoneStoreRefreshCost);
                    }
                    string[] arrResignCost = struTimesCost.m_strResignCost.Split(';');
                    if (arrResignCost.Length >= 2)
                    {
                        int.TryParse(arrResignCost[0], out timesCostInfo.m_resignCostItem);
                        int.TryParse(arrResignCost[1], out timesCostInfo.m_resignCost);
                    }
                    else if (arrResignCost.Length >= 1)//这次为了给被扫荡重置;
                    {
                        int.TryParse(arrResignCost[0], out timesCostInfo.m_resignCost);
                        timesCostInfo.m_resignCostItem = 0;
                    }
                    string[] arrAsyncTimesCost = struTimesCost.m_strBuyAsyncTimesCost.Split(';');
                    if (arrAsyncTimesCost.Length >= 2)
                    {
                        int.TryParse(arrAsyncTimesCost[0], out timesCostInfo.m_buyAsyncTimesCostItem);
                        int.TryParse(arrAsyncTimesCost[1], out timesCostInfo.m_buyAsyncTimesCost);
                    }
                    string[] arrLevelTeamChanllengeCost = struTimesCost.m_strLevelTeamChallengeBuyCost.Split(';');
                    if (arrLevelTeamChanllengeCost.Length >= 2)
                    {
                        int.TryParse(arrLevelTeamChanllengeCost[0], out timesCostInfo.m_buyLevelTeamChanllengeCostItem);
                        int.TryParse(arrLevelTeamChanllengeCost[1], out timesCostInfo.m_buyLevelTeamChanllengeCost);
                    }
                    string[] arrBuyTreasureCost = struTimesCost.m_strTreaSureBuyCost.Split(';');
                    if (arrBuyTreasureCost.Length >= 2)
                    {
                        int.TryParse(arrBuyTreasureCost[0], out timesCostInfo.m_buyTreaSureCostItem);
                        int.TryParse(arrBuyTreasureCost[1], out timesCostInfo.m_buyTreasureCost);
                    }

                    string[] arrBuyStruggleCost = struTimesCost.m_strContestBuyCost.Split(';');
                    if (arrBuyStruggleCost.Length >= 2)
                    {
                        int.TryParse(arrBuyStruggleCost[0], out timesCostInfo.m_buyStruggleCostItem);
                        int.TryParse(arrBuyStruggleCost[1], out timesCostInfo.m_buyStruggleCost);
                    }
                    string[] arrBuyFairylandCost = struTimesCost.m_strFairylanBuyCost.Split(';');
                    if (arrBuyFairylandCost.Length >= 2)
                    {
                        int.TryParse(arrBuyFairylandCost[0], out timesCostInfo.m_buyFairylandCostItem);
                        int.TryParse(arrBuyFairylandCost[1], out timesCostInfo.m_buyFairylandCost);
                    }
                    string[] arrBuyEffectivePKCost = struTimesCost.m_strEffectivePKBuyCost.Split(';');
                    if (arrBuyEffectivePKCost.Length >= 2)
                    {
                        int.TryParse(arrBuyEffectivePKCost[0], out timesCostInfo.m_buyEffectivePKCostItem);
                        int.TryParse(arrBuyEffectivePKCost[1], out timesCostInfo.m_buyEffectivePKCost);
                    }

                    string[] arrBuyBreakThroughCostItem = struTimesCost.m_strBuyBreakthroughStoneCost.Split(';');
                    if (arrBuyBreakThroughCostItem.Length >= 2)
                    {
                        int.TryParse(arrBuyBreakThroughCostItem[0], out timesCostInfo.m_buyBreakthroughStoneCostItem);
                        int.TryParse(arrBuyBreakThroughCostItem[1], out timesCostInfo.m_buyBreakthroughStoneCost);
                    }
                    string[] arrRunningHero_Revive = struTimesCost.m_strRunningHeroReviveCost.Split(';');
                    if (arrRunningHero_Revive.Length >= 2)
                    {
                        int.TryParse(arrRunningHero_Revive[0], out timesCostInfo.m_runningHero_ReviveCostItem);
                        int.TryParse(arrRunningHero_Revive[1], out timesCostInfo.m_runningHero_ReviveCost);
                    }

                    string[] arrBuyMyCanyonCost = struTimesCost.m_strTreaSureBuyCost.Split(';');
                    if (arrBuyMyCanyonCost.Length >= 2)
                    {
                        int.TryParse(arrBuyMyCanyonCost[0], out timesCostInfo.m_buyMysticCanyonCostItem);
                        int.TryParse(arrBuyMyCanyonCost[1], out timesCostInfo.m_buyMysticCanyonCost);
                    }
                    string[] arrBuyYBFightSoulRefineCost = struTimesCost.m_strYBFightSoulRefineCost.Split(';');
                    if (arrBuyYBFightSoulRefineCost.Length >= 2)
                    {
                        int.TryParse(arrBuyYBFightSoulRefineCost[0], out timesCostInfo.m_ybFightSoulRefineCostItem);
                        int.TryParse(arrBuyYBFightSoulRefineCost[1], out timesCostInfo.m_ybFightSoulRefineCost);
                    }
                    string[] arrBuyGuildTimesTimesCost = struTimesCost.m_strGuildTimesBuyCost.Split(';');
                    if (arrBuyGuildTimesTimesCost.Length >= 2)
                    {
                        int.TryParse(arrBuyGuildTimesTimesCost[0], out timesCostInfo.m_buyGuildTimesBuyCostItem);
                        int.TryParse(arrBuyGuildTimesTimesCost[1], out timesCostInfo.m_buyGuildTimesBuyCost);
                    }

                    string[] arrBuyVigorTimesCost = struTimesCost.m_strBuyVigorCost.Split(';');
                    if (arrBuyVigorTimesCost.Length >= 2)
                    {
                        int.TryParse(arrBuyVigorTimesCost[0], out timesCostInfo.m_buyVigorCostItem);
                        int.TryParse(arrBuyVigorTimesCost[1], out timesCostInfo.m_buyVigorCost);
                    }
                    string[] arrBuyStothCost = struTimesCost.m_strBuyResetCost.Split(';');
                    if (arrBuyStothCost.Length >= 2)
                    {
                        int.TryParse(arrBuyStothCost[0], out timesCostInfo.m_buyNightmareResetCostItem);
                        int.TryParse(arrBuyStothCost[1], out timesCostInfo.m_buyNightmareResetCost);
                    }

                    string[] arrBuyMythicCost = struTimesCost.m_strMythicBuyCost.Split(';');
                    if (arrBuyMythicCost != null && arrBuyMythicCost.Length >= 2)
                    {
                        int.TryParse(arrBuyMythicCost[0], out timesCostInfo.nMythicBuyCostItemID);
                        int.TryParse(arrBuyMythicCost[1], out timesCostInfo.nMythicBuyCost);
                    }

                    string[] arrBuyCostItem = struTimesCost.m_strMoba3v3BuyCost.Split(';');
                    if (arrBuyCostItem.Length >= 2)
                    {
                        int.TryParse(arrBuyCostItem[0], out timesCostInfo.m_buyMobaTimesCostItem);
                        int.TryParse(arrBuyCostItem[1], out timesCostInfo.m_buyMobaTimesCost);
                    }


                    string[] arrBuySeasonTreasureExpCost = struTimesCost.m_strSeasonTreasureExpCost.Split(';');
                    if (arrBuySeasonTreasureExpCost.Length >= 2)
                    {
                        int.TryParse(arrBuySeasonTreasureExpCost[0], out timesCostInfo.seasonActivityExpCostItemID);
                        int.TryParse(arrBuySeasonTreasureExpCost[1], out timesCostInfo.seasonActivityExpCostItemCount);
                    }

                    string[] arrBuyGuildChallengeCostItem = struTimesCost.m_strGuildChallengeBuyCost.Split(';');
                    if (arrBuyGuildChallengeCostItem != null && arrBuyGuildChallengeCostItem.Length >= 2)
                    {
                        int.TryParse(arrBuyGuildChallengeCostItem[0], out timesCostInfo.guildChallengeCostItemID);
                        int.TryParse(arrBuyGuildChallengeCostItem[1], out timesCostInfo.guildChallengeCostItemCount);
                    }

                    string[] arrWorldBossBuyCostItem = struTimesCost.m_strWorldBossBuyCost.Split(';');
                    if (arrWorldBossBuyCostItem != null && arrWorldBossBuyCostItem.Length >= 2)
                    {
                        int.TryParse(arrWorldBossBuyCostItem[0], out timesCostInfo.nWorldBossBuyCostItemID);
                        int.TryParse(arrWorldBossBuyCostItem[1], out timesCostInfo.nWorldBossBuyCostItemCount);
                    }

                    string[] arrHerosWarBuyCostItem = struTimesCost.m_strHerosWarBuyCost.Split(';');
                    if (arrHerosWarBuyCostItem != null && arrHerosWarBuyCostItem.Length >= 2)
                    {
                        int.TryParse(arrHerosWarBuyCostItem[0], out timesCostInfo.nHeroesWarBattleCostItemID);
                        int.TryParse(arrHerosWarBuyCostItem[1], out timesCostInfo.nHeroesWarBattleCostCount);
                    }

                    // One TimesCostDataInfo per purchase count; the keys are unique because they
                    // come from a dictionary.
                    this.m_dictTimesCostInfo.Add(nKey, timesCostInfo);
                }
            }
            // Unlike the other parsers, this nulls the whole times-cost table object rather than
            // only its dictionary.
            tablemgr.Instance.g_oTblTimesCost = null;
        }




        /// <summary>
        /// 获取指定声望上限数据;
        /// </summary>
        public TimesCostDataInfo GetTimesCostInfo(int times)
        {
            // Counts past the table end reuse the last row: with maxKey 20, a request for 25 reads
            // row 20.
            if (times > maxKey)
            {
                times = maxKey;
            }
            // Counts below the first key, such as 0 when rows start at 1, log an error and return
            // null.
            if (m_dictTimesCostInfo.ContainsKey(times))
            {
                return m_dictTimesCostInfo[times];
            }
            else
            {
                LSLog.LogError("请检查参数是否越界！" + times);
                return null;
            }
        }

        /// <summary>
        /// 购买离线Pk次数的消耗;
        /// </summary>
        /// <param name="curAsyncTimes">已经购买的次数</param>
        public int GetBuyAsyncTimesCost(int curAsyncTimes)
        {
            // The row is one past the purchases already made: with 0 bought, row 1 gives the next
            // cost. 0 is returned when no row exists.
            TimesCostDataInfo info = GetTimesCostInfo(curAsyncTimes + 1);
            if (info != null)
            {
                return info.m_buyAsyncTimesCost;
            }
            return 0;
        }
        /// <summary>
        /// 世界boss挑战次数消费
        /// </summary>
        /// <param name="curBossWarTimes"></param>
        /// <returns></returns>
        public int GetBuyBossWarTimesCost(int curBossWarTimes)
        {
            // Same indexing as the offline PK cost, but it returns the world-boss cost amount.
            TimesCostDataInfo info = GetTimesCostInfo(curBossWarTimes + 1);
            if (info != null)
            {
                return info.nWorldBossBuyCostItemCount;
            }
            return 0;
        }

        /// <summary>
        /// 获取指定次数下，指定消耗物品;
        /// </summary>
        /// <param name="index">对应VIPPosInfo的枚举类型值</param>
        /// <param name="times">购买次数，从0开始</param>
        public ItemCommon GetCostItem(int times, CostIndex index)
        {
            // Always returns an ItemCommon. With no row, or an index not handled by the switch, it
            // stays at its defaults.
            ItemCommon costItem = new ItemCommon();
            // times counts purchases already made, so row times+1 prices the next one.
            TimesCostDataInfo timesInfo = GetTimesCostInfo(times + 1);
            if (timesInfo != null)
            {
                switch (index)
                {
                    case CostIndex.COST_THEW://体力
                        costItem.itemID = timesInfo.m_buyThewCostItem;
                        costItem.itemNumber = timesInfo.m_buyThewCost;
                        break;
                    case CostIndex.COST_VIGOR://活力
                        costItem.itemID = timesInfo.m_buyVigorCostItem;
                        costItem.itemNumber = timesInfo.m_buyVigorCost;
                        break;
                    case CostIndex.BUY_TEAM_FIGHTSOUL_EXP://斗魂经验
                        costItem.itemID = timesInfo.m_buyFightSoulExpCostItem;
                        costItem.itemNumber = timesInfo.m_buyFightSoulExpCost;
                        break;
                    case CostIndex.COST_GOLD://金币
                        costItem.itemID = timesInfo.m_buyGoldCostItem;
                        costItem.itemNumber = timesInfo.m_buyGoldCost;
                        break;
                    case CostIndex.COST_GOLDSTONE://金币石
                        costItem.itemID = timesInfo.m_buyBreakthroughStoneCostItem;
                        costItem.itemNumber = timesInfo.m_buyBreakthroughStoneCost;
                        break;
                    case CostIndex.EXCHANGE_COIN1://秘市币
                        costItem.itemID = timesInfo.m_shenMiStoreRefeshCostItem;
                        costItem.itemNumber = timesInfo.m_shenMiStoreRefeshCost;
                        break;
                    case CostIndex.EXCHANGE_COIN2://竞技场声望
                        costItem.itemID = timesInfo.m_arenaStoreRefreshCostItem;
                        costItem.itemNumber = timesInfo.m_arenaStoreRefreshCost;
                        break;
                    case CostIndex.EXCHANGE_COIN3://组队声望
                        costItem.itemID = timesInfo.m_teamStoreRefreshCostItem;
                        costItem.itemNumber = timesInfo.m_teamStoreRefreshCost;
                        break;
                    case CostIndex.RESIGN://扫荡令;
                        costItem.itemID = timesInfo.m_resignCostItem;
                        costItem.itemNumber = timesInfo.m_resignCost;
                        break;
                    case CostIndex.BUY_LEVELTEAM_CHALLENGE_COUNT://购买BOSS挑战次数
                        costItem.itemID = timesInfo.m_buyLevelTeamChanllengeCostItem;
                        costItem.itemNumber = timesInfo.m_buyLevelTeamChanllengeCost;
                        break;
                    case CostIndex.BUY_TREASURE_COUNT:
                        costItem.itemID = timesInfo.m_buyTreaSureCostItem;
                        costItem.itemNumber = timesInfo.m_buyTreasureCost;
                        break;
                    case CostIndex.COST_FILEDWAR://兵线战;
                        costItem.itemID = timesInfo.m_buyFairylandCostItem;
                        costItem.itemNumber = timesInfo.m_buyFairylandCost;
                        break;
                    case CostIndex.COST_EFFECTIVEPK://竞技场;
                        costItem.itemID = timesInfo.m_buyEffectivePKCostItem;
                        costItem.itemNumber = timesInfo.m_buyEffectivePKCost;
                        break;
                    case CostIndex.RUNNINGHERO_REVIVE://再战闲峰;
                        costItem.itemID = timesInfo.m_runningHero_ReviveCostItem;
                        costItem.itemNumber = timesInfo.m_runningHero_ReviveCost;
                        break;
                    case CostIndex.BUY_MYSTICCANYON://幻境;
                        costItem.itemID = timesInfo.m_buyMysticCanyonCostItem;
                        costItem.itemNumber = timesInfo.m_buyMysticCanyonCost;
                        break;
                    case CostIndex.YB_FIGHTSOUL_REFINE://元宝精炼;
                        costItem.itemID = timesInfo.m_ybFightSoulRefineCostItem;
                        costItem.itemNumber = timesInfo.m_ybFightSoulRefineCost;
                        break;
                    case CostIndex.BUY_GUILD_CONTRIBUTION_TIMES_LIMIT://工会贡献次数购买
                        costItem.itemID = timesInfo.m_buyGuildTimesBuyCostItem;
                        costItem.itemNumber = timesInfo.m_buyGuildTimesBuyCost;
                        break;
                    case CostIndex.BUY_RESET_NIGHTMARE_COUNT://噩梦模式重置次数购买
                        costItem.itemID = timesInfo.m_buyNightmareResetCostItem;
                        costItem.itemNumber = timesInfo.m_buyNightmareResetCost;
                        break;
                    case CostIndex.MYTHIC_BUY://幻境卡购买
                        costItem.itemID = timesInfo.nMythicBuyCostItemID;
                        costItem.itemNumber = timesInfo.nMythicBuyCost;
                        break;
                    case CostIndex.SEASON_TREASURE_EXP_BUY://鼎炉活耀购买
                        costItem.itemID = timesInfo.seasonActivityExpCostItemID;
                        costItem.itemNumber = timesInfo.seasonActivityExpCostItemCount;
                        break;
                    case CostIndex.COST_GUILD_CONTRIBUTION_INSPIRE:
                        costItem.itemID = timesInfo.guildChallengeCostItemID;
                        costItem.itemNumber = timesInfo.guildChallengeCostItemCount;
                        break;
                    default:
                        LSLog.LogError("VIPData.cs:请检查index是否存在");
                        break;
                }

            }
            return costItem;
        }

        /// <summary>
        /// 解析渠道商品名称表;
        /// </summary>
        private void ParseCTblChannelProduct()
        {
            // Channel rows grouped by channel id. Within a channel, the first product name for
            // each pay id is kept. This table is not nulled afterwards.
            var t = tablemgr.Instance.g_oTblChannelProduct.m_hTblChannelProduct;
            Dictionary<int, List<Tableload.StrucCTblChannelProduct>>.Enumerator enumerator = t.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (!m_dictChannelProduct.ContainsKey(enumerator.Current.Key))
                {
                    ChannelProductInfo channelProductInfo = new ChannelProductInfo();
                    channelProductInfo.nChannelID = enumerator.Current.Key;
                    for (int i = 0; i < enumerator.Current.Value.Count; i++)
                    {
                        if (!channelProductInfo.channelDic.ContainsKey(enumerator.Current.Value[i].m_nPayID))
                        {
                            channelProductInfo.channelDic[enumerator.Current.Value[i].m_nPayID] = enumerator.Current.Value[i].m_strChannelProductName;
                        }
                    }

                    m_dictChannelProduct[enumerator.Current.Key] = channelProductInfo;
                }
            }
        }
        public ChannelProductInfo GetChannelProductInfo(int channelID)
        {
            ChannelProductInfo channerInfo = null;
            // Null when the channel has no product table.
            m_dictChannelProduct.TryGetValue(channelID, out channerInfo);
            return channerInfo;
        }
        public string GetChannelProductName(int channelID, int payID)
        {
            ChannelProductInfo channerInfo = GetChannelProductInfo(channelID);
            if (channerInfo != null)
            {
                // Scans the channel's pay-id map and returns the matching name, or "" when the
                // channel or pay id is unknown.
                Dictionary<int, string>.Enumerator enumerator = channerInfo.channelDic.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current.Key == payID)
                    {
                        return enumerator.Current.Value;
                    }
                }
            }
            return "";
        }

        public override void Clear()
        {
            // Clears server-driven state only. Parsed tables, mall data, month-card counters and
            // the other first-click flags keep their values.
            this.bFirstOpenMonthCard = true;
            payInfoDic.Clear();
            directDic.Clear();
            payIDList.Clear();
            payIDDirectList.Clear();
            this.m_vipRandPayInfoList.Clear();
            this.m_randpayDoneOrderIdList.Clear();
            discountGift.Clear();
            monthCardGift.Clear();
            vipCardDict.Clear();
        }

        #region 协议
        /// <summary>
        /// 更新Vip信息;
        /// </summary>
        public void UpdateData(VipInfo data)
        {
            // Each VIP packet is a full snapshot: pay collections are emptied before the new
            // records are split into them.
            this.payInfoDic.Clear();
            this.payIDList.Clear();
            this.payIDDirectList.Clear();
            this.directDic.Clear();
            this.buyGoldTimes = data.buy_gold_times;
            this.buyThewTimes = data.buy_thew_times;
            this.buyBreakthroughStoneTimes = data.buy_breakthrough_times;
            this.buyFightSoulExpTimes = data.buy_fight_soul_exp_times;
            this.buyVigorTimes = data.buy_vigor_times;
            monthCardExpiredTime = data.month_card_expired_time;
            bFirstCostRewardReceived = data.first_pay_reward_received;
            bFirstMonthPayRewardReceived = data.first_month_card_reward_received;
            monthCardRewardReceived = data.month_card_reward_received;
            monthCardLeftTimes = data.month_card_left_times;
            this.viplist = data.level_reward_info;
            List<VipPayInfo> infolist = data.pay_infos;
            for (int index = 0; index < infolist.Count; index++)
            {
                VipPayInfo vipInfo = infolist[index];

                // A nonzero direct-buy id routes the record to directDic and payIDDirectList. For
                // example pay 3 with direct 12 gives directDic[12] and adds 3 to payIDDirectList,
                // while pay 1 with direct 0 goes to payInfoDic[1].
                if (vipInfo.direct_buy_id != 0)
                {
                    //按钮直购
                    DirectFromServer directInfo = new DirectFromServer();
                    directInfo.directID = (int)vipInfo.direct_buy_id;
                    directInfo.payID = vipInfo.pay_id;
                    directInfo.payTimes = vipInfo.pay_times;
                    if (!directDic.ContainsKey(vipInfo.direct_buy_id))
                    {
                        directDic.Add(vipInfo.direct_buy_id, directInfo);
                    }
                    else
                    {
                        directDic[vipInfo.direct_buy_id] = directInfo;
                    }

                    if (!payIDDirectList.Contains(vipInfo.pay_id))
                        payIDDirectList.Add(vipInfo.pay_id);
                }
                else
                {
                    PayInfoFromServer servInfo = new PayInfoFromServer();
                    servInfo.payID = vipInfo.pay_id;
                    servInfo.payTimes = vipInfo.pay_times;
                    // Later records with the same pay id replace earlier ones, so the last
                    // record's pay_times wins.
                    if (!payInfoDic.ContainsKey(vipInfo.pay_id))
                    {
                        payInfoDic.Add(vipInfo.pay_id, servInfo);
                    }
                    else
                    {
                        payInfoDic[vipInfo.pay_id] = servInfo;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the SDK payment request. Product id, name, price and currency depend on package
        /// type, nation and payment plugin id; role, server and EXT fields come from the player and
        /// config.
        /// </summary>
        public SDKYapParam GetCurSDKPayParam(int m_payID, float m_prize, string curPayPlugID, string realPriceFromApp, string realCurrencySymbolFromApp, int nDiamond, string strChannelID, int nProductType, string direct = "")
        {
            SDKYapParam curParam = new SDKYapParam();

            string strChannelId = GameConfig.channelId;
            // Base packages send the pay id. Other packages send the channel's product name when
            // one exists, falling back to the pay id. channelId must be numeric, because int.Parse
            // throws otherwise.
            if (GameConfig.bIsBasePackage)
            {
                curParam.Product_Id = m_payID.ToString();
            }
            else
            {
                if (string.IsNullOrEmpty(GetChannelProductName(int.Parse(strChannelId), m_payID)))
                {
                    curParam.Product_Id = m_payID.ToString();
                }
                else {
                    curParam.Product_Id = GetChannelProductName(int.Parse(strChannelId), m_payID).ToString();
                }
                
            }
            #region 屏蔽中文现象;
            // One specific SDK platform string gets an empty product name. Nations 4, 2 and the
            // IDN nation use the "ProductDesc" prompt, and the rest use "YBDesc", each with the
            // diamond count.
            if (GameConfig.strGameSDKConfigPlatForm == "ios2_tongbu")
            {
                curParam.Product_Name = "";
            }
            else if ((RegionCode.nNation == 4) || (RegionCode.nNation == 2) || GameConfig.nation == eNation.IDN)
            {
                curParam.Product_Name = string.Format(PromptData.GetPrompt("ProductDesc"), nDiamond);
            }
            else
            {
                curParam.Product_Name = string.Format(PromptData.GetPrompt("YBDesc"), nDiamond); ;
            }
            #endregion
            curParam.Product_Desc = curParam.Product_Name;
            #region 屏蔽中文现象
            // The store price is used only in these nations and only when both the store price and
            // currency symbol are present; otherwise the table price is formatted.
            if ((RegionCode.nNation == 4 ||
                 RegionCode.nNation == 2 ||
                 GameConfig.nation == eNation.IDN) &&
                 realPriceFromApp != null &&
                 realCurrencySymbolFromApp != null)
            {
                curParam.Product_Price = realPriceFromApp;
                // For plugin ids 490 and 489, the currency is fixed to TWD and the price comes
                // from diamonds divided by myCardRate, formatted to two places.
                if (curPayPlugID == "490" || curPayPlugID == "489")
                {
                    curParam.Currency_Code = "TWD";
                    curParam.Product_Price = DataBase.GetStrValue(nDiamond / ConfigData.myCardRate, 2);
                }
                else
                {
                    // Plugins 488 and 371 with channel "virtualCurrency" send blank currency and
                    // price, and override the product id to "101".
                    if ((curPayPlugID == "488" || curPayPlugID == "371") && strChannelID == "virtualCurrency")
                    {
                        curParam.Currency_Code = "";
                        curParam.Product_Price = "";
                        curParam.Product_Id = "101";
                    }
                    else
                    {
                        curParam.Currency_Code = realCurrencySymbolFromApp;
                    }
                }
            }
            else curParam.Product_Price = m_prize.ToString();
            #endregion

            curParam.Product_Count = "1";
            #region 屏蔽中文现象
            curParam.Coin_Name = PromptData.GetPrompt("YBTips");
            #endregion
            // The coin rate is sent as the fixed string "10".
            curParam.Coin_Rate = "10";
            curParam.Role_Id = PlayerData.GetPlayerAttrInt64(PlayerAttrID.dwPlayerID).ToString();
            curParam.Role_Name = PlayerData.GetPlayerAttrString(PlayerAttrID.dwCharName);
            curParam.Role_Grade = PlayerData.GetPlayerAttrInt64(PlayerAttrID.dwLevel).ToString();
            curParam.Role_Balance = PlayerData.GetPlayerAttrInt(PlayerAttrID.dwDiamond).ToString();
            curParam.Vip_level = PlayerData.GetPlayerAttrInt(PlayerAttrID.dwVIPLevel).ToString();
            #region 屏蔽中文现象
            curParam.Party_Name = PromptData.GetPrompt("Nothing");
            #endregion
            curParam.Server_Id = HttpServer.hCurServer.strId;
            curParam.Server_Name = HttpServer.hCurServer.strDes;
            // Base packages send the platform name alone. Otherwise EXT is
            // "{platform}@{showVersion}", with "|direct_buy_id:12" appended when direct is "12".
            if (GameConfig.bIsBasePackage)
            {
                curParam.EXT = GameConfig.strGameSDKConfigPlatForm;
            }
            else
            {
                string normal = string.Format("{0}@{1}", GameConfig.strGameSDKConfigPlatForm, GameConfig.localShowVersion);
                curParam.EXT = string.IsNullOrEmpty(direct) ? normal : string.Format(normal + "|direct_buy_id:{0}", direct);
            }
            curParam.yapplugid = curPayPlugID;
            return curParam;
        }

        /// <summary>
        /// Variant of GetCurSDKPayParam. It always uses the "YBDesc" name, adds the VNM nation to
        /// the store-price rule, strips the store price to digits, commas and periods, builds EXT
        /// from localVersion and sets isOversea.
        /// </summary>
        public SDKYapParam GetCurSDKPayParamNew(int m_payID, float m_prize, string curPayPlugID, string realPriceFromApp, string realCurrencySymbolFromApp, int nDiamond, string strChannelID, int nProductType, string direct = "")
        {
            SDKYapParam curParam = new SDKYapParam();

            string strChannelId = GameConfig.channelId;
            if (GameConfig.bIsBasePackage)
            {
                curParam.Product_Id = m_payID.ToString();
            }
            else
            {
                if (string.IsNullOrEmpty(GetChannelProductName(int.Parse(strChannelId), m_payID)))
                {
                    curParam.Product_Id = m_payID.ToString();
                }
                else
                {
                    curParam.Product_Id = GetChannelProductName(int.Parse(strChannelId), m_payID).ToString();
                }
            }

            curParam.Product_Name = string.Format(PromptData.GetPrompt("YBDesc"), nDiamond);
            curParam.Product_Desc = curParam.Product_Name;
            #region 屏蔽中文现象
            if ((RegionCode.nNation == 4 ||
                 RegionCode.nNation == 2 ||
                 GameConfig.nation == eNation.IDN ||
                 GameConfig.nation == eNation.VNM) &&
                 realPriceFromApp != null &&
                 realCurrencySymbolFromApp != null)
            {
                // Removes every character except digits, ',' and '.': a store price of "$1,234.50"
                // becomes "1,234.50".
                string pattern = "[^\\d\\,\\.]";
                curParam.Product_Price = System.Text.RegularExpressions.Regex.Replace(realPriceFromApp, pattern, "");
                if (curPayPlugID == "490" || curPayPlugID == "489")
                {
                    curParam.Currency_Code = "TWD";
                    curParam.Product_Price = DataBase.GetStrValue(nDiamond / ConfigData.myCardRate, 2);
                }
                else
                {
                    if ((curPayPlugID == "488" || curPayPlugID == "371") && strChannelID == "virtualCurrency")
                    {
                        curParam.Currency_Code = "";
                        curParam.Product_Price = "";
                        curParam.Product_Id = "101";
                    }
                    else
                    {
                        curParam.Currency_Code = realCurrencySymbolFromApp;
                    }
                }
            }
            else curParam.Product_Price = m_prize.ToString();
            #endregion

            curParam.Product_Count = "1";
            #region 屏蔽中文现象
            curParam.Coin_Name = PromptData.GetPrompt("YBTips");
            #endregion
            curParam.Coin_Rate = "10";
            curParam.Role_Id = ModelLayer.Instance.playerModel.GetPlayerAttrInt64(PlayerAttrID.dwPlayerID).ToString();
            curParam.Role_Name = ModelLayer.Instance.playerModel.GetPlayerAttrString(PlayerAttrID.dwCharName);
            curParam.Role_Grade = ModelLayer.Instance.playerModel.GetPlayerAttrInt64(PlayerAttrID.dwLevel).ToString();
            curParam.Role_Balance = ModelLayer.Instance.playerModel.GetPlayerAttrInt(PlayerAttrID.dwDiamond).ToString();
            // Unlike the older method, the VIP level is read as a string attribute.
            curParam.Vip_level = ModelLayer.Instance.playerModel.GetPlayerAttrString(PlayerAttrID.dwVIPLevel);
            #region 屏蔽中文现象
            curParam.Party_Name = PromptData.GetPrompt("Nothing");
            #endregion
            curParam.Server_Id = HttpServer.hCurServer.strId;
            curParam.Server_Name = HttpServer.hCurServer.strDes;
            if (GameConfig.bIsBasePackage)
            {
                curParam.EXT = GameConfig.strGameSDKConfigPlatForm;
            }
            else
            {
                string normal = string.Format("{0}@{1}", GameConfig.strGameSDKConfigPlatForm, GameConfig.localVersion);
                curParam.EXT = string.IsNullOrEmpty(direct) ? normal : string.Format(normal + "|direct_buy_id:{0}", direct);
            }
            curParam.yapplugid = curPayPlugID;

            // isOversea is "1" only for the VNM nation and "0" for all others.
            if (GameConfig.nation == eNation.VNM)
            {
                curParam.isOversea = "1";
            }
            else
            {
                curParam.isOversea = "0";
            }

            // Writes every parameter key and value to the notice log between two marker lines.
            var stringInfo = curParam.GetDictionaryInfo();
            LSLog.Log(LSLogTag.LogNotice, "***********支付参数***********");
            foreach (var st in stringInfo)
            {
                LSLog.LogFormat(LSLogTag.LogNotice, string.Format("{0}:{1}",st.Key, st.Value));
            }
            LSLog.Log(LSLogTag.LogNotice, "******************************");
            return curParam;
        }
        #endregion

        /// <summary>
        /// 玩家数据;
        /// </summary>
        private PlayerModel PlayerData
        {
            // Resolved on every access from ModelLayer, so it reflects the current player model
            // instance.
            get { return ModelLayer.Instance.playerModel; }
        }

        /// <summary>
        /// Lazy accessor for the misc data layer; nothing in this class reads it.
        /// </summary>
        GameData.MiscData miscData
        {
            get
            {
                return GameData.DataLayer.Instance.miscData;
            }
        }

        SystemOpenModel systemModelData
        {
            get { return ModelLayer.Instance.systemOpenModel; }
        }

        /// <summary>
        /// Same player model as PlayerData; both names are used in different methods.
        /// </summary>
        PlayerModel playerData
        {
            get { return ModelLayer.Instance.playerModel; }
        }

        /// <summary>
        /// Gives the section-name lookup used by condition type 3.
        /// </summary>
        GameData.PkModuleData pkModuleData
        {
            get { return GameData.DataLayer.Instance.pkModuleData; }
        }

        private void onC2SZoneVipPayResponse(protocol.C2SZoneVipPayResponse response)
        {
            // A null response is logged and the previous zone pay entries are kept.
            if (response == null)
            {
                LSLog.LogError("C2SZoneVipPayResponse error!");
                return;
            }
            // Otherwise the dictionary is rebuilt from scratch. A null list leaves it empty, null
            // entries are skipped, and a repeated pay id makes Add throw.
            m_zonePayInfoDict.Clear();
            for (int row = 0; response.zone_vip_pay_list != null && row < response.zone_vip_pay_list.Count; ++row)
            {
                protocol.ZoneVipPay info = response.zone_vip_pay_list[row];
                if (info != null)
                {
                    VIPPayDataInfo vipPayInfo = new VIPPayDataInfo(info);
                    m_zonePayInfoDict.Add(vipPayInfo.m_nPayID, vipPayInfo);
                }
            }
        }
    }
}
