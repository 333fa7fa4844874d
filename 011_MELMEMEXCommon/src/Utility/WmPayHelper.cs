/*
 * Maps a take-out pay code, ignoring case, to its display name, with "未知支付方式" for any code not
 * listed.
 */
namespace MELMEMEX.Common.Utility
{
    public static class WmPayHelper
    {
        /// <summary>
        /// 外卖支付方式编码的名称
        /// </summary>
        public static string getWmPayName(string payNo)
        {
            // For example, "wx" and "WX" both give 微信支付; a null payNo throws here.
            switch (payNo.ToUpper())
            {
                case "ALI":
                    return "支付宝支付";
                case "WX":
                    return "微信支付";
                case "DLB":
                    return "第三方支付D";
                case "LCSB":
                    return "第三方支付L";
                case "LS":
                    return "第三方支付S";
                case "SCD":
                    return "会员卡支付";
                case "CP":
                    return "优惠券支付";
                case "MT":
                    return "美团外卖支付";
                case "ELE":
                    return "饿了么外卖支付";
                default:
                    return "未知支付方式";
            }
        }
    }
}
