/*
 * Keeps shop metadata for the UI: fixed shops and rotating shop groups read from the static tables
 * at Initialize, campaign groups and items pushed by the server, and per-shop runtime info from
 * protocol updates. Fixed shops are sorted by sortID in m_listStore and indexed by id in
 * m_dictStore. StoreTask groups live in storeTaskDic keyed by group id, each listing its sub-shop
 * ids. Campaign groups overwrite table groups with the same id. GetStoreData falls back from table
 * shops to group sub-shops, and GetStoreList picks table or campaign items by a flag.
 */
using System;
using System.Collections.Generic;
using GameData;
using Tableload;

namespace GameModel
{
    /// <summary>
    /// One header record per shop, taken from the first table row of that shop or synthesized for a
    /// sub-shop by GetStoreData.
    /// </summary>
    public class StoreData
    {
        public int storeID;
        public string storeName;
        public int sortID;

        public int systemID;
        public bool bIsShow = false;
    }

    public class StoreModelData : ModelData
    {
        BagModelData m_bagModel;
        public bool bFirstLogin = true;
        public bool bShowBlackStore = false;
        /// <summary>
        /// Runtime state per store_id from protocol.StoreInfo; unlike the table-derived collections
        /// it is emptied by Clear.
        /// </summary>
        private Dictionary<int, Store_Info> DictStore = null;
        public Dictionary<int, StoreData> m_dictStore = null;

        public List<StoreData> m_listStore = null;

        //系统页签显示规则
        public long lEndTimestamp = 0;

        public Dictionary<int, StoreTask> storeTaskDic = null;
        /// <summary>
        /// Items for campaign sub-shops, keyed by sub-shop id and filled only by
        /// AddCampaignStoreConf.
        /// </summary>
        public Dictionary<int, List<StrucCTblStore>> storeItemDic = null;
        /// <summary>
        /// Collections exist from construction, so lookups before Initialize see empty dictionaries
        /// rather than null.
        /// </summary>
        public StoreModelData()
        {
            DictStore = new Dictionary<int, Store_Info>();
            m_dictStore = new Dictionary<int, StoreData>();
            m_listStore = new List<StoreData>();
            storeTaskDic = new Dictionary<int, StoreTask>();
            storeItemDic = new Dictionary<int, List<StrucCTblStore>>();
        }

        public override bool Initialize()
        {
            ParseStoreTbl();
            ParseStoreTaskTbl();
            return true;
        }

        public override void Finalized()
        {
            base.Finalized();
        }

        /// <summary>
        /// 是否黑市活动开启
        /// </summary>
        public bool bGoldStoreOpen()
        {
            // True when any group's systemID is open in SystemOpenModel, including campaign groups
            // added later by AddCampaignStoreConf.
            int count = 0;
            foreach (var data in storeTaskDic)
            {
                bool isOpen = SysOpenModel.IsSystemOpen(data.Value.systemID);
                if (isOpen)
                    count++;
            }
            return count > 0;
        }

        private SystemOpenModel SysOpenModel
        {
            get { return ModelLayer.Instance.systemOpenModel; }
        }

        /// <summary>
        /// 根据StoreID得到对应的黑市轮换配置数据
        /// </summary>
        /// <param name="storeID">筛选id</param>
        public StoreTask GetStoreTaskTemplate(int storeID)
        {
            StoreTask storeTask = null;
            // Null when no group has that id.
            storeTaskDic.TryGetValue(storeID, out storeTask);
            return storeTask;
        }

        /// <summary>
        /// 根据任务ID获取对应的黑市ID
        /// </summary>
        public int GetStoreID(int taskID, out int index)
        {
            //根据任务ID找到黑市ID
            int storeID = 0;
            index = 0;
            // Every group is scanned to the end, so if a sub-shop id occurs in several groups, the
            // last match in enumeration order wins. With no match both the id and index are 0, and
            // that index cannot be told apart from a real first position.
            foreach (var item in storeTaskDic.Values)
            {
                for (int i = 0; i < item.secStoreIDList.Count; i++)
                {
                    if (item.secStoreIDList[i].secStoreID == taskID)
                    {
                        storeID = item.storeID;
                        index = i;
                    }
                }
            }

            return storeID;

        }

