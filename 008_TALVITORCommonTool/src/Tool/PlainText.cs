/*
 * Supplies .NET date-time custom format patterns, both as single specifier pieces and as longer
 * patterns built from them. Most patterns are wrapped as "{0:...}" for string.Format, with the
 * DateTime as argument 0. The two *Str properties return the bare pattern for DateTime.ToString or
 * exact parsing. Each property rebuilds its string on every get by concatenating the constants.
 */
namespace TALVITOR.CommonTool.Tool
{
    public static class PlainText
    {
        /// <summary>
        /// yyyy pads the year to four digits, while yy keeps only its last two digits.
        /// </summary>
        private const string STRING_FORMAT_YEAR = "yyyy";

        private const string STRING_FORMAT_SHORT_YEAR = "yy";

        /// <summary>
        /// Double letters pad to two digits and single letters do not: month 3 prints as 03 with MM
        /// and as 3 with M. The same holds for day, hour, minute and second.
        /// </summary>
        private const string STRING_FORMAT_MONTH = "MM";

        /// <summary>
        /// A one-letter string used alone as a whole format is read as a standard format instead
        /// ("M" gives month and day), so the short pieces act as custom parts only inside longer
        /// patterns.
        /// </summary>
        private const string STRING_FORMAT_MONTH_S = "M";

        private const string STRING_FORMAT_DAY = "dd";

        private const string STRING_FORMAT_DAY_S = "d";

        /// <summary>
        /// ddd is the abbreviated weekday name from the current culture, so its text changes with
        /// CurrentCulture.
        /// </summary>
        private const string STRING_FORMAT_WEEKDAY = "ddd";

        /// <summary>
        /// HH and H use the 24-hour clock, so 9 pm gives 21.
        /// </summary>
        private const string STRING_FORMAT_HOUR = "HH";

        private const string STRING_FORMAT_HOUR_S = "H";

        private const string STRING_FORMAT_MINUTE = "mm";

        private const string STRING_FORMAT_MINUTE_S = "m";

        private const string STRING_FORMAT_SECOND = "ss";

        private const string STRING_FORMAT_SECOND_S = "s";

        /// <summary>
        /// fff is the millisecond part in three digits: 42 ms prints as 042.
        /// </summary>
        private const string STRING_FORMAT_MILLISECOND = "fff";

        public static string StringFormatYear
        {
            get { return STRING_FORMAT_YEAR; }
        }

        public static string StringFormatShortYear
        {
            get { return STRING_FORMAT_SHORT_YEAR; }
        }

        public static string StringFormatMonth
        {
            get { return STRING_FORMAT_MONTH; }
        }

        public static string StringFormatMonthShort
        {
            get { return STRING_FORMAT_MONTH_S; }
        }

        public static string StringFormatDay
        {
            get { return STRING_FORMAT_DAY; }
        }

        public static string StringFormatDayShort
        {
            get { return STRING_FORMAT_DAY_S; }
        }

        public static string StringFormatWeekday
        {
            get { return STRING_FORMAT_WEEKDAY; }
        }

        public static string StringFormatHour
        {
            get { return STRING_FORMAT_HOUR; }
        }

        public static string StringFormatHourShort
        {
            get { return STRING_FORMAT_HOUR_S; }
        }

        public static string StringFormatMinute
        {
            get { return STRING_FORMAT_MINUTE; }
        }

        public static string StringFormatMinuteShort
        {
            get { return STRING_FORMAT_MINUTE_S; }
        }

        public static string StringFormatSecond
        {
            get { return STRING_FORMAT_SECOND; }
        }

        public static string StringFormatSecondShort
        {
            get { return STRING_FORMAT_SECOND_S; }
        }

        public static string StringFormatMillisecond
        {
            get { return STRING_FORMAT_MILLISECOND; }
        }

        /// <summary>
        /// The Chinese characters are copied literally; for 9:05:07.042 the time part reads
        /// 09点05分07秒042毫秒.
        /// </summary>
        public static string FullDateTimeStringFormat
        {
            get { return "{0:" + StringFormatYear + "年" + StringFormatMonth + "月" + StringFormatDay + "日 " + StringFormatWeekday + " " + StringFormatHour + "点" + StringFormatMinute + "分" + StringFormatSecond + "秒" + StringFormatMillisecond + "毫秒}"; }
        }

        /// <summary>
        /// The same as FullDateTimeStringFormat, without the millisecond part.
        /// </summary>
        public static string FullDateTimeStringFormat2
        {
            get { return "{0:" + StringFormatYear + "年" + StringFormatMonth + "月" + StringFormatDay + "日 " + StringFormatWeekday + " " + StringFormatHour + "点" + StringFormatMinute + "分" + StringFormatSecond + "秒}"; }
        }

        /// <summary>
        /// ':' inside a custom pattern is the culture's time separator, not a literal colon, while
        /// '-' is copied as is.
        /// </summary>
        public static string FullDateTimeStringFormat3
        {
            get { return "{0:" + StringFormatYear + "-" + StringFormatMonth + "-" + StringFormatDay + " " + StringFormatHour + ":" + StringFormatMinute + ":" + StringFormatSecond + "}"; }
        }

