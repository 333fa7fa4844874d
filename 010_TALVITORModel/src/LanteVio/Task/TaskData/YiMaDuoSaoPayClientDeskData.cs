using System;

namespace TALVITOR.Model.LanteVio.Task.TaskData
{
    /// <summary>
    /// 一码多扫即点即付、给客户端派号数据
    /// </summary>
    public class YiMaDuoSaoPayClientDeskData
    {
        //客户端流水号 缓存KEY 
        public string ClientFlowNo { get; set; }
        //支付的openId
        public string OpenId { get; set; }
        //推送模版消息对象 openId
        public string PushMsgOpenId { get; set; }
        //账户
        public string DogNo { get; set; }
        //备注
        public string Remark { get; set; }
        //账号
        public int TAccount { get; set; }
        //门店
        public string WarehouseId { get; set; }
        //桌台
        public string DeskNo { get; set; }
        //支付类型 one_click_pay other
        public int Type { get; set; }
        //重试时间
        public DateTime? RetryTime { get; set; }
        //已发送客户端
        public bool IsSentToClient { get; set; }
        //发送到支付成功专用客户端
        public bool SentPaySuccessMsg { get; set; }
        //实收多少钱，以分为单位
        public string NetPaid { get; set; }
        //发送客户端信息
        public string ClientMsg { get; set; }
        //充值金额
        public decimal RechargeAmt { get; set; }
        //赠送金额
        public decimal GiftAmt { get; set; }
        //微信类型
        public string PayWay { get; set; }
        //会员号
        public string MbNo { get; set; }
        //会员编号
        public string Code { get; set; }
    }
}
