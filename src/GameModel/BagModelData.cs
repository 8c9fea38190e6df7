/*
 * Holds the client's copy of the player's bag and answers queries about it. Server responses fill
 * per-category dictionaries keyed by guid, with matching lists kept for display. UpdateStuffData
 * routes each item by its item-table type to a per-category updater. Each updater adds new
 * entries, applies count deltas, or overwrites entries in place. Some updates send follow-up
 * requests: auto-opening chests, using buddy tickets or fashion cards, and re-fetching master
 * items; the callbacks report results to the UI through Messenger broadcasts. Initialize must run
 * first because it creates every collection. Clear empties the item collections but leaves the
 * equipment dictionaries as they are.
 */
using GameData;
using System;
using System.Collections.Generic;
using Tableload;
using UnityEngine;
using JalreRia;
using Global;
using protocol;
using ProtoBuf;
using net.Controller;

namespace GameModel
{
    /// <summary>
    /// Inventory model that plugs into the model layer through the Initialize and Clear overrides;
    /// it reaches player, master, wing, accessory and tryout data through the private properties at
    /// the end of the class.
    /// </summary>
    public class BagModelData : ModelData
    {
        #region items
        /// <summary>
        /// Filled by UpdateGateData, keyed by each GateItemInfo's item_guid and mirrored in
        /// listCopyItems. SetNewState, SetTalentLv, SetStarLv and GetCopyItem look it up with
        /// whatever int they are given.
        /// </summary>
        public Dictionary<long, UICopyItem> dictGateItem;
        /// <summary>
        /// Filled by UpdateFashionData, keyed by template_id while entries are added or removed;
        /// the ItemSort call at the end of that method rebuilds it keyed by each item's guid.
        /// </summary>
        public Dictionary<long, FashionData> dictFashionData;
        /// <summary>
        /// Keyed by item_guid and mirrored in listStones; both are kept in step by
        /// UpdateOneMasterStone.
        /// </summary>
        public Dictionary<long, MasterStoneData> dicMasterStones;
        /// <summary>
        /// Each list mirrors a dictionary for display and is kept sorted when entries are added.
        /// listOtherItems gets StuffData from UpdateOneStuff, UpdateOneEquipMateral and
        /// UpdateLotteryGift. listEntityFrag takes both entity and fashion fragments. listCopyItems
        /// mirrors dictGateItem.
        /// </summary>
        public List<ItemData> listOtherItems;
        public List<ItemData> listStones;
        public List<ItemData> listJewelry;
        public List<ItemData> listFightSoul;
        public List<ItemData> listEntityFrag;
        public List<ItemData> listJewelryFrag;
        public List<ItemData> listCopyItems;
        public List<ItemData> listRune;
        public List<ItemData> listRuneFrag;
        public List<ItemData> listLotteryGift;
        public List<ItemData> listDemonItem;
        public List<ItemData> listFivePearl;
        /// <summary>
        /// Header items, one entry per m_nItemID; UpdateHeaderItem checks for an existing entry
        /// before adding.
        /// </summary>
        public List<ItemData> m_listHeader;
        public MasterFightSoulData fightSoulChosenTemp;
        public bool isFightSoulLevelHigh;

        /// <summary>
        /// Created in Initialize and left as they are by Clear.
        /// </summary>
        public Dictionary<long, EquipData> dicAllEquip = null; //全部装备
        public Dictionary<long, EquipData> matrixEquipDic = null;//己方八格
        public Dictionary<long, EquipData> patentEquipDict = null;//军衔装备
        public Dictionary<long, EquipData> otherMatrixEquipDic = null;//敌方八格(使用时需要更新)
        public Dictionary<long, FragData> dictAllFrag = null;// all fragData
        public Dictionary<long, EternalData> dictAllEternal = null;//all eternalData

        private List<UICopyItem> m_listPlayerEquipCopyItem = null;
        private List<UICopyItem> m_listAllMagicCopyItem = null;
        private List<UICopyItem> m_listCopyItemByUIType = null;

        /// <summary>
        /// dictAllStuff is shared by several categories: props, rune fragments, demon items,
        /// equipment materials, entity fragments and lottery gifts. All are keyed by item_guid, and
        /// the routing in UpdateStuffData decides which list also holds an entry. Pearls, runes,
        /// jewelry and jewelry fragments have dictionaries of their own. dictHeader is keyed by
        /// template ID rather than guid.
        /// </summary>
        public Dictionary<long, MasterJewelryData> dictJewelry = null; //仙家珍宝
        public Dictionary<long, StuffData> dictAllStuff = null;        //道具
        public Dictionary<long, StuffData> dictAlJewelryFrag = null;   //珍宝碎片
        public Dictionary<long, RuneData> dictRune = null;             //符文
        public Dictionary<long, StuffData> dictPearl = null;           //七星神珠
        public Dictionary<int, HeaderTemplate> dictHeader = null;      //头像框

        /// <summary>
        /// Set by SetItemLanguage from DataLayer's LanguageXmlData; GetTypeName reads ItemLanDic.
        /// </summary>
        public Dictionary<string, string> ItemLanDic = null;// set name & tip
        public Dictionary<string, string> EquipLanDic = null; // equip limit lan
        public Dictionary<string, string> ActivityLanDic = null; // net errorcode lan

        //skybox item show
        public long showEntityNetId = 0;//模型测试

        //face item
        public int equipPos = 0;

        //dialog box
        public bool bShowDialogToggle = false;
        /// <summary>
        /// Backing field for ShowItemView; OnResUseBuddyItem saves and restores it around its own
        /// changes.
        /// </summary>
        private bool m_showItemView = true;
        public bool ShowItemView
        {
            get => m_showItemView;
            set => m_showItemView = value;
        }
        /// <summary>
        /// When true, each reward in OnResUseBuddyItem is broadcast as ShowItemView; when false, as
        /// GotItemOrHeroBubbleCue.
        /// </summary>
        public bool isForceShowItemView = false;

        public bool isPlayGetItemAudio = true;    //默认播放

        /// <summary>
        /// Starts false and is set to true at the end of every non-empty UpdateStuffData call. The
        /// first batch therefore never auto-opens lottery gifts; later change batches can.
        /// </summary>
        public bool bAutoOpenChestFlag = false;

        /// <summary>
        /// UpdateDataFashion turns this off while a full fashion list loads, so entries added
        /// during that load do not each open UIFashionShowCtrl.
        /// </summary>
        public bool isShowNewFashionView = true;
        /// <summary>
        /// Written by FindStoneCompose. dicCompose maps a lower-tier stone's template ID to the
        /// amount of it a one-key compose would consume; isCanOneKeyCompose says whether the chain
        /// ended with enough material.
        /// </summary>
        public bool isCanOneKeyCompose = false;//魔晶合成
        public Dictionary<int, long> dicCompose = new Dictionary<int, long>();

        /// <summary>
        /// Set from ShowItemView in UseBuddyTicket and reassigned in OnResUseBuddyItem before it
        /// decides whether to broadcast rewards.
        /// </summary>
        bool cacheShowItemView = true;
        #endregion

        #region api
        /// <summary>
        /// Creates every collection the other methods dereference, so it must run before Clear, any
        /// Update method or any query. It finishes by binding the language dictionaries and always
        /// returns true.
        /// </summary>
        public override bool Initialize()
        {
            m_listPlayerEquipCopyItem = new List<UICopyItem>();
            m_listAllMagicCopyItem = new List<UICopyItem>();
            m_listCopyItemByUIType = new List<UICopyItem>();
            dicAllEquip = new Dictionary<long, EquipData>();
            matrixEquipDic = new Dictionary<long, EquipData>();
            patentEquipDict = new Dictionary<long, EquipData>();
            otherMatrixEquipDic = new Dictionary<long, EquipData>();
            dictJewelry = new Dictionary<long, MasterJewelryData>();
            dictAllStuff = new Dictionary<long, StuffData>();
            dictAllFrag = new Dictionary<long, FragData>();
            dictAllEternal = new Dictionary<long, EternalData>();
            dictGateItem = new Dictionary<long, UICopyItem>();
            dictFashionData = new Dictionary<long, FashionData>();
            dictAlJewelryFrag = new Dictionary<long, StuffData>();
            dicMasterStones = new Dictionary<long, MasterStoneData>();
            dictRune = new Dictionary<long, RuneData>();
            dictPearl = new Dictionary<long, StuffData>();
            dictHeader = new Dictionary<int, HeaderTemplate>();
            listEntityFrag = new List<ItemData>();
            listOtherItems = new List<ItemData>();
            m_listHeader = new List<ItemData>();
            listStones = new List<ItemData>();
            listCopyItems = new List<ItemData>();
            listJewelry = new List<ItemData>();
            listJewelryFrag = new List<ItemData>();
            listFightSoul = new List<ItemData>();
            listRune = new List<ItemData>();
            listFivePearl = new List<ItemData>();
            listRuneFrag = new List<ItemData>();
            listLotteryGift = new List<ItemData>();
            listDemonItem = new List<ItemData>();
            SetItemLanguage();
            return true;
        }
        /// <summary>
        /// Empties the item dictionaries and lists and resets the dialog toggle. The equipment
        /// dictionaries, dicCompose, the base level and exp, and the language dictionaries keep
        /// their contents.
        /// </summary>
        public override void Clear()
        {
            dictJewelry.Clear();
            dictAllStuff.Clear();
            dictGateItem.Clear();
            dictFashionData.Clear();
            dicMasterStones.Clear();
            dictAlJewelryFrag.Clear();
            dictRune.Clear();
            dictPearl.Clear();
            dictHeader.Clear();
            listEntityFrag.Clear();
            listOtherItems.Clear();
            listStones.Clear();
            listCopyItems.Clear();
            listJewelry.Clear();
            listJewelryFrag.Clear();
            listFightSoul.Clear();
            listFivePearl.Clear();
            m_listHeader.Clear();
            listRune.Clear();
            listRuneFrag.Clear();
            listLotteryGift.Clear();
            listDemonItem.Clear();
            bShowDialogToggle = false;
        }
        /// <summary>
        /// Linear scan over the held stones, matching each one's template nType. Returns a new
        /// list, empty when nothing matches.
        /// </summary>
        public List<MasterStoneData> GetMasterStoneListByType(int type)
        {
            List<MasterStoneData> dicTmp = new List<MasterStoneData>();
            foreach (var item in dicMasterStones)
            {
                if (item.Value.m_Template.nType == type)
                    dicTmp.Add(item.Value);
            }
            return dicTmp;
        }
        /// <summary>
        /// Linear scan comparing each held stone's template ID. Returns the first match in
        /// enumeration order, or null when the player holds none of that stone.
        /// </summary>
        public MasterStoneData GetMasterStoneDataById(int templateID)
        {
            foreach (var item in dicMasterStones)
            {
                if (item.Value.m_nItemID == templateID)
                    return item.Value;
            }
            return null;
        }

