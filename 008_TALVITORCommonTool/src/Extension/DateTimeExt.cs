/*
 * Helpers for DateTime: formatting through composite format strings and shared format constants,
 * comparisons, whole-second differences, conversions built on the UTC Jan1st1970 field,
 * time-of-day range checks, and SQL Server datetime bounds. Numbers given as strings are read with
 * ConvertToInt, so unparsable text counts as 0.
 */
using System;

namespace TALVITOR.CommonTool.Extension
{
    public static class DateTimeExt
    {
        //格式
        private const string SQLDATETIME_MAXVALUESTR = "9999-12-31 23:59:59";
        private const string SQLDATETIME_MINVALUESTR = "1753-01-01 00:00:00";

        #region Method

        public static string ToFormatString(this DateTime dt, string format)
        {
            // format is a composite format string, so it needs a placeholder such as
            // "{0:yyyy-MM-dd}". A bare "yyyy-MM-dd" would come back unchanged.
            return string.Format(format, dt);
        }

        public static string ToFormatString(this DateTime? dt, string format)
        {
            if (dt == null)
                return string.Empty;
            return string.Format(format, dt.Value);
        }

        public static string ToFormatShortDateString(this DateTime dt)
        {
            return dt.ToFormatString(Tool.PlainText.ShortDateTimeStringFormat2);
        }

