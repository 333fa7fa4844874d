using System;

namespace PosPrint.model
{
    /// <summary>
    /// One payment record of a bill, which also carries bill header, table and member details for
    /// the receipt. Every value property is nullable, but the constructor gives each one a non-null
    /// starting value.
    /// </summary>
    public class PosBillPayInfo
    {

        /// <summary>
        /// TId
        /// </summary>
        public int? TId { get; set; }

        /// <summary>	
        /// 操作员编号	
        /// </summary>
        public int? TAccount { get; set; }

        /// <summary>
        /// 仓库代号
        /// </summary>
        public string WarehouseID { get; set; }

        /// <summary>
        /// 收银流水号
        /// </summary>
        public string flowno { get; set; }

        /// <summary>
        /// 单据流水号
        /// </summary>
        public decimal? itemseq { get; set; }

        /// <summary>
        /// 班次流水
        /// </summary>
        public string ShiftFlowNo { get; set; }

        /// <summary>
        /// 合计金额
        /// </summary>
        public decimal? GrosalAmt { get; set; }

        /// <summary>
        /// 折扣金额
        /// </summary>
        public decimal? DiscAmt { get; set; }

        /// <summary>	
        /// 实收金额=合计-折扣-免单	
        /// </summary>
        public decimal? SaleAmt { get; set; }

        /// <summary>	
        /// 房间号	
        /// </summary>
        public string roomNo { get; set; }

        /// <summary>	
        /// 餐台号	
        /// </summary>
        public string deskNo { get; set; }

        /// <summary>	
        /// 房台标志	
        /// </summary>
        public string isInRoom { get; set; }

        /// <summary>	
        /// 消费人数	
        /// </summary>
        public int? CustNumber { get; set; }

        /// <summary>	
        /// 男宾人数	
        /// </summary>
        public int? CustManNumber { get; set; }

        /// <summary>	
        /// 女宾人数	
        /// </summary>
        public int? CustWoManNumber { get; set; }

        /// <summary>	
        /// 儿童人数	
        /// </summary>
        public int? CustChildNumber { get; set; }

        /// <summary>	
        /// 付款方式	
        /// </summary>
        public string payWay { get; set; }

        /// <summary>	
        /// 现售方式	
        /// </summary>
        public string sellWay { get; set; }


        /// <summary>	
        /// 卡号	
        /// </summary>
        public string cardNo { get; set; }

        /// <summary>	
        /// VIP卡号：目前UI中界面控件中存的是会员卡，有时能存得进去是因为程序中做了转换 
        ///有会员卡:由会员卡转换为VIP卡存	
        /// </summary>
        public string vipNo { get; set; }


        /// <summary>	
        /// 付款代号	
        /// </summary>
        public string coinNo { get; set; }

        /// <summary>	
        /// 付款比率	
        /// </summary>
        public decimal? coinRate { get; set; }

        /// <summary>	
        /// 付款金额	
        /// </summary>
        public decimal? payAmt { get; set; }

        /// <summary>	
        /// 溢收金额	
        /// </summary>
        public decimal? OverAmt { get; set; }

        /// <summary>	
        /// 收银日期	
        /// </summary>
        public DateTime? operDate { get; set; }

        /// <summary>	
        /// 制单人员	
        /// </summary>
        public string operId { get; set; }

        /// <summary>	
        /// 销售人员	
        /// </summary>
        public string saleMan { get; set; }

        /// <summary>	
        /// 备注	
        /// </summary>
        public string Remark { get; set; }

        /// <summary>	
        /// 券号	
        /// </summary>
        public string voucherNo { get; set; }


        /// <summary>	
        /// 上传限制位	
        /// _1中心回传
        /// </summary>
        public string UploadFlag { get; set; }

        /// <summary>	
        /// 收银记账重用	
        /// </summary>
        public string AccDate { get; set; }

