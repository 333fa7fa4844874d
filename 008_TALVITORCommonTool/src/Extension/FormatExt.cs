/*
 * Number-to-text helpers. The FormatDecimal family uses the "N" format, which adds group
 * separators, while ToFixed uses "F", which does not; both round to scale decimals in the current
 * culture. Nullable overloads return defaultVal for null, and CurrencyDesc is FormatDecimal with
 * two decimals. FormatCardNo splits a string into fixed-size groups.
 */
namespace TALVITOR.CommonTool.Extension
{
    public static class FormatExt
    {
        /// <summary>
        /// 转换为 货币描述格式，与 FormatDecimal 相同
        /// </summary>
        public static string CurrencyDesc(this decimal val)
        {
            return FormatDecimal(val, 2);
        }

        /// <summary>
        /// 转换为 货币描述格式，与 FormatDecimal 相同
        /// </summary>
        public static string CurrencyDesc(this float val)
        {
            return FormatDecimal(val, 2);
        }

        public static string CurrencyDesc(this decimal? val, string defaultVal = "")
        {
            return FormatDecimal(val, 2, defaultVal);
        }

        public static string CurrencyDesc(this float? val, string defaultVal)
        {
            return FormatDecimal(val, 2, defaultVal);
        }


        public static string FormatDecimal(this decimal? val, int scale, string defaultVal)
        {
            if (val == null) return defaultVal;
            // Builds a format such as "{0:N2}", so 1234.5m becomes "1,234.50" in a culture that
            // uses commas and dots.
            return string.Format("{0:N" + scale + "}", val.Value);
        }

        public static string FormatDecimal(this float? val, int scale, string defaultVal)
        {
            if (val == null) return defaultVal;
            return string.Format("{0:N" + scale + "}", val.Value);
        }

        public static string FormatDecimal(this double? val, int scale, string defaultVal)
        {
            if (val == null) return defaultVal;
            return string.Format("{0:N" + scale + "}", val.Value);
        }

        public static string FormatDecimal(this decimal val, int scale)
        {
            return string.Format("{0:N" + scale + "}", val);
        }

        /// <summary>
        /// 格式化为 decimal，最后保留有效数字。
        /// </summary>
        /// <param name="val"></param>
        /// <param name="scale"></param>
        /// <param name="positivePrefix"></param>
        public static string FormatDecimal(this decimal val, int scale, string positivePrefix)
        {
            // Only values above zero get the prefix. With "+" at scale 2, 5 becomes "+5.00", while
            // 0 and -5 stay "0.00" and "-5.00".
            if (val > 0)
            {
                return positivePrefix + string.Format("{0:N" + scale + "}", val);
            }
            return string.Format("{0:N" + scale + "}", val);
        }

        public static string FormatDecimal(this float val, int scale)
        {
            return string.Format("{0:N" + scale + "}", val);
        }

        public static string FormatDecimal(this double val, int scale)
        {
            return string.Format("{0:N" + scale + "}", val);
        }


        public static string ToFixed(this double val, int scale)
        {
            // "f" plus scale gives fixed-point text with no group separators: 1234.5 at scale 2
            // becomes "1234.50".
            return val.ToString("f" + scale);
        }

        public static string ToFixed(this double? val, int scale, string defaultVal)
        {
            if (val == null) return defaultVal;
            return val.Value.ToString("f" + scale);
        }

        public static string ToFixed(this float val, int scale)
        {
            return val.ToString("f" + scale);
        }

        public static string ToFixed(this float? val, int scale, string defaultVal)
        {
            if (val == null) return defaultVal;
            return val.Value.ToString("f" + scale);
        }

        public static string ToFixed(this decimal val, int scale)
        {
            return val.ToString("f" + scale);
        }

        public static string ToFixed(this decimal? val, int scale, string defaultVal)
        {
            if (val == null) return defaultVal;
            return val.Value.ToString("f" + scale);
        }

        public static string FormatCardNo(this string cardNo, int groupNum, string groupSep)
        {
            // Inserts groupSep before every groupNum-th character counted from the left, so
            // "6222021234" with 4 and " " gives "6222 0212 34". A groupNum of 0 throws
            // DivideByZeroException.
            char[] temp = cardNo.ToCharArray();
            string result = string.Empty;
            for (int i = 0; i < temp.Length; i++)
            {
                if (i != 0 && i % groupNum == 0)
                {
                    result += groupSep;
                }
                result += temp[i];
            }
            return result;
        }
    }
}