        #endregion

        #region	Net
        // 更新通关信息
        public void UpdateDataGate(C2SGetGateInfoResponse gateResponse)
        {
            // Full reload of gate items: the dictionary is emptied, then every item goes through
            // UpdateGateData with bChange false, so each is added fresh. SetBaseLvExp runs after
            // SetBaseLevel and sets the level again from the exp table. The final copyItemBaseLv
            // therefore comes from gateResponse.exp, not gateResponse.level.
            if (null != gateResponse)
            {
                dictGateItem.Clear();
                List<GateItemInfo> list = gateResponse.gatelist;
                UpdateGateData(list);
                SetBaseLevel(gateResponse.level);
                SetBaseLvExp(gateResponse.exp);
            }
        }

        //道具
        public void UpdateDataProp(C2SGetPropInfoResponse propRespinse)
        {
            // Full reload of props: dictAllStuff is emptied first, so every item in the response
            // takes the add path of its category updater rather than the delta path.
            if (null != propRespinse)
            {
                dictAllStuff.Clear();
                List<ItemInfo> list = propRespinse.proplist;
                UpdateStuffData(list);
            }
        }

        //珍宝
        public void UpdateDataJewelry(C2SGetJewelryInfoResponse jewelryResponse)
        {
            // Emptied first because UpdateJewelryData inserts with Dictionary.Add, which throws
            // ArgumentException on a guid that is already present.
            if (null != jewelryResponse)
            {
                dictJewelry.Clear();
                List<JewelryInfo> list = jewelryResponse.jewelrylist;
                UpdateJewelryData(list);
            }
        }

        /// <summary>
        /// 更新装饰品数据
        /// </summary>
        /// <param name="fashionResponse"></param>
        public void UpdateDataFashion(C2SGetFashionInfoResponse fashionResponse)
        {
            // The flag goes back to true after the load, not to whatever value it had before the
            // call.
            if (null != fashionResponse)
            {
                isShowNewFashionView = false;
                dictFashionData.Clear();
                List<FashionInfo> list = fashionResponse.fashionlist;
                UpdateFashionData(list);
                isShowNewFashionView = true;
            }
        }

        /// <summary>
        /// 更新饰品
        /// </summary>
        /// <param name="accessoryResponse"></param>
        public void UpdateDataAccessory(C2SGetAccessoryInfoResponse accessoryResponse)
        {
            // The accessory list is replaced first, then the daily refine and smelt counters are
            // set. AddAttrToMasterAttr runs last, after the list and counters are in place.
            if (null != accessoryResponse)
            {
                List<AccessoryInfo> list = accessoryResponse.accessorylist;
                accessoryModuleData.GetAllAccessory(list);
                accessoryModuleData.UpdateTodayRefineTimes(accessoryResponse.today_refines);
                accessoryModuleData.UpdateTodayCastTimes(accessoryResponse.today_smelts);
                accessoryModuleData.AddAttrToMasterAttr(masterModel);
            }
        }

        /// <summary>
        /// 更新羽翼信息
        /// </summary>
        /// <param name="wingResponse"></param>
        public void UpdateDataWing(C2SGetWingInfoResponse wingResponse)
        {
            // Wing ownership lives in the wing model; this only forwards the list.
            if (null != wingResponse)
            {
                wingModle.GetAllWings(wingResponse.winglist);
            }
        }

        //强化基础等级
        public int copyItemBaseLv { get; private set; }
        /// <summary>
        /// Stores the level and writes it into intensify_level of every gate item currently held.
        /// </summary>
        public void SetBaseLevel(int lv)
        {
            copyItemBaseLv = lv;
            SetCopyItemLevel(lv);
        }
        //通关经验
        public long copyItemBaseLvExp { get; private set; }
        /// <summary>
        /// Stores the exp, derives the level from the gate-item table, and applies that level
        /// through SetBaseLevel.
        /// </summary>
        public void SetBaseLvExp(long exp)
        {
            copyItemBaseLvExp = exp;
            SetBaseLevel(GetBaseLvByExp(exp));
        }
        //等级经验关系
        public int GetBaseLvByExp(long exp)
        {
            // Walks the table in enumeration order while _id tracks the key of the next row: on
            // the k-th entry _id is k+1. Rows 1:{lv1, exp 0}, 2:{lv2, exp 100}, 3:{lv3, exp 300}
            // give lv2 for exp 150, because 100 <= 150 < 300. Exp 500 reaches the last row, finds
            // no key 4 and returns lv3. An empty table returns 1. The pairing only lines up when
            // the table enumerates keys 1, 2, 3, ... in order.
            int _lv = 1;
            int _id = 1;
            Dictionary<int, StrucCTblGateitemPandect> _table = tablemgr.Instance.g_oTblGateitemPandect.m_hTblGateitemPandect;
            var enumerator = _table.GetEnumerator();
            while (enumerator.MoveNext())
            {
                _id++;
                if (!_table.ContainsKey(_id))
                {
                    _lv = enumerator.Current.Value.m_nLevel;
                    break;
                }
                if (exp >= enumerator.Current.Value.m_nExp && exp < _table[_id].m_nExp)
                {
                    _lv = enumerator.Current.Value.m_nLevel;
                    break;
                }
            }
            return _lv;
        }

        /// <summary>
        /// Passes 0 to clear the item's new flag; an ID with no entry is ignored.
        /// </summary>
        public void SetNewState(int id)
        {
            UICopyItem _item;
            dictGateItem.TryGetValue(id, out _item);
            if (null != _item)
            {
                _item.SetNewState(0);
            }
        }

        /// <summary>
        /// Sets one talent's level on the gate item; an unknown ID is ignored.
        /// </summary>
        public void SetTalentLv(int tempId, int talentID, int lv)
        {
            UICopyItem item;
            dictGateItem.TryGetValue(tempId, out item);
            if (null != item)
            {
                item.SetTalentLv(talentID, lv);
            }
        }

        /// <summary>
        /// Sets the star level directly on the gate item; an unknown ID is ignored.
        /// </summary>
        public void SetStarLv(int tempID, int lv)
        {
            UICopyItem _item;
            dictGateItem.TryGetValue(tempID, out _item);
            if (null != _item) _item.star_level = lv;
        }

        //单个符文碎片数据
        private void UpdateOneRuneFrag(ItemInfo item, bool bChange)
        {
            // Common pattern for the per-category updaters. When bChange is true, item.count is a
            // delta: a count of 5 with delta -5 reaches 0, and the entry leaves both the
            // dictionary and the list. When bChange is false, the entry is overwritten through
            // UpdateData and kept even at count 0. An unknown guid is always added, whatever
            // bChange is, and the list is re-sorted. Removals leave the remaining order as it was.
            StuffData _data;
            dictAllStuff.TryGetValue(item.item_guid, out _data);
            if (null != _data)
            {
                if (bChange)
                {
                    _data.count += item.count;
                    if (_data.count <= 0)
                    {
                        dictAllStuff.Remove(item.item_guid);
                        listRuneFrag.Remove(_data);
                    }
                }
                else _data.UpdateData(item);
            }
            else
            {
                StuffData.AddData(item, out _data);
                dictAllStuff.Add(_data.guid, _data);
                listRuneFrag.Add(_data);
                ItemListSort(listRuneFrag);
            }
        }
        //更新头像物品数据
        private void UpdateHeaderItem(ItemInfo item, bool bChange)
        {
            // Builds a fresh ItemData from the message on every call and overwrites dictHeader for
            // the template.
            ItemData _data;
            HeaderData headerData = DataLayer.Instance.headerData;
            HeaderData.UpdateItemData(item, out _data);
            HeaderTemplate headerTemplate = headerData.GetTemplateDataByID(item.template_id);
            dictHeader[item.template_id] = headerTemplate;
            // Adds the item only when no entry with the same m_nItemID is in m_listHeader. This
            // method never removes header items, even when the count drops.
            bool isadd = true;
            foreach (var ite in m_listHeader)
            {
                if (ite.m_nItemID == _data.m_nItemID)
                {
                    isadd = false;
                }
            }
            if (isadd)
            {
                m_listHeader.Add(_data);
            }

            // Only incremental changes notify listeners and mark the item for a reminder; a full
            // load does neither.
            if (bChange)
            {
                Messenger.Broadcast(DgMsgID.BagItem_StuffChange);
                Messenger.Broadcast(DgMsgID.AddHeaderItem);
                _data.m_bisRemind = true;
            }
            ItemListSort(m_listHeader);
        }

