/*
 * Builds a query-style string from a string map: Sort returns a copy ordered by key, and
 * CreateLinkString joins the pairs in their enumeration order. For example, {b:2, a:1} sorted and
 * then joined gives "a=1&b=2".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TALVITOR.CommonTool.Tool
{
    public static class DictionaryHelper
    {
        /// <summary>
        /// 按键排序后的副本
        /// </summary>
        public static Dictionary<string, string> Sort(Dictionary<string, string> dict)
        {
            return dict.OrderBy(o => o.Key, StringComparer.Ordinal).ToDictionary(o => o.Key, o => o.Value);
        }

        /// <summary>
        /// 拼接为 k1=v1&amp;k2=v2
        /// </summary>
        public static string CreateLinkString(Dictionary<string, string> dict)
        {
            // Keys and values are joined as they are, without escaping.
            return string.Join("&", dict.Select(o => o.Key + "=" + o.Value));
        }
    }
}
