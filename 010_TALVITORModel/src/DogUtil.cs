/*
 * Builds and splits account strings of the form "<tAccount>-<warehouseId>", joined by one hyphen:
 * GenSaaSDog produces that form, ParseSaaSDog reverses it, and IsSaaSAccount only checks its
 * shape.
 */
using System;
using TALVITOR.CommonTool.Extension;

namespace TALVITOR.Model
{
    public class DogUtil
    {
        public static string GenSaaSDog(int tAccount, string warehouseId)
        {
            return tAccount + "-" + warehouseId;
        }

        public static string GenSaaSDog(string tAccount, string warehouseId)
        {
            return tAccount + "-" + warehouseId;
        }

        /// <summary>
        /// Succeeds only when the string splits into exactly two parts, so "12-W01" yields the
        /// converted "12" and "W01", while "12-W-01" or a string with no hyphen returns false with
        /// the outputs left at 0 and empty; a warehouseId containing a hyphen therefore cannot
        /// round-trip, and saasDog must not be null because Split is called on it directly.
        /// </summary>
        public static bool ParseSaaSDog(string saasDog, out int tAccount, out string warehouseId)
        {
            tAccount = 0;
            warehouseId = string.Empty;
            var sArr = saasDog.Split('-');
            if (sArr.Length == 2)
            {
                tAccount = sArr[0].ConvertToInt(0);
                warehouseId = sArr[1];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same two-part test as ParseSaaSDog, so the result is true exactly when account
        /// holds one hyphen; neither part is checked.
        /// </summary>
        public static bool IsSaaSAccount(string account)
        {
            var sArr = account.Split('-');
            if (sArr.Length == 2)
            {
                return true;
            }
            return false;
        }
    }
}
