namespace TALVITOR.Model.DradaRo
{
    /// <summary>
    /// 会员类型表
    /// </summary>
    public class TDPosMbType : TDEntityBase
    {
        /// <summary>
        /// 门店ID POS_Mb_Info
        /// </summary>
        public string WarehouseID { get; set; }
        /// <summary>
        /// 会员流水号 POS_Mb_Info
        /// </summary>
        public string TypeID { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string TypeName { get; set; }
        /// <summary>
        /// 会员卡类型 N折扣卡，Y充值卡，H挂账卡 POS_Mb_Info
        /// </summary>
        public string MbCardProp { get; set; }
        /// <summary>
        /// 售卡方式，B备用金卡，J集团OEM充值卡 POS_Mb_Info
        /// </summary>
        public string SellWay { get; set; }
        /// <summary>
        /// 卡折扣 POS_Mb_Info
        /// </summary>
        public decimal? Discount { get; set; }
        /// <summary>
        /// 卡积分方式，N不参与积分，Y参与积分 POS_Mb_Info
        /// </summary>
        public string ScoreFlag { get; set; }
        /// <summary>
        /// 积分计算单位(单位金额赠送一分积分) POS_Mb_Info
        /// </summary>
        public decimal? ScoreUnit { get; set; }
        /// <summary>
        /// 余额管理方式，N无余额管理方式，Y余额管理方式，预付方式 POS_Mb_Info
        /// </summary>
        public string AmtFlag { get; set; }
        /// <summary>
        /// 自动升级方式，N不升级，Y升级 POS_Mb_Info
        /// </summary>
        public string AutoUpCardFlag { get; set; }
        /// <summary>
        /// 达到升级类型的充值金额 POS_Mb_Info
        /// </summary>
        public decimal? UpCardMoney { get; set; }
        /// <summary>
        /// 促销是否打折，N无折扣时根据促销折扣，Y无折扣时依然打折 POS_Mb_Info
        /// </summary>
        public string SpPriceFlag { get; set; }
        /// <summary>
        /// 保留() POS_Mb_Info
        /// </summary>
        public string MbExt { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string DiscSolution { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string RoundScore { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public decimal? CardCostAmt { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string SpPluFlag { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string DbirthFlag { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public int? DbirthNum { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string MbirthFlag { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public int? MbirthNum { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string WeekStr { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public int? WeekNum { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string TimeFlag { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string StartTime { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string EndTime { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public int? TimeNum { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string DateFlag { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string StartDate { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string EndDate { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public int? DateNum { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string ScoreSolu { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string AddSolu { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string RtnType { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public decimal? AddGiveRate { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string LmtSpTime { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string LmtSTime { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string LmtETime { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public int? LmtSpNum { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string LmtSTime1 { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string LmtETime1 { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public int? LmtSpNum1 { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string LmtSTime2 { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string LmtETime2 { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public int? LmtSpNum2 { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// POS_Mb_Info
        /// </summary>
        public string WxCardSetId { get; set; }
        /// <summary>
        /// 卡类别（Generic通用卡，OEM定制卡，Distri经销卡） POS_Mb_Info
        /// </summary>
        public string CardType { get; set; }

        /// <summary>
        /// 卡属性
        /// </summary>
        public string AmtFlagName
        {
            // The label is chosen from AmtFlag, not from MbCardProp, even though the MbCardProp
            // comment lists the matching N, Y and H letters. A change to the card kind must
            // therefore set AmtFlag for this text to follow.
            get
            {
                // The switch on a string is an exact, case-sensitive match. A null AmtFlag goes to
                // the default branch without throwing.
                switch (this.AmtFlag)
                {
                    case "N":
                        return "优惠卡";
                    case "Y":
                        return "充值卡";
                    case "H":
                        return "挂账卡";
                    // E is accepted here even though the AmtFlag comment lists only N and Y, so a
                    // fourth kind of value can appear in this field.
                    case "E":
                        return "电子钱包";
                    default:
                        // An unknown or missing flag yields an empty string rather than null, so
                        // callers can print the result without a null check.
                        return string.Empty;
                }
            }
        }
    }
}
