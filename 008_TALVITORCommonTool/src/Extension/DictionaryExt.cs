/*
 * Reads a string dictionary without throwing: a null dictionary, a null key or a missing key all
 * give an empty string.
 */
using System.Collections.Generic;

namespace TALVITOR.CommonTool.Extension
{
    public static class DictionaryExt
    {
        public static string SafeGetStringValue(this Dictionary<string, string> dict, string key)
        {
            if (dict == null)
                return string.Empty;

            if (key == null)
                return string.Empty;

            if (dict.ContainsKey(key))
            {
                return dict[key];
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
