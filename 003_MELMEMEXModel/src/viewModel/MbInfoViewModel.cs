namespace MELMEMEX.Model.viewModel
{
    /// <summary>
    /// 会员等级信息 显示模型类
    /// </summary>
    public class MbInfoViewModel:PosMbInfoModel
    {
        /// <summary>
        /// 会员类型名称
        /// </summary>
        public string TypeName { get; set; }
        /// <summary>
        /// 会员卡编码 或者 卡类型
        /// </summary>
        public string MbCardProp { get; set; }
        /// <summary>
        /// 折扣率
        /// </summary>
        public decimal? Discount { get; set; }
        /// <summary>
        /// 售卡方式
        /// </summary>
        public string SellWay { get; set; }
        /// <summary>
        /// '积分起始点 - 交易金额大于或等于本值计算
        /// </summary>
        public string AmtFlag { get; set; }
        /// <summary>
        /// 退货类型
        /// </summary>
        public string RtnType { get; set; }
        /// <summary>
        /// 卡余额
        /// </summary>
        public decimal? CardCurrAmt { get; set; }
        /// <summary>
        /// 0轻会员，1零售会员
        /// </summary>
        public int LcMbFlag { get; set; }
        /// <summary>
        /// 卡成本金额
        /// </summary>
        public decimal CardCostAmt { get; set; }
        /// <summary>
        /// 卡积分金额
        /// </summary>
        public decimal? cardCurrScore { get; set; }
        /// <summary>
        /// 0不变价，1变价
        /// </summary>
        public string SpPriceFlag { get; set; }

        /// <summary>
        /// Discount, balance and score start at 0 instead of null, so a new view reads as no
        /// discount and an empty card.
        /// </summary>
        public MbInfoViewModel()
        {
            TypeName = string.Empty;
            MbCardProp = string.Empty;
            // A Discount of 0 here means not set; it does not mean a free sale.
            Discount = 0;
            SellWay = string.Empty;
            RtnType = string.Empty;
            CardCurrAmt = 0;
            AmtFlag = string.Empty;
            LcMbFlag = 0;
            CardCostAmt = 0;
            cardCurrScore = 0;
            SpPriceFlag = string.Empty;
        }
    }
    
}
