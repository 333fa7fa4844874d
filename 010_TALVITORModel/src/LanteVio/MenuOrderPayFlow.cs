/*
 * Holds one payment record for an order from a DogNo and DeskNo: customer details, paid, change,
 * recharge and gift amounts, member and card numbers, a status, channel and host, the payment
 * method code PayNo, and a list of OrderPay entries from the ServerResult model. PayNoDesc is its
 * only logic.
 */
using System;
using System.Collections.Generic;
using TALVITOR.Model.ServerResult;

namespace TALVITOR.Model.LanteVio
{
    public class MenuOrderPayFlow
    {
        public Int32 TId { get; set; }
        public String DogNo { get; set; }
        public String DeskNo { get; set; }
        public String CustomerName { get; set; }
        public Int32 CustomerNumber { get; set; }
        public String ClientFlowNo { get; set; }
        public String Content { get; set; }
        public Decimal PayAmt { get; set; }
        public Decimal ChangeAmt { get; set; }
        public Decimal RechargeAmt { get; set; }
        public Decimal GiftAmt { get; set; }
        public String UseMemberPrice { get; set; }
        public String OutFlowNo { get; set; }
        public String PayNo { get; set; }
        public String MbNo { get; set; }
        public String PayCardNo { get; set; }
        public String PayRemark { get; set; }
        public Int32 Status { get; set; }
        public Int32 PayChannel { get; set; }
        public String PayHost { get; set; }
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// PayNo is matched exactly and case-sensitively: "ALI" Alipay, "WX" WeChat Pay, "SCD"
        /// member card, "CP" coupon, and "DLB", "LCSB" and "LS" three labelled third-party
        /// providers; null or any other value gives the unknown-method text.
        /// </summary>
        public String PayNoDesc
        {
            get
            {
                if (this.PayNo == "ALI") {
                    return "支付宝支付";
                } else if (this.PayNo == "WX") {
                    return "微信支付";
                } else if (this.PayNo == "DLB") {
                    return "第三方支付D";
                } else if (this.PayNo == "LCSB") {
                    return "第三方支付L";
                } else if (this.PayNo == "SCD") {
                    return "会员卡支付";
                } else if (this.PayNo == "LS") {
                    return "第三方支付S";
                } else if (this.PayNo == "CP") {
                    return "优惠券支付";
                } else {
                    return "未知支付方式";
                }
            }
        }

        /// <summary>
        /// Not initialised here, so it is null until a caller assigns a list; check before
        /// iterating.
        /// </summary>
        public List<OrderPay> OrderPay { get; set; }
    }
}
