/*
 * Keeps the group-buying activities sent by the server, keyed by config id, and answers UI queries
 * for tabs, notice flags and remaining-time text. UpdateData rebuilds each configured activity
 * through GroupPurchaseData.AddData, passing its matching info (or null) and its previous entry.
 * Keys that were stored before the update survive only if the update carries both a config and an
 * info entry for them. Queries search by the ActivityID value rather than the key.
 */
using System;
using System.Collections.Generic;

namespace GameModel
{
    public class GroupPurchaseMultiData : ModelData
    {
        private Dictionary<int, GroupPurchaseData> groupPurchaseInfoDict = new Dictionary<int, GroupPurchaseData>();
        public bool bShowTips = false;

        /// <summary>
        /// Scratch list holding the keys stored before an update; whatever keys remain in it at the
        /// end are removed.
        /// </summary>
        private List<int> tempActIDList = new List<int>();
        /// <summary>
        /// 清除数据
        /// </summary>
        public override void Clear()
        {
            groupPurchaseInfoDict.Clear();
            tempActIDList.Clear();
            bShowTips=false;
            base.Clear();
        }


        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="info"></param>
        /// <param name="configs"></param>
        public void UpdateData(List<protocol.GroupBuyingActivityInfo> info, List<protocol.GroupBuyingActivityConfig> configs)
        {

            if (groupPurchaseInfoDict != null && groupPurchaseInfoDict.Count != 0)
            {
                tempActIDList.Clear();
                foreach (var item in groupPurchaseInfoDict)
                {
                    tempActIDList.Add(item.Key);
                }
            }
            for (int cfgIdx = 0; cfgIdx < configs.Count; ++cfgIdx)
            {
                int curKey = configs[cfgIdx].id;
                protocol.GroupBuyingActivityInfo curInity = null;
                for (int infoIdx = 0; infoIdx < info.Count; ++infoIdx)
                {
                    if (info[infoIdx].activity_id == curKey)
                    {
                        curInity = info[infoIdx];
                        if (tempActIDList != null || tempActIDList.Count != 0)
                        {
                            if (tempActIDList.Contains(curKey))
                            {
                                tempActIDList.Remove(curKey);
                            }
                        }
                        break;
                    }
                }
                GroupPurchaseData outData;
                // The previous entry is taken out and handed to AddData; if AddData returns null,
                // the activity is no longer stored.
                if (groupPurchaseInfoDict.TryGetValue(curKey, out outData))
                    groupPurchaseInfoDict.Remove(curKey);
                GroupPurchaseData curOutData;
                GroupPurchaseData.AddData(curInity, configs[cfgIdx], outData, out curOutData);
                if (curOutData != null)
                {
                    groupPurchaseInfoDict.Add(curKey, curOutData);
                }
            }
            // Drops the keys whose previous entry found no matching config or info in this update.
            if (tempActIDList != null || tempActIDList.Count != 0)
            {
                for (int i = 0; i < tempActIDList.Count; i++)
                {
                    var a_Key = tempActIDList[i];
                    groupPurchaseInfoDict.Remove(a_Key);
                }

            }
        }

        /// <summary>
        /// Returns the notice flag of the first entry whose ActivityID matches, or false when there
        /// is none.
        /// </summary>
        public bool HasNotice(int actID)
        {
            if(groupPurchaseInfoDict!=null)
            {
                foreach (var item in groupPurchaseInfoDict)
                {
                    GroupPurchaseData data = item.Value;
                    if (data!=null&&data.ActivityID==actID)
                    {
                        return data.bShowToggleNotice;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 获取数据的字典
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, GroupPurchaseData> GetActivitiesDict()
        {
            return groupPurchaseInfoDict;
        }

        /// <summary>
        /// 获取界面的活动页签数据
        /// </summary>
        /// <returns></returns>
        public List<RechargeEventTabInfo> GetRechargeEventTabInfos()
        {
            List<RechargeEventTabInfo> Info = new List<RechargeEventTabInfo>();

            if(groupPurchaseInfoDict!=null)
            {
                foreach (var item in groupPurchaseInfoDict)
                {
                    GroupPurchaseData data = item.Value;
                    if (data!=null)
                    {
                        Info.Add(new RechargeEventTabInfo(RechargeEventType.GroupPurchase, data.ToggleName, data.ActivityID, data.ToggleSequenceID));
                    }

                }
            }

            return Info;
        }

        /// <summary>
        /// An empty remaining-time string yields the ActivityEnd prompt, and an unknown id yields
        /// "".
        /// </summary>
        public string GetActivityRestTime(int id)
        {

            if (groupPurchaseInfoDict != null)
            {
                foreach (var item in groupPurchaseInfoDict)
                {
                    GroupPurchaseData data = item.Value;
                    if (data.ActivityID == id)
                    {
                        var restTime = data.GetActivityRestTime();
                        
                        if(restTime!="")
                        {
                            return restTime;
                        }
                        return GameData.PromptData.GetPrompt("ActivityEnd");
                    }
                }
            }
            return "";
           
        }

    }


}
