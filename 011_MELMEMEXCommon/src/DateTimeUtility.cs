/*
 * Formats a DateTime as text, shifting it forward by a fixed eight hours unless the region code is
 * "ca".
 */
using System;

namespace MELMEMEX.Common
{
    public class DateTimeUtility
    {
        public static string FormatDateTime(DateTime inputDate, string area)
        {
            return FormatDateTime(inputDate, area, "yyyy-MM-dd HH:mm:ss");
        }

        public static string FormatDateTime(DateTime inputDate, string area, string format)
        {
            var formatStr = string.IsNullOrEmpty(format) ? "yyyy-MM-dd HH:mm:ss" : format;
            string formatDateTime;
            var area1 = string.IsNullOrEmpty(area) ? "" : area;
            // The code is compared case-insensitively, and a null or empty code falls into the
            // default branch, so only "ca" leaves the time unchanged; for example 10:00 with "CH",
            // "" or "us" prints as 18:00.
            switch (area1.ToLower())
            {
                //加拿大时间
                case "ca":
                    formatDateTime = inputDate.ToString(formatStr);
                    break;
                //中国时区
                case "ch":
                    formatDateTime = inputDate.AddHours(8).ToString(formatStr);
                    break;
                default:
                    formatDateTime = inputDate.AddHours(8).ToString(formatStr);
                    break;
            }
            return formatDateTime;
        }
    }
}