        //更新魔晶石物品数据
        private void UpdateDemonItem(ItemInfo item, bool bChange)
        {
            // Same delta, overwrite and add rules as UpdateOneRuneFrag; the entry lives in
            // dictAllStuff and is listed in listDemonItem.
            StuffData _data;
            dictAllStuff.TryGetValue(item.item_guid, out _data);
            if (null != _data)
            {
                if (bChange)
                {
                    _data.count += item.count;
                    if (_data.count <= 0)
                    {
                        dictAllStuff.Remove(item.item_guid);
                        listDemonItem.Remove(_data);
                    }
                }
                else _data.UpdateData(item);
            }
            else
            {
                StuffData.AddData(item, out _data);
                dictAllStuff.Add(_data.guid, _data);
                listDemonItem.Add(_data);
                ItemListSort(listDemonItem);
            }
        }

        //单个符文数据
        private void UpdateOneRune(ItemInfo item, bool bChange)
        {
            // Same rules as UpdateOneRuneFrag, but runes are RuneData held in their own dictRune
            // and listRune.
            RuneData _data;
            dictRune.TryGetValue(item.item_guid, out _data);
            if (null != _data)
            {
                if (bChange)
                {
                    _data.count += item.count;
                    if (_data.count <= 0)
                    {
                        dictRune.Remove(item.item_guid);
                        listRune.Remove(_data);
                    }
                }
                else _data.UpdateData(item);
            }
            else
            {
                RuneData.AddData(item, out _data);
                dictRune.Add(_data.guid, _data);
                listRune.Add(_data);
                ItemListSort(listRune);
            }
        }

        //七星神珠列表
        private void UpdateOneFivePearl(ItemInfo item, bool bChange)
        {
            // Same rules as UpdateOneRuneFrag; pearls have their own dictPearl, so
            // GetItemDataByItemId finds them but GetItemDataByGuid does not.
            StuffData _data;
            dictPearl.TryGetValue(item.item_guid, out _data);
            if (null != _data)
            {
                if (bChange)
                {
                    _data.count += item.count;

                    if (_data.count <= 0)
                    {
                        dictPearl.Remove(item.item_guid);
                        listFivePearl.Remove(_data);
                    }
                }
                else _data.UpdateData(item);
            }
            else
            {
                StuffData.AddData(item, out _data);
                dictPearl.Add(_data.guid, _data);
                listFivePearl.Add(_data);
                ItemListSort(listFivePearl);
            }
        }

        //魔晶石列表
        private void UpdateOneMasterStone(ItemInfo item, bool bChange)
        {
            // Same rules as UpdateOneRuneFrag, using MasterStoneData in dicMasterStones and
            // listStones. These are the stones FindStoneCompose and GetMasterStone* read.
            MasterStoneData _data;
            dicMasterStones.TryGetValue(item.item_guid, out _data);
            if (null != _data)
            {
                if (bChange)
                {
                    _data.count += item.count;

                    if (_data.count <= 0)
                    {
                        dicMasterStones.Remove(item.item_guid);
                        listStones.Remove(_data);
                    }
                }
                else _data.UpdateData(item);
            }
            else
            {
                MasterStoneData.AddData(item, out _data);
                dicMasterStones.Add(_data.guid, _data);
                listStones.Add(_data);
                ItemListSort(listStones);
            }
        }

        //珍宝碎片列表
        private void UpdateOneJewelryFrag(ItemInfo item, bool bChange)
        {
            // Same rules as UpdateOneRuneFrag; jewelry fragments have their own dictAlJewelryFrag
            // and listJewelryFrag.
            StuffData _data;
            dictAlJewelryFrag.TryGetValue(item.item_guid, out _data);
            if (null != _data)
            {
                if (bChange)
                {
                    _data.count += item.count;

                    if (_data.count <= 0)
                    {
                        dictAlJewelryFrag.Remove(item.item_guid);
                        listJewelryFrag.Remove(_data);
                    }
                }
                else _data.UpdateData(item);
            }
            else
            {
                StuffData.AddData(item, out _data);
                dictAlJewelryFrag.Add(_data.guid, _data);
                listJewelryFrag.Add(_data);
                ItemListSort(listJewelryFrag);
            }
        }

        //单个装备材料数据 类型27
        private void UpdateOneEquipMateral(ItemInfo item, bool bChange)
        {
            // Same rules as UpdateOneRuneFrag; equipment materials share dictAllStuff and are
            // listed in listOtherItems alongside general props.
            StuffData _data;
            dictAllStuff.TryGetValue(item.item_guid, out _data);
            if (null != _data)
            {
                if (bChange)
                {
                    _data.count += item.count;

                    if (_data.count <= 0)
                    {
                        dictAllStuff.Remove(item.item_guid);
                        listOtherItems.Remove(_data);
                    }
                }
                else _data.UpdateData(item);
            }
            else
            {
                StuffData.AddData(item, out _data);
                dictAllStuff.Add(_data.guid, _data);
                listOtherItems.Add(_data);
                ItemListSort(listOtherItems);
            }
        }

        //碎片
        private void UpdateOneEntityFrag(ItemInfo item, bool bChange)
        {
            // Same rules as UpdateOneRuneFrag; UpdateStuffData also routes fashion fragments here,
            // so listEntityFrag mixes entity and fashion fragments.
            StuffData _data;
            dictAllStuff.TryGetValue(item.item_guid, out _data);
            if (null != _data)
            {
                if (bChange)
                {
                    _data.count += item.count;

                    if (_data.count <= 0)
                    {
                        dictAllStuff.Remove(item.item_guid);
                        listEntityFrag.Remove(_data);
                    }
                }
                else _data.UpdateData(item);
            }
            else
            {
                StuffData.AddData(item, out _data);
                dictAllStuff.Add(_data.guid, _data);
                listEntityFrag.Add(_data);
                ItemListSort(listEntityFrag);  // 此处进行数据的整理。
            }
        }

        //单个道具数据
        private StuffData UpdateOneStuff(ItemInfo item, bool bChange)
        {
            // Same rules as UpdateOneRuneFrag, except a newly added entry does not re-sort
            // listOtherItems. The entry is returned even when the delta has just removed it.
            // Callers that act on it check the incoming count themselves.
            StuffData _data;
            dictAllStuff.TryGetValue(item.item_guid, out _data);
            if (null != _data)
            {
                if (bChange)
                {
                    _data.count += item.count;

                    if (_data.count <= 0)
                    {
                        dictAllStuff.Remove(item.item_guid);
                        listOtherItems.Remove(_data);
                    }
                }
                else _data.UpdateData(item);
            }
            else
            {
                StuffData.AddData(item, out _data);
                dictAllStuff.Add(_data.guid, _data);
                listOtherItems.Add(_data);
            }
            return _data;
        }

        //宝箱列表
        public StuffData UpdateLotteryGift(ItemInfo item, bool bChange)
        {
            // Lottery gifts appear in both listLotteryGift and listOtherItems and are removed from
            // both together. A new gift is flagged for a reminder, and only listLotteryGift is
            // re-sorted. The entry is returned for UpdateStuffData's auto-open check.
            StuffData _data;
            dictAllStuff.TryGetValue(item.item_guid, out _data);
            if (null != _data)
            {
                if (bChange)
                {
                    _data.count += item.count;
                    if (_data.count <= 0)
                    {
                        dictAllStuff.Remove(item.item_guid);
                        listLotteryGift.Remove(_data);
                        listOtherItems.Remove(_data);
                    }
                }
                else _data.UpdateData(item);
            }
            else
            {
                StuffData.AddData(item, out _data);
                dictAllStuff.Add(_data.guid, _data);
                _data.m_bisRemind = true;
                listLotteryGift.Add(_data);
                ItemListSort(listLotteryGift);
                listOtherItems.Add(_data);
            }
            return _data;
        }

        //珍宝：全部更新
        public void UpdatePutJewelryChangeData(List<JewelryInfo> jewelryList, object[] obj)
        {
            // Applies equip and unequip results for jewelry already in dictJewelry; unknown guids
            // are skipped. obj must hold a bool, a TipsSource and an int, in that order. A wrong
            // type or a shorter array throws on the casts below.
            if (null == jewelryList || jewelryList.Count <= 0) return;
            if (null == obj) return;

            bool ret = (bool)obj[0];
            TipsSource tipsSource = (TipsSource)obj[1];
            int amulet_id = (int)obj[2];

            MasterJewelryData _data = null;
            for (int i = 0; i < jewelryList.Count; i++)
            {
                dictJewelry.TryGetValue(jewelryList[i].jewelry_guid, out _data);
                if (null == _data)
                {
                    continue;
                }
                // Status 1 means equipped and status above 100 means placed on the karma shelf.
                // Either way the jewelry leaves the bag list.
                if (jewelryList[i].status == 1 || jewelryList[i].status > 100)
                {
                    _data.UpdateJewelryData(jewelryList[i]);

                    if (listJewelry.Contains(_data))
                    {
                        listJewelry.Remove(_data);
                    }
                    // 在用
                    if (jewelryList[i].status == 1)
                    {
                        masterModel.m_DictMasterJewelry[_data.m_Template.nJewelryPos] = _data;
                        if (!masterModel.m_MasterJewelrylist.Contains(_data))
                        {
                            masterModel.m_MasterJewelrylist.Add(_data);
                        }
                    }
                    // 在异宝奇人处
                    if (jewelryList[i].status > 100 && tipsSource == TipsSource.OddJewelPanel)
                    {
                        // The shelf slot is the status modulo 100, so status 103 fills slot 3. The
                        // value is read from nStatus after UpdateJewelryData has run.
                        masterModel.m_DictKarmaShelf[_data.nStatus % 100] = _data;
                    }
                }
                else if (jewelryList[i].status == -1)//取下
                {
                    //已镶嵌的珍宝升级需要清除有凤的属性
                    masterModel.ClearJewelryYFInfo(_data);

                    _data.UpdateJewelryData(jewelryList[i]);
                    listJewelry.Add(_data);
                    if (masterModel.m_MasterJewelrylist.Contains(_data))
                    {
                        masterModel.m_MasterJewelrylist.Remove(_data);
                    }

                    // ret表示脱下物件是否要放入包裹
                    // ret == true 脱下的珍宝放入包裹
                    // ret == false 脱下的珍宝直接替换
                    if (!ret)
                    {
                        // When ret is false, the slot the jewelry came from is emptied, chosen by
                        // the panel that sent the request. When ret is true, the slot is left for
                        // the replacement to fill.
                        if (tipsSource == TipsSource.MasterPanel)
                        {
                            masterModel.m_DictMasterJewelry[_data.m_Template.nJewelryPos] = null;
                        }
                        else if (tipsSource == TipsSource.OddJewelPanel)
                        {
                            masterModel.m_DictKarmaShelf[amulet_id % 100] = null;
                        }
                    }
                }
            }
            // Runs once after the whole batch: refresh the equipped jewelry info, clear the
            // jewelry attributes, then recompute them.
            masterModel.UpdateAllJewelryInfo();
            masterModel.ClearJewelryAttr();
            masterModel.UpdateMaterJewelryAttr();
        }

