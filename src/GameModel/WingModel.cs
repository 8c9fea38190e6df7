/*
 * Tracks every wing the player owns, which of them are worn, wing fragments and handbook
 * activations. Owned wings sit in buddyWingList and in buddyAllWingDict keyed by guid. The worn
 * subset sits in wearWingList and in wearWingDict keyed by the wearer's entityID, and every server
 * update must keep these four collections in step. GetAllWings replaces everything without notice,
 * while UpdateWingData applies one change and, for a new wing, opens the obtain panel and runs the
 * handbook check. Handbook activations add attribute bonuses into the master model's m_DicAttr,
 * and activateAttr records those amounts so the next update can take them back out.
 */
using System;
using System.Collections.Generic;

using protocol;
using GameData;
using UnityEngine;

namespace GameModel
{
    public class WingModel : ModelData
    {
        #region Property
        //已经激活了的
        public List<BuddyWingData> buddyWingList = new List<BuddyWingData>();
        /// <summary>
        /// Keyed by guid, which AddData copies from the server id. Lookups by info.id and removals
        /// by data.guid therefore hit the same entry.
        /// </summary>
        private Dictionary<long, BuddyWingData> buddyAllWingDict = new Dictionary<long, BuddyWingData>();
        private List<BuddyWingData> wearWingList = new List<BuddyWingData>();
        private Dictionary<long, BuddyWingData> wearWingDict = new Dictionary<long, BuddyWingData>();
        /// <summary>
        /// Fragments keyed by template ID, mirrored by wingFragList for ordered access.
        /// </summary>
        public Dictionary<int, ItemData> wingFragDict = new Dictionary<int, ItemData>();
        public List<ItemData> wingFragList = new List<ItemData>();
        /// <summary>
        /// Bonuses this model last added to masterModel.m_DicAttr, summed per attribute ID.
        /// </summary>
        public Dictionary<int, double> activateAttr = new Dictionary<int, double>();
        private List<int> wingCombList = new List<int>();
        /// <summary>
        /// Wing whose handbook entry was just activated. A nonzero value makes WingHandbookNotice
        /// return true.
        /// </summary>
        public int curWingId = 0;
        /// <summary>
        /// Once set, it stays true until Clear, so every later UpdateWingCombInfo dispatches the
        /// attribute message.
        /// </summary>
        private bool brefresh = false;
        public bool bHideTips = false;
        /// <summary>
        /// Every attribute ID touched by the wings in the last handbook list, not only the ones
        /// whose value changed.
        /// </summary>
        private List<int> m_changedAttr = new List<int>();
        #endregion

        //Method

        #region 图鉴组合部分