        public static string FullDateTimeStringFormat4
        {
            get { return "{0:" + StringFormatYear + "-" + StringFormatMonth + "-" + StringFormatDay + " " + StringFormatHour + ":" + StringFormatMinute + ":" + StringFormatSecond + " " + StringFormatWeekday + "}"; }
        }

        /// <summary>
        /// Note the two spaces after 日.
        /// </summary>
        public static string FullDateTimeStringFormat5
        {
            get { return "{0:" + StringFormatYear + "年" + StringFormatMonth + "月" + StringFormatDay + "日  " + StringFormatHour + ":" + StringFormatMinute + ":" + StringFormatSecond + "}"; }
        }

        /// <summary>
        /// '.' between the date parts is copied literally.
        /// </summary>
        public static string FullDateTimeStringFormat6
        {
            get { return "{0:" + StringFormatYear + "." + StringFormatMonth + "." + StringFormatDay + " " + StringFormatHour + ":" + StringFormatMinute + ":" + StringFormatSecond + "}"; }
        }

        /// <summary>
        /// Here the ':' time separator sits between the day and the hour.
        /// </summary>
        public static string DateTimeStringToHour
        {
            get { return "{0:" + StringFormatYear + "-" + StringFormatMonth + "-" + StringFormatDay + ":" + StringFormatHour + "}"; }
        }

        /// <summary>
        /// Two-digit year, with the hour after a space.
        /// </summary>
        public static string DateTimeStringToHour2
        {
            get { return "{0:" + StringFormatShortYear + "-" + StringFormatMonth + "-" + StringFormatDay + " " + StringFormatHour + "}"; }
        }

        /// <summary>
        /// Only the hour is formatted and "00" is copied literally: 14:35 gives 14:00, and the H
        /// variant turns 9:35 into 9:00.
        /// </summary>
        public static string DateTimeStringToHour3
        {
            get { return "{0:" + StringFormatHour + ":00}"; }
        }

        public static string DateTimeShortStringToHour3
        {
            get { return "{0:" + StringFormatHourShort + ":00}"; }
        }

        /// <summary>
        /// Month, day and weekday, with no year.
        /// </summary>
        public static string DateTimeStringToWeek
        {
            get { return "{0:" + StringFormatMonth + "-" + StringFormatDay + " " + StringFormatWeekday + "}"; }
        }

        public static string DateTimeShortStringToWeek
        {
            get { return "{0:" + StringFormatMonthShort + "-" + StringFormatDayShort + " " + StringFormatWeekday + "}"; }
        }

        public static string DateTimeStringToDay
        {
            get { return "{0:" + StringFormatDay + "}"; }
        }

        public static string DateTimeStringToMonth
        {
            get { return "{0:" + StringFormatMonth + "}"; }
        }

        /// <summary>
        /// The date parts are separated by spaces rather than '-'.
        /// </summary>
        public static string LongDateTimeStringFormat
        {
            get { return "{0:" + StringFormatYear + " " + StringFormatMonth + " " + StringFormatDay + " " + StringFormatHour + ":" + StringFormatMinute + ":" + StringFormatSecond + "}"; }
        }

        public static string ShortDateTimeStringFormat
        {
            get { return "{0:" + StringFormatYear + " " + StringFormatMonth + " " + StringFormatDay + "}"; }
        }

        /// <summary>
        /// Wraps ShortDateTimeStringFormat2Str in "{0:...}"; the Str form (yyyy-MM-dd) serves
        /// ToString or ParseExact directly.
        /// </summary>
        public static string ShortDateTimeStringFormat2
        {
            get { return "{0:" + ShortDateTimeStringFormat2Str + "}"; }
        }

        public static string ShortDateTimeStringFormat2Str
        {
            get { return StringFormatYear + "-" + StringFormatMonth + "-" + StringFormatDay; }
        }

        public static string ShortDateTimeStringFormat3
        {
            get { return "{0:" + ShortDateTimeStringFormat3Str + "}"; }
        }

        public static string ShortDateTimeStringFormat3Str
        {
            get { return StringFormatYear + "." + StringFormatMonth + "." + StringFormatDay; }
        }

        public static string TimeStringFormat
        {
            get { return "{0:" + StringFormatHour + ":" + StringFormatMinute + ":" + StringFormatSecond + "}"; }
        }

        /// <summary>
        /// 14 digits with no separators; TimestampFormat2 adds fff for 17 digits.
        /// </summary>
        public static string TimestampFormat
        {
            get { return "{0:" + StringFormatYear + StringFormatMonth + StringFormatDay + StringFormatHour + StringFormatMinute + StringFormatSecond + "}"; }
        }

        public static string TimestampFormat2
        {
            get { return "{0:" + StringFormatYear + StringFormatMonth + StringFormatDay + StringFormatHour + StringFormatMinute + StringFormatSecond + StringFormatMillisecond + "}"; }
        }
    }
}
