namespace MELMEMEX.Common.Client.Pay
{
    /// <summary>
    /// Payment stages a till may report; numeric values follow declaration order, so inserting a
    /// member shifts every later value.
    /// </summary>
    public enum PayReportEvent
    {
        /// <summary>
        /// 初始化 反向支付
        /// </summary>
        BarcodeInit,
        /// <summary>
        /// 付款成功
        /// </summary>
        BarcodePaySuccess,
        /// <summary>
        /// 查询支付成功
        /// </summary>
        QueryPaySuccess,
        /// <summary>
        /// 退款成功
        /// </summary>
        RefundSuccess,
        /// <summary>
        /// 撤销成功
        /// </summary>
        CancelSuccess
    }
}
