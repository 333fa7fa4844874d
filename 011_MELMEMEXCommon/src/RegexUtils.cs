/*
 * Checks strings against fixed regular expressions for e-mail addresses and mobile numbers;
 * IsMobileCnCa accepts either mobile form.
 */
using System.Text.RegularExpressions;

namespace MELMEMEX.Common
{
    public class RegexUtils
    {
        public static bool IsEmail(string email)
        {
            const string pattern = @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
            return Regex.IsMatch(email, pattern);
        }
        public static bool IsMobileCnCa(string val)
        {
            return IsMobile(val) || IsMobileCa(val);
        }
        public static bool IsMobile(string val)
        {
            const string pattern = @"^(13[0-9]|147|15[0-9]|178|18[0-9])\d{8}$";
            return Regex.IsMatch(val, pattern);
        }
        public static bool IsMobileCa(string val)
        {
            // Matches exactly ten digits that begin with 604, 778, 250 or 306, for example
            // 6041234567; spaces, dashes and a country code are not allowed.
            const string pattern = @"^(604|778|250|306)\d{7}$";
            return Regex.IsMatch(val, pattern);
        }
    }
}
