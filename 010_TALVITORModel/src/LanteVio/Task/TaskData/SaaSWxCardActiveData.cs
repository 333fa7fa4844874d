/*
 * Payload for activating a member card, holding the account, store, member number and openid.
 * SyncScoreSuccess records whether activation and point sync succeeded, and RetryTime is nullable.
 */
using System;
namespace TALVITOR.Model.LanteVio.Task.TaskData
{
    public class SaaSWxCardActiveData
    {
        //账号
        public int TAccount { get; set; }
        //门店
        public string WarehouseId { get; set; }
        //原客户端 openid 或 openid
        public string YcOrSelfOpenId { get; set; }
        //会员编号
        public string MbNo { get; set; }
        //是否能成功调用激活会员卡和同步积分
        public bool SyncScoreSuccess { get; set; }
        public DateTime? RetryTime { get; set; }
    }
}
