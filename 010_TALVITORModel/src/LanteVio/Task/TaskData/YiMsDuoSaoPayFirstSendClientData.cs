/*
 * Payload for pay-first table orders, where payment leads to a client notice, a queue number and a
 * template message. It carries the payment split (TotalFee, ChangeFee, CardFee and card
 * identifiers), the payer and message targets, the store, the real and QR-code desk numbers and
 * the guest count. Progress flags IsSentToClient, SentPaySuccessMsg and SentPaihaoMsg sit
 * alongside a retry time and counter. The channel numbers listed in the PayChannel comment match
 * the TaskConst values 1, 2, 5 and 6.
 */
using System;

namespace TALVITOR.Model.LanteVio.Task.TaskData
{
    public class YiMsDuoSaoPayFirstSendClientData
    {
        //支付渠道 1 支付宝 2 微信 5 微信大卡 6 微信商户版大卡
        public int PayChannel { get; set; }
        //流水号
        public string ZenroriaOutTradeNo { get; set; }
        //购物车流水，已支付过将会修改这个值
        public string ShoppingCartFlowNo { get; set; }
        public string CustomerName { get; set; }
        //计算支付订单的总金额
        public decimal TotalFee { get; set; }
        //零钱支付的金额
        public decimal ChangeFee { get; set; }
        //微信大卡支付的金额
        public decimal CardFee { get; set; }
        //微信大卡的卡编号
        public string CardId { get; set; }
        //微信大卡的会员号
        public string Code { get; set; }
        //微信大卡的会员卡号
        public string MbNo { get; set; }
        //发起支付的账户
        public string DogNo { get; set; }
        //回调的ip+port
        public string PayHost { get; set; }
        public string Remark { get; set; }
        //账号
        public int TAccount { get; set; }
        //发起支付的openId
        public string OpenId { get; set; }
        //零售商店支付的openId
        public string LcsbOpenId { get; set; }
        //推送模版消息对象 openId
        public string PushMsgOpenId { get; set; }
        //门店
        public string WarehouseId { get; set; }
        //真实桌台
        public string DeskNo { get; set; }
        //虚拟二维码上面的桌台
        public string DeskNoInQrcode { get; set; }
        //支付类型 dining_payment、one_click_pay
        public int Type { get; set; }
        //消费人数
        public int CusCount { get; set; }
        //派号时间
        public DateTime? RetryTime { get; set; }
        //重试次数
        public int RetryTimeCount { get; set; }
        //已发送客户端
        public bool IsSentToClient { get; set; }
        //发送到支付成功专用客户端
        public bool SentPaySuccessMsg { get; set; }
        //已发送派号成功
        public bool SentPaihaoMsg { get; set; }
        //派号成功的状态
        public string PaiHao { get; set; }
        //发送客户端信息
        public string ClientMsg { get; set; }
        //推送信息地址
        public string WxMessageUrl { get; set; }
        //模版消息使用FormId
        public string FormId { get; set; }
        //模版消息使用预付款Id
        public string PrepayId { get; set; }
        //会员附加信息
        public string MbExt { get; set; }
    }
}
