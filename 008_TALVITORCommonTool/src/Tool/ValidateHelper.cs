/*
 * Detects or masks strings that contain "script", "iframe", '<' or '>'. Both checks ignore case
 * under the current culture and return on the first match, while the replacement is
 * case-sensitive.
 */
using System;
using TALVITOR.CommonTool.Extension;

namespace TALVITOR.CommonTool.Tool
{
    public static class ValidateHelper
    {

        public static bool HasIllegalWords(params string[] list)
        {
            // A null array returns false, and null entries are skipped, so HasIllegalWords(null,
            // "<b>") is true.
            if (list == null)
                return false;
            for (var i = 0; i < list.Length; i++)
            {
                if (list[i] != null)
                {
                    if (list[i].IndexOf("script", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        return true;
                    }

                    if (list[i].IndexOf("iframe", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        return true;
                    }

                    if (list[i].IndexOf("<", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        return true;
                    }

                    if (list[i].IndexOf(">", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        return true;
                    }
                }

            }

            return false;
        }

        public static bool HasIllegalWords(this string input)
        {
            // Null input returns false.
            if (input == null)
                return false;

            if (input.IndexOf("script", StringComparison.CurrentCultureIgnoreCase) >= 0)
            {
                return true;
            }

            if (input.IndexOf("iframe", StringComparison.CurrentCultureIgnoreCase) >= 0)
            {
                return true;
            }

            if (input.IndexOf("<", StringComparison.CurrentCultureIgnoreCase) >= 0)
            {
                return true;
            }

            if (input.IndexOf(">", StringComparison.CurrentCultureIgnoreCase) >= 0)
            {
                return true;
            }

            return false;
        }

        public static string ReplaceIllegalWords(this string input,string replace = "*")
        {
            // Null is returned unchanged.
            if (input == null)
                return input;

            // string.Replace matches case exactly, so "SCRIPT" is left as is. The order of steps
            // matters: with the default, "<script>" becomes "<*>" after the first step and "***"
            // at the end.
            return input.Replace("script", replace)
                        .Replace("iframe", replace)
                        .Replace("<", replace)
                        .Replace(">", replace);
        }
    }
}
