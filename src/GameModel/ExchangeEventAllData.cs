/*
 * Keeps one ExchangeActivityData per exchange event the server sent. UpdateData rebuilds the whole
 * list from each update and orders it by eventInfoSeqID.
 */
using System.Collections.Generic;
using protocol;

namespace GameModel
{
    /// <summary>
    /// Every exchange event the server sent, one ExchangeActivityData each, in the events' sort
    /// order (sort_id).
    /// </summary>
    public class ExchangeEventAllData : ModelData
    {
        private List<ExchangeActivityData> m_listEvent = new List<ExchangeActivityData>();

        public List<ExchangeActivityData> EventList
        {
            get { return m_listEvent; }
        }

        public override void Clear()
        {
            m_listEvent.Clear();
            // The model's own list is emptied before the base Clear runs.
            base.Clear();
        }

        /// <summary>Each update replaces all events.</summary>
        public void UpdateData(List<ExchangeActivityInfo> data)
        {
            m_listEvent.Clear();
            if (data != null)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    // Null entries are skipped, so the list can be shorter than the incoming data.
                    if (data[i] == null)
                    {
                        continue;
                    }
                    ExchangeActivityData item = new ExchangeActivityData();
                    item.AddData(data[i]);
                    m_listEvent.Add(item);
                }
            }
            // List.Sort is not stable, so events with equal eventInfoSeqID may end up in either
            // order. Example: ids 3, 1, 2 come out as 1, 2, 3.
            m_listEvent.Sort((a, b) => a.eventInfoSeqID.CompareTo(b.eventInfoSeqID));
        }
    }
}
