/*
 * Payload sent after a takeaway order is paid. It holds the pay channel, trade and order numbers,
 * total, payer openid, DogNo, card number and system account, plus a nullable retry time and a
 * retry counter.
 */
using System;

namespace TALVITOR.Model.LanteVio.Task.TaskData
{
    public class WxdcSendOrderPackData
    {
        //支付方式
        public int PayChannel { get; set; }
        //支付交易流水号
        public string TradeNo { get; set; }
        //订单流水号
        public string ZenroriaOutTradeNo { get; set; }
        //计算支付订单的总金额
        public decimal TotalFee { get; set; }
        //支付方 openid
        public string OpenId { get; set; }
        //外卖点单账号
        public string DogNo { get; set; }
        //会员卡号
        public long CardNo { get; set; }
        //账户
        public Int32 SysAccount { get; set; }
        //重试时间
        public DateTime? RetryTime { get; set; }
        //重试次数
        public int RetryTimeCount { get; set; }
    }
}
