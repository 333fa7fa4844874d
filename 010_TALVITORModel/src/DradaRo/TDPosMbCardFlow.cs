using System;
using Newtonsoft.Json;

namespace TALVITOR.Model.DradaRo
{
    /// <summary>
    /// 会员卡流水表
    /// </summary>
    public class TDPosMbCardFlow : TDEntityBase
    {
        /// <summary>
        /// 门店ID POS_Mb_CardFlow
        /// </summary>
        public string WarehouseID { get; set; }
        /// <summary>
        /// 会员号 POS_Mb_CardFlow
        /// </summary>
        public string MbNo { get; set; }
        /// <summary>
        /// 卡ID POS_Mb_CardFlow
        /// </summary>
        public string CardID { get; set; }
        /// <summary>
        /// 实体卡号 POS_Mb_CardFlow
        /// </summary>
        public string PhysiNo { get; set; }
        /// <summary>
        /// 操作时间 POS_Mb_CardFlow
        /// </summary>
        public DateTime? OperDate { get; set; }
        /// <summary>
        /// 会员流水类型(详情见AddTypeDesc	) POS_Mb_CardFlow
        /// </summary>
        [JsonIgnore()]
        public string AddType { get; set; }
        /// <summary>
        /// 录入金额（传过来的金额） POS_Mb_CardFlow
        /// </summary>
        public decimal? AddAmt { get; set; }
        /// <summary>
        /// 实际金额(等于[录入金额+录入金额*员工折扣]） POS_Mb_CardFlow
        /// </summary>
        public decimal? RealAmt { get; set; }
        /// <summary>
        /// 余额（卡消费后的余额） POS_Mb_CardFlow
        /// </summary>
        public decimal? RemainAmt { get; set; }
        /// <summary>
        /// 最后充值金额（卡充值前的余额） POS_Mb_CardFlow
        /// </summary>
        public decimal? LastCardAmt { get; set; }
        /// <summary>
        /// 操作员 POS_Mb_CardFlow
        /// </summary>
        public string OperId { get; set; }
        /// <summary>
        /// 备注 POS_Mb_CardFlow
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 会员手机号 POS_Mb_CardFlow
        /// </summary>
        public string MbMobile { get; set; }
        /// <summary>
        /// POS编号 POS_Mb_CardFlow
        /// </summary>
        public string PosNo { get; set; }
        /// <summary>
        /// POS_Mb_CardFlow
        /// </summary>
        public string UploadStatus { get; set; }
        /// <summary>
        /// POS_Mb_CardFlow
        /// </summary>
        public string Accdate { get; set; }
        /// <summary>
        /// POS_Mb_CardFlow
        /// </summary>
        public string ShiftFlowNo { get; set; }
        /// <summary>
        /// POS流水号 POS_Mb_CardFlow
        /// </summary>
        public string TranFlowNo { get; set; }
        /// <summary>
        /// 获得积分 POS_Mb_CardFlow
        /// </summary>
        public decimal? AddScore { get; set; }
        /// <summary>
        /// POS_Mb_CardFlow
        /// </summary>
        public string TranFlowNoHD { get; set; }
        /// <summary>
        /// POS_Mb_CardFlow
        /// </summary>
        public string PaidFlag { get; set; }
        /// <summary>
        /// 优惠金额 POS_Mb_CardFlow
        /// </summary>
        public decimal? DiscountAmt { get; set; }
        /// <summary>
        /// POS_Mb_CardFlow
        /// </summary>
        public decimal? PaidAmt { get; set; }
        /// <summary>
        /// 支付方式 POS_Mb_CardFlow
        /// </summary>
        public string PayWay { get; set; }
        /// <summary>
        /// 卡拓展字段（传过来的会员信息） POS_Mb_CardFlow
        /// </summary>
        public string MbExt { get; set; }
        /// <summary>
        /// 销售员 POS_Mb_CardFlow
        /// </summary>
        public string SalesMan { get; set; }
        /// <summary>
        /// POS_Mb_CardFlow
        /// </summary>
        public decimal? AddTcAmt { get; set; }
        /// <summary>
        /// POS_Mb_CardFlow
        /// </summary>
        public decimal? ShiftAmt { get; set; }
        /// <summary>
        /// 充值笔数 POS_Mb_CardFlow
        /// </summary>
        public int? CardCnt { get; set; }
        /// <summary>
        /// POS_Mb_CardFlow
        /// </summary>
        public string OutTradeNo { get; set; }
        /// <summary>
        /// POS_Mb_CardFlow
        /// </summary>
        public string OrgCardId { get; set; }
        /// <summary>
        /// POS_Mb_CardFlow
        /// </summary>
        public decimal? CardAmt_B { get; set; }
        /// <summary>
        /// POS_Mb_CardFlow
        /// </summary>
        public decimal? CardAmt_G { get; set; }
        /// <summary>
        /// POS_Mb_CardFlow
        /// </summary>
        public decimal? CardAmtLeft_B { get; set; }
        /// <summary>
        /// POS_Mb_CardFlow
        /// </summary>
        public decimal? CardAmtLeft_G { get; set; }

        /// <summary>
        /// 卡流水类型描述
        /// </summary>
        public string AddTypeDesc
        {
            // AddType is hidden from JSON by its JsonIgnore attribute, so this label is the only
            // form of the flow type that serialized output carries. A reader of the JSON sees the
            // text and never the code letter.
            get
            {
                // Each comparison is exact and case-sensitive. A lowercase letter, padded value,
                // null or empty string matches no branch and falls through to the final label.
                if (this.AddType == "N")
                {
                    // The letters map one to one onto labels, and the order of the checks does not
                    // matter because no code letter is tested twice.
                    return "会员卡开卡";
                }
                else if (this.AddType == "A")
                {
                    return "会员卡充值";
                }
                else if (this.AddType == "T")
                {
                    return "会员卡取现";
                }
                else if (this.AddType == "S")
                {
                    return "消费扣款";
                }
                else if (this.AddType == "B")
                {
                    return "商品退货";
                }
                else if (this.AddType == "R")
                {
                    return "退卡";
                }
                else if (this.AddType == "D")
                {
                    return "会员卡作废";
                }
                else if (this.AddType == "X")
                {
                    return "会员卡挂账";
                }
                else if (this.AddType == "Y")
                {
                    return "折扣优惠";
                }
                else if (this.AddType == "Z")
                {
                    // Both adding and deducting points share the single code Z, so the label
                    // cannot tell which direction the change went. The sign of AddScore would have
                    // to be read for that.
                    return "积分充减";
                }
                else if (this.AddType == "G")
                {
                    return "礼品兑换";
                }
                else if (this.AddType == "U")
                {
                    return "会员卡升级";
                }
                else if (this.AddType == "H")
                {
                    return "会员卡挂失";
                }
                else if (this.AddType == "O")
                {
                    return "会员卡启用";
                }
                else
                {
                    // Every unlisted or missing code lands here, so this getter never returns null
                    // or throws. A new flow code added elsewhere will show this catch-all label
                    // until a branch is added for it.
                    return "其他";
                }
            }
        }
    }
}
