using TALVITOR.CommonTool.Extension;

/** * 平台业务模型文件 */

namespace TALVITOR.Model.YCDBPay
{
    /** * 微信支付记录表 */
    public class WxpayFlow : PayFlowBase
    {
        public int TId { get; set; }    //N(12)	PK	ID		--当前流水
        public string RelateInfo { get; set; }    //C(32)		业务关联数据
        public string DogNo { get; set; }    //C(30)		--门店编码 sys_context_apserialno
        public string Out_trade_no { get; set; }    //C(32)		--商户订单号
        public string ClientTradeNo { get; set; }    //C(32)		--终端流水号
        public string Prepay_id { get; set; }    //C(64)		--预支付交易会话ID
        public string Transaction_id { get; set; }    //C(32)		--微信支付订单号
        public string Code_url { get; set; }    //C(64)		--二维码链接
        public string AppId { get; set; }    //C(32)		--公众账号ID
        public string Mch_Id { get; set; }    //C(32)		--商户号
        public string Device_info { get; set; }    //C(32)		--设备号
        public string OpenId { get; set; }    //C(128)		--用户标识
        public string Is_Subscribe { get; set; }    //C(1)		--是否关注公众账号
        public string Trade_type { get; set; }    //C(32)		--交易类型
        public string Bank_type { get; set; }    //C(32)		--付款银行
        /// <summary>
        /// Total_fee, Cash_fee and Coupon_fee are whole numbers (N(9)). Amounts are never stored
        /// here as decimals.
        /// </summary>
        public int Total_fee { get; set; }    //N(9)		--总金额
        public string Fee_type { get; set; }    //C(1)		--货币种类
        public int Cash_fee { get; set; }    //N(9)		--现金支付金额
        public string Cash_fee_type { get; set; }    //C(16)		--现金支付货币类型
        public int Coupon_fee { get; set; }    //N(9)		--代金券或立减优惠金额
        public int Coupon_count { get; set; }    //N(9)		--代金券或立减优惠使用数量
        /// <summary>
        /// The three _n fields pack the values for every coupon into one string of up to 320
        /// characters, one entry per coupon, alongside Coupon_count.
        /// </summary>
        public string Coupon_batch_id_n { get; set; }    //C(320)		代金券或立减优惠批次ID
        public string Coupon_id_n { get; set; }    //C(320)		代金券或立减优惠ID
        public string Coupon_fee_n { get; set; }    //C(320)		单个代金券或立减优惠支付金额
        public string Attach { get; set; }    //C(128)		--附加数据
        public string Err_code { get; set; }    //C(32)		--错误码
        public string Err_code_des { get; set; }    //C(128)		--错误码描述
        public string Result_code { get; set; }    //C(32)		--业务结果
        public string Time_end { get; set; }    //C(14)		--支付完成时间
        public string Product_id { get; set; }    //C(32)		--商品ID
        public string Product_subject { get; set; }    //C(128)		--商品名称
        public string Product_body { get; set; }    //C(128)		--商品描述
        public string Goods_tag { get; set; }    //C(32)		--订单优惠标记
        public string Trade_state { get; set; }    //C(32)		--交易状态
        public string Trade_state_desc { get; set; }    //C(256)		--交易状态描述

        /// <summary>
        /// Counts as paid only when all hold, in this order: Result_code is not blank, IsReturn and
        /// Refund_Changed are both 0, and Trade_state is "SUCCESS". Any one failing returns false.
        /// </summary>
        public bool PaySuccess()
        {
            // A null or whitespace Result_code means no business result was recorded. It returns
            // false before the inherited return and refund flags are read.
            if (Result_code.IsNullOrTrimEmpty())
                return false;
            else if (IsReturn != 0)
                return false;
            else if (Refund_Changed != 0)
                return false;
            // This is an ordinal, case-sensitive comparison, so "success" or a null Trade_state
            // gives false.
            if (Trade_state == "SUCCESS")
                return true;
            else
                return false;
        }
    }
}
