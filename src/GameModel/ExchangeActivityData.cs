/*
 * Holds one exchange activity received from the server and works out its display state from the
 * current time. AddData copies the server fields and then calls ParsActivityTime, which sets the
 * in-activity and preview flags, the tab countdown text and the date-range text.
 * UpdateExchangeInfoData merges one changed exchange row back into the item list.
 */
using System;
using System.Collections.Generic;
using GameData;
using protocol;
using System.Globalization;

namespace GameModel
{
    public class ExchangeActivityData : ModelData
    {
        public int eventInfoID;
        public string tabName;
        public string sprName;
        public string eventInfoDesc;
        public int eventInfoSeqID;

        public string ToggleShowTime;
        public long startTime;
        public long endTime;
        public string preTime;

        public string timeDes;

        public bool bInActivityTime;
        public bool bPreShowTime;

        public List<ExchangeActivityInfoItem> exchangeItems;

        public void AddData(ExchangeActivityInfo info)
        {
            // The new list is replaced by info.items on the next line, so the list stored is the
            // server message's own instance.
            exchangeItems = new List<ExchangeActivityInfoItem>();

            exchangeItems = info.items;
            eventInfoID = info.id;
            tabName = info.tab_name;
            sprName = info.atlas;
            eventInfoDesc = info.desc;
            eventInfoSeqID = info.sort_id;
            startTime = info.start_time;
            endTime = info.end_time;
            preTime = info.pre_show_time;

            ParsActivityTime();
        }

        public void ParsActivityTime()
        {
            // The defaults assume the activity is running; only the ended and not-yet-started
            // branches clear bInActivityTime, so during the preview phase both flags are true.
            bInActivityTime = true;
            bPreShowTime = false;

            DateTime sTime = TimeUtil.ConvertIntDateTime(startTime);
            DateTime eTime = TimeUtil.ConvertIntDateTime(endTime);
            // Start and end are numeric stamps converted through TimeUtil, while preTime is text
            // parsed below in the form "yyyy:MM:dd-HH:mm:ss"; ParseExact throws on any other
            // format.
            DateTime curTime = TimeUtil.ConvertIntDateTime(TimeUtil.TimeStamp);

            DateTime preShowTime = new DateTime();

            TimeSpan validTimeToStart = curTime.Subtract(sTime);
            TimeSpan validTimeToEnd = eTime.Subtract(curTime);
            TimeSpan validTimePreStartToStart = new TimeSpan();

            // An empty preTime means there is no preview phase; the span then stays zero and the
            // preview branch cannot match.
            if (preTime != "")
            {
                preShowTime = DateTime.ParseExact(preTime, "yyyy:MM:dd-HH:mm:ss", CultureInfo.InvariantCulture);
                validTimePreStartToStart = curTime.Subtract(preShowTime);
            }




            // The preview phase is when the preview time has passed but the start has not. If the
            // start is still ahead outside the preview phase, bInActivityTime is cleared and
            // ToggleShowTime is emptied.
            if (preTime != "" && validTimePreStartToStart.TotalSeconds > 0 && validTimeToStart.TotalSeconds < 0)
            {
                bPreShowTime = true;
                ToggleShowTime = string.Format(PromptData.GetPrompt("ActPreShowTimeDes"), sTime.Month, sTime.Day);
            }
            else if (validTimeToStart.TotalSeconds > 0 && validTimeToEnd.TotalSeconds > 0)
            {
                // Running phase, with the start passed and the end still ahead. A nonzero day
                // count from TimeUtil.GetDataTime shows the day prompt; otherwise the remaining
                // seconds are formatted as hours, minutes and seconds.
                DataTimeObj dateTime = TimeUtil.GetDataTime((int)validTimeToEnd.TotalSeconds);
                if (dateTime.Day != 0)
                {
                    ToggleShowTime = string.Format(PromptData.GetPrompt("SomeDay"), dateTime.Day) +
                                     PromptData.GetPrompt("SericeActivityEnd");
                }
                else
                {
                    ToggleShowTime = TimeUtil.formatLongTime((int)validTimeToEnd.TotalSeconds, eTimeFormat.TF_CHINAHMS) +
                                     PromptData.GetPrompt("SericeActivityEnd");
                }
            }
            else if (validTimeToEnd.TotalSeconds < 0)
            {
                // The end has passed, so the activity is closed and shows the ended prompt.
                bInActivityTime = false;
                ToggleShowTime = PromptData.GetPrompt("ActivityEnd");
            }
            else if (validTimeToStart.TotalSeconds < 0)
            {
                bInActivityTime = false;
                ToggleShowTime = string.Empty;
            }


            // Set in every case, including when no branch above matched, for example when the
            // current second equals the start exactly; ToggleShowTime then keeps its previous
            // value.
            timeDes = string.Format(PromptData.GetPrompt("ExchangeActTimeDes"), sTime.Month, sTime.Day, eTime.Month, eTime.Day);
        }

        public void UpdateExchangeInfoData(ExchangeActivityInfoItem data)
        {
            for (int i = 0; i < exchangeItems.Count; i++)
            {
                // Every item receives the incoming total consumption count; only the row whose
                // sub_id matches is replaced by the incoming object itself.
                exchangeItems[i].consume_item_total_cnt = data.consume_item_total_cnt;
                if (exchangeItems[i].sub_id == data.sub_id)
                {
                    exchangeItems[i] = data;
                }
            }
        }
    }
}
