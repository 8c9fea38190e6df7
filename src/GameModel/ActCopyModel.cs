/*
 * Keeps the copy configuration loaded once from the ActCopy table, split by play type into daily
 * and activity lists sorted by show index. It also keeps the server-side copy state keyed by group
 * id. Config lookups build the lists on first use; UpdateData parses server JSON and takes the
 * group id from the matching config entry. UpdateActCopyOpenTime overwrites every config entry's
 * open window from a protocol response. Because the loader releases the table after reading, the
 * two config lists are built once and then reused.
 */
namespace GameModel
{
    using GameData;
    using LitJson;
    using protocol;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Tableload;

    public class ActCopyModel : ModelData
    {
        /// <summary>
        /// Server state keyed by group id; holds at most one entry after each UpdateData call.
        /// </summary>
        private Dictionary<int, ActCopyData> actGroupDict = null;
        /// <summary>
        /// Config entries with play type 1; null until the lazy loader runs.
        /// </summary>
        private List<ActCopyConfigData> actCopys = null;
        /// <summary>
        /// Config entries with play type 0; built together with actCopys.
        /// </summary>
        private List<ActCopyConfigData> dailyCopys = null;

        /// <summary>
        /// Searches the activity list first, then the daily list, and returns the first entry whose
        /// id matches, or null.
        /// </summary>
        public ActCopyConfigData GetActCopyConfigItemData(int id)
        {
            if (this.actCopys == null)
            {
                this.InitActCopyConfigData();
            }
            // Both lists are created by the same loader call, so this second check only matters if
            // dailyCopys was nulled separately.
            if (this.dailyCopys == null)
            {
                this.InitActCopyConfigData();
            }
            for (int i = 0; i < this.actCopys.Count; i++)
            {
                if (this.actCopys[i].id == id)
                {
                    return this.actCopys[i];
                }
            }
            for (int j = 0; j < this.dailyCopys.Count; j++)
            {
                if (this.dailyCopys[j].id == id)
                {
                    return this.dailyCopys[j];
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the other lookups, this one does not trigger loading, so it returns null until
        /// some other call has built the config lists. It searches only the activity list and
        /// compares the id with the enum's integer value.
        /// </summary>
        public ActCopyConfigData GetActCopyDataByID(eChallengeCopyType actType)
        {
            if (this.actCopys == null)
            {
                return null;
            }
            for (int i = 0; i < this.actCopys.Count; i++)
            {
                if (this.actCopys[i].id == ((int) actType))
                {
                    return this.actCopys[i];
                }
            }
            return null;
        }

        public List<ActCopyConfigData> GetActCopyConfigData()
        {
            if (this.actCopys == null)
            {
                this.InitActCopyConfigData();
            }
            return this.actCopys;
        }

        /// <summary>
        /// Returns null both before any server update and when the group id is unknown.
        /// </summary>
        public ActCopyData GetActCopyData(int groupId)
        {
            if ((this.actGroupDict == null) || (this.actGroupDict.Count == 0))
            {
                return null;
            }
            ActCopyData data = null;
            this.actGroupDict.TryGetValue(groupId, out data);
            return data;
        }

        public List<ActCopyConfigData> GetActDailyCopyConfigData()
        {
            if (this.dailyCopys == null)
            {
                this.InitActCopyConfigData();
            }
            return this.dailyCopys;
        }

        /// <summary>
        /// Searches only the activity list. Because the loader copies each row's id into type,
        /// matching on type is the same as matching on id; the first match wins.
        /// </summary>
        public ActCopyConfigData GetCopyConfigDataByType(eChallengeCopyType type)
        {
            List<ActCopyConfigData> actCopyConfigData = this.GetActCopyConfigData();
            ActCopyConfigData data = null;
            for (int i = 0; i < actCopyConfigData.Count; i++)
            {
                if (actCopyConfigData[i].type == ((int) type))
                {
                    data = actCopyConfigData[i];
                    break;
                }
            }
            return data;
        }

        /// <summary>
        /// Searches only the daily list for the entry with type 6, or returns null.
        /// </summary>
        public ActCopyConfigData GetDanQiCopyConfigData()
        {
            List<ActCopyConfigData> actDailyCopyConfigData = this.GetActDailyCopyConfigData();
            ActCopyConfigData data = null;
            for (int i = 0; i < actDailyCopyConfigData.Count; i++)
            {
                if (actDailyCopyConfigData[i].type == 6)
                {
                    data = actDailyCopyConfigData[i];
                    break;
                }
            }
            return data;
        }

        /// <summary>
        /// Searches only the daily list for the entry with type 2, or returns null.
        /// </summary>
        public ActCopyConfigData GetFairylandCopyConfigData()
        {
            List<ActCopyConfigData> actDailyCopyConfigData = this.GetActDailyCopyConfigData();
            ActCopyConfigData data = null;
            for (int i = 0; i < actDailyCopyConfigData.Count; i++)
            {
                if (actDailyCopyConfigData[i].type == 2)
                {
                    data = actDailyCopyConfigData[i];
                    break;
                }
            }
            return data;
        }

        /// <summary>
        /// Searches only the daily list for the entry with type 9, or returns null.
        /// </summary>
        public ActCopyConfigData GetStruggleCopyConfigData()
        {
            List<ActCopyConfigData> actDailyCopyConfigData = this.GetActDailyCopyConfigData();
            ActCopyConfigData data = null;
            for (int i = 0; i < actDailyCopyConfigData.Count; i++)
            {
                if (actDailyCopyConfigData[i].type == 9)
                {
                    data = actDailyCopyConfigData[i];
                    break;
                }
            }
            return data;
        }

        /// <summary>
        /// Searches only the daily list for the entry with type 1, or returns null.
        /// </summary>
        public ActCopyConfigData GetTreasureCopyConfigData()
        {
            List<ActCopyConfigData> actDailyCopyConfigData = this.GetActDailyCopyConfigData();
            ActCopyConfigData data = null;
            for (int i = 0; i < actDailyCopyConfigData.Count; i++)
            {
                if (actDailyCopyConfigData[i].type == 1)
                {
                    data = actDailyCopyConfigData[i];
                    break;
                }
            }
            return data;
        }

        /// <summary>
        /// Turns every ActCopy table row into an ActCopyConfigData, sorts each row into the daily
        /// or activity list, and then drops the global table reference. Any call after the first
        /// would read a null table, so callers reach this only through the null checks on the
        /// lists.
        /// </summary>
        private void InitActCopyConfigData()
        {
            this.actCopys = new List<ActCopyConfigData>();
            this.dailyCopys = new List<ActCopyConfigData>();
            Dictionary<int, StrucCTblActCopy> m_hTblActCopy = tablemgr.Instance.g_oTblActCopy.m_hTblActCopy;
            foreach (KeyValuePair<int, StrucCTblActCopy> pair in m_hTblActCopy)
            {
                StrucCTblActCopy copy = pair.Value;
                ActCopyConfigData item = new ActCopyConfigData();
                item.id = copy.m_nId;
                item.name = copy.m_strName;
                // Split always returns at least one element, so the name becomes the text before
                // the first '|', for example "Trial|extra" becomes "Trial".
                string[] textArray1 = copy.m_strName.Split(new char[] { '|' });
                if (textArray1.Length != 0)
                {
                    item.name = textArray1[0];
                }
                item.objectName = copy.m_strObjectName;
                // type repeats the row id; lookups by type and by id therefore hit the same entry.
                item.type = copy.m_nId;
                item.showindex = copy.m_nShowIndex;
                item.groupId = copy.m_nGroupId;
                // The table count is multiplied by 60, so 5 becomes 300.
                item.coutnDown = copy.m_nCountDown * 60;
                string[] textArray2 = copy.m_strActEnterBg.Split(new char[] { '|' });
                // Only a value with exactly one '|' is used, split into atlas then image; any
                // other shape leaves both fields null.
                if (textArray2.Length == 2)
                {
                    item.actEnterBgAtlas = textArray2[0];
                    item.actEnterBg = textArray2[1];
                }
                item.showPrize = copy.m_strShowPrize;
                item.nSystemID = copy.m_nSystemID;
                item.nShowLevel = copy.m_nIsShow;
                item.bIsShowBuyBtn = copy.m_nIsShowBuyBtn >= 1;
                item.extraCoef = copy.m_nExtraCoef;
                item.prizeStr = copy.m_strShowPrizeID;
                item.nPlayType = copy.m_nPlayType;
                // Every ';'-separated part must be an integer, or int.Parse throws; an empty
                // string here would also throw.
                string[] textArray3 = copy.m_strOpenWeek.Split(new char[] { ';' });
                for (int i = 0; i < textArray3.Length; i++)
                {
                    item.openWeek.Add(int.Parse(textArray3[i]));
                }
                item.allDayOpen = true;
                // Rows whose play type is neither 0 nor 1 are built but kept in neither list.
                if (item.nPlayType == 0)
                {
                    this.dailyCopys.Add(item);
                }
                else if (item.nPlayType == 1)
                {
                    this.actCopys.Add(item);
                }
                // The sort runs on every pass of the loop; the final result is both lists in
                // ascending show index.
                this.dailyCopys.Sort((item1, item2) => item1.showindex - item2.showindex);
                this.actCopys.Sort((item1, item2) => item1.showindex - item2.showindex);
            }
            tablemgr.Instance.g_oTblActCopy = null;
        }

        /// <summary>
        /// True once UpdateData has stored a group entry.
        /// </summary>
        public bool IsInitSetverData()
        {
            return ((this.actGroupDict != null) && (this.actGroupDict.Count != 0));
        }

        /// <summary>
        /// Replaces the whole server state with the single "active2" object. The config list must
        /// contain that object's id, since its groupId is read without a null check and becomes the
        /// dictionary key.
        /// </summary>
        public override void UpdateData(JsonData arg)
        {
            if (this.actGroupDict != null)
            {
                this.actGroupDict.Clear();
            }
            if (this.actGroupDict == null)
            {
                this.actGroupDict = new Dictionary<int, ActCopyData>();
            }
            ActCopyData item = null;
            JsonData data = arg["active2"];
            ActCopyData.AddData(data, out item);
            ActCopyConfigData actCopyConfigItemData = this.GetActCopyConfigItemData(item.id);
            item.groupId = actCopyConfigItemData.groupId;
            this.actGroupDict.Add(item.groupId, item);
        }

        /// <summary>
        /// Puts the daily and activity config entries into one list and resets each to all-day. It
        /// then applies the first response item whose actId equals the entry's type. An openTime of
        /// "0" or "" leaves the entry all-day. Otherwise "0930;2100" gives 09:30-21:00, because
        /// each number is split into hour (/100) and minute (%100).
        /// </summary>
        public void UpdateActCopyOpenTime(C2SGetAllActOpenTimeResponse response)
        {
            List<ActCopyConfigData> actDailyCopyConfigData = this.GetActDailyCopyConfigData();
            List<ActCopyConfigData> actCopyConfigData = this.GetActCopyConfigData();
            List<ActCopyConfigData> list3 = new List<ActCopyConfigData>();
            list3.AddRange(actDailyCopyConfigData);
            list3.AddRange(actCopyConfigData);
            for (int i = 0; i < list3.Count; i++)
            {
                ActCopyConfigData data = list3[i];
                data.ClearOpenTime();
                List<OneActOpenTimeItem>.Enumerator enumerator = response.info.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    OneActOpenTimeItem current = enumerator.Current;
                    if (data.type == current.actId)
                    {
                        if ((current.openTime != "0") && !(current.openTime == ""))
                        {
                            data.allDayOpen = false;
                            // ClearOpenTime does not touch these strings, so they are blanked
                            // before the new value is parsed.
                            data.firstOpenTime = "";
                            data.secondOpenTime = "";
                            string[] separator = current.openTime.Split(new char[] { '|' });
                            if (separator.Length != 0)
                            {
                                data.firstOpenTime = separator[0];
                                string[] textArray2 = separator[0].Split(new char[] { ';' });
                                if (textArray2.Length == 2)
                                {
                                    data.allDayOpen = false;
                                    data.startHour = Convert.ToInt32(textArray2[0]) / 100;
                                    data.startMinute = Convert.ToInt32(textArray2[0]) % 100;
                                    data.endHour = Convert.ToInt32(textArray2[1]) / 100;
                                    data.endMinute = Convert.ToInt32(textArray2[1]) % 100;
                                }
                            }
                            // A second '|' segment is stored only as text; the hour and minute
                            // fields always come from the first segment.
                            if (separator.Length > 1)
                            {
                                data.firstOpenTime = separator[0];
                                data.secondOpenTime = separator[1];
                            }
                        }
                        // Stops at the first matching response item, so later duplicates for the
                        // same actId are ignored.
                        break;
                    }
                }
            }
        }
    }
}
