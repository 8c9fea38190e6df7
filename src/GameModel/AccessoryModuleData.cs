using System.Collections.Generic;
using GameData;
using JalreRia;
using protocol;

namespace GameModel
{
    /// <summary>
    /// The master's accessories: those worn (by wear position), those in the backpack, the
    /// accessory fragments, and today's refine and smelt counts. Worn accessories add their
    /// attributes to the master.
    /// </summary>
    public class AccessoryModuleData : ModelData
    {
        /// <summary>
        /// Wear position -> worn accessory, null for an empty position. Every position of an
        /// accessory the player holds has a key.
        /// </summary>
        public Dictionary<int, MasterAccessoryData> MasterAccessoryDataDic = new Dictionary<int, MasterAccessoryData>();
        public List<MasterAccessoryData> AccBackpackList = new List<MasterAccessoryData>();
        public List<StuffData> ChipsBackpackList = new List<StuffData>();

        /// <summary>
        /// Set when the accessories changed, so the views check again whether a better one can
        /// replace a worn one.
        /// </summary>
        public bool bRefreshReplaceNotice = false;

        public int m_nTodayRefineTimes = 0;
        public int m_nTodayCastTimes = 0;

        /// <summary>
        /// Total fight key; it is not an attribute and is never added to the master.
        /// </summary>
        private const int FIGHT_ATTR_KEY = 3999;
        private Dictionary<MasterModel, Dictionary<int, double>> m_dictAddedAttr = new Dictionary<MasterModel, Dictionary<int, double>>();

        /// <summary>
        /// Rebuilds worn and backpack accessories from the full list.
        /// </summary>
        public void GetAllAccessory(List<AccessoryInfo> list)
        {
            MasterAccessoryDataDic.Clear();
            AccBackpackList.Clear();
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    MasterAccessoryData data;
                    MasterAccessoryData.AddData(list[i], out data);
                    Place(data);
                }
            }
            bRefreshReplaceNotice = true;
        }

        /// <summary>
        /// Applies changed accessories by guid: a count of 0 or less removes one, others are
        /// updated or added.
        /// </summary>
        public void UpdateAccessoryChangeData(List<AccessoryInfo> list)
        {
            if (list == null)
                return;

            for (int i = 0; i < list.Count; i++)
            {
                MasterAccessoryData data = Find(list[i].accessory_guid);
                if (data != null)
                {
                    Remove(data);
                    if (list[i].count <= 0)
                        continue;
                    data.UpdateAccessoryData(list[i]);
                }
                else
                {
                    if (list[i].count <= 0)
                        continue;
                    MasterAccessoryData.AddData(list[i], out data);
                }
                Place(data);
            }
            bRefreshReplaceNotice = true;
        }

        public void UpdateAccessoryFragment(ItemInfo info)
        {
            if (info == null)
                return;

            for (int i = 0; i < ChipsBackpackList.Count; i++)
            {
                if (ChipsBackpackList[i].m_nItemID == info.template_id)
                {
                    if (info.count <= 0)
                        ChipsBackpackList.RemoveAt(i);
                    else
                        ChipsBackpackList[i].UpdateData(info);
                    return;
                }
            }

            if (info.count > 0)
            {
                StuffData chip;
                StuffData.AddData(info, out chip);
                ChipsBackpackList.Add(chip);
            }
        }

        public void UpdateTodayRefineTimes(int times)
        {
            m_nTodayRefineTimes = times;
        }

        public void UpdateTodayCastTimes(int times)
        {
            m_nTodayCastTimes = times;
        }

        public bool IsMaxRefineTimes()
        {
            return m_nTodayRefineTimes >= DataLayer.Instance.miscData.AccessoryDailyRefineLimit;
        }

        /// <summary>
        /// Replaces what the worn accessories added to the master's attributes with their current
        /// attributes.
        /// </summary>
        public void AddAttrToMasterAttr(MasterModel master)
        {
            if (master == null)
                return;

            Dictionary<int, double> added;
            if (m_dictAddedAttr.TryGetValue(master, out added))
            {
                foreach (KeyValuePair<int, double> pair in added)
                {
                    if (master.m_DicAttr.ContainsKey(pair.Key))
                        master.m_DicAttr[pair.Key] -= pair.Value;
                }
                added.Clear();
            }
            else
            {
                added = new Dictionary<int, double>();
                m_dictAddedAttr[master] = added;
            }

            foreach (MasterAccessoryData data in MasterAccessoryDataDic.Values)
            {
                if (data == null)
                    continue;
                foreach (KeyValuePair<int, double> pair in data.dictAttr)
                {
                    if (pair.Key == FIGHT_ATTR_KEY)
                        continue;
                    double value;
                    added.TryGetValue(pair.Key, out value);
                    added[pair.Key] = value + pair.Value;
                    if (master.m_DicAttr.ContainsKey(pair.Key))
                        master.m_DicAttr[pair.Key] += pair.Value;
                    else
                        master.m_DicAttr[pair.Key] = pair.Value;
                }
            }
        }

        /// <summary>
        /// Status -1 is the backpack; any other status is worn at the accessory's wear position.
        /// </summary>
        private void Place(MasterAccessoryData data)
        {
            int pos = data.singleTemplateData != null ? data.singleTemplateData.nWearPos : 0;
            if (data.Status == -1)
            {
                AccBackpackList.Add(data);
                if (!MasterAccessoryDataDic.ContainsKey(pos))
                    MasterAccessoryDataDic[pos] = null;
            }
            else
            {
                MasterAccessoryDataDic[pos] = data;
            }
        }

        private void Remove(MasterAccessoryData data)
        {
            if (AccBackpackList.Remove(data))
                return;

            List<int> keys = new List<int>(MasterAccessoryDataDic.Keys);
            for (int i = 0; i < keys.Count; i++)
            {
                if (MasterAccessoryDataDic[keys[i]] == data)
                    MasterAccessoryDataDic[keys[i]] = null;
            }
        }

        private MasterAccessoryData Find(long guid)
        {
            for (int i = 0; i < AccBackpackList.Count; i++)
            {
                if (AccBackpackList[i].guid == guid)
                    return AccBackpackList[i];
            }
            foreach (MasterAccessoryData data in MasterAccessoryDataDic.Values)
            {
                if (data != null && data.guid == guid)
                    return data;
            }
            return null;
        }

        public override void Clear()
        {
            MasterAccessoryDataDic.Clear();
            AccBackpackList.Clear();
            ChipsBackpackList.Clear();
            m_dictAddedAttr.Clear();
            m_nTodayRefineTimes = 0;
            m_nTodayCastTimes = 0;
            bRefreshReplaceNotice = false;
        }
    }
}