        /// <summary>
        /// 更新一个珍宝
        /// </summary>
        /// <param name="jewelryInfo"></param>
        public void UpdateJewelryChangeData(JewelryInfo jewelryInfo)
        {
            // A new guid creates an entry, computes its attributes and fights, and puts it in the
            // bag list whatever its status. A known guid with count above zero is refreshed. A
            // count of zero or below removes it from dictJewelry and listJewelry only; the master
            // model's lists are not touched here.
            MasterJewelryData _data = null;
            dictJewelry.TryGetValue(jewelryInfo.jewelry_guid, out _data);
            if (null == _data)
            {
                //是一个新的装备
                MasterJewelryData.AddData(jewelryInfo, out _data);
                dictJewelry[jewelryInfo.jewelry_guid] = _data;
                //--计算珍宝属性
                _data.UpdateJewelryAttrAndFight();
                listJewelry.Add(_data);
            }
            else
            {
                if (jewelryInfo.count > 0)
                {
                    _data.UpdateJewelryData(jewelryInfo);
                    _data.UpdateJewelryAttrAndFight();
                }
                else
                {
                    dictJewelry.Remove(_data.guid);
                    listJewelry.Remove(_data);
                }
            }
        }

        /// <summary>
        /// 更新多个珍宝
        /// </summary>
        public void UpdateJewelryChangeData(List<JewelryInfo> jewelryList)
        {
            // Applies each entry in order through the single-item overload; null or empty input
            // does nothing.
            if (null == jewelryList || jewelryList.Count <= 0) return;
            for (int i = 0; i < jewelryList.Count; i++)
            {
                UpdateJewelryChangeData(jewelryList[i]);
            }
        }

        /// <summary>
        /// 更新珍宝数据
        /// </summary>
        /// <param name="jewelryList"></param>
        public void UpdateJewelryData(List<JewelryInfo> jewelryList)
        {
            // Builds every jewelry entry from scratch; dictJewelry must not already contain these
            // guids, since Add throws on a duplicate. Each entry is routed by status: equipped
            // (1), karma shelf (above 100, slot = status % 100) or bag (anything else).
            if (null == jewelryList || jewelryList.Count <= 0) return;

            MasterJewelryData _data = null;
            List<MasterJewelryData> _temp = new List<MasterJewelryData>();
            List<int> amuletIdList = new List<int>();
            for (int i = 0; i < jewelryList.Count; i++)
            {
                // m_nItemID is set before UpdateItemData, the same order GetDyItemData uses;
                // m_Template is read later for the slot position.
                _data = new MasterJewelryData();
                //设置猎魔使用该珍宝的位置号
                //模板结构
                _data.m_nItemID = jewelryList[i].template_id;
                _data.UpdateItemData(false);
                _data.guid = jewelryList[i].jewelry_guid;
                _data.nRefineLevel = jewelryList[i].refine_level;

                _data.nStatus = jewelryList[i].status;
                _data.nYf = jewelryList[i].yf_data;
                _data.count = jewelryList[i].count;

                //--在用
                if (_data.nStatus == 1)
                {
                    _temp.Add(_data);
                    amuletIdList.Add(_data.m_nItemID);
                }
                else if (_data.nStatus > 100)//异宝奇人处
                {
                    masterModel.m_DictKarmaShelf[_data.nStatus % 100] = _data;
                }
                else
                {
                    //--放置到背包容器中
                    listJewelry.Add(_data);
                }
                //--计算珍宝属性
                _data.UpdateJewelryAttrAndFight();
                dictJewelry.Add(jewelryList[i].jewelry_guid, _data);
            }

            // Ascending by slot position: positions 3 and 1 give a negative difference for (1, 3),
            // so slot 1 comes first.
            _temp.Sort((MasterJewelryData jd0, MasterJewelryData jd1) =>
            {
                return jd0.m_Template.nJewelryPos - jd1.m_Template.nJewelryPos;
            });
            for (int i = 0; i < _temp.Count; i++)
            {
                masterModel.m_DictMasterJewelry[_temp[i].m_Template.nJewelryPos] = _temp[i];
            }
            // Replaces the master model's equipped list with this new list rather than merging
            // into the old one.
            masterModel.m_MasterJewelrylist = _temp;
        }

        //更新道具数据
        public void UpdateStuffData(List<ItemInfo> arg, bool bChange = false)
        {
            // Routes each item by its item-table type; templates missing from the table are
            // skipped. When bChange is true, counts are deltas. Some types trigger side effects:
            // immediate use of buddy tickets and chests, tryout activation, or a single
            // master-item refresh after the loop. Accessory and wing fragments are forwarded to
            // their own models without the bChange flag.
            if (null == arg || arg.Count <= 0) return;
            StuffData stuffData1;
            bool showBuddyJH = false;
            for (int i = 0; i < arg.Count; i++)
            {
                if (!tablemgr.Instance.g_oTblItem.m_hTblItem.TryGetValue(arg[i].template_id, out var item)) continue;
                switch (item.m_nType)
                {
                    case (int)ItemType.Stone:
                        // Any stone change in an incremental batch triggers a single
                        // ReqAllMasterItem after the loop, however many stones changed.
                        UpdateOneMasterStone(arg[i], bChange);
                        if (bChange)
                        {
                            showBuddyJH = true;
                        }
                        break;
                    case (int)ItemType.EquipMaterial://装备材料 类型27
                        UpdateOneEquipMateral(arg[i], bChange);
                        break;
                    case (int)ItemType.GeneralEntityDebris:
                    case (int)ItemType.HeroEntityDebris:
                        UpdateOneEntityFrag(arg[i], bChange);//碎片
                        break;
                    case (int)ItemType.TrumpFragment:
                        stuffData1 = UpdateOneStuff(arg[i], bChange);
                        // Use-now tickets are consumed as soon as a positive delta arrives. The
                        // delta, not the total held, is the amount sent to the server.
                        if (stuffData1 != null && bChange && item.m_nUseNow == 1)
                        {
                            if (arg[i].count > 0)
                            {
                                long dataCount = (long)arg[i].count;
                                UseBuddyTicket(stuffData1, dataCount);
                            }

                        }
                        break;
                    case (int)ItemType.LotteryGift:
                        stuffData1 = UpdateLotteryGift(arg[i], bChange);
                        if (stuffData1 != null)
                        {
                            // Chests flagged use-now are opened with their whole held count, but
                            // only once bAutoOpenChestFlag has been set by an earlier batch.
                            if (bChange && item.m_nUseNow == 1)
                            {
                                if (bAutoOpenChestFlag)
                                {
                                    UseChest(stuffData1);
                                }
                            }
                        }
                        break;
                    case (int)ItemType.JewelryDebris://珍宝碎片道具
                        UpdateOneJewelryFrag(arg[i], bChange);
                        break;
                    case (int)ItemType.AccessoryFragment://装饰碎片道具
                        accessoryModuleData.UpdateAccessoryFragment(arg[i]);
                        break;
                    case (int)ItemType.Rune:
                        UpdateOneRune(arg[i], bChange);
                        break;
                    case (int)ItemType.Header:
                        UpdateHeaderItem(arg[i], bChange);
                        break;
                    case (int)ItemType.RuneDebris:
                        UpdateOneRuneFrag(arg[i], bChange);
                        break;
                    // OpenRune and Seraphim items are neither stored nor counted here.
                    case (int)ItemType.OpenRune:
                        break;
                    case (int)ItemType.Frag_Wing:
                        wingModle.UpdateWingFrag(arg[i]);
                        break;
                    case (int)ItemType.HookBuff://挂机buff数据
                        {
                            UpdateOneStuff(arg[i], bChange);
                            // A positive count of a hook buff item can complete a tryout of a gate
                            // item the player owns, so TryDecomposeCopyItemTryout checks for that.
                            if (null != arg[i] && arg[i].count > 0)
                            {
                                TryDecomposeCopyItemTryout(arg[i].template_id);
                            }
                        }
                        break;
                    case (int)ItemType.Seraphim://天使券
                        break;
                    case (int)ItemType.FashionFragment:
                        UpdateOneEntityFrag(arg[i], bChange);    //时装碎片
                        // A positive count of a fashion fragment may be a tryout card for a
                        // fashion the player already owns forever; TryUseFashionCard uses it
                        // straight away in that case.
                        if (null != arg[i] && arg[i].count > 0)
                        {
                            TryUseFashionCard(arg[i].template_id);
                        }
                        break;
                    case (int)ItemType.DemonItem:
                        UpdateDemonItem(arg[i], bChange);//魔晶
                        break;
                    case (int)ItemType.PearlItem:
                        UpdateOneFivePearl(arg[i], bChange);//神珠
                        break;
                    default:
                        UpdateOneStuff(arg[i], bChange);
                        break;
                }
            }
            // Set after the loop, so chests from the first batch stay closed; later batches may
            // open them.
            bAutoOpenChestFlag = true;
            // Rebuilds dictAllStuff in sorted order once per batch rather than once per item.
            ItemSort(dictAllStuff);
            if (showBuddyJH) ReqAllMasterItem();
        }