        public static bool TryParseFormatShortDateString(string formatShortDateString, out DateTime dateTime)
        {
            dateTime = DateTime.MinValue;
            try
            {
                // A null provider means the current culture. A mismatch makes ParseExact throw,
                // and the catch turns that into false with dateTime left at MinValue.
                dateTime = DateTime.ParseExact(formatShortDateString, Tool.PlainText.ShortDateTimeStringFormat2Str, null);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static string ToFormatFullDateString(this DateTime dt, bool useDot = false)
        {
            return dt.ToFormatString(useDot ? Tool.PlainText.FullDateTimeStringFormat6 : Tool.PlainText.FullDateTimeStringFormat3);
        }

        public static long SecondsBetweenDate(this DateTime date, DateTime date2)
        {
            // Returns the absolute difference in whole seconds with fractions dropped, so
            // 10:00:00.900 and 10:00:02.100 are 1 second apart whichever order they are passed in.
            TimeSpan ts1 = new TimeSpan(date.Ticks);
            TimeSpan ts2 = new TimeSpan(date2.Ticks);
            TimeSpan ts = ts1.Subtract(ts2).Duration();
            // The 60L makes the day product a long, so spans longer than about 68 years do not
            // overflow int.
            long iSeconds = ts.Days * 60L * 60 * 24;
            iSeconds += ts.Hours * 60 * 60;
            iSeconds += ts.Minutes * 60;
            iSeconds += ts.Seconds;
            return iSeconds;
        }

        public static bool IsDateBetween(this DateTime dt, DateTime beginTime, DateTime endTime, bool exactly)
        {
            // With exactly false only the calendar dates are compared, so any time on endTime's
            // day still counts. Both bounds are inclusive either way.
            if (!exactly)
            {
                dt = dt.Date;
                beginTime = beginTime.Date;
                endTime = endTime.Date;
            }

            if (DateTime.Compare(dt, beginTime) < 0)
                return false;
            if (DateTime.Compare(dt, endTime) > 0)
                return false;
            return true;
        }

        public static bool IsLaterThen(this DateTime dt1, DateTime dt2)
        {
            return (DateTime.Compare(dt1, dt2) > 0);
        }

        public static bool IsSame(this DateTime dt1, DateTime dt2)
        {
            // DateTime.Compare looks only at ticks, so a UTC value and a local value with equal
            // ticks count as the same.
            return (DateTime.Compare(dt1, dt2) == 0);
        }

        public static bool IsEarlierThen(this DateTime dt1, DateTime dt2)
        {
            return (DateTime.Compare(dt1, dt2) < 0);
        }

        /// <summary>
        /// 返回 当前时间，距离 1970年1月1日 的毫秒数
        /// </summary>
        public static long CurrentTimeMillisFrom1970()
        {
            return (long)(DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
        }

        /// <summary>
        /// 返回 当前时间，距离 1970年1月1日 的秒数
        /// </summary>
        public static long CurrentTimeSecondsFrom1970()
        {
            // Integer division truncates the milliseconds.
            return CurrentTimeMillisFrom1970() / 1000;
        }

        /// <summary>
        /// 获取 当前Datetime 在一周中的时间，周日是第七天
        /// </summary>
        /// <param name="dt">本身</param>
        public static int DayInWeek(this DateTime dt)
        {
            // Formatting the enum with "d" gives its number, from 0 for Sunday to 6 for Saturday.
            // Sunday is remapped to 7, so the week runs from Monday 1 to Sunday 7.
            string dayOfWeek = dt.DayOfWeek.ToString("d");
            if (dayOfWeek == "0")
                return 7;
            return dayOfWeek.ConvertToInt(0);
        }

        /// <summary>
        /// 获取 当前Datetime 是否位处于指定时间间隔中
        /// </summary>
        /// <param name="dt">本身</param>
        /// <param name="startMin">开始时间的分</param>
        /// <param name="startHour">开始时间的小时</param>
        /// <param name="endMin">结束时间的分</param>
        /// <param name="endHour">结束时间的小时</param>
        public static bool IsInTimeSpan(this DateTime dt, string startMin, string startHour, string endMin, string endHour)
        {
            int hourNow = dt.Hour;
            int minuteNow = dt.Minute;
            int startHourInt = startHour.ConvertToInt(0);
            int endHourInt = endHour.ConvertToInt(0);
            int startMinuteInt = startMin.ConvertToInt(0);
            int endMinuteInt = endMin.ConvertToInt(0);

            // Bounds are inclusive to the minute and seconds are ignored: for 09:30-17:15,
            // 17:15:59 is inside and 09:29 is not. The start is expected to come no later than the
            // end; a span like 22:00-02:00 matches no time.
            if (hourNow < startHourInt)
            {
                return false;
            }
            if (endHourInt < hourNow)
            {
                return false;
            }

            if (startHourInt < hourNow && hourNow < endHourInt)
            {
                return true;
            }

            // When start and end share the hour, both the start and end minutes are checked.
            if (startHourInt == hourNow)
            {
                if (minuteNow < startMinuteInt || (endHourInt == hourNow && minuteNow > endMinuteInt))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            if (endHourInt == hourNow)
            {
                if (minuteNow > endMinuteInt)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 从 1970年 的秒数解析时间
        /// </summary>
        /// <param name="seconds">秒数</param>
        /// <param name="useTimeZone">使用时区</param>
        public static DateTime ParseFrom1970Second(long seconds, bool useTimeZone = true, int offsetHours = 0, int offsetMinutes = 0, int offsetSeconds = 0)
        {
            if (useTimeZone)
            {
                var timeZoneInfo = TimeZoneInfo.Local;
                // The offset at the given instant includes daylight saving where it applies.
                var offset = timeZoneInfo.GetUtcOffset(Jan1st1970.AddSeconds(seconds));
                offsetHours = offset.Hours;
                offsetMinutes = offset.Minutes;
                offsetSeconds = offset.Seconds;
            }

            // The offset is added to the epoch, so with useTimeZone false, offsetHours 8 and
            // seconds 0, the result is 1970-01-01 08:00.
            DateTime baseTime = Jan1st1970.Add(new TimeSpan(offsetHours, offsetMinutes, offsetSeconds));

            // A tick is 100 ns, so seconds times 10,000,000 gives ticks.
            seconds = seconds * 10000000 + baseTime.Ticks;
            // The result is marked Utc even though it holds the epoch time already shifted by the
            // offset.
            var returnDatetime = new DateTime(seconds, DateTimeKind.Utc);

            return returnDatetime;
        }

        public static DateTime TodayEnd(this DateTime dt)
        {
            // The next midnight minus one millisecond gives 23:59:59.999 on the same day, keeping
            // dt's Kind.
            DateTime tempDt = dt.Date;
            tempDt = tempDt.AddDays(1);
            return tempDt.AddMilliseconds(-1);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Unix epoch in UTC. CurrentTimeMillisFrom1970 subtracts it from UtcNow, and
        /// ParseFrom1970Second adds seconds to it.
        /// </summary>
        private static DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Gets the maximum value for a SqlDateTime object.
        /// </summary>
        public static DateTime SqlDateTimeMaxValue
        {
            get
            {
                // Parsed afresh on each access; the result has DateTimeKind.Unspecified.
                return DateTime.Parse(SQLDATETIME_MAXVALUESTR);
            }
        }

        /// <summary>
        /// Gets the minimum value for a SqlDateTime object.
        /// </summary>
        public static DateTime SqlDateTimeMinValue
        {
            get
            {
                return DateTime.Parse(SQLDATETIME_MINVALUESTR);
            }
        }
        #endregion
    }
}