        /// <summary>
        /// MIS开房日期--结账时回传时间//
        /// </summary>
        public DateTime? OpenDeskDate { get; set; }

        /// <summary>	
        /// 折扣后金额	
        /// </summary>
        public decimal? AfterDiscAmt { get; set; }

        /// <summary>	
        /// 直接折扣标志	
        /// </summary>
        public string IsDirectDisc { get; set; }

        /// <summary>	
        /// 折扣说明串：每一折扣说明串PERFHEAD结构：折扣代号[10]＋折扣类型[10]＋折扣值[10]+折扣金额	
        /// </summary>
        public string DiscStr { get; set; }

        /// <summary>	
        /// 折扣说明串：每一折扣说明串PERFHEAD结构：折扣代号[10]＋折扣类型[10]＋折扣值[10]+折扣金额	
        /// </summary>
        public string DiscStrCn { get; set; }

        /// <summary>	
        /// POS收银端结账退菜单：发生此类单据都必须作为退货关联老单据。做客房消费退货时关联消费前的老单据	
        /// </summary>
        public string RtnFlowNo { get; set; }

        /// <summary>	
        /// 台位属性	
        /// </summary>
        public string DeskProperty { get; set; }

        /// <summary>	
        /// 免单金额	
        /// </summary>
        public decimal? GiveAmt { get; set; }

        /// <summary>	
        /// 时间段	
        /// </summary>
        public string TimeBand { get; set; }

        /// <summary>	
        /// 流水号扩展字段	
        /// </summary>
        public string flownoExt { get; set; }

        /// <summary>	
        /// 预结账标志	
        /// </summary>
        public string PrePayFlag { get; set; }

        /// <summary>	
        /// 开台备注	
        /// </summary>
        public string DeskRemark { get; set; }

        /// <summary>	
        /// 收银机号	
        /// </summary>
        public string CounterNo { get; set; }

        /// <summary>	
        /// 付款ID	
        /// </summary>
        public string PaidID { get; set; }

        /// <summary>	
        /// 特单折扣额	
        /// </summary>
        public decimal? SpDiscAmt { get; set; }

        /// <summary>	
        /// 客上类型	
        /// </summary>
        public string CustType { get; set; }

        /// <summary>	
        /// 排号名牌	
        /// </summary>
        public string PaiHao { get; set; }

        /// <summary>	
        /// 结账备注说明	
        /// </summary>
        public string PayRemark { get; set; }

        /// <summary>	
        /// 外部单号	
        /// </summary>
        public string OutTradeNo { get; set; }

        /// <summary>	
        /// 折扣授权卡号	
        /// </summary>
        public string ADiscAuthId { get; set; }

        /// <summary>	
        /// 主授权卡号	
        /// </summary>
        public string AuthId { get; set; }

        /// <summary>	
        /// 发票号	
        /// </summary>
        public string InvoiceFlag { get; set; }

        /// <summary>	
        /// 结账员编号	
        /// </summary>
        public string PayOperId { get; set; }

        /// <summary>	
        /// 付款扩展码	
        /// </summary>
        public string PayNoExt { get; set; }


        /// <summary>
        /// 销售量
        /// </summary>
        public decimal? saleQty { get; set; }

        /// <summary>
        /// 赠送量
        /// </summary>
        public decimal? giveQty { get; set; }


        /// <summary>
        /// 外卖收入
        /// </summary>
        public decimal? wmIncomeAmt { get; set; }

        /// <summary>
        /// 付款名称
        /// </summary>
        public string payName { get; set; }

        /// <summary>	
        /// 会员卡号	
        /// </summary>
        public string mbNo { get; set; }

        /// <summary>	
        /// 会员姓名，只借做小票展示	
        /// </summary>
        public string mbName { get; set; }

        /// <summary>	
        /// 当前会员卡余额，只用做小票展示	
        /// </summary>
        public decimal? cardCurrAmt { get; set; }