        private void ParseStoreTbl()
        {
            Dictionary<int, List<StrucCTblStore>>.Enumerator enumerator = tablemgr.Instance.g_oTblStore.m_hTblStore.GetEnumerator();
            while (enumerator.MoveNext())
            {
                StoreData oStoreData = new StoreData();
                oStoreData.storeID = enumerator.Current.Key;
                // Shop-level fields come from the first row, so each shop's list must hold at
                // least one row.
                oStoreData.storeName = enumerator.Current.Value[0].m_strStoreName;
                oStoreData.sortID = enumerator.Current.Value[0].m_nSortID;
                // Any m_nIsShow of 1 or more means visible.
                oStoreData.bIsShow = enumerator.Current.Value[0].m_nIsShow < 1 ? false : true;
                oStoreData.systemID = enumerator.Current.Value[0].m_nSystemID;
                m_listStore.Add(oStoreData);
            }
            m_listStore.Sort((data0, data1) =>
            {
                // Ascending by sortID; List.Sort is not stable, so shops with equal sortID may
                // come out in any order.
                return data0.sortID - data1.sortID;
            });
            SortDict();
        }

        private void ParseStoreTaskTbl()
        {
            Dictionary<int, List<StrucCTblStoreTask>>.Enumerator itr = tablemgr.Instance.g_oTblStoreTask.m_hTblStoreTask.GetEnumerator();
            while (itr.MoveNext())
            {
                StoreTask oStoreTask = new StoreTask();
                oStoreTask.storeID = itr.Current.Key;
                oStoreTask.storeName = itr.Current.Value[0].m_strStoreName;
                oStoreTask.systemID = itr.Current.Value[0].m_nSystemID;
                // int.Parse throws FormatException if the first row's money text is not an
                // integer.
                oStoreTask.money = int.Parse(itr.Current.Value[0].m_strMoney);
                oStoreTask.bActivity = false;
                if (oStoreTask.secStoreIDList == null)
                {
                    oStoreTask.secStoreIDList = new List<StoreSecTask>();
                }
                for (int i = 0; i < itr.Current.Value.Count; i++)
                {
                    StoreSecTask otemp = new StoreSecTask();
                    otemp.secStoreID = itr.Current.Value[i].m_nSecStoreID;

                    // Each sub-shop id must exist in the store table, since its systemID is read
                    // from that shop's first row.
                    List<StrucCTblStore> Store = tablemgr.Instance.g_oTblStore.Get(otemp.secStoreID);
                    otemp.systemID = Store[0].m_nSystemID;
                    otemp.RefreshMax = itr.Current.Value[i].m_nRefreshMax;
                    // Only the value 1 enables these flags.
                    otemp.IsShowBtn = itr.Current.Value[i].m_nIsShowBtn==1? true : false;
                    otemp.IsShowRefeshTime = itr.Current.Value[i].m_nIsShowRefeshTime==1? true : false;
                    oStoreTask.secStoreIDList.Add(otemp);
                }
                // Indexer assignment, so a later group with the same id replaces an earlier one.
                storeTaskDic[oStoreTask.storeID] = oStoreTask;
            }
        }

