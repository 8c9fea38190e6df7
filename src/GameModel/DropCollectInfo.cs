/*
 * Tracks collection progress for one item. It keeps a starting count, the live count read from the
 * bag, a step counter with a limit, a history from step index to item count, and a list of prize
 * data. FillTimeCount rebuilds the history from a prize list as a running total that starts at
 * beginCount. AddTimeCount records a value at the current step and then advances it. ClearPrize
 * and ClearTimeHistory empty the two collections.
 */
using GameData;
using protocol;
using System.Collections.Generic;
using Tableload;

/// <summary>
/// 收集醒目的信息类
/// </summary>
namespace GameModel
{
    public class DropCollectInfo
    {
        public int itemId = 0;
        public int nType = 0;
        public int beginCount = 0;
        public int curCount = 0;			// 当前数量
        public int needCount = 0;		// 需求数量
        public int curTimeCount = 0;       // 当前进度
        public int maxTimeCount = 0;       // 最大进度

        /// <summary>
        /// Keyed by step index: curTimeCount in AddTimeCount, or the prize position in
        /// FillTimeCount.
        /// </summary>
        public Dictionary<int, int> m_timeHistory = new Dictionary<int, int>();
        public List<PrizeInfoData> m_prizeList = new List<PrizeInfoData>();

        /// <summary>
        /// The passed count seeds both beginCount and curCount; ResetBeginCount later moves only
        /// the baseline used by FillTimeCount.
        /// </summary>
        public DropCollectInfo(int itemID,int nType, int curCount, int needCount)
        {
            this.itemId = itemID;
            this.nType = nType;
            this.beginCount = curCount;
            this.curCount = curCount;
            this.needCount = needCount;
            curTimeCount = 0;
        }

        public int UpdateCollectCount()
        {
            curCount = (int)bagModel.getItemCount(this.itemId);
            return curCount;
        }

        public int GetTimeHistoryValue(int timeKey)
        {
            int count = 0;
            // TryGetValue leaves count at 0 for a missing key, so steps that were never recorded
            // read as zero.
            m_timeHistory.TryGetValue(timeKey, out count);
            return count;
        }

        public void AddTimeCount(int getItemCount)
        {
            // Overwrites whatever is stored at this index, including a value written earlier by
            // FillTimeCount.
            m_timeHistory[curTimeCount] = getItemCount;
            curTimeCount++;
        }

        public void ResetBeginCount(int count)
        {
            beginCount = count;
        }

        public void FillTimeCount(List<PrizeInfo> prizeAll)
        {
            if (prizeAll == null)
                return;
            m_timeHistory.Clear();
            // Running total, for example beginCount 5 with prizes holding 2, 0 and 1 matching
            // entries gives history {0:7, 1:7, 2:8}.
            int tempCount = beginCount;
            for (int i = 0; i < prizeAll.Count; ++i)
            { 
                PrizeInfo pInfo = prizeAll[i];
                int itemCount = 0;
                if (pInfo != null && pInfo.prize_show_item != null)
                {
                    for (int j = 0; j < pInfo.prize_show_item.Count; ++j)
                    {
                        PrizeShowItem prInfo = pInfo.prize_show_item[j];
                        if (prInfo == null)
                            continue;

                        // Each matching entry adds exactly one, whatever else the entry carries.
                        if (prInfo.item_id == this.itemId)
                            itemCount++;
                    }
                }
                tempCount = tempCount + itemCount;
                m_timeHistory[i] = tempCount;
            }
        }

        public int GetTimeCount()
        {
            return this.curTimeCount;
        }
        //重置计时器
        public void ResetTimeCount(int time)
        {
            this.curTimeCount = 0;
            this.maxTimeCount = time;
        }

        //检查是否满足时限
        public bool TimeIsOver()
        {
            // maxTimeCount defaults to 0, so this is true until ResetTimeCount sets a limit.
            return curTimeCount >= maxTimeCount;
        }

        public List<PrizeInfoData> GetPrizeInfo()
        {
            return m_prizeList;
        }

        public void ClearPrize()
        {
            for (int i = 0; i < m_prizeList.Count; ++i)
            {
                var prizeList = m_prizeList[i].prize_show_item;
                for (int j = 0; j < prizeList.Count; ++j)
                {
                    // Entries are set to null before the list is cleared, and then the outer list
                    // is emptied as well.
                    prizeList[j] = null;
                }
                prizeList.Clear();
            }
            m_prizeList.Clear();
        }

        public void ClearTimeHistory()
        {
            m_timeHistory.Clear();
        }
        public void AddPrize(List<PrizeInfo> prizeList)
        {
            if (prizeList == null || prizeList.Count == 0)
                return;
            for (int i = 0; i < prizeList.Count; ++i)
            {
                PrizeInfoData prize;
                // Each PrizeInfo is converted and appended in order; earlier prizes stay until
                // ClearPrize.
                PrizeInfoData.AddData(prizeList[i], out prize);
                m_prizeList.Add(prize);
            }
        }

        /// <summary>
        /// Read from the ModelLayer singleton on every access, so UpdateCollectCount always sees
        /// the current bag.
        /// </summary>
        BagData bagModel
        {
            get { return ModelLayer.Instance.bagModelData; }
        }

    }
}
