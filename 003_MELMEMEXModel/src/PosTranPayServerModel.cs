/*
 * Maps one row of the pos_tranpayserver table, keyed by TId, describing one payment line of a
 * document. It holds document and line numbers, consumed, discount and received amounts, payment
 * and card fields, operator and desk data, customer counts, and several string-typed fields named
 * as flags. The constructor sets strings to empty text, numbers to zero and both DateTime fields
 * to a fixed early date, so a new row has null text only where the constructor does nothing. The
 * property list and defaults are the same as in PosTranPayHistoryModel and PosTranPayModel, with
 * just the table name changed.
 */
using System;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    /// <summary>
    /// 支付方式流水表
    /// </summary>
    [TableName("pos_tranpayserver")]
    [PrimaryKey("TId", AutoIncrement = false)]
   public class PosTranPayServerModel
    {
        /// <summary>
        /// Key declared with AutoIncrement = false, so its value must be provided by the code
        /// creating the row; the constructor sets it to 0.
        /// </summary>
        public int TId { get; set; }
        public int TAccount { get; set; }
        public string WarehouseID { get; set; }
        /// <summary>
        /// 单据号
        /// </summary>
        public string flowno { get; set; }
        /// <summary>
        /// 行号
        /// </summary>
        public decimal itemseq { get; set; }
        public string ShiftFlowNo { get; set; }
        /// <summary>
        /// 消费金额
        /// </summary>
        public decimal GrosalAmt { get; set; }
        /// <summary>
        /// 折扣金额
        /// </summary>
        public decimal DiscAmt { get; set; }
        /// <summary>
        /// 实收金额
        /// </summary>
        public decimal SaleAmt { get; set; }
        /// <summary>
        /// roomNo, deskNo and isInRoom are text. isInRoom being a string means its marker is
        /// compared as text, and a new row carries empty text.
        /// </summary>
        public string roomNo { get; set; }
        public string deskNo { get; set; }
        public string isInRoom { get; set; }
        /// <summary>
        /// 人数
        /// </summary>
        public int CustNumber { get; set; }
        /// <summary>
        /// These counts are independent of CustNumber; nothing here enforces that they add up to
        /// it, and each starts at 0.
        /// </summary>
        public int CustManNumber { get; set; }
        public int CustWoManNumber { get; set; }
        public int CustChildNumber { get; set; }
        /// <summary>
        /// 支付方式
        /// </summary>
        public string payWay { get; set; }
        /// <summary>
        /// 刷卡方式
        /// </summary>
        public string sellWay { get; set; }
        public string cardNo { get; set; }
        public string vipNo { get; set; }
        public string coinNo { get; set; }
        /// <summary>
        /// The constructor gives 0, not 1, so this rate must be filled in before it can be used in
        /// a calculation.
        /// </summary>
        public decimal coinRate { get; set; }
        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal payAmt { get; set; }
        /// <summary>
        /// 溢余金额
        /// </summary>
        public decimal OverAmt { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime operDate { get; set; }
        /// <summary>
        /// 操作员
        /// </summary>
        public string operId { get; set; }
        /// <summary>
        /// 服务员
        /// </summary>
        public string saleMan { get; set; }
        public string Remark { get; set; }
        public string voucherNo { get; set; }
        public string UploadFlag { get; set; }
        /// <summary>
        /// 营业日期
        /// </summary>
        public string AccDate { get; set; }
        /// <summary>
        /// Begins at the same fixed early date as operDate, not the current time, which marks an
        /// open time as unset.
        /// </summary>
        public DateTime OpenDeskDate { get; set; }
        public decimal AfterDiscAmt { get; set; }
        public string IsDirectDisc { get; set; }
        public string DiscStr { get; set; }
        public string DiscStrCn { get; set; }
        public string RtnFlowNo { get; set; }
        /// <summary>
        /// 交易类型
        /// </summary>
        public string tranType { get; set; }
        public string DeskProperty { get; set; }
        public decimal GiveAmt { get; set; }
        public string TimeBand { get; set; }
        public string flownoExt { get; set; }
        public string PrePayFlag { get; set; }
        public string DeskRemark { get; set; }
        public string CounterNo { get; set; }
        public string PaidID { get; set; }
        public decimal SpDiscAmt { get; set; }
        public string CustType { get; set; }
        public string PaiHao { get; set; }
        public string PayRemark { get; set; }
        public string OutTradeNo { get; set; }
        public string ADiscAuthId { get; set; }
        public string AuthId { get; set; }
        public string InvoiceFlag { get; set; }
        public string PayOperId { get; set; }
        public string PayNoExt { get; set; }
        /// <summary>
        /// 销售数量，流水消费数量
        /// </summary>
        public decimal saleQty { get; set; }
        /// <summary>
        /// 赠送数量
        /// </summary>
        public decimal giveQty { get; set; }

        /// <summary>
        /// 微商新增,实收实现收入
        /// </summary>
        public decimal wmIncomeAmt { get; set; }

        /// <summary>
        /// payname, checkCount, ReduceScore and cpBarcode are tagged ResultColumn, unlike the plain
        /// column properties. The constructor sets only payname and ReduceScore of these.
        /// </summary>
        [ResultColumn]
        public string payname { get; set; }
        [ResultColumn]
        public int checkCount { get; set; }
        [ResultColumn]
        public int ReduceScore { get; set; }
        [ResultColumn]
        public string cpBarcode { get; set; }
        /// <summary>
        /// 退款金额
        /// </summary>
        public decimal rtnPayAmt { get; set; }
        /// <summary>
        /// 来自设备号比如大厅点for3
        /// </summary>
        public string fromDev { get; set; }

        /// <summary>
        /// 阶梯消费时真实的支付流水号
        /// </summary>
        public string stepPayFlowNo { get; set; }
        /// <summary>
        /// Fills nearly every property with a neutral value. tranType, checkCount and cpBarcode are
        /// not set, so tranType and cpBarcode remain null and checkCount remains 0.
        /// </summary>
        public PosTranPayServerModel()
        {
            this.TId = 0;
            this.TAccount = 0;
            this.WarehouseID = string.Empty;
            this.flowno = string.Empty;
            this.itemseq = 0;
            this.GrosalAmt = 0;
            this.DiscAmt = 0;
            this.SaleAmt = 0;
            this.roomNo = string.Empty;
            this.deskNo = string.Empty;
            this.isInRoom = string.Empty;
            this.CustNumber = 0;
            this.CustManNumber = 0;
            this.CustWoManNumber = 0;
            this.CustChildNumber = 0;
            this.payWay = string.Empty;
            this.sellWay = string.Empty;
            this.cardNo = string.Empty;
            this.vipNo = string.Empty;
            this.coinNo = string.Empty;
            this.coinRate = 0;
            this.payAmt = 0;
            this.OverAmt = 0;
            // Parses a fixed string under the current culture to get an early sentinel date,
            // rather than relying on default(DateTime), which is DateTime.MinValue.
            this.operDate = DateTime.Parse("1900-1-1");
            this.operId = string.Empty;
            this.saleMan = string.Empty;
            this.Remark = string.Empty;
            this.voucherNo = string.Empty;
            this.UploadFlag = string.Empty;
            this.ShiftFlowNo = string.Empty;
            this.AccDate = string.Empty;
            this.OpenDeskDate = DateTime.Parse("1900-1-1");
            this.AfterDiscAmt = 0;
            this.IsDirectDisc = string.Empty;
            this.DiscStr = string.Empty;
            this.DiscStrCn = string.Empty;
            this.RtnFlowNo = string.Empty;
            this.DeskProperty = string.Empty;
            this.GiveAmt = 0;
            this.TimeBand = string.Empty;
            this.flownoExt = string.Empty;
            this.PrePayFlag = string.Empty;
            this.DeskRemark = string.Empty;
            this.CounterNo = string.Empty;
            this.PaidID = string.Empty;
            this.SpDiscAmt = 0;
            this.CustType = string.Empty;
            this.PaiHao = string.Empty;
            this.PayRemark = string.Empty;
            this.OutTradeNo = string.Empty;
            this.ADiscAuthId = string.Empty;
            this.AuthId = string.Empty;
            this.InvoiceFlag = string.Empty;
            this.PayOperId = string.Empty;
            this.PayNoExt = string.Empty;
            this.saleQty = 0;
            this.giveQty = 0;


            // Set after the main block instead of in declaration order. fromDev and stepPayFlowNo
            // receive "", the same value as string.Empty.
            this.wmIncomeAmt = 0;
            this.payname = string.Empty;
            this.rtnPayAmt = 0;
            this.fromDev = "";
            this.stepPayFlowNo = "";
            this.ReduceScore = 0;
        }
    }
}
