/*
 * Represents one movement on a member's balance and classifies it through the integer Source and
 * PaySuccess codes. IsOut, IsRefund, AllowRefund and SourceDesc each test Source against their own
 * hard-coded set of codes, with no shared table between them, so adding or changing a source code
 * means updating all four.
 */
using System;

namespace TALVITOR.Model.LanteVio
{
    public class MemberCoinFlow
    {
        public Int32 TId { get; set; }
        public Decimal Total_fee { get; set; }
        public Decimal Ext_fee { get; set; }
        /// <summary>
        /// ScoreValue is Single here, while MemberScore and MemberScoreFlow use Double, so values
        /// copied between them are widened or narrowed.
        /// </summary>
        public Single ScoreValue { get; set; }
        public Int64 CardNo { get; set; }
        public Int32 SysAccount { get; set; }
        public String DogNo { get; set; }
        public String ClientTradeNo { get; set; }
        public String RelateTradeNo { get; set; }
        public String Subject { get; set; }
        public String Body { get; set; }
        public String Memo { get; set; }
        public Int32 Source { get; set; }
        public Int32 PaySuccess { get; set; }
        public Int32 Status { get; set; }
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// Outgoing sources are 3, 6, 7, 9, 10 and 11, the in-store deduction, balance spending and
        /// online order codes labelled in SourceDesc; refunds (5), top-ups (1, 4, 8, 20), codes 18
        /// and 19, and any unknown code all count as incoming.
        /// </summary>
        public Boolean IsOut
        {
            get
            {
                if (this.Source == 3 || this.Source == 6 || this.Source == 7 || this.Source == 9 || this.Source == 10 || this.Source == 11) {
                    return true;
                } else {
                    return false;
                }
            }
        }

        /// <summary>
        /// True only for a paid row (PaySuccess exactly 1) whose Source is 5, the store-side
        /// refund; an unpaid Source 5 row returns false.
        /// </summary>
        public Boolean IsRefund
        {
            get
            {
                if (this.PaySuccess == 1 && this.Source == 5) {
                    return true;
                } else {
                    return false;
                }
            }
        }

        /// <summary>
        /// Only online top-ups can be refunded, Source 1 (Alipay) or 4 (WeChat Pay), and only when
        /// PaySuccess is non-zero. Any non-zero PaySuccess passes, e.g. 2, whereas IsPaySuccess and
        /// IsRefund require exactly 1.
        /// </summary>
        public Boolean AllowRefund
        {
            get
            {
                if (this.PaySuccess == 0) {
                    return false;
                } else {
                    return this.Source == 1 || this.Source == 4;
                }
            }
        }
        
        public Boolean IsPaySuccess
        {
            get
            {
                return this.PaySuccess == 1;
            }
        }


        /// <summary>
        /// Maps Source to a Chinese label: 1, 4, 8 and 20 are card top-ups via Alipay, WeChat Pay,
        /// the store and a third party; 5 a store refund; 3, 6 and 11 store, barcode or card
        /// deductions; 7, 9 and 10 online takeout, booking and ordering; 18 points exchanged for
        /// balance; 19 an order refund. Any other code, including 2, gives "未知" (unknown).
        /// </summary>
        public String SourceDesc
        {
            get
            {
                if (this.Source == 1) {
                    return "会员卡充值（支付宝）";
                } else if (this.Source == 4) {
                    return "会员卡充值（微信支付）";
                } else if (this.Source == 5) {
                    return "门店反结账退款";
                } else if (this.Source == 8) {
                    return "会员卡充值（门店）";
                } else if (this.Source == 11) {
                    return "会员卡扣款（门店）";
                } else if (this.Source == 3) {
                    return "余额消费（门店）";
                } else if (this.Source == 6) {
                    return "余额消费（条码）";
                } else if (this.Source == 7) {
                    return "在线外卖";
                } else if (this.Source == 9) {
                    return "在线预订";
                } else if (this.Source == 10) {
                    return "在线点餐";
                } else if (this.Source == 18) {
                    return "积分兑换余额";
                } else if (this.Source == 19) {
                    return "订单退款";
                } else if (this.Source == 20) {
                    return "会员卡充值（第三方支付）";
                } else {
                    return "未知";
                }
            }
        }
    }
}
