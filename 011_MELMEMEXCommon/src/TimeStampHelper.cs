/*
 * Converts between Unix-epoch seconds and DateTime, converts UTC times to Pacific time, and counts
 * calendar days between two moments.
 */
using System;

namespace MELMEMEX.Common
{
    /// <summary>
    /// 时间戳帮助类
    /// </summary>
    public class TimeStampHelper
    {
        /// <summary>
        /// 将指定的时间戳转为正常时间
        /// </summary>
        /// <param name="timeStamp">时间戳</param>
        /// <returns>正常时间</returns>
        public static DateTime ConvertTime(string timeStamp)
        {
            DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0);
            // Appending seven zeros multiplies the seconds by 10^7, the number of 100-nanosecond
            // ticks in a second; "90" becomes 900000000 ticks, which is 90 seconds after the
            // epoch.
            long lTime = long.Parse(timeStamp + "0000000");
            var toNow = new TimeSpan(lTime);
            return dtStart.Add(toNow);
        }
        /// <summary>
        /// 将c#时间装换为unix时间戳
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static long ConvertDateTime(DateTime time)
        {
            DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0);
            // The cast truncates toward zero, so any fraction of a second is dropped.
            return (long)(time - startTime).TotalSeconds;
        }
        /// <summary>
        /// 获取太平洋时间（UTC-7/UTC-8，含夏令时） 2025-07-13T08:52:55Z
        /// </summary>
        /// <returns></returns>
        public static DateTime GetPacificTime(DateTime UtcNow)
        {
            TimeZoneInfo pacificZone = TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time");
            // ConvertTimeFromUtc throws if UtcNow has Kind Local, so callers pass a UTC or
            // Unspecified value.
            DateTime pacificTime = TimeZoneInfo.ConvertTimeFromUtc(UtcNow, pacificZone);
            return pacificTime;
        }

        public static  string GetDifferenceDays(DateTime startTime, DateTime endTime)
        {
            // Formatting as yyyy-MM-dd and parsing back removes the time of day, so 23:00 on one
            // day to 01:00 on the next counts as 1 day.
            string startDay=Convert.ToDateTime(startTime.ToString("yyyy-MM-dd")).ToString();
            string endDay = Convert.ToDateTime(endTime.ToString("yyyy-MM-dd")).ToString();
            TimeSpan ts = Convert.ToDateTime(endDay) - Convert.ToDateTime(startDay);
            return ts.Days.ToString();
        }
    }
}