        public void UpdateWingCombInfo(List<int> list) 
        {
            // Recomputes the handbook bonus from scratch. It subtracts everything recorded in
            // activateAttr from m_DicAttr, then adds the bonus of every listed wing again. For
            // example, a bonus of 30 to one attribute becomes 50 after a new wing adds 20: 30 is
            // removed and 50 added. A null list changes nothing.
            if (list != null)
            {
                // Cleared here, which is why CheckWingCombInfo sets curWingId only after calling
                // this method.
                this.curWingId = 0;
                m_changedAttr.Clear();
                //查找这次激活的图鉴属性
                //属性差
                var e = activateAttr.GetEnumerator();
                while (e.MoveNext())
                {
                    if (masterModel.m_DicAttr.ContainsKey(e.Current.Key))
                    {
                        masterModel.m_DicAttr[e.Current.Key] -= e.Current.Value;
                    }
                }
                activateAttr.Clear();

                // An empty list before this call marks the first sync, after which the change
                // message is dispatched.
                if (this.wingCombList.Count <= 0)
                {
                    this.brefresh = true;
                }

                List<WingHandbookTemplateData> handBookTplDataList = DataLayer.Instance.wingData.m_wingHandbookTplDataList;
                for (int i = 0; i < list.Count; i++)
                {
                    for (int j = 0; j < handBookTplDataList.Count; j++)
                    {
                        if (list[i] == handBookTplDataList[j].nWingID)
                        {
                            // Activation is flagged on shared template data. Only Clear sets the
                            // flag back to 0.
                            handBookTplDataList[j].nActivate = 1;
                            List<IntDoubleClass> attrList = handBookTplDataList[j].attrList;
                            for (int k = 0; k < attrList.Count; k++)
                            {
                                // Table values go through the attribute exchange data before being
                                // added. The same converted value goes into activateAttr, so the
                                // later subtraction matches.
                                double realValue = attrData.GetRealValueByAttrID(attrList[k].nKey, attrList[k].nValue);
                                if (masterModel.m_DicAttr.ContainsKey(attrList[k].nKey))
                                {
                                    masterModel.m_DicAttr[attrList[k].nKey] += realValue;
                                }
                                else
                                {
                                    masterModel.m_DicAttr[attrList[k].nKey] = realValue;
                                }
                                if (this.activateAttr.ContainsKey(attrList[k].nKey))
                                {
                                    this.activateAttr[attrList[k].nKey] += realValue;
                                }
                                else
                                {
                                    this.activateAttr[attrList[k].nKey] = realValue;
                                }
                                if (!this.m_changedAttr.Contains(attrList[k].nKey))
                                {
                                    this.m_changedAttr.Add(attrList[k].nKey);
                                }
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }
                }

                // Stores the caller's list itself, not a copy. CheckWingCombInfo later adds to it.
                this.wingCombList = list;

                if (this.brefresh == true)
                {
                    masterModel.AttrChangeNotify.DispatchMsgUp<object>((int)DispatchMsgID.WingHandbookAttr, m_changedAttr);
                }
            }
        }
        public void CheckWingCombInfo(int wingID) //获取图鉴改变情况 弹出提示 更改红点   
        {            
            // Only a wing not yet in the list triggers the update and the activation tip. The call
            // passes wingCombList itself, which by then includes the new ID.
            if (this.wingCombList.Contains(wingID) == false)  //没有激活
            {
                this.brefresh = true;
                this.wingCombList.Add(wingID);
                this.UpdateWingCombInfo(this.wingCombList);
                this.curWingId = wingID;
                WingHandbookTemplateData wingHandbookTplData = DataLayer.Instance.wingData.GetWingHandbookTplData(wingID);
                Global.Messenger.Broadcast<string, object>(DgMsgID.UI_DISPLAY_PANEL, "UGUI_Prompt_TipsCtrl", string.Format(PromptData.GetPrompt("WingCombActivateTips"), wingHandbookTplData.strWingName));

            }
        }
        #endregion


		#region 红点
        /// <summary>
        /// True when at least one owned wing is not worn.
        /// </summary>
        public bool LeisureWing()
        {
            return buddyWingList.Count > wearWingList.Count;
        }

        /// <summary>
        /// True when any fragment stack has reached the count its item needs.
        /// </summary>
        public bool CanCompund()
        {
            for (int i = 0; i < wingFragList.Count; i++)
            {
                if (wingFragList[i].count >= wingFragList[i].m_nNeedCount)
                {
                    return true;
                }
            }
            return false;
        }

        public bool WingHandbookNotice()
        {
            if (curWingId > 0)
            {
                return true;
            }
            return false;
        }
		#endregion

        /// <summary>
        /// info.count is a change to apply, not a total. For example, 5 held and -5 received gives
        /// 0, and the entry is removed. A new template is kept only when its count is positive.
        /// </summary>
        public void UpdateWingFrag(ItemInfo info)
        {
            if (info == null)
                return;

            ItemData data = null;
            wingFragDict.TryGetValue(info.template_id, out data);

            if (data != null)
            {
                data.count += info.count;

                if (data.count <= 0)
                {
                    wingFragDict.Remove(info.template_id);
                    wingFragList.Remove(data);
                }
            }
            else
            {
                data = new ItemData();
                data.guid = info.item_guid;
                data.m_nItemID = info.template_id;
                data.UpdateItemData();
                data.count = info.count;

                if (data.count > 0)
                {
                    wingFragList.Add(data);
                    wingFragDict[data.m_nItemID] = data;
                }
            }
        }

        /// <summary>
        /// Null or empty lists are ignored. Each entry goes through UpdateWingData in order.
        /// </summary>
        public void UpdateWingInfo(List<WingInfo> info)
        {
            if (info == null || info.Count <= 0)
                return;

            for (int i = 0; i < info.Count; i++)
            {
                UpdateWingData(info[i]);
            }
        }

        /// <summary>
        /// Looks up the wing by server id. Unknown ids are added; known ones are removed when count
        /// is 0 or below, and updated otherwise.
        /// </summary>
        public void UpdateWingData(WingInfo info)
        {
            BuddyWingData data = null;
            buddyAllWingDict.TryGetValue(info.id, out data);
            if (data == null)
            {
                BuddyWingData.AddData(info, out data);
                buddyAllWingDict[info.id] = data;
                buddyWingList.Add(data);

                if (data.entityID > 0)
                {
                    wearWingList.Add(data);
                    wearWingDict[data.entityID] = data;
                }

                //显示翅膀
                Global.Messenger.Broadcast<string, object>(DgMsgID.UI_DISPLAY_PANEL, "UIWingObtainCtrl", DataLayer.Instance.wingData.GetWingTplData(data.m_nItemID));
                this.CheckWingCombInfo(data.m_nItemID);//获取图鉴改变情况
            }
            else
            {
                //Remove
                if (info.count <= 0)
                {
                    // Removes the wing from all four collections. wearWingDict is keyed by buddy
                    // ID, so that removal uses entityID.
                    buddyAllWingDict.Remove(data.guid);
                    buddyWingList.Remove(data);
                    if (wearWingList.Contains(data))
                    {
                        wearWingList.Remove(data);
                        wearWingDict.Remove(data.entityID);
                    }
                }
                else  //Update
                {
                    // Unhooks the wing from the worn collections before UpdateInfo, because
                    // wearWingDict is keyed by the old entityID, which UpdateInfo overwrites.
                    if (info.buddy_id <= 0 || info.buddy_id != data.entityID)
                    {
                        if (wearWingDict.ContainsValue(data))
                        {
                            wearWingDict.Remove(data.entityID);
                        }

                        if (wearWingList.Contains(data))
                        {
                            wearWingList.Remove(data);
                        }
                    }

                    data.UpdateInfo(info);

                    // Re-registers the wing under its new buddy ID. A wing that stayed on the same
                    // buddy is still in wearWingList and is skipped.
                    if (data.entityID > 0)
                    {
                        if (!wearWingList.Contains(data))
                        {
                            this.wearWingList.Add(data);
                            this.wearWingDict[data.entityID] = data;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces all owned and worn wings. Unlike UpdateWingData, it opens no panel and leaves
        /// fragments and handbook state alone.
        /// </summary>
        public void GetAllWings(List<WingInfo> infoList)
        {
            //传奇器灵（可理解为装备）
            wearWingDict.Clear();
            wearWingList.Clear();

            buddyWingList.Clear();
            buddyAllWingDict.Clear();
            //拥有的所有翅膀（可理解为背包装备）

            if (infoList != null)
            {
                for (int i = 0; i < infoList.Count; i++)
                {
                    BuddyWingData data = null;
                    BuddyWingData.AddData(infoList[i], out data);
                    this.buddyWingList.Add(data);
                    buddyAllWingDict[data.guid] = data;

                    if (data.entityID > 0)
                    {
                        this.wearWingList.Add(data);
                        wearWingDict[data.entityID] = data;
                    }
                }
            }
        }
        /// <summary>
        /// Comparison for List.Sort: worn wings first, then higher quality, higher nSortID, higher
        /// level and higher star, then lower template ID and lower guid. For example, two unworn
        /// wings with equal quality and sort ID at levels 5 and 3 put the level 5 wing first.
        /// Returns 0 only when every key, guid included, matches.
        /// </summary>
        public int SortItemData(BuddyWingData data0, BuddyWingData data1)
        {
			int eq0 = data0.entityID > 0 ? 1 : 0;
            int eq1 = data1.entityID > 0 ? 1 : 0;

            //按是否被装备排序
            if (eq0 < eq1)
            {
                return 1;
            }
            else if (eq0 > eq1)
            {
                return -1;
            }



            //按照品质排序
            if (data0.tplData.nQuality < data1.tplData.nQuality)
            {
                return 1;
            }
            else if (data0.tplData.nQuality > data1.tplData.nQuality)
            {
                return -1;
            }

			//按照SORTID排序
			if (data0.tplData.nSortID < data1.tplData.nSortID)
			{
				return 1;
			}
			else if (data0.tplData.nSortID > data1.tplData.nSortID)
			{
				return -1;
			}

			//按照等级排序
			if (data0.nLevel < data1.nLevel)
			{
				return 1;
			}
			else if (data0.nLevel > data1.nLevel)
			{
				return -1;
			}

            //星级
            if (data0.nStarLevel < data1.nStarLevel)
            {
                return 1;
            }
            else if (data0.nStarLevel > data1.nStarLevel)
            {
                return -1;
            }

			//按照模版ID排序 升序 降序
			if (data0.tplData.nWingID < data1.tplData.nWingID)
			{
				return -1;
			}
			else if (data0.tplData.nWingID > data1.tplData.nWingID)
			{
				return 1;
			}


            if (data0.guid < data1.guid)
            {
                return -1;
            }
            else if (data0.guid > data1.guid)
            {
                return 1;
            }

            return 0;
        }

        public BuddyWingData GetBuddyWingData(long guid)
        {
            BuddyWingData data = null;
            buddyAllWingDict.TryGetValue(guid, out data);
            return data;
        }

        public BuddyWingData GetWearWingData(long buddyID)
        {
            BuddyWingData data = null;
            wearWingDict.TryGetValue(buddyID, out data);
            return data;
        }

        /// <summary>
        /// Returns the live list, so changes made by the caller change the model.
        /// </summary>
        public List<BuddyWingData> GetAllWingList() 
        {
            return this.buddyWingList;
        }

        /// <summary>
        /// Also returns the live list, not a copy.
        /// </summary>
        public List<BuddyWingData> GetWearWingList()
        {
            return this.wearWingList;
        }

        /// <summary>
        /// Besides clearing its own collections, it resets the nActivate flag on every shared
        /// handbook template.
        /// </summary>
        public override void Clear()
        {
            this.brefresh = false;
            activateAttr.Clear();
            curWingId = 0;
            bHideTips = false;
            wearWingList.Clear();
            wearWingDict.Clear();
            buddyWingList.Clear();
            wingFragDict.Clear();
            buddyAllWingDict.Clear();
            wingFragList.Clear();
            wingCombList.Clear();

            List<WingHandbookTemplateData> wingHandBookList = DataLayer.Instance.wingData.m_wingHandbookTplDataList;
            if (wingHandBookList != null && wingHandBookList.Count > 0)
            {
                for (int i = 0; i < wingHandBookList.Count; i++)
                {
                    wingHandBookList[i].nActivate = 0;
                }
            }
        }

        #region Table

        private BagModelData bagModel
        {
            get
            {
                return ModelLayer.Instance.bagModel;
            }
        }
        private AttrExchangeData attrData
        {
            get { return DataLayer.Instance.attrExchangeData; }
        }
        private MasterModel masterModel
        {
            get 
            {
                return ModelLayer.Instance.playerModel.m_MasterModel;
            }
        }

        #endregion
    }
}
