/*
 * Checks that a string is one or more digits and nothing else.
 */
using System.Text.RegularExpressions;

namespace TALVITOR.CommonTool.Tool
{
    public class RegularExpressionsHelper
    {
        public static bool IsNumberOnly(string tmp)
        {
            return Regex.IsMatch(tmp, @"^\d+$");
        }
    }
}
