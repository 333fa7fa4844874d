/*
 * Turns text into first letters. Each character that GB2312 encodes in two bytes is looked up by
 * its code in AreaCodes, and characters that encode to one byte pass through uppercased.
 */
using System.Text;

namespace MELMEMEX.Common.Utility
{
    public static class PinYinHelper
    {
        // GB2312 一级汉字（按拼音排序）各声母 A..Z 的起始区位码，末项为结束边界；I、U、V 无汉字
        private static readonly int[] AreaCodes =
        {
            45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 48119, 49062, 49324, 49896,
            50371, 50614, 50622, 50906, 51387, 51446, 52218, 52698, 52698, 52698, 52980, 53689, 54481, 55290
        };

        /// <summary>
        /// 汉字取拼音首字母（大写），其他字符原样保留，字母转大写
        /// </summary>
        public static string GetFirstSpell(string str)
        {
            var gb = Encoding.GetEncoding("GB2312");
            var sb = new StringBuilder();
            foreach (char c in str)
            {
                byte[] b = gb.GetBytes(c.ToString());
                if (b.Length < 2)
                {
                    sb.Append(char.ToUpper(c));
                    continue;
                }
                // For example, bytes 0xB0 0xA1 give 176*256+161 = 45217, which lies in
                // [AreaCodes[0], AreaCodes[1]), so 'A' is appended.
                int code = b[0] * 256 + b[1];
                for (int i = 0; i < 26; i++)
                {
                    // Repeated boundaries make the I, U and V ranges empty, and a two-byte code
                    // that falls in no range appends nothing.
                    if (code >= AreaCodes[i] && code < AreaCodes[i + 1])
                    {
                        sb.Append((char)('A' + i));
                        break;
                    }
                }
            }
            return sb.ToString();
        }
    }
}