        public Dictionary<int, StoreTask> getStoreTask(bool activity)
        {
            // Returns a new dictionary of the groups whose bActivity equals the argument: true
            // selects campaign groups, false table groups. The StoreTask objects themselves are
            // shared with storeTaskDic.
            Dictionary<int, StoreTask> storeTaskDic_activity = new Dictionary<int, StoreTask>();
            foreach (var item in storeTaskDic)
            {
                if(item.Value.bActivity == activity)
                {
                    storeTaskDic_activity.Add(item.Key, item.Value);
                }
            }
            return storeTaskDic_activity;
        }
        public StoreTask AddCampaignStoreConf(protocol.CampaignStoreConf conf)
        {
            StoreTask oStoreTask = new StoreTask();
            oStoreTask.storeID = conf.store_id;
            oStoreTask.storeName = conf.store_name;
            oStoreTask.systemID = conf.system_id;
            // This is only a default: each sub-shop entry overwrites money by parsing its own
            // money text, so the last sub-shop's value is kept.
            oStoreTask.money = 6;
            oStoreTask.bActivity = true;
            if (conf.sec_store_infos != null)
            {
                oStoreTask.secStoreIDList = new List<StoreSecTask>();
                foreach (var i in conf.sec_store_infos)
                {
                    StoreSecTask otemp = new StoreSecTask();
                    otemp.secStoreID = i.sec_store_id;

                    otemp.systemID = i.system_id;
                    otemp.RefreshCost = i.refresh_cost.ToString();
                    otemp.RefreshMax = i.refresh_max;
                    otemp.IsShowBtn = i.is_show_btn == 1 ? true : false;
                    otemp.IsShowRefeshTime = i.is_show_refresh_time == 1 ? true : false;
                    oStoreTask.money = int.Parse(i.money);
                    oStoreTask.secStoreIDList.Add(otemp);

                    if (i.item_infos != null)
                    {
                        // An existing item list for the sub-shop is cleared and refilled, so a
                        // repeated push replaces rather than appends.
                        if (storeItemDic.ContainsKey(i.sec_store_id))
                        {
                            storeItemDic[i.sec_store_id].Clear();
                        }
                        else
                        {
                            storeItemDic[i.sec_store_id] = new List<StrucCTblStore>();
                        }
                        foreach (var j in i.item_infos)
                        {
                            StrucCTblStore Item = new StrucCTblStore();
                            Item.m_nStoreID = i.sec_store_id;
                            Item.m_strStoreName = conf.store_name;
                            Item.m_strGridID = j.grid_id;
                            // Every row carries the item count of its sub-shop, e.g. a sub-shop
                            // with 8 items gives each of its 8 rows m_nMount 8.
                            Item.m_nMount = i.item_infos.Count;
                            Item.m_nSystemID = conf.system_id;
                            Item.m_nIsShow = 1;
                            Item.m_nItemID = j.item_id;
                            Item.m_strDesc = j.desc;
                            Item.m_nItemCount = j.item_count;
                            Item.m_nMinLevel = j.min_level;
                            Item.m_nMaxLevel = j.max_level;
                            Item.m_nMinRouse = j.min_rouse;
                            Item.m_nMaxRouse = j.max_rouse;
                            Item.m_nProp = j.prop;
                            Item.m_nMaxBuyCount = j.max_buy_count;
                            Item.m_nBuyType = j.buy_type;
                            Item.m_nOriginPrice = j.origin_price;
                            Item.m_nBuyPrice = j.buy_price;
                            Item.m_nDiscount = j.discount;
                            Item.m_strBuyLimit = j.buy_limit;
                            storeItemDic[i.sec_store_id].Add(Item);

                        }
                    }
                }
            }

            // Replaces any table or campaign group with the same id.
            storeTaskDic[oStoreTask.storeID] = oStoreTask;
            return oStoreTask;
        }

        //获得商店列表
        public List<StrucCTblStore> GetStoreList(int storeId, bool bActivity)
        {
            if (bActivity)
            {
                // Null when no campaign items were received for that id.
                return storeItemDic.ContainsKey(storeId) ? storeItemDic[storeId] : null;
            }
            else
            {
                return tablemgr.Instance.g_oTblStore.Get(storeId);
            }
        }

        private void SortDict()
        {
            // Rebuilds the id index from the sorted list; with duplicate ids the later list
            // element wins.
            m_dictStore.Clear();
            for (int i = 0; i < m_listStore.Count; i++)
            {
                m_dictStore[m_listStore[i].storeID] = m_listStore[i];
            }
        }

