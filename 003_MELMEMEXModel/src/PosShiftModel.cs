using System;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    /// <summary>
    /// Shift handover totals for table pos_shift, one record per cashier shift. The primary key TId
    /// keeps the mapper's default auto-increment setting, unlike the order line tables.
    /// </summary>
    [TableName("pos_shift")]
    [PrimaryKey("TId")]
    public class PosShiftModel
    {
        /// <summary>
        /// 主键
        /// </summary>
        public int TId { get; set; }

        public int TAccount { get; set; }

        /// <summary>
        /// 分店
        /// </summary>
        public string WarehouseID { get; set; }

        /// <summary>
        /// 交班号
        /// </summary>
        public string flowno { get; set; }

        /// <summary>
        /// 收款员
        /// </summary>
        public string CashierId { get; set; }

        /// <summary>
        /// 营业日
        /// </summary>
        public string Accdate { get; set; }

        /// <summary>
        /// 交班时总销售金额
        /// </summary>
        public decimal GrosalAmt { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal DiscAmt { get; set; }

        /// <summary>
        /// 退货金额
        /// </summary>
        public decimal RtnAmt { get; set; }

        /// <summary>
        /// 销售金额
        /// </summary>
        public decimal SaleAmt { get; set; }

        /// <summary>
        /// 转入数量
        /// </summary>
        public int tranInCount { get; set; }

        /// <summary>
        /// 转出数量
        /// </summary>
        public int tranOutCount { get; set; }

        /// <summary>
        /// 交班的客人总数
        /// </summary>
        public int CustNumber { get; set; }

        /// <summary>
        /// 男顾客数
        /// </summary>
        public int CustManNumber { get; set; }

        /// <summary>
        /// 女顾客数
        /// </summary>
        public int CustWoManNumber { get; set; }

        /// <summary>
        /// 交班的客人中小孩总数
        /// </summary>
        public int CustChildNumber { get; set; }

        /// <summary>
        /// 支付方式（现金币种等）
        /// </summary>
        public string payWay { get; set; }

        /// <summary>
        /// 支付方式的金额
        /// </summary>
        public decimal payAmt { get; set; }

        /// <summary>
        /// 溢余金额
        /// </summary>
        public decimal OverAmt { get; set; }

        /// <summary>
        /// 交班的金额（本班上交的金额）
        /// </summary>
        public decimal shiftAmt { get; set; }

        /// <summary>
        /// 进款（各币种）
        /// </summary>
        public decimal PaidInAmt { get; set; }

        /// <summary>
        /// 出款（各币种）
        /// </summary>
        public decimal PaidOutAmt { get; set; }

        /// <summary>
        /// 卡充值总金额（含赠送）
        /// </summary>
        public decimal CardAddAmt { get; set; }

        /// <summary>
        /// 卡充值金额(不含赠送）
        /// </summary>
        public decimal CardRealAmt { get; set; }

        /// <summary>
        /// 卡充值次数
        /// </summary>
        public int CardAddCnt { get; set; }

        /// <summary>
        /// 卡退值总金额（含赠送）
        /// </summary>
        public decimal CardRtnAmt { get; set; }

        /// <summary>
        /// 卡退值金额(不含赠送）
        /// </summary>
        public decimal CardRealRtnAmt { get; set; }

        /// <summary>
        /// 卡退值次数
        /// </summary>
        public decimal CardRtnCnt { get; set; }

        /// <summary>
        /// 支付方式的交易笔数
        /// </summary>
        public int payCnt { get; set; }

        /// <summary>
        /// 交接开始时间
        /// </summary>
        public DateTime bTime { get; set; }

        /// <summary>
        /// 交接结束时间
        /// </summary>
        public DateTime eTime { get; set; }

        /// <summary>
        /// 操作日期
        /// </summary>
        public DateTime operDate { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 是否已上传标志（Y已传 N未传）
        /// </summary>
        public string UploadFlag { get; set; }

        /// <summary>
        /// 营业日流水号date（收款员时间accountid收款员帐套id）-便于按照营业日传服务端
        /// </summary>
        public string AccDateID { get; set; }

        public decimal uniqueID { get; set; }

        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal GiveAmt { get; set; }

        /// <summary>
        /// 时间段
        /// </summary>
        public string TimeBand { get; set; }

        /// <summary>
        /// 最小单号
        /// </summary>
        public string minFlowNo { get; set; }

        /// <summary>
        /// 最大单号
        /// </summary>
        public string maxFlowNo { get; set; }

        /// <summary>
        /// 本位币收款金额 
        /// </summary>
        public decimal RealRmbAmt { get; set; }

        /// <summary>
        /// 会员卡累计刷卡次数
        /// </summary>
        public int LkCount { get; set; }

        /// <summary>
        /// 会员卡累计消费金额
        /// </summary>
        public int FkCount { get; set; }

        /// <summary>
        /// 代金券优惠次数统计
        /// </summary>
        public int TkCount { get; set; }

        /// <summary>
        /// 加微心数
        /// </summary>
        public decimal MeCnt { get; set; }

        /// <summary>
        /// 代收金额
        /// </summary>
        public decimal agentAmt { get; set; }

        public string ShiftUpdateFlag { get; set; }

        /// <summary>
        /// 交班	
        /// </summary>
        [ResultColumn]
        public decimal RmbDiff { get; set; }

        /// <summary>
        /// All amounts and counts start at zero, strings start empty and times start at 1900-01-01,
        /// so a new record never holds null text and 1900-01-01 means "time not set".
        /// </summary>
        public PosShiftModel()
        {
            TId = 0;
            TAccount = 0;
            WarehouseID = string.Empty;
            flowno = string.Empty;
            CashierId = string.Empty;
            Accdate = string.Empty;
            GrosalAmt = 0;
            DiscAmt = 0;
            RtnAmt = 0;
            SaleAmt = 0;
            tranInCount = 0;
            tranOutCount = 0;
            CustNumber = 0;
            CustManNumber = 0;
            CustWoManNumber = 0;
            CustChildNumber = 0;
            payWay = string.Empty;
            payAmt = 0;
            OverAmt = 0;
            shiftAmt = 0;
            PaidInAmt = 0;
            PaidOutAmt = 0;
            CardAddAmt = 0;
            CardRealAmt = 0;
            CardAddCnt = 0;
            CardRtnAmt = 0;
            CardRealRtnAmt = 0;
            CardRtnCnt = 0;
            payCnt = 0;
            bTime = new DateTime(1900, 1, 1);
            eTime = new DateTime(1900, 1, 1);
            operDate = new DateTime(1900, 1, 1);
            Remark = string.Empty;
            // A new shift starts as "N", not uploaded, so it waits to be sent until something sets
            // the flag to "Y".
            UploadFlag = "N";
            AccDateID = string.Empty;
            uniqueID = 0;
            GiveAmt = 0;
            TimeBand = string.Empty;
            minFlowNo = string.Empty;
            maxFlowNo = string.Empty;
            RealRmbAmt = 0;
            LkCount = 0;
            FkCount = 0;
            TkCount = 0;
            MeCnt = 0;
            agentAmt = 0;
            ShiftUpdateFlag = string.Empty;
            // RmbDiff is a ResultColumn: it is filled only from query results and is not written
            // back to pos_shift. Zeroing it here just gives a default when a query leaves it out.
            RmbDiff = 0;
        }
    }


}
