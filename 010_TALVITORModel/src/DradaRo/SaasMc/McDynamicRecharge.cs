namespace TALVITOR.Model.DradaRo.SaasMc
{
    /// <summary>
    ///会员动态充值表
    /// </summary>
    public class McDynamicRecharge
    {
        /// <summary>
        /// POS主库中McDynamicRecharge表的ID
        /// </summary>
        public int TId { get; set; }
        /// <summary>
        /// 会员充值类型
        /// </summary>
        public string RechargeType { get; set; }
        /// <summary>
        /// 会员充值金额
        /// </summary>
        public string RechargeVal { get; set; }
        /// <summary>
        /// 会员充值赠送类型
        /// </summary>
        public string GiftType { get; set; }
        /// <summary>
        /// 会员充值赠送金额
        /// </summary>
        public string GiftVal { get; set; }
        /// <summary>
        /// 会员充值顺序
        /// </summary>
        public int FIndex { get; set; }
        /// <summary>
        /// 单笔上限
        /// </summary>
        public string LimitAmt { get; set; }
    }
}
