/*
 * Builds order numbers and the text to be signed for pay requests. GenOutTradeNo joins a prefix,
 * the current tick count and eight characters taken from a new GUID. GenSignLink sorts the
 * parameters, links them, lowercases the link and appends the key.
 */
using TALVITOR.CommonTool.Tool;
using System;
using System.Collections.Generic;

namespace MELMEMEX.Common.Client.Pay
{
    public sealed class PayClientUtils
    {
        /// <summary>
        /// 生成订单号
        /// </summary>
        /// <param name="routeIdentity">订单号前缀</param>
        public static string GenOutTradeNo(string routeIdentity)
        {
            string orderChars = string.Format("{0}{1}", routeIdentity, Convert.ToString(DateTime.Now.Ticks));
            // BitConverter reads the first eight GUID bytes as a signed long, so the
            // eight-character suffix can begin with a minus sign, as in "A" + ticks + "-1234567".
            return orderChars + BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0).ToString().Substring(0, 8);
        }

        /// <summary>
        /// 生成订单号
        /// </summary>
        public static string GenOutTradeNo()
        {
            // With no prefix, the number is just the ticks followed by the GUID suffix.
            return GenOutTradeNo(string.Empty);
        }



        /// <summary>
        /// 签名方法：md5(\xxx\?a=1&b=1&key=123 (小写))
        /// 参数值签名时字符拼接区分大小写
        /// </summary>
        public static string GenSignLink(Dictionary<string, string> dictParams, string dogNo, string signKey)
        {
            // Null parameters give an empty string instead of a link.
            if (dictParams == null) { return string.Empty; }

            // Sorting first makes the link independent of the order in which entries were added.
            dictParams = DictionaryHelper.Sort(dictParams);
            // Only the parameter link is lowercased, and the key keeps its case. No hash is taken
            // here, because the result is the text that gets signed.
            return string.Format("{0}&key={1}", DictionaryHelper.CreateLinkString(dictParams).ToLower(), signKey);
        }
    }
}
