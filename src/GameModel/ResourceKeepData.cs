/*
 * Keeps the player's offline resource reward state and the config table its amounts come from.
 * Initialize copies the resource-keep table into a dictionary keyed by ID and sets minOpenLevel.
 * Server updates go through UpdateData, which stores the claim counters and offline days and sets
 * bShowResourceKeepPanel from CheckCanGetResourceKeepReward. GetResourceKeepShowInfo then turns
 * the current config entry and the offline days into capped gold, exp and diamond amounts.
 */
using System;
using System.Collections.Generic;

using protocol;
using Tableload;
using GameData;

namespace GameModel
{
    public class ResourceKeepConfigInfo 
    {
        public int nID;
        public int nNeddLevel;
        public int nExp;
        public int nExpDiamond;
        public int nGold;
        public int nGoldDiamond;
        public int nDaysLimit;
        public int nMaxDiamond;
    }

    //挂机资源
    public class ResourceKeepData : ModelData
    {
        #region Property
        public bool bShowResourceKeepPanel = false;
        /// <summary>
        /// Replaced by the lowest required level in the table when ParseResourceKeepData runs.
        /// </summary>
        public int minOpenLevel = 30;
        private Dictionary<int, ResourceKeepConfigInfo> m_dicResourceKeepData = null;

        /// <summary>
        /// ID of the current config entry. HasNotice and CheckCanGetResourceKeepReward return false
        /// when it is 0 or below.
        /// </summary>
        public int curHdId = 0;
        public int expDiamondGeted = 0;
        public int expFreeGeted = 0;
        public int goldDiamondGeted = 0;
        public int goldFreeGeted = 0;
        public int daysOffline = 0;

        /// <summary>
        /// Set to true by Initialize. HasNotice falls back on it once both gold and exp have a
        /// claim.
        /// </summary>
        public bool bFirstLogin = true;

        #endregion
        #region Method
        public ResourceKeepData() 
        {
            m_dicResourceKeepData = new Dictionary<int, ResourceKeepConfigInfo>();
        }

        /// <summary>
        /// True after at least one full offline day.
        /// </summary>
        public bool IsInOfflineCondition() 
        {
            if (daysOffline >= 1) return true;
            return false;
        }

        /// <summary>
        /// A null update keeps the old counters but still re-evaluates the panel flag.
        /// </summary>
        public void UpdateData(ResourceKeepInfo data)
        {
            if (data != null)
            {
                this.curHdId = data.cur_id;
                this.expDiamondGeted = data.exp_diamond_get;
                this.goldDiamondGeted = data.gold_diamond_get;
                this.goldFreeGeted = data.gold_free_get;
                this.expFreeGeted = data.exp_free_get;
                this.daysOffline = data.offline_days;


            }
            this.bShowResourceKeepPanel = false;
            if (this.CheckCanGetResourceKeepReward())
            {
                this.bShowResourceKeepPanel = true;
            }
        }
        #endregion

		#region 红点
        /// <summary>
        /// Returns true while an entry is active and either gold or exp has nothing claimed, free
        /// or paid. Past the first two checks both have some claim, so the third test always holds
        /// and the result is bFirstLogin.
        /// </summary>
        public bool HasNotice()
        {
            if (curHdId > 0)
            {
                if (this.goldFreeGeted == 0 && this.goldDiamondGeted == 0)
                {
                    return true;
                }

                if (this.expFreeGeted == 0 && this.expDiamondGeted == 0)
                {
                    return true;
                }

                if ((this.goldFreeGeted != 0 || this.goldDiamondGeted != 0)
                    && (this.expFreeGeted != 0 || this.expDiamondGeted != 0))
                {
                    if (bFirstLogin)
                    {
                        return true;
                    }
                    else 
                    {
                        return false;
                    }
                }
            }
            return false;
        }
		#endregion

