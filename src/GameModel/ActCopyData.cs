/*
 * Builds and refreshes a copy's server state from LitJson data: id, last time, remaining times and
 * the per-item list read from "active_items". ActCopyItemData parses each item. groupId is not
 * read from the JSON; ActCopyModel sets it afterwards from the matching config entry.
 */
namespace GameModel
{
    using LitJson;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class ActCopyData
    {
        public int id;
        public int groupId;
        public int lastTime;
        public int remainNum;
        /// <summary>
        /// Stays null when the JSON carried no items, so readers must check for null as well as for
        /// an empty list.
        /// </summary>
        public List<ActCopyItemData> info = null;

        public static void AddData(JsonData arg, out ActCopyData outData)
        {
            ActCopyData data = new ActCopyData();
            data.id = (int) arg["aid"];
            data.lastTime = (int) arg["lasttime"];
            data.remainNum = (int) arg["times"];
            JsonData obj2 = arg["active_items"];
            // A missing, non-array or empty "active_items" leaves info null instead of creating an
            // empty list.
            if (((obj2 != null) && obj2.IsArray) && (obj2.Count > 0))
            {
                data.info = new List<ActCopyItemData>();
                foreach (JsonData data2 in obj2)
                {
                    ActCopyItemData item = null;
                    ActCopyItemData.AddData(data2, out item);
                    data.info.Add(item);
                }
            }
            outData = data;
        }

        /// <summary>
        /// Overwrites the counters and rebuilds the item list. An existing list is cleared and
        /// reused, so after an update with no items, info can be empty rather than null; id and
        /// groupId are kept.
        /// </summary>
        public void UpdateData(JsonData arg)
        {
            this.lastTime = (int) arg["lasttime"];
            this.remainNum = (int) arg["times"];
            JsonData data = arg["active_items"];
            if (this.info != null)
            {
                this.info.Clear();
            }
            if (((data != null) && data.IsArray) && (data.Count > 0))
            {
                if (this.info == null)
                {
                    this.info = new List<ActCopyItemData>();
                }
                foreach (JsonData data2 in data)
                {
                    ActCopyItemData item = null;
                    ActCopyItemData.AddData(data2, out item);
                    this.info.Add(item);
                }
            }
        }
    }
}
