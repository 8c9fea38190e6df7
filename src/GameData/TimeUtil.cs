using System;
using System.Globalization;

namespace GameData
{
    public enum eTimeFormat
    {
        eTimeFormat_DHMS = 0,
        eTimeFormat_4,
        eTime_4,
        TimeType_HH_MM,
        TF_CHINAHMS,
    }

    public enum eTimeShowType
    {
        SHOW_ALL = 0,
        SHOW_DAY,
        SHOW_HOUR,
    }

    /// <summary>
    /// A span of seconds split into days, hours, minutes and seconds.
    /// </summary>
    public class DataTimeObj
    {
        public int Day;
        public int Hour;
        public int Minute;
        public int Second;
    }

    /// <summary>
    /// Server time helpers. Times are Unix timestamps in seconds; dates are local time. The game
    /// server runs on the same machine, so server time is the machine clock.
    /// </summary>
    public static class TimeUtil
    {
        private static readonly DateTime s_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Opening time of the game server (seconds); 0 until the server reports it.
        /// </summary>
        public static long OpenServerTimeStamp = 0;

        /// <summary>
        /// End of the opening-days service activity (seconds).
        /// </summary>
        public static long ServiceActivityEndTime = 0;

        /// <summary>
        /// Now, in seconds.
        /// </summary>
        public static long TimeStamp
        {
            get { return (long)(DateTime.UtcNow - s_epoch).TotalSeconds; }
        }

        /// <summary>
        /// Now on the client, in milliseconds.
        /// </summary>
        public static long ClientTimeStamp
        {
            get { return (long)(DateTime.UtcNow - s_epoch).TotalMilliseconds; }
        }

        public static DateTime ServerNow
        {
            get { return ConvertIntDateTime(TimeStamp); }
        }

        /// <summary>
        /// A timestamp in seconds as a local date.
        /// </summary>
        public static DateTime ConvertIntDateTime(long lTimeStamp)
        {
            return s_epoch.AddSeconds(lTimeStamp).ToLocalTime();
        }

        /// <summary>
        /// A local date as a timestamp in seconds.
        /// </summary>
        public static long GetTimeStamp(DateTime dt)
        {
            return (long)(dt.ToUniversalTime() - s_epoch).TotalSeconds;
        }

        /// <summary>
        /// Today as "yyyyMMdd".
        /// </summary>
        public static string GetServerNowDayString()
        {
            return ServerNow.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Day of the week, 1 (Monday) to 7 (Sunday).
        /// </summary>
        public static int GetServerWeekNow()
        {
            DayOfWeek day = ServerNow.DayOfWeek;
            return day == DayOfWeek.Sunday ? 7 : (int)day;
        }

        /// <summary>
        /// Reads a server config time: a timestamp, or a date such as "2020-01-01 00:00:00".
        /// Returns 0 when it is neither.
        /// </summary>
        public static long ParseServerConfigTimeStr(string strTime)
        {
            if (string.IsNullOrEmpty(strTime))
            {
                return 0;
            }
            long lStamp;
            if (long.TryParse(strTime.Trim(), out lStamp))
            {
                return lStamp;
            }
            DateTime dt;
            if (DateTime.TryParse(strTime.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dt))
            {
                return GetTimeStamp(dt);
            }
            return 0;
        }

        public static DataTimeObj GetDataTime(long lSeconds)
        {
            if (lSeconds < 0)
            {
                lSeconds = 0;
            }
            DataTimeObj obj = new DataTimeObj();
            obj.Day = (int)(lSeconds / 86400);
            obj.Hour = (int)(lSeconds % 86400 / 3600);
            obj.Minute = (int)(lSeconds % 3600 / 60);
            obj.Second = (int)(lSeconds % 60);
            return obj;
        }

        /// <summary>
        /// A span of seconds as text in the given format.
        /// </summary>
        public static string formatLongTime(int nSeconds, eTimeFormat eFormat)
        {
            DataTimeObj t = GetDataTime(nSeconds);
            switch (eFormat)
            {
                case eTimeFormat.TimeType_HH_MM:
                    return string.Format("{0:D2}:{1:D2}", t.Day * 24 + t.Hour, t.Minute);
                case eTimeFormat.TF_CHINAHMS:
                    return string.Format("{0}时{1}分{2}秒", t.Day * 24 + t.Hour, t.Minute, t.Second);
                case eTimeFormat.eTimeFormat_4:
                case eTimeFormat.eTime_4:
                    return string.Format("{0}天{1:D2}:{2:D2}:{3:D2}", t.Day, t.Hour, t.Minute, t.Second);
                default:
                    return string.Format("{0}天{1}时{2}分{3}秒", t.Day, t.Hour, t.Minute, t.Second);
            }
        }

        /// <summary>
        /// Time left of an activity whose times are config strings: a timestamp, a date such as
        /// "2020-01-01 00:00:00", or the activity form "2020:01:01-00:00:00".
        /// </summary>
        public static string GetActivityRestTime(string strStartTime, string strEndTime, eTimeShowType eShow)
        {
            return GetActivityRestTime(ParseActivityTimeStr(strStartTime), ParseActivityTimeStr(strEndTime), eShow);
        }

        private static long ParseActivityTimeStr(string strTime)
        {
            long lStamp = ParseServerConfigTimeStr(strTime);
            DateTime dt;
            if (lStamp == 0 && !string.IsNullOrEmpty(strTime)
                && DateTime.TryParseExact(strTime.Trim(), "yyyy:MM:dd-HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dt))
            {
                lStamp = GetTimeStamp(dt);
            }
            return lStamp;
        }

        /// <summary>
        /// Time left until lEndTime (seconds), or "" before lStartTime and after the end.
        /// </summary>
        public static string GetActivityRestTime(long lStartTime, long lEndTime, eTimeShowType eShow)
        {
            long lNow = TimeStamp;
            if (lNow < lStartTime || lNow >= lEndTime)
            {
                return "";
            }
            DataTimeObj t = GetDataTime(lEndTime - lNow);
            switch (eShow)
            {
                case eTimeShowType.SHOW_DAY:
                    return string.Format("{0}天", t.Day);
                case eTimeShowType.SHOW_HOUR:
                    return string.Format("{0}时", t.Day * 24 + t.Hour);
                default:
                    return formatLongTime((int)(lEndTime - lNow), eTimeFormat.eTimeFormat_DHMS);
            }
        }
    }
}