        /// <summary>	
        /// 当前会员卡积分，只用做小票展示	
        /// </summary>
        public decimal? cardCurrScore { get; set; }

        /// <summary>	
        /// 会员卡本次消费积分，只用做小票展示	
        /// </summary>
        public decimal? cardCostAmt { get; set; }

        /// <summary>
        /// 会员手机号
        /// </summary>
        public string mbMobile { get; set; }

        /// <summary>
        /// Fills every property so a new record holds no nulls. Counts and ids become 0, amounts
        /// and quantities decimal zero, text empty, and dates 1 Jan 1900. When Newtonsoft.Json
        /// builds this through the parameterless constructor, a property missing from the input
        /// keeps these values. An explicit null in the input still replaces them.
        /// </summary>
        public PosBillPayInfo()
        {
            TId = 0;
            TAccount = 0;
            WarehouseID = string.Empty;
            flowno = string.Empty;
            itemseq = decimal.Zero;
            GrosalAmt = decimal.Zero;
            DiscAmt = decimal.Zero;
            // SaleAmt, GrosalAmt and DiscAmt all start at zero and are not linked here. Nothing in
            // this type recomputes SaleAmt when the others change.
            SaleAmt = decimal.Zero;
            roomNo = string.Empty;
            deskNo = string.Empty;
            isInRoom = string.Empty;
            CustNumber = 0;
            CustManNumber = 0;
            CustWoManNumber = 0;
            CustChildNumber = 0;
            payWay = string.Empty;
            sellWay = string.Empty;
            cardNo = string.Empty;
            vipNo = string.Empty;
            coinNo = string.Empty;
            // With coinRate at zero, any amount multiplied by it is zero until a real rate is set.
            // Dividing a decimal by it throws DivideByZeroException.
            coinRate = decimal.Zero;
            payAmt = decimal.Zero;
            OverAmt = decimal.Zero;
            // The empty date is 1 Jan 1900, not null, so HasValue is already true on a new record.
            // A test for "no date" has to compare against this value.
            operDate = new DateTime(1900, 1, 1);
            operId = string.Empty;
            saleMan = string.Empty;
            Remark = string.Empty;
            voucherNo = string.Empty;
            UploadFlag = string.Empty;
            ShiftFlowNo = string.Empty;
            // AccDate is text, unlike operDate, and starts empty.
            AccDate = string.Empty;
            // Same 1900-01-01 placeholder as operDate.
            OpenDeskDate = new DateTime(1900, 1, 1);
            AfterDiscAmt = decimal.Zero;
            IsDirectDisc = string.Empty;
            DiscStr = string.Empty;
            DiscStrCn = string.Empty;
            RtnFlowNo = string.Empty;
            DeskProperty = string.Empty;
            GiveAmt = decimal.Zero;
            TimeBand = string.Empty;
            flownoExt = string.Empty;
            PrePayFlag = string.Empty;
            DeskRemark = string.Empty;
            CounterNo = string.Empty;
            PaidID = string.Empty;
            SpDiscAmt = decimal.Zero;
            CustType = string.Empty;
            PaiHao = string.Empty;
            PayRemark = string.Empty;
            OutTradeNo = string.Empty;
            ADiscAuthId = string.Empty;
            AuthId = string.Empty;
            InvoiceFlag = string.Empty;
            PayOperId = string.Empty;
            PayNoExt = string.Empty;
            // Quantities start at zero, so a sum over many records gains nothing from records that
            // never set them.
            saleQty = decimal.Zero;
            giveQty = decimal.Zero;
            wmIncomeAmt = decimal.Zero;
            payName = string.Empty;
            // Member fields start empty or zero. A record with no member still has mbNo as an
            // empty string, not null.
            mbNo = string.Empty;
            mbName = string.Empty;
            cardCurrAmt = decimal.Zero;
            cardCurrScore = decimal.Zero;
            cardCostAmt = decimal.Zero;
            mbMobile = string.Empty;
        }
    }
}
