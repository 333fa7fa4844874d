using System;

namespace MELMEMEX.Common
{
    public static class ConvertUtility
    {
        /// <summary>
        /// 转为 decimal 并四舍五入到 decimals 位小数
        /// </summary>
        public static decimal ToDecimal(object value, int decimals)
        {
            return Math.Round(Convert.ToDecimal(value), decimals, MidpointRounding.AwayFromZero);
        }
    }
}
