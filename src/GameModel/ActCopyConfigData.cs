/*
 * Holds one configured copy's table settings plus its daily open window. ActCopyModel fills the
 * fields from the table, then resets and re-parses the window from server data. CheckInOpenTime
 * tests the current server time against that window, and GetTodayOpenTimeStr formats the window
 * for display.
 */
namespace GameModel
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class ActCopyConfigData
    {
        public int id;
        public int nPlayType;
        public string name;
        public string objectName;
        public int type;
        public int showindex;
        public int groupId;
        public int coutnDown;
        public string showPrize;
        public string actEnterBg;
        public string actEnterBgAtlas;
        public int nSystemID;
        public int nShowLevel;
        public bool bIsShowBuyBtn;
        public int extraCoef;
        public string prizeStr;
        public bool allDayOpen = true;
        public int startHour = 0;
        public int startMinute = 0;
        public int endHour = 0;
        public int endMinute = 0;
        public string firstOpenTime = "";
        public string secondOpenTime = "";
        /// <summary>
        /// Filled from the table's ';'-separated weekday list; starts empty, so a fresh instance
        /// has no weekdays.
        /// </summary>
        public List<int> openWeek = new List<int>();

        /// <summary>
        /// Compares only hour and minute of the server clock, and both ends are inclusive. For
        /// example, with a window of 09:30-21:00, the check is true at 09:30 and at 21:00 but false
        /// at 21:01.
        /// </summary>
        public bool CheckInOpenTime()
        {
            if (this.allDayOpen)
            {
                return true;
            }
            DateTime serverNow = GameData.TimeUtil.ServerNow;
            // The time is at or after the start when the hour is later, or the hour is the same
            // and the minute has reached startMinute.
            bool flag = (serverNow.Hour > this.startHour) || ((serverNow.Hour == this.startHour) && (serverNow.Minute >= this.startMinute));
            bool flag2 = (serverNow.Hour < this.endHour) || ((serverNow.Hour == this.endHour) && (serverNow.Minute <= this.endMinute));
            return (flag && flag2);
        }

        /// <summary>
        /// Resets to the all-day state before each server update; firstOpenTime and secondOpenTime
        /// are left as they are.
        /// </summary>
        public void ClearOpenTime()
        {
            this.allDayOpen = true;
            this.startHour = 0;
            this.startMinute = 0;
            this.endHour = 0;
            this.endMinute = 0;
        }

        /// <summary>
        /// Pads each part to two digits, so start 9:05 and end 21:00 format as "09:05-21:00".
        /// </summary>
        public string GetTodayOpenTimeStr()
        {
            return $"{this.startHour:D2}:{this.startMinute:D2}-{this.endHour:D2}:{this.endMinute:D2}";
        }
    }
}