        public StoreData GetStoreData(int storeID)
        {
            StoreData storeData = null;
            // Table shops are checked first. Otherwise the first sub-shop with this id found in
            // any group yields a new StoreData on each call, named after its group, visible, with
            // sortID 1. Returns null if neither matches.
            if (m_dictStore.TryGetValue(storeID, out storeData))
            {
                return storeData;
            }
            else
            {
                bool isFind = false;
                foreach (var item in storeTaskDic)
                {
                    if (item.Value.secStoreIDList != null)
                    {
                        foreach (var temp in item.Value.secStoreIDList)
                        {
                            if (temp.secStoreID == storeID)
                            {
                                storeData = new StoreData();
                                storeData.storeID = temp.secStoreID;
                                storeData.storeName = item.Value.storeName;
                                storeData.sortID = 1;
                                storeData.bIsShow = true;
                                storeData.systemID = temp.systemID;
                                isFind = true;
                                break;
                            }
                        }

                        if (isFind)
                        {
                            break;
                        }
                    }

                }

                return storeData;
            }
        }

        public override void Clear()
        {
            // Only the login flag and runtime shop info are reset; table and campaign data stay.
            bFirstLogin = true;
            DictStore.Clear();
        }

        /// <summary>
        /// 获取商店
        /// </summary>
        /// <param name="store_id">商店ID</param>
        public Store_Info GetStoreInfo(int store_id)
        {
            if (DictStore.ContainsKey(store_id)) { return DictStore[store_id]; }
            return null;
        }

        /// <summary>
        /// 获取指定配置的商店数据
        /// </summary>
        public List<Store_Item> StoreInfosFilter(Store_Info info, int filterID, bool filterClose)
        {
            List<Store_Item> listInfos = new List<Store_Item>();

            if (info != null)
            {
                Store_Item storeItem;
                for (int i = 0; i < info.store_item_list.Count; i++)
                {
                    storeItem = info.store_item_list[i];
                    // filterClose true returns every item, ignoring filterID.
                    if (filterClose || storeItem.GetFilterID() == filterID)
                    {
                        listInfos.Add(storeItem);
                    }
                }
            }

            return listInfos;
        }

        /// <summary>
        /// 更新商店
        /// </summary>
        /// <param name="data">更新数据</param>
        public void UpdateData(List<protocol.StoreInfo> data)
        {
            if (data == null) return;

            for (int i = 0; i < data.Count; i++)
            {
                int store_id = data[i].store_id;
                // Existing entries are updated in place; new ones are built by Store_Info.AddData
                // and keyed by the store_id it sets.
                if (DictStore.ContainsKey(store_id))
                {
                    DictStore[store_id].UpdateData(data[i]);
                }
                else
                {
                    Store_Info info = new Store_Info();
                    Store_Info.AddData(data[i], out info);
                    DictStore.Add(info.store_id, info);
                }
            }
        }

        public int GetRemainTimeSeconds(long serverTime)
        {
            // Seconds from the server time to 23:59:59 on the last day of the same month. For
            // example, 30 April at 22:59:59 gives 3600, and any fraction of a second is truncated
            // by the cast.
            DateTime tempDataTime = TimeUtil.ConvertIntDateTime(serverTime);
            int days = DateTime.DaysInMonth(tempDataTime.Year, tempDataTime.Month);
            DateTime finalDataTime = new DateTime(tempDataTime.Year, tempDataTime.Month, days, 23, 59, 59);
            TimeSpan span = finalDataTime.Subtract(tempDataTime);
            return (Int32)span.TotalSeconds;
        }

        private BagModelData bagModel
        {
            get
            {
                // Fetched once and cached, so a later change of ModelLayer's bagModel is not
                // picked up.
                if (m_bagModel == null) m_bagModel = ModelLayer.Instance.bagModel;

                return m_bagModel;
            }
        }
    }
}
