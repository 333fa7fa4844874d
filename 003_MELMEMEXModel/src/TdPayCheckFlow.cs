using DataAccess.Entity;
using System;

namespace MELMEMEX.Model
{
    /// <summary>
    /// POS支付流水表
    /// </summary>
    [TableName("td_PayCheckFlow")]
    [PrimaryKey("TId", AutoIncrement = true)]
    public class TdPayCheckFlow
    {
        /// <summary>
        /// The key is auto-increment, so TId is given by the database and left unset on insert.
        /// </summary>
        public TdPayCheckFlow()
        {
        }

        /// <summary>
        /// 编号
        /// </summary>
        public int TId { get; set; }
        /// <summary>
        /// POS系统支付流水号
        /// </summary>
        public string ClientTradeNo { get; set; }
      
        /// <summary>
        /// 支付系统支付流水号
        /// </summary>
        public string OutTradeNo { get; set; }
         
        /// <summary>
        /// 支付付款码
        /// </summary>
        public string PayBarcode{ get; set; }
 
        /// <summary>
        /// 支付金额
        /// </summary>
        public string TotalFee{ get; set; }
        /// <summary>
        /// ErrMsg, like every string here, has no default and stays null until set.
        /// </summary>
        public string ErrMsg{ get; set; }
         
        /// <summary>
        /// 支付收款渠道 0：支付宝，1：微信
        /// </summary>
        public int PaywayChannel{ get; set; }
        /// <summary>
        /// 支付对账流水号 对账编号
        /// </summary>
        public string  CheckFlowNo{ get; set; }
        /// <summary>
        /// 对账时间
        /// </summary>
        public DateTime? CheckTime{ get; set; }

        /// <summary>
        /// 对账工号
        /// </summary>
        public string CheckMan{ get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime{ get; set; }
        /// <summary>
        /// 创建人工号
        /// </summary>
        public string CreateMan{ get; set; }
        

    }
     
}
