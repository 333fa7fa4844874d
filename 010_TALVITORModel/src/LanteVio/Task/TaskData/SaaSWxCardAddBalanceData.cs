/*
 * Two shapes of a member top-up. SaaSWxCardAddBalanceData is the full payload, with payment,
 * amount, balance, point, result-flag, retry and top-up dish fields. SaaSWxCardAddBalanceDataLog
 * keeps a subset plus PosFlowNo under short JSON names. Both compute DogNo on each read from
 * TAccount and WarehouseId through DogUtil.GenSaaSDog, so DogNo cannot be set and follows those
 * two fields.
 */
using System;
using Newtonsoft.Json;

namespace TALVITOR.Model.LanteVio.Task.TaskData
{
    public class SaaSWxCardAddBalanceData
    {
        //支付渠道 
        public int PayChannel { get; set; }
        //外部订单流水号
        public string ZenroriaOutTradeNo { get; set; }
        //充值客户的openid
        public string OpenId { get; set; }

        /// <summary>
        /// Computed on every read and not stored, so changing TAccount or WarehouseId changes the
        /// result.
        /// </summary>
        public string DogNo
        {
            get
            {
                return DogUtil.GenSaaSDog(this.TAccount, this.WarehouseId);
            }
        }

        //被充值会员的openid，用于扣除充值客户的零钱
        public string LcsbOpenId { get; set; }
        //接收模版消息的另一方openid
        public string PushMsgOpenId { get; set; }

        //接口api地址
        public string PayHost { get; set; }
        //是否推送会员成功消息到客户端
        public bool IsPushSuccessMsg { get; set; }
        //是否充值卡成功
        public bool IsRechargeCardSuccess { get; set; }
        //充值增加的金额
        public decimal AddFee { get; set; }
        //充值的实际金额
        public decimal RealFee { get; set; }
        //充值后的余额 
        public decimal Balance { get; set; }
        //充值增加的积分
        public decimal AddScore { get; set; }
        //微信类型
        public string PayWay { get; set; }
        //商家账套
        public int TAccount { get; set; }
        //商家店铺
        public string WarehouseId { get; set; }
        //会员卡号
        public string CardId { get; set; }
        //会员编号
        public string Code { get; set; }
        //会员号
        public string MbNo { get; set; }
        /// <summary>
        /// Nullable, so the payload can hold no retry time at all.
        /// </summary>
        public DateTime? RetryTime { get; set; }

        public string FailedMsg { get; set; }

        /// <summary>
        /// 会员充值金额的菜品
        /// </summary>
        public string FoodNo { get; set; }

        /// <summary>
        /// 会员充值金额的菜品名称
        /// </summary>
        public string FoodName { get; set; }

        /// <summary>
        /// 会员充值金额的菜品数量（数量由充值金额方式决定）
        /// </summary>
        public decimal FoodQty { get; set; }

        /// <summary>
        /// 充值后台中是否自动添加了充值金额的菜品
        /// </summary>
        public bool AddFoodSuccess { get; set; }
    }

    /// <summary>
    /// Newtonsoft.Json reads and writes these properties under the short names given in
    /// JsonProperty. Renaming a C# property keeps the format, but changing a name string stops data
    /// written under the old name from being read into that property.
    /// </summary>
    public class SaaSWxCardAddBalanceDataLog
    {
        //充值支付渠道
        [JsonProperty(PropertyName = "pc")]
        public int PayChannel { get; set; }
        //外部订单流水号
        [JsonProperty(PropertyName = "out")]
        public string ZenroriaOutTradeNo { get; set; }
        //POS订单流水号（商家后台代充值）
        [JsonProperty(PropertyName = "pos")]
        public string PosFlowNo { get; set; }
        //充值客户的openid
        [JsonProperty(PropertyName = "oid")]
        public string OpenId { get; set; }

        /// <summary>
        /// JsonIgnore keeps the derived DogNo out of serialized output. After deserialization it is
        /// recomputed from the "t" and "w" values.
        /// </summary>
        [JsonIgnore]
        public string DogNo
        {
            get
            {
                return DogUtil.GenSaaSDog(this.TAccount, this.WarehouseId);
            }
        }

        //被充值会员的openid，用于扣除充值客户的零钱（当充值支付渠道是微信零钱时候）
        [JsonProperty(PropertyName = "toid")]
        public string LcsbOpenId { get; set; }

        //充值增加的金额
        [JsonProperty(PropertyName = "add")]
        public decimal AddFee { get; set; }
        //充值的实际金额
        [JsonProperty(PropertyName = "real")]
        public decimal RealFee { get; set; }
        //充值增加的积分
        [JsonProperty(PropertyName = "as")]
        public decimal AddScore { get; set; }
        //微信类型
        [JsonProperty(PropertyName = "py")]
        public string PayWay { get; set; }
        //商家账套
        [JsonProperty(PropertyName = "t")]
        public int TAccount { get; set; }
        //商家店铺
        [JsonProperty(PropertyName = "w")]
        public string WarehouseId { get; set; }
        //会员卡号
        [JsonProperty(PropertyName = "cid")]
        public string CardId { get; set; }
        //会员编号
        [JsonProperty(PropertyName = "cod")]
        public string Code { get; set; }
    }
}
