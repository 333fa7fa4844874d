/*
 * Numeric codes for take-out order messages, third-party delivery states and the state of
 * notifying delivery. Every value is written out, so reordering members keeps their numbers.
 */
namespace TALVITOR.Model.YCDBWm
{
    /// <summary>
    /// 外卖平台订单消息类型
    /// </summary>
    public enum MaiqyFlowStatus
    {
        ORDER_PRODUCED = 10,
        RESTAURANT_ACCEPT = 12,
        USER_CANCEL = 14,
        ORDER_INVALID = 15,
        ADMIN_CANCEL_INVALID = 17,
        ORDER_FINISHED = 18,
        USER_APPLY_CANCEL = 20,
        USER_REVOKE_CANCEL = 21,
        REJECT_CANCEL = 22,
        AGREE_CANCEL = 23,
        USER_APPLY_CANCEL_ARBITRATION = 24,
        CUSTOMER_SERVICE_ARBITRAGE_SUCCESS = 25,
        CUSTOMER_SERVICE_ARBITRAGE_FAIL = 26,
        USER_APPLY_REFUND = 30,
        USER_CANCEL_REFUND = 31,
        REJECT_REFUND = 32,
        AGREE_REFUND = 33,
        USER_APPLY_REFUND_ARBITRATION = 34,
        CUSTOMER_SERVICE_REFUND_ARBITRAGE_SUCCESS = 35,
        CUSTOMER_SERVICE_REFUND_ARBITRAGE_FAIL = 36
    }

    /// <summary>
    /// 第三方派送状态
    /// </summary>
    public enum ThirdStatus
    {
        WAIT_ALLOCATE = 1,
        WAIT_GET = 2,
        WAIT_SEND = 3,
        ASSIGNED = 8,
        /// <summary>
        /// REJECT_REFUND and AGREE_REFUND are 252 and 253 here, not the 32 and 33 used in
        /// MaiqyFlowStatus, so casting between the two enums does not carry these over.
        /// </summary>
        REJECT_REFUND = 252,
        AGREE_REFUND = 253
    }

    /// <summary>
    /// 通知第三方派送的处理状态 (McTakeoutContent.OpState)
    /// </summary>
    public enum MaiqyFlowOpState
    {
        无需通知第三方业务 = 0,
        需要通知第三方接单 = 1,
        通知第三方接单成功 = 2,
        通知第三方取消单成功 = 3,
        需要通知第三方取消单 = 4
    }
}