        /// <summary>
        /// Needs the resource-keep system to be open and curHdId to be positive. It then returns
        /// false only when both the paid exp counter and the paid gold counter are above 0; free
        /// claims are not checked.
        /// </summary>
        public bool CheckCanGetResourceKeepReward() //检测主界面是否显示图标
        {
            int nPlayerLevel = this.playerData.GetPlayerAttrInt(PlayerAttrID.PLAYER_INDEX_CURRENT_LEVEL);
            // The row count of the level table serves as the max level.
            int nMaxPlayerLevel = tablemgr.Instance.g_oTblPlayerLevel.m_hTblPlayerLevel.Count;
            SystemOpenModel sysOpenModel = ModelLayer.Instance.systemOpenModel;

            if (!sysOpenModel.IsSystemOpen((int)ENSystemID.RESOURCE_KEEP))
                return false;

            int openLev = DataLayer.Instance.systemOpenData.GetOpenLevelBySystemID(ENSystemID.RESOURCE_KEEP);

            if (curHdId > 0)
            {
                int expGeted = expDiamondGeted;
                // At max level, exp counts as claimed, so only the paid gold counter decides. For
                // example, goldDiamondGeted 0 still shows the icon.
                if (nPlayerLevel >= nMaxPlayerLevel)
                    expGeted = 1;

                if (expGeted > 0 && goldDiamondGeted > 0)
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        public ResourceKeepConfigInfo GetCurrentResourceKeep()
        {
            // Only negative IDs return null here. An ID of 0 goes to the lookup, which logs and
            // returns null if no entry has ID 0.
            if (curHdId < 0) return null;
            return GetResourceKeepConfigData(curHdId);
        }

        /// <summary>
        /// Zeroes showInfo when no reward can be claimed. When one can be claimed but the config
        /// entry is missing, showInfo is left as it was passed in.
        /// </summary>
        public void GetResourceKeepShowInfo(ref ResourceKeepShowInfo showInfo)
        {
            if (this.CheckCanGetResourceKeepReward())
            {
                int gold = 0;
                int exp = 0;
                int goldNeedDiamond = 0;
                int expNeedDiamond = 0;

                ResourceKeepConfigInfo showData = this.GetCurrentResourceKeep();

                if (showData != null)
                {
                    // Rewards grow per offline day up to nDaysLimit days. For example, nGold 1000,
                    // 5 days and limit 3 give 3000.
                    gold = showData.nGold * this.daysOffline;
                    if (gold > showData.nGold * showData.nDaysLimit)
                        gold = showData.nGold * showData.nDaysLimit;

                    exp = showData.nExp * this.daysOffline;
                    if (exp > showData.nExp * showData.nDaysLimit)
                        exp = showData.nExp * showData.nDaysLimit;

                    // Diamond costs are capped at nMaxDiamond instead. For example, nGoldDiamond
                    // 20 for 5 days gives 100, cut to 60 if nMaxDiamond is 60.
                    goldNeedDiamond = showData.nGoldDiamond * this.daysOffline;
                    if (goldNeedDiamond > showData.nMaxDiamond)
                        goldNeedDiamond = showData.nMaxDiamond;

                    expNeedDiamond = showData.nExpDiamond * this.daysOffline;
                    if (expNeedDiamond > showData.nMaxDiamond)
                        expNeedDiamond = showData.nMaxDiamond;

                    showInfo.nId = showData.nID;
                    showInfo.nExpCount = exp;
                    showInfo.nGoldCount = gold;
                    showInfo.nExpNeedDiamond = expNeedDiamond;
                    showInfo.nGoldNeedDiamond = goldNeedDiamond;
                }
            }
            else
            {
                showInfo.nId = 0;
                showInfo.nExpCount = 0;
                showInfo.nGoldCount = 0;
                showInfo.nExpNeedDiamond = 0;
                showInfo.nGoldNeedDiamond = 0;
            }
        }

        public override bool Initialize()
        {
            bFirstLogin = true;
            ParseResourceKeepData();
            return true;
        }

        /// <summary>
        /// Rebuilds the dictionary from the loaded table and records the lowest m_nLevel. With an
        /// empty table, minOpenLevel becomes 99999.
        /// </summary>
        public void ParseResourceKeepData()
        {
            Dictionary<int, StrucCTblResourceKeep> configData = tablemgr.Instance.g_oTblResourceKeep.m_hTblResourceKeep;
            m_dicResourceKeepData = new Dictionary<int, ResourceKeepConfigInfo>(configData.Count);
            int minLevel = 99999;
            foreach (KeyValuePair<int, StrucCTblResourceKeep> pair in configData)
            {
                int nKey = pair.Key;
                if (!m_dicResourceKeepData.ContainsKey(nKey))
                {
                    ResourceKeepConfigInfo data = new ResourceKeepConfigInfo();
                    StrucCTblResourceKeep configInfo = pair.Value;
                    data.nID = configInfo.m_nId;
                    data.nNeddLevel = configInfo.m_nLevel;
                    data.nExp = configInfo.m_nExp;
                    data.nExpDiamond = configInfo.m_nExpDiamond;
                    data.nGold = configInfo.m_nGold;
                    data.nGoldDiamond = configInfo.m_nGoldDiamond;
                    data.nDaysLimit = configInfo.m_nDaysLimit;
                    data.nMaxDiamond = configInfo.m_nMaxDiamond;

                    m_dicResourceKeepData.Add(nKey, data);
                    if (configInfo.m_nLevel < minLevel)
                    {
                        minLevel = configInfo.m_nLevel;
                    }
                }
            }

            minOpenLevel = minLevel;
            // After the copy, the table reference in tablemgr is set to null, leaving this
            // dictionary as the data read here.
            tablemgr.Instance.g_oTblResourceKeep = null;
        }

        /// <summary>
        /// Returns null rather than an empty dictionary when nothing is loaded. Otherwise it
        /// returns the live dictionary, not a copy.
        /// </summary>
        public Dictionary<int, ResourceKeepConfigInfo> GetResourceKeepConfigData()
        {
            if (m_dicResourceKeepData != null && m_dicResourceKeepData.Count != 0)
            {
                return m_dicResourceKeepData;
            }

            return null;
        }

        /// <summary>
        /// Logs an error and returns null for an unknown ID.
        /// </summary>
        public ResourceKeepConfigInfo GetResourceKeepConfigData(int nID)
        {
            if (m_dicResourceKeepData.ContainsKey(nID))
            {
                return m_dicResourceKeepData[nID];
            }
            LSLog.LogError("Please check the ResourcKeep!");
            return null;
        }

        /// <summary>
        /// Matches the required level exactly. If several entries share it, the first in dictionary
        /// enumeration order is returned; on no match it logs and returns null.
        /// </summary>
        public ResourceKeepConfigInfo GetResourceKeepConfigDataByLevel(int nLevel)
        {
            var e = m_dicResourceKeepData.GetEnumerator();
            while (e.MoveNext())
            {
                if (e.Current.Value.nNeddLevel == nLevel)
                {
                    return e.Current.Value;
                }
            }
            LSLog.LogError("Please check the ResourcKeep!");
            return null;
        }

        #region Table
        private PlayerModel playerData
        {
            get { return ModelLayer.Instance.playerModel; }
        }
        #endregion
    }
}
