/*
 * Records one member order with its payment, contact and delivery details, and turns the integer
 * Status and the string OrderType into display text. Status also drives CanSendToStore and
 * CanSendToStoreDesc: codes 3, 5, 6 and 8 block sending and each has its own reason text, while
 * every other code, known or not, allows sending and gives empty text. Both date-string properties
 * format CreateTime with the current culture.
 */
using System;

namespace TALVITOR.Model.LanteVio
{
    public class MemberOrderFlow
    {
        public Int32 TId { get; set; }
        public String TradeNo { get; set; }
        public String RelateTradeNo { get; set; }
        public Int32 MemberId { get; set; }
        public Int64 CardNo { get; set; }
        public Int32 SysAccount { get; set; }
        public String DogNo { get; set; }
        public String ContactMobile { get; set; }
        public String CustName { get; set; }
        public String CustAddress { get; set; }
        public String CusRemark { get; set; }
        public String OrderPack { get; set; }
        public Decimal TotalFee { get; set; }
        public String OrderType { get; set; }
        public String TableNo { get; set; }
        public String OpenId { get; set; }
        public Int32 Source { get; set; }
        public Int32 Status { get; set; }
        public Int32 IsProcessPayCallback { get; set; }
        public Double ScoreValue { get; set; }
        public DateTime CreateTime { get; set; }


        /// <summary>
        /// 0 awaits payment, 1 is paid and ordered, 2 is paid but the order failed, 3 and 5 both
        /// read as confirmed by the merchant, 4 is ordered and awaiting confirmation, 6 voided, 7
        /// paid and awaiting confirmation, 8 refunded; any other value gives "未知状态。" (unknown
        /// status).
        /// </summary>
        public String StatusDesc
        {
            get
            {
                if (this.Status == 0) {
                    return "等待支付。";
                } else if (this.Status == 1) {
                    return "下单并支付成功。";
                } else if (this.Status == 2) {
                    return "已支付，下单未成功。";
                } else if (this.Status == 3) {
                    return "商家已确认。";
                } else if (this.Status == 4) {
                    return "已下单，等待商家确认。";
                } else if (this.Status == 5) {
                    return "商家已确认。";
                } else if (this.Status == 6) {
                    return "订单已作废。";
                } else if (this.Status == 7) {
                    return "已支付等待确认。";
                } else if (this.Status == 8) {
                    return "订单已退款。";
                } else {
                    return "未知状态。";
                }
            }
        }

        /// <summary>
        /// ToShortDateString follows the current thread culture, so the same CreateTime can print
        /// in a different order or with different separators under other regional settings.
        /// </summary>
        public String CreateTimeShortDateString
        {
            get
            {
                return this.CreateTime.ToShortDateString();
            }
        }

        /// <summary>
        /// The parameterless ToString gives the culture's general date and long time pattern, so
        /// this string is culture-dependent too.
        /// </summary>
        public String CreateTimeDateString
        {
            get
            {
                return this.CreateTime.ToString();
            }
        }

        /// <summary>
        /// OrderType is compared with ordinal, case-sensitive equality: "wxc_dc" online ordering,
        /// "wxc_yd" online booking, "wxc_wm" online takeout, "wxc_kc" fast food; null, a different
        /// casing or any other value gives an empty string.
        /// </summary>
        public String OrderTypeDesc
        {
            get
            {
                if (this.OrderType == "wxc_dc") {
                    return "在线点餐";
                } else if (this.OrderType == "wxc_yd") {
                    return "在线预定";
                } else if (this.OrderType == "wxc_wm") {
                    return "在线外卖";
                } else if (this.OrderType == "wxc_kc") {
                    return "快餐";
                } else {
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// False for 3 and 5 (already sent to the store), 6 (voided) and 8 (refunded); true for
        /// every other value, including 0 awaiting payment and 2 paid but failed.
        /// </summary>
        public Boolean CanSendToStore
        {
            get
            {
                if (this.Status == 3 || this.Status == 5 || this.Status == 6 || this.Status == 8) {
                    return false;
                } else {
                    return true;
                }
            }
        }

        /// <summary>
        /// Gives the reason CanSendToStore is false, using the same four codes; when sending is
        /// allowed it returns an empty string, so keep both code lists in step.
        /// </summary>
        public String CanSendToStoreDesc
        {
            get
            {
                if (this.Status == 3) {
                    return "已支付并发送到门店";
                } else if (this.Status == 5) {
                    return "已发送到门店";
                } else if (this.Status == 6) {
                    return "订单已作废";
                } else if (this.Status == 8) {
                    return "订单已退款";
                } else {
                    return String.Empty;
                }
            }
        }
    }
}