        /// <summary>
        /// 使用宝箱
        /// </summary>
        /// <param name="data"></param>
        private void UseChest(ItemData data)
        {
            // A count of zero or below sends nothing. The chest table is checked first, then the
            // drop-prize table; an item in neither is not used. Both requests ask to use the whole
            // held count.
            if (data.count <= 0) return;

            StrucCTblChest chest = tablemgr.Instance.g_oTblChest.Get(data.m_nItemID);

            if (chest != null)
            {
                C2SItemUseRequest stub = new C2SItemUseRequest();
                //设置道具物品GUID(GUID为0则按TEMPLATEID读取)
                if (data.guid == 0)
                {
                    stub.guid = (ulong)data.guid;
                }
                else
                {
                    stub.guid = (ulong)data.m_nItemID;
                }
                stub.template_id = data.m_nItemID;
                stub.count = (int)data.count; //传递使用道具个数
                RpcNet.stubItemS.UseItem(RpcNet.Instance.SetCallBack(OnResUseItem), stub);
            }
            else if (tablemgr.Instance.g_oTblDropPrize.Get(data.m_nItemID) is List<StrucCTblDropPrize> prizes &&
                        prizes.Count > 0)
            {
                // Unlike the chest branch, this request also carries item_guid.
                C2SItemUseRequest stub = new C2SItemUseRequest();
                //设置道具物品GUID(GUID为0则按TEMPLATEID读取)
                stub.item_guid = data.guid;
                if (data.guid == 0)
                {
                    stub.guid = (ulong)data.guid;
                }
                else
                {
                    stub.guid = (ulong)data.m_nItemID;
                }
                stub.template_id = data.m_nItemID;
                stub.count = (int)data.count; //传递使用道具个数
                RpcNet.stubItemS.UseItem(RpcNet.Instance.SetCallBack(OnResUseItem), stub);
            }

        }

        /// <summary>
        /// 使用宝箱回包
        /// </summary>
        private void OnResUseItem(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            // An error response shows its code as a tip and is logged, and a null response is only
            // logged; neither touches bag data. Cast failures or null fields inside the try are
            // logged and swallowed.
            if (null != errorStub)
            {
                Error error = (Error)errorStub;
                Messenger.Broadcast<string, object>(DgMsgID.UIMessageShow, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code.ToString() + " OnResUseItem " + error.info);
                return;
            }
            if (null == responseStub)
            {
                LSLog.LogError("C2SItemUseResponse responseStub==null");
                return;
            }

            C2SItemUseResponse response = null;
            try
            {
                response = (C2SItemUseResponse)responseStub;
                Messenger.Broadcast<PlayerProfile>(DgMsgID.MainCityUITopPlayerLevel, response.playerlevelchange.profile);
                // OpenBox is broadcast even when the reward list is empty; the item dialog opens
                // only for a non-empty list, with conversions passed as null when none are given.
                Messenger.Broadcast<List<PrizeShowItem>>(DgMsgID.OpenBox, response.prize_show_item);
                if (null != response.prize_show_item && response.prize_show_item.Count > 0)
                {
                    List<ConvertItem> tranItem = null;
                    if (null != response.prize_convert_item)
                    {
                        tranItem = response.prize_convert_item;
                    }
                    Messenger.Broadcast<string, object>(DgMsgID.UIMessageShow, ViewName.UE_Common_ItemDialogCtrl, new object[] { response.prize_show_item, tranItem, "text_Rewards" });
                }
            }
            catch (Exception ex)
            {
                LSLog.LogError(ex.Message);
                return;
            }
        }

        //魔晶递归合成算法
        private void FindStoneCompose(MasterStoneData data, long needNum)
        {
            // Recursively plans a one-key compose down the stone chain. Each tier needs needNum ×
            // m_nNeedCount of the tier below. The bag count is recorded, and any shortfall
            // recurses one tier lower. Example: 2 of tier 3 at 3 each needs 6 of tier 2. Holding 4
            // records 4, and the remaining 2 of tier 2 need 6 of tier 1. Holding 10 records 6 and
            // sets the flag true. A stone with no lower tier sets it false.
            long curNum = 0;
            int tempNum = 0;
            if (data.m_Template.nPreID > 0)
            {
                curNum = GetBagItemNum(data.m_Template.nPreID);
                tempNum = GetDyItemData(data.m_Template.nPreID).m_nNeedCount;
                if (curNum >= needNum * tempNum)
                {
                    // dicCompose.Add throws if the ID is already present, so dicCompose must not
                    // already hold these IDs when a run starts.
                    dicCompose.Add(data.m_Template.nPreID, tempNum * needNum);
                    isCanOneKeyCompose = true;
                    return;
                }
                else
                {
                    if (curNum > 0)
                    {
                        dicCompose.Add(data.m_Template.nPreID, curNum);
                    }
                    // A stone the player does not hold still needs template data to continue the
                    // chain, so a template-only entry is created through AddData.
                    MasterStoneData msData = GetMasterStoneDataById(data.m_Template.nPreID);
                    if (msData == null)
                    {
                        if (data.m_Template.nPreID != 0)
                            MasterStoneData.AddData(data.m_Template.nPreID, out msData);
                    }
                    long nbnum = needNum * tempNum - curNum;
                    FindStoneCompose(msData, nbnum);
                }
            }
            else
            {
                isCanOneKeyCompose = false;
                return;
            }
        }

        //使用伙伴激活道具
        private void UseBuddyTicket(ItemData data, long dataCount)
        {
            // Sends a use request for dataCount tickets, saving ShowItemView in cacheShowItemView
            // before the request goes out. The reply is handled by OnResUseBuddyItem.
            C2SItemUseRequest stub = new C2SItemUseRequest();
            //设置道具物品GUID(GUID为0则按TEMPLATEID读取)
            if (data.guid == 0)
            {
                stub.guid = (ulong)data.guid;
            }
            else
            {
                stub.guid = (ulong)data.m_nItemID;
            }
            stub.item_guid = data.guid;
            stub.template_id = data.m_nItemID;
            stub.count = (int)dataCount;//传递使用道具个数
            cacheShowItemView = ShowItemView;
            RpcNet.stubItemS.UseItem(RpcNet.Instance.SetCallBack(OnResUseBuddyItem), stub);
        }

