using System;

namespace TALVITOR.Model.LanteVio.Task.TaskData
{
    //会员余额充值的数据包（微点单、智慧餐厅等比较早的版本）
    public class WxMemberCardRechargeData
    {
        //支付渠道
        public Int32 PayChannel { get; set; }
        //外部订单流水号
        public string ZenroriaOutTradeNo { get; set; }
        //流水号
        public string FlowNo { get; set; }
        //计算支付订单的总金额
        public decimal TotalFee { get; set; }
        //赠送的金额
        public decimal ExtFee { get; set; }
        //会员卡号
        public long CardNo { get; set; }
        //账户
        public Int32 SysAccount { get; set; }
        //狗号
        public string DogNo { get; set; }
        //支付方 openid
        public string OpenId { get; set; }
        //重试时间
        public DateTime? RetryTime { get; set; }
        //重试次数
        public int RetryTimeCount { get; set; }
    }
}
