namespace TALVITOR.Model.YCDBPay
{
    /** * 支付流水公共字段 */
    public class PayFlowBase
    {
        /// <summary>
        /// Both flags are single-digit numeric columns.
        /// </summary>
        public int IsReturn { get; set; }    //N(1)		--是否已退款
        public int Refund_Changed { get; set; }    //N(1)		--退款状态是否变更
    }
}
