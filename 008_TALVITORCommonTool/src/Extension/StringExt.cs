/*
 * String helpers that mostly turn null or empty input into an empty string or a default instead of
 * throwing. They cover substring cuts around a marker, trimming and defaulting, culture-sensitive
 * number and date parsing through TryParse, and dropping trailing zeros after a decimal point.
 * They also replace non-ASCII characters according to their code page 936 bytes, group digits with
 * a separator, and write each ASCII byte as decimal text. ConvertToInt is also what DateTimeExt
 * uses to read numbers from text.
 */
using System;
using System.Text;

namespace TALVITOR.CommonTool.Extension
{
    public static class StringExt
    {
        /// <summary>
        /// Returns true if string is null or empty string.
        /// </summary>
        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        /// <summary>
        /// Returns true if string is null or empty string or trim empty string.
        /// </summary>
        public static bool IsNullOrTrimEmpty(this string str)
        {
            if (string.IsNullOrEmpty(str))
                return true;
            // Anything Trim removes counts as blank, so "  \t " is treated as empty.
            return str.Trim().Length == 0;
        }

        /// <summary>
        /// 返回 截断后的子字符串。
        /// </summary>
        /// <param name="str"></param>
        /// <param name="startIndex">起始点</param>
        public static string SafeSubString(this string str, int startIndex, int length = -1)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;

            // Out-of-range input is clamped instead of throwing. A negative start becomes 0, and a
            // start past the end gives an empty string. A length of zero or less, or one reaching
            // past the end, takes the rest. For "abcdef", (2,3) gives "cde" and (2,10) gives
            // "cdef".
            if (startIndex < 0)
                startIndex = 0;

            if (startIndex >= str.Length)
                return string.Empty;

            if (length > 0 && startIndex + length < str.Length)
            {
                return str.Substring(startIndex, length);
            }
            return str.Substring(startIndex);
        }

        /// <summary>
        /// 返回 截断后的子字符串。
        /// </summary>
        /// <param name="str"></param>
        /// <param name="value">参考字符串</param>
        /// <param name="comparison">比较方式</param>
        /// <exception cref="ArgumentNullException">value 为 null。</exception>
        public static string SafeSubString(this string str, string value,
            StringComparison comparison = StringComparison.CurrentCulture)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;