        /// <summary>
        /// 使用伙伴激活道具回包
        /// </summary>
        private void OnResUseBuddyItem(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            // Error and null handling match OnResUseItem: show or log, then return without
            // changing bag data.
            if (null != errorStub)
            {
                Error error = (Error)errorStub;
                Messenger.Broadcast<string, object>(DgMsgID.UIMessageShow, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code.ToString() + " OnResUseBuddyItem " + error.info);
                return;
            }
            if (null == responseStub)
            {
                LSLog.LogError("C2SItemUseResponse responseStub==null");
                return;
            }

            C2SItemUseResponse response = null;
            C2SItemUseRequest request = null;
            try
            {
                response = (C2SItemUseResponse)responseStub;
                request = (C2SItemUseRequest)requestStub;

                //beibao
                ItemData _data = GetItemDataByGuid(request.item_guid);
                bool cacheState = ShowItemView;
                ShowItemView = cacheState;
                if (null != _data)
                {
                    EntityTempData entityTempData = DataLayer.Instance.entityTempData;
                    BuddyJH buddyJh = entityTempData.GetBuddyJhByTplID(_data.nActiveBuddy);
                    if (null != buddyJh)
                    {
                        CampBookData campBookData = ModelLayer.Instance.campBookData;
                        ItemChangeData itemChangeDat = ModelLayer.Instance.itemChangeData;
                        // Senior recruitment shows its own results, so the team member, recruit
                        // view, profile update and activation audio only happen for other sources.
                        if (itemChangeDat.GetCurItemChangeFlag() != eItemChangeSource.seniorRecruit)
                        {
                            WorldManager.Instance().AddTeamMember();
                            BuddyJHData bjdata = new BuddyJHData();
                            bjdata.jhData = buddyJh;
                            bjdata.nExtra = request.count;
                            // bExist is true when the server returned any reward items for this
                            // activation.
                            bjdata.bExist = response.prize_show_item.Count > 0 ? true : false;
                            Messenger.Broadcast<string, object>(DgMsgID.UIMessageShow, ViewName.UIRecruitCtrl, new object[] { bjdata });
                            Messenger.Broadcast<PlayerProfile>(DgMsgID.MainCityUITopPlayerLevel, response.playerlevelchange.profile);
                            LSSingleton<AudioManager>.Instance.PlayAudioByID("RAB_ui_wujiangjihuo");
                        }
                    }
                }
                //恢复原始状态
                ShowItemView = false;
                cacheShowItemView = ShowItemView;
                ShowItemView = cacheState;

                // Each reward is rebuilt as an ItemData from its template and count and broadcast
                // on its own; isForceShowItemView picks which message is used.
                if (cacheShowItemView)
                {
                    for (int i = 0; i < response.prize_show_item.Count; i++)
                    {
                        ItemData itemData = new ItemData();
                        itemData.m_nItemID = response.prize_show_item[i].item_id;
                        itemData.count = (long)response.prize_show_item[i].count;
                        itemData.UpdateItemData(false);
                        if (isForceShowItemView)
                        {
                            Messenger.Broadcast<ItemData>(DgMsgID.ShowItemView, itemData);
                        }
                        else
                        {
                            Messenger.Broadcast<ItemData>(DgMsgID.GotItemOrHeroBubbleCue, itemData);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                LSLog.LogError(ex.Message);
                return;
            }
        }

        //设置通关背包基础等级
        public void SetCopyItemLevel(int lv)
        {
            // Writes the same intensify level into every gate item held.
            var _enumerator = dictGateItem.GetEnumerator();
            while (_enumerator.MoveNext())
            {
                _enumerator.Current.Value.intensify_level = lv;
            }
        }

        //更新一个通关数据
        public void UpdateGateItemData(GateItemInfo info)
        {
            // Overwrites a held gate item; an unknown guid is ignored rather than added.
            if (null == info) return;

            UICopyItem copyitemInfo;
            dictGateItem.TryGetValue(info.item_guid, out copyitemInfo);

            if (null != copyitemInfo)
            {
                copyitemInfo.UpdateData(info);
            }
        }

        //---更新副本物品数据
        public void UpdateGateData(List<GateItemInfo> arg, bool bChange = false)
        {
            // Follows the same add, delta and overwrite rules as the other updaters. Two additions
            // apply: a delta below 1 also triggers decomposition, and any owned item gets an
            // automatic tryout check. BagItem_CopyChange is broadcast once per non-empty batch.
            if (null == arg || arg.Count == 0) return;

            long id;
            UICopyItem _data;
            for (int i = 0; i < arg.Count; i++)
            {
                id = arg[i].item_guid;
                dictGateItem.TryGetValue(id, out _data);
                if (null != _data)
                {
                    if (bChange)
                    {
                        // A zero or negative delta may mean decomposition, so the count can drop
                        // to zero here and the entry is removed.
                        _data.count += arg[i].count;//如果数量小于1有可能是分解
                        if (_data.count <= 0)
                        {
                            dictGateItem.Remove(arg[i].item_guid);
                            listCopyItems.Remove(_data);
                        }
                        else
                        {
                            _data.SetToNormalItem();
                            _data.isForever = arg[i].is_forever;
                            _data.SetNewState(arg[i].is_new);
                        }
                        // Receives the count after the delta is applied, minus one. With count 3
                        // and delta -1 the entry keeps count 2, and CopyItemDecompose receives 1.
                        // When the count reaches 0 the entry has already left the dictionary but
                        // is still passed.
                        if (arg[i].count < 1)
                        {
                            copyItemDevModel.CopyItemDecompose(_data, _data.count - 1);
                        }
                    }
                    else _data.UpdateData(arg[i]);

                    if (_data.IsHas())
                    {
                        CopyItemTryoutDecomposeAuto(_data.m_nItemID);
                    }
                }
                else
                {
                    CopyItemData.AddData(arg[i], ref _data, false);
                    dictGateItem.Add(id, _data);
                    listCopyItems.Add(_data);
                    // Uses the default comparer of UICopyItem rather than ItemListSort.
                    listCopyItems.Sort();
                    if (null != _data && _data.IsHas())
                    {
                        CopyItemTryoutDecomposeAuto(_data.m_nItemID);
                    }
                }
            }
            Messenger.Broadcast(DgMsgID.BagItem_CopyChange);
        }

        //魔装数据尝试使用
        private void TryUseFashionCard(int itemID)
        {
            // Looks the fragment up as a tryout card. The card is used at once only when the
            // original fashion is in the bag as a FashionData owned forever. Any other match found
            // by GetItemDataByItemId becomes null through the as cast.
            TryoutData tryoutData = itemTryoutData.GetTryoutData(itemID);
            if (null != tryoutData)
            {
                FashionData itemData = GetItemDataByItemId(tryoutData.originID) as FashionData;
                if (itemData != null && true == itemData.bForever)
                {
                    OnUseFashionCard(itemID);
                }
            }
        }

        //获取背包通关物品
        public UICopyItem GetBagGateItem(long guid)
        {
            // Compares each entry's guid value rather than using the dictionary key.
            foreach (var copyItem in dictGateItem)
            {
                if (copyItem.Value.guid == guid)
                    return copyItem.Value;
            }
            return null;
        }

        //物品自动分解
        public void CopyItemTryoutDecomposeAuto(int itemID)
        {
            // Runs when the player owns the original item. listOtherItems is scanned for the
            // matching tryout item, and ActiveTryoutItem is called once per matching entry.
            TryoutData tryoutData = itemTryoutData.GetTryoutDataByOriginID(itemID);
            if (null != tryoutData)
            {
                for (int i = 0; i < listOtherItems.Count; i++)
                {
                    ItemData itemData = listOtherItems[i];
                    if (null != itemData && itemData.m_nItemID == tryoutData.itemID)
                    {
                        CopyItemService.ActiveTryoutItem(tryoutData.itemID);
                    }
                }
            }
        }

        //通关背包物品碎片完整尝试
        public void TryDecomposeCopyItemTryout(int itemID)
        {
            // The reverse of CopyItemTryoutDecomposeAuto: starting from a tryout item, it finds
            // the original gate item under originID and activates the tryout only if that item is
            // owned.
            TryoutData tryoutData = itemTryoutData.GetTryoutData(itemID);
            if (null != tryoutData)
            {
                UICopyItem _copyitem = null;
                dictGateItem.TryGetValue(tryoutData.originID, out _copyitem);
                if (null != _copyitem && _copyitem.IsHas())
                {
                    CopyItemService.ActiveTryoutItem(tryoutData.itemID);
                }
            }
        }

        public void AllFashionCardAuto(int itemID)
        {
        }

        //使用时装卡
        public void OnUseFashionCard(int itemID, int count = 1)
        {
            // count defaults to 1; the reply is handled by OnFashionCard.
            C2SFashionCardRequest stub = new C2SFashionCardRequest();
            stub.template_id = itemID;
            stub.count = count;
            RpcNet.stubItemS.FashionCard(RpcNet.Instance.SetCallBack(OnFashionCard), stub);
        }

        //使用时装卡回包
        private void OnFashionCard(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            // Unlike the other callbacks, an error here is shown as a tip but not logged.
            if (null != errorStub)
            {
                Error error = (Error)errorStub;
                Messenger.Broadcast<string, object>(DgMsgID.UIMessageShow, "UGUI_Prompt_TipsCtrl", error.code);
                return;
            }
            if (null == responseStub)
            {
                LSLog.LogError("C2SFashionCardResponse responseStub==null");
                return;
            }

            try
            {
                C2SFashionCardRequest request = (C2SFashionCardRequest)requestStub;
                C2SFashionCardResponse response = (C2SFashionCardResponse)responseStub;

                // Runs before the reward broadcasts, so the owned or activated tip is raised
                // first.
                OnFashionCardUseCallBack(request.template_id);

                //更新玩家数据
                Messenger.Broadcast<PlayerProfile>(DgMsgID.MainCityUITopPlayerLevel, response.profile);
                //展示物品
                Messenger.Broadcast<List<PrizeShowItem>>(DgMsgID.OpenBox, response.prize_show_item);
                if (null != response.prize_show_item && response.prize_show_item.Count > 0)
                {
                    List<ConvertItem> tranItem = null;
                    Messenger.Broadcast<string, object>(DgMsgID.UIMessageShow, ViewName.UE_Common_ItemDialogCtrl, new object[] { response.prize_show_item, tranItem, "text_Rewards" });
                }
                Messenger.Broadcast(DgMsgID.FashionCardUsedUnRemindAble);
            }
            catch (Exception ex)
            {
                LSLog.LogError(ex.Message);
                return;
            }
        }

        //当使用时装卡返回成功回调
        void OnFashionCardUseCallBack(int cardID)
        {
            // If the original fashion is in the bag, the tip depends on IsHas: ownedTip when
            // owned, activeTip otherwise. If it is not in the bag, the fashion show view opens for
            // the card with the Active type.
            TryoutData tryoutData = itemTryoutData.GetTryoutData(cardID);
            if (null != tryoutData)
            {
                FashionData itemData = GetItemDataByItemId(tryoutData.originID) as FashionData;
                if (null != itemData)
                {
                    if (true == itemData.IsHas())
                    {
                        Messenger.Broadcast<string, object>(DgMsgID.UIMessageShow, "UGUI_Prompt_TipsCtrl", tryoutData.ownedTip);
                    }
                    else
                    {
                        Messenger.Broadcast<string, object>(DgMsgID.UIMessageShow, "UGUI_Prompt_TipsCtrl", tryoutData.activeTip);
                    }
                }
                else
                {
                    Messenger.Broadcast<string, object>(DgMsgID.UIMessageShow, ViewName.UIFashionShowCtrl,
                        new object[] { cardID, FashionActiveShowType.Active });
                }
            }
        }

        /// <summary>
        /// 查找通关精灵
        /// </summary>
        /// <param name="itemID"></param>
        public UICopyItem GetCopyItem(int itemID)
        {
            // Returns null when the dictionary has not been created yet, before Initialize has
            // run.
            if (dictGateItem == null) return null;
            if (dictGateItem.ContainsKey(itemID))
            {
                return dictGateItem[itemID];
            }
            return null;
        }

        //更新时装数据
        public void UpdateFashionData(List<FashionInfo> arg, bool isActive = false)
        {
            // A negative count removes the template's entry, while a count of 0 goes to the update
            // path. isActive suppresses the show view. For an existing entry the view opens
            // whenever the fashion is owned, regardless of isShowNewFashionView. For a new entry
            // it also needs isShowNewFashionView.
            if (null == arg || arg.Count == 0) return;

            FashionData _data;
            for (int i = 0; i < arg.Count; i++)
            {
                if (arg[i].count < 0)
                {
                    if (dictFashionData.ContainsKey(arg[i].template_id))
                        dictFashionData.Remove(arg[i].template_id);
                }
                else
                {
                    dictFashionData.TryGetValue((int)arg[i].template_id, out _data);
                    if (null != _data)
                    {
                        _data.UpdateData(arg[i]);
                        if (_data.IsHas() && !isActive)
                        {
                            AllFashionCardAuto(_data.m_nItemID);
                            Messenger.Broadcast<string, object>(DgMsgID.UIMessageShow, ViewName.UIFashionShowCtrl,
                                    new object[] { _data.m_nItemID, FashionActiveShowType.HasActived });
                        }
                    }
                    else
                    {
                        FashionData.AddData(arg[i], out _data);
                        dictFashionData.Add(arg[i].template_id, _data);
                        if (isShowNewFashionView && _data.IsHas() && !isActive)
                        {
                            Messenger.Broadcast<string, object>(DgMsgID.UIMessageShow, ViewName.UIFashionShowCtrl,
                                    new object[] { _data.m_nItemID, FashionActiveShowType.HasActived });
                        }
                        if (null != _data && _data.IsHas())
                        {
                            AllFashionCardAuto(_data.m_nItemID);
                        }
                    }
                }
            }
            // Rebuilds the dictionary sorted and keyed by each item's guid.
            ItemSort(dictFashionData);
        }

        //获取资源展示物品列表
        public List<ItemData> GetResourceItemList()
        {
            // Each key of the resource-show dictionary is used as a PlayerAttrID. Only resources
            // with a positive player value are returned, each with its count set from that value.
            List<ItemData> list = new List<ItemData>();
            foreach (KeyValuePair<int, ItemData> pair in DataLayer.Instance.equipTplData.GetResourceShowItemDict())
            {
                int resCount = playerModel.GetPlayerAttrInt((PlayerAttrID)pair.Key);
                if (resCount > 0)
                {
                    pair.Value.count = resCount;
                    list.Add(pair.Value);
                }
            }
            return list;
        }

        public void BagSort()
        {
            // Sorts only the player's own matrix equipment dictionary.
            ItemSort(matrixEquipDic);
        }

        /// <summary>
        /// Collects the values, sorts them with ItemData.CompareTo, then clears and refills the
        /// dictionary keyed by each item's guid. Two values with the same guid make the refill
        /// throw ArgumentException, after the dictionary has already been cleared.
        /// </summary>
        public void ItemSort<T>(Dictionary<long, T> data) where T : ItemData
        {
            List<T> listSorTDicKey = new List<T>();
            foreach (KeyValuePair<long, T> pair in data)
                listSorTDicKey.Add(pair.Value);
            listSorTDicKey.Sort((T p1, T p2) => { return p1.CompareTo(p2); });
            data.Clear();
            foreach (T t in listSorTDicKey)
                data.Add(t.guid, t);
        }

        public void ItemListSort<T>(List<T> data) where T : ItemData
        {
            // Sorts in place with ItemData.CompareTo; List.Sort is unstable, so equal items may
            // change order.
            data.Sort((T p1, T p2) => { return p1.CompareTo(p2); });
        }

        public void SetItemLanguage()
        {
            // Called from Initialize, so the language data must already be loaded in DataLayer at
            // that point.
            LanguageXmlData data = DataLayer.Instance.languageXmlData;
            ItemLanDic = data.ItemLanageData.ItemLanDic;
            EquipLanDic = data.equipLanguage.EquipLanDic;
            ActivityLanDic = data.activityLanageData.ActivityLanDic;
        }
        public string GetTypeName(int type)
        {
            String lanDic;
            // The key is built from the type number, so type 5 looks up "TypeName5"; a missing key
            // returns null.
            string typeName = "TypeName" + type.ToString();
            ItemLanDic.TryGetValue(typeName, out lanDic);
            return lanDic;
        }

        //通过道具id找道具个数(根据道具类型进行区分)
        public int GetJewelryCountByItemID(int itemID)
        {
            // Counts entries, not stacked amounts, and only those with status -1, the taken-off
            // status handled in UpdatePutJewelryChangeData.
            int count = 0;
            //珍宝
            foreach (var Jewelry in dictJewelry)
            {
                if (Jewelry.Value.m_nItemID == itemID && Jewelry.Value.nStatus == -1)
                {
                    count += 1;
                }
            }
            return count;
        }

        //找道具通过guid guid不同于itemid
        public ItemData GetItemDataByGuid(long guid)
        {
            //道具
            foreach (var stuffData in dictAllStuff)
            {
                if (stuffData.Value.guid == guid)
                    return stuffData.Value;
            }
            //珍宝
            foreach (var jewelryData in dictJewelry)
            {
                if (jewelryData.Value.guid == guid)
                    return jewelryData.Value;
            }
            //军阶
            foreach (var jewelryData in dicMasterStones)
            {
                if (jewelryData.Value.guid == guid)
                    return jewelryData.Value;
            }
            //珍宝碎片
            foreach (var jewelryData in dictAlJewelryFrag)
            {
                if (jewelryData.Value.guid == guid)
                    return jewelryData.Value;
            }
            //通关物品
            foreach (var copyItem in dictGateItem)
            {
                if (copyItem.Value.guid == guid)
                    return copyItem.Value;
            }
            //时装数据
            foreach (var fashion in dictFashionData)
            {
                if (fashion.Value.guid == guid)
                    return fashion.Value;
            }
            return null;
        }

        //找道具通过itemid
        public ItemData GetItemDataByItemId(int itemId)
        {
            //道具
            foreach (var stuffData in dictAllStuff)
            {
                if (stuffData.Value.m_nItemID == itemId)
                    return stuffData.Value;
            }
            //神珠
            foreach (var jewelryData in dictPearl)
            {
                if (jewelryData.Value.m_nItemID == itemId)
                    return jewelryData.Value;
            }
            //珍宝
            foreach (var jewelryData in dictJewelry)
            {
                if (jewelryData.Value.m_nItemID == itemId)
                    return jewelryData.Value;
            }
            //军阶
            foreach (var jewelryData in dicMasterStones)
            {
                if (jewelryData.Value.m_nItemID == itemId)
                    return jewelryData.Value;
            }
            //珍宝碎片
            foreach (var jewelryData in dictAlJewelryFrag)
            {
                if (jewelryData.Value.m_nItemID == itemId)
                    return jewelryData.Value;
            }
            //通关物品
            foreach (var copyItem in dictGateItem)
            {
                if (copyItem.Value.m_nItemID == itemId)
                    return copyItem.Value;
            }
            //时装数据
            foreach (var fashion in dictFashionData)
            {
                if (fashion.Value.m_nItemID == itemId)
                    return fashion.Value;
            }
            //符文数据
            foreach (var runes in dictRune)
            {
                if (runes.Value.m_nItemID == itemId)
                    return runes.Value;
            }
            return null;
        }

        /// <summary>
        /// Template info for the last ID asked about, shared by GetItemCountItemId and
        /// GetBagItemNum. It is reloaded only when the ID changes.
        /// </summary>
        SimpItemTplData simpData = null;
        /// <summary>
        /// Picks the collection to search from the item's template type. Most types return the
        /// count of the first matching entry. Jewelry, accessories and wings count entries instead,
        /// so three entries of one jewelry template return 3. TrumpFragment and Amulet always
        /// return 0. Other types fall through to the lookups after the switch.
        /// </summary>
        public long GetItemCountItemId(int itemId)
        {
            if (null == simpData)
            {
                simpData = new SimpItemTplData();
            }
            if (itemId != simpData.nItemID)
            {
                simpData.nItemID = itemId;
                simpData.UpdateSimpTplData();
            }
            switch ((ItemType)simpData.nType)
            {
                case ItemType.Stone://魔晶石 
                    {
                        long num64 = 0;
                        for (int i = 0; i < listStones.Count; i++)
                        {
                            if (listStones[i].m_nItemID == itemId)
                            {
                                num64 = listStones[i].count;
                                break;
                            }
                        }
                        return num64;
                    }
                case ItemType.TimeBox:
                    {
                        long num64 = 0;
                        var enumerator = dictGateItem.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            if (enumerator.Current.Value.m_nItemID == itemId)
                            {
                                num64 = enumerator.Current.Value.count;
                                break;
                            }
                        }
                        return num64;
                    }
                case ItemType.LotteryGift://宝箱
                    {
                        long num64 = 0;
                        for (int i = 0; i < listLotteryGift.Count; i++)
                        {
                            if (listLotteryGift[i].m_nItemID == itemId)
                            {
                                num64 = listLotteryGift[i].count;
                                break;
                            }
                        }
                        return num64;
                    }
                case ItemType.Item://道具类型
                case ItemType.anger_item:
                case ItemType.HookBuff:
                case ItemType.SoulCoin:
                case ItemType.ConsumerSdotEnergy:
                    {
                        long num64 = 0;
                        for (int i = 0; i < listOtherItems.Count; i++)
                        {
                            if (listOtherItems[i].m_nItemID == itemId)
                            {
                                num64 = listOtherItems[i].count;
                                break;
                            }
                        }
                        return num64;
                    }
                case ItemType.GeneralEntityDebris:
                case ItemType.HeroEntityDebris:
                case ItemType.FashionFragment:
                    {
                        long num64 = 0;
                        for (int i = 0; i < listEntityFrag.Count; i++)
                        {
                            if (listEntityFrag[i].m_nItemID == itemId)
                            {
                                num64 = listEntityFrag[i].count;
                                break;
                            }
                        }
                        return num64;
                    }
                case ItemType.JewelryDebris://珍宝碎片道具
                    {
                        long num64 = 0;
                        var enumerator = dictAlJewelryFrag.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            if (enumerator.Current.Value.m_nItemID == itemId)
                            {
                                num64 = enumerator.Current.Value.count;
                                break;
                            }
                        }
                        return num64;
                    }
                case ItemType.Fashion://时装数据
                    {
                        long num64 = 0;
                        var enumerator = dictFashionData.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            if (enumerator.Current.Value.m_nItemID == itemId)
                            {
                                num64 = enumerator.Current.Value.count;
                                break;
                            }
                        }
                        return num64;
                    }
                case ItemType.TrumpFragment:
                    return 0;
                case ItemType.EquipMaterial://装备材料 类型27
                case ItemType.PatentStone:
                    {
                        long num64 = 0;
                        var enumerator = dictAllStuff.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            if (enumerator.Current.Value.m_nItemID == itemId)
                            {
                                num64 = enumerator.Current.Value.count;
                                break;
                            }
                        }
                        return num64;
                    }
                case ItemType.Jewelry://查找珍宝个数
                    {
                        int count2 = 0;
                        var iterator = dictJewelry.GetEnumerator();
                        while (iterator.MoveNext())
                        {
                            if (iterator.Current.Value.m_nItemID == itemId)
                                count2 += 1;
                        }
                        return count2;
                    }
                case ItemType.Amulet:
                    return 0;
                case ItemType.RuneDebris:
                    {
                        long num64 = 0;
                        for (int i = 0; i < listRuneFrag.Count; i++)
                        {
                            if (listRuneFrag[i].m_nItemID == itemId)
                            {
                                num64 = listRuneFrag[i].count;
                                break;
                            }
                        }
                        return num64;
                    }
                case ItemType.DemonItem:
                    {
                        long num64 = 0;
                        for (int i = 0; i < listDemonItem.Count; i++)
                        {
                            if (listDemonItem[i].m_nItemID == itemId)
                            {
                                num64 = listDemonItem[i].count;
                                break;
                            }
                        }
                        return num64;
                    }
                case ItemType.Rune:
                    {
                        long num64 = 0;
                        var enumerator = dictRune.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            if (enumerator.Current.Value.m_nItemID == itemId)
                            {
                                num64 = enumerator.Current.Value.count;
                                break;
                            }
                        }
                        return num64;
                    }
                case ItemType.Accessory:
                    {
                        int count2 = 0;
                        for (int i = 0; i < accessoryModuleData.AccBackpackList.Count; i++)
                        {
                            if (accessoryModuleData.AccBackpackList[i].m_nItemID == itemId)
                            {
                                count2 += 1;
                            }
                        }
                        return count2;
                    }
                case ItemType.AccessoryFragment:
                    {
                        long num64 = 0;
                        for (int i = 0; i < accessoryModuleData.ChipsBackpackList.Count; i++)
                        {
                            if (accessoryModuleData.ChipsBackpackList[i].m_nItemID == itemId)
                            {
                                num64 = accessoryModuleData.ChipsBackpackList[i].count;
                                break;
                            }
                        }
                        return num64;
                    }
                case ItemType.wing:
                    {
                        int count2 = 0;
                        for (int i = 0; i < wingModle.buddyWingList.Count; i++)
                        {
                            if (wingModle.buddyWingList[i].m_nItemID == itemId)
                            {
                                count2 += 1;
                            }
                        }
                        return count2;
                    }
                case ItemType.Frag_Wing:
                    {
                        if (wingModle.wingFragDict.ContainsKey(itemId))
                        {
                            return wingModle.wingFragDict[itemId].count;
                        }
                        else
                        {
                            return 0;
                        }

                    }
            }
            //在道具物品表中查询(已过滤掉资源物品类型物品)
            if (dictAllStuff.ContainsKey(itemId)) return dictAllStuff[itemId].count;
            //在资源展示列表中查询
            List<ItemData> list = GetResourceItemList();
            // GetResourceItemList returns a new list on every call, so appending to it leaves
            // listOtherItems unchanged.
            list.AddRange(listOtherItems);
            if (null != list)
            {
                foreach (ItemData item in list)
                {
                    if (item.m_nItemID == itemId)
                    {
                        long num64 = item.count;
                        return num64;
                    }
                }
            }
            return 0;
        }

        public ItemData GetDyItemData(int id)
        {
            // Builds a throwaway ItemData with template data and the current held amount;
            // FindStoneCompose reads m_nNeedCount from it.
            ItemData itemData = new ItemData();
            itemData.m_nItemID = id;
            itemData.UpdateItemData(false);
            itemData.count = GetDyItemNum(itemData);
            return itemData;
        }
        public UICopyItem GetDyCopyItemData(int id)
        {
            // Same as GetDyItemData but produces a UICopyItem.
            UICopyItem itemData = new UICopyItem();
            itemData.m_nItemID = id;
            itemData.UpdateItemData(false);
            itemData.count = GetDyItemNum(itemData);
            return itemData;
        }
        public long GetDyItemCount(int id)
        {
            // Builds the same throwaway item as GetDyItemData and returns only its count.
            ItemData itemData = new ItemData();
            itemData.m_nItemID = id;
            itemData.UpdateItemData(false);
            itemData.count = GetDyItemNum(itemData);
            return itemData.count;
        }

        public long GetDyItemNum(ItemData itemData)
        {
            // Currency types read player attributes. ResCoin uses the item ID itself as the
            // attribute ID, while Money and Diamond map to copper_money and gold_ingot. Any other
            // type returns the first held entry's count, or 0.
            int id = itemData.m_nItemID;
            switch ((ItemType)itemData.m_nType)
            {
                case ItemType.ResCoin: // 货币
                    {
                        return playerModel.GetPlayerAttrInt((PlayerAttrID)id);
                    }
                case ItemType.Money://铜币
                    {
                        return playerModel.GetPlayerAttrInt((PlayerAttrID)PlayerAttrID.copper_money);
                    }
                case ItemType.Diamond:
                    {
                        return playerModel.GetPlayerAttrInt((PlayerAttrID)PlayerAttrID.gold_ingot);
                    }
                default:
                    {
                        var itemData1 = GetItemDataByItemId(itemData.m_nItemID);
                        return itemData1 == null ? 0 : itemData1.count;
                    }
            }
        }

        //通关背包物品个数
        public long GetBagItemNum(int itemID)
        {
            // Uses the same currency mapping as GetDyItemNum but takes the type from simpData.
            // Since simpData now holds this ID, GetItemCountItemId reuses it without reloading.
            if (null == simpData)
            {
                simpData = new SimpItemTplData();
            }
            if (itemID != simpData.nItemID)
            {
                simpData.nItemID = itemID;
                simpData.UpdateSimpTplData();
            }
            switch ((ItemType)simpData.nType)
            {
                case ItemType.ResCoin: // 货币
                    {
                        return playerModel.GetPlayerAttrInt((PlayerAttrID)itemID);
                    }
                case ItemType.Money://铜币
                    {
                        return playerModel.GetPlayerAttrInt((PlayerAttrID)PlayerAttrID.copper_money);
                    }
                case ItemType.Diamond://钻石
                    {
                        return playerModel.GetPlayerAttrInt((PlayerAttrID)PlayerAttrID.gold_ingot);
                    }
                default:
                    {
                        return GetItemCountItemId(simpData.nItemID);
                    }
            }
        }

        //获取所有军阶
        private void ReqAllMasterItem()
        {
            // Sends an empty request; the reply is broadcast as MasterItemChange for listeners to
            // apply.
            C2SMasterGetAllRequest stub = new C2SMasterGetAllRequest();
            RpcNet.stubMasterS.GetAllItem(RpcNet.Instance.SetCallBack(OnResGetAllMasterItem), stub);
        }

        //获取所有军阶返回
        private void OnResGetAllMasterItem(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            // Error and null handling match the other callbacks; a successful response is passed
            // on unchanged.
            if (null != errorStub)
            {
                Error error = (Error)errorStub;
                Messenger.Broadcast<string, object>(DgMsgID.UIMessageShow, "UGUI_Prompt_TipsCtrl", error.code);
                LSLog.LogError(error.code.ToString() + " OnResGetAllMasterItem " + error.info);
                return;
            }
            if (null == responseStub)
            {
                LSLog.LogError("C2SMasterGetAllResponse responseStub==null");
                return;
            }
            C2SMasterGetAllResponse response = null;

            try
            {
                response = (C2SMasterGetAllResponse)responseStub;
                Messenger.Broadcast(DgMsgID.MasterItemChange, response);
            }
            catch (Exception ex)
            {
                LSLog.LogError(ex.Message);
                return;
            }
        }

        /// <summary>
        /// These resolve through ModelLayer or DataLayer on every access, so each call sees
        /// whatever instance is current.
        /// </summary>
        private PlayerModel playerModel { get { return ModelLayer.Instance.playerModel; } }
        private MasterModel masterModel { get { return playerModel.m_MasterModel; } }
        private WingModel wingModle { get { return ModelLayer.Instance.wingModel; } }
        private AccessoryModuleData accessoryModuleData { get { return ModelLayer.Instance.accessoryModuleData; } }
        private GameData.ItemTryoutData itemTryoutData { get { return GameData.DataLayer.Instance.itemTryoutData; } }

        /// <summary>
        /// Cached on first successful access; while ModelLayer returns null, the next access looks
        /// it up again.
        /// </summary>
        private CopyItemDevModel _copyItemDevModel;
        private CopyItemDevModel copyItemDevModel
        {
            get
            {
                if (_copyItemDevModel == null)
                {
                    _copyItemDevModel = ModelLayer.Instance.CopyItemDevModel;
                }
                return _copyItemDevModel;
            }
        }
        #endregion

    }
}