            // The match is kept in the result: "a/b/c" cut at "/" gives "/b/c". With no match, the
            // whole string comes back.
            int startIndex = str.IndexOf(value, comparison);
            if (startIndex >= 0)
            {
                return str.Substring(startIndex);
            }
            return str;
        }

        /// <summary>
        /// 返回 截断后的子字符串（排除 value）。
        /// </summary>
        /// <param name="str"></param>
        /// <param name="value"></param>
        /// <param name="defaultVal"></param>
        /// <param name="comparison">比较方式</param>
        /// <exception cref="ArgumentNullException">str 为 null。-或-value 为 null。</exception>
        /// <exception cref="ArgumentOutOfRangeException">startIndex 小于 0 或大于 此实例的长度。</exception>
        public static string SafeSubStringExclusiveFrom(this string str, string value, string defaultVal,
            StringComparison comparison = StringComparison.CurrentCulture)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;

            // Uses the last occurrence and drops it, so "a/b/c" with "/" gives "c". Substring at
            // startIndex + value.Length - 1 lands on the marker's last character, which the next
            // Substring(1) removes. A null or empty str gives an empty string, not defaultVal.
            int startIndex = str.LastIndexOf(value, comparison);
            if (startIndex >= 0)
            {
                str = str.Substring(startIndex + value.Length - 1);
                if (str.Length > 0)
                {
                    str = str.Substring(1);
                }
                return str;
            }
            return defaultVal;
        }

        public static string SafeSubStringExclusiveBefore(this string str, string value, string defaultVal,
            StringComparison comparison = StringComparison.CurrentCulture)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;

            // Cuts at the first occurrence and excludes it: "key=val" with "=" gives "key". With
            // no match, defaultVal is returned.
            int endIndex = str.IndexOf(value, comparison);
            if (endIndex >= 0)
            {
                return str.Substring(0, endIndex);
            }
            return defaultVal;
        }

        /// <summary>
        /// 修剪指定子字符串第一次出现之前的子字符串。（包括子字符串）
        /// </summary>
        /// <param name="str"></param>
        /// <param name="value"></param>
        /// <param name="comparison"></param>
        public static string TrimStart(this string str, string value,
            StringComparison comparison = StringComparison.CurrentCulture)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;

            // Drops everything up to and including the first occurrence: "a/b/c" with "/" gives
            // "b/c". With no match, str comes back unchanged.
            int startIndex = str.IndexOf(value, comparison);
            if (startIndex >= 0)
            {
                return str.Substring(startIndex + value.Length);
            }
            return str;
        }

        /// <summary>
        /// 替换
        /// </summary>
        /// <param name="str">本身</param>
        /// <param name="oldVal">老值</param>
        /// <param name="newVal">新值</param>
        public static string SafeReplace(this string str, string oldVal, string newVal)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;

            return str.Replace(oldVal, newVal);
        }

        public static string TrimIfNotNullOrEmpty(this string str)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;
            return str.Trim();
        }

        public static string NotNullOrEmpty(this string str)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;
            return str;
        }

        public static string NotNullOrEmpty(this string str, string defaultStr)
        {
            if (string.IsNullOrEmpty(str))
                return defaultStr;
            return str;
        }

        public static string NotNullOrTrimEmpty(this string str)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;
            // Text with non-whitespace content is returned untrimmed; only all-blank input is
            // replaced.
            if (str.Trim().Length == 0)
                return string.Empty;
            return str;
        }

        public static string NotNullOrTrimEmpty(this string str, string defaultStr)
        {
            if (string.IsNullOrEmpty(str))
                return defaultStr;
            if (str.Trim().Length == 0)
                return defaultStr;
            return str;
        }

        /// <param name="str"> 本身 </param>
        /// <param name="defaultVal"> 默认值 </param>
        public static int ConvertToInt(this string str, int defaultVal)
        {
            if (str == null) return defaultVal;
            int num;
            // TryParse uses the current culture and the integer style, so "12.5" or "1,000" give
            // defaultVal.
            if (int.TryParse(str, out num))
            {
                return num;
            }
            return defaultVal;
        }

        /// <param name="str"> 本身 </param>
        /// <param name="defaultVal"> 默认值 </param>
        public static short ConvertToShort(this string str, short defaultVal)
        {
            if (str == null) return defaultVal;
            short num;
            if (short.TryParse(str, out num))
            {
                return num;
            }
            return defaultVal;
        }

        /// <param name="str"> 本身 </param>
        /// <param name="defaultVal"> 默认值 </param>
        public static long ConvertToLong(this string str, long defaultVal)
        {
            if (str == null) return defaultVal;
            long num;
            if (long.TryParse(str, out num))
            {
                return num;
            }
            return defaultVal;
        }

        /// <param name="str"> 本身 </param>
        /// <param name="defaultVal"> 默认值 </param>
        public static double ConvertToDouble(this string str, double defaultVal)
        {
            if (str == null) return defaultVal;
            double num;
            // Parsing follows the current culture's decimal separator, so "1.5" can fail where the
            // culture uses a comma.
            if (double.TryParse(str, out num))
            {
                return num;
            }
            return defaultVal;
        }

        /// <param name="str"> 本身 </param>
        /// <param name="defaultVal"> 默认值 </param>
        public static decimal ConvertToDecimal(this string str, decimal defaultVal = 0)
        {
            if (str == null) return defaultVal;
            decimal num;
            if (decimal.TryParse(str, out num))
            {
                return num;
            }
            return defaultVal;
        }

        /// <param name="str"> 本身 </param>
        /// <param name="defaultVal"> 默认值 </param>
        public static float ConvertToFloat(this string str, float defaultVal)
        {
            if (str == null) return defaultVal;
            float num;
            if (float.TryParse(str, out num))
            {
                return num;
            }
            return defaultVal;
        }

        /// <param name="str"> 本身 </param>
        /// <param name="defaultVal"> 默认值 </param>
        public static DateTime ConvertToDateTime(this string str, DateTime defaultVal)
        {
            if (str == null) return defaultVal;
            DateTime num;
            // The current culture's date conventions apply, so the same text can give different
            // dates on different machines.
            if (DateTime.TryParse(str, out num))
            {
                return num;
            }
            return defaultVal;
        }

        /// <summary>
        /// 去掉数值的尾零
        /// </summary>
        public static string TrimZeroScale(this string str)
        {
            // Only digits after the last dot are trimmed. "12.500" gives "12.5", and "12.000"
            // gives "12" because the bare dot is removed too. "100" has no dot and stays "100".
            int dotIndex = str.LastIndexOf('.');
            if (dotIndex == -1) return str;
            return (str.Substring(0, dotIndex + 1) + str.Substring(dotIndex + 1).TrimEnd('0')).TrimEnd('.');
        }


        /// <summary>
        /// 字符串str的汉字替换掉成默认字符"*"
        /// </summary>
        /// <param name="txtHanZi">字符串str</param>
        /// <param name="replace">替换</param>
        public static string ReplaceMarsHan(this string txtHanZi, string replace = "*")
        {
            string tmp = string.Empty;
            for (int i = 0; i < txtHanZi.Length; i++)
            {
                // Printable ASCII, from space to tilde, is always kept. Any other character is
                // encoded with code page 936 and replaced when its first byte is below 176;
                // otherwise it is kept.
                if ((int)txtHanZi[i] >= 0x20 && (int)txtHanZi[i] <= 0x7e)
                {
                    tmp += txtHanZi[i];
                }
                else
                {
                    // A character that code page 936 cannot represent is encoded as a fallback
                    // byte and judged by that byte.
                    byte[] t = Encoding.GetEncoding(936).GetBytes(txtHanZi[i].ToString());
                    if (t[0] < 176)
                    {
                        tmp += replace;
                    }
                    else if (t[0] >= (int)(new byte[] { 176 })[0] && t[0] <= (int)(new byte[] { 215 })[0])
                    {
                        tmp += txtHanZi[i];
                    }
                    else if (t[0] >= (int)(new byte[] { 215 })[0])
                    {
                        tmp += txtHanZi[i];
                    }
                    else
                    {
                        tmp += replace;
                    }
                }
            }
            return tmp;
        }

        /// <summary>
        /// 使用逗号隔开每三个数字
        /// </summary>
        /// <param name="str">源金额字符串</param>
        public static string SeparateCashStringWithComma(this string str)
        {
            // The delegate ignores its argument and always inserts a comma.
            return str.SeparateCashStringWithCustom((unit) => ",");
        }

        /// <summary>
        /// 在每三个数字中自定义插入数据格式，用委托实现
        /// </summary>
        /// <param name="str">源字符串</param>
        /// <param name="custom">自定义数据的委托</param>
        public static string SeparateCashStringWithCustom(this string str, Func<int, string> custom)
        {
            if(str.IsNullOrTrimEmpty())
                return str;

            // Only a string with exactly one dot is split into integer and fraction parts. With no
            // dot or several, the whole string is grouped as the integer part.
            string[] split = str.Split('.');
            string withoutfloat = string.Empty;
            string floatValue = string.Empty;
            if (split.Length == 2)
            {
                withoutfloat = split[0];
                floatValue = split[1];
            }
            else
            {
                withoutfloat = str;
            }

            // An integer part of up to three characters is returned unchanged.
            if(withoutfloat.Length <= 3)
                return str;
            string tempStr = string.Empty;
            // level starts at the number of separators to insert and counts down, so custom
            // receives the number of three-character groups still to the right of each separator.
            int level = withoutfloat.Length / 3;
            if (withoutfloat.Length % 3 == 0)
                level--;
            // The first group holds length % 3 characters, or a full three when that is 0, and
            // then a separator comes every three characters. "1234567.89" gives "1,234,567.89",
            // with custom called with 2 and then 1.
            for (int i = 0, remainer = withoutfloat.Length % 3, j = 0 ; i < withoutfloat.Length; i++, j++)
            {
                if (i != 0 && i == remainer)
                {
                    j = 0;
                    tempStr += custom?.Invoke(level--);
                }else{
                    if (j == 3)
                    {
                        j = 0;
                        tempStr += custom?.Invoke(level--);
                    }
                }
                tempStr += withoutfloat[i];
            }
            if (split.Length == 2)
                return tempStr + "." + floatValue;
            else
                return tempStr;
        }

        /// <summary>
        /// 转换成ASCII码，并重新拼写成字符的字符串
        /// </summary>
        /// <param name="str">要被转换的字符</param>
        /// <param name="reverse">是否反转</param>
        public static string ConvertToASCIIString(this string str, bool reverse = false)
        {
            // Each character becomes the decimal value of its ASCII byte, written back to back.
            // "AB" gives "6566", and reverse flips the byte order to give "6665". Non-ASCII
            // characters are encoded as '?' and so appear as 63.
            byte[] b = Encoding.ASCII.GetBytes(str);
            str = string.Empty;
            if (reverse)
            {
                for (int j = b.Length - 1; j >= 0; j--)
                {
                    str += b[j];
                }
            }
            else
            {
                for (int i = 0; i < b.Length; i++)
                {
                    str += b[i];
                }
            }
            return str;
        }
    }
}
